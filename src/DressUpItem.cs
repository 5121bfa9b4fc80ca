/*
 * Shows one dress item in the dress-up window and toggles wearing it. Update polls SaveData every
 * frame to work out owned and worn state and refresh the icon, preview and count; Click switches
 * the item on or off in SaveData, enforces the dress capacity, and asks the window to refresh its
 * list, preview and status.
 */
using UnityEngine;

public class DressUpItem : MonoBehaviour
{
    public CageManager cageManager;
    public DressUpWindow dressUpWindow;
    public HamsterAnimation hamsterAnimation;
	public DressUp.Type category;
    public int itemNo;
    public UISprite itemSprite;
    public UILabel itemNumLabel;
    public UISprite checkSprite;
    public bool useFlag = false;
    public bool haveFlag = false;
    public int unlockLevel;
    public GameObject newSprite;
    void Update()
    {
        if (SaveData.instance == null)
        {
            return;
        }
        // GetDress returns a signed count: negative means worn, positive owned, zero not owned.
        // For -2: worn and owned, label "x2"; for 3: owned, not worn, "x3"; for 0: icon only,
        // empty label.
        int num = SaveData.instance.GetDress(category, itemNo);
        useFlag = num <= -1;
        haveFlag = num >= 1 || useFlag;

        itemSprite.gameObject.SetActive(!haveFlag);
        hamsterAnimation.gameObject.SetActive(haveFlag);
        checkSprite.gameObject.SetActive(useFlag);
        DressUp.Type dressUpType = DressUp.Type.Max;
        // Dresses the preview in this item alone, in the slot of the window's baseCategory, with
        // the other of the first four types set to 0.
        for (int i = 0, imax = 4; i < imax; ++i)
        {
            dressUpType = (DressUp.Type)i;
            hamsterAnimation.ChangeDressItemNo(dressUpType, dressUpType == dressUpWindow.baseCategory ? itemNo : 0);
        }

        if (itemNumLabel != null)
        {
            if (num == 0)
            {
                itemNumLabel.text = string.Empty;
            }
            else
            {
                itemNumLabel.text = "x" + (num < 0 ? -num : num);
            }
        }
    }

    bool NotRemoveItem()
    {
        switch (category)
        {
            case DressUp.Type.Head:
                return false;
            case DressUp.Type.Face:
                return false;
            case DressUp.Type.Costume:
                return false;
        }
		return false;
    }

    void Click()
    {
        //持っていなければなにもしない
        if (!haveFlag)
        {
            return;
        }
        //外せないアイテムの場合なにもしない
        if (NotRemoveItem() && useFlag)
        {
            return;
        }

        //使用していたら外す
        if (useFlag)
        {
            // Taking the item off keeps it owned by writing UseFlag.Have.
            SaveData.instance.SetDress(category, itemNo, SaveData.UseFlag.Have);
        }
        //使用していなかったら使う
        else
        {            
            //最大装備数を超えていたら、ドレス枠を獲得するか、かわりの装備を外すかしてもらう
            if (SaveData.instance.data.dressCapacity <= SaveData.instance.GetDressUseNum())
            {
				// Capacity is checked only when putting on: if worn items already fill
				// dressCapacity and CheckDressUse returns false for this category, the buy window
				// opens instead and nothing changes.
				if (false == SaveData.instance.CheckDressUse (category)) {
					dressUpWindow.dressCapacityPlusButton.OpenBuyWindow ();
					return;
				}
            }

            SaveData.instance.SetDress(category, itemNo, SaveData.UseFlag.Use);

            // The new marker is cleared on first wear, and the window records that through
            // SetOldDressUpString.
            if (newSprite != null && newSprite.activeInHierarchy)
            {
                newSprite.SetActive(false);
                dressUpWindow.SetOldDressUpString(category);
            }
        }
        // These refreshes run after every successful toggle, followed by EndDressTutorial with
        // this item's number.
        dressUpWindow.CreateShopitemList();

        dressUpWindow.hamsterAnimation.SetDress();

        dressUpWindow.UpdateStatus();

        cageManager.EndDressTutorial(itemNo);
    }

}
