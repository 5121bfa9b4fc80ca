/*
 * Draws a food bowl whose fill level is a count kept between 0 and 3: a touch adds 2, each EatFood
 * removes 1, and CanEat reports whether any is left. Start picks the food shown, from the visited
 * item in visit mode or the saved Cage1 item otherwise, using -1 when there is none.
 */
using UnityEngine;

public class BowlManager : FurnitureManager
{
    public CageManager cageManager;
    public UISprite foodSprite;
    public GameObject bowlObject;

    private int foodCount;
    private int foodNo = 1;

    // Use this for initialization
    void Start()
    {
        Init();
        if (VisitManager.VisitMode == true)
        {
            VisitManager.Item item = VisitManager.GetItemInfo(ORMAccess.CategoryType.Food);
            if (item != null) foodNo = item.id;
            else foodNo = -1;
        }
        else
        {
            Tbl_User_Item user_item = SaveData.instance.oRMAccess.GetDataItemOne(ORMAccess.CategoryType.Food ,ORMAccess.UseFlagType.Cage1);
            if (user_item != null) foodNo = user_item.item_id;
            else foodNo = -1;
        }
        ChangeSprite(itemNo);
    }

    public void ChangeSprite(int itemNo)
    {
        this.itemNo = itemNo;
        if (itemNo == -1)
        {
            bowlObject.SetActive(false);
        }
        else
        {
            bowlObject.SetActive(true);
        }
        itemSprite.spriteName = "bowl_" + itemNo;
        itemSprite.MakePixelPerfect();
        ChangeFoodSprite(foodNo);
        UpdatePositionDatabase();
    }

    public void ChangeFoodSprite(int foodNo)
    {
        this.foodNo = foodNo;
        // どんぶりにごはんを入れる
        if (foodCount <= 0)
        {
            // A count pushed below zero by extra EatFood calls is reset to 0, and the food is
            // hidden through alpha.
            foodCount = 0;
            foodSprite.alpha = 0f;
        }
        else if (foodCount >= 1 && foodCount <= 3)
        {
            foodSprite.alpha = 1f;
            // Fuller bowls use lower suffixes: a count of 3 gives food_<foodNo>_1, and a count of
            // 1 gives food_<foodNo>_3.
            foodSprite.spriteName = "food_" + foodNo + "_" + (4 - foodCount);
            foodSprite.MakePixelPerfect();
        }
        else if (foodCount >= 4)
        {
            // An overfull count is clamped to 3 and redrawn by one recursive call, e.g. two
            // touches from empty give 4, stored as 3.
            foodCount = 3;
            ChangeFoodSprite(foodNo);
        }
    }

    void TouchEventDown()
    {
        // ごはん屋さんが開いていない時のみ反応する
        if (cageManager != null && cageManager.CheckWindowOpen()) return;
        foodCount += 2;
        ChangeFoodSprite(foodNo);
        if (cageManager != null) cageManager.ClickBowl();
    }

    public void EatFood()
    {
        foodCount--;
        ChangeFoodSprite(foodNo);
    }

    // キャラクターがそのどんぶりから食べることができるかどうか判定する
    public bool CanEat()
    {
        if (foodCount <= 0) return false;
        return true;
    }

}
