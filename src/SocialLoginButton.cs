using UnityEngine;

public class SocialLoginButton : MonoBehaviour {

	public GameObject facebookActive;
	public UILabel facebookLabel;

	// Use this for initialization
	void Start () {
		if(facebookActive != null){
			facebookActive.SetActive(false);
		}
	}

	// Update is called once per frame
	void Update () {
	}
}
