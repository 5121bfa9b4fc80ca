/*
 * Every frame, shows the window once chance points are 0 or below and neither the loading screen
 * nor the ready window is up. Setting NoLifeFlag stops it from showing again.
 */
using UnityEngine;

public class NoLifeWindow : MonoBehaviour {
	// ライフ切れの案内は起動ごとに一度だけ（MainManager が起動時に戻す）
	public static bool NoLifeFlag = false;
	// 出している間だけアクティブ
	public GameObject noLifeWindow;

	void Update(){
		// 最後のライフでプレイした直後（ハートの演出・読み込み中）は出さず、マップに戻ってから出す
		if (NoLifeFlag || SaveData.instance.data.chancePoint > 0 || SceneManager2.instance.loading.activeSelf || StageSelectManager.ReadyActive) {
			return;
		}
		NoLifeFlag = true;
		noLifeWindow.SetActive (true);
	}

	// 閉じるボタンから
	void Close(){
		noLifeWindow.SetActive (false);
	}
}
