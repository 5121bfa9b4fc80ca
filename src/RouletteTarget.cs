/*
 * Holds one wheel slice's item, count label and frame, and resets the item's world rotation each
 * frame so it stays upright while the board turns.
 */
using UnityEngine;

public class RouletteTarget : MonoBehaviour {
	public GameObject itemObject;
	public UISprite itemSprite;
	public UILabel itemNum;
	public UISprite frameSprite;
	private Vector3 rot;

	void Start() {
		
	}

	void Update() {
		itemObject.gameObject.transform.eulerAngles = Vector3.zero;
	}
}
