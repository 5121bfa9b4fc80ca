using UnityEngine;

public class NoLifeWindow : MonoBehaviour {
	// ライフ切れの案内は起動ごとに一度だけ（MainManager が起動時に戻す）
	public static bool NoLifeFlag = false;
	public MessageWindow noLifeWindow;

	void Update(){
		if (NoLifeFlag || SaveData.instance.data.chancePoint > 0) {
			return;
		}
		NoLifeFlag = true;
		noLifeWindow.Open ();
	}
}
