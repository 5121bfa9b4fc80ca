/*
 * Sets the icon once in Start from BuyDiamondButton's item table at itemType's index. It then
 * redraws the count every frame, so changes made elsewhere show at once.
 */
using UnityEngine;

/// <summary>
/// ショップの所持アイテム欄. アイテムの絵と所持数を出す.
/// </summary>
public class PossessionItem : MonoBehaviour
{
	public BuyDiamondButton.ItemType itemType;
	public UISprite itemSprite;
	public UILabel numLabel;

	void Start()
	{
		BuyDiamondButton.SetAtlas(BuyDiamondButton.itemList[(int)itemType], itemSprite);
		itemSprite.spriteName = BuyDiamondButton.itemList[(int)itemType].itemSpriteName;
	}

	void Update()
	{
		numLabel.text = "x" + BuyDiamondButton.GetItemPossession(itemType);
	}
}
