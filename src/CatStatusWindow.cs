//---------------------------------------
// 猫のステータスウィンドウ
//---------------------------------------
using UnityEngine;

using ZPlayerData;
using ZDatabase;

/// <summary>
/// Shows one cat's profile (name, stroke count, eat count and a love bar) in a message window.
/// While the window is open, it refreshes those values from the save database once a second. For a
/// baby cat it also offers a farewell. The farewell plays a chain of iTween steps, each started by
/// the previous step's oncomplete callback. At the end the cat is marked sold, diamonds are added,
/// an action log is sent and the active scene is reloaded.
/// </summary>
public class CatStatusWindow : MonoBehaviour
{
  public CageManager cageManager;
  /// <summary>
  /// Holds the catNo, identityNo and scale of the cat on display. Open writes them, and
  /// UpdateStatus, the name input window and the farewell sprite all read them back from here.
  /// </summary>
  public CatManager iconSprite;
  public CatIcon catIcon;

  public MessageWindow catStatusWindow;
  public NameInputWindow catNameInputWindow;

  public UILabel titleLabel;
  public UILabel catNameDesLabel;
  public UILabel strokeNumDesLabel;
  public UILabel eatNumDesLabel;

  public UILabel catNameLabel;
  public UILabel strokeNumLabel;
  public UILabel eatNumLabel;

  public UILabel noNameLabel;

  // LOVE
  public UILabel loveDesLabel;
  public UISprite loveBarSprite;
  public UILabel loveMaxLabel;

  // 赤ちゃんステータス用
  public bool babyFlag = false;   // 赤ちゃんなら、true
  /// <summary>
  /// Resized in InitText: 363x520 for a baby, leaving room for the sell button, and 363x440 for an
  /// adult.
  /// </summary>
  public UISprite background;
  public GameObject sellButton;
  public UILabel desLabel;
  public UILabel numLabel;

  // 売る時用
  public MessageWindow checkWindow;
  // ダイヤの数（定数）
  const int SellDiamond = 1;

  // バイバイする時用
  public MessageWindow goodByeWindow;
  /// <summary>
  /// babyMove receives the position tweens and babyScale the scale tweens, so a move and a scale
  /// can run at the same time on separate objects.
  /// </summary>
  public GameObject babyMove;
  public GameObject babyScale;
  public CatManager babySprite;
  public UISprite myHouseSprite;
  public UISprite otherHouseSprite;
  public GameObject heartObject;


  /// <summary>
  /// Farewell path: the baby pops in from babyStartPosMy to babyEndPosMy, walks to x 0, walks to
  /// babyStartPosOther, then shrinks while moving to babyEndPosOther. The heart moves from
  /// heartStartPos to heartEndPos.
  /// </summary>
  public Vector3 babyStartPosMy;
  public Vector3 babyEndPosMy;
  public Vector3 babyStartPosOther;
  public Vector3 babyEndPosOther;
  public Vector3 heartStartPos;
  public Vector3 heartEndPos;

  // ネコニック
  public Tbl_User_Item catData;

  /// <summary>
  /// Seconds left until the next refresh. Update refreshes only on the frame this crosses zero.
  /// UpdateStatus then sets it back to UpdateTime, so refreshes repeat every second while the
  /// window is open.
  /// </summary>
  public float updateTimer = 1.0f;
  const float UpdateTime = 1.0f;

  /// <summary>
  /// Records a house's scale before its pulse so the matching ScaleEnd callback can restore it. The
  /// my-house pulse (0.35 s up, 0.35 s back) ends several seconds before HeartAnimation overwrites
  /// this value for the other house.
  /// </summary>
  Vector3 houseScale;

  /// <summary>
  /// Pulse factor 1.2, so a house at scale 1 grows to 1.2 and then returns to 1.
  /// </summary>
  const float heartScaleUp = 0.2f + 1;
  const float houseScaleTime = 0.35f;
  const float scaleTime = 0.5f;
  const float lookTime = 1.5f;
  const float moveTime = 2.0f;

  //------------------------------
  // 開始
  //------------------------------
  void Awake()
  {

  }

  //------------------------------
  //------------------------------
  void Start()
  {
  }

  //------------------------------
  // 更新
  //------------------------------
  void Update()
  {
    // While the window is closed the timer is frozen rather than reset. Open refreshes immediately
    // anyway.
    if (catStatusWindow.openFlag == false)
    {
      return;
    }

    // A timer that is zero or below is skipped entirely. Refreshing resumes only after
    // UpdateStatus sets it back to UpdateTime.
    if (updateTimer > 0.0f)
    {
      updateTimer -= Time.deltaTime;
      if (updateTimer <= 0.0f)
      {
        UpdateStatus();
      }
    }
  }

  //-------------------------------------------------------
  // ステータス更新
  //-------------------------------------------------------
  private void UpdateStatus()
  {
    // The timer is reset before the lookup, so the next refresh is still scheduled when no record
    // is found.
    updateTimer = UpdateTime;

    // ステータスを反映させる
    catData = SaveData.instance.oRMAccess.GetDataItemOne(
      ORMAccess.CategoryType.Cat,
      iconSprite.catNo, iconSprite.identityNo);

    // If no record matches, every label keeps the values from the previous refresh.
    if (catData != null)
    {
      catNameLabel.text = catData.name;
      if (catIcon)
      {
        // catIcon comes from Open and may be absent. The icon's name label is mirrored only when
        // one was passed.
        catIcon.nameLabel.text = catData.name;
      }

      // An empty name shows a localized prompt to enter a name instead.
      if (catNameLabel.text == string.Empty)
      {
        noNameLabel.gameObject.SetActive(true);
        noNameLabel.text = (MainManager.instance.GetLanguageIsJapanese(true)) ? "名前をつけよう！" : "Input Name!";
      }
      else
      {
        noNameLabel.gameObject.SetActive(false);
      }

      // Counts of zero or below are displayed as "0".
      if (catData.state01 > 0)
      {
        strokeNumLabel.text = catData.state01.ToString();
      }
      else
      {
        strokeNumLabel.text = "0";
      }

      if (catData.state02 > 0)
      {
        eatNumLabel.text = catData.state02.ToString();
      }
      else
      {
        eatNumLabel.text = "0";
      }


      // The fill is derived from both counts. A result of 1.0 or more shows the max label, for
      // example 1.0 shows it and 0.8 hides it.
      float loveFillAmount = CatManager.CheckLoveFillAmount(catData.state01, catData.state02);

      loveMaxLabel.gameObject.SetActive(loveFillAmount >= 1.0f);
      loveBarSprite.fillAmount = loveFillAmount;
    }
  }

  //-------------------------------------------------------
  // 文章初期化
  //-------------------------------------------------------
  private void InitText()
  {
    // All labels are set again on each Open, so the current language is applied every time the
    // window opens.
    titleLabel.text = (MainManager.instance.GetLanguageIsJapanese(false)) ? "プロフィール" : "Profile";
    catNameDesLabel.text = (MainManager.instance.GetLanguageIsJapanese(false)) ? "お名前" : "Name";
    strokeNumDesLabel.text = (MainManager.instance.GetLanguageIsJapanese(false)) ? "なで回数" : "Stroke";
    eatNumDesLabel.text = (MainManager.instance.GetLanguageIsJapanese(false)) ? "えさ回数" : "Eat";
    loveDesLabel.text = (MainManager.instance.GetLanguageIsJapanese(false)) ? "愛情度" : "Love";

    // 赤ちゃんだったら
    if (babyFlag)
    {
      background.SetDimensions(363, 520);
      // The button shows the farewell text and the reward, for example "+1" because SellDiamond is
      // 1.
      sellButton.SetActive(true);
      desLabel.text = (MainManager.instance.GetLanguageIsJapanese(true)) ? "お別れする" : "Good bye";
      numLabel.text = "+" + SellDiamond;
    }
    // 赤ちゃんじゃない（大人）
    else
    {
      background.SetDimensions(363, 440);
      sellButton.SetActive(false);
    }
  }

  //-------------------------------------------------------
  // オープン
  // 猫No、ウィンドウを開いた時にタイムウェイトを０にするか
  //-------------------------------------------------------
  public void Open(int catNo, int identityNo, float scale, CatIcon catIcon)
  {
    // A cat counts as a baby only when its scale is below 1: 0.6 is a baby, 1.0 is an adult.
    babyFlag = (scale < 1.0f);

    iconSprite.catNo = catNo;
    iconSprite.identityNo = identityNo;
    iconSprite.scale = scale;
    this.catIcon = catIcon;

    // Layout and labels are set first, then the data is filled in, which also resets the refresh
    // timer. Only after that is the window shown.
    InitText();
    UpdateStatus();

    catStatusWindow.Open();
  }

  //------------------------------
  // 名前入力ウィンドウを開く
  //------------------------------
  private void OpenCatNameInputWindow()
  {
    // Passes the name currently displayed, which is empty for an unnamed cat, along with the cat's
    // identity.
    catNameInputWindow.OpenCatName(catNameLabel.text, iconSprite.catNo, iconSprite.identityNo);
  }

  //------------------------------
  // だめならメッセージを表示（赤ちゃんのみ）
  //------------------------------
  private void OpenCheckWindow()
  {
    checkWindow.text = (MainManager.instance.GetLanguageIsJapanese(false)) ? "本当によろしいですか？" : "Are you sure?";
    checkWindow.openFlag = true;
  }

  /// <summary>
  /// Copies the displayed cat's identity and scale to the farewell sprite, opens the farewell
  /// window and closes the confirmation.
  /// </summary>
  private void OepnGoodByeWindow()
  {
    babySprite.catNo = iconSprite.catNo;
    babySprite.identityNo = iconSprite.identityNo;
    babySprite.scale = iconSprite.scale;
    goodByeWindow.openFlag = true;
    checkWindow.openFlag = false;
  }
  //-------------------------------
  // バイバイアニメーション開始
  //-------------------------------
  private void StartGoodByeAnimation()
  {
    // Look and Walk are made to loop with a long time so they do not end mid-tween.
    // MoveLookAnimation later sets Look's time back to lookTime.
    babySprite.CatMotion[(int)CatManager.MotionType.Look].motionTime = 999.0f;
    babySprite.CatMotion[(int)CatManager.MotionType.Look].loop = true;
    babySprite.CatMotion[(int)CatManager.MotionType.Walk].motionTime = 999.0f;
    babySprite.CatMotion[(int)CatManager.MotionType.Walk].loop = true;
    babySprite.ChangeMotion(CatManager.MotionType.None);
    babySprite.SetDirection(1);
    babySprite.transform.localPosition = Vector3.zero;
    // Starts at the origin, shifted down by half of GetScaleGap().
    babySprite.transform.localPosition += Vector3.down * (float)babySprite.GetScaleGap() / 2;
    babySprite.iconFlag = true;

    // 赤ちゃんを動かす親と動かす赤ちゃんをスタート場所に持っていく
    babyMove.transform.localPosition = babyStartPosMy;
    // The baby starts at zero scale. The scale tween's completion starts MoveCenterAnimation; the
    // move tween of the same length has no callback.
    babyScale.transform.localScale = Vector3.zero;
    // 赤ちゃんを大きくする
    iTween.ScaleTo(babyScale,
      iTween.Hash("x", 1.0f, "y", 1.0f, "z", 1.0f,
      "islocal", true, "time", scaleTime, "easetype", iTween.EaseType.easeOutBack,
      "oncompletetarget", gameObject, "oncomplete", "MoveCenterAnimation"));
    // 赤ちゃんをステータスボードの中央へ移動
    iTween.MoveTo(babyMove,
      iTween.Hash("x", babyEndPosMy.x, "y", babyEndPosMy.y,
      "islocal", true, "time", scaleTime, "easetype", iTween.EaseType.easeOutBack));
    // MyHouseを大きくする
    houseScale = myHouseSprite.transform.localScale;
    // The my-house pulse runs alongside the pop-in, and MyHouseScaleEnd shrinks the house back.
    iTween.ScaleTo(myHouseSprite.gameObject,
      iTween.Hash("x", houseScale.x * heartScaleUp,
      "y", houseScale.y * heartScaleUp,
      "z", houseScale.z * heartScaleUp,
      "islocal", true, "time", houseScaleTime, "easetype", iTween.EaseType.easeOutQuart,
      "oncompletetarget", gameObject, "oncomplete", "MyHouseScaleEnd"));
  }

  //-------------------------
  // 中央へ歩く
  //-------------------------
  private void MoveCenterAnimation()
  {
    babySprite.ChangeMotion(CatManager.MotionType.Walk);
    babySprite.SetDirection(1);
    // Only x is tweened to 0, so the height reached at babyEndPosMy is kept during the walk.
    iTween.MoveTo(babyMove,
      iTween.Hash("x", 0, "islocal", true,
      "time", moveTime, "easetype", iTween.EaseType.linear,
       "oncompletetarget", gameObject, "oncomplete", "MoveLookAnimation"));
  }

  //--------------------------
  // 見つめる
  //--------------------------
  private void MoveLookAnimation()
  {
    babySprite.iconFlag = false;
    babySprite.ChangeMotion(CatManager.MotionType.Look);
    babySprite.SetDirection(1);

    babySprite.CatMotion[(int)CatManager.MotionType.Look].motionTime = lookTime;
    babySprite.CatMotion[(int)CatManager.MotionType.Look].loop = true;

    // This tween is used as a timer: after lookTime (1.5 s) its callback starts
    // MoveOtherHouseAnimation.
    iTween.ScaleTo(babyMove,
      iTween.Hash("x", 1.0f, "islocal", true,
      "time", lookTime, "easetype", iTween.EaseType.linear,
      "oncompletetarget", gameObject, "oncomplete", "MoveOtherHouseAnimation"));
  }

  //--------------------------------
  // 相手の家へ移動
  //--------------------------------
  private void MoveOtherHouseAnimation()
  {
    babySprite.iconFlag = true;
    babySprite.ChangeMotion(CatManager.MotionType.Walk);
    babySprite.SetDirection(1);

    iTween.MoveTo(babyMove,
      iTween.Hash("x", babyStartPosOther.x, "y", babyStartPosOther.y,
      "islocal", true, "time", moveTime, "easetype", iTween.EaseType.linear,
      "oncompletetarget", gameObject, "oncomplete", "ScaleAnimation"));
  }

  //-------------------------------
  // 小さくしていく
  //-------------------------------
  private void ScaleAnimation()
  {
    babySprite.ChangeMotion(CatManager.MotionType.None);
    // The baby shrinks and moves into the other house together. Only the scale tween triggers the
    // heart.
    iTween.ScaleTo(babyScale,
      iTween.Hash("x",0.0f, "y", 0.0f, "z", 0.0f,
      "islocal", true, "time", scaleTime, "easetype", iTween.EaseType.easeInBack,
      "oncompletetarget", gameObject, "oncomplete", "HeartAnimation"));

    iTween.MoveTo(babyMove,
      iTween.Hash("x", babyEndPosOther.x, "y", babyEndPosOther.y,
      "islocal", true, "time", scaleTime, "easetype", iTween.EaseType.easeInBack));
  }

  //--------------------------------
  // ハートアニメーション
  //--------------------------------
  private void HeartAnimation()
  {
    // The heart's scale tween, 0.5 s long, calls EndAnimation when it finishes.
    heartObject.SetActive(true);

    heartObject.transform.localPosition = heartStartPos;
    heartObject.transform.localScale = Vector3.zero;
    iTween.ScaleTo(heartObject,
      iTween.Hash("x", 1.0f, "y", 1.0f, "z", 1.0f,
      "islocal", true, "time", scaleTime, "easetype", iTween.EaseType.easeOutBack,
      "oncompletetarget", gameObject, "oncomplete", "EndAnimation"));

    iTween.MoveTo(heartObject,
      iTween.Hash("x", heartEndPos.x, "y", heartEndPos.y,
      "islocal", true, "time", scaleTime, "easetype", iTween.EaseType.easeOutBack));

    // OtherHouseを大きくする
    houseScale = otherHouseSprite.transform.localScale;
    // The other house pulses with the heart, and houseScale is overwritten here for
    // OtherHouseScaleEnd.
    iTween.ScaleTo(otherHouseSprite.gameObject,
      iTween.Hash("x", houseScale.x * heartScaleUp,
      "y", houseScale.y * heartScaleUp,
      "z", houseScale.z * heartScaleUp,
      "islocal", true, "time", houseScaleTime, "easetype", iTween.EaseType.easeOutQuart,
      "oncompletetarget", gameObject, "oncomplete", "OtherHouseScaleEnd"));
  }

  // Myhouseの大きさを戻す
  private void MyHouseScaleEnd()
  {
    iTween.ScaleTo(myHouseSprite.gameObject,
      iTween.Hash("x", houseScale.x, "y", houseScale.y, "z", houseScale.z,
      "islocal", true, "time", houseScaleTime, "easetype", iTween.EaseType.easeInQuart));
  }
  // Otherhouseの大きさを戻す
  private void OtherHouseScaleEnd()
  {
    iTween.ScaleTo(otherHouseSprite.gameObject,
      iTween.Hash("x", houseScale.x, "y", houseScale.y, "z", houseScale.z,
      "islocal", true, "time", houseScaleTime, "easetype", iTween.EaseType.easeInQuart));
  }

  //-----------------------------
  // 終了した時
  //-----------------------------
  private void EndAnimation()
  {
    // The farewell sequence ends here, with the sale.
    BabySell();
  }

  //-------------------------------------------------------
  // 赤ちゃんを売る
  //-------------------------------------------------------
  private void BabySell()
  {
    // catData is the record from the last refresh. If it is null, nothing is sold and no diamonds
    // are added.
    if (catData == null)
    {
      return;
    }

    // The cage count drops only if the record was flagged OK, so a cat with any other flag does
    // not reduce it.
    if (catData.use_flag == (int)ORMAccess.UseFlagType.OK)
    {
      CageManager.catNum--;
    }

    // 赤ちゃんのフラグを変える
    SaveData.instance.oRMAccess.UpdateDataItem(
      ORMAccess.CategoryType.Cat, catData.item_id,
      catData.state03, ORMAccess.UseFlagType.Sell);
    // The cat list is reloaded after the flag change so that the in-memory data shows the sale.
    SaveData.instance.LoadUserCat();

    // ダイヤをあげる
    SaveData.instance.data.diamondPoint += SellDiamond;
    // The reward is saved immediately, before the log request and the scene reload.
    SaveData.instance.Save();

    // ログ
    ObveZa.MonoBehaviour.WWW.Json.JsonOperation jsonLog =
      ObveZa.MonoBehaviour.WWW.Json.JsonManager.Create(
      ObveZa.MonoBehaviour.WWW.Json.URL.InsertUserAction,
        new string[] {
            "device_id",        	Global.deviceId,
            "action_state01",    	((int)GameItem.EggCategoryType.Animal).ToString(),
            "action_state02",    	catData.item_id.ToString(),
            "action_state03", 		catData.state03.ToString(),
						"action_category",		((int)MainManager.ActionLogType.CatGiveUp).ToString(),
						"app_ver",						3.ToString(),
        });
    // Starts the action log request, which carries the device id, the cat's item_id and state03.
    jsonLog.Start();

    // リロード
    SceneManager2.instance.Load(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
  }
}
