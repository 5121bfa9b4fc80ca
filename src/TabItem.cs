/*
 * One shop category tab. Start sets its sprite, Update shows the new marker each frame if one is
 * assigned, and a click calls UpdateTabKeyValue and rebuilds the shop list for that category.
 */
using UnityEngine;

/// <summary>
/// 家具ショップのタブ. タッチでショップをそのカテゴリに切り替える.
/// </summary>
public class TabItem : MonoBehaviour
{
	public ShopWindow shopWindow;
	public BuyDiamondWindow.Category category;
	public UISprite tabSprite;
	public GameObject newObject;

	void Start()
	{
		BuyDiamondWindow.SetTabSprite(tabSprite, category);
	}

	void Update()
	{
		if (newObject)
		{
			newObject.SetActive(BuyDiamondWindow.GetTabIsNew(category));
		}
	}

	void OnClick()
	{
		BuyDiamondWindow.UpdateTabKeyValue(category);
		shopWindow.baseCategory = category;
		shopWindow.CreateShopitemList();
	}
}
