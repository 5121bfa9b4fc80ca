/*
 * Loads a TextAsset from Resources and turns it into a point-filtered texture on this object's
 * renderer. Each frame it also keeps that renderer's queue just below a UIPanel's starting queue.
 */
using UnityEngine;
using Cross;

public class ResourcesBytesLoader : MonoBehaviour {
	public bool init;
	public string assetName;
	public Material material;
	public UIPanel uiPanel;
	[SerializeField]
	private Renderer _renderer;

	void Start () {
		if (init) {
			init = false;
			Set(assetName);
		}
	}

	void Update () {
		UpdateQueue();
	}

	public void Set(string name) {
		assetName = name;
		TextAsset res = Resources.Load(name, typeof(TextAsset)) as TextAsset;
		if (res != null) {
			Renderer rend = gameObject.GetComponent<Renderer>();
			if (rend != null) {
				if (rend .sharedMaterial != null &&
				    rend .sharedMaterial.mainTexture != null) {
					// The old texture is destroyed before it is replaced; a missing material is
					// replaced by a copy of the material field.
					Destroy(rend .sharedMaterial.mainTexture);
				}
				if (rend .sharedMaterial == null) {
					rend .sharedMaterial = (Material)Instantiate(material);
				}
				rend .sharedMaterial.mainTexture = TextureCustom.ToTexture2D(res, FilterMode.Point);
				gameObject.SetActive(true);
			}
		}
		else {
			gameObject.SetActive(false);
		}
	}

	void UpdateQueue() {
		if (_renderer == null) {
			_renderer = GetComponent<Renderer>();
		}
		if (_renderer == null 
		    || _renderer.material == null 
		    || uiPanel == null 
		    || uiPanel.startingRenderQueue == 3000) {
			return ;
		}
		// One below the panel's starting queue, so 3100 gives 3099 and this renderer draws before
		// that panel's widgets; nothing changes while the panel queue is 3000.
		_renderer.material.renderQueue = uiPanel.startingRenderQueue - 1;
	}
}
