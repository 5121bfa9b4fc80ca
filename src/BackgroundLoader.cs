/*
 * Shows a background image on this object's renderer: Set loads a Resources text asset named
 * bgName followed by bgNo, turns it into a texture on a private copy of the material, and hides
 * the object when no asset is found. The copy and texture are owned here and destroyed before each
 * reload and on destroy.
 */
using UnityEngine;
using Cross;

public class BackgroundLoader : MonoBehaviour
{
    public bool init = false;
    public int bgNo;
    public string bgName;
    public Material material;
    private Material instancedMaterial;
    private Texture loadedTexture;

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
        TextAsset loadTexture = Resources.Load(bgName + bgNo, typeof(TextAsset)) as TextAsset;
        if (loadTexture != null)
        {
            // Old copies are freed only once a new asset is found, so a failed lookup leaves them
            // attached while the object is hidden.
            ReleaseLoaded();
            instancedMaterial = Instantiate(material) as Material;
            loadedTexture = loadTexture.ToTexture2D(FilterMode.Bilinear);
            GetComponent<Renderer>().sharedMaterial = instancedMaterial;
            GetComponent<Renderer>().sharedMaterial.mainTexture = loadedTexture;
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

    void OnDestroy()
    {
        ReleaseLoaded();
    }

    private void ReleaseLoaded()
    {
        if (instancedMaterial != null) Destroy(instancedMaterial);
        if (loadedTexture != null) Destroy(loadedTexture);
        instancedMaterial = null;
        loadedTexture = null;
    }
}
