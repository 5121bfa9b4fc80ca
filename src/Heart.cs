/*
 * Shows a heart that grows over the pressed play button and, when its scale-in ends, sends
 * callbackMethod to target.
 */
using UnityEngine;

public class Heart : MonoBehaviour {
	// プレイボタンの上に出るハート
	public GameObject heartObject;
	// 無料のときに出す表示
	public GameObject freeObject;

	GameObject target;
	string callbackMethod;

	public void Free(){
		freeObject.SetActive (true);
	}

	// ライフを1つ使い、ハートの演出が終わったら target へ callbackMethod を送る
	public void PlayAnimation(GameObject target, string callbackMethod, GameObject button, bool free){
		this.target = target;
		this.callbackMethod = callbackMethod;
		// A paid play uses one chancePoint and saves at once, before the animation starts; a free
		// play leaves chancePoint untouched.
		if (!free) {
			SaveData.instance.data.chancePoint--;
			SaveData.instance.Save ();
		}
		heartObject.transform.position = button.transform.position;
		heartObject.transform.localScale = Vector3.zero;
		heartObject.SetActive (true);
		iTween.ScaleTo (heartObject, iTween.Hash ("scale", Vector3.one, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack, "oncompletetarget", gameObject, "oncomplete", "PlayAnimationEnd"));
	}

	void PlayAnimationEnd(){
		heartObject.SetActive (false);
		target.SendMessage (callbackMethod);
	}
}
