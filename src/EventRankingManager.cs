/*
 * Runs an event panel. Start asks the server for the current event and, from the reply, locks or
 * unlocks the event play button, stores the event id and stage settings, and opens the Gift tab.
 * The how-to, ranking and gift tabs either reuse cached data or request it through JsonManager,
 * with a message window shown while loading. Ranking rows are cloned from a template, at most 20
 * of them. Update recycles these rows as the panel scrolls and relabels them in rank order. Static
 * fields keep the event id, cached ranking and reward lists, and save-pending flags for the static
 * save methods.
 */
using UnityEngine;
using ObveZa.MonoBehaviour.WWW;
using ObveZa.MonoBehaviour.WWW.Json;
using ObveZa.Movie;
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine.SceneManagement;

public class EventRankingManager : MonoBehaviour
{
	/// <summary>
	/// Scratch vector reused by CreateIndexList to position rows without allocating a new one each
	/// time.
	/// </summary>
	private Vector3 vecTemp = new Vector3();
	public MessageWindow eventWindow;
	public UISprite howToTabSprite;
	public UISprite howToTabLabelSprite;
	public UISprite giftTabSprite;
	public UISprite giftTabLabelSprite;
	public UISprite rankTabSprite;
	public UISprite rankTabLabelSprite;
	/// <summary>
	/// Guard set by SetRanking to stop repeated ranking requests. SetRankingData and
	/// LoadWebDataFailure clear it.
	/// </summary>
	[SerializeField]
	private bool touchFlag = false;
	/// <summary>
	/// Max is the starting value, so the first SwitchTab call for any tab always goes through.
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
	/// Vertical step between ranking rows. Row i is placed at the template's y plus i times -90, so
	/// row 3 sits 270 below the template.
	/// </summary>
	private const float indexHeight = -90.0f;
	public RankingIndex indexOriginal;
	public RankingIndex indexSelf;
	public GameObject rankingButton;
	/// <summary>
	/// Shape of the ranking reply. SelfUserRankDto holds the caller's own entry and
	/// EventUserRankDtoList holds the entries in rank order.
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
		}
		public SelfRank SelfUserRankDto;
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
		public EventUserRankList[] EventUserRankDtoList;
	}
	/// <summary>
	/// Ranking cache shared by every instance and kept across scenes. Null means the next ranking
	/// view must fetch it. CheckEventSuccess clears it when the event id changes, and
	/// SaveUserEventData clears it after a score is sent.
	/// </summary>
	private static RankListEvent eventRankList = null;
	/// <summary>
	/// Time of the last successful ranking fetch. SetRanking drops the cache once more than
	/// reloadTime seconds have passed.
	/// </summary>
	private static DateTime successTime;
	/// <summary>
	/// 600 seconds, which matches the 10 minutes shown by SetRankingData.
	/// </summary>
	private const int reloadTime = 600;
	public UILabel reloadLabel;
	
	/// <summary>
	/// Cap on the number of ranking rows that are instantiated. Entries past this are shown by
	/// recycling rows in Switch.
	/// </summary>
	private const int RankMax = 20;
	private int rankNum = 0;
	public MessageWindow rankingWindow;
	public UILabel selfRankLabel;

	public GameObject messageWindow;
	public UILabel messageText;
	public GameObject touchFillter;

	/// <summary>
	/// Reply from the current-event request. CheckEventSuccess uses EventInfoBean and falls back to
	/// EventInfoBean2.
	/// </summary>
	[System.Serializable]
	public class EventInformation
	{
		[System.Serializable]
		public class EventInfoDto
		{
			public int eventId;
			public string eventName;
			public int rankingType01;
			public int rankingType02;
			public int rankingType03;
			public string eventStartDatetime;
			public string eventEndDatetime;
			public string ttlStartDatetime;
			public string ttlEndDatetime;
			public string description01;
			public string description02;
			public string description03;
			public int rewardFlag;
			public int activeFlag;
			public string eventNameEn;
			public string description01En;
			public string description02En;
			public string description03En;
			/// <summary>
			/// Defaults used when the reply omits these fields. For ranking events
			/// CheckEventSuccess reads state01 as height, state02 as width, state03 as time and
			/// state04 as colour count. Stage events reuse state01 as the data number.
			/// </summary>
			public int eventState01 = 9;
			public int eventState02 = 9;
			public int eventState03 = 60;
			public int eventState04 = 5;
		}
		public EventInfoDto EventInfoBean;
		public EventInfoDto EventInfoBean2;
		public int eventUserValue01;
		public int isTtlStart;
		public string marketURL;
		public string marketURLiOS;
	}
	public EventInformation EventInfo;
	/// <summary>
	/// -1 means no active event, and the ranking and reward loaders then go straight to their
	/// failure handlers. EventIdTemp keeps the last event id seen, so both caches are cleared only
	/// when the event changes.
	/// </summary>
	public static int EventId = -1;
	public static int EventIdTemp = -1;
	/// <summary>
	/// User value reported by the server. SaveUserEventData sends a score only when it is higher
	/// than this, unless the event is an accumulation event.
	/// </summary>
	public static int CurrentScore = 0;

	public GameObject informationWindow;
	public UILabel informationLabel;
	private bool stageEventFlag = false;
	private int eventDataNo = 0;
    /// <summary>
    /// Reward list cache, shared like eventRankList and cleared on an event change.
    /// </summary>
    public static EventReward eventReward = null;
    public GameObject rewardWindow;
	public RewardIndex rewardIndexOriginal;
	/// <summary>
	/// Reward rows currently instantiated. Rebuilt only when the reward list is fetched again.
	/// </summary>
	private List<RewardIndex> rewardIndexList = new List<RewardIndex>();

	public MessageWindow versionUpWindow;
	public UILabel updateText;
	/// <summary>
	/// Set when the stage-event reward check fails while play would be unlocked. UpdateEventButton
	/// then opens versionUpWindow once the event window is open.
	/// </summary>
	private bool versionUpFlag = false;
	public static string MarketURL;

	/// <summary>
	/// Vertical step between reward rows, applied per row already added rather than per entry
	/// index.
	/// </summary>
	private const float rewardIndexHeight = 105.0f;
	[System.Serializable]
	public class EventReward
	{
		[System.Serializable]
		public class EventRewardDto
		{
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
		public EventRewardDto[] EventRewardBeanList;
	}
	
	/// <summary>
	/// Same step as indexHeight. Switch uses it to put a recycled row one slot below the lowest row
	/// or one slot above the highest.
	/// </summary>
	private Vector3 offset = new Vector3(0,-90,0);
	/// <summary>
	/// Panel position from the previous Switch call, used to get this frame's scroll direction.
	/// </summary>
	private Vector3 oldPnaelPosition = new Vector3();
	
	[SerializeField]
	private UIPanel panel;
	/// <summary>
	/// World-space markers. A row that passes limitTop while the content moves up is moved to the
	/// bottom, and a row that passes limitBottom while it moves down is moved to the top.
	/// </summary>
	[SerializeField]
	private GameObject limitTop;
	[SerializeField]
	private GameObject limitBottom;
	
	/// <summary>
	/// 0-based index of the ranking entry shown in the highest row. Switch moves it and InitPanel
	/// resets it.
	/// </summary>
	private int topIndex = 0;
	/// <summary>
	/// Panel clip offset captured in Start and restored by InitPanel to return the list to its top.
	/// </summary>
	private Vector2 clipOffset;
	
	public int selfRank = -1;
	private List<RankingIndex> indexList = new List<RankingIndex>();
	
	public bool eventButtonCollider = false;
	public UISprite eventButtonLockSprite;

	public UISprite eventButtonLevelLockSprite;
	public GameObject playEventButtonLock;
	public BreathMove playEventButtonBreathMove;
	public BoxCollider playEventButtonCollider;
    /// <summary>
    /// PlayerPrefs key holding the id of the last event the player entered, read by
    /// EventBaloonFlag.
    /// </summary>
    private const string EventBaloonFlagKey = "EventBaloonFlagKey";
    /// <summary>
    /// Starts locked. CheckEventSuccess unlocks it only when the server reports isTtlStart as
    /// non-zero.
    /// </summary>
    private bool eventPlayLock = true;
	public GameObject baloon;
	public UILabel baloonLabel;
	public GameObject finger;
	private EventInformation eventInfoCheck;
	private EventInformation.EventInfoDto eventInfoDto;
	/// <summary>
	/// True only for ranking type 2. SetEventData hands it to StageModeManager.
	/// </summary>
	private bool accumulationEventFlag;
	private int eventStageNo = -1;
	/// <summary>
	/// Stage settings for ranking events. CheckEventSuccess copies them from the reply and clamps
	/// them before SetEventData passes them on.
	/// </summary>
	private int eventStageWidth = 9;
	private int eventStageHeight = 9;
	private int eventStageTime = 60;
	private int eventBlockColorTotal = 5;
	/// <summary>
	/// False while an accumulation score save is still waiting for its success callback.
	/// CheckEventSuccess resends the stored score while it is false. SaveSuccessOldMap starts
	/// false, so the first stage-event check always sends the star count.
	/// </summary>
	public static bool SaveSuccess = true;
	public static bool SaveSuccessOldMap = false;

	private void Start()
	{
		// Nothing is set up in the Cage scene or in Event1 world mode, and all serialized
		// references stay unused there.
		if (SceneManager.GetActiveScene().name == "Cage")
		{
			return;
		}
		if (WorldManager.worldMode == WorldManager.Mode.Event1)
		{
			return;
		}

		// Captured before any InitPanel call so that it holds the panel's starting clip offset.
		clipOffset = panel.clipOffset;
		
		// Resets the button to its locked state before the request goes out. Passing null leaves
		// Header.EventWindowStartOpen unchanged.
		CheckEventFailure(null);
		CheckEvent();
		StartTab();
		StartMessageWindow();
		
		// The level lock sprite shows only for new users below level 6. CheckEventSuccess reads it
		// to decide on the balloon.
		eventButtonLevelLockSprite.gameObject.SetActive(SaveData.instance.data.newUser == 1 && SaveData.instance.data.level < 6);
	}

	/// <summary>
	/// Ranking entry point with a guard against repeated taps. For example, a cache fetched at
	/// 12:00:00 and checked at 12:10:01 is 601 seconds old, which is more than 600, so it is
	/// dropped and fetched again.
	/// </summary>
	private void SetRanking()
	{
		if (touchFlag)
		{
			return;
		}
		touchFlag = true;
		
		if (eventRankList != null)
		{
			if ((DateTime.Now - successTime).TotalSeconds > reloadTime)
			{
				eventRankList = null;
			}
		}

		InitPanel();

		LoadWebDataStar();
	}

	private void Update()
	{
		UpdateMessageWindow();
		UpdateEventButton();
		Switch();
	}

	/// <summary>
	/// Rebuilds the ranking rows from eventRankList. The template is activated first so the clones
	/// start active, and it is hidden again at the end.
	/// </summary>
	public void CreateIndexList()
	{
		if (eventRankList == null)
		{
			return;
		}
		for ( int i=0; i<indexList.Count; i++)
		{
			// Old rows are destroyed before the list is cleared, so repeated calls do not pile up
			// rows.
			ObveZa.Basic.GameObject.Destroy(indexList[i].gameObject);
		}
		indexList.Clear();
		if (!indexOriginal.gameObject.activeSelf)
		{
			indexOriginal.gameObject.SetActive(true);
		}

		// Caps the rows at RankMax. A 35-entry list gives 20 rows.
		rankNum = eventRankList.EventUserRankDtoList.Length;
		if (rankNum > RankMax)
		{
			rankNum = RankMax;
		}
		for ( int i=0; i<rankNum; i++)
		{
			// Entries with a zero value get no row. The position still uses i, so the following
			// rows keep their own slot and leave a gap.
			if (eventRankList.EventUserRankDtoList[i].userValue == 0)
			{
				continue;
			}

			var obj = Instantiate(indexOriginal.gameObject) as GameObject;
			obj.transform.parent = indexOriginal.transform.parent;
			obj.transform.localPosition = indexOriginal.transform.localPosition;
			obj.transform.localScale = indexOriginal.transform.localScale;
			var index = obj.GetComponent<RankingIndex>();
			indexList.Add(index);
			if (eventRankList.EventUserRankDtoList[i] != null)
			{
				index.name = "Index_" + i;
				index.playerName.text = eventRankList.EventUserRankDtoList[i].userName;
				// Rank text is the 1-based list position with "th" appended, not the userRank
				// field.
				index.rank.text = (i+1).ToString() + "th";
				index.date.text = eventRankList.EventUserRankDtoList[i].updateDatetime;
				index.point.text = eventRankList.EventUserRankDtoList[i].userValue.ToString() + "";
				index.country.text = eventRankList.EventUserRankDtoList[i].countryCode;
				index.countrySprite.spriteName = eventRankList.EventUserRankDtoList[i].countryCode.ToUpper();
			}
			vecTemp = index.transform.localPosition;
			vecTemp.y = indexOriginal.transform.localPosition.y + indexHeight * i;
			index.transform.localPosition = vecTemp;
		}

		// Filled from the server's own entry when it has a device id. The rank text stays empty
		// unless userRank is positive. Both branches leave indexSelf hidden.
		if (eventRankList.SelfUserRankDto != null && eventRankList.SelfUserRankDto.deviceId != null)
		{
			indexSelf.playerName.text = eventRankList.SelfUserRankDto.userName;
			indexSelf.rank.text = eventRankList.SelfUserRankDto.userRank > 0 ? eventRankList.SelfUserRankDto.userRank + "th" : "";
			indexSelf.date.text = eventRankList.SelfUserRankDto.updateDatetime;
			indexSelf.point.text = eventRankList.SelfUserRankDto.userValue.ToString() + "";
			indexSelf.country.text = eventRankList.SelfUserRankDto.countryCode;
			indexSelf.countrySprite.spriteName = eventRankList.SelfUserRankDto.countryCode.ToUpper();
			indexSelf.gameObject.SetActive(false);
		}
		else
		{
			indexSelf.playerName.text = eventRankList.SelfUserRankDto.userName;
			indexSelf.rank.text = "";
			indexSelf.date.text = "";
			// Without a server entry the row shows the locally known CurrentScore instead.
			indexSelf.point.text = CurrentScore.ToString();
			indexSelf.country.text = "";
			indexSelf.gameObject.SetActive(false);
		}

		indexOriginal.gameObject.SetActive(false);
	}

	private void StartTab()
	{
		rewardIndexOriginal.gameObject.SetActive(false);
	}

	/// <summary>
	/// Each case returns when its tab is already current, so tapping it again does not refetch.
	/// HowTo passes null because the success handler shows what CheckEvent already stored. Star
	/// resets the scroll before loading.
	/// </summary>
	private void SwitchTab(string tabName)
	{
		switch (tabName)
		{
		case "HowTo":
			if (tabMode == TabMode.HowTo)
			{
				return;
			}
			tabMode = TabMode.HowTo;
			hideOtherTab(howToTabSprite.gameObject);
			LoadWebDataInformationSuccess(null);
			break;
		case "Star":
			if (tabMode == TabMode.Star)
			{
				return;
			}
			tabMode = TabMode.Star;
			hideOtherTab(rankTabSprite.gameObject);
			InitPanel();
			LoadWebDataStar();
			break;
		case "Gift":
			if (tabMode == TabMode.Gift)
			{
				return;
			}
			tabMode = TabMode.Gift;
			hideOtherTab(giftTabSprite.gameObject);
			LoadWebDataReward();
			break;
		}
	}

	/// <summary>
	/// Greys the how-to and gift tabs that are not selected and hides their windows. The ranking
	/// tab's sprites are never recoloured, only its window is closed.
	/// </summary>
	private void hideOtherTab(GameObject mainObject)
	{
		if (mainObject != howToTabSprite.gameObject)
		{
			howToTabSprite.color		= Color.gray;
			howToTabLabelSprite.color	= Color.gray;
			if (informationWindow)
			{
				informationWindow.SetActive(false);
			}
		}
		else
		{
			howToTabSprite.color		= Color.white;
			howToTabLabelSprite.color	= Color.white;
		}
		if (mainObject != rankTabSprite.gameObject)
		{
			if (rankingWindow)
			{
				rankingWindow.openFlag = false;
			}
		}
		if (mainObject != giftTabSprite.gameObject)
		{
			giftTabSprite.color			= Color.gray;
			giftTabLabelSprite.color	= Color.gray;
			if (rewardWindow)
			{
				rewardWindow.SetActive(false);
			}
		}
		else
		{
			giftTabSprite.color			= Color.white;
			giftTabLabelSprite.color	= Color.white;
		}
	}
	/// <summary>
	/// Without an event this goes straight to the failure path. A cached list is shown with no
	/// request. Otherwise it requests type_id 1 and shows a loading message with the touch filter
	/// on.
	/// </summary>
	private void LoadWebDataStar()
	{
		if (EventId < 0)
		{
			LoadWebDataFailure(null);
			return;
		}

		if (eventRankList != null)
		{
			SetRankingData();
			return;
		}

		var jo = JsonManager.Create(URL.LoadEventUserRank, LoadWebDataSuccess, LoadWebDataFailure, null,
			"device_id", Global.deviceId,
			"event_id", EventId.ToString(),
			"type_id","1");
		jo.Start();

		OpenMessageWindow("Loading...", true);
	}

	/// <summary>
	/// A null parse goes through LoadWebDataFailure, which leaves eventRankList null so the next
	/// view retries.
	/// </summary>
	private void LoadWebDataSuccess(JsonOperation jo)
	{
		eventRankList = jo.GetJson<RankListEvent>();
		if (eventRankList == null)
		{
			LoadWebDataFailure(jo);
			return;
		}
		successTime = DateTime.Now;

		SetRankingData();
	}

	/// <summary>
	/// Runs for both fresh and cached data. A selfRank of 0 or less shows the out-of-range text in
	/// Japanese or English. The text says min is 10, matching reloadTime of 600 seconds.
	/// </summary>
	private void SetRankingData()
	{
		touchFlag = false;
		selfRank = eventRankList.SelfUserRankDto.userRank;
		int min = 10;
		reloadLabel.text = (MainManager.instance.GetLanguageIsJapanese(false) ? "※ランキングは" + min + "分毎に更新されます。" : "Updated every " + min + " minutes.");
		if (MainManager.instance.GetLanguageIsJapanese(false))
		{
			if (selfRank > 0)
			{
				selfRankLabel.text = "現在の順位 : [2222FF]" + selfRank + "位";
			}
			else
			{
				selfRankLabel.text = "現在の順位 : [2222FF]圏外";
			}
		}
		else
		{
			if (selfRank > 0)
			{
				selfRankLabel.text = "Your rank : [2222FF]" + selfRank;
			}
			else
			{
				selfRankLabel.text = "Your rank : [2222FF]out of range";
			}
		}
		if (rankingWindow)
		{
			rankingWindow.openFlag = true;
		}

		CreateIndexList();
		CloseMessageWindow();
	}

	private void LoadWebDataFailure(JsonOperation jo)
	{
		touchFlag = false;
		CloseMessageWindow();
	}

	private void StartMessageWindow()
	{
		CloseMessageWindow();
	}

	/// <summary>
	/// The filter is off only for messages opened with fillterFlag false, such as network errors.
	/// Those close on any button-0 release. Loading messages close only from code.
	/// </summary>
	private void UpdateMessageWindow()
	{
		if (!touchFillter.activeSelf)
		{
			if (Input.GetMouseButtonUp(0))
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
	/// Turns the filter back on, so a message opened later with true cannot be dismissed by a
	/// click.
	/// </summary>
	private void CloseMessageWindow()
	{
		messageWindow.SetActive(false);
		touchFillter.SetActive(true);
	}

	/// <summary>
	/// Requests the current event with a loading message. Its success handler does not read the
	/// reply and shows the event stored by CheckEventSuccess.
	/// </summary>
	private void LoadWebDataInformation()
	{
		var jo = JsonManager.Create(URL.LoadCurrentEvent, LoadWebDataInformationSuccess, LoadWebDataInformationFailure, null,
			"device_id", Global.deviceId);
		jo.Start();

		OpenMessageWindow("Loading...", true);
	}

	/// <summary>
	/// Closes the loading message and shows the how-to text from eventInfoDto. It returns early
	/// when CheckEvent has not produced an event.
	/// </summary>
	private void LoadWebDataInformationSuccess(JsonOperation jo)
	{
		if (eventInfoCheck == null)
		{
			return;
		}
		CloseMessageWindow();
		if (eventInfoDto == null)
		{
			return;
		}
		SetHowToLabel();
		if (!informationWindow.activeSelf)
		{
			informationWindow.SetActive(true);
		}
	}

	/// <summary>
	/// Builds the how-to text in Japanese or English. Each heading is added only when its
	/// description is non-null. A null description concatenates as an empty string, so only blank
	/// lines remain.
	/// </summary>
	public void SetHowToLabel()
	{
		if (eventInfoDto == null)
		{
			return;
		}
		if (MainManager.instance.GetLanguageIsJapanese(false))
		{
			informationLabel.text = eventInfoDto.eventName + "\n\n"
			                      + "◆イベント期間:\n"
			                      + eventInfoDto.ttlStartDatetime + " ～ " + eventInfoDto.ttlEndDatetime + "\n\n"
			                      + (eventInfoDto.description01 != null ? "◆説明:\n" : "")
			                      + eventInfoDto.description01 + "\n\n"
			                      + (eventInfoDto.description02 != null ? "◆ルール:\n" : "")
			                      + eventInfoDto.description02 + "\n\n"
			                      + (eventInfoDto.description03 != null ? "◆注意事項:\n" : "")
			                      + eventInfoDto.description03 + "\n\n";
		}
		else
		{
			informationLabel.text = eventInfoDto.eventNameEn + "\n\n"
			                      + "Event period:\n"
			                      + eventInfoDto.ttlStartDatetime + " ～ " + eventInfoDto.ttlEndDatetime + "\n\n"
			                      + (eventInfoDto.description01En != null ? "◆Information:\n" : "")
			                      + eventInfoDto.description01En + "\n\n"
			                      + (eventInfoDto.description02En != null ? "◆Rule:\n" : "")
			                      + eventInfoDto.description02En + "\n\n"
			                      + (eventInfoDto.description03En != null ? "◆Notes:\n" : "")
			                      + eventInfoDto.description03En + "\n\n";
			}
	}

	/// <summary>
	/// Shows a dismissible error, then calls SwitchTab, which does nothing when HowTo is already
	/// the current tab.
	/// </summary>
	private void LoadWebDataInformationFailure(JsonOperation jo)
	{
		OpenMessageWindow("Network error", false);
		SwitchTab("HowTo");
	}

	/// <summary>
	/// Without an event this goes to the failure path. With a cache, rows are built only if none
	/// exist, then the window is shown. Otherwise the old rows are destroyed and the list is
	/// requested again.
	/// </summary>
	private void LoadWebDataReward()
	{
		if (EventId < 0)
		{
			LoadWebDataRewardFailure(null);
			return;
		}

		if (eventReward != null)
		{
			if (rewardIndexList.Count <= 0)
			{
				CreateRewardIndex(eventReward);
			}
			SetGiftTab();
			return;
		}

		for (int i = 0; i < rewardIndexList.Count; i ++)
		{
			Destroy(rewardIndexList[i].gameObject);
		}
		rewardIndexList.Clear();

		var jo = JsonManager.Create(URL.LoadEventRewards, LoadWebDataRewardSuccess, LoadWebDataRewardFailure, null,
			"device_id", Global.deviceId,
			"event_id", EventId.ToString());
		jo.Start();

		OpenMessageWindow("Loading...", true);
	}

	/// <summary>
	/// On a null parse it only closes the loading message, and the reward window stays hidden.
	/// </summary>
	private void LoadWebDataRewardSuccess(JsonOperation jo)
	{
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

	/// <summary>
	/// Shows a dismissible error. SwitchTab("Gift") returns at once when Gift is already the
	/// current tab, which it is when this is reached from LoadWebDataReward.
	/// </summary>
	private void LoadWebDataRewardFailure(JsonOperation jo)
	{
		OpenMessageWindow("Network error", false);
		SwitchTab("Gift");
	}

	/// <summary>
	/// Used by stage events in CheckEventSuccess to check the reward list before unlocking play. It
	/// shows no loading message.
	/// </summary>
	private void LoadWebDataRewardOldMapEvent()
	{
		if (EventId < 0)
		{
			LoadWebDataRewardFailure(null);
			return;
		}

		for (int i = 0; i < rewardIndexList.Count; i ++)
		{
			Destroy(rewardIndexList[i].gameObject);
		}
		rewardIndexList.Clear();
		var jo = JsonManager.Create(URL.LoadEventRewards, LoadWebDataRewardSuccessOldMapEvent, LoadWebDataRewardFailureOldMapEvent, null,
			"device_id", Global.deviceId,
			"event_id", EventId.ToString());
		jo.Start();
	}

	/// <summary>
	/// rewardCheck fails when the list is null or empty, when any entry has presentId 0 or less, or
	/// when an entry has category 41 with presentId over 39. It also fails when eventStageNo is
	/// over 7, so stage 8 always fails.
	/// </summary>
	private void LoadWebDataRewardSuccessOldMapEvent(JsonOperation jo)
	{
		if (jo.GetJson<EventReward>() == null)
		{
			return;
		}
		eventReward = jo.GetJson<EventReward>();
		bool rewardCheck = true;

		if (eventReward.EventRewardBeanList == null || eventReward.EventRewardBeanList.Length <= 0)
		{
			rewardCheck = false;
		}
		else
		{
			for (int i = 0, iLen = eventReward.EventRewardBeanList.Length; i < iLen; i ++)
			{
				if (eventReward.EventRewardBeanList[i] == null)
				{
					continue;
				}
				if ((eventReward.EventRewardBeanList[i].presentCatId == 41 && eventReward.EventRewardBeanList[i].presentId > 39) || eventReward.EventRewardBeanList[i].presentId <= 0)
				{
					rewardCheck = false;
					break;
				}
			}
		}
		if (eventStageNo > 7)
		{
			rewardCheck = false;
		}

		// Only a passed check applies eventPlayLock to the button. Otherwise the button stays
		// locked as CheckEventSuccess left it.
		if (rewardCheck)
		{
			playEventButtonLock.SetActive(eventPlayLock);
			playEventButtonBreathMove.enabled = !eventPlayLock;
			playEventButtonCollider.enabled = !eventPlayLock;
		}
		else
		{
			// The update prompt is prepared only when the server would have allowed play. The flag
			// makes UpdateEventButton open it later.
			if (!eventPlayLock)
			{
				versionUpWindow.text = (MainManager.instance.GetLanguageIsJapanese(false) ? "アプリのバージョンが\n古いので参加できません。" : "Please update \nto the latest version.");
				updateText.text = (MainManager.instance.GetLanguageIsJapanese(false) ? "更新する" : "Update");
				versionUpFlag = true;
			}
		}
	}

	/// <summary>
	/// Does nothing, so after a failed request the button stays locked.
	/// </summary>
	private void LoadWebDataRewardFailureOldMapEvent(JsonOperation jo)
	{
	}

	/// <summary>
	/// MarketURL comes from CheckEventSuccess and is null until an active event has been seen.
	/// </summary>
	private void SendAppMarket()
	{
		Application.OpenURL(MarketURL);
	}

	/// <summary>
	/// The guard checks the static cache, and both callers pass that same object. Rows are spaced
	/// by the number already added, so for entries [A, null, B], A sits at 0 and B at -105.
	/// </summary>
	private void CreateRewardIndex(EventReward data)
	{
		if (eventReward == null || eventReward.EventRewardBeanList == null)
		{
			return;
		}
		for (int i = 0; i < data.EventRewardBeanList.Length; i++)
		{
			if (data.EventRewardBeanList[i] == null)
			{
				continue;
			}
			var obj = Instantiate(rewardIndexOriginal) as RewardIndex;
			obj.transform.parent = rewardIndexOriginal.transform.parent;
			obj.transform.localScale = rewardIndexOriginal.transform.localScale;
			obj.transform.localPosition = rewardIndexOriginal.transform.localPosition + (Vector3.down * rewardIndexHeight * rewardIndexList.Count);
			obj.gameObject.SetActive(true);

			obj.id = data.EventRewardBeanList[i].id;
			obj.presentType = data.EventRewardBeanList[i].presentCatId;
			obj.presentId = data.EventRewardBeanList[i].presentId;
			obj.elementVolume = data.EventRewardBeanList[i].presentVolume;
			obj.getCountLabel.text = obj.elementVolume.ToString();
			BuyDiamondWindow.SetSpriteName(obj.icon, (BuyDiamondWindow.Category)obj.presentType, obj.presentId);
			// An empty sprite name means SetSpriteName found no icon for this category and id, so
			// the row is marked as not supported.
			if (string.IsNullOrEmpty(obj.icon.spriteName))
			{
				BuyDiamondWindow.NotSupport(obj.icon, obj.itemNameLabel);
			}
			//報酬受取確認
			if (data.EventRewardBeanList[i].rankingStatus01 == -1)
			{
				obj.icon.color = Color.black;
			}

			rewardIndexList.Add(obj);
		}
		SetGiftLabel(data);
	}

	/// <summary>
	/// Public entry that relabels the reward rows from the cached list, if one exists.
	/// </summary>
	public void SetGiftLabel()
	{
		if (eventReward != null)
		{
			SetGiftLabel(eventReward);
		}
	}

	/// <summary>
	/// Stage events show "Stage N Clear" using ptNeededEnd. Other events show a range, for example
	/// start 1 and end 3 in English gives "Rank.1 ～ Rank.3". Item names come from description or
	/// descriptionEn.
	/// </summary>
	private void SetGiftLabel(EventReward data)
	{
		if (data == null || data.EventRewardBeanList == null || rewardIndexList == null)
		{
			return;
		}

		string rankString = "";
		string rankClearString = "";
		if (stageEventFlag)
		{
			rankString = (MainManager.instance.GetLanguageIsJapanese(false) ? "ステージ" : "Stage " );
			rankClearString = (MainManager.instance.GetLanguageIsJapanese(false) ? "クリア" : " Clear");
		}
		else
		{
			rankString = (MainManager.instance.GetLanguageIsJapanese(false) ? "" : "Rank." );
			rankClearString = (MainManager.instance.GetLanguageIsJapanese(false) ? "位" : "");
		}

		// j moves forward with i and also skips null entries inside the while loop.
		for (int i = 0, j = 0, iLen = rewardIndexList.Count; i < iLen; i ++, j ++)
		{
			while (j < data.EventRewardBeanList.Length && data.EventRewardBeanList[j] == null)
			{
				j ++;
			}
			if (rewardIndexList[i] == null)
			{
				continue;
			}
			// Labels pair row i with reward entry j, skipping null entries as CreateRewardIndex does.
			if (data.EventRewardBeanList.Length <= j || data.EventRewardBeanList[j] == null)
			{
				continue;
			}
			if (stageEventFlag)
			{
				rewardIndexList[i].getRankLabel.text = rankString + data.EventRewardBeanList[j].ptNeededEnd + rankClearString;
			}
			else
			{
				rewardIndexList[i].getRankLabel.text = rankString + data.EventRewardBeanList[j].ptNeededStart + rankClearString
					+ " ～ " 
					+ rankString + data.EventRewardBeanList[j].ptNeededEnd + rankClearString;
			}
			if (MainManager.instance.GetLanguageIsJapanese(false))
			{
				rewardIndexList[i].itemNameLabel.text = data.EventRewardBeanList[j].description;
			}
			else
			{
				rewardIndexList[i].itemNameLabel.text = data.EventRewardBeanList[j].descriptionEn;
			}
			
		}
	}
	
	/// <summary>
	/// Runs every frame and does nothing until rows exist and the panel has moved. It recycles rows
	/// that pass the limits, then relabels all rows from topIndex down.
	/// </summary>
	private void Switch()
	{
		if (eventRankList == null || eventRankList.EventUserRankDtoList == null)
		{
			return;
		}
		if (indexList == null || indexList.Count <= 0)
		{
			return;
		}
		if (panel == null || limitTop == null || limitBottom == null)
		{
			return;
		}
		
		// The sign of deltaPos.y gives the direction: positive means the content moved up and
		// later ranks are coming into view.
		Vector3 deltaPos = panel.transform.localPosition - oldPnaelPosition;
		oldPnaelPosition = panel.transform.localPosition;
		
		if(deltaPos.y == 0)
			return;

		RankingIndex[] originalOrder = new RankingIndex[indexList.Count];
		for (int i = 0, iLen = indexList.Count; i < iLen; i ++)
		{
			if (indexList[i] == null)
			{
				continue;
			}
			// If any row is inactive, the whole frame's work is skipped.
			if (!indexList[i].gameObject.activeSelf)
			{
				return;
			}
			originalOrder[i] = indexList[i];
		}

		// Runs once per row, each time finding the current highest and lowest rows. This allows up
		// to indexList.Count moves in one frame.
		for(int a=0; a<indexList.Count; a++)
		{
			GameObject largeObj = null;
			GameObject minObj = null;
			
			for(int i=0; i<indexList.Count; i++)
			{
				if (indexList[i] == null)
				{
					continue;
				}
				if(largeObj == null)
				{
					largeObj = indexList[i].gameObject;
				}
				if(minObj == null)
				{
					minObj = indexList[i].gameObject;
				}
				
				if(largeObj.transform.localPosition.y < indexList[i].transform.localPosition.y)
				{
					largeObj = indexList[i].gameObject;
				}
				
				if(minObj.transform.localPosition.y > indexList[i].transform.localPosition.y)
				{
					minObj = indexList[i].gameObject;
				}
			}
			
			if(largeObj == null || minObj == null)
				return;
			
			// Only recycles while entries remain below the view. With 30 entries and 20 rows, this
			// stops at topIndex 10, when the last row shows rank 30.
			if(eventRankList.EventUserRankDtoList.Length > topIndex + indexList.Count && deltaPos.y > 0)
			{
				if(largeObj.transform.position.y > limitTop.transform.position.y)
				{
					// The row above the top limit moves one step below the lowest row, and the
					// view starts one entry later.
					largeObj.transform.localPosition = minObj.transform.localPosition + offset;
					topIndex++;
					continue;
				}
			}
			if(0 < topIndex  && deltaPos.y < 0)
			{
				if(minObj.transform.position.y < limitBottom.transform.position.y)
				{
					// The mirror case: the row below the bottom limit moves above the highest row.
					minObj.transform.localPosition = largeObj.transform.localPosition - offset;
					topIndex--;
					continue;
				}
			}
		}
		

		if (originalOrder != null || originalOrder.Length > 0)
		{
			// Bubble sort by y, highest first, so row order matches screen order before
			// relabelling.
			for (int a = 0, aLen = indexList.Count; a < aLen; a++)
			{
				for (int i = 0, iLen = aLen - 1; i < iLen; i ++)
				{
					if (originalOrder[i] == null || originalOrder[i + 1] == null)
					{
						continue;
					}
					if (originalOrder[i].transform.localPosition.y <= originalOrder[i + 1].transform.localPosition.y)
					{
						RankingIndex temp = originalOrder[i];
						originalOrder[i] = originalOrder[i + 1];
						originalOrder[i + 1] = temp;
					}
				}
			}

			// For example, with topIndex 3 the rows show ranks 4 to 23, from top to bottom. The
			// local rankNum is the full entry count and stops the labels at the end of the list.
			int startRank = topIndex;
			int rankNum = eventRankList.EventUserRankDtoList.Length;
			for (int i = 0, iLen = originalOrder.Length; i < iLen; i ++) 
			{
				if (rankNum <= startRank)
				{
					break;
				}
				if (originalOrder[i] == null || !originalOrder[i].gameObject.activeSelf)
				{
					continue;
				}

				originalOrder[i].playerName.text = eventRankList.EventUserRankDtoList[startRank].userName;
				originalOrder[i].rank.text = (startRank + 1).ToString() + "th";
				originalOrder[i].date.text = eventRankList.EventUserRankDtoList[startRank].updateDatetime;
				originalOrder[i].point.text = eventRankList.EventUserRankDtoList[startRank].userValue.ToString() + "";
				originalOrder[i].country.text = eventRankList.EventUserRankDtoList[startRank].countryCode;
				originalOrder[i].countrySprite.spriteName = eventRankList.EventUserRankDtoList[startRank].countryCode.ToUpper();
				startRank ++;
			}
		}
	}

	/// <summary>
	/// Returns the list to its top. Zeroing oldPnaelPosition together with the panel position means
	/// the next Switch sees no movement.
	/// </summary>
	public void InitPanel()
	{
		topIndex = 0;
		oldPnaelPosition = new Vector3();
		panel.transform.localPosition = Vector3.zero;
		panel.clipOffset = clipOffset;
	}

	/// <summary>
	/// Asks the server for the current event with no loading message. The reply goes to
	/// CheckEventSuccess, or to CheckEventFailure with the operation.
	/// </summary>
	public void CheckEvent()
	{
		var jo = JsonManager.Create(URL.LoadCurrentEvent, CheckEventSuccess, CheckEventFailure, null,
			"device_id", Global.deviceId);
		jo.Start();

	}

	/// <summary>
	/// Needs activeFlag 1 or more and ranking type 0, 1 or 2. Anything else ends in
	/// CheckEventFailure(null). A changed event id clears both caches before EventId is updated.
	/// </summary>
	private void CheckEventSuccess(JsonOperation jo)
	{
		eventInfoCheck = jo.GetJson<EventInformation>();
		if (eventInfoCheck == null)
		{
			CheckEventFailure(null);
			return;
		}
		eventInfoDto = null;
		stageEventFlag = false;
		accumulationEventFlag = false;
		if (eventInfoCheck.EventInfoBean != null)
		{
			eventInfoDto = eventInfoCheck.EventInfoBean;
		}
		else if (eventInfoCheck.EventInfoBean2 != null)
		{
			eventInfoDto = eventInfoCheck.EventInfoBean2;
		}
		if (eventInfoDto != null)
		{
			if (eventInfoDto.activeFlag >= 1)
			{
				if (eventInfoDto.rankingType02 == 0 || eventInfoDto.rankingType02 == 1 || eventInfoDto.rankingType02 == 2)
				{
					if (EventIdTemp != eventInfoDto.eventId)
					{
						eventReward = null;
						eventRankList = null;
						EventIdTemp  = eventInfoDto.eventId;
					}
					EventId = eventInfoDto.eventId;
					int isTtlStart = eventInfoCheck.isTtlStart;

					eventButtonLockSprite.gameObject.SetActive(false);
					eventButtonCollider = true;
					MarketURL = eventInfoCheck.marketURL;

					// The server's isTtlStart decides play: 0 keeps the button locked, with no
					// breathing animation and no collider.
					eventPlayLock = (isTtlStart == 0);
                    playEventButtonLock.SetActive(eventPlayLock);
					playEventButtonBreathMove.enabled = !eventPlayLock;
					playEventButtonCollider.enabled = !eventPlayLock;

					if(finger != null)
					{
						finger.SetActive(FingerPrefs.GetFingerPrefsKey(FingerPrefs.FingerType.NormalEvent));
					}
					// The balloon shows only after the cat tutorial flag is set, with play
					// unlocked, no level lock, and no finger hint active.
					if (CageManager.CatTutorialFlag && !eventPlayLock)
					{
						if (!eventButtonLevelLockSprite.gameObject.activeSelf)
						{
							if (finger == null || !finger.activeSelf)
							{
								baloon.SetActive(true);
							}
						}
					}
					if (eventInfoDto.rankingType02 == 0 || eventInfoDto.rankingType02 == 2)
					{
						CurrentScore = eventInfoCheck.eventUserValue01;
						eventStageWidth = eventInfoDto.eventState02;
						eventStageHeight = eventInfoDto.eventState01;
						eventStageTime = eventInfoDto.eventState03;
						eventBlockColorTotal = eventInfoDto.eventState04;
						// Width and height outside 1 to 9 become 9. If both end up below 3 they
						// become 3 by 3, so 2 by 2 becomes 3 by 3 while 2 by 5 stays. A time of 1
						// or less becomes 60, and colours outside 3 to 5 become 5.
						if (eventStageWidth > 9 || eventStageWidth <= 0)
						{
							eventStageWidth = 9;
						}
						if (eventStageHeight > 9 || eventStageHeight <= 0)
						{
							eventStageHeight = 9;
						}
						if (eventStageWidth < 3 && eventStageHeight < 3)
						{
							eventStageWidth = 3;
							eventStageHeight = 3;
						}
						if (eventStageTime <= 1)
						{
							eventStageTime = 60;
						}
						if (eventBlockColorTotal < 3 || eventBlockColorTotal > 5)
						{
							eventBlockColorTotal = 5;
						}
						rankingButton.SetActive(true);

						if (eventInfoDto.rankingType02 == 2)
						{
							accumulationEventFlag = true;

							// Starting a different event resets the locally saved score. An
							// unconfirmed earlier save is then sent again.
							if (SaveData.instance.data.eventId != EventId)
							{
								SaveData.instance.data.eventId = EventId;
								SaveData.instance.data.eventScore = 0;
							}
							if (!SaveSuccess)
							{
								SaveUserEventData(SaveData.instance.data.eventScore);
							}
						}
					}
					else if (eventInfoDto.rankingType02 == 1)
					{
						// Stage event: the button stays locked until LoadWebDataRewardOldMapEvent
						// passes its check. Local type-2 stage data is wiped when the event
						// changes, and the star count is resent until confirmed.
						stageEventFlag = true;
						eventStageNo = eventInfoDto.rankingType03;
						eventDataNo = eventInfoDto.eventState01;
						playEventButtonLock.SetActive(true);
						playEventButtonBreathMove.enabled = false;
						playEventButtonCollider.enabled = false;
						LoadWebDataRewardOldMapEvent();
						rankingButton.SetActive(false);

						if (SaveData.instance.data.eventId != EventId)
						{
							SaveData.instance.data.eventId = EventId;
							SaveData.instance.oRMAccess.DeleteStageType(2);
							SaveData.instance.stageStarsData.eventStage1.Clear();
						}
						if (!SaveSuccessOldMap)
						{
							SaveUserOldEventStarsNum();
						}
					}
					// Every accepted event ends on the Gift tab, which loads the reward list.
					SwitchTab("Gift");
					return;
				}
			}
		}
		CheckEventFailure(null);
	}

	/// <summary>
	/// Only the request's own failure callback passes an operation and clears
	/// Header.EventWindowStartOpen. Every path here relocks the button and hides the hints, but the
	/// caches are kept.
	/// </summary>
	private void CheckEventFailure(JsonOperation jo)
	{
		if (jo != null)
		{
			Header.EventWindowStartOpen = false;
		}
		EventId = -1;
		CurrentScore = 0;
		stageEventFlag = false;
		eventPlayLock = true;
		eventButtonLockSprite.gameObject.SetActive(true);
		eventButtonCollider = false;

		baloon.SetActive(false);
		if(finger != null)
		{
			finger.SetActive(false);
		}
	}
	
	/// <summary>
	/// True while the stored id differs from the current EventId. The stored id defaults to 0, so
	/// stored 12 with EventId 13 gives true. Setting false stores nothing.
	/// </summary>
	public static bool EventBaloonFlag
	{
		get
		{
			return (PlayerPrefs.GetInt(EventBaloonFlagKey, 0) != EventId);
		}
		set
		{
			if (value)
			{
				PlayerPrefs.SetInt(EventBaloonFlagKey, EventId);
			}
		}
	}

	/// <summary>
	/// Sets the balloon text every frame while it shows. It opens the version-up window once, the
	/// first time the event window is open with the flag set.
	/// </summary>
	private void UpdateEventButton()
	{
		if (baloon.activeSelf)
		{
			baloonLabel.text = (MainManager.instance.GetLanguageIsJapanese(false) ? "開催中" : "Now");
		}
		if (eventWindow.openFlag && versionUpFlag)
		{
			versionUpFlag = false;
			versionUpWindow.openFlag = true;
		}
	}

	/// <summary>
	/// Sends only when the accumulation flag is set or the score beats CurrentScore. With
	/// CurrentScore 500, a score of 480 in a non-accumulation event sends nothing. There is no
	/// failure callback, so SaveSuccess stays false and CheckEventSuccess retries later.
	/// </summary>
	public static void SaveUserEventData(int score)
	{
		if (StageModeManager.AccumulationEventFlag || score > CurrentScore)
		{
			SaveSuccess = false;
			var jo = JsonManager.Create(URL.InsertEventUserScore, SaveUserEventDataSuccess,
				"device_id", Global.deviceId,
				"user_value01", score.ToString(),
				"user_value02", "0",
				"user_value03", "0",
				"user_value04", "0",
				"user_value05", "0",
				"login_datetime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
			jo.Start();
			// Drops the ranking cache so the next ranking view fetches fresh data.
			eventRankList = null;
		}
	}

	private static void SaveUserEventDataSuccess(JsonOperation jo)
	{
		SaveSuccess = true;
	}

	private void CloseEventWindow()
	{
		eventWindow.Close();

		StageData.EndlessEventFlag = false;
	}

	/// <summary>
	/// Marks the current event as entered, then passes settings to the stage code. Stage events
	/// send the data number. Other events send the accumulation flag and the clamped board
	/// settings.
	/// </summary>
	private void SetEventData()
	{
		EventBaloonFlag = true;

		if (stageEventFlag)
		{
			Event1StageData.EventDataNo = eventDataNo;
			StageSelectManager.StageEventFlag = true;
		}
		else
		{
			StageModeManager.AccumulationEventFlag = accumulationEventFlag;
			StageData.SetEventStageData(eventBlockColorTotal, eventStageTime, eventStageHeight, eventStageWidth);
			StageSelectManager.StageEventFlag = false;
		}
		StageModeManager.WeeklyEvent = false;
		StageModeManager.BattleFlag = false;
	}

	/// <summary>
	/// Sends the Event1 star total as user_value01 and the star count as user_value02.
	/// SaveSuccessOldMap stays false until the success callback runs.
	/// </summary>
	public static void SaveUserOldEventStarsNum()
	{
		SaveSuccessOldMap = false;
		var jo = JsonManager.Create(URL.InsertEventUserScore, SaveUserOldEventStarsNumSuccess,
			"device_id", Global.deviceId,
			"user_value01", WorldManager.getStageStarsNum(WorldManager.Mode.Event1).ToString(),
			"user_value02", WorldManager.GetStageStarsCount(WorldManager.Mode.Event1).ToString(),
			"user_value03", "0",
			"user_value04", "0",
			"user_value05", "0",
			"login_datetime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
		jo.Start();
	}

	private static void SaveUserOldEventStarsNumSuccess(JsonOperation jo)
	{
		SaveSuccessOldMap = true;
	}
}
