/*
 * Builds and runs a cat picker with two modes: a normal list that marks which cats are in the
 * cage, and a mixing mode where two cats are picked, paired for a timed breeding, and later
 * produce a kitten. CreateCatIcon clones one template icon into a three-column grid for cat
 * numbers 1 to 39, and catIconList then serves every lookup, check mark and mix-slot scan. Open
 * and OpenCoupling switch modes by shifting the draggable panel and drag filter; the normalOpen
 * flag makes each shift apply once. Mode changes that need a close first go through window close
 * callbacks and frame countdowns in Update. StartCoupling and FinishCoupling write rest times and
 * use flags to save data, and then reload the cat lists.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CatSelectWindow : MonoBehaviour {
    /// <summary>
    /// Set by ReloadScene before the scene reloads, then read once on the first Update after Start
    /// and cleared. The window reopens only if the cage help flag and CageManager.CatTutorialFlag
    /// are both true.
    /// </summary>
    public static bool CatSelectOpenFlag = false;
    /// <summary>
    /// Pairs a cat number with a roll threshold out of 1000 for CheckNewCat. For example, a
    /// percentage of 50 passes when Random.Range(0, 1000) gives 0 to 49, a 5% chance.
    /// </summary>
    public class MixCat
    {
        public int catNo;
        public int percentage;

        public MixCat(int catNo, int percentage)
        {
            this.catNo = catNo;
            this.percentage = percentage;
        }

    }

    public CageManager cageManager;
    public Header header;
    public CatIcon catIconBase;
    public MessageWindow catSelectWindow;
    public UIPanel catDraggablePanel;
    public GameObject dragFillter;
    public GameObject catOverBackButton;
    public GameObject babyButton;
    public GameObject babyBackButton;
    public BuyDiamondButton button;

    public Cross.Android.BillingControllerCustom catBuyButton;
    public GameObject catBuyButtonObject;
    public BuyDiamondButton diamondButton;

    public UILabel valueLabel;
    [SerializeField]
    private UILabel diamondValueLavel;

    public GameObject selectButtonObject;
    public UILabel selectButtonLabel;
    public UILabel titleLabel;
    public UILabel desLabel;

    public UILabel menuCouplingTitle;
    public UILabel menuCouplingDes;
    public UILabel menuCouplingUpperLimit;

    public CouplingCheckWindow couplingCheckWindow;
    public GameObject couplingButton;
    public UILabel couplingLabel;

    public bool couplingFlag;
    public GameObject coupleInfo;
    public GameObject catLeftObject;
    public GameObject catRightObject;
    public CatManager catLeftIcon;
    public CatManager catRightIcon;
    public UILabel catLeftName;
    public UILabel catRightName;
    /// <summary>
    /// Slot 0 feeds the left preview and slot 1 the right one. Slots are only filled by
    /// AddCouplingCatArray and emptied by RemoveCouplingCatArray or SetCouplingFlag.
    /// </summary>
    public CatIcon[] couplingCatList = new CatIcon[2];

    /// <summary>
    /// Drives heartScale in Update as sin(heartTimer / heartTime * 2π) * sclAmplitude. With the
    /// defaults, one second in gives sin(π/2) * 0.1 = 0.1, so the value swings between -0.1 and 0.1
    /// every 4 seconds.
    /// </summary>
    public float heartTimer;
    public float heartTime = 4f;
    public float sclAmplitude = 0.1f;
    public Vector3 heartScale;

    private Vector4 defaultClipRange;
    private const int DesLimit = 3;
    private const string CatSelectDesKey = "CatSelectDesKey";
    private bool catselectOpenInit = false;
    /// <summary>
    /// True while the PlayerPrefs counter is below 3. Setting true raises the counter by one,
    /// capped at 3, and setting false does nothing. The hint therefore stops showing after three
    /// confirmations and stays off across sessions.
    /// </summary>
    public static bool CatSelectDesFlag
    {
        get
		{
            return PlayerPrefs.GetInt(CatSelectDesKey, 0) < DesLimit;
        }
        set
        {
            if (value)
            {
                int _num = PlayerPrefs.GetInt(CatSelectDesKey, 0);
                if (_num < DesLimit)
                {
                    _num += 1;
                    PlayerPrefs.SetInt(CatSelectDesKey, _num);
                }
            }
        }
    }

    private void Awake()
    {
    }

    void Start () {
        // Arms the one-shot check in Update so the reopen after a reload runs on the first frame,
        // once the icons built here exist.
        catselectOpenInit = true;
        CreateCatIcon();
    }

    void Update () {
        if (catselectOpenInit)
        {
            catselectOpenInit = false;
            if (CatSelectOpenFlag)
            {
                CatSelectOpenFlag = false;
                // Reached only after ReloadScene; a normal scene start leaves CatSelectOpenFlag
                // false.
                bool _ret = cageManager.catHelpManager.HelpFlag;
                if (_ret && CageManager.CatTutorialFlag)
                {
                    Open();
                }
            }
        }

        heartTimer += Time.deltaTime;
        heartScale = Vector3.one * (float)Math.Sin(heartTimer / heartTime * 2 * Math.PI) * sclAmplitude;
        if (heartTimer >= heartTime)
        {
            // Subtracting rather than zeroing keeps the overshoot, so the pulse phase does not
            // drift when frames are uneven.
            heartTimer -= heartTime;
        }

        // The mix button needs coupling mode and both slots filled; it hides again as soon as
        // either slot is cleared.
        couplingButton.SetActive((this.couplingCatList[0] != null) && (this.couplingCatList[1] != null) && couplingFlag);
        couplingLabel.text = MainManager.instance.GetLanguageIsJapanese(true) ? "ミックス" : "OK";

        // OpenCouplingReserve and OpenNormalReserve set these counters to 2. The first Update
        // after that takes it to 1 and the second to 0, so the matching open runs two frames after
        // the close callback.
        if (openCouplingReserve > 0)
        {
            openCouplingReserve--;
            if (openCouplingReserve <= 0)
            {
                openCouplingReserve = 0;
                OpenCoupling();
            }
        }
        if (openNormalReserve > 0)
        {
            openNormalReserve--;
            if (openNormalReserve <= 0)
            {
                openNormalReserve = 0;
                Open();
            }
        }

        // The menu's mix text and kitten count, shown as current over capacity, only refresh while
        // the menu window is open.
        if (cageManager.menuWindow.openFlag)
        {
            menuCouplingDes.text = MainManager.instance.GetLanguageIsJapanese(false) ? "ねこちゃんを組み合わせると\n子猫が生まれるよ！" : "Combining two Cats will produce a kitten!";
            menuCouplingUpperLimit.text = SaveData.instance.GetBabyCatNum() + "/" + SaveData.instance.data.babyCatCapacityCurrent;
        }

        UpdateDiamondButton();
    }

    /// <summary>
    /// Rebuilds every icon from saved cat items. It also records the panel's starting clip region
    /// so Open can restore it after OpenCoupling has shrunk it. Each owned record of cat number i+1
    /// gets its own icon, so two saved copies of one cat give two icons told apart by identityNo. A
    /// cat with no record gets a single locked icon.
    /// </summary>
    public void CreateCatIcon()
    {
        this.couplingCatList = new CatIcon[2] { null, null };
        this.defaultClipRange = this.catDraggablePanel.baseClipRegion;

        this.catIconList.Clear();

        CatIcon calClone = null;

        float iconStartX = -120f;
        float iconStartY = this.catIconBase.transform.localPosition.y;

        // 白い枠のサイズを100pxに変更
        float diffScale = 100f / this.catIconBase.iconSprite.width;
        // diffScale must be read before this resize; afterwards the width is already 100 and the
        // ratio would be 1. For example, an 80-pixel frame gives 1.25, which the child sprites
        // below are scaled by.
        this.catIconBase.iconSprite.SetDimensions(100, 100);

        this.catIconBase.checkSprite.transform.localScale *= diffScale;
        this.catIconBase.lockSprite.transform.localScale *= diffScale;
        this.catIconBase.heartSprite.transform.localScale *= diffScale;
        this.catIconBase.babySprite.transform.localScale *= diffScale;
        this.catIconBase.loveSprite.transform.localScale *= diffScale;

        this.catIconBase.gameObject.SetActive(true);

        List<Tbl_User_Item> _catList = SaveData.instance.oRMAccess.GetDataItemList(ORMAccess.CategoryType.Cat);
        Tbl_User_Item _tblCat = null;

        bool _ownCatFlag = false;
        // Item ids are matched as item_id - 1 == i, so this loop covers cat numbers 1 through 39.
        for (int i = 0, icnt = 39; i < icnt; i++)
        {
            _ownCatFlag = false;
            _tblCat = null;
            for (int j = 0, jcnt = _catList.Count; j < jcnt; j++)
		    {
                if (_catList[j] == null) continue;

                if ((_catList[j].item_id - 1) == i)
                {
                    _tblCat = _catList[j];
                    _ownCatFlag = true;
                    CheckAddCatIconList(calClone, _tblCat, i + 1, true, iconStartX, iconStartY);
                }
            }
            if (!_ownCatFlag)
            {
                CheckAddCatIconList(calClone, null, i + 1, false, iconStartX, iconStartY);
            }
        }

        // Only the clones stay visible; the template is hidden again after it has been copied.
        this.catIconBase.gameObject.SetActive(false);
    }

    /// <summary>
    /// Adds one icon unless it is filtered out. A saved record with use_flag -5 is skipped. An
    /// unowned cat whose master stage_no is -1 or -6 is also skipped. A cat with no master row
    /// stays visible with stageNo -1.
    /// </summary>
    private void CheckAddCatIconList(CatIcon copy, Tbl_User_Item tbl_cat, int catNo, bool openFlag, float iconStartX, float iconStartY)
    {
        bool flag = true;
        int stageNo = -1;
        if (tbl_cat != null && tbl_cat.use_flag == -5)
        {
            return;
        }

        for (int i = 0, cnt = SaveData.instance.mst_catList.Count; i < cnt; i++)
        {
            if (SaveData.instance.mst_catList[i].id == catNo)
            {
                if (SaveData.instance.mst_catList[i].stage_no == -1 && !openFlag)
                {
                    flag = false;
                }
                else
                {
                    flag = true;
                }
                // -6
                if (SaveData.instance.mst_catList[i].stage_no == -6 && !openFlag)
                {
                    flag = false;
                }
                stageNo = SaveData.instance.mst_catList[i].stage_no;
                break;
            }
        }
        if(!flag)
        {
            return;
        }

        copy = (CatIcon)Instantiate(this.catIconBase);
        copy.transform.name = "CatIcon" + catNo;
        copy.transform.parent = this.catIconBase.transform.parent;
        copy.transform.localScale = this.catIconBase.transform.localScale;
        copy.transform.localEulerAngles = this.catIconBase.transform.localEulerAngles;
        this.pos = this.catIconBase.transform.localPosition;
        // Uses the count before this icon is added as its grid index, so skipped cats leave no
        // gaps. For example, index 4 gives x = -120 + 120 * (4 % 3) = 0 and y = iconStartY - 120 *
        // (4 / 3) = iconStartY - 120.
        this.pos.x = iconStartX + DistanceX * (this.catIconList.Count % Row);
        this.pos.y = iconStartY - DistanceY * (this.catIconList.Count / Row);
        copy.transform.localPosition = this.pos;

        copy.catManager.catNo = catNo;
        copy.catManager.iconFlag = true;
        copy.nameLabel.text = "";

        if (openFlag)
        {
            // Open
            copy.catManager.identityNo = tbl_cat.state03;
            copy.transform.name = copy.transform.name + "_" + copy.catManager.identityNo;
            if (tbl_cat.state04 > 0)
            {
                // state04 is a percent scale, so 70 becomes 0.7; zero or negative values leave the
                // CatManager default.
                copy.catManager.scale = (float)tbl_cat.state04 / 100f;
            }
            copy.useFlag = tbl_cat.use_flag;
            if (copy.useFlag == -2)
            {
                // -2 is shown as -1, so the other methods here never see -2 on an icon.
                copy.useFlag = -1;
            }
            copy.nameLabel.text = tbl_cat.name;

            // A nonzero state04 below 100 means a scaled-down cat, which gets the baby badge.
            if (tbl_cat.state04 != 0 && tbl_cat.state04 < 100)
            {
                copy.babySprite.gameObject.SetActive(true);
            }

            if (CatManager.CheckLoveMax(tbl_cat.state01, tbl_cat.state02))
            {
                copy.loveSprite.gameObject.SetActive(true);
            }
        }
        else
        {
            // Not Open
            copy.catManager.identityNo = 0;
            copy.catManager.scale = 1f;
            // An unowned cat shows as a black silhouette with a lock. The lock's color or sprite
            // depends on the master stage_no, and values with no branch keep the template's look.
            copy.iconSprite.color = Color.black;

            copy.lockSprite.gameObject.SetActive(true);
            if (stageNo == -2)
            {
                copy.lockSprite.color = Color.green;
            }
            else if (stageNo == -3)
            {
                copy.lockSprite.color = new Color(1f, 0.4f, 0f, 1f);
            }
            else if (stageNo == -4 ||
                stageNo == -5)
            {
                copy.lockSprite.color = new Color(0f, 0.4f, 1f, 1f);
            }
            else if (stageNo == -6)
            {
                copy.lockSprite.spriteName = "event_badge";
                copy.lockSprite.MakePixelPerfect();
                copy.lockSprite.SetDimensions((int)(copy.lockSprite.width * 0.7f), (int)(copy.lockSprite.height * 0.7f));
            }
            else if (stageNo == -7)
            {
                copy.lockSprite.spriteName = "add_life";
                copy.lockSprite.MakePixelPerfect();
                copy.lockSprite.SetDimensions((int)(copy.lockSprite.width * 0.5f), (int)(copy.lockSprite.height * 0.5f));
            }
            else if (stageNo == -8)
            {
                copy.lockSprite.color = new Color(1f, 0.4f, 1f, 1f);
            }
        }
        copy.gameObject.SetActive(true);
        this.catIconList.Add(copy);
    }

    /// <summary>
    /// Puts a check mark on the icon of each active cat among the first 12 cage slots. Icons with
    /// useFlag -3 or -4 show a heart instead of a check, and name labels follow the name-display
    /// setting. Check marks are only turned on here, never cleared.
    /// </summary>
    public void SetCheckMark()
    {
        CatIcon _catIcon = null;

        for (int i = 0; i < 12; i++)
        {
            if (this.cageManager.catList[i].gameObject.activeSelf)
            {
                _catIcon = GetCatIcon(cageManager.catList[i].catNo, cageManager.catList[i].identityNo);
                if (_catIcon != null)
                {
                    _catIcon.checkSprite.gameObject.SetActive(true);
                }
            }
        }

        for (int i = 0, icnt = catIconList.Count; i < icnt; i++)
        {
            if (catIconList[i] == null) continue;
            if (catIconList[i].useFlag == -3 ||
                catIconList[i].useFlag == -4)
            {
                catIconList[i].checkSprite.gameObject.SetActive(false);
                catIconList[i].heartSprite.gameObject.SetActive(true);
            }
        }

        bool _nameDispFlag = Setting.SettingNameDispFlag;
        for (int i = 0, icnt = catIconList.Count; i < icnt; i++)
        {
            catIconList[i].nameLabel.gameObject.SetActive(_nameDispFlag);
        }

    }

    /// <summary>
    /// Updates the result text after a cat is received; a negative catNo is treated as a connection
    /// error. Only the first icon with that catNo is unlocked, and only if the user cat list holds
    /// that item.
    /// </summary>
    public void SetUseFlag(int catNo)
    {
        catOverBackButton.SetActive(true);
        if (catNo < 0)
        {
            cageManager.catOverWindow.text = MainManager.instance.GetLanguageIsJapanese(false) ? "通信が失敗してるよ。" : "Connection Error.";
            return;
        }
        cageManager.catOverWindow.text = MainManager.instance.GetLanguageIsJapanese(false) ? "ねこちゃんゲットしたよ。" : "Get new Cat!";

        for (int i = 0, icnt = catIconList.Count; i < icnt; i++)
        {
            if (catIconList[i].catManager.catNo != catNo) continue;
            for (int j = 0, jcnt = SaveData.instance.tbl_user_catList.Count; j < jcnt; j++)
            {
                if (SaveData.instance.tbl_user_catList[j].item_id == catNo)
                {
                    catIconList[i].useFlag = -1;
                    catIconList[i].iconSprite.color = Color.white;
                    return;
                }
            }
        }
    }

    /// <summary>
    /// A linear scan that returns the first icon matching both numbers, or null if there is none.
    /// </summary>
    public CatIcon GetCatIcon(int catNo, int identityNo)
    {
        for (int i = 0, icnt = catIconList.Count; i < icnt; i++)
        {
            if (catIconList[i].catManager.catNo == catNo && catIconList[i].catManager.identityNo == identityNo)
            {
                return catIconList[i];
            }
        }
        return null;
    }

    public void Open()
    {
        // Replaces any leftover close callbacks, such as a pending mode switch, so closing this
        // window only runs the cage's CheckCatDisp.
        catSelectWindow.closeFinishMethodList.Clear();
        catSelectWindow.closeFinishMethodList.Add(new Cross.CallMethod(this.cageManager.gameObject, "CheckCatDisp"));

        babyButton.SetActive(true && CageManager.CatTutorialFlag);
        babyBackButton.SetActive(false);

        // Undoes OpenCoupling's layout shift. The drag filter moves up by half of specialDistance
        // (75) and grows by 150, and the clip region and panel position go back to their starting
        // values. normalOpen ensures this runs only when coming from coupling mode.
        if (!this.normalOpen)
        {
            this.normalOpen = true;
            this.catDraggablePanel.baseClipRegion = this.defaultClipRange;
            this.catDraggablePanel.clipOffset        = Vector3.zero;
            this.catDraggablePanel.transform.localPosition = Vector3.zero;
            this.pos = this.dragFillter.transform.localPosition;
            this.pos.y += this.specialDistance / 2f;
            this.dragFillter.transform.localPosition = this.pos;
            this.pos = this.dragFillter.transform.localScale;
            this.pos.y += this.specialDistance;
            this.dragFillter.transform.localScale = this.pos;
        }
        // Leaving coupling mode also clears both mix slots and their hearts.
        SetCouplingFlag(false);
        titleLabel.text = MainManager.instance.GetLanguageIsJapanese(false) ? "にゃんこ選択" : "Cat Select";
        if (CatSelectDesFlag)
        {
            desLabel.text = MainManager.instance.GetLanguageIsJapanese(false) ? "にゃんこ長押しで名前をつけよう！" : "Long press to appear \nname input screen";
            desLabel.gameObject.SetActive(true);
        }
        else
        {
            desLabel.gameObject.SetActive(false);
        }
        coupleInfo.SetActive(false);
        SetCheckMark();
        catSelectWindow.Open();
    }

    /// <summary>
    /// Needs level 3 or higher and free kitten capacity. Coupling then opens two frames after this
    /// window has finished closing.
    /// </summary>
    private void CloseNormalAndOpenCoupling()
    {
        bool _ret = header.CheckLevel(3, true);
        if (_ret)
        {
            if (!CheckBabyCapacity())
            {
                catSelectWindow.closeFinishMethodList.Add(new Cross.CallMethod(this.gameObject, "OpenCouplingReserve"));
                catSelectWindow.Close();
            }
        }
    }

    /// <summary>
    /// Opens normal mode two frames after the window has finished closing, the same way
    /// CloseNormalAndOpenCoupling does for coupling mode.
    /// </summary>
    private void CloseCouplingAndOpenNormal()
    {
        catSelectWindow.closeFinishMethodList.Add(new Cross.CallMethod(this.gameObject, "OpenNormalReserve"));
        catSelectWindow.Close();
    }

    public void OpenCoupling()
    {
        bool _lvCheck = header.CheckLevel(3, true);
        if (!_lvCheck)
        {
            return;
        }

        catSelectWindow.closeFinishMethodList.Clear();
        catSelectWindow.closeFinishMethodList.Add(new Cross.CallMethod(this.cageManager.gameObject, "CheckCatDisp"));
        this.babyButton.SetActive(false);
        this.babyBackButton.SetActive(true && CageManager.CatTutorialFlag);

        // If icons already carry a mix useFlag, CheckCoupling has filled both slots from them. The
        // check window then opens for that pair with false as its last argument, and the selection
        // list is not shown.
        if (CheckCoupling())
        {
            this.couplingCheckWindow.Open(this.couplingCatList[0].catManager.catNo, this.couplingCatList[0].catManager.identityNo, this.couplingCatList[0].catManager.scale,
                                          this.couplingCatList[1].catManager.catNo, this.couplingCatList[1].catManager.identityNo, this.couplingCatList[1].catManager.scale, false);
        }
        else
        {
            if (CheckBabyCapacity())
            {
                return;
            }
            // The reverse of Open's shift. The clip region moves 75 up and loses 150 in height,
            // the panel drops 141, and the drag filter moves down and shrinks, leaving room for
            // the pair preview.
            if (normalOpen)
            {
                this.normalOpen = false;
                Vector4 _clip = this.defaultClipRange;
                _clip.y += this.specialDistance / 2f;
                _clip.w -= this.specialDistance;
                this.catDraggablePanel.baseClipRegion = _clip;
                this.catDraggablePanel.clipOffset        = Vector3.zero;
                this.catDraggablePanel.transform.localPosition = Vector3.down * 141;
                this.pos = this.dragFillter.transform.localPosition;
                this.pos.y -= this.specialDistance / 2f;
                this.dragFillter.transform.localPosition = this.pos;
                this.pos = this.dragFillter.transform.localScale;
                this.pos.y -= this.specialDistance;
                this.dragFillter.transform.localScale = this.pos;
            }
            SetCouplingFlag(true);
            titleLabel.text = MainManager.instance.GetLanguageIsJapanese(false) ? "にゃんこ選択" : "Cat Select";
            desLabel.text = MainManager.instance.GetLanguageIsJapanese(false) ? "ミックスさせるにゃんこを選んでね" : "Please choose a cat to be coupling";
            desLabel.gameObject.SetActive(true);
            coupleInfo.SetActive(true);
            // SetCouplingFlag(true) has just emptied both slots, so both previews start hidden
            // here.
            this.catLeftObject.SetActive(this.couplingCatList[0] != null);
            this.catRightObject.SetActive(this.couplingCatList[1] != null);

            SetCheckMark();
            catSelectWindow.Open();
        }
    }

    /// <summary>
    /// Returns true when the kitten count has reached the current capacity, and the callers stop.
    /// Below 30 kittens the capacity purchase window opens; at 30 or more only a message is shown.
    /// </summary>
    private bool CheckBabyCapacity()
    {
        int _num = SaveData.instance.GetBabyCatNum();
        if (_num >= SaveData.instance.data.babyCatCapacityCurrent)
        {
            if (_num >= 30)
            {
                cageManager.BabyCatMaxOpenDescription(MainManager.instance.GetLanguageIsJapanese(false) ? "子猫がいっぱいです。\nこれ以上拡張出来ません。" : "Kitten is full!");
            }
            else
            {
                button.itemType = BuyDiamondButton.ItemType.BabyCapacity;
                button.OpenBuyWindow();
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Clears couplingEnd, then puts every icon with useFlag -3 or -4 into the free slots in list
    /// order; any beyond two are dropped. couplingEnd becomes true if any icon is -4. Returns true
    /// only when both slots end up filled.
    /// </summary>
    public bool CheckCoupling()
    {
        bool _flag = false;

        couplingEnd = false;

        for (int i = 0, icnt = catIconList.Count; i < icnt; i++)
        {
            if (catIconList[i] == null) continue;
            if (catIconList[i].useFlag == -3)
            {
                _flag = true;
                AddCouplingCatArray(catIconList[i]);
            }
            else
            if (catIconList[i].useFlag == -4)
            {
                _flag = true;
                couplingEnd = true;
                AddCouplingCatArray(catIconList[i]);
            }
        }
        return _flag && this.couplingCatList != null && this.couplingCatList[0] != null && this.couplingCatList[1] != null;
    }

    /// <summary>
    /// Fills the first empty slot and sets up the matching preview. If both slots are full, the
    /// call does nothing.
    /// </summary>
    public void AddCouplingCatArray(CatIcon catIcon)
    {
        for (int i = 0, icnt = this.couplingCatList.Length; i < icnt; i++)
        {
            if (this.couplingCatList[i] == null)
            {
                this.couplingCatList[i] = catIcon;
                if (i == 0)
                {
                    catLeftObject.SetActive(true);
                    catLeftIcon.catNo = catIcon.catManager.catNo;
                    catLeftIcon.scale = catIcon.catManager.scale;
                    catLeftIcon.InitOnEnable();
                    catLeftName.text = catIcon.nameLabel.text;
                }
                else
                {
                    catRightObject.SetActive(true);
                    catRightIcon.catNo = catIcon.catManager.catNo;
                    catRightIcon.scale = catIcon.catManager.scale;
                    catRightIcon.InitOnEnable();
                    catRightName.text = catIcon.nameLabel.text;
                }
                break;
            }
        }
    }

    /// <summary>
    /// Clears the slot holding this exact icon without moving the other one up. After removing the
    /// left cat, the next AddCouplingCatArray fills the left slot again.
    /// </summary>
    public void RemoveCouplingCatArray(CatIcon catIcon)
    {
        for (int i = 0, icnt = this.couplingCatList.Length; i < icnt; i++)
        {
            if (this.couplingCatList[i] == null) continue;
            if (this.couplingCatList[i] == catIcon)
            {
                this.couplingCatList[i] = null;
                if (i == 0)
                {
                    catLeftObject.SetActive(false);
                }
                else
                {
                    catRightObject.SetActive(false);
                }
                break;
            }
        }
    }

    /// <summary>
    /// Turns off the hearts of any selected cats before clearing both slots, so no stale heart is
    /// left on the grid.
    /// </summary>
    private void SetCouplingFlag(bool couplingFlag)
    {
        this.couplingFlag = couplingFlag;
        for (int i = 0; i < this.couplingCatList.Length; i++)
        {
            if (this.couplingCatList[i] == null) continue;
            this.couplingCatList[i].heartSprite.gameObject.SetActive(false);
        }
        this.couplingCatList[0] = null;
        this.couplingCatList[1] = null;
    }

    /// <summary>
    /// Shows the check window for the current pair with true as the last argument, and only when
    /// both slots are filled.
    /// </summary>
    private void OpenCouplingDes()
    {
        if (this.couplingCatList == null || this.couplingCatList[0] == null || this.couplingCatList[1] == null)
        {
            return;
        }
        this.couplingCheckWindow.Open(this.couplingCatList[0].catManager.catNo, this.couplingCatList[0].catManager.identityNo, this.couplingCatList[0].catManager.scale,
                                      this.couplingCatList[1].catManager.catNo, this.couplingCatList[1].catManager.identityNo, this.couplingCatList[1].catManager.scale, true);
    }

    /// <summary>
    /// Both slots must be filled, because the request at the end reads both. Each cat is saved with
    /// a 43200 rest time under the Coupling use type and marked -3. The save lists are reloaded
    /// before the cage pass, so cats now mixing are hidden from the first 12 cage slots and
    /// CageManager.catNum drops once for each.
    /// </summary>
    private void StartCoupling()
    {
        for (int i = 0; i < this.couplingCatList.Length; i++)
        {
            if (this.couplingCatList[i] == null) continue;
            SaveData.instance.oRMAccess.UpdateRestTime(ORMAccess.CategoryType.Cat, this.couplingCatList[i].catManager.catNo, this.couplingCatList[i].catManager.identityNo, 43200, ORMAccess.UseFlagType.Coupling);
            this.couplingCatList[i].useFlag = -3;
        }

        SaveData.instance.LoadUserCat();
        SaveData.instance.LoadCouplingCat();

        CatIcon _catIcon = null;
        for (int i = 0; i < 12; i++)
        {
            if (this.cageManager.catList[i].gameObject.activeSelf)
            {
                _catIcon = GetCatIcon(cageManager.catList[i].catNo, cageManager.catList[i].identityNo);
                if (_catIcon != null && _catIcon.useFlag == -3)
                {
                    cageManager.catList[i].gameObject.SetActive(false);
                    CageManager.catNum--;
                }
            }
        }

        // The coupling view comes back two frames after the check window finishes closing, using
        // the same countdown as the other mode switches.
        couplingCheckWindow.window.closeFinishMethodList.Add(new Cross.CallMethod(this.gameObject, "OpenCouplingReserve"));
        couplingCheckWindow.window.Close();
        this.catSelectWindow.Close();

        // Sends a user-action record with both parents' cat numbers through the JSON request
        // helper. Nothing in this method waits for its result.
        ObveZa.MonoBehaviour.WWW.Json.JsonOperation _jsonOperation = ObveZa.MonoBehaviour.WWW.Json.JsonManager.Create(ObveZa.MonoBehaviour.WWW.Json.URL.InsertUserAction, new string[] {
            "device_id",        Global.deviceId,
            "action_state01",   this.couplingCatList[0].catManager.catNo.ToString(),
            "action_state02",   this.couplingCatList[1].catManager.catNo.ToString(),
            "action_category",  "100",
            "app_ver",          "3" });
        _jsonOperation.Start();
    }

    private void OpenCouplingReserve()
    {
        this.openCouplingReserve = 2;
    }

    private void OpenNormalReserve()
    {
        this.openNormalReserve = 2;
    }

    /// <summary>
    /// Considers the master cats returned for stage condition -3 in list order. Each one the user
    /// does not own yet gets its own roll of Random.Range(0, 1000) &lt; condition_patterns1, and
    /// the first success wins. Returns -1 if no cat passes, so earlier entries in the list get the
    /// first chance.
    /// </summary>
    private int CheckNewCat()
    {
        List<Tbl_User_Item> _tblCatList = SaveData.instance.oRMAccess.GetDataItemList(ORMAccess.CategoryType.Cat);
        bool _flag = false;
        List<Mst_Cat> _mstCatList = SaveData.instance.oRMAccessMst.GetMstCatStageConditionAll(-3);
        List<MixCat> _newCatList = new List<MixCat>();

        for (int i = 0, icnt = _mstCatList.Count; i < icnt; i++)
        {
            if (_mstCatList[i] == null) continue;

            _newCatList.Add(new MixCat(_mstCatList[i].id, _mstCatList[i].condition_patterns1));
        }

        for (int i = 0, icnt = _newCatList.Count; i < icnt; i++)
        {
            if (_newCatList[i] == null) continue;
            _flag = false;
            for (int j = 0, jcnt = _tblCatList.Count; j < jcnt; j++)
            {
                if (_tblCatList[j] == null) continue;

                if (_newCatList[i].catNo == _tblCatList[j].item_id)
                {
                    _flag = true;
                    break;
                }
            }
            if (!_flag && UnityEngine.Random.Range(0, 1000) < _newCatList[i].percentage)
            {
                return _newCatList[i].catNo;
            }
        }

        return -1;
    }

    private void FinishCoupling()
    {
        int _catNo = -1;
        float _scale = 0;

        _catNo = CheckNewCat();
        bool _newFlag = _catNo != -1;

        if (_newFlag)
        {
            _scale = 1f;
        }
        else
        {
            // A new cat is full size. Otherwise Random.Range(0, 5) gives 0 to 4, so the scale is
            // 0.5, 0.6, 0.7, 0.8 or 0.9, and either parent's number is picked with even odds.
            _scale = 0.5f + UnityEngine.Random.Range(0, BabyCatScaleMaxNum) * BabyCatScaleDistance;
            if (UnityEngine.Random.Range(0, 2) == 0)
            {
                _catNo = couplingCatList[0].catManager.catNo;
            }
            else
            {
                _catNo = couplingCatList[1].catManager.catNo;
            }
        }

        // 上限制限ねこ
        for (int i = 0, icnt = smallCatNoList.Count; i < icnt; i++)
        {
            // Cat numbers 35, 38 and 39 are raised to at least 0.8; for example, a rolled 0.6
            // becomes 0.8.
            if (_catNo == smallCatNoList[i])
            {
                if (_scale < SpecialBabyCatScaleMin)
                {
                    _scale = SpecialBabyCatScaleMin;
                }
                break;
            }
        }

        int _identityNo = MainManager.instance.GetIdentityNo(ORMAccess.CategoryType.Cat, _catNo);
        this.couplingCheckWindow.StartBabyAnimation(_catNo, _identityNo, _scale, this.couplingCatList[0], this.couplingCatList[1], _newFlag);

        for (int i = 0; i < this.couplingCatList.Length; i++)
        {
            if (this.couplingCatList[i] == null) continue;
            // Both parents get a rest time of 0 under the Get use type and go back to useFlag -1,
            // which ends the mix state set by StartCoupling.
            SaveData.instance.oRMAccess.UpdateRestTime(ORMAccess.CategoryType.Cat, this.couplingCatList[i].catManager.catNo, this.couplingCatList[i].catManager.identityNo, 0, ORMAccess.UseFlagType.Get);
            this.couplingCatList[i].useFlag = -1;
        }

        // The scale is saved as a whole-number percent, cut down by the int cast. This is the same
        // state04 value that CheckAddCatIconList divides by 100.
        BuyDiamondWindow.GetItem(BuyDiamondWindow.Category.Cat, _catNo, 1, (int)(_scale * 100f), false);
        SaveData.instance.LoadUserCat();
        SaveData.instance.LoadCouplingCat();
    }

    private void BuySuccessCoupling()
    {
        // Passes the same 43200 value that StartCoupling writes as the rest time.
        SaveData.instance.InitCouplingCat(43200f, true);
    }

    public void SetDesLabel()
    {
        // Counts one more confirmation, then reads the flag again. For example, a counter at 2
        // goes to 3, the flag turns false, and the hint hides now.
        CatSelectDesFlag = true;
        if (!CatSelectDesFlag)
        {
            desLabel.gameObject.SetActive(false);
        }
    }

    private void UpdateDiamondButton()
    {
        // Runs every frame from Update, so the price label keeps up with price changes while the
        // buy button is shown.
        if (!catBuyButtonObject.activeSelf) return;

        diamondValueLavel.text = "x" + BuyDiamondButton.GetPrice(diamondButton.itemType);
    }

    private void ReloadScene()
    {
        // Makes the first Update of the reloaded scene reopen this window, under the help and
        // tutorial conditions in Update.
        CatSelectOpenFlag = true;
        SceneManager2.instance.Load(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }
    
    /// <summary>
    /// Scratch vector reused for icon placement and for drag-filter position and scale changes.
    /// </summary>
    private Vector3 pos;
    private Vector3 scl;

    /// <summary>
    /// Number of columns in the icon grid; the row index comes from dividing by it.
    /// </summary>
    private const int Row                 = 3;
    private const int ScaleX              = 100;
    private const int ScaleY              = 100;
    private const float DistanceX         = 120f;
    private const float DistanceY         = 120f;
    private const int MixOkLevel = 3;

    /// <summary>
    /// Set by CheckCoupling when any icon holds useFlag -4.
    /// </summary>
    public bool couplingEnd;
    private int openCouplingReserve;
    private int openNormalReserve;
    private const float BabyCatScaleMin              = 0.5f;
    private const float BabyCatScaleDistance         = 0.1f;
    private const int BabyCatScaleMaxNum             = 5;
    private const float SpecialBabyCatScaleMin       = 0.8f;

    /// <summary>
    /// Icons in creation order, which is also grid order; GetCatIcon and every flag scan go through
    /// this list.
    /// </summary>
    public List<CatIcon> catIconList = new List<CatIcon>();
    /// <summary>
    /// Starts true because CreateCatIcon leaves the panel in its normal layout; Open and
    /// OpenCoupling switch it so each layout shift runs once.
    /// </summary>
    private bool normalOpen = true;
    /// <summary>
    /// The height the list gives up in coupling mode; half of it is the vertical offset applied to
    /// the clip region and drag filter.
    /// </summary>
    private float specialDistance = 150f;
    /// <summary>
    /// Cat numbers whose kitten scale FinishCoupling raises to at least SpecialBabyCatScaleMin.
    /// </summary>
    readonly List<int> smallCatNoList = new List<int> { 35, 38, 39 };
}
