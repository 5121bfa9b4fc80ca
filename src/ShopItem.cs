/*
 * Drives one row of the shop list. Init copies the sprite, quantity label and object name from the
 * BuyDiamondButton item table entry chosen by itemType. Update redraws the row every frame from
 * three flags that ShopWindow sets. Click switches an owned item in or out of use through
 * SaveData, changes the cage furniture sprite when a CageManager is linked, and then has
 * ShopWindow rebuild the list, which recomputes those flags. A row with no buy button skips Init
 * and Update entirely.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Purchasing.Security;

public class ShopItem : MonoBehaviour
{
	public CageManager cageManager;
    public ShopWindow shopWindow;
    public BuyDiamondButton buyDiamondButton;
    public BuyDiamondButton.ItemType itemType;
    public BuyDiamondWindow.Category category;
    public GameObject useButton;
    public UISprite itemSprite;
    public UISprite lockSprite;
    public UILabel priceLabel;
    public UILabel descriptionLabel;
    public UILabel addNumLabel;
    public UILabel useLabel;
    public UILabel useButtonLabel;
    public UISprite useButtonSprite;
    public UILabel gradeLabel;
    /// <summary>
    /// These three flags are written by ShopWindow.CheckHaveItem and only read here: haveFlag means
    /// owned, useFlag means in use, lockFlag means not yet buyable.
    /// </summary>
    public bool useFlag;
    public bool haveFlag;
    public bool lockFlag;
	public void Init()
	{
        if (!buyDiamondButton)
        {
            return;
        }
        // The enum's integer value indexes BuyDiamondButton.itemList, so the enum order has to
        // match the list order.
        int i = (int)itemType;
        buyDiamondButton.itemType = itemType;
        BuyDiamondButton.SetAtlas(BuyDiamondButton.itemList[i], itemSprite);
        itemSprite.spriteName = BuyDiamondButton.itemList[i].itemSpriteName;
        addNumLabel.text = "x" + BuyDiamondButton.itemList[i].addNum.ToString();
        gameObject.name = BuyDiamondButton.itemList[i].titleEN;
    }
	void Awake()
	{
		
	}

	// Use this for initialization
	void Start ()
	{
		Init();
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (!buyDiamondButton)
		{
			return;
		}
        // Labels are rewritten every frame, so text and colors follow flag changes without an
        // explicit refresh call.
        descriptionLabel.text = BuyDiamondButton.GetDescriptionText(itemType);
        if (useLabel)
        {
            useLabel.gameObject.SetActive(useFlag);
            if (haveFlag && useFlag)
            {
                useLabel.text = MainManager.instance.GetLanguageIsJapanese() ? "使用中" : "Use";
            }
        }
        if (gradeLabel)
        {
            gradeLabel.gameObject.SetActive(true);
            int i = (int)itemType;
            if (shopWindow.baseCategory == BuyDiamondWindow.Category.EventShop)
            {
                gradeLabel.text = string.Empty;
            }
            else
            {
                // Grade counts from 1 relative to the first item type of the window's category. If
                // the category starts at type 10 and this row is type 12, the grade is 3, and a
                // locked row asks to buy grade 2, the row before it.
                int grade = i - (int)BuyDiamondWindow.GetItemType(shopWindow.baseCategory) + 1;
                if (lockFlag)
                {
                    gradeLabel.text = MainManager.instance.GetLanguageIsJapanese() ? "グレード" + (grade - 1) + "購入" : "Buy Grade" + (grade - 1);
                    gradeLabel.color = Color.red;
                }
                else
                {
                    gradeLabel.text = MainManager.instance.GetLanguageIsJapanese() ? "グレード" + grade : "Grade" + grade;
                    gradeLabel.color = Color.white;
                }
            }
        }
        priceLabel.text = BuyDiamondButton.GetPriceButtonText(itemType, BuyDiamondButton.itemList[(int)itemType].currency);
        if (lockSprite)
        {
            lockSprite.gameObject.SetActive(lockFlag);
            if (lockFlag)
            {
                itemSprite.color = Color.grey;
            }
            else
            {
                itemSprite.color = Color.white;
            }
        }
        // Only unlocked items that are not yet owned show the buy button; owned items show the use
        // button instead.
        buyDiamondButton.gameObject.SetActive(!lockFlag && !haveFlag);
        if (useButton)
        {
            useButton.SetActive(haveFlag);
            if (useButtonLabel)
            {
                useButtonLabel.color = Color.white;
                if (useFlag)
                {
                    useButtonLabel.text = MainManager.instance.GetLanguageIsJapanese() ? "はずす" : "Remove";
                    useButtonSprite.color = new Color(0.0f, 1.0f, 0.2f);
                    // Floor, Food and Wall items cannot be taken off once in use, so the Remove
                    // button is greyed out and shows the in-use text.
                    if (NotRemoveItem())
                    {
                        useButtonLabel.text = MainManager.instance.GetLanguageIsJapanese() ? "使用中" : "Use";
                        useButtonLabel.color = Color.gray;
                        useButtonSprite.color = Color.gray;
                    }
                }
                else
                {
                    useButtonLabel.text = MainManager.instance.GetLanguageIsJapanese() ? "配置する" : "Select";
                    useButtonSprite.color = new Color(1.0f, 0.5f, 0.0f);
                }
            }
        }
    }

    private bool NotRemoveItem()
    {
        if (category == BuyDiamondWindow.Category.Floor
            || category == BuyDiamondWindow.Category.Food
            || category == BuyDiamondWindow.Category.Wall)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Does nothing for locked or unowned items, or for an in-use item of a category that cannot be
    /// removed.
    /// </summary>
    void Click()
    {
        if (lockFlag || !haveFlag)
        {
            return;
        }
        if (NotRemoveItem() && useFlag)
        {
            return;
        }
        MainManager.instance.updateUserOuchiInfo = true;
        // Shifts the shop category value to a storage category type: category value 41 gives type
        // 1, and 42 gives 2.
        ORMAccess.CategoryType ct = (ORMAccess.CategoryType)((int)category - 41 + 1);
        // The item's addNum doubles as its stored item id, both here and in
        // ShopWindow.CheckHaveItem.
        int id = BuyDiamondButton.itemList[(int)itemType].addNum;

        List<Tbl_User_Item> uil = SaveData.instance.oRMAccess.GetDataItemList(ct);

        // Every other record of this category whose use_flag is 0 or -1 is rewritten as
        // Get/NotUse. Because use_flag 0 is read as "in use" elsewhere, this clears any other item
        // in use before this one is toggled.
        for (int i = 0, max = uil.Count; i < max; ++i)
        {
            if (uil[i] == null || uil[i].item_id == id)
            {
                continue;
            }
            if (uil[i].use_flag == 0 || uil[i].use_flag == -1)
            {
                SaveData.instance.UpdateItemUseFlag(ct, uil[i].item_id, 0, ORMAccess.UseFlagType.Get, ORMAccess.State05Type.NotUse);
            }
        }

        // Toggles this item: if it is in use it becomes NotUse, otherwise it becomes Use.
        SaveData.instance.UpdateItemUseFlag(ct, id, 0, (useFlag ? ORMAccess.UseFlagType.NotUse : ORMAccess.UseFlagType.Use), (useFlag ? ORMAccess.State05Type.NotUse : ORMAccess.State05Type.Use));

        if(cageManager != null)
        {
            if(useFlag)
            {
                // When the item is being removed, -1 is passed in place of an item id.
                id = -1;
            }
            cageManager.ChangeFurnitureSprite(category, id);
        }

        // The rebuild rereads storage, so the flags of every row show the new state.
        shopWindow.CreateShopitemList();
	}
}
