/*
 * On a click, unless onClickFlag is off, calls SendMessage on each listed object in list order
 * with its method name and string parameter. Null targets are skipped, and a target without that
 * method raises no error. All messages go out before nextSceneName, when non-empty, is loaded.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// タッチされたらメッセージを送り、指定のシーンへ移動する
/// </summary>
public class TouchMessage : MonoBehaviour
{
	/// <summary>
	/// ダイアログのボタン(textCodeで片方だけ出す)
	/// </summary>
	public enum RankingButtonType
	{
		None,
		Positive,
		Negative,
	}

	[System.Serializable]
	public class SendObject
	{
		public GameObject sendObject;
		public string methodName;
		public string stringParam;
	}

	public bool onClickFlag = true;
	public string nextSceneName;
	public List<SendObject> sendObjects = new List<SendObject>();

	void OnClick()
	{
		if (!onClickFlag)
		{
			return;
		}
		for (int i = 0; i < sendObjects.Count; i++)
		{
			if (sendObjects[i].sendObject != null)
			{
				sendObjects[i].sendObject.SendMessage(sendObjects[i].methodName, sendObjects[i].stringParam, SendMessageOptions.DontRequireReceiver);
			}
		}
		if (!string.IsNullOrEmpty(nextSceneName))
		{
			SceneManager2.instance.Load(nextSceneName);
		}
	}
}
