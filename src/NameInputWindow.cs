/*
 * Runs a name-entry window that sets either the player's (house) name or a cat's name, and can
 * suggest a random name. Start decides whether to open the first-time player-name prompt, using a
 * PlayerPrefs flag, the active scene and the cat help state. Open and OpenCatName reopen the
 * window later, preloaded with an existing name. SaveUserName writes the entered name to
 * SaveData.userName or through ORMAccess for the cat chosen by catNo and identityNo, then saves.
 * nameWork keeps the name the window opened with, so input left unchanged is not written again.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class NameInputWindow : MonoBehaviour
{
    public UIInput inputName;
    public MessageWindow window;
    public UILabel titleText;
    
    //子猫の名前っ付けのためのフラグ
    public bool catNameFlag = false;
    //赤ちゃんネコの名前付けフラグ
    public bool babyCatNameFlag = false;
    //猫登場オンの場合の検知ヘルプ
    public HelpManager catHelpManager = null;
    //ユーザー親の名前登録済み判定キー
    private const string AlreadyNameInputFlag_SaveKey = "AlreadyNameInputFlag";
    
    /// <summary>
    /// These stay -1 until OpenCatName sets them, and in cat mode SaveUserName passes them to
    /// UpdateName to pick which cat record to rename.
    /// </summary>
    private int catNo = -1;
    private int identityNo = -1;
    
    //現在表示している文字列
    private string nameWork;
    
    [SerializeField]
    private GameObject randomObject;
    [SerializeField]
    private UILabel randomText;
    
    /// <summary>
    /// One entry from a prefix list is joined to one from the matching suffix list by ClickRandom;
    /// ten prefixes times ten suffixes gives 100 combinations per language.
    /// </summary>
    private string[] name1Jp = {
        "にゃんこ",
        "キャット",
        "たま",
        "ねこ",
        "にゃんにゃん",
        "にゃん",
        "もふもふ",
        "ニャンニャン",
        "ハッピー",
        "にゃー"
    };

    private string[] name2Jp = {
        "のお家",
        "のおうち",
        "のいえ",
        "部屋",
        "のおへや",
        "ランド",
        "ハウス",
        "はうす",
        "ライフ",
        "らいふ"
    };
    
    private string[] name1En = {
        "Kitty",
        "cat",
        "love",
        "happy",
        "Neko",
        "kitty",
        "catty",
        "meow",
        "my",
        "baby"
    };

    private string[] name2En = {
        "life",
        "hotel",
        "room",
        "cute",
        "house",
        "love",
        "home",
        "land",
        "kitty",
        "meow"
    };
    
    /// <summary>
    /// The getter repairs the flag: if the save data already holds a non-empty userName but the
    /// PlayerPrefs key is still 0, it writes 1 first, so the check below returns true.
    /// </summary>
    public static bool AlreadyNameInputFlag {
        get {
            //ユーザー名が登録されているのに登録済みフラグが立っていない場合フラグを立てる
            if (SaveData.instance != null
                && SaveData.instance.data != null
                && !string.IsNullOrEmpty(SaveData.instance.data.userName)
                && PlayerPrefs.GetInt(AlreadyNameInputFlag_SaveKey, 0) == 0 ) {
                PlayerPrefs.SetInt(AlreadyNameInputFlag_SaveKey, 1);
            }
            return (PlayerPrefs.GetInt(AlreadyNameInputFlag_SaveKey, 0) == 1);
        }
        private set { }
    }

    // Use this for initialization
    public void Start()
    {
        // In player-name mode, Start opens the prompt only on first use; each early return skips
        // InitText, so the labels are left as they are.
        if (!catNameFlag) {
            //すでに親の名前が登録されていたらNG
            if (AlreadyNameInputFlag) {
                return;
            }
            //ホーム以外では表示しない
            if (MainManager.instance.catFlag
                && SceneManager.GetActiveScene().name != "Cage") {
                return;
            }
            //猫が登場しない場合は、猫のヘルプが終わっている
            if (MainManager.instance.catFlag
                && catHelpManager
                && !catHelpManager.HelpFlag) {
                return;
            }
            //初期化
            nameWork = string.Empty;
            inputName.text = nameWork;
            inputName.defaultText = MainManager.instance.GetLanguageIsJapanese() ? "10文字以内で入力してください" : "in 10 characters or less.";
            window.openFlag = true;
            
            //ランダムボタン初期化
            randomObject.SetActive(true);
            randomText.text = MainManager.instance.GetLanguageIsJapanese(true) ? "ランダム" : "Random";
        }
        else {
            // In cat mode, Start only clears the input; the window is opened later by OpenCatName.
            nameWork = string.Empty;
            inputName.text = nameWork;
        }
        InitText();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void SaveUserName()
    {
        // Empty input is rejected only in player-name mode; in cat mode an empty name gets past
        // this check.
        if(!catNameFlag)
        {
            if(inputName.text == string.Empty)
            {
                return;
            }
        }
        
        // The window closes before the comparison, so an unchanged name still closes it.
        window.Close();
        
        // Example: Open loads userName "Tama" and the user keeps "Tama"; nothing is written or
        // saved, but baby-cat mode still reloads the scene with the cat selection flag set.
        if(nameWork == inputName.text)
        {
            if(babyCatNameFlag)
            {
                CatSelectWindow.CatSelectOpenFlag = true;
                SceneManager2.instance.Load(SceneManager.GetActiveScene().name);
            }
            return;
        }
        
        if(!catNameFlag)
        {
            // InitUserStatus runs after the new name is stored, and the PlayerPrefs flag is set so
            // Start will not prompt again.
            SaveData.instance.data.userName = inputName.text;
            MainManager.instance.InitUserStatus();
            PlayerPrefs.SetInt(AlreadyNameInputFlag_SaveKey, 1);
        }
        else
        {
            SaveData.instance.oRMAccess.UpdateName(ORMAccess.CategoryType.Cat, catNo, identityNo, inputName.text);
        }
        // Save runs in both branches, after either the userName or the ORM update.
        SaveData.instance.Save();
        if (babyCatNameFlag)
        {
            CatSelectWindow.CatSelectOpenFlag = true;
            SceneManager2.instance.Load(SceneManager.GetActiveScene().name);
        }
    }
    
    private void InitText()
    {
        if(!catNameFlag)
        {
            // The 10- and 8-character limits appear here only as placeholder text; nothing in this
            // class checks the length.
            inputName.defaultText = MainManager.instance.GetLanguageIsJapanese() ? "10文字以内で入力してください" : "in 10 characters or less.";
            if(MainManager.instance.catFlag)
            {
                titleText.text = MainManager.instance.GetLanguageIsJapanese() ? "お家の名前を決めましょう！" : "Please enter house name";
            }
            else
            {
                titleText.text = MainManager.instance.GetLanguageIsJapanese() ? "名前を決めましょう！" : "Please enter name";
            }
        }
        else
        {
            inputName.defaultText = MainManager.instance.GetLanguageIsJapanese() ? "8文字以内で入力してください" : "in 8 characters or less.";
            if(babyCatNameFlag)
            {
                titleText.text = MainManager.instance.GetLanguageIsJapanese() ? "さっそく名前を決めましょう！" : "Please enter cat name";
            }
            else
            {
                titleText.text = MainManager.instance.GetLanguageIsJapanese() ? "にゃんこの名前を決めましょう！" : "Please enter cat name";
            }
        }
    }
    
    public void Open()
    {
        // Open does not change catNameFlag, so the save branch still depends on the flag's current
        // value.
        nameWork = SaveData.instance.data.userName;
        inputName.text = nameWork;
        InitText();
        window.Open();
        
        //ランダムボタン初期化
        randomObject.SetActive(false);
    }
    
    public void OpenCatName(string name, int catNo, int identityNo)
    {
        this.catNo = catNo;
        this.identityNo = identityNo;
        nameWork = name;
        inputName.text = nameWork;
        InitText();
        window.Open();
        
        //ランダムボタン初期化
        randomObject.SetActive(false);
    }

    public void ClickRandom()
    {
        bool isJp = MainManager.instance.GetLanguageIsJapanese();
        
        string[] name1 = isJp ? name1Jp : name1En;
        string[] name2 = isJp ? name2Jp : name2En;
        
        // Random.Range with int arguments excludes the upper bound, so the indices run from 0 to
        // Length-1; for example, indices 2 and 6 in Japanese give "たま" plus "ハウス".
        string ransAns = name1[Random.Range(0, name1.Length)] + name2[Random.Range(0, name2.Length)];
        
        // Drawing again until the result differs from the current input ensures each click changes
        // the text.
        while(ransAns == inputName.value)
        {
            ransAns = name1[Random.Range(0, name1.Length)] + name2[Random.Range(0, name2.Length)];
        }
        
        inputName.value = ransAns;
    }

}
