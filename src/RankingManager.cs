/*
 * Shows an online ranking screen made of NGUI rows, fetching lists through JsonManager and caching
 * them in static fields for ten minutes. Start uploads the player's star score once per mode, then
 * a tab choice or the badge and stroke entry points go through LoadRanking. LoadRanking blocks
 * further loads with touchFlag, picks a cache slot from badgeFlag, strokeFlag, starRankingFlag and
 * WorldManager.worldMode, and either reuses the cached list or requests it. LoadWebDataSuccess
 * stores the parsed list in that same slot, and SetRankingData fills the self-rank labels and
 * clones up to twenty rows. While the window panel is open, Update calls Switch each frame, which
 * recycles those rows as the panel scrolls so a longer list can be paged through them.
 */
using System;
using ObveZa.MonoBehaviour.WWW.Json;
using UnityEngine;
using System.Collections.Generic;

public class RankingManager : MonoBehaviour
{
    /// <summary>
    /// Scratch vector that CreateIndexList reuses to place each cloned row.
    /// </summary>
    Vector3 vecTemp = new Vector3();

    //ステージセレクトからきたかどうか
    public static bool stageSelectToRankingFlag = false;

    /// <summary>
    /// Update mirrors the message window panel's visibility onto this object and reports its
    /// activeSelf to AndroidBackButtonCustom.
    /// </summary>
    public GameObject offsetObject;

    /// <summary>
    /// Its openFlag is set true once data or the error is shown and false on Escape; while its
    /// GameObject is inactive, Update hides offsetObject and skips scrolling.
    /// </summary>
    public MessageWindow messageWindowPanel;

    //バックボタン
    public GameObject backButton;

    //タッチフラグ
    [SerializeField]
    bool touchFlag = false;

    //取得インデックス数最大
    const int indexMax = 20;

    //生成インデックス数（20以下）
    int indexNum;

    //インデックス列間距離
    const float indexHeight = -90f;

    //インデックス原本
    public RankingIndex indexOriginal;

    //インデックスそのほか格納オブジェクト
    public GameObject indexListObject;

    //ランキングテーブル中のインデックスリスト
    readonly List<RankingIndex> indexList = new List<RankingIndex>();

    //間隔距離
    Vector3 offset = new Vector3(0, indexHeight, 0);

    //ランキング
    private static RankList normalRankList;
    /// <summary>
    /// The list caches are static, so a fetched list is reused by later instances of the screen
    /// until SetRankListNull clears them; GetRankList and SetRankList pick the same slot from the
    /// same flags.
    /// </summary>
    private static RankList eventRankList;
    public static RankList badgeRankList;
    public static RankList difficultRankList;
    private static RankList worldRankList;
    /// <summary>
    /// The list last stored or looked up; LoadWebDataSuccess checks it for null to detect a failed
    /// parse, and CreateIndexList and Switch refresh it from GetRankList.
    /// </summary>
    private RankList tempRankList;
    /// <summary>
    /// Time of the last successful fetch, shared by every cache slot; LoadRanking compares it with
    /// reloadTime.
    /// </summary>
    private static DateTime successTime;
    /// <summary>
    /// 600 seconds, matching the ten minutes that SetRankingData prints from its own separate
    /// literal.
    /// </summary>
    const int reloadTime = 10 * 60;     //再読み込みタイム。秒。
    public UILabel reloadLabel;
    //にふだ
    public bool badgeFlag;
    //ワードランキング
    public bool starRankingFlag = true;

    //フィールド列更新
    Vector3 oldPnaelPosition = new Vector3();

    //パネル
    [SerializeField]
    UIPanel panel;

    //上部リミット
    [SerializeField]
    GameObject limitTop;

    //下部リミット
    [SerializeField]
    GameObject limitBottom;

    //番号　（議事配列番号）
    int topIndex = 0;

    //パネル入手
    Vector2 clipOffset;

    //期間フィルター
    public GameObject localFilter;      // EVENT ランキング 国内ランキング
    public GameObject worldFilter;      // 通常 ランキング　国内ランキング
    public GameObject starFilter;       // 国内ランキング
    public GameObject yesterdayFilter;  // 昨日
    public GameObject todayFilter;      // 今日
    public GameObject allFillter;       // 総合

    // 期間
    enum Period
    {
        /// <summary>
        /// Implicit values All 0, Today 1, Yesterday 2; LoadWebData sends this integer as "period".
        /// </summary>
        All,
        Today,
        Yesterday,
    }
    Period period;

    /// <summary>
    /// Active only on the national tab; SwitchTab toggles it together with the star and world
    /// filters.
    /// </summary>
    public GameObject periodGameobject;

    bool localFlag = false;

    //自分のランク
    int selfRank = -1;
    public GameObject selfRankGameObject;
    public UILabel selfRankLabel;
    public UILabel selfScoreLabel;

    //メッセージウィンドウ関連
    readonly string rankingColor = "[2222FF]";
    /// <summary>
    /// While it is active, SetStrokeRanking ignores requests.
    /// </summary>
    public GameObject messageWindow;
    public UILabel messageText;
    /// <summary>
    /// OpenMessageWindow sets it to its fillterFlag argument (on while loading, off for the error);
    /// CloseMessageWindow turns it back on.
    /// </summary>
    public GameObject touchFillter;

    #region にふだ→なで・えさ
    [SerializeField]
    private GameObject strokeRankingButton;
    [SerializeField]
    private UILabel strokeTypeLabel;
    [SerializeField]
    private UILabel nextLabel;
    [SerializeField]
    private UILabel prevLabel;

    /// <summary>
    /// LoadRanking sets it together with badgeFlag from its arguments; the callers here pass at
    /// most one of the two as true.
    /// </summary>
    public bool strokeFlag;
    /// <summary>
    /// Static flags set once SetScoreNewVersion has sent Normal or Difficult scores, so
    /// InitSetScoreNewVersion skips a mode already sent while the process runs.
    /// </summary>
    private static bool NormalStarSave = false;
    private static bool DifficultStarSave = false;
    /// <summary>
    /// Max is a count sentinel: it sizes strokeRankList and marks the wrap point in
    /// ChangeStrokeType.
    /// </summary>
    public enum StrokeType
    {
        Stroke,
        Eat,
        Max,
    }

    /// <summary> なでなでorえさやり渡すようのenum </summary>
    private static StrokeType strokeType = StrokeType.Stroke;


    /// <summary>
    /// Indexed by StrokeType; two entries to match StrokeType.Max.
    /// </summary>
    private string[] strokeTextJp = new string[2] { "なで", "えさ" };
    private string[] strokeTextEn = new string[2] { "Stroke", "Food" };

    /// <summary>
    /// The value goes to the server as date_type: Today 0, Yesterday 1, OneWeek 2; Max sizes arrays
    /// and marks wrap-around.
    /// </summary>
    public enum DateType
    {
        Today,
        Yesterday,
        OneWeek,
        Max,
    }

    /// <summary> 期間渡すようのenum </summary>
    private static DateType dateType = DateType.Today;

    /// <summary>
    /// Indexed by DateType; three entries to match DateType.Max.
    /// </summary>
    private string[] dateTextJp = new string[3] { "今日", "昨日", "過去7日" };
    private string[] dateTextEn = new string[3] { "Today", "Yesterday", "Week" };

    /// <summary>
    /// One cached list per date range and stroke type, 3 by 2; static, so entries outlive the
    /// screen.
    /// </summary>
    public static RankList[,] strokeRankList = new RankList[(int)DateType.Max, (int)StrokeType.Max];

    public static RankList StrokeRankList
    {
        get
        {
            // Max selects no slot, so the getter returns null and the setter drops the value.
            if (dateType == DateType.Max || strokeType == StrokeType.Max)
            {
                return null;
            }

            return strokeRankList[(int)dateType, (int)strokeType];
        }
        set
        {
            if (dateType == DateType.Max || strokeType == StrokeType.Max)
            {
                return;
            }

            strokeRankList[(int)dateType, (int)strokeType] = value;
        }
    }


    private void ChangeStrokeType()
    {
        // Cycles Stroke, Eat, then back to Stroke, and reloads.
        int num = (int)strokeType + 1;
        if (num == (int)StrokeType.Max)
        {
            num = (int)StrokeType.Stroke;
        }

        strokeType = (StrokeType)num;

        SetStrokeRanking();
    }

    private void SetRankingNext()
    {
        // Steps forward through the date ranges, with OneWeek wrapping to Today.
        int num = (int)dateType + 1;
        if (num == (int)DateType.Max)
        {
            num = (int)DateType.Today;
        }

        dateType = (DateType)num;

        SetStrokeRanking();
    }

    private void SetRankingPrev()
    {
        // Steps back, with Today wrapping to OneWeek.
        int num = (int)dateType - 1;
        if (num < 0)
        {
            num = (int)DateType.OneWeek;
        }

        dateType = (DateType)num;

        SetStrokeRanking();
    }

    void SetStrokeButton()
    {
        string[] strs = MainManager.Japanese(true) ?
            dateTextJp :
            dateTextEn;

        // Adding Max before subtracting keeps the index non-negative: with dateType Today (0),
        // prev is (0+3-1)%3 = 2, OneWeek, and next is 1, Yesterday.
        prevLabel.text = strs[((int)dateType + (int)DateType.Max - 1) % (int)DateType.Max];
        nextLabel.text = strs[((int)dateType + 1) % (int)DateType.Max];

        // With offset true this shows the other stroke type, the one ChangeStrokeType would switch
        // to.
        strokeTypeLabel.text = GetStrokeTypeText(true);
    }

    private string GetRankText()
    {
        // Stroke lists are labelled by their date range; all other lists use a fixed word.
        if (strokeFlag)
        {
            if (dateType == DateType.Max)
            {
                return string.Empty;
            }

            string[] strs = MainManager.Japanese(false) ?
                dateTextJp :
                dateTextEn;

            return strs[(int)dateType];
        }

        return MainManager.Japanese(false) ? "現在" : "Rank";
    }

    private void SetStrokePointName(ref string pointName1, ref string pointName2)
    {
        if (strokeFlag)
        {
            // Stroke points carry no star prefix and end with the current type's word, so 15 Eat
            // points read "15えさ" in Japanese.
            pointName1 = string.Empty;
            pointName2 = GetStrokeTypeText(false);
        }
    }

    private string GetStrokeTypeText(bool offset)
    {
        if (strokeType == StrokeType.Max)
        {
            return string.Empty;
        }

        string[] strs = MainManager.Japanese(true) ?
            strokeTextJp :
            strokeTextEn;

        // With offset true the index advances one and wraps: Stroke (0) gives 1, the Eat text, and
        // Eat (1) gives 2 % 2 = 0, the Stroke text.
        int num = ((int)strokeType + (offset ? 1 : 0)) % strs.Length;

        return strs[num];
    }
    #endregion

    void Awake()
    {

    }

    // Use this for initialization
    void Start()
    {
        // The rows container stays hidden until CreateIndexList has built rows.
        indexListObject.SetActive(false);
        // Captured before the first load so that InitPanel can restore the panel to this clip
        // offset on every reload.
        clipOffset = panel.clipOffset;
        CloseMessageWindow();

        // Starts the score upload for the current mode before the first ranking request.
        InitSetScoreNewVersion();

        StartTab();
    }

    private void SetRanking()
    {
        LoadRanking(false, false);
    }

    private void SetBadgeRanking()
    {
        LoadRanking(true, false);
    }

    private void SetStrokeRanking()
    {
        // A loading or error message is showing, so the reload is skipped; a type or date already
        // changed by the caller stays changed.
        if(messageWindow.activeInHierarchy)
        {
            return;
        }

        LoadRanking(false, true);
    }

    private void LoadRanking(bool badgeFlag, bool strokeFlag)
    {
        // A load is already under way; only SetRankingData or LoadWebDataFailure clears touchFlag.
        if (touchFlag)
        {
            return;
        }

        touchFlag = true;

        // Stored before GetRankList runs, because it and the request branch read these fields to
        // choose the list.
        this.badgeFlag = badgeFlag;
        this.strokeFlag = strokeFlag;
        if (strokeRankingButton != null)
        {
            // The stroke date and type buttons are visible only for the stroke ranking.
            strokeRankingButton.SetActive(strokeFlag);
        }

        //一定時間経過していたら、ランクをリセットして再度ロードを行う
        var list = GetRankList();
        if (list != null)
        {
            // A stale current list drops every cache, e.g. one fetched 601 seconds ago exceeds 600
            // and is reloaded; successTime is shared, so the age is that of the last fetch of any
            // list.
            if ((DateTime.Now - successTime).TotalSeconds > reloadTime)
            {
                SetRankListNull();
            }
        }

        // Scroll is reset before the list is shown so rows start from the top with topIndex 0.
        InitPanel();

        // The badge and stroke lists come from their own requests whichever of the star and
        // national tabs was last chosen.
        if (!starRankingFlag && !badgeFlag && !strokeFlag)
        {
            // National ranking, requested with the selected period.
            LoadWebData();

        }
        else
        {
            LoadWebDataStar();
        }
    }

    // このクラスはJsonFXでデシリアライズするのでIListから派生継承できない！
    [System.Serializable]
    public class RankList
    {
        /// <summary>
        /// One entry: point is shown with the prefix and suffix, point2 as the stage count,
        /// insertTime as the date text.
        /// </summary>
        [System.Serializable]
        public class Rank
        {
            public int rankNo;
            public int point;
            public int point2;
            public string userName;
            public string countryCode;
            public string insertTime;
        }
        public Rank[] rankList;
        /// <summary>
        /// SetRankingData counts selfRank as ranked only when it is above zero; the event
        /// conversion uses -1 when there is no self entry.
        /// </summary>
        public int selfRank;
        public int selfScore;
        public int selfScore2;
    }

    /// <summary>
    /// Event-ranking response shape; SetRankListFromRankListEvent copies it into RankList so the
    /// rest of the screen handles one type.
    /// </summary>
    [System.Serializable]
    public class RankListEvent
    {
        [System.Serializable]
        public class SelfRank
        {
            public string deviceId;
            public int userRank;
            public string userName;
            public string countryCode;
            public string updateDatetime;
            public int userValue;
            public int userValue2;
        }

        [System.Serializable]
        public class EventUserRankList
        {
            public string deviceId;
            public int userRank;
            public string userName;
            public string countryCode;
            public string updateDatetime;
            public int userValue;
            public int userValue2;
        }
        public SelfRank SelfUserRankDto;
        public EventUserRankList[] EventUserRankDtoList;
    }

    void Update()
    {
        //ランキング画面中だったら戻るボタン有効。
        if (offsetObject != null)
        {
            // Reads the state from before this frame's toggle below, so the flag trails that
            // toggle by one frame.
            AndroidBackButtonCustom.NormalRankingFlag = offsetObject.activeSelf;
        }
        else
        {
            AndroidBackButtonCustom.NormalRankingFlag = false; ;
        }

        // Escape closes the panel through openFlag only while the panel is showing.
        if (Input.GetKeyDown(KeyCode.Escape) && messageWindowPanel && messageWindowPanel.gameObject.activeSelf)
        {
            messageWindowPanel.openFlag = false;
        }

        // The view follows the panel: when it is hidden, the rows are hidden and scrolling stops.
        if (messageWindowPanel.gameObject.activeSelf == false)
        {
            offsetObject.SetActive(false);
            return;
        }
        else
        {
            offsetObject.SetActive(true);
        }

        Switch();
    }

    void SetRankList(RankList rankList)
    {
        // Slot order matches GetRankList: badge, stroke, national, then the star list for the
        // world mode. If no branch matches, neither the slot nor tempRankList changes.
        if (badgeFlag)
        {
            badgeRankList = rankList;
            tempRankList = rankList;
            return;
        }

        if (strokeFlag)
        {
            // Goes through the property, so it lands in the slot for the current dateType and
            // strokeType.
            StrokeRankList = rankList;
            tempRankList = rankList;
            return;
        }

        if (!starRankingFlag)
        {
            worldRankList = rankList;
            tempRankList = rankList;
            return;
        }

        if (WorldManager.worldMode == WorldManager.Mode.Event1)
        {
            eventRankList = rankList;
            tempRankList = rankList;
            return;
        }

        if (WorldManager.worldMode == WorldManager.Mode.Normal)
        {
            normalRankList = rankList;
            tempRankList = rankList;
            return;
        }

        if (WorldManager.worldMode == WorldManager.Mode.Difficult)
        {
            difficultRankList = rankList;
            tempRankList = rankList;
            return;
        }
    }

    void SetRankListFromRankListEvent(RankListEvent rankListEvent)
    {
        // A missing or empty list stores nothing, so the cache slot and tempRankList keep their
        // previous values.
        if (rankListEvent == null || rankListEvent.EventUserRankDtoList == null || rankListEvent.EventUserRankDtoList.Length <= 0)
        {
            return;
        }

        RankList list = new RankList();

        // Same length as the event list; a null event entry leaves a null Rank at that index.
        list.rankList = new RankList.Rank[rankListEvent.EventUserRankDtoList.Length];

        for (int i = 0, imax = rankListEvent.EventUserRankDtoList.Length; i < imax; i++)
        {
            if (rankListEvent.EventUserRankDtoList[i] == null)
            {
                continue;
            }

            list.rankList[i] = new RankList.Rank();

            // Fields map one to one: userRank to rankNo, userValue to point, userValue2 to point2,
            // updateDatetime to insertTime.
            list.rankList[i].rankNo = rankListEvent.EventUserRankDtoList[i].userRank;
            list.rankList[i].point = rankListEvent.EventUserRankDtoList[i].userValue;
            list.rankList[i].point2 = rankListEvent.EventUserRankDtoList[i].userValue2;
            list.rankList[i].userName = rankListEvent.EventUserRankDtoList[i].userName;
            list.rankList[i].countryCode = rankListEvent.EventUserRankDtoList[i].countryCode;
            list.rankList[i].insertTime = rankListEvent.EventUserRankDtoList[i].updateDatetime;
        }

        if (rankListEvent.SelfUserRankDto != null)
        {
            list.selfRank = rankListEvent.SelfUserRankDto.userRank;
            list.selfScore = rankListEvent.SelfUserRankDto.userValue;
            list.selfScore2 = rankListEvent.SelfUserRankDto.userValue2;
        }
        else
        {
            // Without a self entry the rank is -1, so SetRankingData shows the out-of-range text.
            list.selfRank = -1;
            list.selfScore = 0;
            list.selfScore2 = 0;
        }

        SetRankList(list);
    }

    private RankList GetRankList()
    {
        if (badgeFlag)
        {
            return badgeRankList;
        }

        if (strokeFlag)
        {
            // Reads only the slot for the current dateType and strokeType.
            return StrokeRankList;
        }

        if (!starRankingFlag)
        {
            return worldRankList;
        }

        if (WorldManager.worldMode == WorldManager.Mode.Normal)
        {
            return normalRankList;
        }

        if (WorldManager.worldMode == WorldManager.Mode.Event1)
        {
            return eventRankList;
        }

        if (WorldManager.worldMode == WorldManager.Mode.Difficult)
        {
            return difficultRankList;
        }

        // A world mode not handled above has no star list.
        return null;
    }

    void SetRankListNull()
    {
        badgeRankList = null;
        // Through the property, only the current date and stroke slot is cleared; other
        // strokeRankList entries keep their lists.
        StrokeRankList = null;
        normalRankList = null;
        eventRankList = null;
        difficultRankList = null;
        worldRankList = null;
    }


    //ランキング生成
    public void CreateIndexList()
    {
        // Rows are rebuilt from whichever list the flags select; nothing happens if none is
        // cached.
        tempRankList = GetRankList();
        if (tempRankList == null)
        {
            return; ;
        }

        //リスト初期化
        for (int i = 0; i < indexList.Count; i++)
        {
            // Earlier rows are destroyed first so repeated loads do not stack rows.
            ObveZa.Basic.GameObject.Destroy(indexList[i].gameObject);
        }
        indexList.Clear();

        // The template is activated so its clones start active; Switch stops recycling at any
        // inactive row.
        if (!indexOriginal.gameObject.activeSelf)
        {
            indexOriginal.gameObject.SetActive(true);
        }

        string pointName1 = !starRankingFlag ? string.Empty : "★";
        string pointName2 = !starRankingFlag ? string.Empty : string.Empty;

        SetStrokePointName(ref pointName1, ref pointName2);

        // At most indexMax (20) rows are cloned; Switch pages longer lists through them.
        indexNum = tempRankList.rankList.Length;
        if (indexNum > indexMax)
        {
            indexNum = indexMax;
        }
        for (int i = 0; i < indexNum; i++)
        {
            // Each clone takes the template's parent, position and scale, then gets its own y
            // below.
            GameObject dupObject = Instantiate(indexOriginal.gameObject);
            dupObject.transform.parent = indexOriginal.transform.parent;
            dupObject.transform.localPosition = indexOriginal.transform.localPosition;
            dupObject.transform.localScale = indexOriginal.transform.localScale;
            indexList.Add(dupObject.GetComponent<RankingIndex>());

            // Null entries and negative points keep the template's text.
            if (tempRankList.rankList[i] != null && tempRankList.rankList[i].point >= 0)
            {
                indexList[i].playerName.text = tempRankList.rankList[i].userName;
                // Rank text comes from the row position, not from rankNo, and always ends in "th",
                // so row 0 reads "1th".
                indexList[i].rank.text = ((i + 1)).ToString() + "th";
                indexList[i].date.text = tempRankList.rankList[i].insertTime;
                indexList[i].point.text = pointName1 + tempRankList.rankList[i].point.ToString() + pointName2;
                indexList[i].stage.text = tempRankList.rankList[i].point2 + " STAGE";
                indexList[i].country.text = tempRankList.rankList[i].countryCode;
                indexList[i].countrySprite.spriteName = tempRankList.rankList[i].countryCode.ToUpper();
                // The stage count is hidden for badge and stroke lists and for entries whose
                // point2 is zero or less.
                indexList[i].stage.alpha = ((badgeFlag || strokeFlag || tempRankList.rankList[i].point2 <= 0) ? 0 : 1);	//にふだの時は非表示
            }

            vecTemp = indexList[i].transform.localPosition;
            // Row i sits i * 90 below the template, e.g. row 3 is 270 units lower.
            vecTemp.y = indexOriginal.transform.localPosition.y + i * indexHeight;
            indexList[i].transform.localPosition = vecTemp;
        }
        // The template is hidden again so only the clones show.
        indexOriginal.gameObject.SetActive(false);
        indexListObject.SetActive(true);

    }

    void Switch()
    {
        // Returns until a list and rows exist and the panel and scroll limits are assigned.
        tempRankList = GetRankList();
        if (tempRankList == null || tempRankList.rankList == null ||
            indexList == null || indexList.Count <= 0 ||
            panel == null || limitTop == null || limitBottom == null)
        {

            return;
        }


        string pointName1 = !starRankingFlag ? string.Empty : "★";
        string pointName2 = !starRankingFlag ? string.Empty : string.Empty;
        SetStrokePointName(ref pointName1, ref pointName2);

        // Movement since the last frame; InitPanel zeroes both positions, so the first frame after
        // a reset sees no movement.
        Vector3 nowPosition = panel.transform.localPosition - oldPnaelPosition;
        oldPnaelPosition = panel.transform.localPosition;

        if (nowPosition.y == 0)
        {
            return;
        }

        RankingIndex[] indexListCopy = new RankingIndex[indexList.Count];
        for (int i = 0, imax = indexList.Count; i < imax; i++)
        {
            if(indexList[i] == null)
            {
                continue;
            }

            // Any inactive row stops recycling for this frame.
            if (!indexList[i].gameObject.activeSelf)
            {
                return;
            }
            indexListCopy[i] = indexList[i];
        }

        // Repeated once per row so a fast scroll can move several rows in one frame; each pass
        // finds the current highest and lowest rows.
        for (int i = 0, imax = indexList.Count; i < imax; i++)
        {
            GameObject maxObject = null;
            GameObject minObject = null;
            for (int j = 0, jmax = indexList.Count; j < jmax; j++)
            {
                if(indexList[j] == null)
                {
                    continue;
                }

                if (maxObject == null || maxObject.transform.localPosition.y < indexList[j].transform.localPosition.y)
                {
                    maxObject = indexList[j].gameObject;
                }
                if (minObject == null || minObject.transform.localPosition.y > indexList[j].transform.localPosition.y)
                {
                    minObject = indexList[j].gameObject;
                }
            }

            if (maxObject == null || minObject == null)
            {
                return;
            }

            //上方向へスワイプ
            if (tempRankList.rankList.Length > topIndex + imax && nowPosition.y > 0)
            {
                // Scrolling up with entries left below the window (e.g. 50 entries and 20 rows,
                // while topIndex is under 30): once the top row passes limitTop, it moves 90 below
                // the lowest row and the window advances one entry.
                if (maxObject.transform.position.y > limitTop.transform.position.y)
                {
                    maxObject.transform.localPosition = minObject.transform.localPosition + offset;
                    topIndex++;
                }
            }
            //下方向へスワイプ
            else if (0 < topIndex && nowPosition.y < 0)
            {
                // Scrolling down while past the first entry: once the bottom row drops below
                // limitBottom, it moves 90 above the highest row and the window steps back one.
                if (minObject.transform.position.y < limitBottom.transform.position.y)
                {
                    minObject.transform.localPosition = maxObject.transform.localPosition - offset;
                    topIndex--;
                }
            }
        }

        //ぎじつか処理
        //生成中に終了したらおわる
        if (indexListCopy != null && indexListCopy.Length > 0)
        {
            //ソート
            for (int i = 0, imax = indexList.Count; i < imax; i++)
            {
                // Bubble sort of the copy by local y, highest first, so the array order matches
                // top-to-bottom screen order.
                for (int j = 0, jmax = imax - 1; j < jmax; j++)
                {
                    if (indexListCopy[j] == null || indexListCopy[j + 1] == null || indexListCopy[j].transform.localPosition.y > indexListCopy[j + 1].transform.localPosition.y)
                    {
                        continue;
                    }

                    RankingIndex temp = indexListCopy[j];
                    indexListCopy[j] = indexListCopy[j + 1];
                    indexListCopy[j + 1] = temp;
                }
            }

            //箇所指定
            int newIndex = topIndex;
            int tempRankListMax = tempRankList.rankList.Length;

            for (int i = 0, imax = indexListCopy.Length; i < imax; i++)
            {
                // Stops once the entries run out, leaving any remaining rows with their old text.
                if (tempRankListMax <= newIndex)
                {
                    break;
                }

                if (indexListCopy[i] == null || indexListCopy[i].gameObject.activeSelf == false)
                {
                    continue;
                }

                // The top row shows entry topIndex, and each row below shows the next entry.
                indexListCopy[i].playerName.text = tempRankList.rankList[newIndex].userName;
                indexListCopy[i].rank.text = ((newIndex + 1)).ToString() + "th";
                indexListCopy[i].date.text = tempRankList.rankList[newIndex].insertTime;
                indexListCopy[i].point.text = pointName1 + tempRankList.rankList[newIndex].point.ToString() + pointName2;
                indexListCopy[i].stage.text = tempRankList.rankList[newIndex].point2 + " STAGE";
                indexListCopy[i].country.text = tempRankList.rankList[newIndex].countryCode;
                indexListCopy[i].countrySprite.spriteName = tempRankList.rankList[newIndex].countryCode.ToUpper();
                indexListCopy[i].stage.alpha = ((badgeFlag || strokeFlag || tempRankList.rankList[newIndex].point2 <= 0) ? 0 : 1);	//にふだの時は非表示

                newIndex++;
            }
        }
    }

    //ランキングパネルの位置初期化
    public void InitPanel()
    {
        // Puts the scroll state back at the top; clipOffset is the value captured in Start.
        topIndex = 0;
        oldPnaelPosition = new Vector3();
        panel.transform.localPosition = Vector3.zero;
        panel.clipOffset = clipOffset;
    }

    //初期化
    void StartTab()
    {
        // Period starts at Today; the empty tab name matches no case, so SwitchTab keeps
        // starRankingFlag as it is.
        period = Period.Today;
        SwitchTab(string.Empty);
    }

    //タブ処理
    void SwitchTab(string tabName)
    {
        switch (tabName)
        {
            case "Star":        //ワードランキングが押された
                // Pressing the tab already shown returns without reloading; from the badge or
                // stroke list it reloads. Any other name, such as the empty one from StartTab,
                // keeps the mode and reloads.
                if (starRankingFlag == true && !badgeFlag && !strokeFlag)
                {
                    return;
                }
                starRankingFlag = true;
                break;
            case "World":        //国内ランキングが押された
                if (starRankingFlag == false && !badgeFlag && !strokeFlag)
                {
                    return;
                }
                starRankingFlag = false;
                break;
        }

        //国内かワードを切り替える
        if (starRankingFlag == true)
        {
            // Star tab: star filter off, world filter on, period choice hidden. National tab: the
            // reverse, and the self rank is hidden because SetRankingData shows it only for the
            // star tab.
            if (starFilter.activeSelf == true)
            {
                starFilter.SetActive(false);
            }
            if (worldFilter.activeSelf == false)
            {
                worldFilter.SetActive(true);
            }
            if (periodGameobject.activeSelf == true)
            {
                periodGameobject.SetActive(false);
            }
        }
        else
        {
            if (starFilter.activeSelf == false)
            {
                starFilter.SetActive(true);
            }
            if (worldFilter.activeSelf == true)
            {
                worldFilter.SetActive(false);
            }
            if (periodGameobject.activeSelf == false)
            {
                periodGameobject.SetActive(true);
            }

            if (selfRankGameObject.activeSelf == true)
            {
                selfRankGameObject.SetActive(false);
            }
        }

        //本日、昨日、総合、の切り替え 
        if (starRankingFlag == false && period == Period.Yesterday)
        {
            // On the national tab the selected period's filter is turned off and the other two on;
            // on the star tab all three are on.
            if (yesterdayFilter.activeSelf == true)
            {
                yesterdayFilter.SetActive(false);
            }
        }
        else
        {
            if (yesterdayFilter.activeSelf == false)
            {
                yesterdayFilter.SetActive(true);
            }
        }

        if (starRankingFlag == false && period == Period.Today)
        {
            if (todayFilter.activeSelf == true)
            {
                todayFilter.SetActive(false);
            }
        }
        else
        {
            if (todayFilter.activeSelf == false)
            {
                todayFilter.SetActive(true);
            }
        }

        if (starRankingFlag == false && period == Period.All)
        {
            if (allFillter.activeSelf == true)
            {
                allFillter.SetActive(false);
            }
        }
        else
        {
            if (allFillter.activeSelf == false)
            {
                allFillter.SetActive(true);
            }
        }


        //データの取得
        // Leaves the badge or stroke list for the star or national one.
        LoadRanking(false, false);
    }

    #region 国内ランキング

    void LoadWebData()
    {
        // A cached list is shown without a request.
        if (GetRankList() != null)
        {
            SetRankingData();
            return;
        }
        // Period is sent as its enum value, so Today sends "1".
        JsonOperation jo = JsonManager.Create(URL.LoadRankingList, LoadWebDataSuccess, LoadWebDataFailure, null
            , "device_id", Global.deviceId
            , "country_code", Global.country
            , "period", ((int)period).ToString()
            , "sort_type", "2"
            );
        jo.Start();

        // The loading text stays up with the touch filter on until SetRankingData closes it or the
        // failure handler replaces it.
        OpenMessageWindow("Loading...", true);
    }

    #endregion

    #region 世界はランキング


    void LoadWebDataStar()
    {
        if (GetRankList() != null)
        {
            SetRankingData();
            return;
        }

        if (badgeFlag)
        {
            JsonOperation jo = JsonManager.Create(URL.LoadBadgeRankingList, LoadWebDataSuccess, LoadWebDataFailure, null
				, "device_id", Global.deviceId
				, "sort_type", "2"
            );
            jo.Start();

            OpenMessageWindow("Loading...", true);
        }
        else if (strokeFlag)
        {
            // category_id is strokeType + 1 (Stroke "1", Eat "2"), and date_type is dateType's
            // value (Today "0", Yesterday "1", OneWeek "2").
            JsonOperation jo = JsonManager.Create(URL.LoadNadeEsaRank, LoadWebDataSuccess, LoadWebDataFailure, null
                , "device_id", Global.deviceId
                , "category_id", ((int)strokeType + 1).ToString()
                , "date_type", ((int)dateType).ToString()
            );
            jo.Start();

            OpenMessageWindow("Loading...", true);
        }
        else if (WorldManager.worldMode == WorldManager.Mode.Normal || WorldManager.worldMode == WorldManager.Mode.Difficult)
        {
            // The mode whose integer value is 0 sends category "2"; any other mode sends "1".
            JsonOperation jo = JsonManager.Create(URL.LoadUserRank2, LoadWebDataSuccess, LoadWebDataFailure, null
				, "device_id", Global.deviceId
				, "category_id", ((int)WorldManager.worldMode == 0 ? "2" : "1")
            );
            jo.Start();

            OpenMessageWindow("Loading...", true);
        }
        else if (WorldManager.worldMode == WorldManager.Mode.Event1)
        {
            // Without an event id, the error message is shown without a request and touchFlag is
            // released.
            if (EventRankingManager.EventId < 0)
            {
                LoadWebDataFailure(null);
                return;
            }

            JsonOperation jo = JsonManager.Create(URL.LoadEventUserRank, LoadWebDataSuccess, LoadWebDataFailure, null
                , "device_id", Global.deviceId
                , "event_id", EventRankingManager.EventId.ToString()
                , "type_id", "12"
            );
            jo.Start();

            OpenMessageWindow("Loading...", true);
        }
    }

    void LoadWebDataSuccess(JsonOperation jo)
    {
        // Uses the event form under the same conditions that sent LoadEventUserRank in
        // LoadWebDataStar.
        if (WorldManager.worldMode == WorldManager.Mode.Event1 && starRankingFlag && !badgeFlag && !strokeFlag)
        {
            var rankListEvent = jo.GetJson<RankListEvent>();
            SetRankListFromRankListEvent(rankListEvent);
        }
        else
        {
            var rankList = jo.GetJson<RankList>();
            SetRankList(rankList);
        }

        // SetRankList copies what it stores into tempRankList, so a null parse result shows the
        // network error.
        if (tempRankList == null)
        {
            LoadWebDataFailure(jo);
            return;
        }

        // Only a successful parse restarts the ten-minute cache window.
        successTime = DateTime.Now;

        SetRankingData();
    }

    /// <summary>
    /// ウィンドウ表示
    /// </summary>
    void SetRankingData()
    {

        // Cleared first so that a load from the cache also releases the lock, even if no list is
        // found below.
        touchFlag = false;

        tempRankList = GetRankList();
        if (tempRankList == null)
        {
            return;
        }
        selfRank = tempRankList.selfRank;

        int min = 10;
        // The ten minutes here is a literal kept separately from reloadTime.
        reloadLabel.text = MainManager.instance.GetLanguageIsJapanese(false) ? "※ランキングは" + min + "分毎に更新されます。" : "Updated every " + min + " minutes.";

        //自分の順位
        if (starRankingFlag)
        {
            if (MainManager.instance.GetLanguageIsJapanese(false))
            {
                // A rank is shown only when it is positive and getStageStarsNum() is positive;
                // otherwise the out-of-range text appears.
                if (selfRank > 0 && WorldManager.getStageStarsNum() > 0)
                {
                    // rankingColor is an NGUI colour tag, so the rank after it is drawn in that
                    // colour, e.g. "現在の順位 : [2222FF]5位".
                    selfRankLabel.text = GetRankText() + "の順位 : " + rankingColor + selfRank + "位";
                }
                else
                {
                    selfRankLabel.text = GetRankText() + "の順位 : " + rankingColor + "圏外";
                }
            }
            else
            {
                if (selfRank > 0 && WorldManager.getStageStarsNum() > 0)
                {
                    selfRankLabel.text = GetRankText() + " : " + rankingColor + selfRank;
                }
                else
                {
                    selfRankLabel.text = GetRankText() + " : " + rankingColor + "out of range";
                }
            }

            if (selfRankGameObject.activeSelf == false)
            {
                selfRankGameObject.SetActive(true);
            }
        }

        // 獲得にふだを取得してセーブデータに保存しておく
        var score = 0;

        if (badgeFlag)
        {
            score = tempRankList.selfScore;
            // The saved badge count only rises to the server's value; a value of zero or less
            // changes nothing.
            if (score > 0 && SaveData.instance.data.badgeNum < score)
            {
                SaveData.instance.data.badgeNum = score;
            }
        }
        else if (strokeFlag)
        {
            score = tempRankList.selfScore;
        }
        else
        {
            score = WorldManager.getStageStarsNum();
        }
        // The clamp runs after score was read, so it affects only later readers of the cached
        // list, not this label.
        if (tempRankList.selfScore < 0)
        {
            tempRankList.selfScore = 0;
        }
        selfScoreLabel.text = score.ToString();

        //ランキング生成
        CreateIndexList();

        // The loading message is closed before openFlag brings the panel up.
        CloseMessageWindow();
        //オープンフラグON
        messageWindowPanel.openFlag = true;

        // The stroke button labels are refreshed after every display, even while those buttons are
        // hidden.
        SetStrokeButton();
    }

    void LoadWebDataFailure(JsonOperation jo)
    {

        // Releases the lock so the user can retry.
        touchFlag = false;
        //タッチフィルターを出力
        messageWindowPanel.openFlag = true;
        // The touch filter is off for the error message, unlike for the loading message.
        OpenMessageWindow("Network error", false);
    }

    void OpenMessageWindow(string message, bool fillterFlag)
    {
        if (messageWindow.activeSelf == false)
        {
            messageWindow.SetActive(true);
        }
        if (touchFillter.activeSelf != fillterFlag)
        {
            touchFillter.SetActive(fillterFlag);
        }
        messageText.text = message;
    }

    void CloseMessageWindow()
    {
        messageWindow.SetActive(false);
        // The touch filter is left on when the window closes.
        touchFillter.SetActive(true);
    }

    #endregion

    #region 戻るボタン

    //戻るボタンが押された
    void TouchBackButton()
    {
        //ステージセレクトから来ていたらステージセレクトへ戻る
        if (stageSelectToRankingFlag == true)
        {
            // The scene is chosen by the static stageSelectToRankingFlag.
            SceneManager2.instance.Load("StageSelect000");
            return;
        }

        //ワールドセレクトへ戻る
        SceneManager2.instance.Load("ModeSelect");

    }

    #endregion
    #region バージョンUP時のスコア保存
    public static void InitSetScoreNewVersion()
    {
        bool input = false;

        // Only Normal and Difficult modes upload, each at most once per process through the static
        // flags.
        if (WorldManager.worldMode == WorldManager.Mode.Normal && !NormalStarSave)
        {
            input = true;
        }
        else if (WorldManager.worldMode == WorldManager.Mode.Difficult && !DifficultStarSave)
        {
            input = true;
        }

        if (input)
        {
            SetScoreNewVersion();
        }
    }
    public static void SetScoreNewVersion()
    {
        if (WorldManager.worldMode == WorldManager.Mode.Normal || WorldManager.worldMode == WorldManager.Mode.Difficult)
        {
            // Normal sends category "2" and Difficult "1"; both scores come from WorldManager for
            // the current mode.
            JsonOperation jo = JsonManager.Create(URL.UpdateUserScore2, new string[]
            {
                "device_id", Global.deviceId
                , "category_id", (WorldManager.worldMode == WorldManager.Mode.Normal ? "2" : "1")
                , "user_score", WorldManager.getStageStarsNum(WorldManager.worldMode).ToString()
                , "user_score2", WorldManager.GetStageStarsCount().ToString()
            });
            jo.Start();
            // The flags are set as soon as the request starts, not on success, so a failed upload
            // is not retried through InitSetScoreNewVersion.
            NormalStarSave |= (WorldManager.worldMode == WorldManager.Mode.Normal);
            DifficultStarSave |= (WorldManager.worldMode == WorldManager.Mode.Difficult);
        }
    }
    #endregion
}
