using UnityEngine;

public class InputName : MonoBehaviour
{
    public UILabel textMesh;                // メッシュ
    public UILabel uiLabel;                 // メッシュ参照用
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        UpdateInput();
    }

    void UpdateInput()
    {
        textMesh.text = uiLabel.text;
    }
}
