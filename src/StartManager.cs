using UnityEngine;

public class StartManager : MonoBehaviour {

    private int frame = 0;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

        frame++;

        //ここで次のシーンを呼ぶ.
        if (frame == 2)
        {
            SceneManager2.instance.Load("Title");
        }

	}
}
