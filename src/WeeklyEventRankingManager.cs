/*
 * Runs the weekly event screen, with three tabs for how-to text, rankings and gifts. Start sends
 * an event-info request, and its success handler sets the event id, the clamped stage settings and
 * the play-button lock, then opens the Gift tab so rewards load. Each tab fetches JSON through
 * JsonManager with success and failure callbacks. Results are cached in static fields, and
 * rankings are cached per week for reloadTime seconds. Ranking rows are cloned from a template,
 * and Switch recycles them during drags by relabeling them from the cached list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using ObveZa.MonoBehaviour.WWW.Json;

public class WeeklyEventRankingManager : MonoBehaviour{
	/// <summary>
	/// Set when a ranking load starts and cleared by SetRankingData or LoadWebDataFailure; while it
	/// is set, SetRanking ignores further calls, so only one ranking request runs at a time.
	/// </summary>
	[SerializeField]
	private bool touchFlag = false;

	/// <summary>
	/// Scratch vector reused by CreateIndexList for row positions.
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
	/// Rows cloned from indexOriginal; CreateIndexList destroys and rebuilds them each time it
	/// runs.
	/// </summary>
	private List<RankingIndex> indexList = new List<RankingIndex>();
	/// <summary>
	/// Negative, so each following row sits 90 units lower; the same value forms the offset Switch
	/// uses to move a recycled row.
	/// </summary>
	private const float indexHeight = -90f;
	public RankingIndex indexOriginal;
	public RankingIndex indexSelf;
	public GameObject rankingButton;
	/// <summary>
	/// Copied from the server's self rank; 0 or below produces the out-of-range text.
	/// </summary>
	public 	int selfRank=-1;
	/// <summary>
	/// Chooses which static cache rankList reads and writes, and the type_id sent to the server.
	/// </summary>
	private bool lastWeek = false;

	// ランキング用
	private static RankListEvent eventRankList;
	// ランキング用
	private static RankListEvent eventRankListLastWeek;
	/// <summary>
	/// The list the current rows were built from; Switch relabels recycled rows from it.
	/// </summary>
	private RankListEvent tempRankList;
	/// <summary>
	/// Starts at Max, which is no tab, so the first SwitchTab call for any tab goes through.
	/// </summary>
	private TabMode tabMode = TabMode.Max;

	[SerializeField]
	private UILabel thisWeekLabel;
	[SerializeField]
	private UILabel lastWeekLabel;

	/// <summary>
	/// Time of the last ranking success, shared by all instances. With reloadTime 600, a list
	/// loaded at 12:00:00 and reopened at 12:10:01 is 601 seconds old, so both weeks' caches are
	/// dropped and refetched.
	/// </summary>
	private static DateTime successTime;
	private const int reloadTime = 600; // 10分
	public UILabel reloadLabel;

	/// <summary>
	/// Caps the rows created. With 50 entries, only 20 rows exist, and Switch shows the rest by
	/// recycling them.
	/// </summary>
	private const int RankMax = 20;
	private int rankNum=0;

	public MessageWindow rankingWindow;
	public UILabel selfRankLabel;

	public GameObject messageWindow;
	public UILabel messageText;

	public GameObject touchFillter;

	public EventInformation EventInfo;

	/// <summary>
	/// Server max score; SaveUserEventData skips submitting a score at or below it unless
	/// accumulation mode is on.
	/// </summary>
	public static int CurrentScore=0;

	public GameObject informationWindow;
	public UILabel informationLabel;

	/// <summary>
	/// Selects the stage-clear gift labels and the stage branch of SetEventData; CheckEventSuccess
	/// and CheckEventFailure both clear it.
	/// </summary>
	private bool stageEventFlag = false;

	/// <summary>
	/// Fallback stage settings; CheckEventSuccess overwrites them with clamped server values.
	/// </summary>
	private int eventStageWidth = 9;
	private int eventStageHeight= 9;
	private int eventStageTime = 60;
	private int eventBlockColorTotal = 5;
	private int eventDataNo;

	/// <summary>
	/// Cached rewards shared by all instances; cleared when the server reports a different event
	/// id.
	/// </summary>
	public static EventReward eventReward;
	public GameObject rewardWindow;

	public RewardIndex rewardIndexOriginal;
	private List<RewardIndex> rewardIndexList = new List<RewardIndex>();
	/// <summary>
	/// Reward rows are stacked downward by this amount per row already created.
	/// </summary>
	private const float rewardIndexHeight = 105f;

	public MessageWindow versionUpWindow;
	public UILabel updateText;
	/// <summary>
	/// Set by the old-map reward check; UpdateEventButton opens the version-up window once
	/// eventWindow is open and then clears it.
	/// </summary>
	private bool versionUpFlag=false;

	// ドラッグした場合のRankIndexのスクロール用
	[SerializeField]
	private UIPanel panel;
	[SerializeField]
	private GameObject limitTop;
	[SerializeField]
	private GameObject limitBottom;
	/// <summary>
	/// Index in the ranking list of the entry shown by the topmost row; Switch moves it up and down
	/// as rows wrap.
	/// </summary>
	private int topIndex = 0;
	/// <summary>
	/// Added to the bottom row's position so a wrapped row lands 90 units below it.
	/// </summary>
	private Vector3 offset = new Vector3(0, indexHeight, 0);
	/// <summary>
	/// Captured in Start and restored by InitPanel so the scroll clip starts from the same place.
	/// </summary>
	private Vector2 clipOffset = Vector3.zero;
	/// <summary>
	/// Panel position from the previous frame; Switch subtracts it to get the drag direction.
	/// </summary>
	private Vector3 oldPnaelPosition = new Vector3();



	public bool eventButtonCollider=false;
	public UISprite eventButtonLockSprite;
	public UISprite eventButtonLevelLockSprite;
	public GameObject playEventButtonLock;
	public BreathMove playEventButtonBreathMove;
	public BoxCollider playEventButtonCollider;
	/// <summary>
	/// Stays true until CheckEventSuccess sees a started event; it drives the lock overlay,
	/// breathing animation and collider of the play button.
	/// </summary>
	private bool eventPlayLock = true;

	public GameObject baloon;
	public UILabel baloonLabel;

	public GameObject finger;

	// 開催されるイベントの確認用
	private	EventInformation eventInfoCheck;
	private EventInformation.EventInfoDto eventInfoDto;
	private int eventStageNo = -1;
	private bool accumulationEventFlag;

	/// <summary>
	/// Does nothing in the Cage scene or in Event1 world mode. CheckEventFailure(null) first puts
	/// the button in its locked state while the async CheckEvent is pending, and the null argument
	/// leaves the Header flag untouched.
	/// </summary>
	void Start() {
		if(SceneManager.GetActiveScene().name == "Cage") return;
		if (WorldManager.worldMode == WorldManager.Mode.Event1) return;
		clipOffset = panel.clipOffset;
		CheckEventFailure(null);
		CheckEvent();
		StartTab();
		StartMessageWindow();
		// level制限。
		eventButtonLevelLockSprite.gameObject.SetActive(SaveData.instance.data.newUser == 1 && SaveData.instance.data.level < 9);
	}

	/// <summary>
	/// Reloads whichever week is currently selected; the two methods below pick a week explicitly.
	/// </summary>
	private void SetRankingWeek(){
		SetRanking(lastWeek);
	}

	private void SetRankingLastWeek(){
		SetRanking(true);
	}

	private void SetRankingThisWeek(){
		SetRanking(false);
	}

	/// <summary>
	/// lastWeek must be assigned before rankList is read, because the property picks the cache for
	/// that week. The expiry check clears both weeks and the badge list together.
	/// </summary>
	private void SetRanking(bool lastWeek){
		if (touchFlag)	return;
		touchFlag = true;
		this.lastWeek = lastWeek;
		if (rankList!=null){
			if ((DateTime.Now - successTime).TotalSeconds > reloadTime ) SetRankListNull();
		}
		// Resets the scroll so rows built by CreateIndexList line up with topIndex 0.
		InitPanel();
		LoadWebDataStar();
	}

	/// <summary>
	/// Runs every frame: closes an error message on tap, refreshes the button texts, and recycles
	/// ranking rows while dragging.
	/// </summary>
	private void Update(){
		UpdateMessageWindow();
		UpdateEventButton();
		Switch();
	}

	/// <summary>
	/// Routes to one of two static caches according to lastWeek, so the same code path serves both
	/// weeks.
	/// </summary>
	private RankListEvent rankList{
		get{
			if(lastWeek) return eventRankListLastWeek;
			return eventRankList;
		}
		set{
			if (lastWeek) eventRankListLastWeek = value;
			else eventRankList = value;
		}
	}

	/// <summary>
	/// Called on cache expiry, on an event change, and after each score submission, so the next
	/// ranking view refetches.
	/// </summary>
	private static void SetRankListNull(){
		eventRankList = null;
		eventRankListLastWeek = null;
		// ランキングの時だけバッジ無くリストして立たせる
		RankingManager.badgeRankList = null;
	}

	/// <summary>
	/// Returns without touching the existing rows when no list is cached. Otherwise it destroys the
	/// old rows and activates the template so clones start active. It builds at most RankMax rows,
	/// then hides the template again.
	/// </summary>
	public void CreateIndexList(){
		tempRankList = rankList;
		if (tempRankList==null) return;
		for (int i = 0; i < indexList.Count; i++) ObveZa.Basic.GameObject.Destroy(indexList[i].gameObject);
		indexList.Clear();
		if (!indexOriginal.gameObject.activeSelf) indexOriginal.gameObject.SetActive(true);
		rankNum = tempRankList.eventRankList.Length;
		if(rankNum > RankMax) rankNum = RankMax;
		for (int i=0;i<rankNum;i++){
			GameObject obj;
			// Entries with a zero score get no row, although the loop index still advances.
			if (tempRankList.eventRankList [i].userValue == 0)	continue;
			obj = GameObject.Instantiate (indexOriginal.gameObject);
			obj.transform.parent = indexOriginal.transform.parent;
			obj.transform.localPosition = indexOriginal.transform.localPosition;
			obj.transform.localScale = indexOriginal.transform.localScale;
			int row = indexList.Count;
			indexList.Add (obj.GetComponent<RankingIndex> ());
			if (tempRankList.eventRankList [i] != null) {
				indexList [row].name = ("Index_" + i);
				indexList [row].playerName.text = tempRankList.eventRankList [i].userName;
				// The rank text is the list position plus one, not the entry's userRank field.
				indexList [row].rank.text = (i + 1) + "th";
				indexList [row].date.text = tempRankList.eventRankList [i].updateDatetime;
				indexList [row].point.text = tempRankList.eventRankList[i].userValue + "";
				indexList [row].country.text = tempRankList.eventRankList[i].countryCode;
				indexList [row].countrySprite.spriteName = tempRankList.eventRankList [i].countryCode.ToUpper ();
			}
			vecTemp = indexList [row].transform.localPosition;
			// The y position uses the list index i, so entry 2 sits at the template y minus 180.
			vecTemp.y = indexOriginal.transform.localPosition.y + (i*indexHeight);
			indexList [row].transform.localPosition = vecTemp;
		}
		// The self row is filled and then deactivated in both branches.
		if (tempRankList.selfRankDto != null && tempRankList.selfRankDto.deviceId != null) {
			indexSelf.playerName.text = tempRankList.selfRankDto.userName;
			// A userRank of 0 or below shows an empty rank.
			indexSelf.rank.text = tempRankList.selfRankDto.userRank > 0 ? tempRankList.selfRankDto.userRank + "th" : "";
			indexSelf.date.text = tempRankList.selfRankDto.updateDatetime;
			indexSelf.point.text = tempRankList.selfRankDto.userValue + "";
			indexSelf.country.text = tempRankList.selfRankDto.countryCode;
			indexSelf.countrySprite.spriteName = tempRankList.selfRankDto.countryCode.ToUpper ();
			indexSelf.gameObject.SetActive (false);
		} else {
			indexSelf.playerName.text = tempRankList.selfRankDto.userName;
			indexSelf.rank.text = "";
			indexSelf.date.text = "";
			indexSelf.point.text = "0";
			indexSelf.country.text = "";
			indexSelf.gameObject.SetActive (false);
		}
		// Hides the template so it is not shown as a ranking row.
		indexOriginal.gameObject.SetActive(false);
	}



	/// <summary>
	/// Hides the reward template; CreateRewardIndex activates each clone it makes.
	/// </summary>
	private void StartTab(){
		rewardIndexOriginal.gameObject.SetActive(false);
	}



	/// <summary>
	/// Returns when the tab is already selected, so repeated taps do not reload. Because of this,
	/// the failure handlers' calls back into their own tab return at once.
	/// </summary>
	private void SwitchTab(string tabName){
		switch (tabName) {
		case "HowTo":
			if (tabMode == TabMode.HowTo) return;
			tabMode = TabMode.HowTo;
			hideOtherTab(howToTabSprite.gameObject);
			// No request is made here; the how-to text comes from eventInfoDto, which CheckEvent
			// already fetched.
			LoadWebDataInformationSuccess(null);
			break;
		case "Star":
			if (tabMode == TabMode.Star) return;
			tabMode = TabMode.Star;
			hideOtherTab(rankTabSprite.gameObject);
			InitPanel();
			LoadWebDataStar();
			break;
		case "Gift":
			if (tabMode == TabMode.Gift) return;
			tabMode = TabMode.Gift;
			hideOtherTab(giftTabSprite.gameObject);
			LoadWebDataReward();
			break;
		}
	}

	/// <summary>
	/// Grays the how-to and gift tabs that are not selected and hides their windows; the ranking
	/// tab only has its window's openFlag cleared.
	/// </summary>
	private void hideOtherTab(GameObject mainObject){
		// タブの表示更新
		if (mainObject != howToTabSprite.gameObject){
			howToTabSprite.color = Color.gray;
			howToTabLabelSprite.color = Color.gray;
			if (informationWindow) {
				informationWindow.SetActive (false);
			}
		}else{
			howToTabSprite.color = Color.white;
			howToTabLabelSprite.color = Color.white;
		}

		if (mainObject != rankTabSprite.gameObject){
			if (rankingWindow) {
				rankingWindow.openFlag = false;
			}
		}

		if (mainObject != giftTabSprite.gameObject){
			giftTabSprite.color = Color.gray;
			giftTabLabelSprite.color = Color.gray;
			if (rewardWindow) {
				rewardWindow.SetActive (false);
			}
		}else{
			giftTabSprite.color = Color.white;
			giftTabLabelSprite.color = Color.white;
		}
	}

	// Star
	private void LoadWebDataStar(){
		// A negative EventId means CheckEventFailure ran, so the failure path runs directly and
		// clears touchFlag.
		if (EventId < 0) {
			LoadWebDataFailure (null);
			return;
		}
		// A cached list for the selected week is shown without a request.
		if (rankList != null) {
			SetRankingData ();
			return;
		}
		JsonOperation op;
		// type_id is "1" for last week and "0" for this week.
		op = JsonManager.Create(URL.WLoadEventUserRank, LoadWebDataSuccess, LoadWebDataFailure, null,"device_id", Global.deviceId,"event_id",EventId.ToString(),"type_id",lastWeek?"1":"0");
		op.Start();
		// The touch filter stays on, so a tap does not close the loading message.
		OpenMessageWindow("Loading...", true);
	}

	private void LoadWebDataSuccess(JsonOperation jo){
		// Stored in the cache for the current lastWeek; a null parse is handled as a failure.
		rankList = jo.GetJson<RankListEvent>();
		if (rankList == null) {
			LoadWebDataFailure(jo);
			return;
		}
		successTime = DateTime.Now;
		SetRankingData();
	}

	/// <summary>
	/// Clears touchFlag first, so another week can be requested once a list is shown.
	/// </summary>
	private void SetRankingData(){
		touchFlag = false;
		selfRank = rankList.selfRankDto.userRank;

		// ランキング更新の表示
		int reloadTime = 600 / 60;
		reloadLabel.text = MainManager.instance.GetLanguageIsJapanese() ? "※ランキングは" + reloadTime + "分毎に更新されます。" : "Updated every " + reloadTime + " minutes.";

		// 自分のランキング表示
		string thisWeek = string.Empty;
		if (MainManager.instance.GetLanguageIsJapanese()) {
			thisWeek = lastWeek ? "先週" : "今週";
			if (selfRank > 0) {
				selfRankLabel.text = thisWeek + "の順位 : [2222FF]" + selfRank + "位";
			}else{
				selfRankLabel.text = thisWeek + "の順位 : [2222FF]圏外";
			}
		} else {
			thisWeek = lastWeek ? "last week" : "this week";
			if (selfRank > 0) {
				selfRankLabel.text = "Your rank " + thisWeek + " : [2222FF]" + selfRank;
			}else{
				selfRankLabel.text = "Your rank " + thisWeek + " : [2222FF]out of range";
			}
		}

		// this week or last week
		if (MainManager.instance.GetLanguageIsJapanese(true)) {
			thisWeekLabel.text = "今週";
			lastWeekLabel.text = "先週";
		} else {
			thisWeekLabel.text = "This";
			lastWeekLabel.text = "Last";
		}

		if (rankingWindow) {
			rankingWindow.openFlag = true;
		}
		// Rows are built after the window is flagged open, and the loading message is closed
		// afterward.
		CreateIndexList();
		CloseMessageWindow();
	}


	/// <summary>
	/// Only unlocks input and closes the loading message; rows from an earlier load stay as they
	/// were.
	/// </summary>
	private void LoadWebDataFailure(JsonOperation jo){
		touchFlag = false;
		CloseMessageWindow();
	}

	// ロード中等の表示をする
	private void StartMessageWindow(){
		CloseMessageWindow();
	}

	/// <summary>
	/// The filter is off only for messages opened with fillterFlag false, such as network errors,
	/// so only those close on any mouse release.
	/// </summary>
	private void UpdateMessageWindow(){
		if (!touchFillter.activeSelf){
			if (Input.GetMouseButtonUp(0)){
				CloseMessageWindow();
			}
		}
	}

	private void OpenMessageWindow(string message, bool fillterFlag){
		messageWindow.SetActive(true);
		touchFillter.SetActive(fillterFlag);
		messageText.text = message;
	}

	/// <summary>
	/// Turns the filter back on, so Update's tap-to-close applies only while an error message is
	/// open.
	/// </summary>
	private  void CloseMessageWindow(){
		messageWindow.SetActive(false);
		touchFillter.SetActive(true);
	}

	// HowTo
	private void LoadWebDataInformation(){
		JsonOperation op;
		op = JsonManager.Create(URL.WLoadEventInfo, LoadWebDataInformationSuccess, LoadWebDataInformationFailure, null,"device_id", Global.deviceId);
		op.Start();
		OpenMessageWindow("Loading...", true);
	}

	/// <summary>
	/// Returns before closing the message when no event info was ever parsed.
	/// </summary>
	private void LoadWebDataInformationSuccess(JsonOperation jo){
		if (eventInfoCheck == null)	return;
		CloseMessageWindow();
		if (eventInfoDto == null) return;
		SetHowToLabel();
		if (!informationWindow.activeSelf) informationWindow.SetActive(true);
	}

	/// <summary>
	/// Each section heading is added only when its description is non-null. A null description
	/// concatenates as an empty string, so a missing section leaves only blank lines.
	/// </summary>
	public void SetHowToLabel(){
		if (eventInfoDto == null) return;
		if (MainManager.instance.GetLanguageIsJapanese()){
			informationLabel.text = eventInfoDto.eventName
				+ "\n\n◆イベント期間:\n"
				+ eventInfoDto.ttlStartDatetime
				+ " ～ " 
				+ eventInfoDto.ttlEndDatetime
				+ "\n\n"
				+ (eventInfoDto.description01 != null ? "◆説明:\n" : string.Empty)
				+ eventInfoDto.description01
				+ "\n\n"
				+ (eventInfoDto.description02 != null ? "◆ルール:\n" : string.Empty)
				+ eventInfoDto.description02
				+ "\n\n"
				+ (eventInfoDto.description03 != null ? "◆注意事項:\n" : string.Empty)
				+ eventInfoDto.description03
				+ "\n\n";
		}else{
			informationLabel.text = eventInfoDto.eventNameEn
				+ "\n\nEvent period:\n"
				+ eventInfoDto.ttlStartDatetimeEn
				+ " ～ " 
				+ eventInfoDto.ttlEndDatetimeEn
				+ "\n\n"
				+ (eventInfoDto.description01En != null ? "◆Information:\n" : string.Empty)
				+ eventInfoDto.description01En
				+ "\n\n"
				+ (eventInfoDto.description02En != null ? "◆Rule:\n" : string.Empty)
				+ eventInfoDto.description02En
				+ "\n\n"
				+ (eventInfoDto.description03En != null ? "◆Notes:\n" : string.Empty)
				+ eventInfoDto.description03En
				+ "\n\n";
		}
	}

	/// <summary>
	/// Shows the error without the filter so a tap dismisses it.
	/// </summary>
	private void LoadWebDataInformationFailure(JsonOperation jo){
		OpenMessageWindow("Network error", false);
		SwitchTab("HowTo");
	}

	/// <summary>
	/// With cached rewards, rows are built only if none exist yet, so revisiting the tab does not
	/// duplicate them. Without a cache, old rows are destroyed before the request.
	/// </summary>
	private void LoadWebDataReward(){
		if (EventId < 0) {
			LoadWebDataRewardFailure (null);
			return;
		}
		if (eventReward!=null) {
			if (rewardIndexList.Count <= 0) CreateRewardIndex(eventReward);
			SetGiftTab();
			return;
		}
		for (int i = 0; i < rewardIndexList.Count; i++) Destroy(rewardIndexList[i].gameObject);
		rewardIndexList.Clear();
		JsonOperation op;
		op = JsonManager.Create(URL.WLoadEventRewards, LoadWebDataRewardSuccess, LoadWebDataRewardFailure, null,"device_id", Global.deviceId,"event_id",EventId.ToString());
		op.Start();
		OpenMessageWindow("Loading...", true);
	}

	private void LoadWebDataRewardSuccess(JsonOperation jo){
		// A null parse is routed to the failure handler and leaves the cache null.
		eventReward = jo.GetJson<EventReward>();
		if (eventReward == null) {
			LoadWebDataRewardFailure(jo);
			return;
		}
		CreateRewardIndex(eventReward);
		SetGiftTab();
	}
	private void SetGiftTab(){
		CloseMessageWindow();
		if (!rewardWindow.activeSelf) rewardWindow.SetActive(true);
	}
	/// <summary>
	/// Shows the error without the filter; SwitchTab returns at once if the Gift tab is already
	/// selected.
	/// </summary>
	private void LoadWebDataRewardFailure(JsonOperation jo){
		OpenMessageWindow("Network error", false);
		SwitchTab("Gift");
	}

	/// <summary>
	/// Always refetches and shows no loading window; its success handler decides whether the play
	/// button or the version-up prompt applies.
	/// </summary>
	private void LoadWebDataRewardOldMapEvent(){
		if (EventId < 0) {
			LoadWebDataRewardFailure (null);
			return;
		}
		for (int i = 0; i < rewardIndexList.Count; i++)
			Destroy (rewardIndexList [i].gameObject);
		rewardIndexList.Clear ();
		JsonOperation op;
		op = JsonManager.Create (URL.WLoadEventRewards, LoadWebDataRewardSuccessOldMapEvent, LoadWebDataRewardFailureOldMapEvent, null, "device_id", Global.deviceId, "event_id", EventId.ToString ());
		op.Start ();
	}
	#pragma warning disable 0168

	private void LoadWebDataRewardSuccessOldMapEvent(JsonOperation jo){
		// A null parse returns without changing the cache or the button.
		if(jo.GetJson<EventReward>() == null)return;
		EventReward tempReward = jo.GetJson<EventReward>();
		eventReward = tempReward;

		bool oldVersionFlag = true;
		// The flag stays true only when the reward list has at least one entry.
		if(eventReward.eventRewardList == null || (eventReward.eventRewardList != null && eventReward.eventRewardList.Length <= 0)) oldVersionFlag = false;
		if (oldVersionFlag) {
			for (int i = 0, iLength = eventReward.eventRewardList.Length; i < iLength; i++) {
				if(eventReward.eventRewardList[i]==null)continue;
				// && binds tighter than ||, so any entry whose presentId is 0 or below also clears
				// the flag, whatever its category.
				if (eventReward.eventRewardList[i].presentCatId == 41 && eventReward.eventRewardList[i].presentId > 39 || eventReward.eventRewardList[i].presentId <= 0){ oldVersionFlag = false; break; }
			}
		}

	if(eventStageNo > 7){
		oldVersionFlag = false;
	}
	
		// If the flag survives, the play button is set from eventPlayLock again. Otherwise, if
		// play is unlocked, the version-up texts are set and versionUpFlag makes UpdateEventButton
		// open that window.
		if (oldVersionFlag) {
			// プレイ可能ステージ追加に伴いイベントが本日からの場合のみ開放するように修正。見た目だけなので他の関連コードには影響なし。
			playEventButtonLock.SetActive(eventPlayLock);
			playEventButtonBreathMove.enabled = !eventPlayLock;
			playEventButtonCollider.enabled = !eventPlayLock;
		} else if(!eventPlayLock) {
			versionUpWindow.text = MainManager.instance.GetLanguageIsJapanese() ? "アプリのバージョンが\n古いので参加できません。" : "Please update \nto the latest version.";
			updateText.text = MainManager.instance.GetLanguageIsJapanese() ? "更新する" : "Update";
			versionUpFlag = true;
		}
	}
	#pragma warning restore 0168

	private void LoadWebDataRewardFailureOldMapEvent(JsonOperation jo){

	}

	/// <summary>
	/// Opens the store URL held by EventRankingManager.MarketURL.
	/// </summary>
	private void SendAppMarket(){
		Application.OpenURL(EventRankingManager.MarketURL);
	}

	/// <summary>
	/// Null entries are skipped, and position uses the count of rows already created, so rows stay
	/// packed: the third row sits 210 units below the template. A rankingStatus01 of -1 darkens the
	/// icon.
	/// </summary>
	private void CreateRewardIndex(EventReward data){
		if (data == null || data.eventRewardList == null) return;
		for (int i = 0; i < data.eventRewardList.Length; i++) {
			if(data.eventRewardList[i]==null)continue;
			RewardIndex obj;
			obj = Instantiate (rewardIndexOriginal);
			obj.transform.parent = rewardIndexOriginal.transform.parent;
			obj.transform.localScale = rewardIndexOriginal.transform.localScale;
			obj.transform.localPosition = rewardIndexOriginal.transform.localPosition + (Vector3.down * rewardIndexHeight * rewardIndexList.Count);
			obj.gameObject.SetActive(true);
			obj.id = data.eventRewardList [i].id;
			obj.presentType = data.eventRewardList [i].presentCatId;
			obj.presentId = data.eventRewardList [i].presentId;
			obj.elementVolume = data.eventRewardList [i].presentVolume;
			obj.getCountLabel.text = obj.elementVolume.ToString();
			// Picks the icon from the category and id; an empty sprite name afterward falls back
			// to NotSupport.
			BuyDiamondWindow.SetSpriteName(obj.icon, (BuyDiamondWindow.Category)obj.presentType, obj.presentId);

			if (string.IsNullOrEmpty(obj.icon.spriteName)) {
				BuyDiamondWindow.NotSupport(obj.icon, obj.itemNameLabel);
			}

			if (data.eventRewardList[i].rankingStatus01 == -1) {
				obj.icon.color = Color.black;
			}

			rewardIndexList.Add(obj);
		}
		SetGiftLabel(data);
	}

	/// <summary>
	/// Lets callers relabel existing rows from the cached rewards; it does nothing before rewards
	/// are loaded.
	/// </summary>
	public void SetGiftLabel(){
		if (eventReward != null) {
			SetGiftLabel (eventReward);
		}
	}
		
	/// <summary>
	/// Stage events show "Stage N Clear"; otherwise a range is shown. With a start of 1 and an end
	/// of 3, English gives "Rank.1 ～ 3" and Japanese gives "1位 ～ 3位".
	/// </summary>
	private void SetGiftLabel(EventReward data){
		if (data == null || data.eventRewardList == null || rewardIndexList == null) return;
		string getRankCount_FirstLabel = string.Empty;
		string getRankCount_LastLabel = string.Empty;
		if (stageEventFlag) {
			getRankCount_FirstLabel = MainManager.instance.GetLanguageIsJapanese() ? "ステージ" : "Stage ";
			getRankCount_LastLabel = MainManager.instance.GetLanguageIsJapanese() ? "クリア" : " Clear";
		}else{
			getRankCount_FirstLabel = MainManager.instance.GetLanguageIsJapanese() ? string.Empty : "Rank.";
			getRankCount_LastLabel = MainManager.instance.GetLanguageIsJapanese() ? "位" : string.Empty;
		}
		// i walks rows and j walks entries. For entries [A, null, B], row 0 gets A, then j becomes
		// 1, and the while loop skips it to 2, so row 1 gets B.
		for (int i = 0, j = 0, iLength = rewardIndexList.Count; i < iLength; i++, j++) {
			while (j < data.eventRewardList.Length && data.eventRewardList[j] == null) j++;
			if(rewardIndexList[i] == null)continue;
			// Row i shows reward entry j, null entries skipped as CreateRewardIndex does, and rows
			// without a matching entry are skipped.
			if(data.eventRewardList.Length <= j || data.eventRewardList[j] == null)continue;
			if (stageEventFlag) {
				rewardIndexList[i].getRankLabel.text = getRankCount_FirstLabel + data.eventRewardList [j].ptNeededEnd + getRankCount_LastLabel;
			} else {
				rewardIndexList[i].getRankLabel.text = getRankCount_FirstLabel + data.eventRewardList [j].ptNeededStart + getRankCount_LastLabel + " ～ " + data.eventRewardList [j].ptNeededEnd + getRankCount_LastLabel;
			}

			if (MainManager.instance.GetLanguageIsJapanese()) {
					rewardIndexList[i].itemNameLabel.text = data.eventRewardList [j].description;
				}else{
					rewardIndexList[i].itemNameLabel.text = data.eventRewardList [j].descriptionEn;
				}

		}
	}

	/// <summary>
	/// Runs every frame but stops unless the list, rows, panel and limit markers exist and the
	/// panel moved vertically. A positive dir.y means the content was dragged up.
	/// </summary>
	private void Switch(){
		if ((tempRankList == null) || (tempRankList.eventRankList == null) || (indexList==null) || (indexList.Count <= 0) || panel == null || limitTop == null || limitBottom == null) return;
		Vector3 dir = panel.transform.localPosition - oldPnaelPosition;
		oldPnaelPosition = panel.transform.localPosition;
		if (dir.y == 0) return;

		// Snapshot of the rows for relabeling; any inactive row ends the whole frame.
		RankingIndex[] sortRankIndex = new RankingIndex[indexList.Count];
		for(int indexListIndex=0,indexListCount=indexList.Count; indexListIndex <indexListCount; indexListIndex++){
			if (indexList[indexListIndex]==null) continue;
			if (!indexList[indexListIndex].gameObject.activeSelf) return;	// アクティブではないものを見ている時は終わり
			sortRankIndex[indexListIndex] = indexList[indexListIndex];
		}

		// Each pass finds the highest and lowest rows by local y and moves at most one of them. Up
		// to one pass per row lets several rows wrap on a fast drag.
		for (int indexlistIndex=0, listCount=indexList.Count; indexlistIndex<listCount; indexlistIndex++){
			GameObject topObj = null;
			GameObject bottomObj = null;

			// 現在の上下のRankingIndex取得
			int loopLength = indexList.Count;
			for (int i = 0; i < loopLength; i++){
				if (indexList[i]==null) continue;
				if (topObj == null || topObj.transform.localPosition.y < indexList[i].transform.localPosition.y)	topObj = indexList[i].gameObject;	// 一番上にあるIndex
				if (bottomObj == null || bottomObj.transform.localPosition.y > indexList[i].transform.localPosition.y)	bottomObj = indexList[i].gameObject;	// 一番下にあるIndex
			}

			if (topObj == null || bottomObj == null) return;

			// 指定場所より上に行ったら
			if (tempRankList.eventRankList.Length > topIndex+listCount && dir.y > 0 && topObj.transform.position.y > limitTop.transform.position.y){
				topObj.transform.localPosition = bottomObj.transform.localPosition + offset;
				topIndex += 1;
				continue;
			}

			// 指定場所より下に行ったら
			if (0 < topIndex && dir.y < 0 && bottomObj.transform.position.y < limitBottom.transform.position.y){
				// Mirrors the upward case: the bottom row moves 90 units above the top row, down
				// to topIndex 0.
				bottomObj.transform.localPosition = topObj.transform.localPosition - offset;
				--topIndex;
			}
		}

		if(sortRankIndex != null || sortRankIndex.Length > 0){
			// Bubble-sorts the snapshot so higher rows come first, then relabels the rows in
			// screen order.
			int svBufferLength = indexList.Count;
			for(int svBufferCountX=0,svBufferCountXLength=svBufferLength; svBufferCountX<svBufferCountXLength; svBufferCountX++){
				int innerLoopLength = svBufferLength - 1;
				for(int svBufferCountY=0,svBuffercountYLength=innerLoopLength; svBufferCountY<svBuffercountYLength; svBufferCountY++){
					// Swaps when the earlier row is not above the next one; null slots are left in
					// place.
					if(sortRankIndex[svBufferCountY]==null || sortRankIndex[svBufferCountY+1]==null || sortRankIndex[svBufferCountY].transform.localPosition.y > sortRankIndex[svBufferCountY+1].transform.localPosition.y)continue;
					RankingIndex change = sortRankIndex[svBufferCountY];
					sortRankIndex[svBufferCountY] = sortRankIndex[svBufferCountY+1];
					sortRankIndex[svBufferCountY+1] = change;
				}
			}
			// The top row gets entry topIndex and each following row the next entry, stopping at
			// the end of the list. With topIndex 3, rows show the 4th, 5th and later entries.
			int indexCount = topIndex;
			int rankingCount = tempRankList.eventRankList.Length;
			for(int svBufferCount2=0,svBufferCount2Length=sortRankIndex.Length; svBufferCount2<svBufferCount2Length; svBufferCount2++){
				if(rankingCount<=indexCount)break;
				if(sortRankIndex[svBufferCount2] == null || !sortRankIndex[svBufferCount2].gameObject.activeSelf)continue;
				sortRankIndex[svBufferCount2].playerName.text = tempRankList.eventRankList[indexCount].userName;
				sortRankIndex[svBufferCount2].rank.text = (indexCount+1) + "th";
				sortRankIndex[svBufferCount2].date.text = tempRankList.eventRankList[indexCount].updateDatetime;
				sortRankIndex[svBufferCount2].point.text = tempRankList.eventRankList[indexCount].userValue + "";
				sortRankIndex[svBufferCount2].country.text =  tempRankList.eventRankList[indexCount].countryCode;
				sortRankIndex[svBufferCount2].countrySprite.spriteName = tempRankList.eventRankList[indexCount].countryCode.ToUpper();
				indexCount ++;
			}
		}
	}

	/// <summary>
	/// Zeroing both the panel and oldPnaelPosition makes the next Switch frame see no movement.
	/// Destroying any SpringPanel stops a running spring from moving the panel after the reset.
	/// </summary>
	public void InitPanel(){
		topIndex = 0;
		oldPnaelPosition = Vector3.zero;

		// UIPanelのdraggable用
		panel.transform.localPosition = Vector3.zero;
		panel.clipOffset = clipOffset;
		SpringPanel spPanel = panel.GetComponent<SpringPanel>() as SpringPanel;
		if (spPanel != null)
			Destroy(spPanel);
	}

	/// <summary>
	/// An async check whose callbacks decide whether the event button unlocks.
	/// </summary>
	public void CheckEvent(){
		JsonOperation op;
		op = JsonManager.Create(URL.WLoadEventInfo, CheckEventSuccess, CheckEventFailure, null,"device_id", Global.deviceId);
		op.Start();
	}

	/// <summary>
	/// A null parse goes to failure with a null argument, so the Header flag is not changed.
	/// </summary>
	private void CheckEventSuccess(JsonOperation jo){
		eventInfoCheck = jo.GetJson<EventInformation>();
		if (eventInfoCheck == null) {
			CheckEventFailure (null);
			return;
		}

		// Clears the previous result before choosing a new one.
		eventInfoDto = null;
		stageEventFlag = false;
		accumulationEventFlag = false;

		// eventInfoBean is preferred; eventInfoBean2 is used only when the first is null.
		if	(eventInfoCheck.eventInfoBean != null) eventInfoDto = eventInfoCheck.eventInfoBean;
		else if (eventInfoCheck.eventInfoBean2 != null) eventInfoDto = eventInfoCheck.eventInfoBean2;
		if (eventInfoDto != null) {
			// An inactive event locks the button like a failed request.
			if(eventInfoDto.activeFlag < 1){
				CheckEventFailure(null);
				return;
			}
			// Only rankingType02 values of 0 or 2 are handled; any other value locks the button.
			if (eventInfoDto.rankingType02 == 0 || eventInfoDto.rankingType02 == 2) {
				// A new event id clears the cached rewards and rankings, so data from the previous
				// event is not shown.
				if(EventIdTemp != eventInfoDto.eventId){
					eventReward = null;
					SetRankListNull();
					EventIdTemp = eventInfoDto.eventId;
				}
				EventId = eventInfoDto.eventId;
				int isTtlStart = eventInfoCheck.isTtlStart;
				eventButtonLockSprite.gameObject.SetActive(false);
				eventButtonCollider = true;
				// Play stays locked until the server reports isTtlStart as nonzero.
				eventPlayLock = isTtlStart == 0;
				playEventButtonLock.SetActive(eventPlayLock);
				playEventButtonBreathMove.enabled = !eventPlayLock;
				playEventButtonCollider.enabled = !eventPlayLock;
				if (finger != null) finger.SetActive(FingerPrefs.GetFingerPrefsKey(FingerPrefs.FingerType.WeeklyEvent));

				// チュートリアル中はfingerが出ている間かイベントボタンがロックされていなく、最終日(日曜日)の場合、初回のみ表示
				if(CageManager.CatTutorialFlag && !eventPlayLock && eventInfoCheck.isSunday == 1 && !eventButtonLevelLockSprite.gameObject.activeSelf){
					if(finger == null || !finger.activeSelf){
						baloon.SetActive(true);
					}
				}

				if (eventInfoDto.rankingType02 == 0 || eventInfoDto.rankingType02 == 2){
					CurrentScore = eventInfoCheck.maxScore;
					eventStageWidth = eventInfoDto.eventState02;
					eventStageHeight = eventInfoDto.eventState01;
					eventStageTime = eventInfoDto.eventState03;
					eventBlockColorTotal = eventInfoDto.eventState04;

					// Width and height outside 1 to 9 become 9. If both are below 3 they become 3,
					// so 2x2 turns into 3x3 while 2x5 stays. Times of 1 or less become 60, and
					// colour counts outside 3 to 5 become 5.
					if (eventStageWidth > 9 || eventStageWidth <= 0) eventStageWidth = 9;
					if (eventStageHeight > 9 || eventStageHeight <= 0) eventStageHeight = 9;
					if (eventStageWidth < 3 && eventStageHeight < 3) {
						eventStageWidth = 3;
						eventStageHeight = 3;
					}
					if (eventStageTime <=1) eventStageTime = 60;
					if (eventBlockColorTotal < 3 || eventBlockColorTotal > 5) eventBlockColorTotal = 5;

					rankingButton.SetActive(true);
					if (eventInfoDto.rankingType02 == 2) {
						accumulationEventFlag = true;
						// In accumulation mode, the stored score resets to 0 when the saved event
						// id differs. A submission whose success callback never arrived is sent
						// again.
						if (SaveData.instance.data.weeklyEventId != EventId) {
							SaveData.instance.data.weeklyEventId = EventId;
							SaveData.instance.data.weeklyEventScore = 0;
						}
						if (!SaveSuccess) SaveUserEventData(SaveData.instance.data.weeklyEventScore);
					}
				}
				// Opening the Gift tab starts the reward load.
				SwitchTab("Gift"); 
			} else {
				CheckEventFailure(null);
				return;
			}
		} else {
			CheckEventFailure(null);
		}
	}

	/// <summary>
	/// True until the stored key equals the current EventId. With 5 stored and EventId 6, it reads
	/// true; setting false does nothing.
	/// </summary>
	public static bool EventBaloonFlag{
		get{ return !(PlayerPrefs.GetInt(EventBaloonFlagKey, 0) == EventId);}
		set{ if (value) { PlayerPrefs.SetInt(EventBaloonFlagKey, EventId); } }
	}
	private const string EventBaloonFlagKey = "WeeklyEventBaloonFlagKey";

	/// <summary>
	/// Only a real response failure, with a non-null jo, clears Header.WeeklyEventWindowStartOpen;
	/// the internal calls pass null.
	/// </summary>
	private void CheckEventFailure(JsonOperation jo){
		if (jo != null) Header.WeeklyEventWindowStartOpen = false;
		EventId = -1;
		CurrentScore = 0;
		stageEventFlag = false;
		eventPlayLock = true;
		eventButtonLockSprite.gameObject.SetActive(true);
		eventButtonCollider = false;
		baloon.SetActive(false);
		if (finger != null) finger.SetActive(false);
	}

	/// <summary>
	/// Refreshes the balloon text each frame and opens the version-up window once, after
	/// eventWindow opens.
	/// </summary>
	private void UpdateEventButton(){
		if (baloon.activeSelf)	baloonLabel.text = MainManager.instance.GetLanguageIsJapanese() ? "最終日" : "Last\nDay";
		if (eventWindow.openFlag){
			if (versionUpFlag){
				versionUpFlag =false;
				versionUpWindow.openFlag = true;
			}
		}
	}

	/// <summary>
	/// False between sending a score and its success callback; only that callback sets it back to
	/// true.
	/// </summary>
	public static bool SaveSuccess = true;
	/// <summary>
	/// Outside accumulation mode, scores not above CurrentScore are skipped: with CurrentScore
	/// 1200, a score of 1100 is not sent. The ranking caches are cleared so the next view
	/// refetches.
	/// </summary>
	public static void SaveUserEventData(int score){
		if(!StageModeManager.AccumulationEventFlag && score <= CurrentScore)return;
		SaveSuccess = false;
		JsonOperation op;
		op = JsonManager.Create(URL.WInsertUserScore, SaveUserEventDataSuccess,"device_id", Global.deviceId,"user_value01", score.ToString(),"user_value02", "0","user_value03", "0","user_value04", "0","user_value05", "0", "login_datetime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
		op.Start();
		SetRankListNull();
	}

	private static void SaveUserEventDataSuccess(JsonOperation jo){
		SaveSuccess = true;
	}

	/// <summary>
	/// Also clears StageData.EndlessEventFlag when the window closes.
	/// </summary>
	private void CloseEventWindow(){
		eventWindow.Close();
		StageData.EndlessEventFlag = false;
	}

	/// <summary>
	/// Marks the balloon as seen for this event, then copies the event settings into the static
	/// stage and mode managers; StageData takes colours, time, height, width in that order.
	/// </summary>
	private void SetEventData(){
		// 初回だけ
		EventBaloonFlag = true;
		if (stageEventFlag) {
			Event1StageData.EventDataNo = eventDataNo;
			StageSelectManager.StageEventFlag = true;
		}else{
			StageModeManager.AccumulationEventFlag = accumulationEventFlag;
			StageData.SetEventStageData (eventBlockColorTotal, eventStageTime, eventStageHeight, eventStageWidth);
			StageSelectManager.StageEventFlag = false;
		}
		StageModeManager.WeeklyEvent = true;
		StageModeManager.BattleFlag = false;
	}

	/// <summary>
	/// -1 means no usable event; EventIdTemp remembers which event the caches belong to.
	/// </summary>
	public static int EventId = -1;
	public static int EventIdTemp = -1;

	// ランキング
	[Serializable]
	public class RankListEvent{
		public SelfRank selfRankDto;
		[Serializable]
		public class SelfRank{
			public string 	deviceId;
			public int 		userRank;
			public string 	userName;
			public string 	countryCode;
			public string	updateDatetime;
			public int 		userValue;
		}
		public EventUserRankList[] eventRankList;
		[Serializable]
		public class EventUserRankList{
			public string 	deviceId;
			public int 		userRank;
			public string 	userName;
			public string	countryCode;
			public string	updateDatetime;
			public int		userValue;
		}
	}

	// InformationとReward用
	[System.Serializable]
	public class EventInformation{
		
		public EventInfoDto eventInfoBean;
		public EventInfoDto eventInfoBean2;

		public int maxScore;
		public int isTtlStart;
		public int isSunday;

		[System.Serializable]
		public class EventInfoDto{
			public int eventId;
			public string eventName;
			public int rankingType01;
			public int rankingType02;
			public int rankingType03;
			public string eventStartDatetime;
			public string eventEndDatetime;
			public string ttlStartDatetime;
			public string ttlEndDatetime;
			public string ttlStartDatetimeEn;
			public string ttlEndDatetimeEn;
			public string description01;
			public string description02;
			public string description03;
			public int rewardFlag;
			public int activeFlag;

			/// <summary>
			/// CheckEventSuccess reads eventState02 as width, 01 as height, 03 as time and 04 as
			/// colour count, and clamps each one.
			/// </summary>
			public int eventState01 = 9;
			public int eventState02 = 9;
			public int eventState03 = 60;
			public int eventState04 = 5;

			// 英語追加
			public string eventNameEn;
			public string description01En;
			public string description02En;
			public string description03En;
		}
	}

	[System.Serializable]
	public class EventReward{
		public EventRewardDto[] eventRewardList;
		[System.Serializable]
		public class EventRewardDto{
			public int id;
			public string eventId;
			public int rankingCatId;
			public int rankingStatus01;
			public int ptNeededStart;
			public int ptNeededEnd;
			public int presentCatId;
			public int presentId;
			public int presentVolume;
			public string description;
			public string descriptionEn;
		}
	}

	/// <summary>
	/// Max is not a tab; it is the starting value, so no tab counts as already selected.
	/// </summary>
	private enum TabMode{
		HowTo,Star,Gift,
		Max,
	}
}
