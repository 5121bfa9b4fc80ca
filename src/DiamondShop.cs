/*
 * Loads server-driven shop and feature settings and builds the diamond purchase list.
 * LoadProductInfo fetches a settings list whose entries, keyed by numeric id, toggle static flags
 * and write PlayerPrefs-backed values that other screens read through the static properties.
 * Separately, an instance fetches the diamond product catalogue through ConnectSelect, refills the
 * static diamondInfoList in ConnectSuccess, and Create clones a template row per product before
 * the window opens. OpenOrConnect either opens straight away when the list is already filled or
 * initialises purchasing and fetches first. Lookups by product id read the same static list, so
 * they find nothing until a catalogue fetch has succeeded.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class DiamondShop : MonoBehaviour
{
    /// <summary>
    /// Window whose openFlag is set once rows exist, and whose Close is forwarded by Close.
    /// </summary>
    [SerializeField]
    private MessageWindow messageWindow;
    /// <summary>
    /// Template row that Create clones for each product; it is switched on during cloning and off
    /// afterwards, so only the copies stay visible.
    /// </summary>
    public DiamondShopItem diamondShopItemBase;
    public DiamondShopItem itemPack;
    public GameObject rewardObject;
    /// <summary>
    /// Shown or hidden in Start from the DiamondShop entry of TapjoyAndCARewardList.
    /// </summary>
    public GameObject tapJoyObject;
    /// <summary>
    /// Set from settings entry 101; RewardTopFlag follows that entry's volume, with any nonzero
    /// value meaning true.
    /// </summary>
    private static bool RewardDispFlag = false;
    private static bool RewardTopFlag = false;
    /// <summary>
    /// Holds one entry per TapjoyPlace value in the enum's order, because entries are read and
    /// written by casting a TapjoyPlace to an index; a new place needs an entry here at the same
    /// position. Settings entries 102 to 106 and 120 fill show and caRewardPercentage.
    /// </summary>
    public static List<TapjoyAndCAReward> TapjoyAndCARewardList = new List<TapjoyAndCAReward>()
    {
        new TapjoyAndCAReward(false, 0, TapjoyPlace.DiamondShop),
        new TapjoyAndCAReward(false, 0, TapjoyPlace.NoLife),
        new TapjoyAndCAReward(false, 0, TapjoyPlace.StageSelect),
        new TapjoyAndCAReward(false, 0, TapjoyPlace.FurnitureShop),
        new TapjoyAndCAReward(false, 0, TapjoyPlace.NormalShop),
        new TapjoyAndCAReward(false, 0, TapjoyPlace.CoinShop),
    };
    /// <summary>
    /// Item pack defaults used until settings entry 107 replaces price, description and count;
    /// InitFlag does not restore them, so afterwards they keep the last server values.
    /// </summary>
    public static int ItemPackPriceJp = 240;
    public static string ItemPackPriceEn = "1.99";
    public static int ItemPackNum = 1;
    public static string ItemPackDesJp = "[s]￥500[/s][-]→[8BFF6EFF]￥240";
    public static string ItemPackDesEn = "[s]＄4.15[/s][-]→[8BFF6EFF]＄1.99";
    public static bool ItemPackFlag = false;
    public static bool ItemPackTopFlag = true;
    /// <summary>
    /// Feature switches that InitFlag resets to false and that their settings entries turn on again
    /// on each load.
    /// </summary>
    public static bool EventButtonActive = false;
    public static bool WeeklyEventButtonActive = false;
    public static bool BattleEventButtonActive = false;
    public static bool DifficultStageButtonActive = false;
    public static bool DifficultStageFree = false;
    public static bool VisitButtonActive = false;
    /// <summary>
    /// Filled from entry 114 for the normal footer and 115 for the ad footer: volume gives the
    /// percentage and priceJp the count.
    /// </summary>
    public static int ResultFooterAdPercentage = 0;
    public static int ResultFooterNormalPercentage = 0;
    public static int ResultFooterAdNum = 0;
    public static int ResultFooterNormalNum = 0;
    public static bool RouletteTwitterFlag = false;
    public static bool ResultSocialFlag = false;
    public static bool ResultSocialLineFlag = false;
    /// <summary>
    /// Set by entry 117 with volume 3, which lets ResultSocialLineFlagRnadomShuffle re-pick
    /// ResultSocialLineFlag at random.
    /// </summary>
    private static bool ResultSocialRandomFlag = false;
    /// <summary>
    /// Two URL pairs; ResultSocialURL and ResultSocialURLiOS return the second of a pair when
    /// ResultSocialLineFlag is set, otherwise the first.
    /// </summary>
    private static string ResultSocial1URL = string.Empty;
    private static string ResultSocial2URL = string.Empty;
    private static string ResultSocial1URLiOS = string.Empty;
    private static string ResultSocial2URLiOS = string.Empty;
    /// <summary>
    /// Set when any catalogue product has deleteFlg 2; nothing here clears it.
    /// </summary>
    public static bool SaleFlag = false;
    /// <summary>
    /// The numeric values matter: entry 118 casts its volume straight to this enum for 0 to 3, so
    /// None is 0, Daily 1, Start 2 and AnyTime 3; Max is never accepted from the server.
    /// </summary>
    public enum UnityAdsType
    {
        None,
        Daily,
        Start,
        AnyTime,
        Max
    }
    public static UnityAdsType unityAdsType = UnityAdsType.None;
    /// <summary>
    /// In Daily mode, the number of showings allowed per day; entry 118 overwrites it only with a
    /// positive priceJp.
    /// </summary>
    public static int UnityAdsDailyDispNum = 1;
    public static int UnityAdsHeartMaxNum = 1;
    public static bool FacebookFlag = false;
    /// <summary>
    /// Order must match TapjoyAndCARewardList, since each value is used as an index into it.
    /// </summary>
    public enum TapjoyPlace
    {
        DiamondShop,
        NoLife,
        StageSelect,
        FurnitureShop,
        NormalShop,
        CoinShop
    }
    public class TapjoyAndCAReward
    {
        public bool show;
        public int caRewardPercentage;
        public TapjoyPlace tapjoyPlace;
        public TapjoyAndCAReward(bool show, int caRewardPercentage, TapjoyPlace tapjoyPlace)
        {
            this.show = show;
            this.caRewardPercentage = caRewardPercentage;
            this.tapjoyPlace = tapjoyPlace;
        }
    }
    /// <summary>
    /// Vertical step between cloned rows; it is negative, so each later row sits lower. For the
    /// third row (num 2), y is the template's y minus 220.
    /// </summary>
    private const float DistanceY = -110;
    /// <summary>
    /// Scratch position reused by Create for every row.
    /// </summary>
    Vector3 pos;
    /// <summary>
    /// Resets show and percentage on every non-null entry but keeps each entry's place, so the list
    /// order used for indexing survives.
    /// </summary>
    static void InitTapjoyAndCAReward()
    {
        for (int i = 0, imax = TapjoyAndCARewardList.Count; i < imax; ++i)
        {
            if (TapjoyAndCARewardList[i] == null)
                continue;
            TapjoyAndCARewardList[i].show = false;
            TapjoyAndCARewardList[i].caRewardPercentage = 0;
        }
    }
    /// <summary>
    /// Client-side product row built by ConnectSuccess from an MstProductDto; index is the
    /// product's position in the server list, and saleFlag is true for deleteFlg 2.
    /// </summary>
    public class DiamondInfo
    {
        public string productId;
        public int valueJP;
        public string valueEN;
        public int num;
        public string descriptionJP;
        public string descriptionEN;
        public string itemSpriteName;
        public int index;
        public string successMethodName;
        public bool saleFlag;
        public DateTime end;
        public int mstProductId;

        public DiamondInfo(string productId, int valueJP, string valueEN, int num, string descriptionJP, string descriptionEN, string itemSpriteName, int index, string successMethodName, bool saleFlag, int mstProductId = 0)
        {
            this.productId = productId;
            this.valueJP = valueJP;
            this.valueEN = valueEN;
            this.num = num;
            this.descriptionJP = descriptionJP;
            this.descriptionEN = descriptionEN;
            this.itemSpriteName = itemSpriteName;
            this.index = index;
            this.successMethodName = successMethodName;
            this.saleFlag = saleFlag;
            this.mstProductId = mstProductId;
        }
    }
    /// <summary>
    /// Shape of the LoadProductInfo response; only othersList is read here, and each entry's id
    /// selects which setting its fields feed.
    /// </summary>
    [Serializable]
    public class ProductInfo
    {
        [Serializable]
        public class ProductData
        {
            public int id;
            public string productId;
            public string name;
            public string spriteName;
            public int volume;
            public int priceJp;
            public string price;
            public string descriptionJp;
            public string description;
            public int deleteFlg;
            public int categoryId;
        }
        public List<ProductData> productList;
        public List<ProductData> othersList;
        public List<ProductData> coinList;
    }
    /// <summary>
    /// One catalogue entry from the GetMstProduct response; ConnectSuccess skips it when needVer
    /// exceeds 242.
    /// </summary>
    [Serializable]
    public class MstProductDto
    {
        public int id;
        public string productId;
        public int productType;
        public int weekday;
        public DateTime dayStart;
        public DateTime dayEnd;
        public DateTime start;
        public DateTime end;
        public int needVer;
        public string name;
        public string spriteName;
        public int volume;
        public int priceJp;
        public string price;
        public string descriptionJp;
        public string description;
        public int deleteFlg;
    }
    /// <summary>
    /// nowTime is copied to SaveData.instance as diamondServerNowTime after each successful
    /// catalogue fetch.
    /// </summary>
    [Serializable]
    public class MstProductJson
    {
        public DateTime nowTime;
        public List<MstProductDto> mstProduct = new List<MstProductDto>();
    }
    /// <summary>
    /// Static, so the catalogue outlives a single shop instance; ConnectSuccess clears it and
    /// refills it.
    /// </summary>
    public static List<DiamondInfo> diamondInfoList = new List<DiamondInfo>();
    /// <summary>
    /// True until the first LoadProductInfo call in the process, which triggers a one-time reset.
    /// </summary>
    static bool firstLoad = true;
    public const string AdDispStageKey = "AdDispStageKey";
    public const string AdUserNoKey = "AdUserNoKey";
    public const string AdFurikunParcentKey = "AdFurikunParcentKey";
    /// <summary>
    /// PlayerPrefs-backed; reads 99999 until a value has been saved. Written by entry 108, or by
    /// entry 113 for a matching ad user.
    /// </summary>
    public static int AdDispStage{
        get{
            return PlayerPrefs.GetInt(AdDispStageKey, 99999);
        }
        set{
            PlayerPrefs.SetInt(AdDispStageKey, value);
        }
    }
    /// <summary>
    /// Reads -1 until entry 113 supplies a number; InitFlag writes -1 back on every settings load.
    /// </summary>
    public static int AdUserNo
    {
        get
        {
            return PlayerPrefs.GetInt(AdUserNoKey, -1);
        }
        set
        {
            PlayerPrefs.SetInt(AdUserNoKey, value);
        }
    }
    /// <summary>
    /// True only when save data exists and its adUser equals AdUserNo. Because InitFlag sets
    /// AdUserNo to -1, a save whose adUser is -1 also matches until entry 113 has been read.
    /// </summary>
    public static bool AdUserCheck
    {
        get
        {
            return (
                SaveData.instance != null &&
                SaveData.instance.data != null &&
                SaveData.instance.data.adUser == AdUserNo);
        }
    }
    public static string ResultSocialURL
    {
        get
        {
            string url = string.Empty;
            if(ResultSocialLineFlag){
                url = ResultSocial2URL;
            }else{
                url = ResultSocial1URL;
            }

            return url;
        }
    }
    public static string ResultSocialURLiOS
    {
        get
        {
            string url = string.Empty;
            if (ResultSocialLineFlag)
            {
                url = ResultSocial2URLiOS;
            }
            else
            {
                url = ResultSocial1URLiOS;
            }

            return url;
        }
    }
    /// <summary>
    /// Re-rolls only for Japanese users in random mode. Random.Range with int bounds excludes the
    /// upper bound, so random is 0 or 1 and ResultSocialLineFlag comes out true about half the
    /// time.
    /// </summary>
    public static void ResultSocialLineFlagRnadomShuffle()
    {
        if (!Utility.Japanese)
            return;

        if (ResultSocialRandomFlag)
        {
            int random = UnityEngine.Random.Range(0, 2);
            ResultSocialLineFlag = (random == 0);
        }
    }
    public static int AdFurikunParcent
    {
        get
        {
            return PlayerPrefs.GetInt(AdFurikunParcentKey, 0);
        }
        set
        {
            PlayerPrefs.SetInt(AdFurikunParcentKey, value);
        }
    }
    public const string UnityAdsStartKey = "UnityAdsStartKey";
    /// <summary>
    /// Stored inverted: a saved 0, or no saved value, reads as true, and assigning true writes 0.
    /// LoadProductInfo sets it true once per process.
    /// </summary>
    public static bool UnityAdsStart
    {
        get
        {
            return PlayerPrefs.GetInt(UnityAdsStartKey, 0) == 0;
        }
        set
        {
            PlayerPrefs.SetInt(UnityAdsStartKey, value ? 0 : 1);
        }
    }
    /// <summary>
    /// The getter refuses first when chancePoint is 5 or more, then answers by mode: AnyTime
    /// always, Daily while unityAdsDaily is below UnityAdsDailyDispNum, Start while UnityAdsStart
    /// holds, None never. SaveData.instance and its data must already exist.
    /// </summary>
    public static bool UnityAdsActive{
        get
        {
            if (SaveData.instance.data.chancePoint >= 5)
            {
                return false;
            }
            if (unityAdsType == UnityAdsType.AnyTime)
            {
                return true;
            }
            else
            if (unityAdsType == UnityAdsType.Daily &&
                SaveData.instance.data.unityAdsDaily < UnityAdsDailyDispNum)
            {
                return true;
            }
            else
            if (unityAdsType == UnityAdsType.Start &&
                UnityAdsStart)
            {
                return true;
            }

            return false;
        }
        // Assigning false records one showing: Daily mode adds one to unityAdsDaily and saves,
        // Start mode clears UnityAdsStart; assigning true does nothing. Example: with
        // UnityAdsDailyDispNum 1 and unityAdsDaily 0, one false assignment makes the count 1 and
        // the getter then returns false.
        set
        {
            if (value)
                return;
            if (unityAdsType == UnityAdsType.Daily &&
                SaveData.instance.data.unityAdsDaily < UnityAdsDailyDispNum)
            {
                SaveData.instance.data.unityAdsDaily++;
                SaveData.instance.Save();
            }
            if (unityAdsType == UnityAdsType.Start &&
                UnityAdsStart)
            {
                UnityAdsStart = false;
            }
        }
    }
    /// <summary>
    /// Percentages stored in PlayerPrefs from entries 129 and 130; both read 0 until set.
    /// </summary>
    private const int IronSouceVideoParcentDefault = 0;
    private const string IronSouceVideoParcentKey = "IronSouceVideoParcentKey";
    public static int IronSouceVideoParcent
    {
        get
        {
            return PlayerPrefs.GetInt(IronSouceVideoParcentKey, IronSouceVideoParcentDefault);
        }
        set
        {
            PlayerPrefs.SetInt(IronSouceVideoParcentKey, value);
        }
    }
    private const int IronSouceInterstitialParcentDefault = 0;
    private const string IronSouceInterstitialParcentKey = "IronSouceInterstitialParcentKey";
    public static int IronSouceInterstitialParcent
    {
        get
        {
            return PlayerPrefs.GetInt(IronSouceInterstitialParcentKey, IronSouceInterstitialParcentDefault);
        }
        set
        {
            PlayerPrefs.SetInt(IronSouceInterstitialParcentKey, value);
        }
    }
    public const string BannerDispKey = "BannerDispKey";
    public const string BannerNoDispAdUserKey = "BannerNoDispAdUserKey";
    /// <summary>
    /// Stored inverted like UnityAdsStart, so a saved 0 means show. It also reads false whenever
    /// BannerNoDispAdUser is true, so assigning true can still read back false.
    /// </summary>
    public static bool BannerDisp
    {
        get
        {
            int default_banner_disp = 0;
            return PlayerPrefs.GetInt(BannerDispKey, default_banner_disp) == 0 && !BannerNoDispAdUser;
        }
        set
        {
            PlayerPrefs.SetInt(BannerDispKey, value ? 0 : 1);
        }
    }
    /// <summary>
    /// True only when the stored value is 1 and the saved data has a nonzero isPurchase; the
    /// purchase check runs at read time, so storing true affects only purchasing users.
    /// </summary>
    public static bool BannerNoDispAdUser
    {
        get
        {
            return PlayerPrefs.GetInt(BannerNoDispAdUserKey, 0) == 1 &&
                SaveData.instance != null && SaveData.instance.data != null &&
                SaveData.instance.data.isPurchase != 0;
        }
        set
        {
            PlayerPrefs.SetInt(BannerNoDispAdUserKey, value ? 1 : 0);
        }
    }
    /// <summary>
    /// Reads 5 until entry 127 stores a price.
    /// </summary>
    public const int DressCapacityPriceDefault = 5;
    public const string DressCapacityPriceKey = "DressCapacityPriceKey";
    public static int DressCapacityPrice
    {
        get
        {
            return PlayerPrefs.GetInt(DressCapacityPriceKey, DressCapacityPriceDefault);
        }
        set
        {
            PlayerPrefs.SetInt(DressCapacityPriceKey, value);
        }
    }
    private const string FirstSaleFlagkey = "FirstSaleFlagkey";
    /// <summary>
    /// Entry 128 sets all three first-sale values together; before that the timer reads 86400 and
    /// the stage 18.
    /// </summary>
    public static bool FirstSaleFlag
    {
        get
        {
            return PlayerPrefs.GetInt(FirstSaleFlagkey, 0) == 1;
        }
        set
        {
            PlayerPrefs.SetInt(FirstSaleFlagkey, value ? 1 : 0);
        }
    }
    private const string FirstSaleTimerKey = "FirstSaleTimerKey";
    public static int FirstSaleTimer
    {
        get
        {
            return PlayerPrefs.GetInt(FirstSaleTimerKey, 86400);
        }
        set
        {
            PlayerPrefs.SetInt(FirstSaleTimerKey, value);
        }
    }
    private const string FirstSaleStageKey = "FirstSaleStageKey";
    public static int FirstSaleStage
    {
        get
        {
            return PlayerPrefs.GetInt(FirstSaleStageKey, 18);
        }
        set
        {
            PlayerPrefs.SetInt(FirstSaleStageKey, value);
        }
    }

    /// <summary>
    /// Reflects the server only if LoadProductInfo has already succeeded; otherwise show is still
    /// false and the object is hidden.
    /// </summary>
    void Start()
    {
        tapJoyObject.SetActive(TapjoyAndCARewardList[(int)TapjoyPlace.DiamondShop].show);
    }
    /// <summary>
    /// createComplete makes Create build rows once per component; connect blocks a second catalogue
    /// request while one is pending; openWindow and connectSuccessAction carry the caller's choices
    /// from ConnectSelect to ConnectSuccess.
    /// </summary>
    private bool createComplete = false;
    private bool connect = false;
    private bool openWindow = false;
    private System.Action connectSuccessAction = null;
    /// <summary>
    /// With a cached catalogue it builds rows and opens at once. Otherwise it fetches first,
    /// initialising purchasing beforehand unless PurchaseManager reports Complete, and passes
    /// Connect as the follow-up so the window opens after the fetch.
    /// </summary>
    public void OpenOrConnect()
    {
        if (diamondInfoList != null && diamondInfoList.Count > 0)
        {
            Create();
            messageWindow.openFlag = true;
        }
        else
        {
            if (JALNEDOR.Purchase.PurchaseManager.IsInitialized == JALNEDOR.Purchase.PurchaseManager.InitializeStatus.Complete)
            {
                Connect();
            }
            else
            {
                MainManager.instance.InitPurchase(Connect);
            }
        }
    }
    public void Close()
    {
        messageWindow.Close();
    }
    /// <summary>
    /// Builds one row per non-null product under the template's parent. Only built rows advance
    /// num, so a null entry leaves no visual gap: three products sit at y offsets 0, -110 and -220.
    /// Names use i + 1 and so can skip numbers. Later calls return at once even if diamondInfoList
    /// has been refilled.
    /// </summary>
    void Create()
    {
        if (createComplete)
            return;
        DiamondShopItem item = null;
        int num = 0;
        diamondShopItemBase.gameObject.SetActive(true);
        for (int i = 0, max = diamondInfoList.Count; i < max; i++)
        {
            if (diamondInfoList[i] == null)
            {
                continue;
            }
            item = Instantiate(diamondShopItemBase);
            item.transform.parent = diamondShopItemBase.transform.parent;
            item.transform.localScale = diamondShopItemBase.transform.localScale;
            item.transform.localEulerAngles = diamondShopItemBase.transform.localEulerAngles;
            pos = diamondShopItemBase.transform.localPosition;
            pos.y += DistanceY * num;
            item.transform.localPosition = pos;
            item.name = "DiamondShopItem_" + (i + 1);
            // productId must equal a BillingProductId member name; Enum.Parse throws otherwise and
            // the rows after it are not built.
            item.billingControllerCustom.BillingProductId = (BillingProductId)Enum.Parse(typeof(BillingProductId), diamondInfoList[i].productId);
            item.buyButtonController.productIdentifier = diamondInfoList[i].productId;
            item.index = diamondInfoList[i].index;
            item.itemSprite.spriteName = diamondInfoList[i].itemSpriteName;
            item.saleSprite.gameObject.SetActive(diamondInfoList[i].saleFlag);
            item.addNumLabel.text = "x" + diamondInfoList[i].num;
            // Country code JP shows the integer yen price; any other country shows the dollar
            // string.
            item.velueLabel.text = Global.country == "JP" ? "￥" + diamondInfoList[i].valueJP : "＄" + diamondInfoList[i].valueEN;
            item.descriptionLabel.text = Global.country == "JP" ? diamondInfoList[i].descriptionJP : diamondInfoList[i].descriptionEN;
            // Hides the description label when the chosen text is null or empty.
            item.descriptionLabel.gameObject.SetActive(!String.IsNullOrEmpty(item.descriptionLabel.text));
            num++;
        }
        diamondShopItemBase.gameObject.SetActive(false);
        createComplete = true;
    }
    public void Connect()
    {
        ConnectSelect(true);
    }
    /// <summary>
    /// Ignores the call while a request is pending. The failure callback only clears connect,
    /// leaving openWindow and connectSuccessAction in place until the next call replaces them.
    /// </summary>
    public void ConnectSelect(bool openWindow, System.Action connectSuccessAction = null)
    {
        if (connect)
            return;
        connect = true;
        this.openWindow = openWindow;
        this.connectSuccessAction = connectSuccessAction;
        // The trailing arguments are key and value pairs sent with the request: the device id and
        // a category id.
        var jo = ObveZa.MonoBehaviour.WWW.Json.JsonManager.Create(ObveZa.MonoBehaviour.WWW.Json.URL.GetMstProduct, ConnectSuccess, (jo2) => { connect = false; },
            null, "deviceId", Global.deviceId, "categoryId", "1");
        jo.Start();
    }
    /// <summary>
    /// Clears connect before parsing, so another request is possible whatever the outcome. A null
    /// parse keeps the old list, leaves the window closed and does not run the callback.
    /// </summary>
    void ConnectSuccess(ObveZa.MonoBehaviour.WWW.Json.JsonOperation jo)
    {
        connect = false;
        var json = jo.GetJson<MstProductJson>();
        if (json != null)
        {
            diamondInfoList.Clear();
            for (int i = 0, max = json.mstProduct.Count; i < max; i++)
            {
                if (json.mstProduct[i] == null)
                {
                    continue;
                }
                // Products needing a version above 242 are skipped, but i still advances, so index
                // keeps each product's server position and may have gaps.
                if (json.mstProduct[i].needVer > 242) continue;
                diamondInfoList.Add(new DiamondInfo(json.mstProduct[i].productId, json.mstProduct[i].priceJp, json.mstProduct[i].price, 
                    json.mstProduct[i].volume, json.mstProduct[i].descriptionJp, json.mstProduct[i].description, json.mstProduct[i].spriteName, i, 
                    "BuySuccessDiamond", json.mstProduct[i].deleteFlg == 2, json.mstProduct[i].id));
                if (json.mstProduct[i].deleteFlg == 2)
                {
                    SaleFlag = true;
                }
            }
            SaveData.instance.diamondServerNowTime = json.nowTime;
            SaveData.instance.diamondMinusTime = 0;
            Create();
            if(openWindow)
                messageWindow.openFlag = true;
            // Runs only after rows exist and the window has been flagged open, then is cleared so
            // it cannot run twice.
            if(connectSuccessAction != null)
            {
                connectSuccessAction();
                connectSuccessAction = null;
            }
        }
    }

    /// <summary>
    /// The first call in a process resets all flags and forces UnityAdsStart true, so the Start
    /// mode is available again each launch; every call then requests settings for this device.
    /// </summary>
    public static void LoadProductInfo()
    {
        if (firstLoad)
        {
            InitFlag();
            UnityAdsStart = true;
            firstLoad = false;
        }
        var jo = ObveZa.MonoBehaviour.WWW.Json.JsonManager.Create(ObveZa.MonoBehaviour.WWW.Json.URL.LoadProductInfo, SuccessLoadProductInfo, FailureLoadProductInfo,
            null, "device_id", Global.deviceId);
        jo.Start();
    }
    /// <summary>
    /// Restores defaults for the static flags, the reward list and AdUserNo. Item pack values and
    /// PlayerPrefs settings such as AdDispStage, BannerDisp and DressCapacityPrice are left alone,
    /// so they keep their last server values when an entry disappears.
    /// </summary>
    static void InitFlag()
    {
        RewardDispFlag = false;
        RewardTopFlag = false;
        ItemPackFlag = false;
        InitTapjoyAndCAReward();
        EventButtonActive = false;
        WeeklyEventButtonActive = false;
        BattleEventButtonActive = false;
        DifficultStageButtonActive = false;
        DifficultStageFree = false;
        VisitButtonActive = false;
        RouletteTwitterFlag = false;
        AdUserNo = -1;
        ResultSocialFlag = false;
        ResultSocialLineFlag = false;
        ResultSocialRandomFlag = false;
        ResultSocial1URL = string.Empty;
        ResultSocial2URL = string.Empty;
        ResultSocial1URLiOS = string.Empty;
        ResultSocial2URLiOS = string.Empty;
        unityAdsType = UnityAdsType.None;
        UnityAdsDailyDispNum = 1;
        UnityAdsHeartMaxNum = 1;
        FacebookFlag = false;
        ResultFooterAdPercentage = 0;
        ResultFooterNormalPercentage = 0;
        ResultFooterAdNum = 0;
        ResultFooterNormalNum = 0;
        ContactManager.ContactFlag = false;
    }
    /// <summary>
    /// Calls InitFlag before parsing, so each response replaces the previous flag set: a flag whose
    /// entry is absent stays at its default, and after a failed parse all of them do. The fields
    /// volume, priceJp, price, descriptionJp, description and productId mean different things for
    /// each id; unknown ids are ignored.
    /// </summary>
    static void SuccessLoadProductInfo(ObveZa.MonoBehaviour.WWW.Json.JsonOperation jo)
    {
        InitFlag();
        var json = jo.GetJson<ProductInfo>();
        if (json == null)
        {
            return;
        }

        if(json.othersList != null && json.othersList.Count > 0)
        {
            for(int i = 0, imax = json.othersList.Count; i < imax; ++i)
            {
                if (json.othersList[i] == null)
                {
                    continue;
                }
                if (json.othersList[i].id == 101)
                {
                    RewardDispFlag = true;
                    RewardTopFlag = json.othersList[i].volume == 0 ? false : true;
                }
                else if(json.othersList[i].id == 102)
                {
                    TapjoyAndCARewardList[(int)TapjoyPlace.DiamondShop].show = true;
                    TapjoyAndCARewardList[(int)TapjoyPlace.DiamondShop].caRewardPercentage = json.othersList[i].volume;
                }
                else if (json.othersList[i].id == 103)
                {
                    TapjoyAndCARewardList[(int)TapjoyPlace.NoLife].show = true;
                    TapjoyAndCARewardList[(int)TapjoyPlace.NoLife].caRewardPercentage = json.othersList[i].volume;
                }
                else if (json.othersList[i].id == 104)
                {
                    TapjoyAndCARewardList[(int)TapjoyPlace.StageSelect].show = true;
                    TapjoyAndCARewardList[(int)TapjoyPlace.StageSelect].caRewardPercentage = json.othersList[i].volume;
                }
                else if (json.othersList[i].id == 105)
                {
                    TapjoyAndCARewardList[(int)TapjoyPlace.FurnitureShop].show = true;
                    TapjoyAndCARewardList[(int)TapjoyPlace.FurnitureShop].caRewardPercentage = json.othersList[i].volume;
                }
                else if (json.othersList[i].id == 106)
                {
                    TapjoyAndCARewardList[(int)TapjoyPlace.NormalShop].show = true;
                    TapjoyAndCARewardList[(int)TapjoyPlace.NormalShop].caRewardPercentage = json.othersList[i].volume;
                }
                else if (json.othersList[i].id == 120)
                {
                    TapjoyAndCARewardList[(int)TapjoyPlace.CoinShop].show = true;
                    TapjoyAndCARewardList[(int)TapjoyPlace.CoinShop].caRewardPercentage = json.othersList[i].volume;
                }
                else if (json.othersList[i].id == 107)
                {
                    ItemPackPriceJp = json.othersList[i].priceJp;
                    ItemPackPriceEn = json.othersList[i].price;
                    ItemPackDesJp = json.othersList[i].descriptionJp;
                    ItemPackDesEn = json.othersList[i].description;
                    ItemPackNum = json.othersList[i].volume;
                }
                else if (json.othersList[i].id == 108)
                {
                    // Either order ends with entry 113's volume for a matching ad user and entry
                    // 108's otherwise: 113 overwrites when it comes later, and makes 108 skip when
                    // it comes first.
                    if (AdUserCheck)
                        continue;
                    AdDispStage = json.othersList[i].volume;
                }
                else if (json.othersList[i].id == 109)
                {
                    EventButtonActive = true;
                }
                else if (json.othersList[i].id == 110)
                {
                    WeeklyEventButtonActive = true;
                }
                else if (json.othersList[i].id == 111)
                {
                    DifficultStageButtonActive = true;
                    DifficultStageFree = json.othersList[i].volume == 0 ? false : true;
                }
                else if (json.othersList[i].id == 112)
                {
                    // Volume 0 always turns the button on; any volume above 242 leaves it off.
                    if (json.othersList[i].volume != 0 && json.othersList[i].volume > 242)
                        continue;
                    VisitButtonActive = true;
                }
                else if (json.othersList[i].id == 113)
                {
                    // priceJp carries the ad user number here; it is stored before AdUserCheck
                    // compares against it.
                    AdUserNo = json.othersList[i].priceJp;
                    if (AdUserCheck)
                    {
                        AdDispStage = json.othersList[i].volume;
                    }
                }
                else if (json.othersList[i].id == 114)
                {
                    ResultFooterNormalPercentage = json.othersList[i].volume;
                    ResultFooterNormalNum = json.othersList[i].priceJp;
                }
                else if (json.othersList[i].id == 115)
                {
                    ResultFooterAdPercentage = json.othersList[i].volume;
                    ResultFooterAdNum = json.othersList[i].priceJp;
                }
                else if (json.othersList[i].id == 116)
                {
                    RouletteTwitterFlag = json.othersList[i].volume == 0 ? false : true;
                }
                else if (json.othersList[i].id == 117)
                {
                    // Volume 1 uses the first URL pair, 2 the second but only for Japanese users,
                    // 3 picks at random; any other value leaves ResultSocialFlag off. The URLs are
                    // stored whatever the volume.
                    if (json.othersList[i].volume == 1)
                    {
                        ResultSocialFlag = true;
                        ResultSocialLineFlag = false;
                    }
                    else if (json.othersList[i].volume == 2 && Utility.Japanese)
                    {
                        ResultSocialFlag = true;
                        ResultSocialLineFlag = true;
                    }
                    else if (json.othersList[i].volume == 3)
                    {
                        ResultSocialFlag = true;
                        ResultSocialRandomFlag = true;
                        ResultSocialLineFlagRnadomShuffle();
                    }
                    ResultSocial1URL = json.othersList[i].descriptionJp;
                    ResultSocial2URL = json.othersList[i].description;

                    if (!string.IsNullOrEmpty(json.othersList[i].productId))
                    {
                        // productId holds both iOS URLs joined by an underscore: "a_b" gives "a"
                        // and "b"; without an underscore only the first is set, and any further
                        // pieces are ignored.
                        string[] url = json.othersList[i].productId.Split('_');

                        if (url != null)
                        {
                            if (url.Length > 0)
                            {
                                ResultSocial1URLiOS = url[0];
                            }
                            if (url.Length > 1)
                            {
                                ResultSocial2URLiOS = url[1];
                            }
                        }
                    }
                }
                else if(json.othersList[i].id == 118)
                {
                    // Only 0 to 3 map to UnityAdsType; 4 (Max) and anything outside keep the reset
                    // value None.
                    if(json.othersList[i].volume >= 0 && json.othersList[i].volume < 4)
                    {
                        unityAdsType = (UnityAdsType)json.othersList[i].volume;
                    }
                    if(json.othersList[i].priceJp > 0)
                    {
                        UnityAdsDailyDispNum = json.othersList[i].priceJp;
                    }
                }else if (json.othersList[i].id == 121)
                {
                    ContactManager.ContactFlag = true;
                    ContactManager.MAIL_ADRESS = json.othersList[i].descriptionJp;
                }
                else if(json.othersList[i].id == 122)
                {
                    BattleEventButtonActive = true;
                }
                else if(json.othersList[i].id == 126)
                {
                    //国別でもOKにする
                    if (Global.country.ToLower() == "jp")
                    {
                        // jp reads volume, tw reads priceJp and any other country parses price; in
                        // each case 0 means show. An empty or non-numeric price leaves the stored
                        // BannerDisp unchanged.
                        BannerDisp = json.othersList[i].volume == 0;
                    }
                    else if (Global.country.ToLower() == "tw")
                    {
                        BannerDisp = json.othersList[i].priceJp == 0;
                    }
                    else {
                        if (!string.IsNullOrEmpty(json.othersList[i].price))
                        {
                            int num = 0;
                            if (int.TryParse(json.othersList[i].price, out num))
                            {
                                BannerDisp = num == 0;
                            }
                        }
                    }
                    //広告解除したユーザーの表示設定
                    if (!string.IsNullOrEmpty(json.othersList[i].descriptionJp))
                    {
                        // descriptionJp "1" turns hiding on for purchasing users, any other
                        // integer turns it off, and non-numeric text changes nothing.
                        int num = 1;
                        if (int.TryParse(json.othersList[i].descriptionJp, out num))
                        {
                            BannerNoDispAdUser = num == 1;
                        }
                    }
                }
                else if(json.othersList[i].id == 127)
                {
                    //ドレス補充価格
                    DressCapacityPrice = json.othersList[i].volume;
                }
                else if(json.othersList[i].id == 128)
                {
                    // descriptionJp must hold an integer; int.Parse throws otherwise, which ends
                    // the loop and skips later entries.
                    FirstSaleFlag = json.othersList[i].volume == 1;
                    FirstSaleTimer = json.othersList[i].priceJp;
                    FirstSaleStage = int.Parse(json.othersList[i].descriptionJp);
                }else if(json.othersList[i].id == 129)
                {
                    // One entry feeds two settings: volume goes to AdFurikunParcent and priceJp to
                    // IronSouceVideoParcent.
                    AdFurikunParcent = json.othersList[i].volume;
                    IronSouceVideoParcent = json.othersList[i].priceJp;
                }else if(json.othersList[i].id == 130)
                {
                    IronSouceInterstitialParcent = json.othersList[i].priceJp;
                }
            }
        }
    }
    static void FailureLoadProductInfo(ObveZa.MonoBehaviour.WWW.Json.JsonOperation jo)
    {

    }
    /// <summary>
    /// Linear scan returning the first product with an equal id, or null when none matches.
    /// </summary>
    public static DiamondInfo GetDiamondInfo(string productId)
    {
        for(int i = 0, imax = diamondInfoList.Count; i < imax; ++i)
        {
            if (diamondInfoList[i] == null)
            {
                continue;
            }
            if(diamondInfoList[i].productId == productId)
            {
                return diamondInfoList[i];
            }
        }
        return null;
    }
    /// <summary>
    /// Returns the yen price, or 0 when the product is unknown, as it is before any catalogue
    /// fetch.
    /// </summary>
    public static int GetPriceNum(string productId)
    {
        DiamondInfo info = GetDiamondInfo(productId);
        if (info == null)
            return 0;

        return info.valueJP;
    }
}
