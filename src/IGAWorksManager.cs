/*
 * Keeps its object alive across scene loads, starts the IGAWorks Android plugin on Awake, and ends
 * or restarts the plugin session as the application pauses and resumes.
 */
using UnityEngine;

/// <summary>
/// IGAWorks広告用のプラグインマネージャースクリプト
/// </summary>
public class IGAWorksManager : MonoBehaviour
{
	void Awake()
	{
		DontDestroyOnLoad(this.gameObject);

		IgaworksUnityAOS.IgaworksUnityPluginAOS.InitPlugin();
	}

	/// <summary>
	/// アプリケーションが一時停止状態になる時、または一時停止状態から戻る時に送信される。
	/// </summary>
	/// <param name="pause">アプリケーションが休止状態の場合は true、それ以外の場合は false でなければならない。</param>
	void OnApplicationPause(bool pause)
	{
		if (pause)
		{
			IgaworksUnityAOS.IgaworksUnityPluginAOS.Common.endSession();
		}
		else
		{
			IgaworksUnityAOS.IgaworksUnityPluginAOS.Common.startSession();
		}
	}
}
