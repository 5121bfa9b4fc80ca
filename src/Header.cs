/*
 * Runs the top bar shared by the cage and stage-select scenes. Awake may start a timed starter
 * sale. Start calls InitSceneObject, which reads the active scene, world mode, save data and
 * server flags once and sets which buttons show. After that, Update refreshes the counters, the
 * labels and the event ranking windows every frame. The three event Open methods share the
 * StageSelectManager.ReadyActive guard, so only one window opens at a time. Visibility that can be
 * toggled is stored in PlayerPrefs, so it survives restarts.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using ZDatabase;
using UnityEngine.SceneManagement;
using TapjoyUnity;

public class Header : MonoBehaviour {

    bool firstInit = false;
    public UILabel timerLabel;
    public BuyDiamondButton lifePointBuyButton;
    /// <summary>
    /// Used only when entry 3 of the reward list is shown. Each furniture-shop opening flips it, so
    /// the help panel and the Tapjoy panel take turns, starting with help.
    /// </summary>
    [SerializeField]
    private bool helpDispFlag = true;

    public MessageWindow shopWindow;
    public DiamondShop diamondShopWindow;
    public MessageWindow furnitureShopWindow;
    public MessageWindow dressUpWindow;
    public MessageWindow saleWindow;
    public GameObject furnitureHelpObject;
    public GameObject furnitureShopTapJoyObject;
    public GameObject normalShopTapJoyObject;
    public UILabel startersalePriceLabel;
    public UILabel startersaleTimerLabel;
    public UILabel startersaleTimerLabel2;
    public GameObject saleButton;
    public bool saleWindowOpenFlag = false;
    [SerializeField]
    private Vector3 salePosStageSelectNormal;
    [SerializeField]
    private Vector3 salePosCageNormal;
    [SerializeField]
    private Vector3 salePosCageUnderRoulette;
    public UILabel diamondNum;

    public UILabel diamondNumDummy;
    /// <summary>
    /// diamondDummy is the target and diamondDummyNow steps one unit toward it per frame in
    /// UpdateDiamond. The label then shows diamondPoint minus the current step, which gives a
    /// count-down effect.
    /// </summary>
    public int diamondDummy = 0;
    public int diamondDummyNow = 0;
    public UISprite saleSprite;

    public UILabel catNum;

    public GameObject catHousePanel;
    public GameObject starRankingPanel;
    public UISprite fingerSprite;
    public GameObject sceneMoveButton;
    public UISprite sceneMoveButtonSprite;
    public Cross.Android.Analytics.AnalyticsButton sceneMoveAnalyticsButton;
    public TouchMessage SceneMoveButtonMessage;
    public GameObject shopButton;
    public GameObject furnitureShopButton;
    public HelpManager helpManager;
    public GameObject catHelpButton;
    public HelpManager catHelpManager;
    public NoLifeWindow noLifeWindow;
    public GameObject visitButton;
    public GameObject visitReturnButton;
    public GameObject strokeRankingButton;
    public GameObject screenShotButton;
    public CircleRotation circleRotation;
    public GameObject gachaButton;
    public GameObject dressUpSceneButton;
    public UISprite dressUpSceneButtonSprite;
    public GameObject dressUpButtonFinger;
    public GameObject dressUpButtonLockSprite;
    public GameObject dressUpButton;
    public GameObject hideDressScene;
    public GameObject babyFooterParent;

    //----------------------------
    //非表示ボタン追加
    private const string HideHeaderFlagKey = "HideHeaderFlagKey";
    public List<GameObject> hideHeaderObjectList = new List<GameObject>();

    //----------------------------
    //メニュー表示方針
    public EventRankingManager eventRankingManager;
    public GameObject eventButton;
    public GameObject eventMapBackButton;
    public UILabel eventMapBackButtonLabel;
    public GameObject achieveButton;
    public GameObject helpButton;
    public WeeklyEventRankingManager weeklyEventRankingManager;
    public GameObject weeklyEventButton;
    public static bool WeeklyEventWindowStartOpen = false;
    [SerializeField]
    private MessageWindow levelShortageWindow;
    [SerializeField]
    private GameObject difficultButton;
    [SerializeField]
    private GameObject difficultButtonLevelLockSprite;
    [SerializeField]
    private UISprite difficultButtonSprite;
    [SerializeField]
    private GameObject difficultBaloon;
    [SerializeField]
    private GameObject difficultFree;
    [SerializeField]
    private UILabel difficultBaloonLabel;
    [SerializeField]
    private GameObject difficultFinger;
    private static WorldManager.Mode prevWorldMode = 0;
    public BattleEventRankingManager battleEventRankingManager;
    public GameObject battleEventButton;
    public static bool BattleEventWindowStartOpen = false;

    //------------------
    //ドレスアップチケット追加
    public UILabel dressUpNum;

    /// <summary>
    /// The starter sale starts only once. It needs the sale enabled, enough cleared stages, no
    /// running timer and itemPack still -1. Setting itemPack to 1 stops it from firing again. For
    /// example, with FirstSaleStage 5, four entries in stageStars are enough.
    /// </summary>
    private void Awake() {
        if (DiamondShop.FirstSaleFlag
            && SaveData.instance.data.stageStars.Count >= DiamondShop.FirstSaleStage - 1
            && SaveData.instance.data.StarterTimer <= 0
            && SaveData.instance.data.itemPack == -1
            ) {
            // Only the stage-select scene starts the sale. In other scenes the conditions stay
            // pending until the player enters it.
            if (SceneManager.GetActiveScene().name == "StageSelect000") {
                //自動販売
                SaveData.instance.data.itemPack = 1;
                SaveData.instance.data.StarterTimer = DiamondShop.FirstSaleTimer;
                saleWindowOpenFlag = true;

                //タップジョイ通知
                Tapjoy.TrackEvent("StarterPack", 0L);

                // The save comes after the tracking call, so the new itemPack and timer values
                // persist.
                SaveData.instance.Save();
            }
        }
    }

    // Use this for initialization
    void Start () {

        InitSceneObject();

        //-------------------
        //ダイアモンド購入スタックエラー対策
        DiamondShop.LoadProductInfo();

        //-------------------
        //タップジョイ接続
        Tapjoy.GetCurrencyBalance();

        //---------------
        if (VisitManager.VisitMode) {
            // In visit mode the whole header is hidden after setup, so its Update no longer runs.
            this.gameObject.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update () {

        UpdateLife(timerLabel);
        UpdateShop();
        UpdateDiamond();
        UpdateCatNum();
        UpdateEventWindow();
        UpdateWeeklyEventWindow();
        UpdateBattleEventWindow();
        UpdateDifficultButton();
        UpdateDressUpNum();

        // Closes the sale window once the timer has run out while it is open.
        if(saleWindow.openFlag && SaveData.instance.data.StarterTimer <= 0) saleWindow.Close();

        //----------
        //非表示可能オブジェクトの非表示状態の取得
        if (!firstInit) {
            firstInit = true;
            bool existsFlag = SceneManager.GetActiveScene().name == "Cage";
            if (existsFlag) {
                //非表示ボタン
                InitHideHeaderObject();
            }
        }
    }

    void InitLife() {
    }

    /// <summary>
    /// With more than 5 points, the points above the base show as a bonus, for example 7 → "+2".
    /// With exactly 5 the label is blank. Below 5, the refill timer shows as minutes and seconds,
    /// for example 125 s → "02:05".
    /// </summary>
    public void UpdateLife(UILabel label) {

        int chancePoint = SaveData.instance.data.chancePoint;
        int addChanceTimer = (int)SaveData.instance.data.addChanceTimer;

        if (chancePoint > 5) {

            //プラスで獲得してるときはそれを出す
            int p = chancePoint - 5;
            label.text = "+" + p;

        } else if (chancePoint == 5) {

            //プラスがないときは非表示
            label.text = " ";
        } else {
            //タイマーの表示
            string str = string.Empty + (addChanceTimer / 60).ToString("00") + ":" + (addChanceTimer % 60).ToString("00");
            label.text = str;
        }
    }

    public void OpenLifePointBuyWindow() {
        lifePointBuyButton.OpenBuyWindow();
    }

    void OpenShopWindow() {
        shopWindow.openFlag = true;
    }

    void OpenDiamondShopWindow() {
        diamondShopWindow.OpenOrConnect();
    }

    void OpenFurnitureShopWindow() {
        // When entry 3 of the reward list is hidden, the help panel is always shown and the
        // alternation state is left unchanged.
        if(DiamondShop.TapjoyAndCARewardList[3].show)
        {
            furnitureHelpObject.SetActive(helpDispFlag);
            furnitureShopTapJoyObject.SetActive(!helpDispFlag);
            helpDispFlag = !helpDispFlag;
        }
        else
        {
            furnitureHelpObject.SetActive(true);
            furnitureShopTapJoyObject.SetActive(false);
        }
        furnitureShopWindow.openFlag = true;
    }

    void OpenDressUpWindow() {
        dressUpWindow.openFlag = true;
    }

    void UpdateShop() {
    }

    void UpdateDiamond() {

        // The dummy label stays visible while a step is pending or while any nonzero target
        // remains. For example, with target 3 and diamondPoint 100 it shows 99, 98, 97 and then
        // holds 97. Once the target returns to 0 it counts back and the real label takes over.
        diamondNumDummy.gameObject.SetActive(diamondDummyNow != diamondDummy || diamondDummy != 0);

        if (diamondNumDummy.gameObject.activeSelf) {
            diamondNum.gameObject.SetActive(false);
            if (diamondDummyNow > diamondDummy) {
                diamondDummyNow--;
            } else if (diamondDummyNow < diamondDummy) {
                diamondDummyNow++;
            }
            diamondNumDummy.text = (SaveData.instance.data.diamondPoint - diamondDummyNow).ToString();
        } else {
            diamondNum.gameObject.SetActive(true);
            diamondNum.text = SaveData.instance.data.diamondPoint.ToString();
        }

        if(saleSprite != null)
        {
            saleSprite.gameObject.SetActive(DiamondShop.SaleFlag);
        }

        if(startersalePriceLabel != null)
        {
            startersalePriceLabel.text = Global.country == "JP" ? DiamondShop.ItemPackDesJp : DiamondShop.ItemPackDesEn;
        }

        if(startersaleTimerLabel != null && startersaleTimerLabel2 != null)
        {
            if (SaveData.instance.data.StarterTimer > 0)
            {
                string str = ((int)(SaveData.instance.data.StarterTimer / 60 / 60) % 60).ToString("00") + ":" + ((int)(SaveData.instance.data.StarterTimer / 60) % 60).ToString("00") + ":" + ((int)(SaveData.instance.data.StarterTimer) % 60).ToString("00");
                startersaleTimerLabel.text = str;
                startersaleTimerLabel2.text = str;
            }
        }

        if (saleButton != null)
        {
            saleButton.SetActive(SaveData.instance.data.StarterTimer > 0);

            if (SceneManager.GetActiveScene().name == "Cage")
            {
                // In the cage the sale button moves down when the roulette bonus is present, so
                // the two do not overlap.
                saleButton.transform.localPosition = RouletteManager.RouletteBonusFlag ? salePosCageUnderRoulette : salePosCageNormal;
            }
            else
            {
                saleButton.transform.localPosition = salePosStageSelectNormal;
            }
        }
    }

    void UpdateCatNum() {

        catNum.text = CageManager.catNum + "/" + SaveData.instance.data.catCapacityCurrent;
    }

    void InitSceneObject() {
        //----------
        //非表示可能オブジェクトの非表示状態の取得
        bool cageSceneFlag = SceneManager.GetActiveScene().name == "Cage";
        string postFix = MainManager.instance.GetLanguageIsJapanese(true) ? "_jp" : string.Empty;

        catHousePanel.SetActive(cageSceneFlag && !CageManager.DressUpScene);
        starRankingPanel.SetActive(!cageSceneFlag);
        eventButton.SetActive(!cageSceneFlag && WorldManager.worldMode != WorldManager.Mode.Event1 && DiamondShop.EventButtonActive);
        weeklyEventButton.SetActive(!cageSceneFlag && WorldManager.worldMode != WorldManager.Mode.Event1 && DiamondShop.WeeklyEventButtonActive);
        eventMapBackButton.SetActive(!cageSceneFlag && WorldManager.worldMode == WorldManager.Mode.Event1);
        battleEventButton.SetActive(!cageSceneFlag && WorldManager.worldMode != WorldManager.Mode.Event1 && DiamondShop.BattleEventButtonActive);
        circleRotation.gameObject.SetActive(!cageSceneFlag && !(WorldManager.worldMode == WorldManager.Mode.Event1));
        // This must follow the circle's activation. InitDifficultButton, called below, can then
        // force the circle into single-index mode for non-Normal worlds.
        CheckCircleRotationAndFinger();
        catHelpButton.SetActive(catHelpManager.HelpFlag);
        achieveButton.SetActive(cageSceneFlag && CageManager.CatTutorialFlag && !CageManager.DressUpScene);
        // helpButton is set before the visit, ranking, screenshot and dress-up buttons, because
        // their checks read its activeSelf. Moving it later would let them show beside the help
        // prompt.
        helpButton.SetActive(!cageSceneFlag && !helpManager.HelpFlag && MainManager.instance.catFlag);
        if (SaveData.instance.data.loginTotal >= 5) { helpButton.SetActive(false); }
        InitDifficultButton(cageSceneFlag);
        InitDressUp();          //-ドレスアップ初期化

        //----------------
        //ショップはネコ小屋
        shopButton.SetActive(!cageSceneFlag);
        furnitureShopButton.SetActive(cageSceneFlag);
        furnitureShopTapJoyObject.SetActive(DiamondShop.TapjoyAndCARewardList[3].show);
        normalShopTapJoyObject.SetActive(DiamondShop.TapjoyAndCARewardList[4].show);
        if (cageSceneFlag) {
            InitHideHeaderObject();
        }

        // Before the first stage is cleared, the navigation, shop, event and gacha buttons are
        // forced off. This overrides the choices made above.
        if (SaveData.instance.data.stageStars.Count <= 0) {
            sceneMoveButton.SetActive(false);
            shopButton.SetActive(false);
            furnitureShopButton.SetActive(false);
            eventButton.SetActive(false);
            weeklyEventButton.SetActive(false);
            battleEventButton.SetActive(false);
            achieveButton.SetActive(false);
            difficultButton.SetActive(false);
            circleRotation.gameObject.SetActive(false);
            gachaButton.SetActive(false);
            if(dressUpButton != null)
            {
                dressUpButton.SetActive(false);
            }
        }
        else
        {

            //--------------------
            if (cageSceneFlag)
            {
                sceneMoveButtonSprite.spriteName = "go_out" + postFix;
                SceneMoveButtonMessage.nextSceneName = "StageSelect000";
                sceneMoveAnalyticsButton.label = "Cage_StageSelect";
            }
            else
            {
                //-----------------
                sceneMoveButtonSprite.spriteName = "go_home" + postFix;
                SceneMoveButtonMessage.nextSceneName = "Cage";
                sceneMoveAnalyticsButton.label = "StageSelect_Cage";
                //-----------------

            }

            sceneMoveButton.SetActive(MainManager.instance.catFlag);

            //---------------
            fingerSprite.gameObject.SetActive(!NameInputWindow.AlreadyNameInputFlag && !cageSceneFlag);

            //---------------
            if (visitButton != null) {
                visitButton.SetActive(cageSceneFlag && !helpButton.activeSelf && !VisitManager.VisitMode && DiamondShop.VisitButtonActive);
            }
            if (visitReturnButton != null) {
                visitReturnButton.SetActive(cageSceneFlag && !helpButton.activeSelf && VisitManager.VisitMode);
            }
            if (strokeRankingButton != null) {
                strokeRankingButton.SetActive(cageSceneFlag && !helpButton.activeSelf && !VisitManager.VisitMode);
            }
            if (screenShotButton != null) {
                screenShotButton.SetActive(cageSceneFlag && !helpButton.activeSelf && !VisitManager.VisitMode);
            }

            if (gachaButton) {
                gachaButton.SetActive(cageSceneFlag && CageManager.CatTutorialFlag && CageManager.DressUpScene);
            }

            //----------------
            if (dressUpSceneButton != null) {
                dressUpSceneButton.SetActive(cageSceneFlag && CageManager.CatTutorialFlag && !helpButton.activeSelf && !VisitManager.VisitMode);
            }
            if (dressUpButton != null) {
                dressUpButton.SetActive(cageSceneFlag && CageManager.CatTutorialFlag && CageManager.DressUpScene);
            }
            if (hideDressScene) {
                hideDressScene.SetActive(!CageManager.DressUpScene && !VisitManager.VisitMode);
            }

            //--------------------
            //ベビー欠落時対応
            if (babyFooterParent != null) {
                babyFooterParent.SetActive(cageSceneFlag && CageManager.CatTutorialFlag && !CageManager.DressUpScene);
            }
        }
    }

    //---------------------------
    //非表示ボタン
    public static bool HideHeaderFlag {
        set { PlayerPrefs.SetInt(HideHeaderFlagKey, value ? 1 : 0); }
        get { return PlayerPrefs.GetInt(HideHeaderFlagKey, 0) == 1; }
    }

    /// <summary>
    /// Toggles the saved flag and then reapplies it at once, so the listed objects change without a
    /// scene reload.
    /// </summary>
    public void SetHideHeaderObject() {
        HideHeaderFlag = !HideHeaderFlag;
        InitHideHeaderObject();
    }

    public void InitHideHeaderObject() {
        for (int i = 0, iMax = hideHeaderObjectList.Count; i < iMax; i++) {
            if (hideHeaderObjectList[i] == null) {
                continue;
            }
            // Null entries are skipped. In visit mode the objects stay hidden whatever the flag
            // says.
            hideHeaderObjectList[i].SetActive(!HideHeaderFlag && !VisitManager.VisitMode);
        }
    }

    void SetRankingToStage() {
        RankingManager.stageSelectToRankingFlag = true;
    }

    public static bool EventWindowStartOpen = false;
    /// <summary>
    /// ReadyActive is shared with the weekly and battle Open methods. The first caller claims it,
    /// and any later call returns until it is cleared elsewhere. Opening also clears the
    /// normal-event finger hint.
    /// </summary>
    public void OpenEventWindow() {

        //2重起動を防止
        if (StageSelectManager.ReadyActive) {
            return;
        }

        //ふれずに開けるか
        if (!eventRankingManager.eventButtonCollider) {
            return;
        }

        StageSelectManager.ReadyActive = true;
        eventRankingManager.SetHowToLabel();
        eventRankingManager.SetGiftLabel();
        eventRankingManager.eventWindow.Open();

        //---------------
        FingerPrefs.ClearAt(FingerPrefs.FingerType.NormalEvent);
    }
    public void UpdateEventWindow() {
        //ノーマルイベントの戻るボタンの表示
        if (eventMapBackButton.activeSelf) {
            eventMapBackButtonLabel.text = MainManager.instance.GetLanguageIsJapanese(true) ? "もどる" : "Return";
        }

        // Tells the Android back-button handler whether the ranking window is open. Escape then
        // closes that window here.
        AndroidBackButtonCustom.EventRankingFlag = eventRankingManager.rankingWindow ? eventRankingManager.rankingWindow.gameObject.activeSelf : false;
        if (Input.GetKeyDown(KeyCode.Escape) && eventRankingManager.rankingWindow && eventRankingManager.rankingWindow.gameObject.activeSelf) {
            eventRankingManager.rankingWindow.openFlag = false;
        }

        //通信エラー画面から復帰
        if (EventWindowStartOpen && EventRankingManager.EventId != -1) {
            EventWindowStartOpen = false;

            if (noLifeWindow != null) {
                if (noLifeWindow.noLifeWindow.gameObject.activeSelf == false) {
                    OpenEventWindow();
                }
            } else {
                OpenEventWindow();
            }
        }
    }

    /// <summary>
    /// Follows the same guard order as OpenEventWindow, with the shared ReadyActive flag and a
    /// check for the button's collider. It then clears the weekly finger hint.
    /// </summary>
    public void OpenWeeklyEventWindow() {

        //2重起動を防止
        if (StageSelectManager.ReadyActive) {
            return;
        }

        //ふれずに開けるか
        if (!weeklyEventRankingManager.eventButtonCollider) {
            return;
        }

        StageSelectManager.ReadyActive = true;
        weeklyEventRankingManager.SetHowToLabel();
        weeklyEventRankingManager.SetGiftLabel();
        weeklyEventRankingManager.eventWindow.Open();

        //---------------
        FingerPrefs.ClearAt(FingerPrefs.FingerType.WeeklyEvent);
    }
    /// <summary>
    /// Mirrors UpdateEventWindow for the weekly ranking: it updates the back-button flag, closes on
    /// Escape and handles the one-shot reopen.
    /// </summary>
    public void UpdateWeeklyEventWindow() {
        AndroidBackButtonCustom.WeeklyEventRankingFlag = weeklyEventRankingManager.rankingWindow ? weeklyEventRankingManager.rankingWindow.gameObject.activeSelf : false;
        if (Input.GetKeyDown(KeyCode.Escape) && weeklyEventRankingManager.rankingWindow && weeklyEventRankingManager.rankingWindow.gameObject.activeSelf) {
            weeklyEventRankingManager.rankingWindow.openFlag = false;
        }

        //通信エラー画面から復帰
        if (WeeklyEventWindowStartOpen && WeeklyEventRankingManager.EventId != -1) {
            WeeklyEventWindowStartOpen = false;

            if (noLifeWindow != null) {
                if (noLifeWindow.noLifeWindow.gameObject.activeSelf == false) {
                    OpenWeeklyEventWindow();
                }
            } else {
                OpenWeeklyEventWindow();
            }
        }
    }

    //--------
    //ねこ飼えるレベル
    void CheckLevel(string level) {
        // Buttons pass the level as a string. Text that is not a number makes int.Parse throw.
        CheckLevel(int.Parse(level));
    }

    /// <summary>
    /// Only saves marked newUser == 1 are gated by level. Others always pass. For example, a new
    /// user at level 3 checking level 4 gets false and, if window is true, the localized unlock
    /// message.
    /// </summary>
    public bool CheckLevel(int level, bool window = true) {
        if (SaveData.instance.data.newUser == 1 && SaveData.instance.data.level < level) {
            if (levelShortageWindow != null && window) {
                levelShortageWindow.openFlag = true;
                levelShortageWindow.text = MainManager.instance.GetLanguageIsJapanese(false) ? "レベル" + level + "で解放されるよ！" : "Please level " + level + " to unlock.";
            }
            return false;
        }
        return true;
    }

    //------------
    //スペシャル広告
    public void PlaySpecialAd(string indexString) {
        // The index comes from a button string and is passed on unchecked.
        int index = int.Parse(indexString);
        MainManager.instance.PlaySpecialAd(index);
    }

    //---------------------------
    //24時間限定ステージ作成
    private void InitDifficultButton(bool cageSceneFlag) {

        UnityEngine.GameObject go = null;
        go = difficultButton;
        // The button shows outside the cage in the Normal or Difficult world. In Difficult it also
        // shows when the server flag is off, so the player can always switch back.
        go.SetActive(
            (DiamondShop.DifficultStageButtonActive || WorldManager.worldMode == WorldManager.Mode.Difficult) &&
            !cageSceneFlag &&
            (WorldManager.worldMode == WorldManager.Mode.Normal || WorldManager.worldMode == WorldManager.Mode.Difficult)
        );

        //---------
        //設定
        difficultButtonLevelLockSprite.gameObject.SetActive(SaveData.instance.data.newUser == 1 && SaveData.instance.data.level < 11);

        if (WorldManager.worldMode == WorldManager.Mode.Normal) {
            difficultButtonSprite.spriteName = "difficult" + (MainManager.Japanese(true) ? "_jp" : string.Empty);
            difficultFinger.SetActive(FingerPrefs.GetFingerPrefsKey(FingerPrefs.FingerType.Difficlt));
            // The balloon also hides while the finger hint shows, so the two never overlap.
            difficultBaloon.SetActive(DiamondShop.DifficultStageFree && !difficultButtonLevelLockSprite.activeSelf && !difficultFinger.activeSelf);
            difficultFree.SetActive(DiamondShop.DifficultStageFree && !difficultButtonLevelLockSprite.activeSelf);
        } else {
            difficultButtonSprite.spriteName = "normal" + (MainManager.Japanese(true) ? "_jp" : string.Empty);
            difficultBaloon.SetActive(false);
            difficultFree.SetActive(false);

            // Any world other than Normal pins the circle menu to index 1, the same index the
            // difficult finger hint selects.
            circleRotation.onlyMode = true;
            circleRotation.onlyIndex = 1;
        }
    }

    private void UpdateDifficultButton() {
        //文章の更新
        difficultBaloonLabel.text = MainManager.instance.GetLanguageIsJapanese(false) ? "期間限定" : "Limited time";
    }

    /// <summary>
    /// Toggles between Normal and Difficult and clears the difficult finger hint. Any other current
    /// mode goes to Difficult.
    /// </summary>
    private void SetDifficultWorld() {
        if (WorldManager.worldMode == WorldManager.Mode.Difficult) {
            WorldManager.SetWorld(WorldManager.Mode.Normal);
        } else {
            WorldManager.SetWorld(WorldManager.Mode.Difficult);
        }

        //------------------
        FingerPrefs.ClearAt(FingerPrefs.FingerType.Difficlt);
    }

    /// <summary>
    /// Same guard sequence as the other two Open methods, using the battle manager and its finger
    /// hint.
    /// </summary>
    public void OpenBattleEventWindow() {

        //2重起動を防止
        if (StageSelectManager.ReadyActive) {
            return;
        }

        //ふれずに開けるか
        if (!battleEventRankingManager.eventButtonCollider) {
            return;
        }

        StageSelectManager.ReadyActive = true;
        battleEventRankingManager.SetHowToLabel();
        battleEventRankingManager.SetGiftLabel();
        battleEventRankingManager.eventWindow.Open();

        //---------------
        FingerPrefs.ClearAt(FingerPrefs.FingerType.BattleEvent);
    }

    /// <summary>
    /// Mirrors UpdateEventWindow for the battle event ranking window and its pending-open flag.
    /// </summary>
    public void UpdateBattleEventWindow() {
        AndroidBackButtonCustom.BattleEventRankingFlag = battleEventRankingManager.rankingWindow ? battleEventRankingManager.rankingWindow.gameObject.activeSelf : false;
        if (Input.GetKeyDown(KeyCode.Escape) && battleEventRankingManager.rankingWindow && battleEventRankingManager.rankingWindow.gameObject.activeSelf) {
            battleEventRankingManager.rankingWindow.openFlag = false;
        }

        //通信エラー画面から復帰
        if (BattleEventWindowStartOpen && BattleEventRankingManager.EventId != -1) {
            BattleEventWindowStartOpen = false;

            if (noLifeWindow != null) {
                if (noLifeWindow.noLifeWindow.gameObject.activeSelf == false) {
                    OpenBattleEventWindow();
                }
            } else {
                OpenBattleEventWindow();
            }
        }
    }

    //--------------------------
    //ドレスアップチケット
    private void InitDressUp() {
        if (dressUpSceneButtonSprite != null) {
            // The button sprite shows a way back while in the dress-up scene and a way in
            // otherwise.
            dressUpSceneButtonSprite.spriteName = CageManager.DressUpScene ? "bt_house_back" : "bt_dress_up";
        }
        //ドレスアップ解放条件
        if (dressUpButtonLockSprite != null) {
            // New users below level 4 see the lock on the dress-up button.
            dressUpButtonLockSprite.gameObject.SetActive(SaveData.instance.data.newUser == 1 && SaveData.instance.data.level < 4);
        }
        if (dressUpButtonFinger != null) {
            dressUpButtonFinger.SetActive(FingerPrefs.GetFingerPrefsKey(FingerPrefs.FingerType.Playground));
        }
    }

    public void UpdateDressUpNum() {
        // Skips the update while the label is hidden in the hierarchy, so the count only refreshes
        // while it can be seen.
        if (dressUpNum == null || !dressUpNum.gameObject.activeInHierarchy) {
            return;
        }

        if (dressUpNum != null) {
            dressUpNum.text = SaveData.instance.GetDressUseNum() + "/" + SaveData.instance.data.dressCapacity;
        }
    }

    private void CheckCircleRotationAndFinger() {
        if (circleRotation == null) {
            return;
        }

        // Rotates the circle toward the menu whose finger hint is active. Weekly maps to 0,
        // Difficult to 1 and Battle to 2. Any other type leaves the angle unchanged.
        FingerPrefs.FingerType fingerType = FingerPrefs.GetActiveFingerPrefsKey();

        switch (fingerType) {
            case FingerPrefs.FingerType.WeeklyEvent:
                circleRotation.SetAngleFromIndexLater(0);
                break;
            case FingerPrefs.FingerType.Difficlt:
                circleRotation.SetAngleFromIndexLater(1);
                break;
            case FingerPrefs.FingerType.BattleEvent:
                circleRotation.SetAngleFromIndexLater(2);
                break;
        }
    }
}
