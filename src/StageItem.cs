/*
 * Rewrites the count label each frame from the save data field for itemType. While update is false
 * or the lock sprite is shown, the label keeps its last text.
 */
using UnityEngine;

public class StageItem : MonoBehaviour {
	public BuyDiamondButton.ItemType itemType;
	public BuyDiamondButton buyButton;
	public UILabel numLabel;
	public UISprite itemSprite;
	public UISprite lockSprite;
	public UISprite checkSprite;
	// プレイ開始で止める。購入分がステージで使われるまで数を変えない
	public bool update = true;

	void Update(){
		if (!update || lockSprite.gameObject.activeSelf) {
			return;
		}
		numLabel.text = "x" + GetItemNum ();
	}

	int GetItemNum(){
		switch (itemType) {
		case BuyDiamondButton.ItemType.Rainbow:
			return SaveData.instance.data.rainbowPoint;
		case BuyDiamondButton.ItemType.Bomb:
			return SaveData.instance.data.bombPoint;
		case BuyDiamondButton.ItemType.Cross:
			return SaveData.instance.data.crossPoint;
		case BuyDiamondButton.ItemType.Slow:
			return SaveData.instance.data.slowPoint;
		case BuyDiamondButton.ItemType.MovePlus:
			return SaveData.instance.data.movePlus;
		}
		// Any other item type shows 0.
		return 0;
	}
}
