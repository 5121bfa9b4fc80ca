/*
 * Runs the battle event screen: it fetches event information, sets the lock state of the event
 * buttons, and shows how-to, ranking and reward tabs filled from server JSON. Start resets the
 * button state through CheckEventFailure(null) and then calls CheckEvent. Its success callback
 * unlocks the buttons, copies rival and stage settings into static StageModeManager and StageData
 * fields, and switches to the Gift tab. Each tab loads through a JsonManager request whose success
 * or failure callback fills the UI and closes the "Loading..." window. Ranking and reward data are
 * cached in static fields; the caches are cleared when the event id changes, when a score is
 * posted or when the ranking is older than reloadTime. Switch runs every frame and moves and
 * refills a fixed set of ranking rows as the clipped panel scrolls.
 */
using UnityEngine;
using System.Collections.Generic;
using ObveZa.MonoBehaviour.WWW.Json;
using ObveZa.MonoBehaviour.WWW;

public class BattleEventRankingManager : MonoBehaviour
{
	/// <summary>
	/// Scratch value for editing a row's position; localPosition returns a copy of the Vector3
	/// struct, so the edited value must be assigned back.
	/// </summary>
	private Vector3 vecTemp;

	public MessageWindow eventWindow;

	public UISprite howToTabSprite;
	public UISprite howToTabLabelSprite;
	public UISprite giftTabSprite;
	public UISprite giftTabLabelSprite;
	public UISprite rankTabSprite;
	public UISprite rankTabLabelSprite;

	/// <summary>
	/// Set by SetRanking while a ranking load is in progress and cleared by SetRankingData or
	/// LoadWebDataFailure; while it is set, further SetRanking calls are ignored.
	/// </summary>
	[SerializeField]
	private bool touchFlag = false;

	// ランキングのオフセット
	private const float indexHeight = -90.0f;
	/// <summary>
	/// Template row cloned once per shown rank; CreateIndexList activates it before cloning and
	/// deactivates it afterwards.
	/// </summary>
	public RankingIndex indexOriginal;
	/// <summary>
	/// Row for the player's own entry; it is filled in but always left inactive, and the rank is
	/// shown through selfRankLabel instead.
	/// </summary>
	public RankingIndex indexSelf;
	/// <summary>
	/// Live clones of indexOriginal, at most RankMax of them, which Switch moves and refills as the
	/// panel scrolls.
	/// </summary>
	private List<RankingIndex> indexList = new List<RankingIndex>();

	//自分の順位(デフォルト)
	public int selfRank = -1;

	/// <summary>
	/// Activated only when CheckEventSuccess finds an active event.
	/// </summary>
	public GameObject rankingButton;

	/// <summary>
	/// Max serves as the initial "no tab" value, so the first SwitchTab call to any tab always
	/// takes effect.
	/// </summary>
	private enum TabMode
	{
		HowTo,
		Star,
		Gift,
		Max
	}

	private TabMode tabMode = TabMode.Max;

	/// <summary>
	/// Chooses which static cache the rankList property uses, and the type_id sent to the server
	/// ("1" last week, "0" this week).
	/// </summary>
	private bool lastWeek = false;

	// ランキング情報
	private static RankListEvent eventRankList = null;
	// ランキング情報（先週データ）
	private static RankListEvent eventRankListLastWeek = null;
	// 一時保存用
	private RankListEvent tempRankList;
	[SerializeField]
	private UILabel thisWeekLabel;
	[SerializeField]
	private UILabel lastWeekLabel;
	// ランキングの通信時刻
	private static System.DateTime successTime;
	// ランキングの取得時間
	private const int reloadTime = 600;
	// ランキングの更新ラベル
	public UILabel reloadLabel;
	// 表示順位の最大値（１位から何位まで表示するか）
	private const int RankMax = 20;
	// ランキング数（表示順位の最大値と比較して小さい方優先）
	private int rankNum = 0;

	/// <summary>
	/// Opened by SetRankingData and closed by hideOtherTab when a tab other than the ranking tab is
	/// selected.
	/// </summary>
	public MessageWindow rankingWindow;
	public UILabel selfRankLabel;

	/// <summary>
	/// While messageWindow is shown with touchFillter inactive, UpdateMessageWindow closes it on
	/// the next mouse-up; Loading messages keep the filter active, so a tap cannot dismiss them.
	/// </summary>
	public GameObject messageWindow;
	public UILabel messageText;
	public GameObject touchFillter;

	// イベント情報
	public EventInformation EventInfo = null;

	// 今回のスコア
	public static int CurrentScore = 0;

	public GameObject informationWindow = null;
	public UILabel informationLabel = null;
	/// <summary>
	/// Reset to false by both CheckEventSuccess and CheckEventFailure; it selects the label format
	/// in SetGiftLabel and the branch taken in SetEventData.
	/// </summary>
	private bool stageEventFlag = false;
	/// <summary>
	/// Passed to Event1StageData when SetEventData runs with stageEventFlag set.
	/// </summary>
	private int eventDataNo = -1;

	/// <summary>
	/// Static reward cache shared across instances; it is cleared when CheckEventSuccess sees a
	/// different event id.
	/// </summary>
	public static EventReward eventReward = null;
	public GameObject rewardWindow = null;
	public RewardIndex rewardIndexOriginal = null;
	public MessageWindow versionUpWindow = null;
	public UILabel updateText = null;
	/// <summary>
	/// Set when the reward check finds the event unplayable; UpdateEventButton consumes it by
	/// opening versionUpWindow once eventWindow is open.
	/// </summary>
	private bool versionUpFlag = false;

	// プレゼントリストのオフセット
	private const float rewardIndexHeight = 105f;
	/// <summary>
	/// Reward rows, placed rewardIndexHeight apart in order of creation.
	/// </summary>
	private List<RewardIndex> rewardIndexList = new List<RewardIndex>();

	/// <summary>
	/// Scrollable list panel; Start captures its clip offset so InitPanel can restore it.
	/// </summary>
	[SerializeField]
	private UIPanel panel = null;
	/// <summary>
	/// The world-space y of limitTop and limitBottom decides when Switch moves a row from one end
	/// of the list to the other.
	/// </summary>
	[SerializeField]
	private GameObject limitTop = null;
	[SerializeField]
	private GameObject limitBottom = null;

	/// <summary>
	/// One row step downward (-90); Switch adds it to place a row below the bottom row and
	/// subtracts it to place a row above the top row.
	/// </summary>
	private Vector3 offset = new Vector3(0, indexHeight, 0);
	/// <summary>
	/// Panel position from the previous frame, so Switch can compute the scroll delta; InitPanel
	/// resets it to zero.
	/// </summary>
	private Vector3 oldPnaelPosition = Vector3.zero;

	/// <summary>
	/// Zero-based rank shown by the topmost recycled row; Switch keeps it between 0 and the entry
	/// count minus the row count.
	/// </summary>
	private int topIndex = 0;

	private Vector2 clipOffset;

	/// <summary>
	/// True only while an active event has been found; CheckEventFailure sets it back to false.
	/// </summary>
	public bool eventButtonCollider = false;
	public UISprite eventButtonLockSprite = null;
	public UISprite eventButtonLevelLockSprite = null;
	public GameObject playEventButtonLock;
	public BreathMove playEventButtonBreathMove;
	public BoxCollider playEventButtonCollider;
	public GameObject baloon;
	public UILabel baloonLabel;
	public GameObject finger;
	/// <summary>
	/// True when no event is active or isTtlStart is 0; it drives the play button's lock overlay,
	/// breathing animation and collider together.
	/// </summary>
	private bool eventPlayLock = true;
	private EventInformation eventInfoCheck = null;
	private EventInformation.EventInfoDto eventInfoDto = null;
	/// <summary>
	/// Event id used by all requests; -1 means no active event, and the load methods fail at once
	/// while it is negative.
	/// </summary>
	public static int EventId = -1;
	/// <summary>
	/// Last event id seen by CheckEventSuccess; a different id clears the reward and ranking
	/// caches.
	/// </summary>
	public static int EventIdTemp = -1;
	/// <summary>
	/// The defaults here match the fallbacks that CheckEventSuccess applies to out-of-range server
	/// values.
	/// </summary>
	private int eventStageWidth = 9;
	private int eventStageHeight = 9;
	private int eventStageTime = 60;
	private int eventBlockColorTotal = 5;
	private bool accumulationEventFlag = false;
	/// <summary>
	/// Stays -1 unless set elsewhere; the reward check marks the event unplayable when it is above
	/// 7.
	/// </summary>
	private int eventStageNo = -1;
	/// <summary>
	/// PlayerPrefs key that stores the id of the event whose balloon was already acknowledged.
	/// </summary>
	private const string EventBaloonFlagKey = "BattleEventBaloonFlagKey";

	void Start ()
	{
		// Cleared on entry so that BattleFlag is only true after SetEventData runs.
		StageModeManager.BattleFlag = false;

		// In the Cage scene or Event1 world mode, nothing else is set up, including clipOffset and
		// the button states.
		if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Cage") {
			return;
		}

		if (WorldManager.worldMode == WorldManager.Mode.Event1) {
			return;
		}

		// Captured before any scrolling so InitPanel can return to the original clip offset.
		clipOffset = panel.clipOffset;

		// Locks the event UI first; passing null keeps Header.BattleEventWindowStartOpen
		// unchanged, and the lock stays until CheckEvent's success callback lifts it.
		CheckEventFailure (null);
		CheckEvent ();

		StartTab ();

		StartMessageWindow ();

		// CheckEventSuccess reads this sprite's active state to decide whether the balloon may be
		// shown.
		if (SaveData.instance.data.newUser == 1 && SaveData.instance.data.level < 15) {
			eventButtonLevelLockSprite.gameObject.SetActive (true);
		} else {
			eventButtonLevelLockSprite.gameObject.SetActive (false);
		}
	}

	/// <summary>
	/// Reloads whichever week is currently selected.
	/// </summary>
	private void SetRankingWeek() {
		SetRanking(lastWeek);
	}

	private void SetRankingLastWeek()
	{
		SetRanking(true);
	}

	private void SetRankingThisWeek()
	{
		SetRanking(false);
	}

	/// <summary>
	/// The order matters: lastWeek is stored first so that rankList refers to the requested week
	/// before the freshness check and the load.
	/// </summary>
	private void SetRanking(bool lastWeek)
	{
		if(touchFlag)
		{
			return;
		}

		touchFlag = true;

		this.lastWeek = lastWeek;

		if(rankList != null)
		{
			// 投稿から600秒経過していれば最新データを取得する
			System.DateTime nowTime = System.DateTime.Now;
			// Example: with a success at 12:00:00 and a call at 12:10:01, the offset is 601 s >
			// 600, so every cache is cleared and fetched again; at exactly 600 s the cache is
			// kept.
			System.TimeSpan timeOffset = nowTime - successTime;

			if(timeOffset.TotalSeconds > reloadTime)
			{
				// This clears both weeks and RankingManager.badgeRankList, not only the selected
				// week.
				SetRankListNull();
			}
		}

		// The scroll is reset first so the rebuilt rows start from rank 1 at the top.
		InitPanel ();
		LoadWebDataStar();
	}

	// Update is called once per frame
	void Update ()
	{
		UpdateMessageWindow ();

		UpdateEventButton ();

		Switch ();
	}

	/// <summary>
	/// Routes reads and writes to the this-week or last-week static cache according to lastWeek.
	/// </summary>
	private RankListEvent rankList
	{
		get
		{
			if(lastWeek) {
				return eventRankListLastWeek;
			}

			return eventRankList;
		}
		set
		{
			if (lastWeek) {
				eventRankListLastWeek = value;
			} else {
				eventRankList = value;
			}
		}
	}

	private static void SetRankListNull() {
		eventRankList = null;
		eventRankListLastWeek = null;
		RankingManager.badgeRankList = null;
	}

	public void CreateIndexList()
	{
		// This snapshot is also what Switch reads; if there is no data, the method returns and the
		// existing rows stay.
		tempRankList = rankList;

		if (tempRankList == null)
		{
			return;
		}

		// 前データの破棄
		for (int i = 0; i < indexList.Count; i++)
		{
			ObveZa.Basic.GameObject.Destroy (indexList[i].gameObject);
		}
		indexList.Clear ();

		// 初期化を容易にするため、あらかじめTrueにしておく
		if (!indexOriginal.gameObject.activeSelf)
		{
			// Enabled so that clones are created active; the template is hidden again at the end.
			indexOriginal.gameObject.SetActive (true);
		}

		// 表示順位最大値の初期化
		rankNum = tempRankList.eventRankList.Length;
		// Example: 35 entries give 20 rows, and 12 entries give 12 rows.
		if(rankNum > RankMax)
		{
			rankNum = RankMax;
		}

		string tempWinString = WinString();

		for (int i = 0; i < rankNum; i++)
		{
			// Entries with userValue 0 get no row, but the positions below use the rank index i,
			// so the slot of a skipped entry stays empty.
			if (tempRankList.eventRankList[i].userValue == 0)
			{
				continue;
			}

			GameObject tempGameObject = Instantiate (indexOriginal.gameObject) as GameObject;
			tempGameObject.transform.parent = indexOriginal.transform.parent;
			tempGameObject.transform.localPosition = indexOriginal.transform.localPosition;
			tempGameObject.transform.localScale = indexOriginal.transform.localScale;
			// Row index within indexList, which falls behind i once any entry has been skipped.
			int row = indexList.Count;
			indexList.Add (tempGameObject.GetComponent<RankingIndex>());

			if (tempRankList.eventRankList[i] != null)
			{
				indexList[row].name = "Index_" + i;
				indexList[row].playerName.text = tempRankList.eventRankList[i].userName;
				// Every rank is given the "th" suffix, for example "1th".
				indexList[row].rank.text = (i + 1).ToString() + "th";
				indexList[row].date.text = tempRankList.eventRankList[i].updateDatetime;
				indexList[row].point.text = tempRankList.eventRankList[i].userValue.ToString() + tempWinString;
				indexList[row].country.text = tempRankList.eventRankList[i].countryCode;
				indexList[row].countrySprite.spriteName = tempRankList.eventRankList [i].countryCode.ToUpper ();
			}

			vecTemp = indexList[row].transform.localPosition;
			// Example: with the template at y = 0, rank 1 sits at 0 and rank 3 at -180.
			vecTemp.y = indexOriginal.transform.localPosition.y + (i * indexHeight);
			indexList[row].transform.localPosition = vecTemp;
		}

		// Filled only when the server returned a self entry with a deviceId; userRank of 0 or less
		// leaves the rank text empty.
		if (tempRankList.selfRankDto != null && tempRankList.selfRankDto.deviceId != null) {
			indexSelf.playerName.text = tempRankList.selfRankDto.userName;
			indexSelf.rank.text = tempRankList.selfRankDto.userRank > 0 ? tempRankList.selfRankDto.userRank.ToString () + "th" : string.Empty;
			indexSelf.date.text = tempRankList.selfRankDto.updateDatetime;
			indexSelf.point.text = tempRankList.selfRankDto.userValue.ToString () + tempWinString;
			indexSelf.country.text = tempRankList.selfRankDto.countryCode;
			indexSelf.countrySprite.spriteName = tempRankList.selfRankDto.countryCode.ToUpper ();
			indexSelf.gameObject.SetActive (false);
		} else {
			indexSelf.playerName.text = tempRankList.selfRankDto.userName;
			indexSelf.rank.text = string.Empty;
			indexSelf.date.text = string.Empty;
			indexSelf.point.text = "0";
			indexSelf.country.text = string.Empty;
			indexSelf.gameObject.SetActive (false);
		}

		indexOriginal.gameObject.SetActive (false);
	}
	// 週間・今週ボタン表示切り替えと、ランキング・チケットボタンにメインロジックを指示する
	private void StartTab()
	{
		// Only hides the reward template; the first tab is selected later by CheckEventSuccess
		// through SwitchTab("Gift").
		rewardIndexOriginal.gameObject.SetActive (false);
	}

	// タブの切り替え
	private void SwitchTab( string tabName )
	{
		// Each case acts only when its tab is not already current, so repeated taps do not reload;
		// unknown names are ignored.
		switch (tabName) {
		case "HowTo":
			// ランキング・ハウツー、切換
			if (tabMode != TabMode.HowTo)
			{
				tabMode = TabMode.HowTo;
				hideOtherTab(howToTabSprite.gameObject);
				// The how-to tab uses the eventInfoDto already fetched by CheckEvent instead of
				// sending a new request.
				LoadWebDataInformationSuccess (null);
			}
			break;
		case "Star":
			// ランキング・ランキング、切換
			if (tabMode != TabMode.Star) {
				tabMode = TabMode.Star;
				hideOtherTab(rankTabSprite.gameObject);
				InitPanel ();
				LoadWebDataStar ();
			}
			break;
		case "Gift":
			// ランキング・プレゼント、切換
			if (tabMode != TabMode.Gift)
			{
				tabMode = TabMode.Gift;
				hideOtherTab(giftTabSprite.gameObject);
				LoadWebDataReward();
			}
			break;
		}
	}

	// タブの状態切り替え
	private void hideOtherTab(GameObject mainObject)
	{
		// Non-selected tabs are grayed and their windows hidden; the ranking tab's own sprites are
		// never recolored here, and only its window's openFlag is cleared.
		if(mainObject != howToTabSprite.gameObject)
		{
			howToTabSprite.color = Color.gray;
			howToTabLabelSprite.color = Color.gray;

			if( informationWindow )
			{
				informationWindow.SetActive(false);
			}
		}
		else
		{
			howToTabSprite.color = Color.white;
			howToTabLabelSprite.color = Color.white;
		}

		if(mainObject != rankTabSprite.gameObject) {
			if (rankingWindow) {
				rankingWindow.openFlag = false;
			}
		}

		if(mainObject != giftTabSprite.gameObject)
		{
			giftTabSprite.color = Color.gray;
			giftTabLabelSprite.color = Color.gray;

			if( rewardWindow )
			{
				rewardWindow.SetActive(false);
			}
		}else
		{
			giftTabSprite.color = Color.white;
			giftTabLabelSprite.color = Color.white;
		}
	}

	//---------------
	// Loadデータ送りと受け取り
	//---------------

	// ランキングデータの取得
	private void LoadWebDataStar()
	{
		// Without an event id, the failure path clears touchFlag and closes the message window.
		if (EventId < 0)
		{
			LoadWebDataFailure(null);
			return;
		}

		// Cached data is drawn at once; otherwise a request goes out and the Loading window with
		// the touch filter blocks input until a callback closes it.
		if (rankList != null)
		{
			SetRankingData ();
		}
		else
		{
			JsonOperation jo = JsonManager.Create(
				URL.BLoadEventUserRank, LoadWebDataSuccess, LoadWebDataFailure, null,
				"device_id", Global.deviceId,
				"event_id", EventId.ToString (),
				"type_id", lastWeek ? "1" : "0");
			jo.Start ();
			OpenMessageWindow ("Loading...", true);
		}
	}

	private void LoadWebDataSuccess(JsonOperation jo)
	{
		// Stored through the property, so it goes into the cache of the week selected when the
		// callback runs.
		rankList = jo.GetJson<RankListEvent> ();

		if (rankList == null)
		{
			LoadWebDataFailure (jo);
			return;
		}

		// A single timestamp shared by both week caches and used for the reloadTime expiry.
		successTime = System.DateTime.Now;

		SetRankingData ();
	}

	/// <summary>
	/// Requires rankList and its selfRankDto to be non-null; it unlocks touchFlag, writes the
	/// labels, opens the ranking window and rebuilds the rows.
	/// </summary>
	private void SetRankingData() {
		touchFlag = false;

		selfRank = rankList.selfRankDto.userRank;

		// 600 / 60 = 10, so the label reads "every 10 minutes".
		int minute = (int)reloadTime / 60;
		reloadLabel.text = MainManager.instance.GetLanguageIsJapanese(false) ? "※ランキングは" + minute + "分毎に更新されます。" : "Updated every " + minute + " minutes.";

		// 自分の順位
		string time = string.Empty;
		if (MainManager.instance.GetLanguageIsJapanese (false)) {
			time = lastWeek ? "前回" : "今回";
			// A rank of 0 or the default -1 is shown as out of range; "[2222FF]" is an NGUI inline
			// colour code for the rank part.
			if (selfRank > 0) {
				selfRankLabel.text = time + "の順位 : [2222FF]" + selfRank.ToString () + "位";
			} else {
				selfRankLabel.text = time + "の順位 : [2222FF]圏外";
			}
		} else {
			time = lastWeek ? "last time": "this time";
			if (selfRank > 0) {
				selfRankLabel.text = "Your rank " + time +  " : [2222FF]" + selfRank.ToString ();
			} else {
				selfRankLabel.text = "Your rank " + time + " : [2222FF]out of range";
			}
		}

		if (MainManager.instance.GetLanguageIsJapanese (true)) {
			thisWeekLabel.text = "今回";
			lastWeekLabel.text = "前回";
		} else {
			thisWeekLabel.text = "This";
			lastWeekLabel.text = "Last";
		}

		if (rankingWindow) {
			rankingWindow.openFlag = true;
		}

        // Rows are rebuilt after the window is opened, and the loading window is closed last.
        CreateIndexList ();
		CloseMessageWindow ();
	}

	// ランキングデータの取得失敗
	private void LoadWebDataFailure(JsonOperation jo)
	{
		// No error text is shown here; the method only unlocks further ranking requests and hides
		// the loading window.
		touchFlag = false;
		CloseMessageWindow();
	}

	private void StartMessageWindow()
	{
		CloseMessageWindow();
	}

	private void UpdateMessageWindow()
	{
		// Only a message opened with fillterFlag false can be closed by a tap.
		if(!touchFillter.activeSelf)
		{
			if(Input.GetMouseButtonUp(0))
			{
				CloseMessageWindow();
			}
		}
	}

	private void OpenMessageWindow(string message, bool fillterFlag)
	{
		messageWindow.SetActive(true);
		touchFillter.SetActive(fillterFlag);
		messageText.text = message;
	}

	/// <summary>
	/// The touch filter is turned back on when the message closes.
	/// </summary>
	private void CloseMessageWindow()
	{
		messageWindow.SetActive(false);
		touchFillter.SetActive(true);
	}

	private void LoadWebDataInformation()
	{
		JsonOperation jo = JsonManager.Create(
			URL.BLoadEventInfo, LoadWebDataInformationSuccess, LoadWebDataInformationFailure, null,
			"device_id", Global.deviceId);
		jo.Start ();
		OpenMessageWindow ("Loading...", true);
	}

	private void LoadWebDataInformationSuccess(JsonOperation jo)
	{
		// Returns while no event information has been received yet, leaving any open message
		// window as it is.
		if (eventInfoCheck == null) {
			return;
		}

		CloseMessageWindow();

		if (eventInfoDto == null)
		{
			return;
		}

		SetHowToLabel ();

		if (!informationWindow.activeSelf)
		{
			informationWindow.SetActive(true);
		}
	}

	/// <summary>
	/// Section headings are added only for non-null descriptions; a null description adds nothing,
	/// because C# concatenation treats null as an empty string.
	/// </summary>
	public void SetHowToLabel()
	{
		if (eventInfoDto == null) {
			return;
		}
		if (MainManager.instance.GetLanguageIsJapanese (false)) {
			informationLabel.text = eventInfoDto.eventName + "\n\n◆イベント期間:\n" + eventInfoDto.ttlStartDatetime + " ～ " + eventInfoDto.ttlEndDatetime + "\n\n" + (eventInfoDto.description01 != null ? "◆説明:\n" : string.Empty) + eventInfoDto.description01 + "\n\n" + (eventInfoDto.description02 != null ? "◆ルール:\n" : string.Empty) + eventInfoDto.description02 + "\n\n" + (eventInfoDto.description03 != null ? "◆注意事項:\n" : string.Empty) + eventInfoDto.description03 + "\n\n";
		} else {
			informationLabel.text = eventInfoDto.eventNameEn + "\n\nEvent period:\n" + eventInfoDto.ttlStartDatetimeEn + " ～ " + eventInfoDto.ttlEndDatetimeEn + "\n\n" + (eventInfoDto.description01En != null ? "◆Information:\n" : string.Empty) + eventInfoDto.description01En + "\n\n" + (eventInfoDto.description02En != null ? "◆Rule:\n" : string.Empty) + eventInfoDto.description02En + "\n\n" + (eventInfoDto.description03En != null ? "◆Notes:\n" : string.Empty) + eventInfoDto.description03En + "\n\n";
		}
	}

	private void LoadWebDataInformationFailure(JsonOperation jo)
	{
		// SwitchTab("HowTo") only takes effect if another tab is current at that moment.
		OpenMessageWindow ("Network error", false);
		SwitchTab ("HowTo");
	}

	private void LoadWebDataReward()
	{
		if (EventId < 0)
		{
			LoadWebDataRewardFailure(null);
			return;
		}

		// With a cached reward list, rows are built only if none exist yet; otherwise the old rows
		// are destroyed and the list is requested again.
		if ((eventReward != null)) {
			if (rewardIndexList.Count <= 0) {
				CreateRewardIndex(eventReward);
			}
			SetGiftTab();
		}
		else
		{
			for (int i = 0; i < rewardIndexList.Count; i++)
			{
				Destroy(rewardIndexList[i].gameObject);
			}
			rewardIndexList.Clear();

			JsonOperation jo = JsonManager.Create(
				URL.BLoadEventRewards, LoadWebDataRewardSuccess, LoadWebDataRewardFailure, null,
				"device_id", Global.deviceId,
				"event_id", EventId.ToString ());
			jo.Start ();
			OpenMessageWindow ("Loading...", true);
		}
	}

	private void LoadWebDataRewardSuccess(JsonOperation jo)
	{
		// On a null result, the loading window closes and no rows are built.
		eventReward = jo.GetJson<EventReward>();

		if (eventReward == null)
		{
			CloseMessageWindow();
			return;
		}

		CreateRewardIndex(eventReward);
		SetGiftTab();
	}

	private void SetGiftTab()
	{
		CloseMessageWindow();

		if (!rewardWindow.activeSelf)
		{
			rewardWindow.SetActive(true);
		}
	}

	private void LoadWebDataRewardFailure(JsonOperation jo)
	{
		OpenMessageWindow ("Network error", false);

		// When this is reached from SwitchTab's Gift branch, tabMode is already Gift, so the call
		// changes nothing.
		SwitchTab ("Gift");
	}

	/// <summary>
	/// Fetches the reward list without a loading window; the result only decides whether the play
	/// button may be unlocked.
	/// </summary>
	private void LoadWebDataRewardOldMapEvent()
	{
		if (EventId < 0)
		{
			LoadWebDataRewardFailure(null);
			return;
		}

		for (int i = 0; i < rewardIndexList.Count; i++)
		{
			Destroy(rewardIndexList[i].gameObject);
		}
		rewardIndexList.Clear();

		JsonOperation jo = JsonManager.Create(
			URL.BLoadEventRewards, LoadWebDataRewardSuccessOldMapEvent, LoadWebDataRewardFailureOldMapEvent, null,
			"device_id", Global.deviceId,
			"event_id", EventId.ToString ());
		jo.Start ();
	}

	private void LoadWebDataRewardSuccessOldMapEvent(JsonOperation jo)
	{
		var serverResponse = jo.GetJson<EventReward>();

		if (serverResponse == null)
		{
			return;
		}

		eventReward = jo.GetJson<EventReward>();

		bool playFlag = true;
		// The event counts as unplayable when the list is null or empty, or when any non-null
		// entry has presentId of 0 or less, or presentCatId 41 with presentId above 39.
		if (eventReward.eventRewardList == null || eventReward.eventRewardList.Length <= 0) {
			playFlag = false;
		} else {
			for (int i = 0, length = eventReward.eventRewardList.Length; i < length; i++) {
				if (eventReward.eventRewardList [i] == null) {
					continue;
				}

				if ((eventReward.eventRewardList [i].presentCatId == 41 && eventReward.eventRewardList [i].presentId > 39) || eventReward.eventRewardList [i].presentId <= 0) {
					playFlag = false;
					break;
				}
			}
		}

		// ステージ数がバージョンアップで増加に対応
		if (eventStageNo > 7) {
			playFlag = false;
		}

		// A playable event applies the normal lock state; an unplayable one, if it would otherwise
		// be unlocked, prepares the update prompt instead of touching the button.
		if (playFlag) {
			playEventButtonLock.SetActive (eventPlayLock);
			playEventButtonBreathMove.enabled = !eventPlayLock;
			playEventButtonCollider.enabled = !eventPlayLock;
		} else if (!eventPlayLock) {
			versionUpWindow.text = MainManager.instance.GetLanguageIsJapanese (false) ? "アプリのバージョンが\n古いので参加できません。" : "Please update \nto the latest version.";
			updateText.text = MainManager.instance.GetLanguageIsJapanese (false) ? "更新する" : "Update";
			versionUpFlag = true;
		}
	}

	private void LoadWebDataRewardFailureOldMapEvent(JsonOperation jo) {
	}

	// アプリのURLでAppMarketを開くボタン
	private void SendAppMarket()
	{
		// Opens the store URL held by EventRankingManager.MarketURL.
		Application.OpenURL( EventRankingManager.MarketURL );
	}

	private void CreateRewardIndex(EventReward data)
	{
		if (data == null || data.eventRewardList == null) {
			return;
		}

		for (int i = 0; i < data.eventRewardList.Length; i++) {
			if (data.eventRewardList [i] == null) {
				continue;
			}

			// Instantiating the component returns the clone's RewardIndex directly.
			RewardIndex rewardIndex = Instantiate (rewardIndexOriginal) as RewardIndex;
			rewardIndex.transform.parent = rewardIndexOriginal.transform.parent;
			rewardIndex.transform.localScale = rewardIndexOriginal.transform.localScale;
			// Rows are spaced by how many rows already exist, so null entries leave no gap; the
			// third row sits 210 units below the template.
			rewardIndex.transform.localPosition = rewardIndexOriginal.transform.localPosition +
				new Vector3 (0f, -rewardIndexHeight * rewardIndexList.Count, 0f);
			rewardIndex.gameObject.SetActive (true);

			rewardIndex.id = data.eventRewardList [i].id;
			rewardIndex.presentType = data.eventRewardList [i].presentCatId;
			rewardIndex.presentId = data.eventRewardList [i].presentId;
			rewardIndex.elementVolume = data.eventRewardList [i].presentVolume;
			rewardIndex.getCountLabel.text = rewardIndex.elementVolume.ToString ();

			// If no sprite name results for this category and id, NotSupport fills the icon and
			// name label instead.
			BuyDiamondWindow.SetSpriteName (rewardIndex.icon, (BuyDiamondWindow.Category)rewardIndex.presentType, rewardIndex.presentId);

			if (string.IsNullOrEmpty (rewardIndex.icon.spriteName)) {
				BuyDiamondWindow.NotSupport (rewardIndex.icon, rewardIndex.itemNameLabel);
			}

			// Entries with rankingStatus01 equal to -1 get a black icon.
			if (data.eventRewardList [i].rankingStatus01 == -1) {
				rewardIndex.icon.color = Color.black;
			}

			rewardIndexList.Add (rewardIndex);
		}

		SetGiftLabel(data);
	}

	/// <summary>
	/// Reapplies the labels from the cached rewards; it does nothing when no rewards are cached.
	/// </summary>
	public void SetGiftLabel()
	{
		if (eventReward != null) {
			SetGiftLabel (eventReward);
		}
	}

	private void SetGiftLabel(EventReward data)
	{
		if (data == null || data.eventRewardList == null || rewardIndexList == null) {
			return;
		}

		string stageText = string.Empty;
		string clearText = string.Empty;
		// For stage events the label reads "Stage N Clear"; otherwise it is a rank range, such as
		// "Rank.1 ～ Rank.3" in English or "1位 ～ 3位" in Japanese.
		if (stageEventFlag) {
			stageText = MainManager.instance.GetLanguageIsJapanese (false) ? "ステージ" : "Stage ";
			clearText = MainManager.instance.GetLanguageIsJapanese (false) ? "クリア" : " Clear";
		} else {
			stageText = MainManager.instance.GetLanguageIsJapanese (false) ? string.Empty : "Rank.";
			clearText = MainManager.instance.GetLanguageIsJapanese (false) ? "位" : string.Empty;
		}

		// dataIndex skips null entries the same way CreateRewardIndex does, so row i matches the
		// i-th non-null entry; with entries [A, null, B], row 1 moves from index 1 to 2 and gets
		// B.
		for (int i = 0, dataIndex = 0, length = rewardIndexList.Count; i < length; i++, dataIndex++) {
			while (dataIndex < data.eventRewardList.Length && data.eventRewardList [dataIndex] == null) {
				dataIndex++;
			}

			if (rewardIndexList [i] == null) {
				continue;
			}

			if (data.eventRewardList.Length <= dataIndex || data.eventRewardList [dataIndex] == null) {
				continue;
			}

			if (stageEventFlag) {
				// Stage events show only ptNeededEnd as the stage to clear.
				rewardIndexList [i].getRankLabel.text = stageText + data.eventRewardList [dataIndex].ptNeededEnd + clearText;
			} else {
				rewardIndexList [i].getRankLabel.text = stageText + data.eventRewardList [dataIndex].ptNeededStart + clearText + " ～ " + data.eventRewardList [dataIndex].ptNeededEnd + clearText;
			}
			if (MainManager.instance.GetLanguageIsJapanese (false)) {
				rewardIndexList[i].itemNameLabel.text = data.eventRewardList [dataIndex].description;
			} else {
				rewardIndexList[i].itemNameLabel.text = data.eventRewardList [dataIndex].descriptionEn;
			}
		}
	}

	private void Switch()
	{
		// Runs every frame but does nothing until CreateIndexList has built rows and all scroll
		// references are set.
		if (tempRankList == null || tempRankList.eventRankList == null || indexList == null || indexList.Count <= 0 ||
			panel == null || limitTop == null || limitBottom == null) {
			return;
		}

		string tempWinString = WinString();

		// The previous position is updated before the early returns, so a skipped frame does not
		// carry its delta into the next one.
		Vector3 panelOffset = panel.transform.localPosition - oldPnaelPosition;
		oldPnaelPosition = panel.transform.localPosition;

		// Y軸の移動が無いときは何もしない
		if( panelOffset.y == 0 )
		{
			return;
		}

		RankingIndex[] indexArray = new RankingIndex[indexList.Count];
		for (int i = 0, length = indexList.Count; i < length; i++) {
			if (indexList[i] == null) {
				continue;
			}

			// A single inactive row aborts the whole frame's recycling.
			if (!indexList [i].gameObject.activeSelf) {
				return;
			}

			indexArray [i] = indexList [i];
		}

		// Each pass finds the current highest and lowest rows and moves at most one of them, so a
		// fast scroll can recycle up to one row per row in a single frame.
		for (int i = 0, length = indexList.Count; i < length; i++) {
			GameObject topIndexObject = null;
			GameObject bottomIndexObject = null;
			for (int i2 = 0, length2 = indexList.Count; i2 < length2; i2++) {
				if (indexList [i2] == null) {
					continue;
				}

				if (topIndexObject == null || topIndexObject.transform.localPosition.y < indexList [i2].transform.localPosition.y) {
					topIndexObject = indexList [i2].gameObject;
				}

				if (bottomIndexObject == null || bottomIndexObject.transform.localPosition.y > indexList [i2].transform.localPosition.y) {
					bottomIndexObject = indexList [i2].gameObject;
				}
			}

			if (topIndexObject == null || bottomIndexObject == null) {
				return;
			}

			// Scrolling up: while more ranks remain below the visible block, a top row above
			// limitTop moves under the bottom row. Example: with 20 rows and 50 entries, topIndex
			// goes from 29 to 30, then stops because 30 + 20 is not greater than 50.
			if (tempRankList.eventRankList.Length > (topIndex + length)) {
				if (panelOffset.y > 0) {
					if (topIndexObject.transform.position.y > limitTop.transform.position.y) {
						topIndexObject.transform.localPosition = bottomIndexObject.transform.localPosition + offset;
						topIndex++;
					}
				}
			}
			// Scrolling down: while topIndex is above 0, a bottom row below limitBottom moves
			// above the top row and topIndex goes down.
			if (topIndex > 0) {
				if (panelOffset.y < 0) {
					if (bottomIndexObject.transform.position.y < limitBottom.transform.position.y) {
						bottomIndexObject.transform.localPosition = topIndexObject.transform.localPosition - offset;
						topIndex--;
					}
				}
			}
		}

		// 通全てのIndex配置場所を取得し、位置に応じてソート
		if (indexArray != null && indexArray.Length > 0) {
			for (int i = 0, length = indexList.Count; i < length; i++) {
				// A bubble sort on local y in descending order, so indexArray[0] ends up as the
				// topmost row on screen.
				for (int i2 = 0, length2 = length - 1; i2 < length2; i2++) {
					if (indexArray [i2] == null || indexArray [i2 + 1] == null ||
						indexArray [i2].transform.localPosition.y > indexArray [i2 + 1].transform.localPosition.y) {
						continue;
					}

					RankingIndex temp = indexArray [i2];
					indexArray [i2] = indexArray [i2 + 1];
					indexArray [i2 + 1] = temp;
				}
			}

			// グッドデータを上書きする
			int indexTop = topIndex;
			int maxTop = tempRankList.eventRankList.Length;
			for (int i = 0, length = indexArray.Length; i < length; i++) {
				if (maxTop <= indexTop) {
					break;
				}

				if (indexArray [i] == null || !indexArray [i].gameObject.activeSelf) {
					continue;
				}

				indexArray [i].playerName.text = tempRankList.eventRankList [indexTop].userName;
				indexArray [i].rank.text = (indexTop + 1).ToString () + "th";
				indexArray [i].date.text = tempRankList.eventRankList [indexTop].updateDatetime;
				indexArray [i].point.text = tempRankList.eventRankList [indexTop].userValue.ToString () + tempWinString;
				indexArray [i].country.text = tempRankList.eventRankList [indexTop].countryCode;
				indexArray [i].countrySprite.spriteName = tempRankList.eventRankList [indexTop].countryCode.ToUpper ();

				indexTop += 1;
			}
		}
	}

	private string WinString(){
		return MainManager.Japanese (false) ? "勝" :"Win";
	}

	// Listの表示を初期位置に戻す
	public void InitPanel()
	{
		// Returns the list to rank 1: topIndex, the stored panel position and the clip offset all
		// go back to their starting values together.
		topIndex = 0;
		oldPnaelPosition = Vector3.zero;
		panel.transform.localPosition = Vector3.zero;
		panel.clipOffset = clipOffset;
		// A remaining SpringPanel is removed so an ongoing spring motion does not keep moving the
		// panel after the reset.
		var tmpSpringPanel = panel.GetComponent<SpringPanel> ();
		if (tmpSpringPanel != null) {
			Destroy (tmpSpringPanel);
		}
	}

	public void CheckEvent()
	{
		// Both callbacks return here; failure passes a non-null jo to CheckEventFailure, which
		// also clears the Header flag.
		JsonOperation jo = JsonManager.Create(
			URL.BLoadEventInfo, CheckEventSuccess, CheckEventFailure, null,
			"device_id", Global.deviceId);
		jo.Start ();
	}

	private void CheckEventSuccess(JsonOperation jo) {
		eventInfoCheck = jo.GetJson<EventInformation>();

		if (eventInfoCheck == null)
		{
			CheckEventFailure (null);
			return;
		}

		eventInfoDto = null;
		stageEventFlag = false;
		accumulationEventFlag = false;
		// eventInfoBean is preferred and eventInfoBean2 is used only when the first is null.
		if (eventInfoCheck.eventInfoBean != null)
		{
			eventInfoDto = eventInfoCheck.eventInfoBean;
		}
		else if (eventInfoCheck.eventInfoBean2 != null)
		{
			eventInfoDto = eventInfoCheck.eventInfoBean2;
		}

		// An event is used only when its activeFlag is 1 or more; otherwise everything is locked
		// through CheckEventFailure.
		if (eventInfoDto != null && eventInfoDto.activeFlag >= 1)
		{
			if (EventIdTemp != eventInfoDto.eventId) {
				eventReward = null;
				SetRankListNull ();
				EventIdTemp = eventInfoDto.eventId;
			}

			EventId = eventInfoDto.eventId;

			// isTtlStart 0 leaves the event button itself unlocked but locks the play button.
			int ttlState = eventInfoCheck.isTtlStart;
			eventButtonLockSprite.gameObject.SetActive(false);
			eventButtonCollider = true;
			eventPlayLock = (ttlState == 0);
			playEventButtonLock.SetActive (eventPlayLock);
			playEventButtonBreathMove.enabled = !eventPlayLock;
			playEventButtonCollider.enabled = !eventPlayLock;

			if (finger != null) {
				finger.SetActive(FingerPrefs.GetFingerPrefsKey (FingerPrefs.FingerType.BattleEvent));
			}

			// The balloon appears only for the tutorial flag, an unlocked play button, isSunday
			// equal to 1, no level lock and no visible finger.
			if (CageManager.CatTutorialFlag && !eventPlayLock && eventInfoCheck.isSunday == 1 && !eventButtonLevelLockSprite.gameObject.activeSelf) {
				if (finger == null || !finger.activeSelf) {
					baloon.SetActive(true);
				}
			}

			StageModeManager.EnemyScore = eventInfoCheck.rivalScore;
			StageModeManager.EnemyId = eventInfoCheck.rivalId;
			StageModeManager.EnemyName = eventInfoCheck.rivalName;
			StageModeManager.EnemyCatNo = eventInfoCheck.rivalCatId;
			StageModeManager.EnemyBedNo = eventInfoCheck.rivalBedId;
			// Without a rival (id of 0 or less), a score is generated: Random.Range on ints
			// excludes the maximum, so rankingType03 = 55 and rankingType02 = 100 give 100 to 150
			// in steps of 10, and the cat number is 1 to 5.
			if (StageModeManager.EnemyId <= 0) {
				StageModeManager.EnemyScore = Random.Range (0, eventInfoDto.rankingType03 / 10 + 1) * 10 + eventInfoDto.rankingType02;
				StageModeManager.EnemyCatNo = Random.Range (1, 6);
			}
			CurrentScore = eventInfoCheck.maxScore2;

			// Width comes from eventState02 and height from eventState01.
			eventStageWidth = eventInfoDto.eventState02;
			eventStageHeight = eventInfoDto.eventState01;
			eventStageTime = eventInfoDto.eventState03;
			eventBlockColorTotal = eventInfoDto.eventState04;

			// Sizes outside 1 to 9 become 9; only when both are below 3 are both raised to 3, so
			// 2x9 stays. A time of 1 or less becomes 60, and colour counts outside 3 to 5 become
			// 5.
			if (eventStageWidth > 9 || eventStageWidth <= 0) {
				eventStageWidth = 9;
			}
			if (eventStageHeight > 9 || eventStageHeight <= 0) {
				eventStageHeight = 9;
			}
			if (eventStageWidth < 3 && eventStageHeight < 3) {
				eventStageWidth = 3;
				eventStageHeight = 3;
			}
			if (eventStageTime <= 1) {
				eventStageTime = 60;
			}
			if (eventBlockColorTotal < 3 || eventBlockColorTotal > 5) {
				eventBlockColorTotal = 5;
			}
			rankingButton.SetActive (true);
		} else {
			CheckEventFailure (null);
			return;
		}

		// Every successful check ends on the Gift tab, which loads the rewards.
		SwitchTab ("Gift");
	}

	public static bool EventBaloonFlag {
		get {
			// True until the stored id equals the current EventId; the stored value defaults to 0.
			return !(PlayerPrefs.GetInt(EventBaloonFlagKey, 0) == BattleEventRankingManager.EventId);
		}
		// Assigning false does nothing; only true records the current event id.
		set {
			if (value) {
				PlayerPrefs.SetInt(EventBaloonFlagKey, BattleEventRankingManager.EventId);
			}
		}
	}

	private void CheckEventFailure(JsonOperation jo) {
		// jo is non-null only when the request itself fails; the local calls pass null and leave
		// the Header flag unchanged.
		if (jo != null) {
			Header.BattleEventWindowStartOpen = false;
		}
		EventId = -1;
		CurrentScore = 0;
		stageEventFlag = false;
		eventPlayLock = true;

		eventButtonLockSprite.gameObject.SetActive (true);
		eventButtonCollider = false;
		baloon.SetActive (false);
		if (finger != null) {
			finger.SetActive (false);
		}
	}

	private void UpdateEventButton() {
		// The balloon text is refreshed every frame while the balloon is visible.
		if (baloon.activeSelf) {
			baloonLabel.text = MainManager.instance.GetLanguageIsJapanese (false) ? "最終日" : "Last\nDay";
		}

		if (eventWindow.openFlag && versionUpFlag) {
			versionUpFlag = false;
			versionUpWindow.openFlag = true;
		}
	}

	public static void SaveUserEventData(int score, bool win) {
		// Stays false until the success callback runs; there is no failure callback, so a failed
		// post leaves it false.
		SaveSuccess = false;
		JsonOperation jo = JsonManager.Create(
			URL.BInsertUserScore, SaveUserEventDataSuccess,
			"device_id", Global.deviceId,
			"user_value01", win ? "1" : "0",
			"user_value02", score.ToString(),
			"user_value03", "0",
			"user_value04", "0",
			"user_value05", "0",
			"battle_user_id", StageModeManager.EnemyId.ToString(),
			"login_datetime", System.DateTime.Now.ToString ("yyyy-MM-dd HH:mm:ss"));
		jo.Start ();

		// The caches are cleared right away, so the next ranking view requests fresh data.
		SetRankListNull ();
	}

	public static bool SaveSuccess = true;

	private static void SaveUserEventDataSuccess(JsonOperation jo)
	{
		SaveSuccess = true;
	}

	private void CloseEventWindow() {
		eventWindow.Close ();

		// Leaving the window clears the endless and battle flags that SetEventData may have set.
		StageData.EndlessEventFlag = false;
		StageModeManager.BattleFlag = false;
	}
	private void SetEventData() {
		// Marks the balloon as seen for the current event.
		EventBaloonFlag = true;
		if (stageEventFlag) {
			Event1StageData.EventDataNo = eventDataNo;
			StageSelectManager.StageEventFlag = true;
		}
		else {
			StageModeManager.AccumulationEventFlag = accumulationEventFlag;
			// Non-stage events pass the clamped colour count, time, height and width to StageData.
			StageData.SetEventStageData(eventBlockColorTotal, eventStageTime, eventStageHeight, eventStageWidth);
			StageSelectManager.StageEventFlag = false;
		}

		StageModeManager.WeeklyEvent = false;

		// Set last, after the stage data for the chosen path is ready.
		StageModeManager.BattleFlag = true;
	}

	// Json解析用(ランキングクラス)
	//--------------------------
	[System.Serializable]
	public class RankListEvent
	{
		// 自分のランクの配列
		public SelfRank selfRankDto;
		// イベント情報の配列
		public EventUserRankList[] eventRankList;

		[System.Serializable]
		public class SelfRank
		{
			public string deviceId;
			/// <summary>
			/// A userRank of 0 or less is treated as unranked by SetRankingData and
			/// CreateIndexList.
			/// </summary>
			public int userRank;
			public string userName;
			public string countryCode;
			public string updateDatetime;
			public int userValue;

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
		}
	}

	// Json解析用 (イベント情報取得クラス)
	[System.Serializable]
	public class EventInformation
	{
		
		// イベント情報のクラスを削除し、期間外はeventInfoBeanを空に
		public EventInfoDto 	 	eventInfoBean;
		//イベント情報のクラスを削除し期間内・外もeventInfoBean2にいれる
		public EventInfoDto 	 	eventInfoBean2;

		//　最高得点
		public int maxScore;
		/// <summary>
		/// Copied into CurrentScore by CheckEventSuccess.
		/// </summary>
		public int maxScore2;
		//　イベント期間判定フラグ 0:期間外　1:期間内
		public int isTtlStart;
		/// <summary>
		/// Only the value 1 allows the balloon to be shown.
		/// </summary>
		public int isSunday;

		//　ライバル情報
		public int rivalId;         //ライバルid
		public int rivalScore;      //スコア
		public string rivalName;    //名前
		public int rivalCatId;      //ペットid
		public int rivalBedId;      //ベッド

		[System.Serializable]
		public class EventInfoDto   //実行するイベント情報に
		{
			public int eventId;                     //イベントID
			public string eventName;                //イベント名
			public int rankingType01;               //ランキングの条件01(1:ミッションクリア　2:バトルクリア) --missionMin
			public int rankingType02;               //ランキングの条件02(　月：レベル of分、ゲーム：1回の報酬額) --missionMax
			public int rankingType03;               //ランキングの条件03(　月：経験値の差分　、ゲーム：ミックスパワー数) --missionValueSalt
			public string eventStartDatetime;       //イベント開始日
			public string eventEndDatetime;         //イベント終了日
            public string ttlStartDatetime;         //イベント開始日(Ja)
            public string ttlEndDatetime;           //イベント終了日(Ja)
            public string ttlStartDatetimeEn;           //イベント開始日(En)
            public string ttlEndDatetimeEn;           //イベント終了日(En)
            public string description01;            //イベントの説明文　
			public string description02;            //イベントの説明文　
			public string description03;            //イベントの説明文　
			public int rewardFlag;                  //報酬発生フラグ(0：発生しない、1:発生する)
			public int activeFlag;                  //実行可能フラグ(0：実行不可、1:実行可)
            public string eventNameEn;              //イベント名
            public string description01En;          //イベントの説明文
            public string description02En;          //イベントの説明文
            public string description03En;          //イベントの説明文

			/// <summary>
			/// Defaults used when the JSON omits these fields.
			/// </summary>
			public int eventState01 = 9;
			public int eventState02 = 9;
			public int eventState03 = 60;
			public int eventState04 = 5;
		}
	}

	// Json解析用 (イベント報酬情報取得クラス)
	[System.Serializable]
	public class EventReward
	{
		public EventRewardDto[] eventRewardList;

		[System.Serializable]
		//報酬情報のクラス
		public class EventRewardDto
		{
			public int id;                      //id
			public string eventId;              //イベントID
			public int rankingCatId;            //順位カテゴリID(1：順位、2：ステージランク)
			/// <summary>
			/// The value -1 makes the reward icon black.
			/// </summary>
			public int rankingStatus01;         //順位結果に対する値01
			public int ptNeededStart;           //必要順位開始値 (例：1st～2nd)
			public int ptNeededEnd;             //必要順位終了値
			public int presentCatId;            //プレゼントカテゴリID(0：破壊、1：開始、2：効果)
			public int presentId;               //プレゼントID
			public int presentVolume;           //個数
			public string description;          //報酬説明/
			public string descriptionEn;          //報酬説明/
		}
	}
}
