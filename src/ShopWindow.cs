/*
 * Builds and refreshes the rows for one shop category, along with optional possession icons and
 * category tabs. CreateShopitemList derives the item types from baseCategory, reuses existing
 * ShopItem rows by index or clones shopItemBase for missing ones, and hides any surplus rows. It
 * calls CheckHaveItem on each row in order so that an unowned item locks every row after it. Tabs
 * are cloned only on the first build; later builds only recolor them. The create flag stops Start
 * and OnEnable from building again, while ShopItem.Click calls CreateShopitemList directly. Update
 * keeps the event coin count and colors matched to the event shop tab.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ShopWindow : MonoBehaviour
{
    public BuyDiamondWindow.Category baseCategory = BuyDiamondWindow.Category.None;
    /// <summary>
    /// Refilled from baseCategory when that category maps to an item type range; otherwise the list
    /// as set on the component is kept.
    /// </summary>
    public List<BuyDiamondButton.ItemType> itemTypeList = new List<BuyDiamondButton.ItemType>();
    public List<BuyDiamondWindow.Category> tabCategoryList = new List<BuyDiamondWindow.Category>();
    /// <summary>
    /// Rows are reused by index across rebuilds and are never destroyed; extra rows are only
    /// deactivated.
    /// </summary>
    public List<ShopItem> shopItemList = new List<ShopItem>();
    public List<TabItem> tabItemList = new List<TabItem>();
    public MessageWindow messageWindow;
    public ShopItem shopItemBase;
    public ShopItem itemPack;
    public PossessionItem possessionItemBase;
    public TabItem tabItemBase;
    public GameObject tabItemObject;
    public UIPanel draggablePanel;
    public MessageWindow buySuccessWindow;
    public UILabel haveItemLabel;
    public bool nonTab;
    /// <summary>
    /// Set at the end of the first CreateShopitemList; it blocks later automatic builds and stops
    /// tabs from being cloned again.
    /// </summary>
    private bool create;
    [SerializeField]
    private GameObject eventCoinObject;
    [SerializeField]
    private UISprite eventCoinBackground;
    [SerializeField]
    private UISprite eventCoinSprite;
    [SerializeField]
    private UILabel eventCoinNumLabel;
    private TabItem eventCoinTargetTab;
    /// <summary>
    /// Offset of the event coin display relative to the event shop tab it is parented to.
    /// </summary>
    private const float EventCoinDiffX = 0;
    private const float EventCoinDiffY = -33;
    /// <summary>
    /// Vertical spacing between rows, then horizontal spacing between possession icons and between
    /// tabs.
    /// </summary>
    private const float itemDistanceY = 94;
    private const float possessionDistanceX = 120;
    private const float tabDistanceX = 104;
    /// <summary>
    /// Shared layout cursor. SetShopItemPosition leaves it one step below the last row, and
    /// OnEnable places the item pack at that point.
    /// </summary>
    private Vector3 pos;
    private bool initFurnitureDressUp;
    void Awake()
    {

    }
    // Use this for initialization
    void Start ()
    {
        if (!create)
        {
            CreateShopitemList();
        }
    }
    // Update is called once per frame
    void Update ()
    {
        UpdateEventCoin();
	}

    /// <summary>
    /// Item pack layout only happens when there is no tab template.
    /// </summary>
    void OnEnable()
    {
        if (!create)
        {
            CreateShopitemList();
        }
        if (haveItemLabel)
        {
            haveItemLabel.text = MainManager.instance.GetLanguageIsJapanese() ? "アイテム所持数" : "Inventory";
        }
        if (!tabItemBase)
        {
            if (DiamondShop.ItemPackFlag && itemPack)
            {
                itemPack.category = BuyDiamondWindow.Category.ItemPack;
                itemPack.descriptionLabel.text = MainManager.instance.GetLanguageIsJapanese() ? DiamondShop.ItemPackDesJp : DiamondShop.ItemPackDesEn;
                itemPack.addNumLabel.text = "x" + DiamondShop.ItemPackNum;
                itemPack.priceLabel.text = MainManager.instance.GetLanguageIsJapanese(true) ? "￥" + DiamondShop.ItemPackPriceJp : "＄" + DiamondShop.ItemPackPriceEn;
                itemPack.gameObject.SetActive(true);
                // With the pack on top, the pack takes the base position and each row moves down
                // one step: from a base y of 0 the pack sits at 0 and the rows at -94, -188 and so
                // on.
                if (DiamondShop.ItemPackTopFlag)
                {
                    pos = shopItemBase.transform.localPosition;
                    itemPack.transform.localPosition = pos;
                    for (int i = 0, max = shopItemList.Count; i < max; ++i)
                    {
                        if (shopItemList[i] == null)
                        {
                            continue;
                        }
                        pos.y -= itemDistanceY;
                        shopItemList[i].transform.localPosition = pos;
                    }
                }
                else
                {
                    // With the pack at the bottom, rows are laid out first; with three rows from y
                    // 0 the rows sit at 0, -94 and -188 and the pack at -282.
                    SetShopItemPosition();
                    itemPack.transform.localPosition = pos;
                }
            }
            else
            {
                if (itemPack)
                {
                    itemPack.gameObject.SetActive(false);
                }
                SetShopItemPosition();
            }
        }
    }

    void SetShopItemPosition()
    {
        pos = shopItemBase.transform.localPosition;
        // Null entries are skipped without consuming a slot, so the remaining rows close up with
        // no gaps.
        for (int i = 0, max = shopItemList.Count; i < max; ++i)
        {
            if (shopItemList[i] == null)
            {
                continue;
            }
            shopItemList[i].transform.localPosition = pos;
            pos.y -= itemDistanceY;
        }
    }

    public void CreateShopitemList()
    {
        // Runs once, before baseCategory and tabCategoryList are read, so the dress-up scene can
        // replace both ahead of the first build.
        InitFurnitureDressUp();
        ShopItem shopItemCopy = null;
        PossessionItem possessionItemCopy = null;
        TabItem tabItemCopy = null;
        // The templates are switched on while cloning and switched off again at the end of this
        // method.
        shopItemBase.gameObject.SetActive(true);
        if (possessionItemBase)
        {
            possessionItemBase.gameObject.SetActive(true);
        }
        if (tabItemBase)
        {
            tabItemBase.gameObject.SetActive(true);
        }
        BuyDiamondButton.ItemType startItemType = BuyDiamondWindow.GetItemType(baseCategory);
        // Max means the category has no item type range, and itemTypeList stays as it is.
        if (startItemType != BuyDiamondButton.ItemType.Max)
        {
            int num = BuyDiamondWindow.GetItemNum(baseCategory, false);
            if (num > 0)
            {
                itemTypeList.Clear();
                for (int i = 0; i < num; ++i)
                {
                    // Item types of a category are consecutive enum values starting from
                    // startItemType.
                    itemTypeList.Add(startItemType + i);
                }
            }
        }
        // Carried across rows so CheckHaveItem can lock every row that follows the first unowned
        // item.
        bool lockFlag = false;
        for (int i = 0, max = itemTypeList.Count; i < max; ++i)
        {
            // A new row is cloned only when the list holds fewer rows than needed; its Init runs
            // from Start, and its category is set by CheckHaveItem.
            if (shopItemList.Count < i + 1)
            {
                shopItemCopy = Instantiate(shopItemBase) as ShopItem;
                shopItemCopy.transform.parent = shopItemBase.transform.parent;
                shopItemCopy.transform.localScale = shopItemBase.transform.localScale;
                shopItemCopy.transform.localEulerAngles = shopItemBase.transform.localEulerAngles;
                shopItemCopy.itemType = itemTypeList[i];
                pos = shopItemBase.transform.localPosition;
                pos.y -= (i) * itemDistanceY;
                shopItemCopy.transform.localPosition = pos;
                shopItemCopy.gameObject.SetActive(true);
                shopItemList.Add(shopItemCopy);
                if (possessionItemBase)
                {
                    // Possession icons are laid out horizontally and are not stored in any list.
                    possessionItemCopy = Instantiate(possessionItemBase) as PossessionItem;
                    possessionItemCopy.transform.parent = possessionItemBase.transform.parent;
                    possessionItemCopy.transform.localScale = possessionItemBase.transform.localScale;
                    possessionItemCopy.transform.localEulerAngles = possessionItemBase.transform.localEulerAngles;
                    possessionItemCopy.itemType = itemTypeList[i];
                    pos = possessionItemBase.transform.localPosition;
                    pos.x += (i) * possessionDistanceX;
                    possessionItemCopy.transform.localPosition = pos;
                    possessionItemCopy.gameObject.SetActive(true);
                }
            }
            else
            {
                // A reused row may get a different itemType, so Init is called again to reload its
                // sprite and labels.
                shopItemCopy = shopItemList[i];
                shopItemCopy.itemType = itemTypeList[i];
                shopItemList[i].category = baseCategory;
                shopItemList[i].Init();
            }
            shopItemList[i].gameObject.SetActive(true);
            CheckHaveItem(shopItemCopy, ref lockFlag);
        }
        // Hides surplus rows counting back from the end: with 5 rows and 3 item types, max is 2,
        // so indexes 4 and 3 are deactivated.
        for (int i = 1, max = shopItemList.Count - itemTypeList.Count; i <= max; ++i)
        {
            if (shopItemList == null || shopItemList.Count - i < 0 || shopItemList.Count <= shopItemList.Count - i || shopItemList[shopItemList.Count - i] == null)
            {
                continue;
            }
            shopItemList[shopItemList.Count - i].gameObject.SetActive(false);
        }
        if (!nonTab)
        {
            if (!create)
            {
                // Tabs are cloned only on the first build; after that the existing tabList entries
                // are kept.
                for (int i = 0, max = tabCategoryList.Count; i < max; ++i)
                {
                    if (tabItemBase)
                    {
                        tabItemCopy = Instantiate(tabItemBase) as TabItem;
                        tabItemCopy.transform.parent = tabItemBase.transform.parent;
                        tabItemCopy.transform.localScale = tabItemBase.transform.localScale;
                        tabItemCopy.transform.localEulerAngles = tabItemBase.transform.localEulerAngles;
                        tabItemCopy.category = tabCategoryList[i];
                        pos = tabItemBase.transform.localPosition;
                        pos.x += (i) * tabDistanceX;
                        tabItemCopy.transform.localPosition = pos;
                        tabItemCopy.gameObject.SetActive(true);
                        tabItemList.Add(tabItemCopy);
                        SetEventCoinTarget(tabItemCopy);
                    }
                }
            }
            for (int i = 0, max = tabItemList.Count; i < max; ++i)
            {
                if (tabItemList[i] == null)
                {
                    continue;
                }
                // The tab for the current category is white and all others are grey;
                // UpdateEventCoin copies that color to the coin display.
                if (tabItemList[i].category != baseCategory)
                {
                    tabItemList[i].tabSprite.color = Color.gray;
                }
                else
                {
                    tabItemList[i].tabSprite.color = Color.white;
                }
            }
        }
        else
        {
            if (tabItemObject)
            {
                tabItemObject.SetActive(false);
            }
            if (draggablePanel)
            {
                // Without tabs the scroll clip region is set to a fixed size.
                draggablePanel.baseClipRegion = new Vector4(0, 5, 360, 420);
            }
        }
        shopItemBase.gameObject.SetActive(false);
        if (possessionItemBase)
        {
            possessionItemBase.gameObject.SetActive(false);
        }
        if (tabItemBase)
        {
            tabItemBase.gameObject.SetActive(false);
        }
        create = true;
    }
    /// <summary>
    /// Resets all three flags on the row, then sets them from storage. Event shop rows take their
    /// category from the item table and are never locked. Other rows are locked when any earlier
    /// row was unowned. For example, if rows A and C are owned and B is not, A and B stay unlocked
    /// and C is locked. When baseCategory is None no list is read, so the row stays unowned and
    /// unlocked.
    /// </summary>
    private void CheckHaveItem(ShopItem shopItemCopy, ref bool lockFlag)
    {
        shopItemCopy.haveFlag = false;
        shopItemCopy.useFlag = false;
        shopItemCopy.lockFlag = false;
        if(baseCategory == BuyDiamondWindow.Category.EventShop)
        {
            shopItemCopy.category = BuyDiamondButton.itemList[(int)shopItemCopy.itemType].category;
            // Uses the same category shift as ShopItem.Click (41 gives 1) and looks up a single
            // record by the item's addNum id.
            Tbl_User_Item uil = SaveData.instance.oRMAccess.GetDataItemOne((ORMAccess.CategoryType)((int)BuyDiamondButton.itemList[(int)shopItemCopy.itemType].category - 41 + 1), BuyDiamondButton.itemList[(int)shopItemCopy.itemType].addNum);
            if (uil != null)
            {
                shopItemCopy.haveFlag = true;
                // use_flag 0 is treated as "in use".
                if(uil.use_flag == 0)
                {
                    shopItemCopy.useFlag = true;
                }
            }
        }
        else
        {
            shopItemCopy.category = baseCategory;
            List<Tbl_User_Item> uil = null;
            if (baseCategory != BuyDiamondWindow.Category.None)
            {
                uil = SaveData.instance.oRMAccess.GetDataItemList((ORMAccess.CategoryType)((int)baseCategory - 41 + 1));
            }
            if (uil != null)
            {
                shopItemCopy.lockFlag = lockFlag;
                for (int i = 0, max = uil.Count; i < max; ++i)
                {
                    if (uil[i] != null && uil[i].item_id == BuyDiamondButton.itemList[(int)shopItemCopy.itemType].addNum)
                    {
                        shopItemCopy.haveFlag = true;
                        if (uil[i].use_flag == 0)
                        {
                            shopItemCopy.useFlag = true;
                        }
                        break;
                    }
                }
                if (!shopItemCopy.haveFlag)
                {
                    // Only an unowned item sets the shared flag, and the flag is never cleared
                    // within one build.
                    lockFlag = true;
                }
            }
        }
    }

    /// <summary>
    /// Both this message and the event coin failure message reuse buySuccessWindow, changing only
    /// its text.
    /// </summary>
    private void OpenBuySuccessWindow()
    {
        buySuccessWindow.text = MainManager.instance.GetLanguageIsJapanese() ? "購入しました！" : "Success!";
        buySuccessWindow.Open();
    }

    private void BuyFailureEventCoinWindow()
    {
        string coinName = BuyDiamondButton.GetCurrencyName(BuyDiamondButton.CurrencyType.EventCoin, MainManager.Japanese());
        buySuccessWindow.text = MainManager.instance.GetLanguageIsJapanese() ? coinName + "が足りないよ！" : "Short of " + coinName;
        buySuccessWindow.Open();
    }

    /// <summary>
    /// Only the event shop tab becomes the target; the coin display is reparented under it at the
    /// fixed offset.
    /// </summary>
    private void SetEventCoinTarget(TabItem tabItemCopy)
    {
        if (tabItemCopy == null)
        {
            return;
        }
        if (tabItemCopy.category == BuyDiamondWindow.Category.EventShop)
        {
            eventCoinTargetTab = tabItemCopy;
            if (eventCoinObject != null && eventCoinTargetTab != null)
            {
                eventCoinObject.transform.parent = eventCoinTargetTab.transform;
                eventCoinObject.transform.localPosition = new Vector3(EventCoinDiffX, EventCoinDiffY, 0);
            }
        }
    }

    /// <summary>
    /// Runs every frame to copy the saved event coin count and to match the badge colors to the
    /// target tab, so the badge greys out together with its tab.
    /// </summary>
    private void UpdateEventCoin()
    {
        if (eventCoinNumLabel != null)
        {
            eventCoinNumLabel.text = SaveData.instance.data.eventCoinNum.ToString();
            if (eventCoinTargetTab != null)
            {
                if (eventCoinBackground != null && eventCoinBackground.color != eventCoinTargetTab.tabSprite.color)
                {
                    eventCoinBackground.color = eventCoinTargetTab.tabSprite.color;
                }
                if (eventCoinSprite != null && eventCoinSprite.color != eventCoinTargetTab.tabSprite.color)
                {
                    eventCoinSprite.color = eventCoinTargetTab.tabSprite.color;
                }
            }
        }
    }

    /// <summary>
    /// Guarded so it applies only once per component. In dress-up mode inside the Cage scene it
    /// replaces the category and tab list with Ball, Stand, Sofa and Slide and hides the coin
    /// display. Because this runs before tabs are cloned, these four are the tabs that get built.
    /// </summary>
    private void InitFurnitureDressUp()
    {
        if (initFurnitureDressUp)
        {
            return;
        }
        initFurnitureDressUp = true;
        if (CageManager.DressUpScene)
        {
            if (SceneManager.GetActiveScene().name == "Cage")
            {
                baseCategory = BuyDiamondWindow.Category.Ball;
                tabCategoryList.Clear();
                tabCategoryList.Add(BuyDiamondWindow.Category.Ball);
                tabCategoryList.Add(BuyDiamondWindow.Category.Stand);
                tabCategoryList.Add(BuyDiamondWindow.Category.Sofa);
                tabCategoryList.Add(BuyDiamondWindow.Category.Slide);
                if (eventCoinObject != null)
                {
                    eventCoinObject.SetActive(false);
                }
            }
        }
    }
}
