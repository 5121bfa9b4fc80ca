/*
 * Runs the cage scene. Start builds the background and fills a fixed pool of twelve cat clones,
 * either from this player's save rows or from a visited user's cat array. It then wires furniture
 * drag callbacks and sets up two tutorials: the first-run cat and bowl guide, and the dress-up
 * guide. Each frame, Update re-sorts cats and furniture into draw depth by their y position, moves
 * the tutorial finger and balloon, fades the stroke counter, applies any pending capacity
 * achievement, and applies the banner offset once. After Start, cats are only shown or hidden,
 * never created, so catList and the static catNum together record which pool slots are in use.
 * Tutorial progress is split between PlayerPrefs keys (CatTutorialFlag, DressUpTutorialFlag) and
 * instance fields (fingerIndex, trainingTutorialFlag), and the SetFinger and SetDressFinger
 * overloads advance it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CageManager : MonoBehaviour
{
	/// <summary>
	/// Template that CreateCat clones, then deactivates. Its local position, scale, rotation,
	/// sprite width and WallYUnderGap decide where and how clones appear. CheckCatsCatch and
	/// CatchBall also query it for state across all cats.
	/// </summary>
	public CatManager catBase;
	/// <summary>
	/// After CreateCat this holds exactly CreateCatMax clones, active or not. ChangeCatAtlas
	/// indexes slots 0 to 11 directly, so CreateCat must run before any cat is toggled.
	/// </summary>
	public List<CatManager> catList = new List<CatManager>();
	public CatSelectWindow catSelectWindow;
	public AchieveManager achieveManager;
    public BowlManager bowl;
    public FurnitureManager bed;
    public FurnitureManager board;
    public FurnitureManager floor;
    public FurnitureManager curtain;
    public FurnitureManager wall;
    public FurnitureManager window;
    public FurnitureManager mat;
    public DangleToyManager dangleToy;
    public FurnitureManager ball;
    public FurnitureManager stand;
    public FurnitureManager sofa;
    public FurnitureManager slide;
	public EmptyCollision emptyCollision;
	public GameObject background;
    /// <summary>
    /// Items scanned by CheckItemCatch. Null and inactive entries are skipped, so the list may keep
    /// items that are not placed.
    /// </summary>
    public List<StationaryMove> moveItemList;
	public Camera catCamera;
    public VisitManager visitManager;
    public MessageWindow catOverWindow;
    public UnlockManager unlockManager;
    public UIScrollView catDraggablePanel;
    public GameObject achieveButton;
    public MessageWindow menuWindow;
    /// <summary>
    /// Cached once in Start from Resources, which also returns inactive windows. CheckWindowOpen
    /// can therefore test every window without searching the scene each frame.
    /// </summary>
    private MessageWindow[] messageWindowList;

    /// <summary>
    /// Cage number, left at the field default of 0 by this class. It selects which save rows
    /// GetCageCats returns, and ChangeCatAtlas casts it to the use-flag type when it places a cat.
    /// </summary>
    private int cageNo;

	/// <summary>
	/// Scratch vector shared by GetRandomPosition, SetCatOverWindow and ChangeItemDepth. Each of
	/// them overwrites it before reading it, so no value carries from one call to the next.
	/// </summary>
	private Vector3 pos;
	public const int XMax = 1;
	/// <summary>
	/// Width of the spawn area. GetRandomPosition spreads x over plus or minus ScaleX / 2, pulled
	/// in by half a cat width on each side.
	/// </summary>
	public const int ScaleX = 480;

	/// <summary>
	/// Number of active cats in the pool. It is static, so it outlives a scene reload; CreateCat
	/// resets it to 0 before counting. ChangeCatAtlas moves it up or down and compares it to
	/// catCapacityCurrent.
	/// </summary>
	public static int catNum = 0;
	/// <summary>
	/// Both the pool size built by CreateCat and the cap on how many rows GetCageCats and
	/// GetCageCatsShuffle return.
	/// </summary>
	public const int CreateCatMax = 12;

	/// <summary>
	/// Half the template sprite width. CreateCat sets it before the first GetRandomPosition call,
	/// so no spawned cat can stick out past the spawn bounds.
	/// </summary>
	private float catScaleHalf;

    /// <summary>
    /// Current step of the first-run tutorial, used as the index into fingerPos, fingerRot and both
    /// message lists. It is -1 until SetFinger first runs, and UpdateTutorial and
    /// HamsterStrokeTutorial give step 9 special handling.
    /// </summary>
    private int fingerIndex = -1;
    /// <summary>
    /// Finger position per tutorial step, indexed by fingerIndex. SetFinger ignores this list for
    /// steps 8 and 9 and places the finger 50 units above the bowl instead. The list has eleven
    /// entries, so step 10 is the highest step that moves the finger.
    /// </summary>
    private List<Vector3> fingerPos = new List<Vector3>
    {
        new Vector3(90f, 318f, 0f),
        new Vector3(-116f, 46f, 0f),
        new Vector3(192f, 180f, 0f),
        new Vector3(0.5f, -212f, 0f),
        new Vector3(157f, -210f, 0f),
        new Vector3(85f, -175f, 0f),
        new Vector3(70f, 70f, 0f),
        new Vector3(205f, 175f, 0f),
        Vector3.zero,
        Vector3.zero,
        Vector3.zero,
    };
    /// <summary>
    /// Finger rotation per step, indexed the same way as fingerPos. Steps 3 to 5, whose positions
    /// sit below the centre line, and steps 8 to 10 are turned 180 degrees about z.
    /// </summary>
    private List<Vector3> fingerRot = new List<Vector3>
    {
        new Vector3(0f, 0f, 0f),
        new Vector3(0f, 0f, 0f),
        new Vector3(0f, 0f, 0f),
        new Vector3(0f, 0f, 180f),
        new Vector3(0f, 0f, 180f),
        new Vector3(0f, 0f, -180f),
        new Vector3(0f, 0f, 0f),
        new Vector3(0f, 0f, 0f),
        new Vector3(0f, 0f, 180f),
        new Vector3(0f, 0f, 180f),
        new Vector3(0f, 0f, 180f),
    };
    public UISprite finger;
    public GameObject tutorialMessage;
    public UILabel tutorialLabel;

    public BoxCollider furnitureShopButtonCollider;

    // チュートリアル
    private const string CatTutorialFlagKey = "CatTutorialFlagKey";
    /// <summary>
    /// Set true only by InitFinger, and only when the save holds cat 1 with identity 0. While it is
    /// false, SetFinger and UpdateTutorial do nothing and UpdateDressTutorial is allowed to run.
    /// </summary>
    private bool tutorialFlag;
    /// <summary>
    /// True during the bowl-and-feeding part of the first tutorial. It gates the shop and bowl
    /// click handlers and stops SetFinger from dropping back to steps 0 to 2.
    /// </summary>
    private bool trainingTutorialFlag;
    /// <summary>
    /// Balloon text per tutorial step, with the same index as fingerPos. An empty entry hides the
    /// balloon for that step. UpdateTutorial reads this list and the English list at the same
    /// index, so both must keep the same length and order.
    /// </summary>
    private List<string> tutorialMessageListJp = new List<string>
    {
        "まずはねこちゃんを\n出してみよう。",
        "ねこちゃんをタップしてね。",
        string.Empty,
        "チュートリアル終わりだよ。\nお散歩でねこちゃんを\n増やしましょう。",
        "お店に行ってみよう。",
        "お店でエサ入れを\n買ってみよう。",
        "エサ入れを出してみよう。",
        string.Empty,
        "ちゃんと餌をあげてね。",
        "ねこちゃんをなでると\n育成ゲージがたまるよ。",
        "部屋を奇麗にして\n育成ゲージをためよう。",
    };
    private List<string> tutorialMessageListEn = new List<string>
    {
        "Firstly try to release cat.",
        "Please tap the cat.",
        string.Empty,
        "Tutorial is over.\nPlease take a walk\nto increase cat.",
        "Let's go to see shop.",
        "Try to buy food bowl.",
        "Try to place a food bowl.",
        string.Empty,
        "Do not forget to give food to your cat.",
        "If you stroke cats.\nTraining gauge will save.",
        "Try to clean your house.\n It will also save training gauge.",
    };
    public UIScrollView shopDraggablePanel;
    public UIScrollView shopTabDraggablePanel;

    /// <summary>
    /// Kept in PlayerPrefs as 1 or absent. The setter writes only when given true, so assigning
    /// false changes nothing, and once the flag is set the first tutorial stays finished.
    /// </summary>
    public static bool CatTutorialFlag
    {
        get { return PlayerPrefs.GetInt(CatTutorialFlagKey, 0) == 1; }
        set { if (value) PlayerPrefs.SetInt(CatTutorialFlagKey, 1); }
    }

    /// <summary>
    /// Its baseCategory tells the shop handlers whether the bowl tab is already open, which chooses
    /// between steps 5 and 6.
    /// </summary>
    public ShopWindow furniturShopWindow;


    // ヘルプ
    public HelpManager catHelpManager;

    // 名前入力ウインドウ
    public NameInputWindow nameInputWindow;
    public MessageWindow nameInputMessageWindowPanel;

    // ネコのステータスウインドウ
    public CatStatusWindow catStatusWindow;

    /// <summary>
    /// Lowest panel depth that UpdateCatDepth hands out. The sorted objects get depths starting
    /// here.
    /// </summary>
    private const int DepthMin = 2;
    /// <summary>
    /// Shown through openFlag by OpenUserTiredWindow. It does not open while userTiredMaxWindow has
    /// its flag set, and the max window does not open while this one has its flag set.
    /// </summary>
    public MessageWindow userTiredWindow;
    public MessageWindow userTiredMaxWindow;
    public UILabel buyLifeLabel;

    [SerializeField]
    private UISprite strokeNumSprite;
    [SerializeField]
    private UISprite strokeNumFrame;
    [SerializeField]
    private UILabel strokeNumLabel;
    [SerializeField]
    private GameObject rouletteButton;

    /// <summary>
    /// Stroke counter timing: it stays up for StrokeNumDispTime seconds. Fade-in takes
    /// StrokeNumStartClearlyDispTime seconds. Fade-out takes the last StrokeNumDispTime -
    /// StrokeNumClearlyDispTime seconds, which is 0.5 s with these values.
    /// </summary>
    private const float StrokeNumStartClearlyDispTime = 0.5f;
    /// <summary>
    /// Fade-in progress in seconds. UpdateStrokeNumLabel rescales it during fade-out so that a
    /// restart resumes from the alpha currently on screen.
    /// </summary>
    private float strokeNumStartClearDsipTimer;
    
    private const float StrokeNumDispTime = 2.5f;
    private const float StrokeNumClearlyDispTime = 2f;
    private float strokeNumDispTimer;

    /// <summary>
    /// Static request flag. CheckAchieveCatCapacity clears it on the next Update and checks the
    /// capacity achievement once.
    /// </summary>
    public static bool CheckAchieveCatCapacityFlag;
    
    // 着せ替えシーン用
	[SerializeField]
	private UILabel dressUpLabel;
	/// <summary>
	/// Dress-up scene figure that GetCatManagerList and UpdateCatDepth treat as one more cat,
	/// appended after the pool.
	/// </summary>
	public HamsterAnimation hamsterAnimation;
	public List<GameObject> dressUpSceneObjectList;
	public List<GameObject> nomalCageObjectList;
	/// <summary>
	/// Static, so it survives the scene reload that SetDressUpScene starts. It chooses which object
	/// list InitDressUpScene shows and which screen name Start logs.
	/// </summary>
	public static bool DressUpScene = false;
	public static bool DressUpScenePrev;
    /// <summary>
    /// Static, so the "no life left" window opens at most once while the class keeps its static
    /// state. OpenUserTiredMaxWindow sets it to false.
    /// </summary>
    private static bool TiredFirst = true;

    // バナー移動
    [SerializeField]
    private BannerAdBalance bannerAdBalance;
    /// <summary>
    /// Added once to the WallYUnderGap of every pooled cat and of each piece of furniture listed in
    /// InitBannerAdBalance, after the banner layout reports success.
    /// </summary>
    private const float WallYUnderCap = -100f;
    /// <summary>
    /// Makes InitBannerAdBalance apply the offset at most once per CageManager instance, even
    /// though Update calls it every frame.
    /// </summary>
    private bool initBannerAdBalance;

    // 着せ替えチュートリアル
    [SerializeField]
    private DressUpWindow dressWindow;
    private const string DressUpTutorialFlagKey = "DressTutorialFlagKey";
    [SerializeField]
    private GameObject dressFinger;
    /// <summary>
    /// Finger position per dress-up step 0 to 7, indexed by the step. For step 5, SetDressFinger
    /// replaces this with a tab offset, and for step 6 with a spot relative to the chosen item, so
    /// the zero entries there are not used as final positions.
    /// </summary>
    private List<Vector3> fingerPosDress = new List<Vector3>
    {
        new Vector3(-170f, -200f, 0f),
        new Vector3(10f, -240f, 0f),
        new Vector3(200f, 115f, 0f),
        new Vector3(-5f, 200f, 0f),
        new Vector3(90f, 310f, 0f),
        Vector3.zero,
        Vector3.zero,
        new Vector3(210f, 185f, 0f),
    };
    private List<Vector3> fingerRotDress = new List<Vector3>
    {
        new Vector3(0f, 0f, 180f),
        new Vector3(0f, 0f, 0f),
        new Vector3(0f, 0f, 0f),
        new Vector3(0f, 0f, 0f),
        new Vector3(0f, 0f, 0f),
        new Vector3(0f, 0f, 180f),
        new Vector3(0f, 0f, 180f),
        new Vector3(0f, 0f, 0f),
    };
    [SerializeField]
    private GameObject dressItemParentObj;
    /// <summary>
    /// Dress-up balloon text per step. SetDressUpMessage and UpdateDressTutorial index it with
    /// DressUpTutorialFlag, so it must cover steps 0 to 7 in both languages, and an empty entry
    /// hides the balloon.
    /// </summary>
    private List<string> dressTutorialMessageJp = new List<string>
    {
        "着せ替えガチャを引こう。\n一回だけ無料で引けるよ。",
        "着せ替えガチャを引こう。\n一回だけ無料で引けるよ。",
        string.Empty,
        "着せ替えのチュートリアルを始めるよ。",
        "ねこちゃんを着せ替えよう。",
        "着せ替えるパーツを選ぼう。",
        "ねこちゃんを押すと\n着せ替えれるよ。",
        "これでチュートリアルは\n終わりだよ。",
    };
    private List<string> dressTutorialMessageEn = new List<string>
    {
        "Let's turn the dress up\nGacha.There are one\nfree chance eveyday.",
        "Let's turn the dress up\nGacha.There are one\nfree chance eveyday.",
        string.Empty,
        "Dress up tutorial willl start.",
        "Dress up hamster with new parts.",
        "Please select partd you want to use.",
        "If you  longe press the hamster.\nDress up willh completed. ",
        "This tutorial is over.",
    };
    [SerializeField]
    private HelpManager helpManager;
    /// <summary>
    /// Category index (0 head, 1 clothes, 2 face, 3 tail) and position of the first owned item that
    /// step 5 finds. Step 6 and EndDressTutorial compare them with dressWindow, so the order of
    /// dressWindow's category enum must match this order.
    /// </summary>
    private int dressUpTabNo;
    private int dressUpItemNo;
    private float dressUpTabOffsetX;
    /// <summary>
    /// The finger's parent before step 6 moves it under dressItemParentObj. The code paths that
    /// leave step 6 restore it.
    /// </summary>
    private Transform orgFingerParent;

    /// <summary>
    /// Static gate that must be true for SetDressFinger and EndDressTutorial to act.
    /// InitDressUpTutorial sets it, and SetDressFingerTransform clears it when step 3 is reached.
    /// </summary>
    public static bool DressTutorialFinishFlag;
	public GameObject gachaAnimation;

	// Unity
	void Awake()
	{
		// Runs in Awake so sprite translation and the cage BGM are set before any Start reads
		// them.
		MainManager.instance.AllSpriteTranslationInit();		
		MainManager.instance.SetBGM(MainManager.BgmType.BgmCage);
	}

    // Use this for initialization
    void Start()
    {
		if(DressUpScene)
		{
			GoogleAnalyticsV3.instance.LogScreen("Playground");
		}
		else
		{
			GoogleAnalyticsV3.instance.LogScreen("Cage");
		}

		// The background is created first, so the cat panels created after it exist alongside it.
		CreateBackground();

        // Must run before InitTutorial, which reads catNum to decide whether this is an existing
        // player.
        CreateCat();

        InitTutorial();

        InitItem();

        // Collected after the background and cats are created, so the cache includes any windows
        // they bring in.
        messageWindowList = Resources.FindObjectsOfTypeAll(typeof(MessageWindow)) as MessageWindow[];

		InitDressUpScene ();

		// Runs last because it checks whether the first-run finger is active, and InitTutorial may
		// have just turned it on.
		InitDressUpTutorial();
    }

    // Update is called once per frame
    void Update()
    {
        UpdateCatDepth();

        UpdateTutorial();

        UpdateStrokeNumLabel();
        CheckAchieveCatCapacity();

        UpdateDressTutorial();
        // Polled every frame because bannerAdBalance may report success only after Start. The
        // method applies its offset once.
        InitBannerAdBalance();
    }

	/// <summary>
	/// Sends one random active cat that accepts a double touch toward touchPos. The hamster is
	/// included through GetCatManagerList. If no cat qualifies, nothing happens.
	/// </summary>
	public void DoubleTouch(Vector3 touchPos)
	{
		List<CatManager> catManagerList = new List<CatManager>();

        List<CatManager> tmpCatList = GetCatManagerList();
		for(int i=0; i<tmpCatList.Count; i++)
		{
			if(tmpCatList[i].gameObject.activeInHierarchy)
			{
				if (tmpCatList[i].CheckDoubleTouchCome())
				{
					catManagerList.Add(tmpCatList[i]);
				}
			}
        }

        if (catManagerList.Count > 0)
        {
            // The integer Random.Range excludes its upper bound, so any of the Count candidates
            // can be picked and none lies out of range.
            catManagerList[UnityEngine.Random.Range(0, catManagerList.Count)].SetTouchVelocity(touchPos);
        }
	}

    /// <summary>
    /// Instantiates the background under the UI root at unit scale, with its UIPanel at depth 5.
    /// Nothing is created when no root object is found.
    /// </summary>
    void CreateBackground()
    {
        GameObject UIRootObject = Utility.GetRootObject();
		if(UIRootObject != null)
		{
			GameObject t = (GameObject)Instantiate(background);
			t.transform.parent = UIRootObject.transform;
			t.transform.localScale = new Vector3(1, 1, 1);
            int uiDepth = 5;
			UIPanel panel = t.GetComponent<UIPanel>();
            panel.depth = uiDepth;
		}
    }

	/// <summary>
	/// Rebuilds the pool from scratch: twelve clones, filled in order from the data source, each
	/// active only when it got valid data and its slot is within capacity. Slots without data
	/// become hidden placeholders for cat 1 with identity 0, and ChangeCatAtlas fills them later.
	/// </summary>
	public void CreateCat()
	{
		catNum = 0;
		CatManager catManager = null;
        catList.Clear();
		catBase.gameObject.SetActive(true);

		catScaleHalf = catBase.catSprite.width / 2f;

        // ネコ情報をxmlから取得
        List<Tbl_User_Item> tbl_user_catList = GetCageCats(cageNo);
        int j = 0;
        bool catFlag = false;

		// j moves only when a row is used. An invalid row, such as an id of 0 or above 39,
		// therefore stops loading, and every later slot becomes a placeholder. Example: rows with
		// ids 5, 0, 7 give slot 0 cat 5 and placeholders in slots 1 to 11.
		for(int i=0;i<CreateCatMax;i++)
		{
			catManager = (CatManager)Instantiate(catBase);

            if (VisitManager.VisitMode)
            {                
                // Visit mode reads the visited user's cat array instead of the save. Cats found
                // there get identity -1 and info (-1, -1), since only id and scale are used.
                if (VisitManager.userOuchiInfo != null && VisitManager.userOuchiInfo.cats != null && j < VisitManager.userOuchiInfo.cats.Length && VisitManager.userOuchiInfo.cats[j].id > 0 && VisitManager.userOuchiInfo.cats[j].id <= 39)
                {
                    catManager.catNo = VisitManager.userOuchiInfo.cats[j].id;
                    catManager.identityNo = -1;
                    catManager.ChangeInfo(-1, -1);
                    // s is a percentage: 120 gives a scale of 1.2. A value of 0 or less keeps the
                    // clone's current scale.
                    if (VisitManager.userOuchiInfo.cats[j].s > 0)
                    {
                        catManager.scale = VisitManager.userOuchiInfo.cats[j].s / 100f;
                    }
                    catFlag = true;
                    j++;
                }
                else
                {
                    catManager.catNo = 1;
                    catManager.identityNo = 0;
                    catManager.scale = 1.0f;
                    catFlag = false;
                }
            }
            else
            {
                // ネコ情報がまだあれば生成
                if (j < tbl_user_catList.Count && tbl_user_catList[j].item_id > 0 && tbl_user_catList[j].item_id <= 39)
                {
                    // Save columns: state03 holds the identity number, state01 and state02 go to
                    // ChangeInfo, and state04 is a scale percentage handled the same way as in
                    // visit mode.
                    catManager.catNo = tbl_user_catList[j].item_id;
                    catManager.identityNo = tbl_user_catList[j].state03;	
                    catManager.ChangeInfo(tbl_user_catList[j].state01, tbl_user_catList[j].state02);
                    if (tbl_user_catList[j].state04 > 0)
                    {
                        catManager.scale = (float)tbl_user_catList[j].state04 / 100.0f;
                    }
                    catFlag = true;
                    j++;
                }
                else
                {
                    catManager.catNo = 1;
                    catManager.identityNo = 0;
                    catManager.scale = 1.0f;
                    catFlag = false;
                }
            }
            catManager.name = "Cat" + catManager.catNo;

            catManager.transform.parent = catBase.transform.parent;
			catManager.transform.localScale = catBase.transform.localScale;
			catManager.transform.localEulerAngles = catBase.transform.localEulerAngles;
			// Each clone starts at its own random spot inside the spawn area around the template.
			catManager.transform.localPosition = GetRandomPosition();

            // A slot shows only when it has data and its index is below capacity. Example:
            // capacity 3 with five saved cats shows slots 0 to 2, while slots 3 and 4 hold data
            // but stay hidden.
            if (catFlag && CheckCatCapacity(i))
            {
                catNum++;
                catManager.gameObject.SetActive(true);
            }
            else
            {
                catManager.gameObject.SetActive(false);
            }
			catList.Add(catManager);
		}

		// The template is hidden after cloning so it never takes part as a cat itself.
		catBase.gameObject.SetActive(false);
	}

    /// <summary>
    /// In visit mode with a non-empty cat array, capacity is the length of that array. In every
    /// other case, including visit mode with no cats, it is this player's catCapacityCurrent.
    /// </summary>
    bool CheckCatCapacity(int num)
    {
        if (VisitManager.VisitMode && VisitManager.userOuchiInfo != null &&
                VisitManager.userOuchiInfo.cats != null && VisitManager.userOuchiInfo.cats.Length > 0)
        {
            return VisitManager.userOuchiInfo.cats.Length > num;
        }
        
        return SaveData.instance.data.catCapacityCurrent > num;
    }

    /// <summary>
    /// Returns this cage's save rows in save order, matched on use_flag == cageNo and cut off at
    /// CreateCatMax. If no rows match, the list is empty.
    /// </summary>
    public static List<Tbl_User_Item> GetCageCats(int cageNo)
    {
        // ネコ情報をセーブデータから取得
        List<Tbl_User_Item> tbl_user_catList = new List<Tbl_User_Item>();
        int count = SaveData.instance.tbl_user_catList.Count;
        for (int j = 0; j < count; j++)
        {
            // 指定の檻にいるネコ情報を抜き出し
            if (SaveData.instance.tbl_user_catList[j].use_flag == cageNo)
            {
                tbl_user_catList.Add(SaveData.instance.tbl_user_catList[j]);

                // ネコが12匹なら終了
                if (tbl_user_catList.Count >= CreateCatMax)
                {
                    break;
                }
            }
        }

        return tbl_user_catList;
    }

    /// <summary>
    /// Selects the same rows as GetCageCats, then draws them one at a time at random without
    /// replacement to build a shuffled list.
    /// </summary>
    public static List<Tbl_User_Item> GetCageCatsShuffle(int cageNo)
    {
        // ネコ情報をセーブデータから取得
        List<Tbl_User_Item> tbl_user_catList = new List<Tbl_User_Item>();
        int count = SaveData.instance.tbl_user_catList.Count;
        for (int j = 0; j < count; j++)
        {
            // 指定の檻にいるネコ情報を抜き出し
            if (SaveData.instance.tbl_user_catList[j].use_flag == cageNo)
            {
                tbl_user_catList.Add(SaveData.instance.tbl_user_catList[j]);

                // ネコが12匹なら終了
                if (tbl_user_catList.Count >= CreateCatMax)
                {
                    break;
                }
            }
        }

        List<Tbl_User_Item> tmpList = new List<Tbl_User_Item>();
        int rnd = 0;
        for (int i = tbl_user_catList.Count - 1; i >= 0; i--)
        {
            rnd = UnityEngine.Random.Range(0, tbl_user_catList.Count);
            if (tbl_user_catList[rnd] == null)
            {
                continue;
            }

            tmpList.Add(tbl_user_catList[rnd]);
            tbl_user_catList.RemoveAt(rnd);
        }
        
        return tmpList;
    }

	/// <summary>
	/// Offsets from the template position. Example with a 100-wide sprite (half 50) and a
	/// WallYUnderGap of 0: x moves within -190 to 190 and y within -350 to 250; the top edge keeps
	/// an extra 100 clear.
	/// </summary>
	private Vector3 GetRandomPosition()
	{
		pos = catBase.transform.localPosition;
		pos.x += UnityEngine.Random.Range(-ScaleX / 2f + catScaleHalf, ScaleX / 2f - catScaleHalf);
		pos.y += UnityEngine.Random.Range(-400f + catScaleHalf + catBase.WallYUnderGap, 400f - catScaleHalf - 100f);
		return pos;
	}

	public void OpenCatSelectWindow()
	{
		catSelectWindow.Open();
	}

	/// <summary>
	/// Hides both buttons and centres the text before opening. Callers that want a button turn it
	/// back on after this call.
	/// </summary>
	public void OpenCatOverWindow(string text)
	{
		SetCatOverWindow(false);
		catOverWindow.text = text;
		catOverWindow.Open();
	}

	/// <summary>
	/// With buttons, the text is lifted 30 units to make room for them. Passing true only moves the
	/// text; callers enable the buttons they need themselves.
	/// </summary>
	private void SetCatOverWindow(bool buttonActive)
	{
		pos = catOverWindow.textMesh.transform.localPosition;
		
		pos.y = buttonActive ? 30f : 0f;

		catOverWindow.textMesh.transform.localPosition = pos;

		if(buttonActive == false)
		{
			catSelectWindow.catBuyButtonObject.SetActive(buttonActive);
			catSelectWindow.selectButtonObject.SetActive(buttonActive);
		}
	}

	public void OpenMenuWindow()
	{
		menuWindow.Open();
	}

	/// <summary>
	/// True when any cached window is active in the hierarchy. Destroyed entries read as null and
	/// are skipped, and before Start fills the cache the result is false.
	/// </summary>
	public bool CheckWindowOpen()
	{
        if (messageWindowList != null)
        {
            for (int i = 0, imax = messageWindowList.Length; i < imax; i++)
            {
                if (messageWindowList[i] == null)
                {
                    continue;
                }

                if (messageWindowList[i].GetWindowActiveInHierarchy())
                {
                    return true;
                }
            }
        }

		return false;
	}

	public bool CheckEmptyCollisionCatch()
	{
		return emptyCollision.catchFlag;
	}

	public bool CheckCatsCatch()
	{
		// The check across all cats is delegated to the template, which is inactive itself.
		return catBase.CheckCatchAll();
	}

    public bool CheckItemCatch()
    {
        for (int i = 0, imax = moveItemList.Count; i < imax; i++)
        {
            if (moveItemList[i] != null && moveItemList[i].gameObject.activeInHierarchy)
            {
                if (moveItemList[i].catchFlag)
                {
                    return true;
                }
            }
        }

        return false;
    }

    public void InitStationaryNotCat()
    {
        emptyCollision.InitStationary();
    }

	/// <summary>
	/// Toggles one cat in the cage. If it is already active here, it is hidden, the icon check is
	/// cleared, catNum goes down, and it is marked Get. If not, and there is room, the first hidden
	/// slot takes it and it is marked with this cage. If the cage is full, a capacity upgrade is
	/// offered. Returns false only when no icon exists or the cage is full.
	/// </summary>
	public bool ChangeCatAtlas(int catNo, int identityNo, float scale)
	{
		CatIcon catIcon = catSelectWindow.GetCatIcon(catNo, identityNo);

		if(catIcon == null)
		{
			return false;
		}

		// The removal pass runs first, so selecting a cat that is already shown removes it instead
		// of adding a copy.
		for(int i=0;i<CreateCatMax;i++)
		{
			if(catList[i].gameObject.activeInHierarchy)
			{
                if (catList[i].catNo == catNo && catList[i].identityNo == identityNo)
                {
                    catList[i].gameObject.SetActive(false);
                    // Rotation is reset so the cat does not keep a tilt from being dragged when it
                    // is shown again.
                    catList[i].gameObject.transform.localEulerAngles = Vector3.zero;
                    catIcon.checkSprite.gameObject.SetActive(false);
                    catNum--;
                    SaveData.instance.UpdateItemUseFlag(ORMAccess.CategoryType.Cat, catNo, identityNo, ORMAccess.UseFlagType.Get);
                    return true;
                }
			}
		}

        // If catNum is below capacity but no slot is hidden, the loop finds nothing and the method
        // still returns true.
        if (catNum < SaveData.instance.data.catCapacityCurrent) 
        {
            for(int i=0;i<CreateCatMax;i++)
		    {
			    if(catList[i].gameObject.activeInHierarchy == false)
			    {
				    catList[i].gameObject.SetActive(true);
                    // A slot keeps its old position only if it last held this same cat, so a cat
                    // taken out and put back returns to where it was.
                    if (catList[i].catNo != catNo || catList[i].identityNo != identityNo)
				    {
					    catList[i].gameObject.transform.localPosition = GetRandomPosition();
				    }

                    catList[i].catNo = catNo;
				    catList[i].identityNo = identityNo;
				    catList[i].scale = scale;
				    catList[i].ChangeAtlas(catNo, identityNo);
                    catList[i].ChangeMotion(CatManager.MotionType.None);
                    // The saved row gives state01 and state02, so the restored cat's info matches
                    // the save rather than the slot's old occupant.
                    Tbl_User_Item _tbl_User_Item = SaveData.instance.oRMAccess.GetDataItemOne(ORMAccess.CategoryType.Cat, catNo, identityNo);

                    catList[i].ChangeInfo(_tbl_User_Item.state01, _tbl_User_Item.state02);


                    catIcon.checkSprite.gameObject.SetActive(true);
                    catNum++;
                    SaveData.instance.UpdateItemUseFlag(ORMAccess.CategoryType.Cat, catNo, identityNo, (ORMAccess.UseFlagType)cageNo);
                    // Releasing a cat moves the first-run tutorial to step 2. SetFinger ignores
                    // this outside the tutorial.
                    SetFinger(2);
                    break;
			    }
		    }
        }
        else 
        {
            OpenCatMaxUp();
            return false;
        }

		return true;
	}

    /// <summary>
    /// While capacity is below CreateCatMax, opens the diamond purchase for the next capacity step.
    /// At 12 it shows the "full" message instead.
    /// </summary>
    void OpenCatMaxUp()
    {
        if (CreateCatMax > SaveData.instance.data.catCapacityCurrent)
        {
            // This opens the purchase for the next capacity step. It relies on the CatCapacity
            // enum values being consecutive: a current capacity of 3 gives CatCapacity2 + 2.
            catSelectWindow.button.itemType = BuyDiamondButton.ItemType.CatCapacity2 + SaveData.instance.data.catCapacityCurrent - 1;
            catSelectWindow.button.OpenBuyWindow();
        }
        else
        {
            OpenCatOverWindow(MainManager.instance.GetLanguageIsJapanese(false) ? "にゃんこがいっぱいです。\nこれ以上拡張出来ません。" : "Cat is full!");
        }
    }

    /// <summary>
    /// A false result from SendGetCatData shows the busy message. On success, the waiting message
    /// opens with its back button hidden, and catSelectWindow.SetUseFlag is passed along to the
    /// request.
    /// </summary>
    public void CatOpenCommunication(int catNo, int identityNo, int scale)
    {
        if(!SaveData.instance.SendGetCatData(catNo, identityNo, scale, ORMAccess.CategoryType.Cat, catSelectWindow.SetUseFlag))
        {
            OpenCatOverWindow(MainManager.instance.GetLanguageIsJapanese(false) ? "他のにゃんこが通信してるよ。" : "Others cat communicating");
        }
        else
        {
            OpenCatOverWindow(MainManager.instance.GetLanguageIsJapanese(false) ? "通信しています。" : "Communicating.");
            catSelectWindow.catOverBackButton.SetActive(false);
        }
    }

    /// <summary>
    /// Opens the message with no buttons, then turns the buy button back on and lifts the text only
    /// when asked to.
    /// </summary>
    public void DispCatOpenDescription(string openDescription, bool catBuyButtonActive)
    {
        OpenCatOverWindow(openDescription);

        if (catBuyButtonActive)
        {
            SetCatOverWindow(true);
            catSelectWindow.catBuyButtonObject.SetActive(true);
        }
    }

    /// <summary>
    /// The goodbye button is added only when the cat select window itself is closed. Otherwise the
    /// message shows without buttons.
    /// </summary>
    public void BabyCatMaxOpenDescription(string openDescription)
    {
        OpenCatOverWindow(openDescription);

        if (catSelectWindow.catSelectWindow.GetWindowActiveInHierarchy() == false)
        {
            SetCatOverWindow(true);
            catSelectWindow.selectButtonObject.SetActive(true);
            catSelectWindow.selectButtonLabel.text = MainManager.instance.GetLanguageIsJapanese(true) ? "お別れする" : "Good bye";
        }
    }

    void DebugCatButton()
    {
    }

    // チュートリアル
    void InitTutorial()
    {
		if(VisitManager.VisitMode)
		{
			return;
		}

        if (catHelpManager.HelpFlag == false)
        {
            if (catNum > 0 || CatManager.StrokeNum > 0)
            {
                // 撫でているなら回避
                CatTutorialFlag = true;
                catHelpManager.HelpFlag = true;
                trainingTutorialFlag = false;
                nameInputWindow.Start();
                tutorialMessage.SetActive(false);
                return;
            }

            catHelpManager.OpenHelp();
        } else if (CatTutorialFlag == false) {
            InitFinger();
        }
    }

    /// <summary>
    /// Runs only while the first tutorial is active. The finger hides while the name input panel is
    /// open. At step 9 it follows the first cat, or drops to step 1 if that cat is hidden. The
    /// balloon sits on the half of the screen opposite the finger: a finger at y 0 or above puts it
    /// at y -200.
    /// </summary>
    void UpdateTutorial()
    {
        if (tutorialFlag)
        {
            finger.gameObject.SetActive(nameInputMessageWindowPanel.gameObject.activeSelf == false);
            
            if (fingerIndex == 9)
            {
                if (catList[0].gameObject.activeInHierarchy)
                {
                    finger.transform.localPosition = new Vector3(catList[0].transform.localPosition.x, catList[0].transform.localPosition.y + 70f, catList[0].transform.localPosition.z);

                }
                else
                {
                    SetFinger(1);
                }
            }

            if (finger.transform.localPosition.y >= 0f)
            {
                tutorialMessage.transform.localPosition = new Vector3(0f, -200f, tutorialMessage.transform.localPosition.z);
            }
            else
            {
                tutorialMessage.transform.localPosition = new Vector3(0f, 200f, tutorialMessage.transform.localPosition.z);
            }

            if (MainManager.Japanese(false))
            {
                if (tutorialMessageListJp != null && tutorialMessageListJp.Count > fingerIndex && tutorialMessageListJp[fingerIndex] != null)
                {
                    if(tutorialMessage != null)
                    {
                        tutorialMessage.SetActive(tutorialMessageListJp[fingerIndex].Length > 0);
                    }

                    if (tutorialLabel != null)
                    {
                        tutorialLabel.text = tutorialMessageListJp[fingerIndex];
                    }
                }
            }
            else
            {
                if (tutorialMessageListEn != null && tutorialMessageListEn.Count > fingerIndex && tutorialMessageListEn[fingerIndex] != null)
                {
                    if (tutorialMessage != null)
                    {
                        tutorialMessage.SetActive(tutorialMessageListEn[fingerIndex].Length > 0);
                    }

                    if (tutorialLabel != null)
                    {
                        tutorialLabel.text = tutorialMessageListEn[fingerIndex];
                    }
                }
            }

            // For steps with text in both languages, the finger and balloon are hidden while the
            // help paper or name panel is up and shown otherwise. This overrides the visibility
            // set earlier in the frame.
            if (fingerIndex > -1 && tutorialMessageListJp[fingerIndex].Length > 0 && tutorialMessageListEn[fingerIndex].Length > 0 && catHelpManager != null && catHelpManager.helpPaper != null && nameInputMessageWindowPanel != null)
            {
                if (catHelpManager.helpPaper.activeSelf || nameInputMessageWindowPanel.gameObject.activeSelf)
                {
                    if (finger != null)
                    {
                        finger.gameObject.SetActive(false);
                    }
                    if (tutorialMessage != null)
                    {
                        tutorialMessage.SetActive(false);
                    }
                }
                else
                {
                    if (finger != null)
                    {
                        finger.gameObject.SetActive(true);
                    }
                    if (tutorialMessage != null)
                    {
                        tutorialMessage.SetActive(true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Starts the first tutorial only when the save has cat 1 with identity 0. A use_flag of 0
    /// jumps straight to the bowl steps: step 8 with the shop button disabled if the bowl is
    /// placed, step 4 otherwise. Any other value starts at step 0 and locks the cat list scrolling
    /// so the player has to use the highlighted cat.
    /// </summary>
    void InitFinger()
    {
        Tbl_User_Item tbl_User_Item = SaveData.instance.oRMAccess.GetDataItemOne(ORMAccess.CategoryType.Cat, 1, 0);
        if (tbl_User_Item != null)
        {
            tutorialFlag = true;

            tutorialMessage.SetActive(true);

            if (tbl_User_Item.use_flag == 0)
            {
                if (bowl.gameObject.activeInHierarchy)
                {
                    SetFinger(8);

                    if (furnitureShopButtonCollider != null)
                    {
                        furnitureShopButtonCollider.enabled = false;
                    }
                }
                else
                {
                    SetFinger(4);
                }

                trainingTutorialFlag = true;
            }
            else
            {
                SetFinger(0);
                catDraggablePanel.enabled = false;
            }

            // Shop scrolling is locked during the tutorial so the highlighted bowl stays where the
            // finger points.
            if (shopDraggablePanel && shopTabDraggablePanel)
            {
                shopDraggablePanel.enabled = false;
                shopTabDraggablePanel.enabled = false;
            }
        }
    }

    /// <summary>
    /// Once the tutorial is finished this does nothing. With a cat out, it moves on to the bowl
    /// steps and unlocks the cat list. With none out, it points back to step 0.
    /// </summary>
    void CheckCatDisp()
    {
        if (CatTutorialFlag)
        {
            return;
        }

        if (catNum > 0)
        {
            if (bowl.gameObject.activeInHierarchy)
            {
                SetFinger(8);

                if (furnitureShopButtonCollider != null)
                {
                    furnitureShopButtonCollider.enabled = false;
                }
            }
            else
            {
                SetFinger(4);
            }

            trainingTutorialFlag = true;
            catDraggablePanel.enabled = true;
        }
        else
        {
            SetFinger(0);
        }
    }

    /// <summary>
    /// Only during the bowl steps: step 8 with the shop button disabled when the bowl is placed,
    /// step 4 to go to the shop when it is not.
    /// </summary>
    void CheckBowlDisp()
    {
        if (trainingTutorialFlag == false)
        {
            return;
        }

        if (bowl.gameObject.activeInHierarchy)
        {
            SetFinger(8);

            if (furnitureShopButtonCollider != null)
            {
                furnitureShopButtonCollider.enabled = false;
            }
        }
        else
        {
            SetFinger(4);
        }
    }

    /// <summary>
    /// After the shop button is pressed: step 7 (no balloon) if the bowl is already placed, step 6
    /// if the shop opened on the bowl tab, and step 5 to ask for that tab otherwise.
    /// </summary>
    void ClickShopButton()
    {
        if (trainingTutorialFlag == false)
        {
            return;
        }

        if (bowl.gameObject.activeInHierarchy)
        {
            SetFinger(7);
        }
        else if (furniturShopWindow.baseCategory != BuyDiamondWindow.Category.Bowl)
        {
            SetFinger(5);
        }
        else
        {
            SetFinger(6);
        }
    }

    /// <summary>
    /// Same outcome as ClickShopButton, with the bowl-tab test written the other way round.
    /// </summary>
    void ClickShopUseButton()
    {
        if (trainingTutorialFlag == false)
        {
            return;
        }

        if (bowl.gameObject.activeInHierarchy)
        {
            SetFinger(7);
        }
        else if (furniturShopWindow.baseCategory == BuyDiamondWindow.Category.Bowl)
        {
            SetFinger(6);
        }
        else
        {
            SetFinger(5);
        }
    }

    /// <summary>
    /// Ends the first tutorial. SetFinger(3) has to come before CatTutorialFlag is set, because
    /// SetFinger returns early once the flag is true.
    /// </summary>
    public void ClickBowl()
    {
        if (trainingTutorialFlag == false)
        {
            return;
        }

        SetFinger(3);
        CatTutorialFlag = true;
        trainingTutorialFlag = false;
    }

    /// <summary>
    /// Tab changes inside the shop: choosing the bowl tab moves to step 6, other tabs return to
    /// step 5, and a bowl that is already placed gives step 7.
    /// </summary>
    public void ClickShopBowlTab(BuyDiamondWindow.Category category)
    {
        if (trainingTutorialFlag == false)
        {
            return;
        }

        if (bowl.gameObject.activeInHierarchy)
        {
            SetFinger(7);
        }
        else if (category == BuyDiamondWindow.Category.Bowl)
        {
            SetFinger(6);
        }
        else
        {
            SetFinger(5);
        }
    }

    /// <summary>
    /// Stroking at step 9 moves on to the bowl steps: step 8 if a bowl is out, step 4 otherwise.
    /// </summary>
    public void HamsterStrokeTutorial()
    {
        if (fingerIndex == 9)
        {
            if (bowl.gameObject.activeInHierarchy)
            {
                SetFinger(8);
            }
            else
            {
                SetFinger(4);
            }

            trainingTutorialFlag = true;
        }
    }

    /// <summary>
    /// Text overload for callers that pass the step as a string. int.Parse throws on text that is
    /// not a number.
    /// </summary>
    private void SetFinger(string index)
    {
        SetFinger(int.Parse(index));
    }
    /// <summary>
    /// Does nothing unless the first tutorial is running and not finished. Otherwise it moves the
    /// finger for the given step and records the step for UpdateTutorial's message lookup.
    /// </summary>
    private void SetFinger(int index)
    {
        if (tutorialFlag == false)
        {
            return;
        }

        if (CatTutorialFlag)
        {
            return;
        }

        // Steps 0 to 2 point at releasing and tapping the first cat. They are ignored once the
        // bowl part of the tutorial has started, or while the stroke step 9 is active and the
        // first cat is shown, so a late cat event cannot pull the finger back.
        if((index == 0 || index == 1 || index == 2))
        {
            if (trainingTutorialFlag)
            {
                return;
            }

            if (fingerIndex == 9 && catList[0].gameObject.activeInHierarchy)
            {
                return;
            }
        }

        // The step is stored before the range check, so an out-of-range index still changes
        // fingerIndex but leaves the finger where it is.
        fingerIndex = index;
        if (fingerPos.Count <= index || fingerRot.Count <= index ||  index < 0)
        {
            return;
        }

        finger.gameObject.SetActive(true);
        // Steps 8 and 9 point 50 units above the bowl wherever it was placed, instead of using a
        // fixed table entry.
        if(index == 8)
        {
            finger.transform.localPosition = bowl.gameObject.transform.localPosition + new Vector3(0f, 50f, 0f);
        }
        else if (index == 9)
        {
            finger.transform.localPosition = bowl.gameObject.transform.localPosition + new Vector3(0f, 50f, 0f);
        }
        else
        {
            finger.transform.localPosition = fingerPos[fingerIndex];

            if (bannerAdBalance != null && bannerAdBalance.success)
            {
                // 特定の箇所のみ位置を変える
                if (index == 3 || index == 4)
                {
                    // Only steps 3 and 4 move with the banner shift, since the targets they point
                    // at are assumed to move with it.
                    finger.transform.localPosition += bannerAdBalance.differencePos;
                }
            }
        }

        finger.transform.localEulerAngles = fingerRot[fingerIndex];
    }

    /// <summary>
    /// If the first tutorial is unfinished, the name input opens when no name has been entered yet,
    /// and then the finger starts.
    /// </summary>
    void EndPaper()
    {
        if (CatTutorialFlag == false && NameInputWindow.AlreadyNameInputFlag == false)
        {
            nameInputWindow.Start();
        }

        if (CatTutorialFlag == false)
        {
            InitFinger();
        }
    }

    // アチーブ
    void DebugAchieveButton()
    {
        unlockManager.UnlockAchieve(BuyDiamondWindow.Category.Diamond, 1, 1);
    }

    /// <summary>
    /// The status window opens only for cats whose icon is unlocked. The description label is
    /// refreshed before the window opens.
    /// </summary>
    public void OpenCatStatusWindow(int catNo, int identityNo, float scale)
    {
        CatIcon catIcon = catSelectWindow.GetCatIcon(catNo, identityNo);

        if (catIcon == null)
        {
            return;
        }

        if (catIcon.lockSprite.gameObject.activeSelf == false)
        {
            
            catSelectWindow.SetDesLabel();
            catStatusWindow.Open(catNo, identityNo, scale, catIcon);
        }
    }

    // 家具系のアニメーション

    // 家具初期化
    void InitItem()
    {
        // ベッド
        if (bed != null && bed.stationaryMove != null)
        {
            bed.stationaryMove.catchAction = CatchBed;
        }
        // ボール
        if (ball != null && ball.stationaryMove != null)
        {
            ball.stationaryMove.catchAction = CatchBall;
            ball.stationaryMove.throwAction = ThrowBall;
            ball.stationaryMove.stopAction = StopBall;
        }
        // つまようじスタンド
        if (stand != null && stand.stationaryMove != null)
        {
            stand.stationaryMove.catchAction = CatchStand;
        }
        // つまようじソファー
        if (sofa != null && sofa.stationaryMove != null)
        {
            sofa.stationaryMove.catchAction = CatchSofa;
        }
    }
    
    // ベッド
    void CatchBed(Vector3 movePos)
    {
        List<CatManager> tmpCatList = GetCatManagerList();
        for (int i = 0; i < tmpCatList.Count; i++)
        {
            if (tmpCatList[i].gameObject.activeInHierarchy && tmpCatList[i].bedSleepFlag)
            {
                tmpCatList[i].SetItemPos(movePos);
            }
        }
    }

    /// <summary>
    /// True if any active cat, the hamster included, is sleeping on the bed.
    /// </summary>
    public bool CheckBedSleepCat()
    {
        List<CatManager> tmpCatList = GetCatManagerList();
        for (int i = 0, imax = tmpCatList.Count; i < imax; i++)
        {
            if(tmpCatList[i] == null)
            {
                continue;
            }

            if (tmpCatList[i].gameObject.activeInHierarchy && tmpCatList[i].bedSleepFlag)
            {
                return true;
            }
        }

        return false;
    }

    public bool CheckDangleToyCat()
    {
        List<CatManager> tmpCatList = GetCatManagerList();
        for (int i = 0, imax = tmpCatList.Count; i < imax; i++)
        {
            if (tmpCatList[i] == null)
            {
                continue;
            }

            if (tmpCatList[i].gameObject.activeInHierarchy && tmpCatList[i].dangleToyFlag)
            {
                return true;
            }
        }

        return false;
    }

    public bool CheckBoardNailCat()
    {
        List<CatManager> tmpCatList = GetCatManagerList();
        for (int i = 0, imax = tmpCatList.Count; i < imax; i++)
        {
            if (tmpCatList[i] == null)
            {
                continue;
            }

            if (tmpCatList[i].gameObject.activeInHierarchy && tmpCatList[i].boardNailFlag)
            {
                return true;
            }
        }

        return false;
    }

    // お手玉
    void CatchBall(Vector3 ballPos)
    {
        CatManager ballCatManager = catBase.CheckSeeBallCat();
        if (ballCatManager == null)
        {
            List<CatManager> tmpCatList = GetCatManagerList();
            float tmpNum = 99999f;
            float distance = 99999f;
            for (int i = 0; i < tmpCatList.Count; i++)
            {
                if (tmpCatList[i].gameObject.activeInHierarchy && tmpCatList[i].CheckDoubleTouchCome())
                {
                    distance = Vector2.Distance(tmpCatList[i].gameObject.transform.localPosition, ballPos);
                    if (tmpNum > distance)
                    {
                        tmpNum = distance;
                        ballCatManager = tmpCatList[i];
                    }
                }
            }
        }

        if (ballCatManager != null)
        {
            ballCatManager.SetBall(ballPos);
        }
    }

    /// <summary>
    /// Every active cat watching the ball chases the throw. The ball spins at minus half its z
    /// value: a z of 40 gives a spin of -20.
    /// </summary>
    void ThrowBall(Vector3 ballPos)
    {
        List<CatManager> tmpCatList = GetCatManagerList();
        for (int i = 0; i < tmpCatList.Count; i++)
        {
            if (tmpCatList[i].gameObject.activeInHierarchy && tmpCatList[i].ballSeeFlag)
            {
                tmpCatList[i].SetTouchVelocityBall(ballPos);
            }
        }

        ball.SetRotate(true, -ballPos.z / 2f);
    }

    void StopBall(Vector3 ballPos)
    {
        ball.SetRotate(false, 0f);
    }

    // つまようじスタンド
    void CatchStand(Vector3 movePos)
    {
        List<CatManager> tmpCatList = GetCatManagerList();
        for (int i = 0; i < tmpCatList.Count; i++)
        {
            if (tmpCatList[i].gameObject.activeInHierarchy && tmpCatList[i].standFlag)
            {
                tmpCatList[i].SetItemPos(movePos);
            }
        }
    }

    /// <summary>
    /// True if any active cat, the hamster included, is sitting on the stand.
    /// </summary>
    public bool CheckStandCat()
    {
        List<CatManager> tmpCatList = GetCatManagerList();
        for (int i = 0; i < tmpCatList.Count; i++)
        {
            if (tmpCatList[i].gameObject.activeInHierarchy && tmpCatList[i].standFlag)
            {
                return true;
            }
        }

        return false;
    }

    // つまようじソファー
    void CatchSofa(Vector3 movePos)
    {
        List<CatManager> tmpCatList = GetCatManagerList();
        for (int i = 0; i < tmpCatList.Count; i++)
        {
            if (tmpCatList[i].gameObject.activeInHierarchy && tmpCatList[i].sofaFlag)
            {
                tmpCatList[i].SetItemPos(movePos);
            }
        }
    }

    public bool CheckSofaCat()
    {
        List<CatManager> tmpCatList = GetCatManagerList();
        for (int i = 0; i < tmpCatList.Count; i++)
        {
            if (tmpCatList[i].gameObject.activeInHierarchy && tmpCatList[i].sofaFlag)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Sends a bought item to the matching furniture. Food and Toy change the second sprite on the
    /// bowl and dangle toy. Cats, and categories not listed here, change nothing.
    /// </summary>
    public void ChangeFurnitureSprite(BuyDiamondWindow.Category category, int itemId)
    {
        switch (category)
        {
            case BuyDiamondWindow.Category.Cat:
                break;

            case BuyDiamondWindow.Category.Bed:
                bed.ChangeSprite(itemId);
                break;

            case BuyDiamondWindow.Category.Bowl:
                bowl.ChangeSprite(itemId);
                break;

            case BuyDiamondWindow.Category.Board:
                board.ChangeSprite(itemId);
                break;

            case BuyDiamondWindow.Category.Floor:
                floor.ChangeSprite(itemId);
                break;

            case BuyDiamondWindow.Category.Curtain:
                curtain.ChangeSprite(itemId);
                break;

            case BuyDiamondWindow.Category.Food:
                bowl.ChangeFoodSprite(itemId);
                break;

            case BuyDiamondWindow.Category.Wall:
                wall.ChangeSprite(itemId);
                break;

            case BuyDiamondWindow.Category.Window:
                window.ChangeSprite(itemId);
                break;

            case BuyDiamondWindow.Category.Mat:
                mat.ChangeSprite(itemId);
                break;

            case BuyDiamondWindow.Category.Dangle:
                dangleToy.ChangeSprite(itemId);
                break;

            case BuyDiamondWindow.Category.Toy:
                dangleToy.ChangeToySprite(itemId);
                break;

            case BuyDiamondWindow.Category.Ball:
                ball.ChangeSprite(itemId);
                break;

            case BuyDiamondWindow.Category.Stand:
                stand.ChangeSprite(itemId);
                break;

            case BuyDiamondWindow.Category.Sofa:
                sofa.ChangeSprite(itemId);
                break;

            case BuyDiamondWindow.Category.Slide:
                slide.ChangeSprite(itemId);
                break;
        }
    }

    // 奥行きにより深度を変更
    void UpdateCatDepth()
    {
        List<CatManager> tmpCatList = new List<CatManager>();
        List<CatObject> catPosList = new List<CatObject>();
        for (int i = 0, imax = catList.Count; i < imax; i++)
        {
            if (catList[i] == null || catList[i].gameObject.activeInHierarchy == false)
            {
                continue;
            }

            tmpCatList.Add(catList[i]);

            catPosList.Add(new CatObject(catList[i].transform.localPosition, catList[i].panel));
        }

        // 家具
        if (dangleToy != null && dangleToy.gameObject.activeInHierarchy)
        {
            // The dangle toy is sorted as if it were 20 units lower than it is, which shifts where
            // it falls among the cats.
            catPosList.Add(new CatObject(dangleToy.transform.localPosition + Vector3.down * 20f, dangleToy.panel));
        }
        if (ball != null && ball.gameObject.activeInHierarchy)
        {
            catPosList.Add(new CatObject(ball.transform.localPosition, ball.panel));
        }
        if (stand != null && stand.gameObject.activeInHierarchy)
        {
            catPosList.Add(new CatObject(stand.transform.localPosition, stand.panel));
        }
        if (sofa != null && sofa.gameObject.activeInHierarchy)
        {
            catPosList.Add(new CatObject(sofa.transform.localPosition, sofa.panel));
        }
        if (slide != null && slide.gameObject.activeInHierarchy)
        {
            catPosList.Add(new CatObject(slide.transform.localPosition, slide.panel));
        }
        
        // 着せ替えシーンのハムスター
        if (hamsterAnimation != null && hamsterAnimation.gameObject.activeInHierarchy)
        {
            catPosList.Add(new CatObject(hamsterAnimation.transform.localPosition, hamsterAnimation.panel));
            tmpCatList.Add(hamsterAnimation);
        }

        catPosList.Sort(
            delegate(CatObject a, CatObject b)
            {
                // Sorts by y from high to low. Because of the int casts, objects less than one
                // unit apart in y compare as equal.
                return (int)b.pos.y - (int)a.pos.y;
            }
        );

        for (int i = 0, imax = catPosList.Count; i < imax; i++)
        {
            if (catPosList[i] == null || catPosList[i].panel == null)
            {
                continue;
            }
            catPosList[i].panel.depth = i + DepthMin;
        }

        // 一部の家具を調整
        for (int i = 0, imax = tmpCatList.Count; i < imax; i++)
        {
            if (tmpCatList[i] == null)
            {
                continue;
            }

            if (tmpCatList[i].slideFlag)
            {
                tmpCatList[i].panel.depth = slide.panel.depth + 1;
            }

            if (tmpCatList[i].sofaFlag)
            {
                tmpCatList[i].panel.depth = sofa.panel.depth + 1;
            }

            if (tmpCatList[i].standFlag)
            {
                tmpCatList[i].panel.depth = stand.panel.depth + 1;
            }
            
        }

        // Heart
        int depthMax = catPosList.Count * 2 + DepthMin;
        for (int i = 0, imax = tmpCatList.Count; i < imax; i++)
        {
            if (tmpCatList[i] == null)
            {
                continue;
            }

            if (tmpCatList[i].catchFlag)
            {
                tmpCatList[i].catSprite.depth = depthMax + 1;
            }

            tmpCatList[i].heartSprite.depth = depthMax;
            if (tmpCatList[i].exclamationSprite != null)
            {
                tmpCatList[i].exclamationSprite.depth = depthMax;
            }
        }

        catPosList.Clear();
        catPosList = null;

        tmpCatList.Clear();
        tmpCatList = null;

        ChangeItemDepth(dangleToy);
        ChangeItemDepth(ball);
        ChangeItemDepth(stand);
        ChangeItemDepth(sofa);
        ChangeItemDepth(slide);
    }

    /// <summary>
    /// Sets the item's z from its y on a scale of 100 per 800 units: y 400 adds 0, y 0 adds -50, y
    /// -400 adds -100, all relative to the template cat's z.
    /// </summary>
    private void ChangeItemDepth(FurnitureManager item)
    {
        if(item == null)
        {
            return;
        }

        pos = item.gameObject.transform.localPosition;
        pos.z = catBase.transform.localPosition.z;
        pos.z += (pos.y - 400f) / 800f * 100f;
        item.gameObject.transform.localPosition = pos;
    }

    // ライフ切れウインドウ
    public void OpenUserTiredWindow()
    {
        if (SaveData.instance.data.chancePoint <= 0 && TiredFirst)
        {
            OpenUserTiredMaxWindow();
        }
        else
        {
            if (userTiredMaxWindow.openFlag)
            {
                return;
            }
            
            userTiredWindow.text = MainManager.instance.GetLanguageIsJapanese(false) ? "ねこちゃんが疲れました。" : "Cat was tired.";
            userTiredWindow.openFlag = true;
        }
    }

    /// <summary>
    /// Opens at most once while TiredFirst stays false, and never while the plain tired window is
    /// flagged open.
    /// </summary>
    public void OpenUserTiredMaxWindow()
    {
        if (TiredFirst == false || userTiredWindow.openFlag)
        {
            return;
        }

        TiredFirst = false;

        userTiredMaxWindow.text = MainManager.instance.GetLanguageIsJapanese(false) ? "ねこちゃんの元気がないよ。\nライフ回復までもう少し待ってね。\n回復しないと撫で数は増えないよ。" : "Cat was tired.\nPlease wait until life recovery.\nWill not increase the number of times you have stroked until recovery.";
        buyLifeLabel.text = MainManager.instance.GetLanguageIsJapanese(false) ? "今すぐ撫でる" : "Let's stroked";
        userTiredMaxWindow.openFlag = true;
    }

    // 撫で数表示
    public void PlayStrokeNum()
    {
        strokeNumDispTimer = StrokeNumDispTime;
    }

    /// <summary>
    /// While the roulette button is shown, the counter stays hidden. Trace with these constants:
    /// alpha climbs from 0 to 1 over the first 0.5 s, then timer / 0.5 stays above 1 and is capped
    /// at 0.95 until the timer drops below 0.5 s, after which it fades to 0.
    /// </summary>
    void UpdateStrokeNumLabel()
    {
        if(strokeNumLabel == null || strokeNumSprite == null)
        {
            return;
        }

        if (rouletteButton != null && rouletteButton.activeInHierarchy)
        {
            strokeNumSprite.alpha = 0f;
            strokeNumStartClearDsipTimer = 0f;
            return;
        }

        if (strokeNumDispTimer > 0f)
        {
            strokeNumDispTimer -= Time.deltaTime;
            if (strokeNumDispTimer <= 0f)
            {
                strokeNumDispTimer = 0f;
            }

            float checkAlpha = 0f;

            if (strokeNumStartClearDsipTimer < StrokeNumStartClearlyDispTime && strokeNumDispTimer >= StrokeNumClearlyDispTime)
            {
                strokeNumStartClearDsipTimer += Time.deltaTime;
                checkAlpha = strokeNumStartClearDsipTimer / StrokeNumStartClearlyDispTime;
            }
            else
            {
                float castTimer = StrokeNumDispTime - StrokeNumClearlyDispTime;
                // Prevents division by zero if the two display constants were set equal.
                if (castTimer <= 0f)
                {
                    castTimer = 0.001f;
                }

                checkAlpha = strokeNumDispTimer / castTimer;

                // Tracks the fade-in timer against the current alpha, so a PlayStrokeNum during
                // fade-out ramps up from what is on screen. Example: at alpha 0.4 the timer
                // becomes 0.2 s, and fade-in continues from 0.4.
                strokeNumStartClearDsipTimer = (checkAlpha) * StrokeNumStartClearlyDispTime;
            }

            strokeNumSprite.alpha = checkAlpha;
            strokeNumLabel.text = CatManager.StrokeNum + string.Empty;

            if(strokeNumSprite.alpha > 0.95f)
            {
                strokeNumSprite.alpha = 0.95f;
            }
        }
        else
        {
            strokeNumSprite.alpha = 0f;
            strokeNumStartClearDsipTimer = 0f;
        }
    }

    /// <summary>
    /// Runs at most once per request. It checks the achievement for the current capacity and
    /// unlocks its reward when the reward count is positive.
    /// </summary>
    void CheckAchieveCatCapacity()
    {
        if (CheckAchieveCatCapacityFlag == false)
        {
            return;
        }

        CheckAchieveCatCapacityFlag = false;
        AchieveManager.Achieve achieve = AchieveManager.CheckAchieve(AchieveManager.AchieveType.CatCapacity, SaveData.instance.data.catCapacityCurrent);
        if (achieve != null && achieve.itemNum > 0)
        {
            unlockManager.UnlockAchieve(achieve.itemCategory, achieve.itemId, achieve.itemNum);
        }
    }

    // ステージにいるネコリストをゲット
    public List<CatManager> GetCatManagerList()
    {
        List<CatManager> tmpCatManagerList = new List<CatManager>();
        if (catList != null)
        {
            tmpCatManagerList.AddRange(catList);
        }
        if (hamsterAnimation != null)
        {
            tmpCatManagerList.Add(hamsterAnimation);
        }

        return tmpCatManagerList;
    }

    // 着せ替えシーン用
    void InitDressUpScene()
    {
        for (int i = 0, imax = dressUpSceneObjectList.Count; i < imax; i++)
        {
            if (dressUpSceneObjectList[i] == null)
            {
                continue;
            }

            dressUpSceneObjectList[i].SetActive(DressUpScene);
        }

        for (int i = 0, imax = nomalCageObjectList.Count; i < imax; i++)
        {
            if (nomalCageObjectList[i] == null)
            {
                continue;
            }

            nomalCageObjectList[i].SetActive(DressUpScene == false);
        }
    }

	/// <summary>
	/// The static flag is flipped before the Cage scene reloads, so the next Start logs the other
	/// screen name and shows the other object set.
	/// </summary>
	void SetDressUpScene()
	{
		DressUpScene = !DressUpScene;
        SceneManager2.instance.Load("Cage");

        FingerPrefs.ClearAt(FingerPrefs.FingerType.Playground);
	}

    #region 要バナー移動対象制御
    /// <summary>
    /// Waits until the banner layout reports success. From then on it runs its body once: unless
    /// BannerDisp is set, it adds the offset to each listed piece of furniture and each pooled cat.
    /// </summary>
    void InitBannerAdBalance()
    {
        if (bannerAdBalance == null || bannerAdBalance.success == false || initBannerAdBalance)
        {
            return;
        }

        // 初期処理
        initBannerAdBalance = true;

        // バナー非表示ガチャ購入済みならそれ以上の表示制限をしない
        if (DiamondShop.BannerDisp)
        {
            return;
        }

        InitFurnitureBannerAdBalance(bowl);
        InitFurnitureBannerAdBalance(bed);
        InitFurnitureBannerAdBalance(board);
        InitFurnitureBannerAdBalance(mat);
        InitFurnitureBannerAdBalance(dangleToy);
        InitFurnitureBannerAdBalance(ball);
        InitFurnitureBannerAdBalance(stand);
        InitFurnitureBannerAdBalance(sofa);
        InitFurnitureBannerAdBalance(slide);

        for (int i = 0, imax = catList.Count; i < imax; i++)
        {
            if (catList[i] == null)
            {
                continue;
            }

            InitCatBannerAdBalance(catList[i]);
        }
    }

    void InitFurnitureBannerAdBalance(FurnitureManager furnitureManager)
    {
        if (furnitureManager == null || furnitureManager.stationaryMove == null)
        {
            return;
        }

        // The bounds are reset right after the gap changes, so the item's movement limits use the
        // new value.
        furnitureManager.stationaryMove.WallYUnderGap += WallYUnderCap;

        furnitureManager.stationaryMove.InitWallReset();
    }

    void InitCatBannerAdBalance(CatManager catManager)
    {
        if(catManager == null)
        {
            return;
        }
        
        catManager.WallYUnderGap += WallYUnderCap;

        // As for furniture, the cat's wall bounds are rebuilt so that its later movement uses the
        // new gap.
        catManager.InitWall();
    }

    /// <summary>
    /// While any cat sits on the stand, its sprites are fully hidden so the cat's own drawing
    /// replaces them. Otherwise they are fully shown.
    /// </summary>
    public void ChangeStandSprite()
    {
        if (stand == null)
        {
            return;
        }
        bool checkFlag = CheckStandCat();
        if (stand.useHideSprite != null)
        {
            stand.useHideSprite.alpha = checkFlag ? 0f : 1f;
        }

        if (stand.itemSprite != null)
        {
            stand.itemSprite.alpha = checkFlag ? 0f : 1f;
        }
    }

    public void ChangeSofaSprite()
    {
        if (sofa == null)
        {
            return;
        }
        bool checkFlag = CheckSofaCat();
        if (sofa.useHideSprite != null)
        {
            sofa.useHideSprite.alpha = checkFlag ? 0f : 1f;
        }

        if (sofa.itemSprite != null)
        {
            sofa.itemSprite.alpha = checkFlag ? 0f : 1f;
        }
    }

    #endregion

    #region 着せ替えチュートリアル

    /// <summary>
    /// Stored dress-up step. It reads 0 when the key was never written, and -1 means the tutorial
    /// is done or turned off. UpdateDressTutorial and SetDressUpMessage use it directly as an index
    /// into the message lists.
    /// </summary>
    public static int DressUpTutorialFlag
    {
        get { return PlayerPrefs.GetInt(DressUpTutorialFlagKey, 0); }
        set { PlayerPrefs.SetInt(DressUpTutorialFlagKey, value); }
    }

    /// <summary>
    /// Runs only outside visit mode. It requires the stored step not to be -1, the first tutorial
    /// to be finished, the first-run finger to be hidden, save data to exist, and the help to have
    /// been seen. Players counted as new below level 4 have the dress-up tutorial turned off.
    /// </summary>
    public void InitDressUpTutorial()
    {
        if (VisitManager.VisitMode)
        {
            return;
        }

        // 初期化済みなら回避
        if (DressUpTutorialFlag == -1 || CatTutorialFlag == false || finger.gameObject.activeInHierarchy)
        {
            return;
        }

        // セーブデータが無ければ回避
        if (SaveData.instance == null || SaveData.instance.data == null)
        {
            return;
        }

        // ヘルプをみていなかったら回避
        if (helpManager != null && helpManager.HelpFlag == false)
        {
            return;
        }

        // 初回チュートリアルは回避
        if (SaveData.instance.data.newUser != 1 || SaveData.instance.data.level >= 4)
        {
            // 無料だったら
            if (SaveData.instance.data.gachaFree == 0)
            {
                DressTutorialFinishFlag = true;

                if (DressUpScene)
                {
                    SetDressFinger(0);
                }
                else
                {
                    SetDressFinger(3);
                }
            }
            else
            {
                // 着せ替えを全員が被ってなかったら初期化済み
                for (int j = 0; j < 4; j++)
                {
                    List<int> dressList = new List<int>();

                    switch (j)
                    {
                        case 0:
                            if (SaveData.instance.headDressList == null)
                            {
                                return;
                            }

                            dressList = SaveData.instance.headDressList;
                            break;

                        case 1:
                            if (SaveData.instance.clothesDressList == null)
                            {
                                return;
                            }

                            dressList = SaveData.instance.clothesDressList;
                            break;

                        case 2:
                            if (SaveData.instance.faceDressList == null)
                            {
                                return;
                            }

                            dressList = SaveData.instance.faceDressList;
                            break;

                        case 3:
                            if (SaveData.instance.tailDressList == null)
                            {
                                return;
                            }

                            dressList = SaveData.instance.tailDressList;
                            break;
                    }

                    // マイナスの数値があるなら初期化しない
                    bool checkFlag = false;
                    for (int i = 0, imax = dressList.Count; i < imax; i++)
                    {
                        if (dressList[i] < 0)
                        {
                            checkFlag = true;
                            break;
                        }
                    }

                    if (checkFlag)
                    {
                        DressUpTutorialFlag = -1;
                        DressTutorialFinishFlag = false;
                        return;
                    }
                }

                if (DressUpScene)
                {
                    DressTutorialFinishFlag = true;

                    SetDressFinger(4);
                }
                else
                {
                    // 未初期化なら着せ替えボタンのマークを表示
                    DressTutorialFinishFlag = true;
                    SetDressFinger(3);
                }
            }
        }
        else
        {
            DressTutorialFinishFlag = false;
        }
    }

    public void SetDressFinger(string index)
    {
        SetDressFinger(int.Parse(index));
    }
    /// <summary>
    /// Moves the finger for a dress-up step and saves that step. Some steps redirect to another
    /// one, and every chain ends: step 3 goes to 0 only when gachaFree is 0, step 0 redirects only
    /// when gachaFree is 1, and steps 5 and 6 end at 7 or 5.
    /// </summary>
    public void SetDressFinger(int index)
    {
        if (index < 0 || DressTutorialFinishFlag == false || DressUpTutorialFlag < 0 || CatTutorialFlag == false)
        {
            return;
        }

        if (dressFinger != null)
        {
            if (fingerPosDress.Count > index)
            {
                dressFinger.transform.localPosition = fingerPosDress[index];
            }

            if (fingerRotDress.Count > index)
            {
                dressFinger.transform.localEulerAngles = fingerRotDress[index];
            }

            // Only step 0 moves with the banner shift.
            if (bannerAdBalance != null && bannerAdBalance.success)
            {
                // 特定の箇所のみ位置を変える
                if (index == 0)
                {
                    dressFinger.transform.localPosition += bannerAdBalance.differencePos;
                }
            }
            
            bool checkFlag = true;
            if (index == 0)
            {
                // 無料ガチャ引けるならその旨を伝えて外す
                if (SaveData.instance.data.gachaFree == 1)
                {
                    // ハムスターのドレスが着ているかチェック
                    if (SaveData.instance.GetDressUseNum() > 0)
                    {
                        SetDressFinger(7);
                        return;
                    }

                    if (orgFingerParent != null && dressFinger != null)
                    {
                        dressFinger.transform.parent = orgFingerParent;
                    }
                    SetDressFinger(4);
                    return;
                }
            }
            else if (index == 1)
            {
                // 有料ガチャ引けるならその旨を伝えて外す
                if (SaveData.instance != null && SaveData.instance.data != null && SaveData.instance.data.gachaFree == 1)
                {
                    SetDressFinger(2);
                    return;
                }
            }
            else if (index == 3)
            {
                // 2回目のチュートリアルじゃなければ回避
                if (DressUpTutorialFlag == 1 && SaveData.instance.data.gachaFree == 0)
                {
                    SetDressFinger(0);
                    return;
                }

                // ドレスアップシーンにいる
                if (DressUpScene)
                {
                    SetDressFinger(4);
                    return;
                }
            }
			else if (index == 5)
            {
                // 着せ替え装備品がないなら変更しない
                bool dressFlag = false;
                for (int j = 0; j < 4; j++)
                {
                    List<int> sampleList = new List<int>();
                    switch (j)
                    {
                        case 0:
                            if (SaveData.instance.headDressList == null)
                            {
                                return;
                            }
                            sampleList = SaveData.instance.headDressList;
                            dressUpTabOffsetX = -50f;
                            break;

                        case 1:
                            if (SaveData.instance.clothesDressList == null)
                            {
                                return;
                            }
                            sampleList = SaveData.instance.clothesDressList;
                            dressUpTabOffsetX = -150f;
                            break;

                        case 2:
                            if (SaveData.instance.faceDressList == null)
                            {
                                return;
                            }
                            sampleList = SaveData.instance.faceDressList;
                            dressUpTabOffsetX = 50f;
                            break;

                        case 3:
                            if (SaveData.instance.tailDressList == null)
                            {
                                return;
                            }
                            sampleList = SaveData.instance.tailDressList;
                            dressUpTabOffsetX = 150f;
                            break;
                    }

                    for (int i = 0, imax = sampleList.Count; i < imax; i++)
                    {
                        if (Mathf.Abs(sampleList[i]) > 0)
                        {
                            dressUpTabNo = j;
                            dressUpItemNo = i;
                            dressFlag = true;
                            break;
                        }
                    }

                    if (dressFlag)
                    {
                        break;
                    }

                }

                // 装備品がないならそれを伝えて回避
                if (dressFlag == false)
                {
                    SetDressFinger(7);
                    return;
                }

                if (dressFinger != null)
                {
                    if(orgFingerParent != null)
                    {
                        dressFinger.transform.parent = orgFingerParent.transform;
                    }
                    
                    dressFinger.transform.localScale = Vector3.one;
                    dressFinger.transform.localPosition = new Vector3(dressUpTabOffsetX, -5f, dressFinger.transform.localPosition.z);
                }
            }
            else if (index == 6)
            {
                // 着せ替え装備品がないなら変更しない
                bool dressFlag = false;
                for (int j = 0; j < 4; j++)
                {
                    List<int> sampleList = new List<int>();
                    switch (j)
                    {
                        case 0:
                            if (SaveData.instance.headDressList == null)
                            {
                                return;
                            }
                            sampleList = SaveData.instance.headDressList;
                            break;

                        case 1:
                            if (SaveData.instance.clothesDressList == null)
                            {
                                return;
                            }
                            sampleList = SaveData.instance.clothesDressList;
                            break;

                        case 2:
                            if (SaveData.instance.faceDressList == null)
                            {
                                return;
                            }
                            sampleList = SaveData.instance.faceDressList;
                            break;

                        case 3:
                            if (SaveData.instance.tailDressList == null)
                            {
                                return;
                            }
                            sampleList = SaveData.instance.tailDressList;
                            break;
                    }

                    for (int i = 0, imax = sampleList.Count; i < imax; i++)
                    {
                        if (Mathf.Abs(sampleList[i]) > 0)
                        {
                            dressFlag = true;
                            break;
                        }
                    }
                }

                // 装備品がないならそれを伝えて回避
                if (dressFlag == false)
                {
                    SetDressFinger(7);
                    return;
                }

                if (dressUpTabNo == (int)dressWindow.baseCategory)
                {
                    if (dressFinger != null)
                    {
                        if (orgFingerParent == null)
                        {
                            // Only the first reparenting records the parent, so repeated step 6
                            // calls do not overwrite it with dressItemParentObj.
                            orgFingerParent = dressFinger.transform.parent;
                        }

                        dressFinger.transform.parent = dressItemParentObj.transform;

                        // タブ内の座標のちょい上に固定
                        dressFinger.transform.localScale = Vector3.one * 0.8f;
                        dressFinger.transform.localPosition = dressWindow.dressUpItemList[dressUpItemNo].transform.localPosition + new Vector3(-5f, 55f, 0f);
                    }
                }
                else
                {
                    if (orgFingerParent != null && dressFinger != null)
                    {
                        dressFinger.transform.parent = orgFingerParent;
                    }

                    SetDressFinger(5);
                    
                    return;
                }
            }

            // Redirected calls have already returned, so only the step finally reached is saved
            // and shown.
            DressUpTutorialFlag = index;

            dressFinger.gameObject.SetActive(checkFlag);
            SetDressUpMessage(DressUpTutorialFlag);
        }
    }

    /// <summary>
    /// When the item just equipped is the one the finger pointed at, this shows the closing
    /// message, marks the tutorial done and moves the finger to step 7. The step has to be set to
    /// -1 first, because SetDressFingerTransform only acts at -1.
    /// </summary>
    public void EndDressTutorial(int no)
    {
        if (DressTutorialFinishFlag == false || CatTutorialFlag == false)
        {
            return;
        }

        // 出す装備が今の一番始めに表示されているやつだったら吹き出しを表示して装備するフリの指を外す
        if (dressWindow != null && (int)dressWindow.baseCategory == dressUpTabNo && dressWindow.dressUpItemList != null && dressWindow.dressUpItemList.Count > dressUpItemNo && dressWindow.dressUpItemList[dressUpItemNo] != null && dressWindow.dressUpItemList[dressUpItemNo].itemNo == no)
        {
            SetDressUpMessage(7);
            DressUpTutorialFlag = -1;
            SetDressFingerTransform(7);
        }
    }

    public void SetDressFingerTransform(string index)
    {
        SetDressFingerTransform(int.Parse(index));
    }
    /// <summary>
    /// Used only once the dress-up tutorial is marked done (-1) while the finish gate is still
    /// open. It restores the finger's parent, places the finger from the step tables and shows it.
    /// </summary>
    public void SetDressFingerTransform(int index)
    {
        if (DressUpTutorialFlag != -1 || DressTutorialFinishFlag == false)
        {
            return;
        }

        // 指を移動
        if (dressFinger != null)
        {
            if (orgFingerParent)
            {
                dressFinger.transform.parent = orgFingerParent;
            }

            dressFinger.transform.localPosition = fingerPosDress[index];
            dressFinger.transform.localEulerAngles = fingerRotDress[index];
            dressFinger.SetActive(true);

            if (bannerAdBalance != null && bannerAdBalance.success)
            {
                // 特定の箇所のみ位置を変える
                if (index == 0)
                {
                    dressFinger.transform.localPosition += bannerAdBalance.differencePos;
                }
            }
        }

        // 着せ替えシーンへ移動してから後処理をするのでさせない
        if (index == 3)
        {
            DressTutorialFinishFlag = false;
        }
    }

    /// <summary>
    /// Each frame while the first tutorial is finished and not running and the balloon is visible,
    /// rewrites the label with the current step's text, or with the closing text once the step is
    /// -1.
    /// </summary>
    private void UpdateDressTutorial()
    {
        if (CatTutorialFlag == false || tutorialFlag || tutorialMessage.activeInHierarchy == false)
        {
            return;
        }

        if (tutorialLabel != null)
        {
            if (DressUpTutorialFlag != -1)
            {
                tutorialLabel.text = MainManager.Japanese(false) ? dressTutorialMessageJp[DressUpTutorialFlag] : dressTutorialMessageEn[DressUpTutorialFlag];
            }
            else
            {
                tutorialLabel.text = MainManager.Japanese(false) ? dressTutorialMessageJp[7] : dressTutorialMessageEn[7];
            }
        }
    }

    public void DressFingerActiveFalse()
    {
        if (dressFinger != null)
        {
            dressFinger.SetActive(false);
        }

        if (tutorialMessage != null)
        {
            tutorialMessage.SetActive(false);
        }
    }

    /// <summary>
    /// Sets the label for the step, hides the label and balloon when the text is empty, and places
    /// the balloon. Step 7 goes to the bottom, step 6 to the top, and other steps opposite the
    /// finger. The closing step 7 is hidden while a free draw is still available.
    /// </summary>
    private void SetDressUpMessage(int index)
    {
        if (index < 0)
        {
            return;
        }

        if (tutorialLabel != null)
        {
            tutorialLabel.text = MainManager.Japanese(false) ? dressTutorialMessageJp[index] : dressTutorialMessageEn[index];
            tutorialLabel.gameObject.SetActive(string.IsNullOrEmpty(tutorialLabel.text) == false);
        }

        if (tutorialMessage != null)
        {
            tutorialMessage.SetActive(string.IsNullOrEmpty(MainManager.Japanese(false) ? dressTutorialMessageJp[index] : dressTutorialMessageEn[index]) == false);

            if (dressFinger != null)
            {
                if (index == 7)
                {
                    tutorialMessage.transform.localPosition = new Vector3(0f, -200f, tutorialMessage.transform.localPosition.z);
                }
                else if (index == 6)
                {
                    tutorialMessage.transform.localPosition = new Vector3(0f, 200f, tutorialMessage.transform.localPosition.z);
                }
                else if (dressFinger.transform.localPosition.y >= 0f)
                {
                    tutorialMessage.transform.localPosition = new Vector3(0f, -200f, tutorialMessage.transform.localPosition.z);
                }
                else
                {
                    tutorialMessage.transform.localPosition = new Vector3(0f, 200f, tutorialMessage.transform.localPosition.z);
                }
            }

            if (SaveData.instance == null || SaveData.instance.data == null)
            {
                return;
            }

            if (index == 7 && SaveData.instance.data.gachaFree == 0)
            {
                tutorialMessage.SetActive(false);
            }
        }
    }

    #endregion

    #region 内部クラス

    /// <summary>
    /// Snapshot of one object's position and its panel, so UpdateCatDepth can sort cats and
    /// furniture together and hand out panel depths.
    /// </summary>
    public class CatObject
    {
        public Vector3 pos;
        public UIPanel panel;

        public CatObject(Vector3 pos, UIPanel panel)
        {
            this.pos = pos;
            this.panel = panel;
        }
    }

    #endregion
}
