/*
 * Runs as the app-wide singleton behind background music and sound effects, the offline timers for
 * chance points, roulette and the starter offer, and the sync of player progress, cats and
 * furniture with the game server. Start runs each initialiser once and Update advances the timers
 * every frame. OnApplicationPause saves and uploads state when the app is paused, and on resume it
 * repeats the offline catch-up. Persistent values live in SaveData.instance.data and PlayerPrefs,
 * and server requests report back through JsonOperation success and failure callbacks. It also
 * chains the title information dialogs, schedules local notifications, swaps Japanese and English
 * sprites, drives ads and handles in-app purchase callbacks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ObveZa.MonoBehaviour.WWW.Json;
using System;
using JALNEDOR;
using JALNEDOR.Purchase;
using GreeAd;
using CrossEvent;
using jp.supersonicads.unity;
using Facebook.Unity;
using UnityEngine.SceneManagement;
using Firebase.Analytics;


/// <summary>
/// Implements IPurchaseListener, and InitPurchase passes this instance to
/// PurchaseManager.Initialize. The store's initialisation and purchase results therefore come back
/// through OnInitializeSeccess, OnPurchaseSeccess and the failure callbacks below.
/// </summary>
public class MainManager : MonoBehaviour,IPurchaseListener {
    // シングルトン化
    public static MainManager instance { get; private set; }

    #region BGM
    /// <summary>
    /// The track last chosen by SetBGM. PauseBGM, SetHalfVolumeBGM and SetNormalVolumeBGM act only
    /// on this source.
    /// </summary>
    public AudioSource bgm;
    /// <summary>
    /// Indexed by the BgmType value, so the inspector order must follow that enum. A missing or
    /// null slot makes SetBGM return without changing the track.
    /// </summary>
    public List<AudioSource> bgmList = new List<AudioSource>();
    /// <summary>
    /// Indexed by the SoundType value. Every access goes through CheckSoundExist, so a shorter list
    /// or an empty slot silences that sound instead of throwing.
    /// </summary>
    public List<AudioSource> soundList = new List<AudioSource>();
    #endregion

    #region ネコリスト
    public CatAtlasList catAtlasList;
    #endregion

    #region フラグ
    /// <summary>
    /// When false, LoadUserStatusSuccess restores no cats, furniture, dress or sale items and does
    /// not delete user items on overwrite, and UpdateCatStatus uploads nothing.
    /// </summary>
    public bool catFlag = true;

    private bool facebookInit = true;

    /// <summary>
    /// PlayerPrefs keys behind BGMVolume and SEVolume. Both read 1.0 when the key is absent.
    /// </summary>
    private string AllBGMVolumeSaveKey = "AllBGMVolumeSaveKey";
    private string AllSEVolumeSaveKey = "AllSEVolumeSaveKey";
    #endregion

    #region オブジェクト
    public GameObject tapJoyMessageObject;
    public MessageWindow tapJoyMessageWindow;
    public UILabel tapJoyMessageWindowTitle;
    #endregion

    #region プライベート変数
    /// <summary>
    /// Set by ApplicationQuit so SaveUserStatusFinish ignores a server reply that arrives while the
    /// app is closing.
    /// </summary>
    private bool appEnd;        //アプリが終了する時に呼ばれないこと等があるのでフラグを持っておく

    /// <summary>
    /// SaveUserLogin overwrites logoutTime only after this is set. InitChancePoint therefore always
    /// consumes the previous logout time for its offline catch-up before a new one is written.
    /// </summary>
    private bool initChancePoint;   //チャンスポイントの初期化後に起動

    /// <summary>
    /// PlayerPrefs key read by LoadUserStatusFirst. A stored 0, or no value, means the first server
    /// load has not finished yet.
    /// </summary>
    private const string loadUserStatusJewel12Key = "LoadUserStatusJewel12Key";

    /// <summary>
    /// Set whenever restored server data changed something locally, so LoadUserStatusSuccess calls
    /// SaveData.Save once at the end instead of after every record.
    /// </summary>
    private bool save;          //セーブ
    /// <summary>
    /// Set by LoadDataForcing. The next LoadUserStatusSuccess then wipes local stage data before
    /// applying server data, and finishes through InitDeleteFlg.
    /// </summary>
    private bool overwrite;     //上書き
    #endregion

    #region 広告
    /// <summary>
    /// JSON shape of the ad-status response stored in adList. GetAdFlag looks up its entries by id.
    /// </summary>
    [System.Serializable]
    public class AdList {
        [System.Serializable]
        public class Ad {
            public int id;
            public int appearanceId;
            public int percentage;
            public int state01;
            public int state02;
            public int state03;
            public int state04;
            public int state05;
            public int state06;
            public string string01;
            public string string02;
        }
        public Ad[] adList;
    }

    public AdList adList;
    [HideInInspector]
    public string backButtonNeutralUrl;
    #endregion

    #region インセンティブ管理
    /// <summary>
    /// Each value is sent as disp_type in the incentive request and also indexes
    /// incentiveMessageEndFlags. Max sizes that array.
    /// </summary>
    public enum IncentiveParamsType {
        TitleRate,
        StageStartRate,
        StageResultRate,
        TitleVerCheck,
        TitleNews,

        Max
    }
    /// <summary>
    /// JSON shape of the incentive response. LoadIncentiveFlagSuccess picks the first active
    /// attribute that passes all its display checks.
    /// </summary>
    [System.Serializable]
    public class IncentiveFlag {
        [System.Serializable]
        public class Attribute {
            public int id;
            public int activeFlg;
            public string startDatetime;
            public string endDatetime;
            public int dispType;
            public int intervalType;
            public int intervalVolume;
            public int stateCode;
            public int textCode;
            public int isOneTimeOnly;
            public int incentiveType;
            public int incentiveVolume;
            public string title;
            public string message;
            public string textOk;
            public string textNg;
            public string imageName;
            public string url;
        }
        public Attribute[] incentive_list;
    }
    /// <summary>
    /// Hold the last response and the index of the chosen entry, so the positive and negative
    /// button handlers read the same attribute that was shown.
    /// </summary>
    IncentiveFlag incentiveFlag;
    int incentiveDispType;
    float dialogOpenTimer;
    int attributeIndex;
    /// <summary>
    /// Per-session guard. Once a display type has been requested it is not requested again until
    /// the app restarts, which also stops the dialog chain from looping.
    /// </summary>
    bool[] incentiveMessageEndFlags = new bool[(int)IncentiveParamsType.Max];
    #endregion

    #region 外部参照
    public MessageWindow informationDialog;
    public UILabel informationDialogTitle;
    public TouchMessage positiveMessage;
    public TouchMessage positiveMessageVerCheck;
    public GameObject informationDialogPositiveObject;
    public GameObject informationDialogNegativeObject;
    public UILabel informationDialogPositiveLabel;
    public UILabel informationDialogNegativeLabel;
    public Vector3 positivePos;
    public Vector3 negativePos;
    [SerializeField]
    GameObject informationCheckObject;
    [SerializeField]
    UISprite informationCheckSprite;
    [SerializeField]
    UILabel informationCheckLabel;
    [SerializeField]
    UISprite informationBackground;
    /// <summary>
    /// Captured in InitInformationDailog, so the background can return to its designed height after
    /// a news dialog sets it to 290.
    /// </summary>
    int informationBackgroundHeight;

    /// <summary>
    /// Toggled by CheckNewsLater from the dialog checkbox. SetNewsLater reads it when a news dialog
    /// is answered.
    /// </summary>
    bool newsLater;
    const string NewsLaterDayKey = "NewsLaterDayKey";
    const int NewsLaterDayDefault = 3;
    /// <summary>
    /// Counts the days left during which news entries are skipped. InitFirstLogin lowers it by one
    /// on the first launch of each day. Trace: set to 4 on day D, it reads 3, 2 and 1 on the next
    /// three days and 0 on day D+4, so news is hidden for three days, matching NewsLaterDayDefault.
    /// </summary>
    public static int NewsLaterDay {
        get {
            return PlayerPrefs.GetInt(NewsLaterDayKey, 0);
        }
        set {
            PlayerPrefs.SetInt(NewsLaterDayKey, value);
        }
    }
    #endregion

    #region プッシュ通知
    /// <summary>
    /// Delays for the two reminder notifications. They go into the same argument that
    /// SetNotification fills with seconds for the stamina notification.
    /// </summary>
    const int PlayNowTime = 259200;
    const int MorePlayNowTime = 604800;
    #endregion

    #region 多言語対応
    /// <summary>
    /// PlayerPrefs keys for the text language and the button language. The language values double
    /// as row indexes into spriteTable and spriteButtonTable: 0 is the Japanese row and 1 the
    /// English row.
    /// </summary>
    public static readonly string settingLanguageKey = "Setting_Language_Key";
    public static readonly string settingButtonLanguageKey = "Setting_Language_Button_Key";
    public static readonly int languageEnglish = 1;
    public static readonly int languageJapanese = 0;

    /// <summary>
    /// Each value indexes soundList, and StopSoundAll iterates every value below Max. Reordering
    /// the enum therefore requires reordering the inspector list.
    /// </summary>
    public enum SoundType {
        BlockClash,
        Bomb,
        Damage,
        EnemyExplosion,
        FallFinish,
        HeatSound,
        LineRelease,
        Rainbow,
        Star,
        TouchSound,
        BlockSwap,
        SpecialBlockCreate,
        RainbowBlockCreate,
        SpecialMixLine,
        SpecialMixBomb,
        ClearBlock,

        MouseBorn,
        MouseCrush,
        LockCrush,
        HinderCrush,
        TimeBomb,
        TimeCountDown,
        StageClear,
        GameOver,
        GetNewCat,
        GetDiamond,

        BuyItem,
        EatFood,
        StageOpen,
        StageLockOpen,
        TouchToStart,
        Dialog,
        BookFlip,
        GetExp,
        LevelUp,
        UseHammer,
        Stroke,
        RestTouchBonus,

        Max
    }

    public static bool sendTimePlayUnlockFlag;
    #endregion

    #region 流入経路の広告
    /// <summary>
    /// JSON shape of the referrer-type response. An interstitial is shown when any listed
    /// referrerType equals the install referrer type.
    /// </summary>
    [System.Serializable]
    public class AdReferrerType {
        [Serializable]
        public class ReferrerTypeList {
            public int referrerType;
        }

        public ReferrerTypeList[] referrerTypeList;
    }

    public Cross.Android.Ad.AdController referrerInterstitial;
    public bool adReferrerFlag;
    public bool backbuttonAdFlag;
    #endregion

    #region ディスプレイ暗幕
    [SerializeField]
    GameObject displayFillter;

    /// <summary>
    /// Seconds the display overlay stays up after DisplayFillter is set to true.
    /// UpdateDisplayFillter then hides it.
    /// </summary>
    const float DisplayFillterTime = 3.0f;
    float displayFillterTimer;
    #endregion


    #region スペシャル広告
    [SerializeField]
    Cross.Android.Ad.AdController specialAd;

    /// <summary>
    /// Request flag set by PlaySpecialAd. UpdateSpecialAd consumes it once the ad manager reports a
    /// loaded ad.
    /// </summary>
    bool specialAdPlay;
    #endregion

    #region アップデートユーザー情報
    /// <summary>
    /// While true, SaveUserStatus sends a random caged cat id and the caged bed id instead of -1.
    /// UpdateUserOuchiInfo uploads the room layout once and then clears the flag.
    /// </summary>
    public bool updateUserOuchiInfo;
    #endregion


    #region セールステータス
    public enum CatStatusType {
        Name,
        Stroke,
        Eat,
        Max
    }
    #endregion

    // サーバーに送るaction_category
    public enum ActionLogType {
        CatGiveUp = 102,
    }

    #region ビデオマネージャー
    [SerializeField]
    GameObject _video;
    public AdmobVideoMediationManager admobVideoMediationManager;
    #endregion

    #region バナーチェック
    [SerializeField]
    BannerAdCheck bannerAdCheck;
    #endregion

    [SerializeField]
    GoogleMobileAdScript admobIOS;
    /// <summary>
    /// Awake runs before any Start, so duplicate managers are removed before they can initialise
    /// anything.
    /// </summary>
    void Awake() {
        InitInstance();
    }

    /// <summary>
    /// Order matters here. InitFirstLogin can reset the roulette bonus count to 2, which
    /// InitRouletTimer checks afterwards. InitChancePoint, InitFirstLogin and InitRouletTimer all
    /// read logoutTime before the first SaveUserLogin writes it.
    /// </summary>
    void Start() {
        InitBGM();
        InitChancePoint();
        InitPlayTime();
        InitUserStatus();
        InitAdvertisement();
        InitInformationDailog();
        OpenInformationDialog((int)IncentiveParamsType.TitleVerCheck);
        InitFirstLogin();
        InitUserLogin();
        InitStagePlayLockTimer();
        InitNotification();
        DiamondShop.LoadProductInfo();
        InitReferrerAd();
        InitSpecialAd();
        GachaTest.LoadCollectionRoulette();
        InitPurchase(null);
        InitRouletTimer();
    }

    /// <summary>
    /// Per-frame timers. Each one counts down by Time.deltaTime.
    /// </summary>
    void Update() {
        UpdatePlayTime();
        UpdateChancePoint();
        UpdateInformationDialog();
        UpdateStagePlayLockTimer();
        UpdateDisplayFillter();
        UpdateSpecialAd();
        UpdateUnityAdsManager();
        UpdateRouletTimer();
    }

    void LateUpdate() {
    }

    void FixedUpdate() {
    }

    void OnDestroy() {

    }

    void OnEnable() {
    }

    void OnDisable() {
    }
    #region Android端末
    //アプリケーションポーズ時
    public void ApplicationPause(bool pause) {
        // Lets other code run the same save or resume path that Unity triggers on pause.
        OnApplicationPause(pause);
    }

    void OnApplicationPause(bool pause) {
        // On pause, saves the roulette timer to PlayerPrefs, records the login session and logout
        // time, uploads status and schedules notifications, in case the app is not resumed.
        if (pause) {
            PlayerPrefs.SetFloat("RouletteTimerKey", RouletteManager.RouletteTimer);
            SaveUserLogin();
            SaveUserStatus(SaveUserStatusFinish, SaveUserStatusFailure);
            SetNotification();
        } else {
            // On resume, startTime is reset so the next SaveUserLogin counts only the time since
            // resuming. The offline catch-up runs again, and InitNotification cancels the
            // notifications scheduled on pause so they do not fire during play.
            startTime = (int)Time.realtimeSinceStartup;
            InitPlayTime();
            InitChancePoint();
            InitNotification();
            InitRouletTimer();

            // Requests the TapjoyUnity currency balance again when the app comes back to the
            // foreground.
            TapjoyUnity.Tapjoy.GetCurrencyBalance();
        }
    }

    void OnApplicationFocus(bool focus) {

    }

    void OnApplicationQuit() {
    }
    #endregion

    #region インスタンスの初期化
    /// <summary>
    /// The first instance becomes the static singleton. A duplicate is deactivated before Destroy
    /// because Destroy only takes effect later in the frame, and an inactive object receives no
    /// Start or Update in the meantime.
    /// </summary>
    void InitInstance() {
        if (instance != null) {
            gameObject.SetActive(false);
            Destroy(gameObject);
            return;
        }
        instance = this;
    }
    #endregion

    #region サウンドの初期化
    // 初期化
    void InitBGM() {
        // Applies the saved volumes to every source before starting the map track, so it starts at
        // the saved level.
        SetBGMVolume(BGMVolume);
        SetSEVolume(SEVolume);
        SetBGM(BgmType.BgmMap);
    }

    // サウンドの列挙型
    public enum BgmType : int {
        BgmMap = 0,
        BgmGame = 1,
        BgmCage = 2,
    }

    // 指定のサウンド再生
    public void SetBGM(BgmType bgmType) {
        // BgmType values map directly to bgmList positions. An out-of-range or null entry leaves
        // the current track as it is.
        int index = (int)bgmType;
        // 指定のサウンドがサウンドリスト以上であれば、returnする
        if (index >= instance.bgmList.Count || index < 0 || instance.bgmList[index] == null)
            return;

        // Choosing the track that is already current does not restart it. Switching stops the old
        // source first. When muted, the new track is selected but not played, and PauseBGM(false)
        // respects the same mute flag.
        if (bgm != instance.bgmList[index]) {
            if (bgm != null) {
                bgm.Stop();
            }
            bgm = instance.bgmList[index];
            if (!SaveData.instance.data.muteFlag) {
                bgm.Play();
            }
        }

        // Restores the full saved volume, undoing SetHalfVolumeBGM after a track change. It only
        // acts when the source is playing.
        SetNormalVolumeBGM();
    }

    /*
	  * サウンドの一時停止・再開
	  * @param pause 一時停止ならtrue.再開ならfalse
	  */
    public void PauseBGM(bool pause) {
        // Returns early when the track is already in the requested state: pausing a track that is
        // not playing, or resuming one that is already playing.
        if (bgm == null || pause == !bgm.isPlaying)
            return;

        if (pause) {
            bgm.Pause();
        }
        else {
            if (SaveData.instance.data.muteFlag)
                return;

            bgm.Play();
        }
    }

    /*
	 * BGMの音量
	 * @param volume : セットしたい音量
	 */
    public float BGMVolume {
        get {
            // Reads the saved level with a default of 1.0. The setter only persists the value;
            // SetBGMVolume is what applies it to the sources.
            return PlayerPrefs.GetFloat(AllBGMVolumeSaveKey, 1.0f);
        }
        set { PlayerPrefs.SetFloat(AllBGMVolumeSaveKey, value); }
    }

    //設定の音量で鳴らす
    public void SetBGMVolume(float volume) {
        BGMVolume = volume;
        // Sets every non-null BGM source, not just the current one, so a later SetBGM switch
        // starts at the new level.
        for (int i = 0, il = bgmList.Count; i < il; i++) {
            if (bgmList[i] == null)
                continue;

            bgmList[i].volume = volume;
        }
    }

    /*
	 * SEの音量
	 * @param volume : セットしたい音量
	 */
    public float SEVolume {
        get {
            return PlayerPrefs.GetFloat(AllSEVolumeSaveKey, 1.0f);
        }
        set { PlayerPrefs.SetFloat(AllSEVolumeSaveKey, value); }
    }

    //設定の音量で鳴らす
    public void SetSEVolume(float volume) {
        SEVolume = volume;
        for (int i = 0, il = soundList.Count; i < il; i++) {
            if (soundList[i] == null)
                continue;

            soundList[i].volume = volume;
        }
    }

    /// <summary>
    /// Lowers the current track to a quarter of the saved volume, for example 0.8 becomes 0.2. It
    /// only acts while the track is playing.
    /// </summary>
    public void SetHalfVolumeBGM() {
        AudioSource source = bgm;
        if (source != null) {
            if (source.isPlaying) {
                source.volume = BGMVolume / 4.0f;
            }
        }
    }

    public void SetNormalVolumeBGM() {
        AudioSource source = bgm;
        if (source != null) {
            if (source.isPlaying) {
                source.volume = BGMVolume;
            }
        }
    }

    /**
	 * 指定のサウンドを鳴らす
	 * @param soundType : サウンドの列挙型
	 */
    public void PlaySound(SoundType soundType) {
        // The SE mute flag is checked on every call, so toggling it takes effect immediately
        // without touching the sources.
        int index = (int)soundType;
        if (!CheckSoundExist(index))
            return;

        if (!SaveData.instance.data.muteSEFlag)
            instance.soundList[index].Play();
    }

    /// <summary>
    /// The pitch is set on the shared source for this sound type and stays set, so later plain
    /// PlaySound calls of the same type use that pitch too.
    /// </summary>
    public void PlayDelaydSound(SoundType soundType, float pitch, float delay) {
        int index = (int)soundType;
        if (!CheckSoundExist(index))
            return;

        if (!SaveData.instance.data.muteSEFlag) {
            instance.soundList[index].pitch = pitch;
            instance.soundList[index].PlayDelayed(delay);
        }
    }

    //フラグで制御
    public void PlaySound(SoundType soundType, bool checkIsPlay) {
        int index = (int)soundType;
        if (!CheckSoundExist(index))
            return;

        // With checkIsPlay true, a sound that is already playing is left running instead of being
        // restarted from the beginning.
        if (checkIsPlay == true && instance.soundList[index].isPlaying == true) {
            return;
        }

        if (!SaveData.instance.data.muteSEFlag)
            instance.soundList[index].Play();
    }

    /**
	 * 指定のサウンドを停止する
	 * @param soundType : サウンドの列挙型
	 */
    public void StopSound(SoundType soundType) {
        int index = (int)soundType;
        if (!CheckSoundExist(index))
            return;

        if (!SaveData.instance.data.muteSEFlag)
            instance.soundList[index].Stop();
    }

    //全てのSEの停止
    public void StopSoundAll() {
        // Walks every SoundType below Max. Types missing from soundList are skipped by StopSound's
        // existence check.
        for (int i = 0, il = (int)SoundType.Max; i < il; i++) {
            StopSound((SoundType)i);
        }
    }

    /// <summary>
    /// Single bounds-and-null guard shared by all the sound methods. It checks the singleton's
    /// list, not this component's.
    /// </summary>
    bool CheckSoundExist(int index) {
        if (index >= instance.soundList.Count
            || index < 0
            || instance.soundList[index] == null)
            return false;

        return true;
    }
    #endregion

    #region アプリを終了
    /*
	 * アプリを終了させる時の処理(キャットランドのやめるボタンと共有)
	 */
    public void ApplicationQuit() {
        // appEnd is set first so a late SaveUserStatusFinish reply is ignored. Login data, status
        // and notifications are all handed off before Application.Quit.
        appEnd = true;

        // セーブ
        SaveUserLogin();
        SaveUserStatus();
        SetNotification();

        Application.Quit();
    }
    #endregion

    #region ライフポイント
    /*
	 * チャンスポイントの初期化
	 */
    void InitChancePoint() {
        // Catches up offline time. Elapsed seconds are taken off the chance, coupling, starter and
        // sale timers, then whole points are granted. Trace: cap 5, 2 points, timer 300, 2000
        // seconds away. The timer becomes -1700, giving 3 points and -500, then 4 points and 700,
        // and the loop stops.
        initChancePoint = true;
        // logoutTime holds DateTime ticks. Dividing by TicksPerSecond gives whole elapsed seconds.
        // A clock set backwards gives a negative value, and the timers are then left unchanged.
        float minus = (DateTime.Now.Ticks - SaveData.instance.data.logoutTime) / TimeSpan.TicksPerSecond;
        if (minus > 0) {
            SaveData.instance.data.addChanceTimer -= minus;
            SaveData.instance.InitCouplingCat(minus, false);
            SaveData.instance.data.StarterTimer -= minus;
            SaveData.instance.InitSaleRestTime(minus);
        }
        // Each 1200 added is one recovery interval in seconds. Reaching the cap (5 plus addChance)
        // parks the timer at a full 1200 and drops any leftover offline time.
        while (SaveData.instance.data.addChanceTimer < 0) {
            if (SaveData.instance.data.chancePoint < 5 + SaveData.instance.data.addChance) {
                SaveData.instance.data.chancePoint += 1;
                SaveData.instance.data.addChanceTimer += 1200;
            }
            else {
                SaveData.instance.data.addChanceTimer = 1200;
                break;
            }
        }
    }

    /*
	 * チャンスポイントの更新
	 */
    void UpdateChancePoint() {
        // While below the cap, one point is added each time 1200 seconds run out. At the cap the
        // timer is held at 1200, so spending a point starts a fresh full interval.
        if (SaveData.instance.data.chancePoint < 5 + SaveData.instance.data.addChance) {
            SaveData.instance.data.addChanceTimer -= Time.deltaTime;
            if (SaveData.instance.data.addChanceTimer < 0) {
                SaveData.instance.data.chancePoint += 1;
                SaveData.instance.data.addChanceTimer = 1200;
            }
        }
        else {
            SaveData.instance.data.addChanceTimer = 1200.0f;
        }

        if (SaveData.instance.data.StarterTimer > 0) {
            SaveData.instance.data.StarterTimer -= Time.deltaTime;
        }

        // When the starter countdown drops below zero it is clamped to 0, and itemPack moves from
        // 1 to 3. BuySuccessItemPack instead moves it from 1 to 2.
        if (SaveData.instance.data.StarterTimer < 0) {
            SaveData.instance.data.StarterTimer = 0;
            if ( SaveData.instance.data.itemPack == 1 ) {
                SaveData.instance.data.itemPack = 3;
            }
        }
    }
    #endregion

    #region プレイタイム
    /// <summary>
    /// Seeds the session total from the saved play time. It runs again on resume, discarding what
    /// UpdatePlayTime added since the last seed.
    /// </summary>
    void InitPlayTime() {
        playTimeTotal = SaveData.instance.data.playTime;
    }

    void UpdatePlayTime() {
        playTimeTotal += Time.deltaTime;

        if (SaveData.instance != null) {
            // Checked because this runs every frame, including frames where SaveData is not
            // available yet.
            SaveData.instance.minusTime += Time.deltaTime;
        }
    }

    public double playTimeTotal { get; private set; }
    #endregion

    #region ユーザーステータス
    // ユーザージェムライフアイテムを取得するクラス

    public class UserStatusItems {
        /// <summary>
        /// Field order in CatState matches LoadCatAsServer's parameters and the cat_state string
        /// built by UpdateCatStatus: name, five states, item number and use flag.
        /// </summary>
        public class CatState {
            public string name;
            public int st01;
            public int st02;
            public int st03;
            public int st04;
            public int st05;

            public int no;
            public int useFlag;
        }

        public class Dress {
            public string h;
            public string c;
            public string f;
            public string t;
        }

        public string userAchieve;
        public string userItems;
        public string userEvent;
        public string userDifficult;

        public bool status;

        public CatState[] userCats;

        public int[] h1Array;
        public int[] b1Array;
        public int[] t1Array;
        public int[] f1Array;
        public int[] ct1Array;
        public int[] fd1Array;
        public int[] w1Array;
        public int[] wd1Array;
        public int[] m1Array;
        public int[] d1Array;
        public int[] to1Array;
        public int[] ba1Array;
        public int[] st1Array;
        public int[] so1Array;
        public int[] sl1Array;

        public int h1x;
        public int h1y;
        public int h1f;
        public int b1x;
        public int b1y;
        public int b1f;
        public int t1x;
        public int t1y;
        public int t1f;
        public int m1x;
        public int m1y;
        public int m1f;
        public int d1x;
        public int d1y;
        public int d1f;
        public int ba1x;
        public int ba1y;
        public int ba1f;
        public int st1x;
        public int st1y;
        public int st1f;
        public int so1x;
        public int so1y;
        public int so1f;
        public int sl1x;
        public int sl1y;
        public int sl1f;

        public Dress dress;
        public string sale;

        public bool eof;
    }

    [System.Serializable]
    public class UserStatus {
        /// <summary>
        /// JSON shape of the reply to UpdateUserStatus, read by SaveUserStatusFinish.
        /// </summary>
        public int user_id;
        public string deviceId;
        public string user_name;
        public string user_state01;
        public string user_state02;
        public string user_state03;
        public string user_state04;
        public string user_state05;
        public int user_state09;

        public string resistered_id;

        public int delete_flg;

        public int isFirst;
        public int isSpAd;

        public bool status;

        public bool eof;
    }

    /// <summary>
    /// True while the stored value is 0 or missing. The setter writes 0 for true and 1 for false,
    /// so a fresh install starts in load mode.
    /// </summary>
    public bool LoadUserStatusFirst {
        get {
            return PlayerPrefs.GetInt(loadUserStatusJewel12Key, 0) == 0;
        }
        set {
            PlayerPrefs.SetInt(loadUserStatusJewel12Key, value ? 0 : 1);
        }
    }

    /*
	 * ジェムライフアイテムの読み書き
	 */
    public void InitUserStatus() {
        // The first run on a device, or a forced reload, pulls data from the server. Every later
        // start uploads the local state instead.
        if ( LoadUserStatusFirst ) {
            LoadUserStatus();
        }
        else {
            SaveUserStatus();
        }
    }

    /*
	 * ジェムライフアイテムの読み込み
	 */
    void LoadUserStatus() {
        // Requests the saved data for Global.deviceId. Only the success callback continues the
        // flow.
        Service.LoadUserStatusJewel12(LoadUserStatusSuccess, LoadUserStatusFailure, null, Global.deviceId);
    }

    /*
	 * ロードに失敗したとき
	 * @param jo : JsonOperation型
	 */
    void LoadUserStatusFailure(JsonOperation jo) {
        Debug.Log("ロード失敗");
    }

    /*
	 * ロードに成功したとき
	 * @param jo : JsonOperation型
	 * [jo.Status(dynamic) : key]
	 * ["status"(bool) : 成功したかどうか(true...成功 false...失敗)]
	 */
    void LoadUserStatusSuccess(JsonOperation jo) {
        // Merges server data into the local database and keeps the higher value wherever both
        // exist. It saves once if anything changed, then either clears the server delete flag or
        // marks loading as done and uploads.
        UserStatusItems UserStatusItems = jo.GetJson<UserStatusItems>();
        if ( UserStatusItems.status ) {
            // Without eof the method returns at once, so neither InitData nor InitDeleteFlg runs.
            // LoadUserStatusFirst stays true, and the next InitUserStatus loads again.
            if ( !UserStatusItems.eof ) {
                return;
            }
            // Also returns before the final step when the local database is not ready, leaving the
            // first-load state unchanged.
            if ( SaveData.instance.oRMAccessMst == null ||
                SaveData.instance.oRMAccessMst.dbManager == null ) {
                return;
            }
            save = false;
            // In overwrite mode local stage records, star lists and (with catFlag) user items are
            // cleared first, so server data replaces them instead of merging. Clearing deviceId
            // makes SaveUserStatusFinish adopt the server identity.
            if ( overwrite ) {
                SaveData.instance.oRMAccess.DeleteStage();
                if ( catFlag ) {
                    SaveData.instance.oRMAccess.DeleteUserItem();
                }
                SaveData.instance.data.stageStars.Clear();
                SaveData.instance.stageStarsData.eventStage1.Clear();
                SaveData.instance.stageStarsData.difficult.Clear();
                SaveData.instance.data.deviceId = string.Empty;
                save = true;
            }
            // One digit per stage in stage order. Trace: local stars [3,1] and server "23". Stage
            // 1 stays at 3, stage 2 rises to 3 and is saved through StageSave. A non-digit
            // character makes int.Parse throw.
            if ( !string.IsNullOrEmpty(UserStatusItems.userAchieve) ) {
                int intTmp = 1;
                bool intFlag = false;
                int mode = 0;
                for ( int i = 0, il = UserStatusItems.userAchieve.Length; i < il; i++ ) {
                    intTmp = int.Parse(UserStatusItems.userAchieve[i].ToString());
                    intFlag = false;

                    if ( SaveData.instance.data.stageStars.Count < i + 1 ) {
                        SaveData.instance.data.stageStars.Add(intTmp);
                        intFlag = true;
                    }
                    else {
                        if ( SaveData.instance.data.stageStars[i] < intTmp ) {
                            SaveData.instance.data.stageStars[i] = intTmp;
                            intFlag = true;
                        }
                    }

                    if ( intFlag ) {
                        SaveData.instance.StageSave(mode, i + 1, SaveData.instance.data.stageStars[i]);
                    }
                }
                save = true;
            }
            // Same per-digit merge for event stages, stored under the Event1 mode.
            if ( !string.IsNullOrEmpty(UserStatusItems.userEvent) ) {
                int intTmp = 1;
                bool intFlag = false;
                int mode = (int)ORMAccess.UserStageStarsType.Event1;
                for ( int i = 0, il = UserStatusItems.userEvent.Length; i < il; i++ ) {
                    intTmp = int.Parse(UserStatusItems.userEvent[i].ToString());
                    intFlag = false;
                    if ( SaveData.instance.stageStarsData.eventStage1.Count < i + 1 ) {
                        SaveData.instance.stageStarsData.eventStage1.Add(intTmp);
                        intFlag = true;
                    }
                    else {
                        if ( SaveData.instance.stageStarsData.eventStage1[i] < intTmp ) {
                            SaveData.instance.stageStarsData.eventStage1[i] = intTmp;
                            intFlag = true;
                        }
                    }

                    if ( intFlag ) {
                        SaveData.instance.StageSave(mode, i + 1, SaveData.instance.stageStarsData.eventStage1[i]);
                    }
                }
                save = true;
            }
            // Same per-digit merge for the difficult stages.
            if ( !string.IsNullOrEmpty(UserStatusItems.userDifficult) ) {
                int intTmp = 1;
                bool intFlag = false;
                int mode = (int)ORMAccess.UserStageStarsType.Difficult;
                for ( int i = 0, il = UserStatusItems.userDifficult.Length; i < il; i++ ) {
                    intTmp = int.Parse(UserStatusItems.userDifficult[i].ToString());
                    intFlag = false;
                    if ( SaveData.instance.stageStarsData.difficult.Count < i + 1 ) {
                        SaveData.instance.stageStarsData.difficult.Add(intTmp);
                        intFlag = true;
                    }
                    else {
                        if ( SaveData.instance.stageStarsData.difficult[i] < intTmp ) {
                            SaveData.instance.stageStarsData.difficult[i] = intTmp;
                            intFlag = true;
                        }
                    }

                    if ( intFlag ) {
                        SaveData.instance.StageSave(mode, i + 1, SaveData.instance.stageStarsData.difficult[i]);
                    }
                }
                save = true;
            }

            if ( !string.IsNullOrEmpty(UserStatusItems.userItems) ) {
                // Counts separated by '_' are stored by position. "3_0_5" sets item 0 to 3, item 1
                // to 0 and item 2 to 5.
                string[] tmpSplits = UserStatusItems.userItems.Split('_');
                for ( int i = 0, il = tmpSplits.Length; i < il; i++ ) {
                    SaveData.instance.SetUserItems(i, int.Parse(tmpSplits[i]));
                }
                save = true;
            }

            if ( catFlag ) {
                // After the cats are written, SaveData reloads its cat and coupling lists so the
                // in-memory copies match the database.
                if ( UserStatusItems.userCats != null ) {
                    for ( int i = 0, il = UserStatusItems.userCats.Length; i < il; i++ ) {
                        if ( UserStatusItems.userCats[i] == null ) {
                            continue;
                        }
                        LoadCatAsServer(UserStatusItems.userCats[i].name,
                                                UserStatusItems.userCats[i].st01,
                                                UserStatusItems.userCats[i].st02,
                                                UserStatusItems.userCats[i].st03,
                                                UserStatusItems.userCats[i].st04,
                                                UserStatusItems.userCats[i].st05,
                                                UserStatusItems.userCats[i].no,
                                                UserStatusItems.userCats[i].useFlag);
                    }
                    SaveData.instance.LoadUserCat();
                    SaveData.instance.LoadCouplingCat();
                }

                // In each array, index i is item number i+1 and the value is the uploaded use flag
                // plus one. Categories with a position share one x, y and f for the whole
                // category; the others pass zeros.
                if ( UserStatusItems.h1Array != null ) {
                    for ( int i = 0, il = UserStatusItems.h1Array.Length; i < il; i++ ) {
                        LoadItemAsServer(i + 1, UserStatusItems.h1Array[i], ORMAccess.CategoryType.Bed, UserStatusItems.h1x, UserStatusItems.h1y, UserStatusItems.h1f);
                    }
                }
                if ( UserStatusItems.b1Array != null ) {
                    for ( int i = 0, il = UserStatusItems.b1Array.Length; i < il; i++ ) {
                        LoadItemAsServer(i + 1, UserStatusItems.b1Array[i], ORMAccess.CategoryType.Bowl, UserStatusItems.b1x, UserStatusItems.b1y, UserStatusItems.b1f);
                    }
                }
                if ( UserStatusItems.t1Array != null ) {
                    for ( int i = 0, il = UserStatusItems.t1Array.Length; i < il; i++ ) {
                        LoadItemAsServer(i + 1, UserStatusItems.t1Array[i], ORMAccess.CategoryType.Board, UserStatusItems.t1x, UserStatusItems.t1y, UserStatusItems.t1f);
                    }
                }
                if ( UserStatusItems.f1Array != null ) {
                    for ( int i = 0, il = UserStatusItems.f1Array.Length; i < il; i++ ) {
                        LoadItemAsServer(i + 1, UserStatusItems.f1Array[i], ORMAccess.CategoryType.Floor, 0, 0, 0);
                    }
                }
                if ( UserStatusItems.ct1Array != null ) {
                    for ( int i = 0, il = UserStatusItems.ct1Array.Length; i < il; i++ ) {
                        LoadItemAsServer(i + 1, UserStatusItems.ct1Array[i], ORMAccess.CategoryType.Curtain, 0, 0, 0);
                    }
                }
                if ( UserStatusItems.fd1Array != null ) {
                    for ( int i = 0, il = UserStatusItems.fd1Array.Length; i < il; i++ ) {
                        LoadItemAsServer(i + 1, UserStatusItems.fd1Array[i], ORMAccess.CategoryType.Food, 0, 0, 0);
                    }
                }
                if ( UserStatusItems.w1Array != null ) {
                    for ( int i = 0, il = UserStatusItems.w1Array.Length; i < il; i++ ) {
                        LoadItemAsServer(i + 1, UserStatusItems.w1Array[i], ORMAccess.CategoryType.Wall, 0, 0, 0);
                    }
                }
                if ( UserStatusItems.wd1Array != null ) {
                    for ( int i = 0, il = UserStatusItems.wd1Array.Length; i < il; i++ ) {
                        LoadItemAsServer(i + 1, UserStatusItems.wd1Array[i], ORMAccess.CategoryType.Window, 0, 0, 0);
                    }
                }
                if ( UserStatusItems.m1Array != null ) {
                    for ( int i = 0, il = UserStatusItems.m1Array.Length; i < il; i++ ) {
                        LoadItemAsServer(i + 1, UserStatusItems.m1Array[i], ORMAccess.CategoryType.Mat, UserStatusItems.m1x, UserStatusItems.m1y, UserStatusItems.m1f);
                    }
                }
                if ( UserStatusItems.d1Array != null ) {
                    for ( int i = 0, il = UserStatusItems.d1Array.Length; i < il; i++ ) {
                        LoadItemAsServer(i + 1, UserStatusItems.d1Array[i], ORMAccess.CategoryType.Dangle, UserStatusItems.d1x, UserStatusItems.d1y, UserStatusItems.d1f);
                    }
                }
                if ( UserStatusItems.to1Array != null ) {
                    for ( int i = 0, il = UserStatusItems.to1Array.Length; i < il; i++ ) {
                        LoadItemAsServer(i + 1, UserStatusItems.to1Array[i], ORMAccess.CategoryType.Toy, 0, 0, 0);
                    }
                }
                if ( UserStatusItems.ba1Array != null ) {
                    for ( int i = 0, il = UserStatusItems.ba1Array.Length; i < il; i++ ) {
                        LoadItemAsServer(i + 1, UserStatusItems.ba1Array[i], ORMAccess.CategoryType.Ball, UserStatusItems.ba1x, UserStatusItems.ba1y, UserStatusItems.ba1f);
                    }
                }
                if ( UserStatusItems.st1Array != null ) {
                    for ( int i = 0, il = UserStatusItems.st1Array.Length; i < il; i++ ) {
                        LoadItemAsServer(i + 1, UserStatusItems.st1Array[i], ORMAccess.CategoryType.Stand, UserStatusItems.st1x, UserStatusItems.st1y, UserStatusItems.st1f);
                    }
                }
                if ( UserStatusItems.so1Array != null ) {
                    for ( int i = 0, il = UserStatusItems.so1Array.Length; i < il; i++ ) {
                        LoadItemAsServer(i + 1, UserStatusItems.so1Array[i], ORMAccess.CategoryType.Sofa, UserStatusItems.so1x, UserStatusItems.so1y, UserStatusItems.so1f);
                    }
                }
                if ( UserStatusItems.sl1Array != null ) {
                    for ( int i = 0, il = UserStatusItems.sl1Array.Length; i < il; i++ ) {
                        LoadItemAsServer(i + 1, UserStatusItems.sl1Array[i], ORMAccess.CategoryType.Slide, UserStatusItems.sl1x, UserStatusItems.sl1y, UserStatusItems.sl1f);
                    }
                }
                // Each dress slot string is handed to SaveData as it arrived from the server.
                if ( UserStatusItems.dress != null ) {
                    SaveData.instance.RestoreDressList(DressUp.Type.head, UserStatusItems.dress.h);
                    SaveData.instance.RestoreDressList(DressUp.Type.clothes, UserStatusItems.dress.c);
                    SaveData.instance.RestoreDressList(DressUp.Type.face, UserStatusItems.dress.f);
                    SaveData.instance.RestoreDressList(DressUp.Type.tail, UserStatusItems.dress.t);
                }
                // Sale items arrive packed in one string. Rest times are reloaded after they have
                // been written.
                SplitItemAsServer(ORMAccess.CategoryType.Sale, BuyDiamondWindow.Category.Sale, UserStatusItems.sale);
                SaveData.instance.LoadSaleRestTime();
            }

            // The level is recomputed from the merged stars before the single save.
            if ( save ) {
                SaveData.instance.SetLevelFromStar(true);
                SaveData.instance.Save();
            }
        }
        // A forced reload first clears the flag and tells the server its delete flag was handled.
        // InitData runs only after that reply.
        if ( overwrite ) {
            overwrite = false;
            InitDeleteFlg();
        }
        else {
            InitData();
        }
    }

    /// <summary>
    /// Marks the first load as done, so SaveUserStatus stops returning early, then uploads the
    /// merged state right away.
    /// </summary>
    void InitData() {
        LoadUserStatusFirst = false;
        SaveUserStatus();
    }

    void InitDeleteFlg() {
        // The failure callback is null, so if this request fails InitData never runs and
        // LoadUserStatusFirst stays true.
        Service.UpdateUserStatusDeleteFlg((jo) => {
            InitData();
        }, null, null, Global.deviceId);
    }

    /// <summary>
    /// Ignores cat numbers outside 1..RawCatNum. A new record is created only when strokeNum is 0
    /// or more. For an existing record, stroke and eat counts can only rise, scale and couple time
    /// take the server value, and a non-empty name replaces the local one.
    /// </summary>
    void LoadCatAsServer(string name, int strokeNum, int eatNum, int identityNo, int scale, int coupleTime, int catNo, int useFlag) {
        if ( catNo > 0 && catNo <= Cat.RawCatNum ) {
            Tbl_User_Item data = SaveData.instance.oRMAccess.GetDataItemOne(ORMAccess.CategoryType.Cat, catNo, identityNo);

            if ( data == null ) {
                if ( strokeNum >= 0 ) {
                    SaveData.instance.oRMAccess.InsertDataItem(ORMAccess.CategoryType.Cat, catNo, strokeNum, eatNum, identityNo, scale, coupleTime, (ORMAccess.UseFlagType)useFlag);
                }
            }
            else {
                if ( strokeNum > data.state01 ) {
                    SaveData.instance.oRMAccess.UpdateDataState(ORMAccess.CategoryType.Cat, catNo, identityNo, (int)Cat.StateType.Stroke, strokeNum);
                }
                if ( eatNum > data.state02 ) {
                    SaveData.instance.oRMAccess.UpdateDataState(ORMAccess.CategoryType.Cat, catNo, identityNo, (int)Cat.StateType.Eat, eatNum);
                }
                SaveData.instance.oRMAccess.UpdateDataState(ORMAccess.CategoryType.Cat, catNo, identityNo, (int)Cat.StateType.Scale, scale);
                SaveData.instance.oRMAccess.UpdateDataState(ORMAccess.CategoryType.Cat, catNo, identityNo, (int)Cat.StateType.CoupleTime, coupleTime);
            }
            if ( !string.IsNullOrEmpty(name) ) {
                SaveData.instance.oRMAccess.UpdateName(ORMAccess.CategoryType.Cat, catNo, identityNo, name);
            }

            save = true;
        }
    }

    void LoadItemAsServer(int itemNo, int useFlagType, ORMAccess.CategoryType categoryType, int x, int y, int f) {
        // Maps the database category onto the shop category. This assumes both enums list
        // categories in the same order, offset so that database value 1 lines up with
        // Category.Cat.
        BuyDiamondWindow.Category category = (BuyDiamondWindow.Category)((int)BuyDiamondWindow.Category.Cat + (int)categoryType - 1);
        int num = BuyDiamondWindow.GetItemNum(category, true);
        // The cancel value f is kept only for Old on a caged item, or Keep on the bed's cancel
        // number. Every other combination is stored as None.
        if ( f == (int)Item.CancelType.Old && useFlagType - 1 == (int)ORMAccess.UseFlagType.Cage1 ) {
        }
        else if ( f == (int)Item.CancelType.Keep && itemNo == (int)Item.CancelNo.Bed ) {
        }
        else {
            f = (int)Item.CancelType.None;
        }

        // Only item numbers 1..num for the category are accepted. Records are keyed by the Cage1
        // value used as identity.
        if ( itemNo > 0 && itemNo <= num ) {
            Tbl_User_Item data = SaveData.instance.oRMAccess.GetDataItemOne(categoryType, itemNo, (int)ORMAccess.UseFlagType.Cage1);

            if ( data == null ) {
                // The upload sends use_flag plus one, so one is subtracted here. A server value of
                // -1 means not owned and creates nothing, though an existing record is still
                // updated.
                if ( useFlagType >= 0 ) {
                    SaveData.instance.oRMAccess.InsertDataItem(categoryType, itemNo, x, y, (int)ORMAccess.UseFlagType.Cage1, 0, f, (ORMAccess.UseFlagType)(useFlagType - 1));
                }
            }
            else {
                SaveData.instance.oRMAccess.UpdateDataItem(categoryType, itemNo, (int)ORMAccess.UseFlagType.Cage1, (ORMAccess.UseFlagType)(useFlagType - 1), x, y, f);
            }

            save = true;
        }
    }

    /// <summary>
    /// Records are separated by '&amp;' and fields by '_'. A record with fewer than ten fields is
    /// skipped. The field order matches what UpdateItemStatusSale uploads.
    /// </summary>
    void SplitItemAsServer(ORMAccess.CategoryType categoryType, BuyDiamondWindow.Category category, string status) {
        if ( !string.IsNullOrEmpty(status) ) {
            string[] tmpSplits = status.Split('&');
            if ( tmpSplits != null ) {
                for ( int i = 0, il = tmpSplits.Length; i < il; i++ ) {
                    if ( string.IsNullOrEmpty(tmpSplits[i]) ) {
                        continue;
                    }

                    string[] tmpSplits2 = tmpSplits[i].Split('_');
                    if ( tmpSplits2 != null && tmpSplits2.Length >= 10 ) {
                        LoadItemAsServer(categoryType, category, int.Parse(tmpSplits2[0]), int.Parse(tmpSplits2[1]), int.Parse(tmpSplits2[2]), int.Parse(tmpSplits2[3]), int.Parse(tmpSplits2[4]), int.Parse(tmpSplits2[5]), int.Parse(tmpSplits2[6]), int.Parse(tmpSplits2[7]), int.Parse(tmpSplits2[8]), int.Parse(tmpSplits2[9]));
                    }
                }
            }
        }
    }

    void LoadItemAsServer(ORMAccess.CategoryType categoryType, BuyDiamondWindow.Category category, int itemNo, int identityNo, int useFlagType, int x, int y, int r, int maxTime, int restTime, int state09, int state10) {
        // Unlike the furniture overload, this takes identityNo and the use flag without any
        // offset, because the sale upload sends the raw use_flag.
        int num = BuyDiamondWindow.GetItemNum(category, false);

        if ( itemNo > 0 && itemNo <= num ) {
            Tbl_User_Item data = SaveData.instance.oRMAccess.GetDataItemOne(categoryType, itemNo, identityNo);

            if ( data == null ) {
                SaveData.instance.oRMAccess.InsertDataItem(categoryType, itemNo, x, y, identityNo, 0, 0, maxTime, restTime, r, state09, state10, (ORMAccess.UseFlagType)useFlagType);
            }
            else {
                SaveData.instance.oRMAccess.UpdateDataItem(categoryType, itemNo, identityNo, (ORMAccess.UseFlagType)useFlagType, x, y, r, maxTime, restTime, state09, state10);
            }

            save = true;
        }
    }

    public void GetCatGift(ORMAccess.CategoryType category, int itemNo, int scale) {
        // The identity of the new record is one more than the highest state03 already stored for
        // this item. Trace: identities 2 then 0 give 3, and none gives 0. The new record starts as
        // Waiting and is reported through SendGetCatData.
        int num = BuyDiamondWindow.GetItemNum((BuyDiamondWindow.Category)((int)category + (int)BuyDiamondWindow.Category.Cat - 1), true);
        if ( category == ORMAccess.CategoryType.Cat ) {
            num = Cat.RawCatNum;
        }
        if ( itemNo > 0 && itemNo <= num ) {
            List<Tbl_User_Item> dataList = SaveData.instance.oRMAccess.GetDataItemList(category, itemNo);
            if ( dataList == null || dataList.Count <= 0 ) {
                SaveData.instance.oRMAccess.InsertDataItem(category, itemNo, 0, 0, 0, scale, 0, ORMAccess.UseFlagType.Waiting);
                SaveData.instance.SendGetCatData(itemNo, 0, scale, category);
            }
            else {
                int maxNo = 0;
                for ( int i = 0, il = dataList.Count; i < il; i++ ) {
                    if ( dataList[i] == null ) {
                        continue;
                    }

                    if ( maxNo <= dataList[i].state03 ) {
                        maxNo = dataList[i].state03 + 1;
                    }
                }
                SaveData.instance.oRMAccess.InsertDataItem(category, itemNo, 0, 0, maxNo, scale, 0, ORMAccess.UseFlagType.Waiting);
                SaveData.instance.SendGetCatData(itemNo, maxNo, scale, category);
            }
        }
    }

    public int GetIdentityNo(ORMAccess.CategoryType category, int itemNo) {
        int identityNo = 0;
        // Uses the same next-identity rule as GetCatGift without inserting anything. It returns 0
        // for an unknown item number or when no record exists.
        int num = BuyDiamondWindow.GetItemNum((BuyDiamondWindow.Category)((int)category + (int)BuyDiamondWindow.Category.Cat - 1), true);
        if ( category == ORMAccess.CategoryType.Cat ) {
            num = Cat.RawCatNum;
        }
        if ( itemNo > 0 && itemNo <= num ) {
            List<Tbl_User_Item> dataList = SaveData.instance.oRMAccess.GetDataItemList(category, itemNo);
            if ( dataList != null && dataList.Count > 0 ) {
                for ( int i = 0, il = dataList.Count; i < il; i++ ) {
                    if ( dataList[i] == null ) {
                        continue;
                    }

                    if ( identityNo <= dataList[i].state03 ) {
                        identityNo = dataList[i].state03 + 1;
                    }
                }
            }
        }

        return identityNo;
    }

    /*
	 * ジェムライフアイテムの保存
	 */
    public void SaveUserStatus() {
        // Shorthand using this class's own finish and failure callbacks.
        SaveUserStatus(SaveUserStatusFinish, SaveUserStatusFailure);
    }

    /*
	 * ジェムライフアイテムの保存
	 */
    public void SaveUserStatus(Action<JsonOperation> success, Action<JsonOperation> failure) {
        int starsNumAll = WorldManager.getStageStarsNumAll();
        int eventStarsNumAll = WorldManager.getStageStarsNum(WorldManager.Mode.Event1);
        // Debug users report 0 total stars.
        if ( WorldManager.DebugUser ) {
            starsNumAll = 0;
        }
        // Nothing is uploaded until the first load has finished, so a new install cannot overwrite
        // server data before it has been merged.
        if ( !LoadUserStatusFirst ) {
            Service.UpdateUserStatus(success, failure, null,
                                "3",
                                Global.deviceId,
                                Global.country,
                                SaveData.instance.data.userName,
                                SaveData.instance.data.stageStars.Count,
                                SaveData.instance.data.playTime,
                                eventStarsNumAll,
                                starsNumAll,
                                SaveData.instance.data.level,
                                SaveData.instance.data.tapJoyPoints,
                                EventRankingManager.EventId,
                                SaveData.instance.data.diamondPoint,
                                SaveData.instance.JoinNormalStageStars(),
                                SaveData.instance.JoinEventStageStars(),
                                SaveData.instance.JoinDifficultStageStars(),
                                SaveData.instance.JoinUserItems(),
                                SaveData.instance.data.pushNotificationFlag,
                                Utility.CountryCodeSim,
                                updateUserOuchiInfo ? SaveData.instance.oRMAccess.GetDataItemRandomOneId(ORMAccess.CategoryType.Cat, ORMAccess.UseFlagType.Cage1) : -1,
                                updateUserOuchiInfo ? SaveData.instance.oRMAccess.GetDataItemOneId(ORMAccess.CategoryType.Bed, ORMAccess.UseFlagType.Cage1) : -1
                );
            // Runs as soon as the request has been started, not when it completes, so both uploads
            // go out together.
            UpdateCatStatus();
        }
    }

    public void SaveUserStatusFinish(JsonOperation jo) {
        // Ignores the reply while the app is closing.
        if ( appEnd ) {
            return;
        }
        UserStatus userStatus = jo.GetJson<UserStatus>();
        if ( userStatus != null ) {
            SaveData.instance.data.badgeNum = userStatus.user_state09;
            // The server marks the device as new; a positive isSpAd is kept as the ad-user value.
            if ( userStatus.isFirst == 1 ) {
                SaveData.instance.data.newUser = 1;
                if ( userStatus.isSpAd > 0 ) {
                    SaveData.instance.data.adUser = userStatus.isSpAd;
                }
            }
            // An empty local deviceId, after a fresh install or an overwrite, adopts the identity
            // the server returned.
            if ( string.IsNullOrEmpty(SaveData.instance.data.deviceId) ) {
                SaveUserData(userStatus);
            }

            // A server delete flag stores the server identity, then forces a full reload that
            // replaces the local data.
            if ( userStatus.delete_flg == 1 ) {
                SaveUserData(userStatus);
                LoadDataForcing();
            }

            // Firebase is initialised only once the server has returned a device id.
            if ( !string.IsNullOrEmpty(userStatus.deviceId) ) {
                FirebaseManager.Initialize(userStatus.deviceId);
            }
        }
    }

    void SaveUserData(UserStatus userStatus) {
        // Global.deviceId is updated too, so every later request uses the server identity.
        SaveData.instance.data.user_id = userStatus.user_id;
        SaveData.instance.data.deviceId = userStatus.deviceId;
        SaveData.instance.data.resisteredId = userStatus.resistered_id;
        SaveData.instance.data.userName = userStatus.user_name;
        Global.deviceId = SaveData.instance.data.deviceId;
        SaveData.instance.Save();
    }

    public void LoadDataForcing() {
        // Returns to load mode with overwrite on and reloads. Any scene other than Title or Start
        // is sent back to Title so the screens show the replaced data.
        LoadUserStatusFirst = true;
        overwrite = true;
        LoadUserStatus();
        if ( SceneManager.GetActiveScene().name != "Title" && SceneManager.GetActiveScene().name != "Start" ) {
            SceneManager2.instance.Load("Title");
        }
    }

    public void SaveUserStatusFailure(JsonOperation jo) {

    }

    void SaveCatStatusFinish(JsonOperation jo) {

    }

    void SaveCatStatusFailure(JsonOperation jo) {

    }

    void UpdateCatStatus() {
        // Builds one combined upload containing cat states, furniture, dress and the normal stage
        // stars, then sends the room layout through UpdateUserOuchiInfo.
        if ( !catFlag ) {
            return;
        }
        List<string> paramsList = new List<string>();
        paramsList.Add("device_id");
        paramsList.Add(Global.deviceId);
        List<Tbl_User_Item> dataList = SaveData.instance.oRMAccess.GetDataItemList(ORMAccess.CategoryType.Cat);
        string s = string.Empty;
        if ( dataList != null && dataList.Count > 0 ) {
            int num = (int)Cat.StateType.Max;
            string[] states = new string[num];
            string param = string.Empty;
            for ( int i = 0, il = dataList.Count; i < il; i++ ) {
                if ( dataList[i] == null ) {
                    continue;
                }

                // Cats are separated by '&'.
                if ( i != 0 ) {
                    param += "&";
                }

                s = dataList[i].name;

                // The cat name is passed through CheckIllegalReflect before it is sent.
                states[(int)Cat.StateType.Name] = UIInputCheckIllegal.CheckIllegalReflect(ref s);
                states[(int)Cat.StateType.Stroke] = dataList[i].state01.ToString();
                states[(int)Cat.StateType.Eat] = dataList[i].state02.ToString();
                states[(int)Cat.StateType.Eat + 1] = dataList[i].state03.ToString();
                states[(int)Cat.StateType.Eat + 2] = dataList[i].state04.ToString();
                states[(int)Cat.StateType.Eat + 3] = dataList[i].state05.ToString();
                states[(int)Cat.StateType.Eat + 4] = dataList[i].item_id.ToString();
                states[(int)Cat.StateType.Eat + 5] = dataList[i].use_flag.ToString();

                // Each cat's fields are joined with '_' in the order LoadUserStatusSuccess reads
                // back, for example name_12_7_0_1_0_3_4.
                for ( int j = 0; j < num; j++ ) {
                    if ( j == 0 ) {
                        param += states[j];
                    }
                    else {
                        param += "_" + states[j];
                    }
                }
            }

            paramsList.Add("cat_state");
            paramsList.Add(param);
        }

        UpdateFurnitureStatus(true, true, ref paramsList);
        SaveData.instance.SaveServerDressList(ref paramsList);

        // More than two entries means something beyond the device_id pair was added. Otherwise no
        // request is made.
        if ( paramsList != null && paramsList.Count > 2 ) {
            paramsList.Add("user_achieve");
            paramsList.Add(SaveData.instance.JoinNormalStageStars());
            JsonOperation ope = JsonManager.Create(URL.UpdateJoinStatus, SaveCatStatusFinish, SaveCatStatusFailure, null, paramsList.ToArray());
            ope.Start();
        }

        UpdateUserOuchiInfo();
    }

    void UpdateFurnitureStatus(bool pack, bool allPack, ref List<string> paramsRef) {
        // Categories passed true also upload a shared position. Each postName matches the
        // category's download arrays.
        UpdateItemStatus(ORMAccess.CategoryType.Bed, string.Empty, true, pack, ref paramsRef, "house");
        UpdateItemStatus(ORMAccess.CategoryType.Bowl, string.Empty, true, pack, ref paramsRef, "bowl");
        UpdateItemStatus(ORMAccess.CategoryType.Board, string.Empty, true, pack, ref paramsRef, "trimmer");
        UpdateItemStatus(ORMAccess.CategoryType.Floor, string.Empty, false, pack, ref paramsRef, "floor");
        UpdateItemStatus(ORMAccess.CategoryType.Curtain, string.Empty, false, pack, ref paramsRef, "curtain");
        UpdateItemStatus(ORMAccess.CategoryType.Food, string.Empty, false, pack, ref paramsRef, "food");
        UpdateItemStatus(ORMAccess.CategoryType.Wall, string.Empty, false, pack, ref paramsRef, "wall");
        UpdateItemStatus(ORMAccess.CategoryType.Window, string.Empty, false, pack, ref paramsRef, "window");
        UpdateItemStatus(ORMAccess.CategoryType.Mat, string.Empty, true, pack, ref paramsRef, "mat");
        UpdateItemStatus(ORMAccess.CategoryType.Dangle, string.Empty, true, pack, ref paramsRef, "dangle");
        UpdateItemStatus(ORMAccess.CategoryType.Toy, string.Empty, false, pack, ref paramsRef, "toy");
        UpdateItemStatus(ORMAccess.CategoryType.Ball, string.Empty, true, pack, ref paramsRef, "ball");
        UpdateItemStatus(ORMAccess.CategoryType.Stand, string.Empty, true, pack, ref paramsRef, "stand");
        UpdateItemStatus(ORMAccess.CategoryType.Sofa, string.Empty, true, pack, ref paramsRef, "sofa");
        UpdateItemStatus(ORMAccess.CategoryType.Slide, string.Empty, true, pack, ref paramsRef, "slider");
        UpdateItemStatusSale(ORMAccess.CategoryType.Sale, string.Empty, false, pack, ref paramsRef, "sale");
    }

    void UpdateItemStatus(ORMAccess.CategoryType categoryType, string url, bool posUpdate, bool pack, ref List<string> paramsRef, string postName) {
        // With pack true and an empty url, as UpdateFurnitureStatus always passes, the values are
        // joined into one string appended to paramsRef instead of being sent separately.
        List<Tbl_User_Item> dataList = SaveData.instance.oRMAccess.GetDataItemList(categoryType);
        if ( dataList != null && dataList.Count > 0 ) {
            BuyDiamondWindow.Category category = (BuyDiamondWindow.Category)((int)BuyDiamondWindow.Category.Cat + (int)categoryType - 1);
            int num = BuyDiamondWindow.GetItemNum(category, true);
            string itemPost = BuyDiamondWindow.GetItemPost(category);

            string[] itemNos = new string[num];
            int idNum = num;

            List<string> paramsList = new List<string>();
            paramsList.Add("device_id");
            paramsList.Add(Global.deviceId);

            // Position comes from the first caged record. Failing that it comes from a record
            // whose state05 equals the Waiting value, and failing both it is zeros.
            if ( posUpdate ) {
                bool posp = false;
                for ( int i = 0, il = dataList.Count; i < il; i++ ) {
                    if ( dataList[i] == null ) {
                        continue;
                    }
                    if ( dataList[i].use_flag == (int)ORMAccess.UseFlagType.Cage1 ) {
                        paramsList.Add("x");
                        paramsList.Add(dataList[i].state01.ToString());
                        paramsList.Add("y");
                        paramsList.Add(dataList[i].state02.ToString());
                        paramsList.Add("f");
                        paramsList.Add(dataList[i].state05.ToString());
                        posp = true;
                        break;
                    }
                }
                if ( !posp ) {
                    for ( int i = 0, il = dataList.Count; i < il; i++ ) {
                        if ( dataList[i] == null ) {
                            continue;
                        }
                        if ( dataList[i].state05 == (int)ORMAccess.UseFlagType.Waiting ) {
                            paramsList.Add("x");
                            paramsList.Add(dataList[i].state01.ToString());
                            paramsList.Add("y");
                            paramsList.Add(dataList[i].state02.ToString());
                            paramsList.Add("f");
                            paramsList.Add(dataList[i].state05.ToString());
                            posp = true;
                            break;
                        }
                    }
                    if ( !posp ) {
                        paramsList.Add("x");
                        paramsList.Add("0");
                        paramsList.Add("y");
                        paramsList.Add("0");
                        paramsList.Add("f");
                        paramsList.Add("0");
                    }
                }
            }

            // Every item number starts as "-1", meaning not owned.
            for ( int i = 0; i < idNum; i++ ) {
                itemNos[i] = "-1";
            }

            for ( int i = 0, il = num; i < il; i++ ) {
                for ( int j = 0, jl = dataList.Count; j < jl; j++ ) {
                    if ( dataList[j] == null ) {
                        continue;
                    }
                    // Only the record whose identity is IdentityNo.Four counts. Its use_flag is
                    // sent plus one, so a value of -1 always means missing.
                    if ( dataList[j].item_id == (int)(i + 1) && dataList[j].state03 == (int)Item.IdentityNo.Four ) {
                        itemNos[i] = (dataList[j].use_flag + 1).ToString();
                        break;
                    }
                }

                // Key per item, for example itemPost followed by "3_1" for item 3.
                paramsList.Add(itemPost + (i + 1) + "_1");
                paramsList.Add(itemNos[i]);
            }

            if ( !pack && !string.IsNullOrEmpty(url) ) {
                JsonOperation ope = JsonManager.Create(url, SaveCatStatusFinish, SaveCatStatusFailure, null, paramsList.ToArray());
                ope.Start();
            }
            else {
                string param = string.Empty;
                // Starts at index 3 and steps by 2 to collect only values, skipping device_id and
                // every key. Trace: x 10, y 20, f 0 and items -1, 1, -1 give "10_20_0_-1_1_-1".
                for ( int i = 3, il = paramsList.Count; i < il; i += 2 ) {
                    if ( string.IsNullOrEmpty(paramsList[i]) ) {
                        continue;
                    }
                    param += paramsList[i] + "_";
                }
                param = param.TrimEnd('_');
                if ( !string.IsNullOrEmpty(param) ) {
                    paramsRef.Add(postName);
                    paramsRef.Add(param);
                }
            }
        }
    }

    /// <summary>
    /// Ten fields per record, joined with '_', with records separated by '&amp;'. The order is
    /// item, identity, use flag, state01, state02, state08, state06, state07, state09, state10,
    /// which is what SplitItemAsServer parses.
    /// </summary>
    void UpdateItemStatusSale(ORMAccess.CategoryType categoryType, string url, bool posUpdate, bool pack, ref List<string> paramsRef, string postName) {
        List<Tbl_User_Item> dataList = SaveData.instance.oRMAccess.GetDataItemList(categoryType);

        if ( dataList != null && dataList.Count > 0 ) {
            string param = string.Empty;
            for ( int i = 0, il = dataList.Count; i < il; i++ ) {
                if ( dataList[i] == null ) {
                    continue;
                }

                if ( i != 0 ) {
                    param += "&";
                }

                param += dataList[i].item_id;
                param += "_" + dataList[i].state03;
                param += "_" + dataList[i].use_flag;
                param += "_" + dataList[i].state01;
                param += "_" + dataList[i].state02;
                param += "_" + dataList[i].state08;
                param += "_" + dataList[i].state06;
                param += "_" + dataList[i].state07;
                param += "_" + dataList[i].state09;
                param += "_" + dataList[i].state10;
            }

            param = param.TrimEnd('_');

            if ( !string.IsNullOrEmpty(param) ) {
                paramsRef.Add(postName);
                paramsRef.Add(param);
            }
        }
    }
    #endregion

    #region 広告
    void InitAdvertisement() {
        // Fetches the ad settings for this device and country. A failure leaves adList as it was.
        JsonOperation ope = JsonManager.Create(URL.LoadAdStatus, LoadAdvertisementFlagSuccess, LoadAdvertisementFlagFailure, null, new string[] { "device_id", Global.deviceId, "country_code", Global.country });
        ope.Start();
    }

    void LoadAdvertisementFlagSuccess(JsonOperation jo) {
        adList = jo.GetJson<AdList>();
    }

    public AdList.Ad GetAdFlag(int id) {
        // Linear search by id. Returns null before the response has arrived or when no entry
        // matches.
        if ( adList != null ) {
            for ( int i = 0; i < adList.adList.Length; i++ ) {
                if ( adList.adList[i].id == id ) {
                    return adList.adList[i];
                }
            }
        }
        return null;
    }

    void LoadAdvertisementFlagFailure(JsonOperation jo) {

    }

    void AndroidBackButtonNeutral() {
        // Opens the URL stored in backButtonNeutralUrl.
        Application.OpenURL(backButtonNeutralUrl);
    }
    #endregion

    #region ログイン
    void InitFirstLogin() {
        // A logout date before today marks the first launch of the day. Consecutive days raise
        // continueLoginTotal; a gap resets it to 1. Each new day also lowers NewsLaterDay and
        // resets the roulette bonus to 2.
        NoLifeWindow.NoLifeFlag = false;
        // 最後に離れた日が今日より前なら、その日はじめてのログイン
        DateTime logout = new DateTime(SaveData.instance.data.logoutTime);
        if ( logout.Date < DateTime.Today ) {
            SaveData.instance.data.totalLoginDay++;
            SaveData.instance.data.continueLoginTotal = (logout.Date == DateTime.Today.AddDays(-1) ? SaveData.instance.data.continueLoginTotal + 1 : 1);
            if ( NewsLaterDay > 0 ) {
                NewsLaterDay--;
            }
            RouletteManager.RouletteBonusCount = 2;
            RouletteManager.RouletteBonusFlag = true;
        }
    }

    public int startTime { get; private set; }

    void InitUserLogin() {
        // Counts every launch; the incentive interval check divides this total. startTime marks
        // the start of the session.
        SaveData.instance.data.loginTotal++;
        startTime = (int)Time.realtimeSinceStartup;
    }

    void SaveUserLogin() {
        // Adds the session's seconds to the saved play time, saves coupling and sale timers, then
        // sends the session with the stroke and eat counters, which are cleared afterwards.
        SaveData.instance.data.playTime += (int)Time.realtimeSinceStartup - startTime;
        if ( initChancePoint ) {
            SaveData.instance.data.logoutTime = DateTime.Now.Ticks;
        }
        SaveData.instance.SaveCouplingCat();
        SaveData.instance.SaveSaleRestTimeAll();
        SaveData.instance.Save();
        JsonOperation ope = JsonManager.Create(URL.InsertUserLogin, SaveUserLoginSuccess, SaveUserLoginFailure, null, new string[] { "device_id", Global.deviceId, "total_playtime", ((int)Time.realtimeSinceStartup - startTime).ToString(), "user_value01", SaveData.instance.loginStrokeNum.ToString(), "user_value02", SaveData.instance.loginEatNum.ToString(), "app_ver", "3" });
        ope.Start();
        SaveData.instance.loginStrokeNum = 0;
        SaveData.instance.loginEatNum = 0;
    }

    void SaveUserLoginSuccess(JsonOperation jo) {
    }

    void SaveUserLoginFailure(JsonOperation jo) {
    }
    #endregion

    #region インセンティブ
    void InitInformationDailog() {
        // Captures the designed button positions so each dialog can restore them after an earlier
        // one centred a button.
        positivePos = informationDialogPositiveObject.transform.localPosition;
        negativePos = informationDialogNegativeObject.transform.localPosition;
        if ( informationBackground != null ) {
            informationBackgroundHeight = informationBackground.height;
        }
    }

    public void OpenInformationDialog(int dispType) {
        Debug.Log("OpenInformationDialog");
        // Each display type is requested at most once per session. The reply arrives in
        // LoadIncentiveFlagSuccess.
        if ( incentiveMessageEndFlags[dispType] ) {
            return;
        }
        incentiveMessageEndFlags[dispType] = true;
        incentiveDispType = dispType;
        JsonOperation ope = JsonManager.Create(URL.LoadIncentiveFlgResource, LoadIncentiveFlagSuccess, LoadIncentiveFlagFailure, null, new string[] { "device_id", Global.deviceId, "country_code", Global.country.ToLower(), "disp_type", incentiveDispType.ToString() });
        ope.Start();
    }

    void UpdateInformationDialog() {
        // Opens the dialog once a positive timer runs down to zero.
        if ( dialogOpenTimer > 0 ) {
            dialogOpenTimer -= Time.deltaTime;
            if ( dialogOpenTimer <= 0 ) {
                informationDialog.Open();
            }
        }
    }

    void LoadIncentiveFlagSuccess(JsonOperation jo) {
        Debug.Log("LoadIncentiveFlagSuccess");
        incentiveFlag = jo.GetJson<IncentiveFlag>();
        // With nothing to show, the chain continues: a version check moves on to news, and news
        // moves on to the rating request.
        if ( incentiveFlag == null || incentiveFlag.incentive_list == null || incentiveFlag.incentive_list.Length <= 0 ) {
            CheckLatestVersion((int)IncentiveParamsType.TitleVerCheck == incentiveDispType, (int)IncentiveParamsType.TitleNews == incentiveDispType);
            return;
        }

        IncentiveFlag.Attribute intentiveFlagTmp = null;
        IncentiveFlag.Attribute intentiveFlagAttribute = null;
        attributeIndex = -1;
        for ( int i = 0; i < incentiveFlag.incentive_list.Length; i++ ) {
            intentiveFlagTmp = null;
            // Only entries with activeFlg 1 are considered. The first one that passes every check
            // is shown.
            if ( incentiveFlag.incentive_list[i].activeFlg == 1 ) {
                intentiveFlagTmp = incentiveFlag.incentive_list[i];

                bool verCheck = intentiveFlagTmp.dispType == (int)IncentiveParamsType.TitleVerCheck;
                bool newsCheck = intentiveFlagTmp.dispType == (int)IncentiveParamsType.TitleNews;
                // The hide-for-days checkbox and the 290 height apply only to news. Other types
                // restore the original height.
                if ( informationCheckObject != null ) {
                    informationCheckObject.SetActive(newsCheck);
                    if ( newsCheck ) {
                        if ( informationCheckSprite != null ) {
                            informationCheckSprite.alpha = 0;
                        }

                        if ( informationCheckLabel != null ) {
                            informationCheckLabel.text = (Japanese(false) ? NewsLaterDayDefault + "日間非表示" : "Hide for " + NewsLaterDayDefault + " days.");
                        }

                        if ( informationBackground != null ) {
                            informationBackground.SetDimensions(informationBackground.width, 290);
                        }

                        // News is skipped while the hide period set by SetNewsLater is still
                        // running.
                        if ( NewsLaterDay > 0 ) {
                            if ( CheckLatestVersion(verCheck, newsCheck) ) {
                                continue;
                            }
                            else {
                                return;
                            }
                        }
                    }
                    else {
                        if ( informationBackground != null ) {
                            informationBackground.SetDimensions(informationBackground.width, informationBackgroundHeight);
                        }
                    }
                }

                // Entries are shown only on launches where loginTotal is a multiple of
                // intervalVolume. With an interval of 3, launch 6 shows the entry and launch 7
                // skips it.
                if ( intentiveFlagTmp.intervalVolume > 0 && SaveData.instance.data.loginTotal % intentiveFlagTmp.intervalVolume != 0 ) {
                    if ( CheckLatestVersion(verCheck, newsCheck) ) {
                        continue;
                    }
                    else {
                        return;
                    }
                }

                // An isOneTimeOnly of -1 means the entry is skipped forever once it has been
                // answered yes or no.
                if ( intentiveFlagTmp.isOneTimeOnly == -1 ) {
                    if ( SaveData.instance.GetDialogOkIdList(intentiveFlagTmp.id) ) {
                        if ( CheckLatestVersion(verCheck, newsCheck) ) {
                            continue;
                        }
                        else {
                            return;
                        }
                    }
                    else if ( SaveData.instance.GetDialogNoIdList(intentiveFlagTmp.id) ) {
                        if ( CheckLatestVersion(verCheck, newsCheck) ) {
                            continue;
                        }
                        else {
                            return;
                        }
                    }
                }

                if ( !verCheck && !newsCheck ) {
                    int incentiveParamTmp = SaveData.instance.data.incentiveParam;
                    int param = intentiveFlagTmp.id - 1;
                    int div = 1;
                    // Digit n of incentiveParam (counting from the units digit as n 0) records
                    // whether entry id n+1 has been rewarded. Trace: id 3 gives div 100, and with
                    // incentiveParam 120 the digit is 1, so the entry is skipped.
                    if ( intentiveFlagTmp.isOneTimeOnly == -1 && param >= 0 ) {
                        for ( int j = 0; j < param; j++ ) {
                            div *= 10;
                        }
                        if ( incentiveParamTmp >= div ) {
                            incentiveParamTmp /= div;
                            if ( incentiveParamTmp % 10 == 1 ) {
                                if ( CheckLatestVersion(verCheck, newsCheck) ) {
                                    continue;
                                }
                                else {
                                    return;
                                }
                            }
                        }
                    }
                }

                if ( verCheck ) {
                    // Version-check and news entries are shown only when intervalType is above
                    // 242.
                    if ( 242 >= intentiveFlagTmp.intervalType ) {
                        if ( CheckLatestVersion(verCheck, newsCheck) ) {
                            continue;
                        }
                        else {
                            return;
                        }
                    }

                    // Selects which touch handler responds: the version-check one or the ordinary
                    // positive one.
                    positiveMessage.onClickFlag = false;
                    positiveMessageVerCheck.onClickFlag = true;
                }
                else if ( newsCheck ) {
                    if ( 242 >= intentiveFlagTmp.intervalType ) {
                        if ( CheckLatestVersion(verCheck, newsCheck) ) {
                            continue;
                        }
                        else {
                            return;
                        }
                    }
                    positiveMessage.onClickFlag = true;
                    positiveMessageVerCheck.onClickFlag = false;
                }
                else {
                    // Other entries need more cleared stages than intervalType. An intervalType of
                    // 10 needs at least 11 stages.
                    if ( intentiveFlagTmp.intervalType >= SaveData.instance.data.stageStars.Count ) {
                        if ( CheckLatestVersion(verCheck, newsCheck) ) {
                            continue;
                        }
                        else {
                            return;
                        }
                    }
                    positiveMessage.onClickFlag = true;
                    positiveMessageVerCheck.onClickFlag = false;
                }

                intentiveFlagAttribute = intentiveFlagTmp;
                attributeIndex = i;
                break;
            }
        }

        if ( intentiveFlagAttribute == null || attributeIndex < 0 ) {
            return;
        }

        // Positions are reset first because an earlier dialog may have centred a button.
        informationDialogTitle.text = intentiveFlagAttribute.title;
        informationDialog.text = intentiveFlagAttribute.message;
        informationDialogPositiveObject.transform.localPosition = positivePos;
        informationDialogNegativeObject.transform.localPosition = negativePos;
        Vector3 objectPos;
        // With no OK text, or a textCode of Negative, only the negative button is shown, centred
        // at x 0.
        if ( string.IsNullOrEmpty(intentiveFlagAttribute.textOk) || intentiveFlagAttribute.textCode == (int)TouchMessage.RankingButtonType.Negative ) {
            informationDialogPositiveObject.SetActive(false);
            objectPos = informationDialogNegativeObject.transform.localPosition;
            objectPos.x = 0;
            informationDialogNegativeObject.transform.localPosition = objectPos;
        }
        else {
            informationDialogPositiveObject.SetActive(true);
            informationDialogPositiveLabel.text = intentiveFlagAttribute.textOk;
        }

        // With no NG text, or a textCode of Positive, only the positive button is shown, centred
        // at x 0.
        if ( string.IsNullOrEmpty(intentiveFlagAttribute.textNg) || intentiveFlagAttribute.textCode == (int)TouchMessage.RankingButtonType.Positive ) {
            informationDialogNegativeObject.SetActive(false);
            objectPos = informationDialogPositiveObject.transform.localPosition;
            objectPos.x = 0;
            informationDialogPositiveObject.transform.localPosition = objectPos;
        }
        else {
            informationDialogNegativeObject.SetActive(true);
            informationDialogNegativeLabel.text = intentiveFlagAttribute.textNg;
        }

        // The dialog opens only when at least one button remains visible.
        if ( ( !string.IsNullOrEmpty(intentiveFlagAttribute.textOk) && intentiveFlagAttribute.textCode != (int)TouchMessage.RankingButtonType.Negative ) ||
            ( !string.IsNullOrEmpty(intentiveFlagAttribute.textNg) && intentiveFlagAttribute.textCode != (int)TouchMessage.RankingButtonType.Positive ) ) {
            informationDialog.Open();
        }
    }

    void LoadIncentiveFlagFailure(JsonOperation jo) {
        Debug.Log("LoadIncentiveFlagFailure");
        jo.DebugLog();
    }

    bool CheckLatestVersion(bool verCheck, bool newsCheck) {
        // For a version check or news it requests the next type in the chain and returns false, so
        // the caller stops. For other types it returns true, so the caller goes on to the next
        // list entry.
        if ( verCheck ) {
            OpenInformationDialog((int)IncentiveParamsType.TitleNews);
            return false;
        }
        else if ( newsCheck ) {
            OpenInformationDialog((int)IncentiveParamsType.TitleRate);
            return false;
        }
        return true;
    }

    void CheckNewsLater() {
        // Flips the checkbox state and shows the tick sprite to match.
        newsLater = !newsLater;
        if ( informationCheckSprite != null ) {
            informationCheckSprite.alpha = (newsLater ? 1 : 0);
        }
    }

    void SetNewsLater(int dispType) {
        // Applies only to news with the box ticked. The value 4 yields three hidden days because
        // InitFirstLogin lowers it before the first check of each new day.
        if ( (int)IncentiveParamsType.TitleNews == dispType && newsLater ) {
            NewsLaterDay = 4;
        }
    }

    void InformationDialogPositive() {
        // Reads the entry chosen by the last LoadIncentiveFlagSuccess. One-time entries are
        // recorded as answered OK.
        IncentiveFlag.Attribute incentiveFlagAttribute = incentiveFlag.incentive_list[attributeIndex];

        if ( incentiveFlagAttribute.isOneTimeOnly == -1 ) {
            SaveData.instance.SaveDialogOkIdList(incentiveFlagAttribute.id, true);
        }

        int incentiveParamTmp = SaveData.instance.data.incentiveParam;
        int param = incentiveFlagAttribute.id - 1;
        int div = 1;
        // Sets this entry's digit flag once. Trace: id 2 gives div 10, and incentiveParam 100
        // becomes 110; if the digit is already 1 nothing is added.
        if ( param >= 0 ) {
            for ( int j = 0; j < param; j++ ) {
                div *= 10;
            }
            if ( incentiveParamTmp >= div ) {
                incentiveParamTmp /= div;
                if ( incentiveParamTmp % 10 == 0 ) {
                    SaveData.instance.data.incentiveParam += div;
                }
            }
            else {
                SaveData.instance.data.incentiveParam += div;
            }
        }

        // Reward types: 1 gives continue points, 2 hammers, 3 chance points and 21 diamonds. Any
        // other type grants nothing.
        switch ( incentiveFlagAttribute.incentiveType ) {
            case 1:
                SaveData.instance.data.continuePoint += incentiveFlagAttribute.incentiveVolume;
                break;
            case 2:
                SaveData.instance.data.hammerPoint += incentiveFlagAttribute.incentiveVolume;
                break;
            case 3:
                SaveData.instance.data.chancePoint += incentiveFlagAttribute.incentiveVolume;
                break;
            case 21:
                SaveData.instance.data.diamondPoint += incentiveFlagAttribute.incentiveVolume;
                break;
        }

        // The entry's URL opens after the reward has been granted.
        Application.OpenURL(incentiveFlagAttribute.url);

        SetNewsLater(incentiveFlagAttribute.dispType);
    }

    void InformationDialogNeutral() {

    }

    void InformationDialogNegative() {
        // One-time entries are recorded as declined, so the skip check hides them for good.
        IncentiveFlag.Attribute incentiveFlagAttribute = incentiveFlag.incentive_list[attributeIndex];

        if ( incentiveFlagAttribute.isOneTimeOnly == -1 ) {
            SaveData.instance.SaveDialogNoIdList(incentiveFlagAttribute.id);
        }

        SetNewsLater(incentiveFlagAttribute.dispType);
    }
    #endregion

    #region プッシュ通知
    void SetNotification() {
        bool isJapanese = instance.GetLanguageIsJapanese(false);
        string title = isJapanese ? "キャットライフ" : "CatLife";
        // The stamina notification is scheduled only when notificationFlag is false and points are
        // below the cap.
        if ( !SaveData.instance.data.notificationFlag && SaveData.instance.data.chancePoint < 5 + SaveData.instance.data.addChance ) {
            // Seconds until the cap is reached: the remaining whole intervals plus the current
            // timer. Trace: cap 5, 2 points, timer 300 gives (5-2-1)*1200+300 = 2700.
            float restTime = (5 + SaveData.instance.data.addChance - SaveData.instance.data.chancePoint - 1) * 1200;
            restTime += SaveData.instance.data.addChanceTimer;

            JALNEDOR.LocalNotification.SetNotificationAndroid((int)Global.NotificationType.Stamina, title, (isJapanese ? "体力が全回復したよ♪今すぐにゃんこと遊ぼう！" : "Life was all recovered."), string.Empty, string.Empty, (int)restTime, true);
        }
        // Both reminders depend on pushNotificationFlag; each uses its own type and delay.
        if ( SaveData.instance.data.pushNotificationFlag ) {
            JALNEDOR.LocalNotification.SetNotificationAndroid((int)Global.NotificationType.RestA, title, (isJapanese ? "にゃんこが寂しがってるよ。" : "Cat is lonely."), string.Empty, string.Empty, PlayNowTime, true);
        }
        if ( SaveData.instance.data.pushNotificationFlag ) {
            JALNEDOR.LocalNotification.SetNotificationAndroid((int)Global.NotificationType.RestB, title, (isJapanese ? "にゃんこがとっても寂しがってるよ。" : "Cat is extremely alone."), string.Empty, string.Empty, MorePlayNowTime, true);
        }
        if ( SaveData.instance.data.babyNotificationFlag ) {
            // The kitten notification is scheduled only while a coupling still has time left.
            float restTime = SaveData.instance.CalcCouplingRestTime();
            if ( restTime > 0 ) {
                JALNEDOR.LocalNotification.SetNotificationAndroid((int)Global.NotificationType.Delivery, title, (isJapanese ? "かわいい子猫が生まれたよ！今すぐなでてみよう！" : "Kitten was born!"), string.Empty, string.Empty, (int)restTime, true);
            }
        }
    }

    void InitNotification() {
        // Clears every pending local notification, so none fires while the app is in use.
        LocalNotification.CancelAllLocalNotifications();
    }
    #endregion

    #region ツイッター
    void OpenTwitter() {

    }
    #endregion

    #region PlayerPrefsの情報セット
    void InitPlayerPrefs() {
        // Sets default languages once, from Global.country: "JP" gets Japanese and everything else
        // English. Existing choices are never overwritten.
        if ( !PlayerPrefs.HasKey(settingLanguageKey) ) {
            if ( Global.country == "JP" ) {
                PlayerPrefs.SetInt(settingLanguageKey, languageJapanese);
            }
            else {
                PlayerPrefs.SetInt(settingLanguageKey, languageEnglish);
            }
        }
        if ( !PlayerPrefs.HasKey(settingButtonLanguageKey) ) {
            if ( Global.country == "JP" ) {
                PlayerPrefs.SetInt(settingButtonLanguageKey, languageJapanese);
            }
            else {
                PlayerPrefs.SetInt(settingButtonLanguageKey, languageEnglish);
            }
        }
    }
    #endregion

    #region 9.4対応の本の表示
    public void AllSpriteTranslationInit() {
        // Text sprites and button sprites follow separate settings and are switched independently.
        InitPlayerPrefs();
        if ( PlayerPrefs.GetInt(settingLanguageKey) == languageJapanese ) {
            AllSpriteTranslationJapanese(false);
        }
        else {
            AllSpriteTranslationEnglish(false);
        }
        if ( PlayerPrefs.GetInt(settingButtonLanguageKey) == languageJapanese ) {
            AllSpriteTranslationJapanese(true);
        }
        else {
            AllSpriteTranslationEnglish(true);
        }
    }

    public void AllSpriteTranslationJapanese(bool buttonFlag) {
        InitPlayerPrefs();
        CheckAndChangeSpriteTable(languageJapanese, buttonFlag);
    }

    public void AllSpriteTranslationEnglish(bool buttonFlag) {
        InitPlayerPrefs();
        CheckAndChangeSpriteTable(languageEnglish, buttonFlag);
    }

    void CheckAndChangeSpriteTable(int language, bool buttonFlag) {
        // Resources.FindObjectsOfTypeAll also returns inactive objects, so hidden UI switches
        // language too.
        UISprite[] spriteList = Resources.FindObjectsOfTypeAll(typeof(UISprite)) as UISprite[];
        if ( spriteList == null || spriteList.Length <= 0 ) {
            return;
        }
        if ( buttonFlag ) {
            ChangeSprite(spriteList, spriteButtonTable, language);
        }
        else {
            ChangeSprite(spriteList, spriteTable, language);
        }
    }

    void ChangeSprite(UISprite[] spriteList, string[,] table, int language) {
        if ( spriteList == null || spriteList.Length <= 0 ) {
            return;
        }
        // Swaps from the other language's row. A sprite whose name appears in neither row is left
        // alone, and the first matching column wins.
        int oldLanguage;
        if ( language == languageEnglish ) {
            oldLanguage = languageJapanese;
        }
        else {
            oldLanguage = languageEnglish;
        }
        for ( int i = 0; i < spriteList.Length; i++ ) {
            if ( spriteList[i] == null ) {
                continue;
            }
            for ( int j = 0; j < table.GetLength(1); j++ ) {
                if ( spriteList[i].spriteName == table[oldLanguage, j] ) {
                    spriteList[i].spriteName = table[language, j];
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Two rows of 13 names each. Column j in the Japanese row pairs with column j in the English
    /// row.
    /// </summary>
    string[,] spriteTable = new string[2, 13] {
            {   "logo_30_jp",
                "tx_cat_food_jp",
                "tx_event_jp",
                "tx_ready_jp",
                "tx_setting_jp",
                "tx_shop_jp",
                "tx_unlock_jp",
                "tx_level_up_jp",
                "tx_publish_jp",
                "tx_take_over_jp",
                "tx_achieve_jp",
                "tx_goods_shop_jp",
                "tx_menu_jp"
            },
            {   "logo_30",
                "tx_cat_food",
                "tx_event",
                "tx_ready",
                "tx_setting",
                "tx_shop",
                "tx_unlock",
                "tx_level_up",
                "tx_publish",
                "tx_take_over",
                "tx_achieve",
                "tx_goods_shop",
                "tx_menu"
            }
    };

    /// <summary>
    /// The same layout as spriteTable with 33 button sprite names per row.
    /// </summary>
    string[,] spriteButtonTable = new string[2, 33] {
             {   "achieve_jp",
                 "event_jp",
                 "event_explanation_jp",
                 "event_present_jp",
                 "event_ranking_jp",
                 "go_home_jp",
                 "go_out_jp",
                 "logo_1_jp",
                 "logo_2_jp",
                 "logo_3_jp",
                 "logo_4_jp",
                 "logo_13_jp",
                 "logo_14_jp",
                 "logo_15_jp",
                 "logo_20_jp",
                 "logo_24_jp",
                 "logo_28_jp",
                 "logo_29_jp",
                 "logo_32_jp",
                 "logo_33_jp",
                 "logo_34_jp",
                 "logo_36_jp",
                 "logo_37_jp",
                 "menu_jp",
                 "shop_jp",
                 "achieve_jp",
                 "bt_t_start_jp",
                 "goods_shop_jp",
                 "difficult_jp",
                 "normal_jp",
                 "event_w_jp",
                 "tx_battle_jp",
                 "gacha_jp"
             },
             {   "achieve",
                 "event",
                 "event_explanation",
                 "event_present",
                 "event_ranking",
                 "go_home",
                 "go_out",
                 "logo_1",
                 "logo_2",
                 "logo_3",
                 "logo_4",
                 "logo_13",
                 "logo_14",
                 "logo_15",
                 "logo_20",
                 "logo_24",
                 "logo_28",
                 "logo_29",
                 "logo_32",
                 "logo_33",
                 "logo_34",
                 "logo_36",
                 "logo_37",
                 "menu",
                 "shop",
                 "achieve",
                 "bt_t_start",
                 "goods_shop",
                 "difficult",
                 "normal",
                 "event_w",
                 "tx_battle",
                 "gacha"
             }
    };

    public bool GetLanguageIsJapanese(bool buttonCheckFlag = false) {
        // A missing key reads as 0, which is Japanese.
        if ( buttonCheckFlag ) {
            return PlayerPrefs.GetInt(settingButtonLanguageKey) == languageJapanese ? true : false;
        }
        else {
            return PlayerPrefs.GetInt(settingLanguageKey) == languageJapanese ? true : false;
        }
    }

    public string GetFacebookButtonLabel() {
        return GetLanguageIsJapanese(true) ? "友達招待" : "Invitation";
    }

    public string GetTweetButtonLabel() {
        return GetLanguageIsJapanese(true) ? "つぶやく" : "Tweet";
    }

    public static bool Japanese(bool buttonCheckFlag = false) {
        // Static copy of GetLanguageIsJapanese for code that has no instance.
        if ( buttonCheckFlag ) {
            return PlayerPrefs.GetInt(settingButtonLanguageKey) == languageJapanese ? true : false;
        }
        else {
            return PlayerPrefs.GetInt(settingLanguageKey) == languageJapanese ? true : false;
        }
    }
    #endregion

    private void InitStagePlayLockTimer() {

    }

    private void UpdateStagePlayLockTimer() {

    }


    #region ユーティリティ
    public void Finish() {
        // Public alias for ApplicationQuit.
        ApplicationQuit();
    }
    #endregion

    #region TapJoyMessageWindow
    public void OpenTapJoyMessage(int tapPoints) {
        // Shows the reward window with a localised title and the amount as "x" followed by the
        // number.
        tapJoyMessageObject.SetActive(true);
        tapJoyMessageWindowTitle.text = GetLanguageIsJapanese(false) ? "ネコ缶をゲットしました！" : "You got Cat food!";
        tapJoyMessageWindow.text = "x" + tapPoints;
        tapJoyMessageWindow.openFlag = true;
    }

    public void FinishTapJoyMessage() {
        tapJoyMessageObject.SetActive(false);
    }
    #endregion

    #region 流入経路の広告
    void InitReferrerAd() {
        // A known referrer type (anything but -1) is checked right away. Otherwise the check waits
        // for SaveEvent. The handler is removed before being added so it is never subscribed
        // twice.
        int referrerType = Cross.Android.InstallReferrer.LoadType();
        if ( referrerType != -1 ) {
            // 読み込む
            LoadAdReffereType(referrerType);
        }
        else {
            // 広告タイプ読み込み
            Cross.Android.InstallReferrer.SaveEvent -= LoadAdReffereType;
            Cross.Android.InstallReferrer.SaveEvent += LoadAdReffereType;
        }
    }

    // 広告取得
    void LoadAdReffereType(int referrerType) {
        // The referrerType argument is not sent. The comparison happens later, against the stored
        // InstallReferrer.ReferrerType.
        JsonOperation ope = JsonManager.Create(URL.LoadAdReferrerType, LoadAdReffereTypeSuccess, LoadAdReffereTypeFailure, null, new string[] { "device_id", Global.deviceId });
        ope.Start();
    }

    void LoadAdReffereTypeSuccess(JsonOperation jo) {
        AdReferrerType json = jo.GetJson<AdReferrerType>();

        // Unsubscribes and resets the stored type, so the check runs at most once per saved
        // referrer.
        Cross.Android.InstallReferrer.SaveEvent -= LoadAdReffereType;
        Cross.Android.InstallReferrer.ResetType();

        if ( json == null || json.referrerTypeList == null || json.referrerTypeList.Length <= 0 ) {
            // 広告なし
            return;
        }

        for ( int i = 0, il = json.referrerTypeList.Length; i < il; i++ ) {
            if ( Cross.Android.InstallReferrer.ReferrerType == json.referrerTypeList[i].referrerType ) {
                // 広告表示
                adReferrerFlag = true;
                referrerInterstitial.gameObject.SetActive(true);
                // The back-button ad flag is set only when the interstitial reports success. A
                // failure clears both flags.
                referrerInterstitial.Play((r) => {
                    if ( r ) {
                        backbuttonAdFlag = true;
                    }
                    ReferrerInterstitialResult(r);
                });
                break;
            }
        }

    }

    public void ReferrerInterstitialResult(bool result) {
        if ( !result ) {
            adReferrerFlag = false;
            backbuttonAdFlag = false;
        }
    }

    void LoadAdReffereTypeFailure(JsonOperation jo) {

    }
    #endregion

    public bool DisplayFillter {
        // Showing the overlay starts the DisplayFillterTime countdown; hiding it cancels the
        // countdown. It does nothing without an overlay object.
        set {
            if ( displayFillter == null ) {
                return;
            }

            displayFillter.SetActive(value);
            if ( value ) {
                displayFillterTimer = DisplayFillterTime;
            }
            else {
                displayFillterTimer = 0;
            }
        }
    }

    void UpdateDisplayFillter() {
        // Hides the overlay through the setter once the countdown reaches zero.
        if ( displayFillterTimer > 0 ) {
            displayFillterTimer -= Time.deltaTime;
            if ( displayFillterTimer <= 0 ) {
                DisplayFillter = false;
            }
        }
    }

    void InitSpecialAd() {
        // Preloads the special ad. UpdateSpecialAd calls this again after every show.
        if ( specialAd != null ) {
            specialAd.Load();
        }
    }

    public void PlaySpecialAd(Cross.AdSetting adSetting) {
        // Players with fewer than AdDispStage - 1 cleared stages never get the ad.
        if ( SaveData.instance.data.stageStars.Count < DiamondShop.AdDispStage - 1 ) {
            return;
        }

        specialAdPlay = true;
        specialAd.adSetting = adSetting;

        // Purchasers get the purchase variant of the screen-switch interstitial. Non-purchasers
        // who pass AdUserCheck get RewardInterstitial in place of the requested setting.
        if ( SaveData.instance.data.isPurchase != 0 ) {
            if ( adSetting == Cross.AdSetting.ScreenSwitchingInterstitical ) {
                specialAd.adSetting = Cross.AdSetting.PurchaseScreenSwitchingInterstitical;
            }
        }
        else {
            if ( DiamondShop.AdUserCheck ) {
                specialAd.adSetting = Cross.AdSetting.RewardInterstitial;
            }
        }
    }

    // 0:景品交換所のぷるぷる4
    // 1:ガチャのおまけ4
    public void PlaySpecialAd(int index) {
        // index 0 and 1 select the settings right after RewardInterstitial in the AdSetting enum.
        PlaySpecialAd((Cross.AdSetting)((int)Cross.AdSetting.RewardInterstitial + index));
    }

    void UpdateSpecialAd() {
        // Waits until the ad manager is loaded and a show was requested. The flag is cleared
        // before Show, so each request shows at most once.
        if ( !Cross.Android.Ad.AdManager.IsLoaded || specialAd == null || !specialAdPlay ) {
            return;
        }

        specialAdPlay = false;
        specialAd.Show((r) => {
            InitSpecialAd();
        });
    }

    //アタッチされているパーツの情報をサーバー保存用にセット
    public void UpdateUserOuchiInfo() {
        // Runs only while updateUserOuchiInfo is set and clears it first, so each request uploads
        // once.
        if ( !updateUserOuchiInfo ) {
            return;
        }
        updateUserOuchiInfo = false;

        List<string> paramsList = new List<string>();
        paramsList.Add("device_id");
        paramsList.Add(Global.deviceId);

        string param = string.Empty;
        // The cats field always has 15 slots of itemId_state04. Unused slots are padded with
        // -1_-1, and more than 15 caged cats adds no padding.
        int max = 15;

        SaveData.instance.LoadUserCat();
        for ( int i = 0, il = SaveData.instance.tbl_user_catList.Count; i < il; i++ ) {
            if ( SaveData.instance.tbl_user_catList[i] == null ) {
                continue;
            }
            if ( SaveData.instance.tbl_user_catList[i].use_flag == (int)ORMAccess.UseFlagType.Cage1 ) {
                if ( !string.IsNullOrEmpty(param) ) {
                    param += "_";
                }
                param += SaveData.instance.tbl_user_catList[i].item_id + "_";
                param += SaveData.instance.tbl_user_catList[i].state04;
                max--;
            }
        }
        for ( int i = 0; i < max; i++ ) {
            if ( !string.IsNullOrEmpty(param) ) {
                param += "_";
            }
            param += "-1_-1";
        }

        paramsList.Add("cats");
        paramsList.Add(param);

        paramsList.Add("bowl");
        paramsList.Add(SetUseFurnitureData(ORMAccess.CategoryType.Bowl, true));
        paramsList.Add("curtain");
        paramsList.Add(SetUseFurnitureData(ORMAccess.CategoryType.Curtain, false));
        paramsList.Add("dangle");
        paramsList.Add(SetUseFurnitureData(ORMAccess.CategoryType.Dangle, true));
        paramsList.Add("floor");
        paramsList.Add(SetUseFurnitureData(ORMAccess.CategoryType.Floor, false));
        paramsList.Add("food");
        paramsList.Add(SetUseFurnitureData(ORMAccess.CategoryType.Food, false));
        paramsList.Add("house");
        paramsList.Add(SetUseFurnitureData(ORMAccess.CategoryType.Bed, true));
        paramsList.Add("mat");
        paramsList.Add(SetUseFurnitureData(ORMAccess.CategoryType.Mat, true));
        paramsList.Add("toy");
        paramsList.Add(SetUseFurnitureData(ORMAccess.CategoryType.Toy, false));
        paramsList.Add("trimmer");
        paramsList.Add(SetUseFurnitureData(ORMAccess.CategoryType.Board, true));
        paramsList.Add("wall");
        paramsList.Add(SetUseFurnitureData(ORMAccess.CategoryType.Wall, false));
        paramsList.Add("window");
        paramsList.Add(SetUseFurnitureData(ORMAccess.CategoryType.Window, false));

        JsonOperation ope = JsonManager.Create(URL.UpdateUserOuchiInfo, null, null, null, paramsList.ToArray());
        ope.Start();
    }

    string SetUseFurnitureData(ORMAccess.CategoryType category, bool posSave) {
        // Takes the first caged record only. With posSave the result is id_x_y, where a cancel
        // type of None sends -9999 for both coordinates. No record gives "-1", plus "_-9999_-9999"
        // with posSave.
        string param = string.Empty;
        bool check = false;
        List<Tbl_User_Item> dataList = SaveData.instance.oRMAccess.GetDataItemList(category, ORMAccess.UseFlagType.Cage1);

        for ( int i = 0, il = dataList.Count; i < il; i++ ) {
            if ( dataList[i] == null ) {
                continue;
            }
            param += dataList[i].item_id;
            if ( posSave ) {
                if ( dataList[i].state05 == (int)Item.CancelType.None ) {
                    param += "_-9999";
                    param += "_-9999";
                }
                else {
                    param += "_" + dataList[i].state01;
                    param += "_" + dataList[i].state02;
                }
            }
            check = true;
            break;
        }
        if ( !check ) {
            param += "-1";
            if ( posSave ) {
                param += "_-9999_-9999";
            }
        }
        return param;
    }

    void UpdateUnityAdsManager() {
        // Keeps the video object enabled while video ads are active or roulette bonuses remain.
        // SetVideoRiward does nothing once the object is active.
        if ( !DiamondShop.UnityAdsActive && RouletteManager.RouletteBonusCount <= 0 ) {
            return;
        }

        SetVideoRiward();
    }

    // ビデオの報酬を発生させる
    public void SetVideoRiward() {
        // Activates the video object once and marks the IronSource video as in use.
        if ( _video != null && !_video.activeSelf ) {
            _video.SetActive(true);
            IronSourceManager.Instance.useVideo = true;
        }
    }

    public void SetVideoRiwardEndAction(Action action) {
        // Registers the same completion action with both video providers, so whichever one plays
        // runs it.
        admobVideoMediationManager.SetAction(action);
        IronSourceManager.Instance.rewardAction = action;
    }

    public void ShowVideoRiward() {
        // Random.Range(0, 100) returns 0..99, so a percentage of 30 picks IronSource in 30 of 100
        // draws when it has a video. Otherwise the AdMob mediation plays.
        int max = 100;

        if ( ( DiamondShop.IronSouceVideoParcent > UnityEngine.Random.Range(0, max) ) && IronSourceManager.Instance.HasVideo ) {
            IronSourceManager.Instance.ShowRewardedVideo();
        }
        else {
            admobVideoMediationManager.Show();
        }
    }

    //動画報酬の確認
    void MovieRewardCallback(ArrayList vars) {
    }

    public void SetBannerAdCheck() {
        // Each forwards to its component and does nothing when that component is not assigned.
        if ( bannerAdCheck == null ) {
            return;
        }
        bannerAdCheck.Set();
    }

    public void SetIOSBanner(bool active) {
        if ( admobIOS == null ) {
            return;
        }
        admobIOS.SetBannerActive(active);
    }

    #region IAP

    /// <summary>
    /// The product list from the last successful store initialisation. Purchase searches it for
    /// product ids.
    /// </summary>
    JALNEDOR.Purchase.ProductJson productJson;

    public void InitPurchase(Action action) {
        // Stores the callback that OnInitializeSeccess runs once, then starts store initialisation
        // for this device.
        purchaseAction = null;
        purchaseAction = action;
        PurchaseManager.Initialize(instance, Global.deviceId);
    }

    public Action purchaseAction;
    public Action buySuccessAction;

    public void SetBuySuccessAction(Action action) {
        // Replaces any earlier callback. OnPurchaseSeccess runs it once and clears it.
        buySuccessAction = null;
        buySuccessAction = action;
    }

    #region 課金成功時の処理
    public void OnPurchaseSeccess(PurchaseJson purchaseJson) {
        // Diamond products are credited by BuyCheckDiamond with their JPY value. Other known
        // products get their own reward and a fixed value: 240 for the starter pack and 99 for the
        // rest.
        double value = 0;
        string item_id = "diamond";
        if ( !BuyCheckDiamond(purchaseJson.productId, ref value) ) {
            if ( purchaseJson.productId == BillingProductId.lifepoint.ToString() ) {
                BuySuccessLifePoint();
                value = 99;
            }
            else if ( purchaseJson.productId == BillingProductId.stageunlock.ToString() ) {
                BuySuccessStageUnlock();
                value = 99;
            }
            else if ( purchaseJson.productId == BillingProductId.continueticket.ToString() ) {
                BuySccessContinueTicket();
                value = 99;
            }
            else if ( purchaseJson.productId == BillingProductId.eventcontinueticket.ToString() ) {
                BuySccessEventContinueTicket();
                value = 99;
            }
            else if ( purchaseJson.productId == BillingProductId.starterpack.ToString() ) {
                BuySuccessItemPack();
                value = 240;
            }
            else if ( purchaseJson.productId == BillingProductId.cat22.ToString() ) {
                BuySuccessCat(22);
                value = 99;
            }
            item_id = purchaseJson.productId;
        }

        // The analytics and attribution calls are wrapped so an exception in any of them still
        // lets the success callback run.
        try {
            GoogleAnalyticsV3.instance.LogTransaction(purchaseJson.productId, purchaseJson.productId, value, 0, 0, "JPY");
            AppsFlyerCustom.Purchase((int)value);
            IgaworksUnityAOS.IgaworksUnityPluginAOS.Adbrix.purchase(purchaseJson.transactionId, purchaseJson.productId, purchaseJson.productId, value, (int)Global.CommerceType.Product, IgaworksUnityAOS.IgaworksUnityPluginAOS.Adbrix.Currency.JP_JPY, item_id);
            eeafSetting.CPA((int)Global.EeafCpaType.InAppPurchase, ((int)value).ToString());
        }
        catch {
        }

        // One-shot: cleared after running, so a later purchase cannot trigger it again.
        if ( buySuccessAction != null ) {
            buySuccessAction();
            buySuccessAction = null;
        }
    }

    /// <summary>
    /// gold課金の確認
    /// </summary>
    /// <param name="productId">商品のプロダクトID</param>
    /// <param name="value">購入金額の取得</param>
    /// <returns>false == 物が違った場合の処理 true == 物が一緒だった場合の処理</returns>
    bool BuyCheckDiamond(string productId, ref double value) {
        // Returns false for product ids unknown to DiamondShop. Otherwise it adds diamonds, counts
        // the purchase and saves.
        DiamondShop.DiamondInfo info = DiamondShop.GetDiamondInfo(productId);
        if ( info == null ) {
            return false;
        }
        SaveData.instance.data.diamondPoint += info.num;
        SaveData.instance.data.isPurchase++;
        SaveData.instance.Save();

        value = info.valueJP;
        return true;
    }

    void BuySuccessLifePoint() {
        // Each handler grants its product and saves through SaveData.
        SaveData.instance.data.chancePoint += 5;
        SaveData.instance.Save();
    }

    void BuySuccessStageUnlock() {
        SaveData.instance.AddPlayLockStage(SaveData.PlayUnlockType.Ticket);
    }

    void BuySccessContinueTicket() {
        SaveData.instance.data.continuePoint++;
        SaveData.instance.Save();
    }

    void BuySccessEventContinueTicket() {
        SaveData.instance.data.eventContinueTicket++;
        SaveData.instance.Save();
    }

    void BuySuccessItemPack() {
        // Grants ItemPackNum of each of the four boosters and 15 diamonds, and ends the starter
        // countdown. itemPack 1 becomes 2.
        int value = DiamondShop.ItemPackNum;
        SaveData.instance.data.StarterTimer = 0;
        DiamondShop.ItemPackFlag = false;
        SaveData.instance.data.crossPoint += value;
        SaveData.instance.data.bombPoint += value;
        SaveData.instance.data.rainbowPoint += value;
        SaveData.instance.data.hammerPoint += value;
        SaveData.instance.data.diamondPoint += 15;
        if ( SaveData.instance.data.itemPack == 1 ) {
            SaveData.instance.data.itemPack = 2;
        }
        SaveData.instance.Save();
    }

    void BuySuccessCat(int catNo) {
        BuyDiamondWindow.GetItem(BuyDiamondWindow.Category.Cat, catNo, 1, (int)Item.CancelType.None, true);
    }

    public void OnInitializeSeccess(JALNEDOR.Purchase.ProductJson json) {
        // Keeps the product list, then runs the pending action once, such as a purchase deferred
        // by Purchase.
        productJson = json;
        if ( purchaseAction != null ) {
            purchaseAction();
            purchaseAction = null;
        }
    }

    /// <summary>
    /// Remembers the product id requested before the store was ready.
    /// </summary>
    string productIdWork = string.Empty;

    public void Purchase() {
        // Retry entry used as the callback after initialisation. It passes init false so a store
        // that is still empty does not start another initialisation.
        Purchase(productIdWork, false);
    }

    public void Purchase(string productId, bool init = true, Action buySuccessAction = null) {
        int productIndex = -1;
        // Without a product list, the id is stored and the store re-initialised with the retry
        // callback.
        if ( productJson == null || productJson.productList == null || productJson.productList.Length <= 0 ) {
            if ( init ) {
                productIdWork = productId;
                InitPurchase(Purchase);
            }
            return;
        }
        for ( int i = 0, il = productJson.productList.Length; i < il; i++ ) {
            if ( productJson.productList[i] == null ) {
                continue;
            }

            if ( productJson.productList[i].productId == productId ) {
                // PurchaseManager expects a 1-based position. An unknown id leaves the index at
                // -1, and no purchase starts.
                productIndex = i + 1;
                break;
            }
        }

        if ( productIndex > 0 ) {
            SetBuySuccessAction(buySuccessAction);
            PurchaseManager.Purchase(productIndex);
        }
    }

    public void OnInitializeFailed(string error) {

    }

    public void OnPurchaseFailed(string error) {

    }
    #endregion

    public void OnRegisterPurchaseDeferred(UnityEngine.Purchasing.Product product) {
    }

    public void OnRestoreTransactionsSuccess(bool result) {

    }

    public void OnRestoreTransactionsFailed(string error) {

    }
    #endregion

    void InitRouletTimer() {
        // Restores the timer saved on pause. When bonuses remain, the offline seconds are
        // subtracted and the result clamped at 0.
        RouletteManager.RouletteTimer = PlayerPrefs.GetFloat("RouletteTimerKey", 0);
        if ( RouletteManager.RouletteBonusCount > 0 ) {
            float minus = (DateTime.Now.Ticks - SaveData.instance.data.logoutTime) / TimeSpan.TicksPerSecond;
            RouletteManager.RouletteTimer -= minus;
            if ( RouletteManager.RouletteTimer <= 0 ) {
                RouletteManager.RouletteTimer = 0.0f;
            }
        }
    }

    void UpdateRouletTimer() {
        // Counts down only while roulette bonuses remain and stops at 0.
        if ( RouletteManager.RouletteBonusCount > 0 ) {
            RouletteManager.RouletteTimer -= Time.deltaTime;
            if ( RouletteManager.RouletteTimer <= 0 ) {
                RouletteManager.RouletteTimer = 0.0f;
            }
        }
    }
}
