/*
 * A Unity purchase-confirmation window that shows a localized title, body text and price, and
 * handles the purchase when it is clicked. On a click it checks the saved balance of the chosen
 * currency (diamond, coin or event coin), deducts the price, and fires the success callbacks and
 * then the close callbacks. On a shortfall it fires the event-coin failure callbacks, replays
 * another button's touch messages, or, in direct mode, starts a billing controller. Start captures
 * the yes button's resting position, and Open reuses it to place the button. The static half of
 * the class is a catalog: per-category item counts, event item lists, "new" tab markers kept in
 * PlayerPrefs, sprite and name lookups, server logging of item use, and GetItem, which credits
 * rewards to SaveData and saves.
 */
using UnityEngine;
using System.Collections.Generic;
using Stores;
using Game.SceneManagement;
using System;
using ObveZa.MonoBehaviour.WWW.Json;

/// <summary>
/// Instance fields below are configured by other code or the inspector before Start and Open read
/// them; the hidden strings and price are not serialized UI values.
/// </summary>
public class BuyDiamondWindow : MonoBehaviour {
    public UILabel title;
    /// <summary>
    /// titleJp/titleEn are picked by the current language in both InitBuy and Open; the label
    /// itself is only written from these.
    /// </summary>
    [HideInInspector]
    public string titleJp;
    [HideInInspector]
    public string titleEn;

    public UISprite itemSprite;

    /// <summary>
    /// The "cash" names are what GetItemNameCity returns for Category.Diamond, so this cat-food
    /// wording is the display name of the diamond currency.
    /// </summary>
    public const string cashNameJp = "ネコ缶";
    public const string cashNameEn = "Cat food";

    public const string CoinNameJp = "コイン";
    public const string CoinNameEn = "Coin";

    public const string EventCoinNameJp = "小判";
    public const string EventCoinNameEn = "Koban";

    /// <summary>
    /// Used by GetItemNameCity for Category.Hammer.
    /// </summary>
    public const string hammmerNameJp = "ねこじゃらし";
    public const string hammmerNameEn = "Setaria";

    /// <summary>
    /// textJp/textEn feed this label; InitBuy strips their newlines, while Open reassigns them
    /// unchanged, so line breaks reappear once Open has run.
    /// </summary>
    public UILabel text;
    [HideInInspector]
    public string textJp;
    [HideInInspector]
    public string textEn;

    public UILabel text2;

    /// <summary>
    /// The confirmation line is constant for both languages, whatever currency or item the window
    /// is set up for.
    /// </summary>
    [HideInInspector]
    const string text2Jp = "ネコ缶と交換しますか？";
    [HideInInspector]
    const string text2En = "Do you want to use this?";

    public UILabel diamondText;

    /// <summary>
    /// Price in units of the selected currency; it is shown as "x" plus the number and compared
    /// against the saved balance.
    /// </summary>
    [HideInInspector]
    public int itemPrise;

    /// <summary>
    /// Selects which SaveData balance is checked and reduced; only Diamond, Coin and EventCoin can
    /// ever pass CheckCurrencyNum.
    /// </summary>
    [HideInInspector]
    public BuyDiamondButton.CurrencyType currency;

    /// <summary>
    /// On a shortfall, BuyStart replays the TouchMessage targets of plusButton for Diamond and of
    /// coinButton for any other non-event currency, as if that button had been pressed.
    /// </summary>
    public GameObject plusButton;
    public GameObject coinButton;

    /// <summary>
    /// Each entry's Send() runs after the price is deducted, and every success entry runs before
    /// any close entry.
    /// </summary>
    public List<CallMethod> buySccessMethodList;
    public List<CallMethod> buyCloseMethodList;

    /// <summary>
    /// Fired only when an EventCoin purchase is short; the window then stays open and nothing else
    /// happens.
    /// </summary>
    public List<CallMethod> buyFailureEventCoinMethodList;

    /// <summary>
    /// Only its openFlag is touched here: set by Open, cleared by Close and by a successful
    /// purchase.
    /// </summary>
    public MessageWindow window;

    public int itemNo = -1;

    /// <summary>
    /// When set, both OnClick and BuyStart go to BuyStartDirectDiamond instead of the normal flow.
    /// </summary>
    [HideInInspector]
    public bool directFlag;

    /// <summary>
    /// Requests a share button in Open; Open forces it false for non-Japanese players when
    /// DiamondShop.FacebookFlag is off.
    /// </summary>
    [HideInInspector]
    public bool faceBookFlag;

    public GameObject faceBookButton;
    public GameObject lineButton;

    public GameObject yesButton;
    /// <summary>
    /// Vector3.zero means "not captured yet"; SetyesButtonPosDefault fills it from the button's
    /// current local position.
    /// </summary>
    Vector3 yesButtonPosDefault;

    /// <summary>
    /// Scratch vector for the centred yes-button position computed in Open.
    /// </summary>
    Vector3 pos;

    public UILabel facebookButtonLabel;

    #region 数定義
    /// <summary>
    /// Number of regular items per furniture category; item ids run from 1 to this count, as
    /// checked in GetItemSpriteName.
    /// </summary>
    public const int BuyCatMax = 4;
    public const int BedMax = 11;
    public const int BowlMax = 9;
    public const int BoardMax = 12;
    public const int FloorMax = 4;
    public const int CurtainMax = 5;
    public const int FoodMax = 7;
    public const int WallMax = 4;
    public const int WindowMax = 5;
    public const int MatMax = 9;
    public const int DangleMax = 9;
    public const int ToyMax = 9;
    public const int BallMax = 5;
    public const int StandMax = 5;
    public const int SofaMax = 5;
    public const int SlideMax = 5;
    public const int EventShopMax = 10;
    /// <summary>
    /// Returned by GetItemNum for Category.Sale in place of a real count.
    /// </summary>
    public const int Infinite = 9999999;

    /// <summary>
    /// Event items added on top of the regular count when GetItemNum is asked to include them; each
    /// nonzero value equals the length of the matching Event...List below.
    /// </summary>
    public const int EventBuyCatMax = 0;
    public const int EventBedMax = 0;
    public const int EventBowlMax = 2;
    public const int EventBoardMax = 1;
    public const int EventFloorMax = 0;
    public const int EventCurtainMax = 0;
    public const int EventFoodMax = 2;
    public const int EventWallMax = 0;
    public const int EventWindowMax = 0;
    public const int EventMatMax = 1;
    public const int EventDangleMax = 1;
    public const int EventToyMax = 3;
    public const int EventBallMax = 0;
    public const int EventStandMax = 0;
    public const int EventSofaMax = 0;
    public const int EventSlideMax = 0;

    /// <summary>
    /// Per-category event shop items returned by GetEventItemList; across the lists EventShop1 to
    /// EventShop10 each appear exactly once, matching EventShopMax.
    /// </summary>
    public static readonly List<BuyDiamondButton.ItemType> EventBedList = new List<BuyDiamondButton.ItemType>
    {
    };

    public static readonly List<BuyDiamondButton.ItemType> EventBowlList = new List<BuyDiamondButton.ItemType>
    {
        BuyDiamondButton.ItemType.EventShop2,
        BuyDiamondButton.ItemType.EventShop3,
    };

    public static readonly List<BuyDiamondButton.ItemType> EventBoardList = new List<BuyDiamondButton.ItemType>
    {
        BuyDiamondButton.ItemType.EventShop1,
    };

    public static readonly List<BuyDiamondButton.ItemType> EventFloorList = new List<BuyDiamondButton.ItemType>
    {
    };

    public static readonly List<BuyDiamondButton.ItemType> EventCurtainList = new List<BuyDiamondButton.ItemType>
    {
    };

    public static readonly List<BuyDiamondButton.ItemType> EventFoodList = new List<BuyDiamondButton.ItemType>
    {
        BuyDiamondButton.ItemType.EventShop5,
        BuyDiamondButton.ItemType.EventShop6,
    };

    public static readonly List<BuyDiamondButton.ItemType> EventWallList = new List<BuyDiamondButton.ItemType>
    {
    };

    public static readonly List<BuyDiamondButton.ItemType> EventWindowList = new List<BuyDiamondButton.ItemType>
    {    
    };

    public static readonly List<BuyDiamondButton.ItemType> EventMatList = new List<BuyDiamondButton.ItemType>
    {
        BuyDiamondButton.ItemType.EventShop7,
    };

    public static readonly List<BuyDiamondButton.ItemType> EventDangleList = new List<BuyDiamondButton.ItemType>
    {
        BuyDiamondButton.ItemType.EventShop4,
    };

    public static readonly List<BuyDiamondButton.ItemType> EventBallList = new List<BuyDiamondButton.ItemType>
    {
    };

    public static readonly List<BuyDiamondButton.ItemType> EventStandList = new List<BuyDiamondButton.ItemType>
    {
    };

    public static readonly List<BuyDiamondButton.ItemType> EventSofaList = new List<BuyDiamondButton.ItemType>
    {
    };

    public static readonly List<BuyDiamondButton.ItemType> EventSlideList = new List<BuyDiamondButton.ItemType>
    {
    };

    public static readonly List<BuyDiamondButton.ItemType> EventToyList = new List<BuyDiamondButton.ItemType>
    {
        BuyDiamondButton.ItemType.EventShop8,
        BuyDiamondButton.ItemType.EventShop9,
        BuyDiamondButton.ItemType.EventShop10,
    };

    public enum ItemId
    {
        Buy, // 購入
        Use, // 使用
        Get, // 獲得
        Roulette, // ルーレット
        BuyCoin,
        BuyEventCoin,
        DressUpGacha,
    }

    /// <summary>
    /// Prefix of the PlayerPrefs keys for "new" tab markers; the category's int value is appended,
    /// e.g. Bed (42) gives "FurnitureShopTabKey42".
    /// </summary>
    const string FurnitureShopTabKey = "FurnitureShopTabKey";

    /// <summary>
    /// The numeric values matter: they build PlayerPrefs keys, and GetItem converts the furniture
    /// block to ORMAccess.CategoryType by arithmetic.
    /// </summary>
    public enum Category
    {
        None = -1,
        AdFree = 0,
        Coin = 1,
        Cash = 2,
        ContinueTicket = 3,
        GachaTicket = 4,
        LifeUp = 5,

        /// <summary>
        /// Implicit numbering continues from 11, so Rainbow is 12 and Diamond_6 is 26, below the
        /// StageUnlock block at 31.
        /// </summary>
        Hammer = 11,
        Rainbow,
        LifeLimitPlus,
        Slow,
        Bomb,
        Cross,
        StagePlayUnlock,
        CatCapacity,
        BabyCatCapacity,
        ItemPack,
        Diamond,
        Diamond_2,
        Diamond_3,
        Diamond_4,
        Diamond_5,
        Diamond_6,

        /// <summary>
        /// StageUnlock is 31 and the following members count up to EventCoin at 39.
        /// </summary>
        StageUnlock = 31,
        DifficultStageUnlock,
        EventContinueTicket,
        Badge,
        MovePlus,
        Shuffle,
        Skill,
        Exchange,
        EventCoin,

        /// <summary>
        /// Cat to Slide must stay contiguous (41 to 56), since GetItem maps them with category -
        /// Cat + 1; inserting a member here shifts every later mapping.
        /// </summary>
        Cat = 41,
        Bed,
        Bowl,
        Board,
        Floor,
        Curtain,
        Food,
        Wall,
        Window,
        Mat,
        Dangle,
        Toy,
        Ball,
        Stand,
        Sofa,        // ソファー
        Slide,       // すべり台

        /// <summary>
        /// EventShop evaluates to 68 and FurnitureMax to 69.
        /// </summary>
        EventShop = 60 + 8,
        FurnitureMax = EventShop + 1,
        CouplingShortening = 71,
        DressUpGacha = 75,
        DressCapacity = 81,
        DressGachaTicket = 84,
        Sale = 85,
    }

    /// <summary>
    /// A furniture tab counts as new while its stored PlayerPrefs value is below this number, so
    /// raising one re-flags that tab for every player; a 0 never flags it.
    /// </summary>
    public const int NewBed = 2;
    public const int NewBowl = 1;
    public const int NewBoard = 2;
    public const int NewFloor = 0;
    public const int NewCurtain = 0;
    public const int NewFood = 1;
    public const int NewWall = 0;
    public const int NewWindow = 0;
    public const int NewMat = 1;
    public const int NewDangle = 1;
    public const int NewToy = 1;
    public const int NewBall = 0;
    public const int NewStand = 0;
    public const int NewSofa = 0;
    public const int NewSlide = 0;
    public const int NewEventShop = 1;
    #endregion

    /// <summary>
    /// Runs InitBuy so the labels and the cached yes-button position exist before the first Open.
    /// </summary>
    void Start () {
        InitBuy();
    }

    // Update is called once per frame
    void Update () {

    }

    /// <summary>
    /// Receives the click on this object and routes it by directFlag.
    /// </summary>
    void OnClick()
    {
        if (directFlag)
        {
            BuyStartDirectDiamond();
        }
        else
        {
            BuyStart();
        }
    }


    /// <summary>
    /// Same localization as Open, plus newline stripping of the body text and capture of the
    /// yes-button position.
    /// </summary>
    void InitBuy()
    {
        if (MainManager.instance.GetLanguageIsJapanese())
        {
            title.text = titleJp;
            text.text = textJp;
            text2.text = text2Jp;
        }
        else
        {
            title.text = titleEn;
            text.text = textEn;
            text2.text = text2En;
        }
        // For example a price of 30 shows as "x30".
        diamondText.text = "x" + itemPrise.ToString();
        text.text = text.text.Replace("\n", string.Empty);

        SetyesButtonPosDefault();
    }

    /// <summary>
    /// Called from both InitBuy and Open, so the position is captured even if Open runs before
    /// Start; once captured it is never re-read.
    /// </summary>
    void SetyesButtonPosDefault()
    {
        if (yesButton != null)
        {
            if (yesButtonPosDefault == Vector3.zero)
            {
                yesButtonPosDefault = yesButton.transform.localPosition;
            }
        }
    }

    /// <summary>
    /// Shows the window, refreshes the localized labels and price, then decides which share button
    /// (if any) appears and where the yes button sits.
    /// </summary>
    public void Open()
    {
        window.openFlag = true;

        if (MainManager.instance.GetLanguageIsJapanese())
        {
            title.text = titleJp;
            text.text = textJp;
            text2.text = text2Jp;
        }
        else
        {
            title.text = titleEn;
            text.text = textEn;
            text2.text = text2En;
        }
        diamondText.text = "x" + itemPrise.ToString();

        // Non-Japanese players get no share button at all while Facebook sharing is disabled.
        if (!MainManager.instance.GetLanguageIsJapanese() && !DiamondShop.FacebookFlag)
        {
            faceBookFlag = false;
        }

        if (faceBookButton != null && yesButton != null)
        {
            if (faceBookFlag)
            {
                // Range(0, 2) on ints yields 0 or 1, so Japanese players see LINE or Facebook with
                // even odds, but only when a LINE button exists; other players get Facebook.
                bool lineFlag = MainManager.instance.GetLanguageIsJapanese() && UnityEngine.Random.Range(0, 2) == 0 && lineButton != null;
                // With Facebook disabled this branch is reached only by Japanese players, and they
                // always get LINE; if lineButton is null, neither share button shows.
                if (!DiamondShop.FacebookFlag)
                {
                    lineFlag = true;
                }
                faceBookButton.SetActive(!lineFlag);
                if (lineButton != null)
                {
                    lineButton.SetActive(lineFlag);
                }

                SetyesButtonPosDefault();
                // With a share button visible, the yes button returns to its captured position.
                yesButton.transform.localPosition = yesButtonPosDefault;
            }
            else
            {
                faceBookButton.SetActive(false);
                if (lineButton != null)
                {
                    lineButton.SetActive(false);
                }

                SetyesButtonPosDefault();
                // Without a share button, the yes button is centred horizontally (x = 0) and keeps
                // its captured y and z.
                pos = yesButtonPosDefault;
                pos.x = 0;
                yesButton.transform.localPosition = pos;
            }
        }
    }

    void UpdateFacebookButtonLabel()
    {
        if (facebookButtonLabel != null)
        {
            facebookButtonLabel.text = MainManager.instance.GetFacebookButtonLabel();
        }
    }

    /// <summary>
    /// Only hides the window; no success, close or failure callbacks run.
    /// </summary>
    public void Close()
    {
        window.openFlag = false;
    }


    public void BuyStart()
    {
        // Guards callers that call BuyStart directly rather than through OnClick.
        if (directFlag)
        {
            BuyStartDirectDiamond();
            return;
        }

        Debug.Log("OnClickBuy");

        if(Application.isEditor)
        {
        }

        // The balance check comes before the deduction, so for a non-negative price a balance
        // never drops below zero here; the deduction is not saved by this method.
        if (CheckCurrencyNum(currency, itemPrise))
        {
            SubtractionCurrencyNum(currency, itemPrise);

            for (int i = 0; i < buySccessMethodList.Count; ++i)
            {
                buySccessMethodList[i].Send();
            }
            for (int i = 0; i < buyCloseMethodList.Count; ++i)
            {
                buyCloseMethodList[i].Send();
            }

            // The window is hidden after both callback lists have run, then the purchase sound
            // plays.
            window.openFlag = false;

            MainManager.instance.PlaySound(MainManager.SoundType.BuyItem);
        }
        else
        {
            // An event-coin shortfall only notifies the failure list and returns, leaving the
            // window open.
            if (currency == BuyDiamondButton.CurrencyType.EventCoin)
            {
                for (int i = 0; i < buyFailureEventCoinMethodList.Count; ++i)
                {
                    buyFailureEventCoinMethodList[i].Send();
                }
                return;
            }

            // Diamond maps to plusButton; Coin and any other currency map to coinButton.
            GameObject butotn = currency == BuyDiamondButton.CurrencyType.Diamond ? plusButton : coinButton;
            if (butotn != null)
            {
                // Each configured target gets its method called with the entry's string parameter;
                // DontRequireReceiver means a missing method is ignored instead of logged as an
                // error.
                TouchMessage touchMessage = butotn.GetComponent<TouchMessage>();
                for (int i = 0; i < touchMessage.sendObjects.Count; ++i)
                {
                    if (touchMessage.sendObjects[i].sendObject != null)
                    {
                        touchMessage.sendObjects[i].sendObject.SendMessage(
                            touchMessage.sendObjects[i].methodName,
                            touchMessage.sendObjects[i].stringParam,
                            SendMessageOptions.DontRequireReceiver);
                    }
                }
            }
        }
    }
    /// <summary>
    /// 購入直接ダイヤモンドクラス
    /// </summary>
    public void BuyStartDirectDiamond()
    {
        // Same success path as BuyStart but without the purchase sound; on a shortfall, only Coin
        // replays the coin button's messages, and every other non-event currency, Diamond
        // included, goes to the billing controller.
        Debug.Log("OnClickBuy");

        if (Application.isEditor)
        {
        }

        if (CheckCurrencyNum(currency, itemPrise))
        {
            SubtractionCurrencyNum(currency, itemPrise);

            for (int i = 0; i < buySccessMethodList.Count; ++i)
            {
                buySccessMethodList[i].Send();
            }
            for (int i = 0; i < buyCloseMethodList.Count; ++i)
            {
                buyCloseMethodList[i].Send();
            }

            window.openFlag = false;
        }
        else
        {
            if (currency == BuyDiamondButton.CurrencyType.EventCoin)
            {
                for (int i = 0; i < buyFailureEventCoinMethodList.Count; ++i)
                {
                    buyFailureEventCoinMethodList[i].Send();
                }
                return;
            }

            bool coinFlag = false;
            // coinFlag is false, so this branch is taken only for Coin, and the button chosen
            // below is therefore coinButton.
            if(currency == BuyDiamondButton.CurrencyType.Coin || coinFlag)
            { 
                GameObject butotn = currency == BuyDiamondButton.CurrencyType.Diamond ? plusButton : coinButton;
                if (butotn != null)
                {
                    TouchMessage touchMessage = butotn.GetComponent<TouchMessage>();
                    for (int i = 0; i < touchMessage.sendObjects.Count; ++i)
                    {
                        if (touchMessage.sendObjects[i].sendObject != null)
                        {
                            touchMessage.sendObjects[i].sendObject.SendMessage(
                                touchMessage.sendObjects[i].methodName,
                                touchMessage.sendObjects[i].stringParam,
                                SendMessageOptions.DontRequireReceiver);
                        }
                    }
                }
            }
            else 
            {
                // The billing controller is looked up on this same GameObject; if none is
                // attached, a shortfall does nothing visible.
                Cross.Android.BillingControllerCustom billingController = gameObject.GetComponent<Cross.Android.BillingControllerCustom>();
                if (billingController != null)
                {
                     billingController.OnClickExecuteOnCode(); 
                }
            }
        }
    }

    /// <summary>
    /// True only for the three known currencies when the balance is at least the price, e.g. 30
    /// diamonds against a price of 30 passes; the parameters shadow the fields, so callers can test
    /// any pair.
    /// </summary>
    public bool CheckCurrencyNum(BuyDiamondButton.CurrencyType currency, int itemPrise)
    {
        return currency == BuyDiamondButton.CurrencyType.Diamond && SaveData.instance.data.diamondPoint >= itemPrise ||
               currency == BuyDiamondButton.CurrencyType.Coin && SaveData.instance.data.coinNum >= itemPrise ||
               currency == BuyDiamondButton.CurrencyType.EventCoin && SaveData.instance.data.eventCoinNum >= itemPrise;
    }

    /// <summary>
    /// Subtracts without a lower bound and without saving, so callers check CheckCurrencyNum first;
    /// unknown currencies leave all balances unchanged.
    /// </summary>
    void SubtractionCurrencyNum(BuyDiamondButton.CurrencyType currency, int itemPrise)
    {
        switch (currency)
        {
            case BuyDiamondButton.CurrencyType.Diamond:
                SaveData.instance.data.diamondPoint -= itemPrise;
                break;
            case BuyDiamondButton.CurrencyType.Coin:
                SaveData.instance.data.coinNum -= itemPrise;
                break;
            case BuyDiamondButton.CurrencyType.EventCoin:
                SaveData.instance.data.eventCoinNum -= itemPrise;
                break;
        }
    }

    /// <summary>
    /// Reports an item change to the server as alternating key/value strings: stageNumber goes to
    /// coin_type, the diamond values to coin_usage/before/after, and the item counts to
    /// user_state01 to 03.
    /// </summary>
    public static void SendUserItemsData(int itemCategory, int itemId, int stageNumber, int itemNum, int itemBefore, int itemAfter, int diamondValue, int diamondBefore, int diamondAfter)
    {
        ObveZa.MonoBehaviour.WWW.Json.JsonOperation json = null;
        // app_ver is a fixed literal and not read from the build; device_id comes from
        // Global.deviceId.
        json = JsonManager.Create(URL.InsertUserItems, new string[] { 
            "device_id", Global.deviceId, 
            "item_category", itemCategory.ToString(),
            "item_id", itemId.ToString(),
            "coin_type", stageNumber.ToString(),
            "coin_usage", diamondValue.ToString(),
            "coin_before", diamondBefore.ToString(),
            "coin_after", diamondAfter.ToString(),
            "user_state01", itemNum.ToString(),
            "user_state02", itemBefore.ToString(),
            "user_state03", itemAfter.ToString(),
            "app_ver", "3",
        });
        // The request is started here and the method returns without waiting for a response.
        json.Start();
    }

    /// <summary>
    /// Sets a furniture-shop tab sprite; Japanese players get the same base name with "_jp"
    /// appended, e.g. Bed gives "tab_bed_jp".
    /// </summary>
    public static void SetTabSprite(UISprite sprite, Category category)
    {
        string name = string.Empty;
        switch (category)
        {
            case Category.Cat:
                name = "tab_cat";
                break;
            case Category.Bed:
                name = "tab_bed";
                break;
            case Category.Bowl:
                name = "tab_bowl";
                break;
            case Category.Board:
                name = "tab_nail_trimmers";
                break;
            case Category.Floor:
                name = "tab_floor";
                break;
            case Category.Curtain:
                name = "tab_curtain";
                break;
            case Category.Food:
                name = "tab_food";
                break;
            case Category.Wall:
                name = "tab_wall";
                break;
            case Category.Window:
                name = "tab_window";
                break;
            case Category.Mat:
                name = "tab_mat";
                break;
            case Category.Dangle:
                name = "tab_dangle";
                break;
            case Category.Toy:
                name = "tab_toy";
                break;
            case Category.Ball:
                name = "tab_ball";
                break;
            case Category.Stand:
                name = "tab_toy_s";
                break;
            case Category.Sofa:
                name = "tab_sofa";
                break;
            case Category.Slide:
                name = "tab_slide";
                break;

            case Category.EventShop:
                name = "tab_exchange";
                break;
        }
        // Categories not listed above keep an empty base name, so the sprite becomes "" or "_jp".
        if (MainManager.instance.GetLanguageIsJapanese(true))
        {
            name += "_jp";
        }
        sprite.spriteName = name;
    }

    /// <summary>
    /// Returns the first item type of a furniture category; Cat also returns Bed1, and anything
    /// unlisted returns Max.
    /// </summary>
    public static BuyDiamondButton.ItemType GetItemType(Category category)
    {
        switch (category)
        {
            case Category.Cat:
                return BuyDiamondButton.ItemType.Bed1;
            case Category.Bed:
                return BuyDiamondButton.ItemType.Bed1;
            case Category.Bowl:
                return BuyDiamondButton.ItemType.Bowl1;
            case Category.Board:
                return BuyDiamondButton.ItemType.Board1;
            case Category.Floor:
                return BuyDiamondButton.ItemType.Floor1;
            case Category.Curtain:
                return BuyDiamondButton.ItemType.Curtain1;
            case Category.Food:
                return BuyDiamondButton.ItemType.Food1;
            case Category.Wall:
                return BuyDiamondButton.ItemType.Wall1;
            case Category.Window:
                return BuyDiamondButton.ItemType.Window1;
            case Category.Mat:
                return BuyDiamondButton.ItemType.Mat1;
            case Category.Dangle:
                return BuyDiamondButton.ItemType.Dangle1;
            case Category.Toy:
                return BuyDiamondButton.ItemType.Toy1;
            case Category.Ball:
                return BuyDiamondButton.ItemType.Ball1;
            case Category.Stand:
                return BuyDiamondButton.ItemType.Stand1;
            case Category.Sofa:
                return BuyDiamondButton.ItemType.Sofa1;
            case Category.Slide:
                return BuyDiamondButton.ItemType.Slide1;
            case Category.EventShop:
                return BuyDiamondButton.ItemType.EventShop1;
        }
        return BuyDiamondButton.ItemType.Max;
    }

    /// <summary>
    /// Regular count plus, on request, the event count, e.g. Toy with events is 9 + 3 = 12 and Bowl
    /// is 9 + 2 = 11; unlisted categories give 0.
    /// </summary>
    public static int GetItemNum(Category category, bool eventInclude)
    {
        int num = 0;
        switch (category)
        {
            case Category.Cat:
                num = BuyCatMax;
                break;
            case Category.Bed:
                num = BedMax;
                break;
            case Category.Bowl:
                num = BowlMax;
                break;
            case Category.Board:
                num = BoardMax;
                break;
            case Category.Floor:
                num = FloorMax;
                break;
            case Category.Curtain:
                num = CurtainMax;
                break;
            case Category.Food:
                num = FoodMax;
                break;
            case Category.Wall:
                num = WallMax;
                break;
            case Category.Window:
                num = WindowMax;
                break;
            case Category.Mat:
                num = MatMax;
                break;
            case Category.Dangle:
                num = DangleMax;
                break;
            case Category.Toy:
                num = ToyMax;
                break;
            case Category.Ball:
                num = BallMax;
                break;
            case Category.Stand:
                num = StandMax;
                break;
            case Category.Sofa:
                num = SofaMax;
                break;
            case Category.Slide:
                num = SlideMax;
                break;
            case Category.EventShop:
                num = EventShopMax;
                break;
            // Sale returns Infinite; GetEventItemNum adds 0 for it, so the value stays unchanged.
            case Category.Sale:
                num = Infinite;
                break;
        }
        if(eventInclude)
        {
            num += GetEventItemNum(category);
        }
        return num;
    }

    /// <summary>
    /// EventShop is not listed, so it gets 0 here even though it has its own EventShopMax.
    /// </summary>
    static int GetEventItemNum(Category category)
    {
        switch (category)
        {
            case Category.Cat:
                return EventBuyCatMax;
            case Category.Bed:
                return EventBedMax;
            case Category.Bowl:
                return EventBowlMax;
            case Category.Board:
                return EventBoardMax;
            case Category.Floor:
                return EventFloorMax;
            case Category.Curtain:
                return EventCurtainMax;
            case Category.Food:
                return EventFoodMax;
            case Category.Wall:
                return EventWallMax;
            case Category.Window:
                return EventWindowMax;
            case Category.Mat:
                return EventMatMax;
            case Category.Dangle:
                return EventDangleMax;
            case Category.Toy:
                return EventToyMax;
            case Category.Ball:
                return EventBallMax;
            case Category.Stand:
                return EventStandMax;
            case Category.Sofa:
                return EventSofaMax;
            case Category.Slide:
                return EventSlideMax;
        }
        return 0;
    }

    /// <summary>
    /// Marks a tab as seen by storing its current "new" value, which makes GetTabIsNew false until
    /// that value is raised.
    /// </summary>
    public static void UpdateTabKeyValue(Category category)
    {
        int categoryInt = (int)category;
        PlayerPrefs.SetInt(FurnitureShopTabKey + categoryInt, GetTabNewValue(category));
    }

    /// <summary>
    /// Returns 0 for a tab that has never been marked.
    /// </summary>
    public static int GetTabKeyValue(Category category)
    {
        int categoryInt = (int)category;
        return PlayerPrefs.GetInt(FurnitureShopTabKey + categoryInt, 0);
    }

    /// <summary>
    /// For example Bed: stored 0 &lt; NewBed 2 means new; after UpdateTabKeyValue stores 2 it is no
    /// longer new. Categories whose value is 0 or -1 are never new.
    /// </summary>
    public static bool GetTabIsNew(Category category)
    {
        return GetTabKeyValue(category) < GetTabNewValue(category);
    }

    /// <summary>
    /// Cat is fixed at 0, and categories outside the furniture shop return -1.
    /// </summary>
    static public int GetTabNewValue(Category category)
    {
        switch (category)
        {
            case Category.Cat:
                return 0;
            case Category.Bed:
                return NewBed;
            case Category.Bowl:
                return NewBowl;
            case Category.Board:
                return NewBoard;
            case Category.Floor:
                return NewFloor;
            case Category.Curtain:
                return NewCurtain;
            case Category.Food:
                return NewFood;
            case Category.Wall:
                return NewWall;
            case Category.Window:
                return NewWindow;
            case Category.Mat:
                return NewMat;
            case Category.Dangle:
                return NewDangle;
            case Category.Toy:
                return NewToy;
            case Category.Ball:
                return NewBall;
            case Category.Stand:
                return NewStand;
            case Category.Sofa:
                return NewSofa;
            case Category.Slide:
                return NewSlide;
            case Category.EventShop:
                return NewEventShop;
        }
        return -1;
    }

    /// <summary>
    /// Short per-category codes for the furniture categories; EventShop and every other category
    /// return an empty string.
    /// </summary>
    public static string GetItemPost(Category category)
    {
        switch (category)
        {
            case Category.Cat:
                return "c";
            case Category.Bed:
                return "h";
            case Category.Bowl:
                return "b";
            case Category.Board:
                return "t";
            case Category.Floor:
                return "f";
            case Category.Curtain:
                return "ct";
            case Category.Food:
                return "fd";
            case Category.Wall:
                return "w";
            case Category.Window:
                return "wd";
            case Category.Mat:
                return "m";
            case Category.Dangle:
                return "d";
            case Category.Toy:
                return "to";
            case Category.Ball:
                return "ba";
            case Category.Stand:
                return "st";
            case Category.Sofa:
                return "so";
            case Category.Slide:
                return "sl";
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// English labels do not all match the enum names: Dangle shows "Stand", Toy shows "Dangle",
    /// and Stand shows "Toy".
    /// </summary>
    public static string GetItemName(Category category)
    {
        bool japanese = MainManager.instance.GetLanguageIsJapanese(true);
        switch (category)
        {
            case Category.Cat:
                return japanese ? "ネコ" : "Cat";
            case Category.Bed:
                return japanese ? "ベッド" : "Bed";
            case Category.Bowl:
                return japanese ? "ボウル" : "Bowl";
            case Category.Board:
                return japanese ? "爪とぎ" : "Nail";
            case Category.Floor:
                return japanese ? "床" : "Floor";
            case Category.Curtain:
                return japanese ? "カーテン" : "Curtain";
            case Category.Food:
                return japanese ? "ごはん" : "Food";
            case Category.Wall:
                return japanese ? "壁紙" : "Wall";
            case Category.Window:
                return japanese ? "窓" : "Window";
            case Category.Mat:
                return japanese ? "マット" : "Mat";
            case Category.Dangle:
                return japanese ? "スタンド" : "Stand";
            case Category.Toy:
                return japanese ? "オモチャ" : "Dangle";
            case Category.Ball:
                return japanese ? "ボール" : "Ball";
            case Category.Stand:
                return japanese ? "オモチャ" : "Toy";
            case Category.Sofa:
                return japanese ? "ソファ" : "Sofa";
            case Category.Slide:
                return japanese ? "滑り台" : "Slide";
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Names for consumables and currencies; Diamond uses the cash name constants, and unlisted
    /// categories return an empty string.
    /// </summary>
    public static string GetItemNameCity(Category category, int itemNo)
    {
        bool japanese = MainManager.instance.GetLanguageIsJapanese(
            );
        switch (category)
        {
            case Category.ContinueTicket:
                return japanese ? "コンティニューチケット" : "ContinueTicket";
            case Category.EventContinueTicket:
                return japanese ? "イベントコンティニューチケット" : "EventContinueTicket";
            case Category.LifeUp:
                return japanese ? "ライフポイント" : "LifePoint";
            case Category.Hammer:
                return japanese ? hammmerNameJp : hammmerNameEn;
            case Category.Rainbow:
                return japanese ? "レインボーブロック" : "RainbowBlock";
            case Category.Bomb:
                return japanese ? "爆弾ブロック" : "BombBlock";
            case Category.Cross:
                return japanese ? "クロスブロック" : "CrossBlock";
            case Category.Diamond:
                return japanese ? cashNameJp : cashNameEn;
            case Category.Shuffle:
                return japanese ? "シャッフル" : "Shuffle";
            case Category.Exchange:
                return japanese ? "交換" : "Exchange";
            case Category.MovePlus:
                return japanese ? "移動回数 +3" : "Moves +3";
            case Category.DressGachaTicket:
                return japanese ? "きせかえガチャチケット" : "DressUpGachaTicket";
            default:
                    return string.Empty;
        }
    }

    /// <summary>
    /// Prefixes the plain item sprite name, e.g. Bed item 3 gives "shop_icon_bed_3"; for Cat or
    /// unlisted categories the result is just "shop_icon_".
    /// </summary>
    public static string GetShopItemSpriteName(Category category, int itemId)
    {
        string spriteName = "shop_icon_";
        spriteName += GetItemSpriteName(category, itemId);
        return spriteName;
        }

    /// <summary>
    /// Stand items use the "toy_s_" prefix rather than "stand_"; Cat and non-furniture categories
    /// give an empty string.
    /// </summary>
    public static string GetItemSpriteName(Category category, int itemId)
    {
        string spriteName = string.Empty;
        switch (category)
            {
            case Category.Cat:
                spriteName = string.Empty;
                break;
            case Category.Bed:
                spriteName = "bed_" + itemId;
                break;
            case Category.Bowl:
                spriteName = "bowl_" + itemId;
                break;
            case Category.Board:
                spriteName = "board_" + itemId;
                break;
            case Category.Floor:
                spriteName = "floor_" + itemId;
                break;
            case Category.Curtain:
                spriteName = "curtain_" + itemId;
                break;
            case Category.Food:
                spriteName = "food_" + itemId;
                break;
            case Category.Wall:
                spriteName = "wall_" + itemId;
                break;
            case Category.Window:
                spriteName = "window_" + itemId;
                break;
            case Category.Mat:
                spriteName = "mat_" + itemId;
                break;
            case Category.Dangle:
                spriteName = "dangle_" + itemId;
                break;
            case Category.Toy:
                spriteName = "toy_" + itemId;
                break;
            case Category.Ball:
                spriteName = "ball_" + itemId;
                break;
            case Category.Stand:
                spriteName = "toy_s_" + itemId;
                break;
            case Category.Sofa:
                spriteName = "sofa_" + itemId;
                break;
            case Category.Slide:
                spriteName = "slide_" + itemId;
                break;
            }
        return spriteName;
    }

    /// <summary>
    /// Returns the shared static list itself, so a caller that changes it changes it for everyone;
    /// Cat and unknown categories return null, which callers must handle.
    /// </summary>
    public static List<BuyDiamondButton.ItemType> GetEventItemList(ORMAccess.CategoryType category)
    {
        string spriteName = string.Empty;
        switch (category)
        {
            case ORMAccess.CategoryType.Cat:
                return null;
            case ORMAccess.CategoryType.Bed:
                return EventBedList;
            case ORMAccess.CategoryType.Bowl:
                return EventBowlList;
            case ORMAccess.CategoryType.Board:
                return EventBoardList;
            case ORMAccess.CategoryType.Floor:
                return EventFloorList;
            case ORMAccess.CategoryType.Curtain:
                return EventCurtainList;
            case ORMAccess.CategoryType.Food:
                return EventFoodList;
            case ORMAccess.CategoryType.Wall:
                return EventWallList;
            case ORMAccess.CategoryType.Window:
                return EventWindowList;
            case ORMAccess.CategoryType.Mat:
                return EventMatList;
            case ORMAccess.CategoryType.Dangle:
                return EventDangleList;
            case ORMAccess.CategoryType.Toy:
                return EventToyList;
            case ORMAccess.CategoryType.Ball:
                return EventBallList;
            case ORMAccess.CategoryType.Stand:
                return EventStandList;
            case ORMAccess.CategoryType.Sofa:
                return EventSofaList;
            case ORMAccess.CategoryType.Slide:
                return EventSlideList;
        }
        return null;
    }

    /// <summary>
    /// Sets and returns the icon sprite name; the failure flag marks Cat and furniture, which pick
    /// their own atlas, so only the other categories are switched back to the normal atlas below.
    /// </summary>
    public static string SetSpriteName(UISprite sprite, Category category, int itemId = 0)
    {
        string spriteName = string.Empty;
        bool failure = false;
        switch (category)
        {
            case Category.ContinueTicket:
                spriteName = "continue";
                break;
            case Category.LifeUp:
                spriteName = "life";
                break;
            case Category.Hammer:
                spriteName = "sword";
                break;
            case Category.Rainbow:
                spriteName = "block_19_1";
                break;
            case Category.LifeLimitPlus:
                spriteName = "add_life";
                break;
            case Category.Bomb:
                spriteName = "block_16_1";
                break;
            case Category.Cross:
                spriteName = "block_14_1";
                break;
            case Category.Diamond:
                spriteName = "diamond";
                break;
            case Category.Coin:
                spriteName = "coin";
                break;
            case Category.EventCoin:
                spriteName = "event_coin";
                break;
            case Category.StageUnlock:
                spriteName = "frame_6_1";
                break;
            case Category.DifficultStageUnlock:
                spriteName = "frame_6_6";
                break;
            case Category.EventContinueTicket:
                spriteName = "continue_event";
                break;
            case Category.Badge:
                spriteName = "event_badge";
                break;
            case Category.MovePlus:
                spriteName = "move_plus";
                break;
            case Category.Shuffle:
                spriteName = "itemboard_bt_1";
                break;
            case Category.Exchange:
                spriteName = "itemboard_bt_3";
                break;
            case Category.DressGachaTicket:
                spriteName = "ticket_dress";
                break;
            case Category.Cat:
                // Valid cat ids are 1 to mst_catList.Count; an out-of-range id leaves the name
                // empty and the atlas unchanged.
                if(itemId <= SaveData.instance.mst_catList.Count && itemId > 0)
                {
                    sprite.atlas = MainManager.instance.catAtlasList.GetAtlas(itemId);
                    // The z offset is added on every call, so setting the same sprite twice moves
                    // it by 20.
                    sprite.transform.localPosition += Vector3.back * 10;
                    spriteName = CatManager.GetImageName(itemId, 1);
                }
                failure = true;
                break;
            case Category.Bed:
            case Category.Bowl:
            case Category.Board:
            case Category.Floor:
            case Category.Curtain:
            case Category.Food:
            case Category.Wall:
            case Category.Window:
            case Category.Mat:
            case Category.Dangle:
            case Category.Toy:
            case Category.Ball:
            case Category.Stand:
            case Category.Sofa:
            case Category.Slide:
                spriteName = GetItemSpriteName(sprite, itemId, category);
                failure = true;
                break;
        }
        if (!failure)
        {
            // Swaps to the normal atlas only when the atlas names differ; sprite.atlas must
            // already be set for the name comparison.
            if (MainManager.instance.catAtlasList != null && MainManager.instance.catAtlasList.normalSprite != null && sprite.atlas.name != MainManager.instance.catAtlasList.normalSprite.atlas.name)
            {
                sprite.atlas = MainManager.instance.catAtlasList.normalSprite.atlas;
            }
        }
        sprite.spriteName = spriteName;
        return spriteName;
    }

    /// <summary>
    /// Valid ids run from 1 to the category count including event items, e.g. Toy accepts 1 to 12;
    /// out-of-range ids return an empty name and leave the sprite untouched.
    /// </summary>
    static string GetItemSpriteName(UISprite sprite, int itemId, Category category)
    {
        string spriteName = string.Empty;
        Category setCategory = category;

        if (itemId <= GetItemNum(setCategory, true) && itemId > 0)
        {
            sprite.atlas = MainManager.instance.catAtlasList.shopAtlas;
            sprite.transform.localPosition += Vector3.back * 10;
            spriteName = GetShopItemSpriteName(setCategory, itemId);
            var scale = sprite.transform.localScale;
            // Forces the shop-icon aspect from the current x scale, e.g. x = 100 gives y = 76.1.
            scale.y = scale.x * 0.761f;
            sprite.transform.localScale = scale;
        }
        return spriteName;
    }

    /// <summary>
    /// Marks an entry as unsupported with a fixed icon and a localized label.
    /// </summary>
    public static void NotSupport(UISprite iconSprite, UILabel itemNameLabel)
    {
        itemNameLabel.text = MainManager.instance.GetLanguageIsJapanese() ? "バージョン未対応" : "Version not supported";
        iconSprite.spriteName = "block_24_1";
    }

    // scaleは移動販売用のサイズ
    public static int GetItem(Category category, int itemId, int itemNum, int scale = 0, bool reloadScene = true)
    {
        // Adds itemNum to the matching SaveData counter and returns the new total; unlock,
        // furniture and unlisted categories return 0, and every path ends with a single Save.
        int total = 0;
        switch (category)
        {
            case Category.ContinueTicket:
                SaveData.instance.data.continuePoint += itemNum;
                total = SaveData.instance.data.continuePoint;
                break;
            case Category.EventContinueTicket:
                SaveData.instance.data.eventContinueTicket += itemNum;
                total = SaveData.instance.data.eventContinueTicket;
                break;
            case Category.LifeUp:
                SaveData.instance.data.chancePoint += itemNum;
                total = SaveData.instance.data.chancePoint;
                break;
            case Category.Hammer:
                SaveData.instance.data.hammerPoint += itemNum;
                total = SaveData.instance.data.hammerPoint;
                break;
            case Category.Rainbow:
                SaveData.instance.data.rainbowPoint += itemNum;
                total = SaveData.instance.data.rainbowPoint;
                break;
            // Raises both the life limit and the current life count, and returns the new limit.
            case Category.LifeLimitPlus:
                SaveData.instance.data.addChance += itemNum;
                SaveData.instance.data.chancePoint += itemNum;
                total = SaveData.instance.data.addChance;
                break;
            case Category.Bomb:
                SaveData.instance.data.bombPoint += itemNum;
                total = SaveData.instance.data.bombPoint;
                break;
            case Category.Cross:
                SaveData.instance.data.crossPoint += itemNum;
                total = SaveData.instance.data.crossPoint;
                break;
            case Category.MovePlus:
                SaveData.instance.data.movePlus += itemNum;
                total = SaveData.instance.data.movePlus;
                break;
            case Category.Shuffle:
                SaveData.instance.data.shuffleNum += itemNum;
                total = SaveData.instance.data.shuffleNum;
                break;
            case Category.Exchange:
                SaveData.instance.data.exchangeNum += itemNum;
                total = SaveData.instance.data.exchangeNum;
                break;
            case Category.Diamond:
                SaveData.instance.data.diamondPoint += itemNum;
                total = SaveData.instance.data.diamondPoint;
                break;
            case Category.Coin:
                SaveData.instance.data.coinNum += itemNum;
                total = SaveData.instance.data.coinNum;
                break;
            case Category.EventCoin:
                SaveData.instance.data.eventCoinNum += itemNum;
                total = SaveData.instance.data.eventCoinNum;
                break;
            // For each of the first itemNum normal stages, the star value is raised to at least
            // itemId and missing entries are appended, e.g. [3, 1] with itemNum 3 and itemId 2
            // becomes [3, 2, 2]; each stage is then saved under mode 0.
            case Category.StageUnlock:
                WorldManager.worldMode = WorldManager.Mode.Normal;
                for (int i = 0; i < itemNum; ++i)
                {
                    if (SaveData.instance.data.stageStars.Count < i + 1)
                    {
                        SaveData.instance.data.stageStars.Add(itemId);
                    }
                    else if (SaveData.instance.data.stageStars[i] < itemId)
                    {
                        SaveData.instance.data.stageStars[i] = itemId;
                    }
                    SaveData.instance.StageSave(0, i + 1, SaveData.instance.data.stageStars[i]);
                }

                // Level recalculation from stars happens only for normal-mode unlocks, before the
                // optional scene reload.
                SaveData.instance.SetLevelFromStar(true);
                if (reloadScene)
                {
                    // Reloading the active scene lets it rebuild from the updated save; pass
                    // reloadScene false to batch several grants first.
                    SceneManager2.instance.Load(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
                }

                break;
            case Category.DifficultStageUnlock:
                // Same raise-or-append rule as StageUnlock, applied to the difficult star list and
                // saved under mode 1.
                WorldManager.worldMode = WorldManager.Mode.Difficult;
                for (int i = 0; i < itemNum; ++i)
                {
                    if (SaveData.instance.stageStarsData.difficult.Count < i + 1)
                    {
                        SaveData.instance.stageStarsData.difficult.Add(itemId);
                    }
                    else if (SaveData.instance.stageStarsData.difficult[i] < itemId)
                    {
                        SaveData.instance.stageStarsData.difficult[i] = itemId;
                    }
                    SaveData.instance.StageSave(1, i + 1, SaveData.instance.stageStarsData.difficult[i]);
                }

                if (reloadScene)
                {
                    SceneManager2.instance.Load(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
                }

                break;
            case Category.Cat:
            case Category.Bed:
            case Category.Bowl:
            case Category.Board:
            case Category.Floor:
            case Category.Curtain:
            case Category.Food:
            case Category.Wall:
            case Category.Window:
            case Category.Mat:
            case Category.Dangle:
            case Category.Toy:
            case Category.Ball:
            case Category.Stand:
            case Category.Sofa:
            case Category.Slide:
                // Assumes ORMAccess.CategoryType numbers Cat as 1 and the other furniture in the
                // same order, e.g. Bed (42 - 41 + 1) becomes 2; scale is passed through to
                // GetCatGift.
                ORMAccess.CategoryType categoryType = (ORMAccess.CategoryType)(category - Category.Cat + 1);
                MainManager.instance.GetCatGift(categoryType, itemId, scale);
                if (categoryType == ORMAccess.CategoryType.Cat)
                {
                    // A granted cat also refreshes the user's cat list from storage before any
                    // reload.
                    SaveData.instance.LoadUserCat();
                }
                if (reloadScene)
                {
                    SceneManager2.instance.Load(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
                }
                break;
            case Category.DressUpGacha:
                // itemId is read as a DressUp.Type here, and gachaFree is set to 1 on each grant.
                SaveData.instance.GetDressItem((DressUp.Type)itemId, itemNum);
                total = SaveData.instance.GetDress((DressUp.Type)itemId, itemNum);
                SaveData.instance.data.gachaFree = 1;
                break;
            case Category.DressCapacity:
                SaveData.instance.data.dressCapacity += itemNum;
                total = SaveData.instance.data.dressCapacity;
                break;
            case Category.DressGachaTicket:
                SaveData.instance.data.dressGachaTicket += itemNum;
                total = SaveData.instance.data.dressGachaTicket;
                break;
        }
        // Saves even for categories that changed nothing, so any grant persists the balance
        // deductions made earlier by the purchase methods.
        SaveData.instance.Save();
        return total;
    }
}
