using UnityEngine;

public class NoLifeWindow : MonoBehaviour {
	// ライフ切れの案内は起動ごとに一度だけ（MainManager が起動時に戻す）
	public static bool NoLifeFlag = false;
	// 出している間だけアクティブ
	public GameObject noLifeWindow;

	void Update(){
		if (NoLifeFlag || SaveData.instance.data.chancePoint > 0) {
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
