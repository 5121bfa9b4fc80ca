using UnityEngine;

public class LabelEraseNewLine : MonoBehaviour
{
    private UILabel label;

    private string text;

    // Use this for initialization
    void Start () {
        label = gameObject.GetComponent<UILabel>();
    }

    // Update is called once per frame
    void Update () {
        if (label == null)
        {
            return;
        }
        label.text = label.text.Replace("\n", string.Empty);
    }
}
