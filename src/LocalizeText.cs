using UnityEngine;

public class LocalizeText : MonoBehaviour {

	[SerializeField]
	bool set;

	[SerializeField]
	UILabel targetUILabel;

	[Multiline]
	[SerializeField]
	string jpString;

	[Multiline]
	[SerializeField]
	string usString;

	void OnValidate () {
		if (set) {
			set = false;
		}

		if (targetUILabel == null) {
			targetUILabel = gameObject.GetComponent <UILabel> ();
		}
	}

	void OnEnable () {
		if (targetUILabel == null) {
			targetUILabel = gameObject.GetComponent <UILabel> ();
		}
		if (targetUILabel != null) {
			if (MainManager.instance.GetLanguageIsJapanese ()) {
				if (!string.IsNullOrEmpty (jpString)) {
					targetUILabel.text = jpString;
				}
			} else {
				if (!string.IsNullOrEmpty (usString)) {
					targetUILabel.text = usString;
				}
			}
		} else {
			#if UNITY_EDITOR 
			Debug.Log (gameObject + ">> targetUILabelが見つかりません" );
			#endif
		}

	}

	void Update () {
		OnEnable ();
	}

}
