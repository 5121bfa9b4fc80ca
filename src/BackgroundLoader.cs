using UnityEngine;
using Cross;

public class BackgroundLoader : MonoBehaviour
{
    public bool init = false;
    public int bgNo;
    public string bgName;
    public Material material;

    void Start()
    {
        if (init)
        {
            init = false;
            Set();
        }
    }

    public void Set()
    {
        // Loads bgName followed by bgNo, so "bg" and 3 give "bg3"; if absent, the backdrop is
        // hidden.
        TextAsset loadTexture = Resources.Load(bgName + bgNo, typeof(TextAsset)) as TextAsset;
        if (loadTexture != null)
        {
            // A fresh copy keeps the texture change off the material shared with other renderers.
            GetComponent<Renderer>().sharedMaterial = Instantiate(material) as Material;
            GetComponent<Renderer>().sharedMaterial.mainTexture = loadTexture.ToTexture2D(FilterMode.Bilinear);
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    public void Set(int bgNo)
    {
        this.bgNo = bgNo;
        Set();
    }
}
