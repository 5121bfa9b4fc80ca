/*
 * Pages through help image sets. Each HelpStatus entry is one tab with its own sprite prefix, page
 * count and current page. statusIndex selects the entry, and the private properties read from that
 * entry, falling back to empty or 0 when it is out of range. Each page change builds a resource
 * name from the prefix and page number and hands it to the bytes loader. Finishing sets a
 * PlayerPrefs flag that cannot be cleared from this class.
 */
using System.Collections.Generic;
using UnityEngine;

public class HelpManager : MonoBehaviour {

    public int statusIndex = 0;

    public ResourcesBytesLoader resourcesBytesLoader;
    public GameObject helpPaper;
    public UISprite prevPaperButton;
    public UISprite nextPaperButton;
    public UILabel pageIndexLabel;
    public UILabel endLabel;
    public GameObject endObject;
    public GameObject flagEndObject;
    public UIPanel endPanel;
    string paperName;
    public List<HelpStatus> helpStatusList = new List<HelpStatus>();

    [SerializeField]
    private Color tabColorOn = Color.white;
    [SerializeField]
    private Color tabColorOff = Color.white;

    public string HelpFlagKey = "HelpFlagKey";
    /// <summary>
    /// Returns null when the list is empty or statusIndex is past its end. Every dependent property
    /// then falls back to a default.
    /// </summary>
    private HelpStatus HelpStatusNow {
        get { return helpStatusList != null && helpStatusList.Count > 0 && helpStatusList.Count > statusIndex ? helpStatusList[statusIndex] : null; }
    }

    //--------------------
    private string SpriteNameJp {
        get { return HelpStatusNow == null ? string.Empty : HelpStatusNow.spriteNameJp; }
    }
    private string SpriteNameEn {
        get { return HelpStatusNow == null ? string.Empty : HelpStatusNow.spriteNameEn; }
    }

    private int PaperMax { get { return HelpStatusNow == null ? 0 : HelpStatusNow.paperMax; } }

    private int PaperNo {
        set { if (HelpStatusNow != null) { HelpStatusNow.paperNo = value; } }
        get { return HelpStatusNow == null ? 0 : HelpStatusNow.paperNo; }
    }

    /// <summary>
    /// The setter only writes 1 when the value is true. Assigning false does nothing.
    /// </summary>
    public bool HelpFlag {
        get { return PlayerPrefs.GetInt(HelpFlagKey, 0) == 1; }
        set {
            if (value) { PlayerPrefs.SetInt(HelpFlagKey, 1); }
        }
    }

    public void OpenHelp() {
        resourcesBytesLoader.uiPanel = endPanel;
        InitPaper();

        if (endLabel) {
            endLabel.text = MainManager.instance.GetLanguageIsJapanese(false) ? "閉じる" : "Close";
        }
        if (flagEndObject) {
            flagEndObject.SetActive(HelpFlag);
        }
    }

    private void InitPaper() {
        helpPaper.SetActive(true);
        paperName = MainManager.instance.GetLanguageIsJapanese(false) ? SpriteNameJp : SpriteNameEn;
        // The -1 default marks a tab never opened, so its first view starts on page 1. A returning
        // view keeps its last page.
        if (PaperNo <= 0) {
            PaperNo = 1;
        }
        // The name is the prefix plus the page number, for example "help_jp_" with page 3 gives
        // "help_jp_3".
        resourcesBytesLoader.Set(paperName + PaperNo);
        SetPageIndex();

        SetTabColor(statusIndex);
    }

    private void NextPaper() {
        PaperNo++;
        // Clamps at PaperMax. For example, with 8 pages, pressing next on page 8 stays on page 8.
        if (PaperNo >= PaperMax) {
            PaperNo = PaperMax;
        }
        SetPageIndex();
        resourcesBytesLoader.Set(paperName + PaperNo);
    }

    private void PrevPaper() {
        PaperNo--;
        if (PaperNo <= 1) {
            PaperNo = 1;
        }
        SetPageIndex();
        resourcesBytesLoader.Set(paperName + PaperNo);
    }

    private void EndPaper() {
        HelpFlag = true;
        helpPaper.SetActive(false);
    }

    private void SetPageIndex() {
        pageIndexLabel.text = PaperNo + "/" + PaperMax;

        if (endObject) {
            // The end button appears only on the last page. The arrows hide at each end.
            endObject.gameObject.SetActive(PaperNo == PaperMax);
        }

        prevPaperButton.gameObject.SetActive(PaperNo > 1);
        nextPaperButton.gameObject.SetActive(PaperNo < PaperMax);
    }

    private void ChangeHelp(string stringIndex) {

        int _statusIndex = int.Parse(stringIndex);
        //現在選択中と同じ場合は何もしない
        if (_statusIndex == statusIndex) {
            return;
        }

        int preStatusIndex = statusIndex;
        statusIndex = _statusIndex;

        //ヘルプが無かったら元に戻す
        if (HelpStatusNow == null) {
            statusIndex = preStatusIndex;
        } else {
            InitPaper();
        }
    }

    /// <summary>
    /// Highlights the selected tab's sprites and labels and dims the others. Label text is
    /// rewritten each time to match the current language.
    /// </summary>
    private void SetTabColor(int onIndex) {

        Color onColor;
        bool jpFlag = MainManager.instance.GetLanguageIsJapanese(true);

        for (int i = 0, iMax = helpStatusList.Count; i < iMax; i++) {

            if (helpStatusList[i] == null) {
                continue;
            }
            onColor = i == onIndex ? tabColorOn : tabColorOff;

            for (int wi = 0, wiMax = helpStatusList[i].tabSpriteList.Count; wi < wiMax; wi++) {
                if (helpStatusList[i].tabSpriteList[wi] == null) {
                    continue;
                }
                helpStatusList[i].tabSpriteList[wi].color = onColor;
            }

            for (int wi = 0, wiMax = helpStatusList[i].tabLabelList.Count; wi < wiMax; wi++) {
                if (helpStatusList[i].tabLabelList[wi] == null) {
                    continue;
                }
                helpStatusList[i].tabLabelList[wi].color = onColor;
                helpStatusList[i].tabLabelList[wi].text = jpFlag ? helpStatusList[i].tabTextJp : helpStatusList[i].tabTextEn;
            }
        }
    }

    [System.Serializable]
    public class HelpStatus {

        public List<UISprite> tabSpriteList;
        public List<UILabel> tabLabelList;

        public string tabTextJp;
        public string tabTextEn;

        //------------------
        public string spriteNameJp = "help_jp_";
        public string spriteNameEn = "help_jp_";
        public int paperMax = 8;
        public int paperNo = -1;
    }
}
