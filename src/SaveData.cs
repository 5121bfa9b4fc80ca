/*
 * Keeps the player's saved game state in a singleton MonoBehaviour and moves it between memory, a
 * local database reached through ORMAccess, PlayerPrefs and the game server. On the first Awake it
 * claims the static instance and loads cat and item rows. It then reads the int and string
 * key/value tables into a Data object and derives the level, dress lists and sale timers from it.
 * Save writes every Data field back inside one database transaction and runs when the app pauses,
 * while Update counts down cat coupling and sale timers each frame and writes finished ones to the
 * database.
 */
using System;
using System.Collections.Generic;
using ObveZa.MonoBehaviour.WWW.Json;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Only the first instance survives. Most methods read and write through the static instance rather
/// than this, so they act on that one object whichever component they are called on.
/// </summary>
public class SaveData : MonoBehaviour
{
	/// <summary>
	/// LoadCat reads catFlag from this during the first Awake, so the reference must already be set
	/// in the inspector.
	/// </summary>
	[SerializeField]
	private MainManager mainManager;

	/// <summary>
	/// Gateway to the user's local database: the int and string key/value tables, item rows per
	/// category, stages and scores. Load and Save skip all work when it or its dbManager is null.
	/// </summary>
	public ORMAccess oRMAccess;

	/// <summary>
	/// Master data such as cats and levels, read by LoadCat, SearchCat, SetLevelFromStar and
	/// LoadLevel.
	/// </summary>
	public ORMAccessMst oRMAccessMst;

	public const string plesentIconActive_key = "plesentIconActive";

	/// <summary>
	/// Set by the first SaveData to wake. Any later one destroys its own component, so this keeps
	/// pointing at the first object.
	/// </summary>
	public static SaveData instance;
	/// <summary>
	/// currentLevel and nextLevel are refreshed by LoadLevel. At the top level both hold the same
	/// row and levelMax is true.
	/// </summary>
	public Mst_Level currentLevel;
	public Mst_Level nextLevel;
	public bool levelMax;
	/// <summary>
	/// Master cat rows filled by LoadCat. SearchCat scans this list by image_id.
	/// </summary>
	public List<Mst_Cat> mst_catList = new List<Mst_Cat>();
	/// <summary>
	/// The user's cat item rows, refreshed by LoadUserCat and read by LoadCouplingCat and
	/// GetBabyCatNum. Code that changes cat rows should reload this list so those readers see the
	/// change.
	/// </summary>
	public List<Tbl_User_Item> tbl_user_catList = new List<Tbl_User_Item>();

	/// <summary>
	/// Cats whose coupling timer is running. Rest times are in seconds and tick down in Update.
	/// </summary>
	public List<CouplingCat> couplingCatList = new List<CouplingCat>();
	public DateTime diamondServerNowTime;
	public double diamondMinusTime;
	/// <summary>
	/// Becomes true when a CouplingEnd row is found on load or when the last running coupling
	/// finishes. Only LoadCouplingCat sets it back to false.
	/// </summary>
	public bool couplingFinish;
	/// <summary>
	/// Each dress type has one list, indexed by item number minus 1. An entry of 0 means not owned,
	/// a positive value is the owned count, and a negative value is the owned count of the item
	/// currently worn.
	/// </summary>
	public List<int> headDressList = new List<int>();
	public List<int> clothesDressList = new List<int>();
	public List<int> faceDressList = new List<int>();
	public List<int> tailDressList = new List<int>();
	public List<Mst_Sale> mstSaleList = new List<Mst_Sale>();
	/// <summary>
	/// Sale countdowns in seconds keyed by sale id. A restTime of -1 marks an expired entry that
	/// has already been saved.
	/// </summary>
	public List<SaleRestTime> saleRestTimeList = new List<SaleRestTime>();

	/// <summary>
	/// Starting chancePoint of a new Data.
	/// </summary>
	public const int chanceMax = 5;
	public const float addChanceTime = 1200f;
	public const int catCapacityMax = 12;
	public const int babyCatCapacityMax = 30;
	public const int CouplingTime = 43200;
	/// <summary>
	/// Play-lock stages advance 35, 60, 75, 90 and so on. AddPlayLockStage jumps from
	/// playLockStageStart to playLockStageSecond, then adds playLockStageSpan each time, and stages
	/// from playLockStageSevere up use the Severe star rate and lock time.
	/// </summary>
	public const int playLockStageStart = 35;
	public const int playLockStageSecond = 60;
	public const int playLockStageSpan = 15;
	public const int playLockStageSevere = 75;
	/// <summary>
	/// Stars required per counted stage. CalcNeedPlayLockStageStarNum multiplies this by the stage
	/// count and truncates the result.
	/// </summary>
	public const float playLockStageUnlockStar = 2.6999998f;
	public const float playLockStageUnlockStarSevere = 2.4f;
	/// <summary>
	/// Both lock times are 86400 seconds, so GetPlayLockTime returns the same value in either
	/// branch.
	/// </summary>
	public const float playLockTime = 86400f;
	public const float playLockTimeSevere = 86400f;
	public const int PlayLockDiamondNum = 6;
	/// <summary>
	/// Value that playLockTimer starts at in a new Data and is reset to by AddPlayLockStage.
	/// </summary>
	public const float InitLockTime = -1f;
	public const int NoSumMax = 5;
	public bool playUnlockFlag;
	public bool playLockFlag;

	/// <summary>
	/// AddPlayLockStage sends this to the server as action_state02; the values start at 1.
	/// </summary>
	public enum PlayUnlockType {
		Time = 1,
		Star,
		Ticket,
		Diamond,
		Facebook,
		Stroke,
	}

	/// <summary>
	/// LoadCat resets both counters to 0.
	/// </summary>
	public int loginStrokeNum;
	public int loginEatNum;

	public const int FriendStrokeGetNumMax = 3;
	public const int FacebookInviteNumMax = 3;

	/// <summary>
	/// Sign encoding used in the dress lists. SetDress multiplies the absolute count by this value,
	/// so Use makes the entry negative and None clears it to 0.
	/// </summary>
	public enum UseFlag
	{
		None = 0,
		Have = 1,
		Use = -1
	}

	#region Data
	/// <summary>
	/// Each member's ordinal is the Id of its row in the int table, and Load casts row Ids back to
	/// this enum. New members therefore belong just before total, and existing ones must keep their
	/// place. total itself is never stored.
	/// </summary>
	public enum tbl_data_int_index
	{
		user_id,
		loginTotal,
		chancePoint,
		continuePoint,
		endressScore,
		hammerPoint,
		rainbowPoint,
		continueLoginTotal,
		totalLoginDay,
		muteFlag,
		notificationFlag,
		addchance,
		diamondPoint,
		slowPoint,
		bombPoint,
		crossPoint,
		catCapacityCurrent,
		level,
		playLockStage,
		playLockTimer,
		incentiveParam,
		facebookFirstLogin,
		continueLoginTotalCat,
		totalLoginDayCat,
		strokeAchieveId,
		eatAchieveId,
		loginDayAchieveId,
		catNumAchieveId,
		stageNumAchieveId,
		stageClearAchieveId,
		stageGameOverAchieveId,
		itemUseAchieveId,
		levelAchieveId,
		playTimeAchieveId,
		stageClearTotal,
		stageGameOverTotal,
		itemUseTotal,
		babyCatCapacityCurrent,
		tapJoyPoints,
		eventId,
		itemPack,
		eventContinueTicket,
		eventScore,
		muteSEFlag,
		weeklyEventScore,
		weeklyEventId,
		badgeNum,
		badgeAchieveId,
		newUser,
		loveAchieveId,
		strokeNum,
		babyNotificationFlag,
		pushNotificationFlag,
		friendStrokeGetNum,
		adUser,
		unityAdsDaily,
		movePlus,
		facebookInviteNum,
		coinNum,
		shuffleNum,
		exchangeNum,
		unityAdsHeartNum,
		battleEventScore,
		battleEventId,
		unlockStroke,
		catCapacityAchieveId,
		eventCoinNum,
		isPurchase,
		gachaFree,
		dressCapacity,
		dressGachaTicket,
		total,
	}
	/// <summary>
	/// Same Id scheme for the string table. Numbers kept here are written with ToString and read
	/// back with Parse.
	/// </summary>
	public enum tbl_data_str_index
	{
		deviceId,
		userName,
		playTime,
		addChanceTimer,
		logoutTime,
		resisteredId,
		headDress,
		clothesDress,
		faceDress,
		tailDress,
		StarterTimer,
		total,
	}

	[Serializable]
	public class Data
	{
		public int user_id;
		public string userName = string.Empty;
		public string deviceId;
		public double playTime;
		public int loginTotal;
		public float addChanceTimer;
		public long logoutTime;
		public int continuePoint;
		public int endressScore;
		public int hammerPoint;
		public int rainbowPoint;
		public int continueLoginTotal;
		public int totalLoginDay;
		/// <summary>
		/// muteFlag, notificationFlag and muteSEFlag are stored inverted: true is written as 0, and
		/// 0 reads back as true. babyNotificationFlag and pushNotificationFlag are stored directly.
		/// </summary>
		public bool muteFlag;
		public bool notificationFlag;
        /// <summary>
        /// Stars per normal stage, indexed by stage number minus 1. Load does not fill this list
        /// from the int or string tables.
        /// </summary>
        public List<int> stageStars = new List<int>();
        public int addChance;
	    public int chancePoint = chanceMax;
        public int diamondPoint;
        public int slowPoint;
        public int bombPoint;
        public int crossPoint;
		public string resisteredId;
        public int catCapacityCurrent = 1;
		public int level = 1;
		/// <summary>
		/// New players start at the first play-lock stage, 35.
		/// </summary>
		public int playLockStage = SaveData.playLockStageStart;
		public float playLockTimer = InitLockTime;
		public int babyCatCapacityCurrent = 5;
		public int incentiveParam;
		public int facebookFirstLogin;
		public int continueLoginTotalCat;
		public int totalLoginDayCat;
		public int strokeAchieveId;
		public int eatAchieveId;
		public int loginDayAchieveId;
		public int catNumAchieveId;
		public int stageNumAchieveId;
		public int stageClearAchieveId;
		public int stageGameOverAchieveId;
		public int itemUseAchieveId;
		public int levelAchieveId;
		public int playTimeAchieveId;
		public int stageClearTotal;
		public int stageGameOverTotal;
		public int itemUseTotal;
		public int tapJoyPoints;
		public int eventId;
		public int itemPack = -1;
		public int eventContinueTicket;
		public int eventScore;
		public bool muteSEFlag;
		public int weeklyEventScore;
		public int weeklyEventId;
		public int badgeNum;
		public int badgeAchieveId;
		public int newUser;
		public int loveAchieveId;
		public int strokeNum;
		/// <summary>
		/// Both notification flags start on when no row overrides them.
		/// </summary>
		public bool babyNotificationFlag = true;
		public bool pushNotificationFlag = true;
		public int friendStrokeGetNum;
		public int adUser;
		public int unityAdsDaily;
		public int movePlus;
		public int facebookInviteNum;
		public int coinNum;
		public int shuffleNum;
		public int exchangeNum;
		public int unityAdsHeartNum;
		public int battleEventScore;
		public int battleEventId;
		public int unlockStroke;
		public int catCapacityAchieveId;
		public int eventCoinNum;
		public int isPurchase;
		public string headDress;
		public string clothesDress;
		public string faceDress;
		public string tailDress;
		public int gachaFree;
		public int dressCapacity = 1;
		public int dressGachaTicket;
		/// <summary>
		/// Kept in the string table. JoinUserItems sends it truncated to an int.
		/// </summary>
		public float StarterTimer;
	}
	public Data data;

	#region StageStarsData
	[Serializable]
	public class StageStarsData
	{
		public List<int> difficult = new List<int>();
		public List<int> eventStage1 = new List<int>();
		public List<int> eventStage2 = new List<int>();
		public List<int> eventStage3 = new List<int>();
		public List<int> eventStage4 = new List<int>();
		public List<int> eventStage5 = new List<int>();
		public List<int> saturday_sunday = new List<int>();
		public List<int> monday = new List<int>();
		public List<int> tuesday = new List<int>();
		public List<int> wednesday = new List<int>();
		public List<int> thursday = new List<int>();
		public List<int> friday = new List<int>();
	}
	public StageStarsData stageStarsData;
	#endregion
	#endregion Data

	public DateTime userInsertTime;
	public DateTime serverNowTime;
	public double minusTime;

	/// <summary>
	/// Shape of the server reply parsed in SendGetCatDataSuccess. The field names mirror the
	/// request keys, and only action_state01 to action_state03 are read.
	/// </summary>
	public class CatGetData
	{
		public int action_state01;
		public int action_state02;
		public int action_state03;
		public int user_state01;
		public int user_state02;
		public int user_state03;
		public int user_state04;
		public int user_state05;
	}

	#region __Initialize__

	/// <summary>
	/// Static, so InitGlobal and Load run only on the first Awake in the process, even when later
	/// scenes create new SaveData objects.
	/// </summary>
	private static bool initFlag = true;
	/// <summary>
	/// AwakeInstance runs first, so instance is set and LoadCat has read the cat rows before Load
	/// replaces instance.data.
	/// </summary>
	private void Awake()
	{
		AwakeInstance();
		if(initFlag)
		{
			InitGlobal();
			InitData();
			initFlag = false;
		}
	}

	/// <summary>
	/// Counts both timer lists down by the frame's deltaTime. Entries that reach 0 are saved and
	/// removed.
	/// </summary>
	private void Update()
	{
		UpdateCouplingCat();
		UpdateSaleRestTime();
	}

	/// <summary>
	/// Writes all Data fields when the app goes to the background. Resuming, with pause false, does
	/// nothing, and OnApplicationQuit does not save.
	/// </summary>
	private void OnApplicationPause(bool pause)
	{
		if (pause)
		{
			Save();
		}
	}

	private void OnApplicationQuit()
    {
    }
    #endregion

    /// <summary>
    /// Destroy(this) removes only this component, not its GameObject. LoadCat runs here, before
    /// Load, so it relies only on the database and master data, not on instance.data.
    /// </summary>
    private void AwakeInstance()
	{
		if (instance == null)
		{
			instance = this;
			LoadCat();
		}
		else
		{
			Destroy(this);
		}
	}

	#region PlayLockStage
	/// <summary>
	/// Returns the Severe star rate from stage 75 on and the normal rate below that.
	/// </summary>
	public float GetPlayLockStageUnlockStar()
	{
		if(instance.data.playLockStage >= SaveData.playLockStageSevere)
			return SaveData.playLockStageUnlockStarSevere;
		return SaveData.playLockStageUnlockStar;
	}

	/// <summary>
	/// Returns the 1-based first stage whose stars count toward an unlock. This is 1 while
	/// playLockStage is 35 or less, 35 up to 60, and playLockStage minus 15 beyond that; at 75 it
	/// is 60.
	/// </summary>
	public int CheckPlayLockStageMinNum()
	{
		if(instance.data.playLockStage <= SaveData.playLockStageStart)
		{
			return 1;
		}
		else if(instance.data.playLockStage <= SaveData.playLockStageSecond)
		{
			return SaveData.playLockStageStart;
		}
		else
		{
			return instance.data.playLockStage - SaveData.playLockStageSpan;
		}
	}

	/// <summary>
	/// Despite the name, this returns how many stages are counted, not a stage number: 34 up to
	/// stage 35, 25 up to 60, and 15 after that. Combined with the minimum above, stage 60 counts
	/// stages 35 to 59.
	/// </summary>
	public int CheckPlayLockStageMaxNum()
	{
		if(instance.data.playLockStage <= SaveData.playLockStageStart)
		{
			return SaveData.playLockStageStart - 1;
		}
		else if(instance.data.playLockStage <= SaveData.playLockStageSecond)
		{
			return SaveData.playLockStageStart - 10;
		}
		else
		{
			return SaveData.playLockStageSpan;
		}
	}

	/// <summary>
	/// Sums stageStars over the window that starts at CheckPlayLockStageMinNum and covers
	/// CheckPlayLockStageMaxNum stages, using 0-based indexes. Stages past the end of the stored
	/// list add nothing. At playLockStage 35 the window is indexes 0 to 33, which are stages 1 to
	/// 34.
	/// </summary>
	public int CalcPlayLockStageStarNum()
	{
		int starNum = 0;
		int minNum = CheckPlayLockStageMinNum() - 1;
		int maxNum = minNum + CheckPlayLockStageMaxNum();
		for (int i = minNum; i < maxNum; i++)
		{
			if(i < 0 || data.stageStars.Count <= i)
				continue;
			starNum += data.stageStars[i];
		}
		return starNum;
	}

	/// <summary>
	/// Needed stars equal stage count times rate, truncated. At stage 35, 34 × 2.6999998 gives 91;
	/// at 60, 25 × 2.6999998 gives 67; at 75, 15 × 2.4 gives 36.
	/// </summary>
	public int CalcNeedPlayLockStageStarNum()
	{
		return (int)(CheckPlayLockStageMaxNum() * GetPlayLockStageUnlockStar());
	}

	public float GetPlayLockTime()
	{
		if(instance.data.playLockStage >= SaveData.playLockStageSevere)
			return SaveData.playLockTimeSevere;
		return SaveData.playLockTime;
	}
	#endregion

	#region Dress
	/// <summary>
	/// Adds one of a 1-based item to its type's list and keeps the sign: 0 becomes 1, 2 becomes 3,
	/// and a worn -2 becomes -3. An item number past the list end changes nothing.
	/// </summary>
	public void GetDressItem(DressUp.Type type, int itemNo)
	{
		itemNo--;

		List<int> dressList = GetDressList(type);
		if(dressList == null || dressList.Count <= itemNo)
		{
			return;
		}
		
		if(dressList[itemNo] == 0)
		{
			dressList[itemNo] = (int)UseFlag.Have;
		}
		else if(dressList[itemNo] >= (int)UseFlag.Have)
		{
			dressList[itemNo] += (int)UseFlag.Have;
		}
		else if(dressList[itemNo] <= (int)UseFlag.Use)
		{
			dressList[itemNo] += (int)UseFlag.Use;
		}
		// The database row gets the absolute count plus a Have or Use flag taken from the sign,
		// and the list is then reserialized into data.
		SaveDressDatabase(type, (itemNo + 1), Math.Abs(dressList[itemNo]), dressList[itemNo] < (int)UseFlag.None ? UseFlag.Use : UseFlag.Have);
		SaveDressList(type);
	}

	/// <summary>
	/// Maps a dress type to its item category by offsetting from HeadDress, so DressUp.Type and the
	/// dress categories must keep the same order. It inserts a row when none exists for the item
	/// and otherwise updates its count and use flag.
	/// </summary>
	private void SaveDressDatabase(DressUp.Type type, int itemNo, int itemNum, UseFlag useFlag)
	{
		ORMAccess.CategoryType categoryType = (ORMAccess.CategoryType)((int)type + (int)ORMAccess.CategoryType.HeadDress);
		List<Tbl_User_Item> item = instance.oRMAccess.GetDataItemList(categoryType, itemNo);
		if(item.Count <= 0)
		{
			instance.oRMAccess.InsertDataItem(categoryType, itemNo, itemNum, 0, 0, 0, 0, (ORMAccess.UseFlagType)useFlag);
		}
		else
		{
			instance.oRMAccess.UpdateDataItem(categoryType, itemNo, (ORMAccess.UseFlagType)useFlag, itemNum);
		}
	}

	/// <summary>
	/// Returns the signed list entry for a 1-based item, or 0 when the item number is past the list
	/// end.
	/// </summary>
	public int GetDress(DressUp.Type type, int itemNo)
	{
		itemNo--;

		List<int> dressList = GetDressList(type);
		if(dressList == null || dressList.Count <= itemNo)
		{
			return (int)UseFlag.None;
		}

		return dressList[itemNo];
	}

	/// <summary>
	/// Sets a 1-based item to Have, Use or None. For Use, every worn item of the type is first
	/// turned back to its positive count and saved as Have, so at most one entry stays negative.
	/// For example, [2, -1, 0] with item 1 and Use becomes [-2, 1, 0]. None stores 0 in the list
	/// while the database row keeps the count.
	/// </summary>
	public void SetDress(DressUp.Type type, int itemNo, UseFlag useFlag)
	{
		itemNo--;

		List<int> dressList = GetDressList(type);
		if(dressList == null || dressList.Count <= itemNo)
		{
			return;
		}
		
		if(useFlag == UseFlag.Use)
		{
			for(int i = 0, iMax = dressList.Count; i < iMax; i++)
			{
				if(dressList[i] <= (int)UseFlag.Use)
				{
					int haveData = Math.Abs(dressList[i]);
					dressList[i] = haveData;
					SaveDressDatabase(type, (i + 1), haveData, UseFlag.Have);
				}
			}
		}
		int data = Math.Abs(dressList[itemNo]);
		dressList[itemNo] = data * (int)useFlag;
		SaveDressDatabase(type, (itemNo + 1), data, useFlag);
		SaveDressList(type);
	}

	/// <summary>
	/// Returns the 1-based number of the first negative entry, which is the worn item, or 0 when
	/// nothing of that type is worn.
	/// </summary>
	public int GetUseDress(DressUp.Type type)
	{
		List<int> dressList = GetDressList(type);
		if(dressList == null)
		{
			return (int)UseFlag.None;
		}

		for(int i = 0, iMax = dressList.Count; i < iMax; i++)
		{
			if(dressList[i] <= (int)UseFlag.Use)
			{
				return (i + 1);
			}
		}
		return (int)UseFlag.None;
	}

	/// <summary>
	/// Returns the live list field for the type, not a copy, so callers change state by editing it.
	/// A type that matches no case gets a new empty list.
	/// </summary>
	private List<int> GetDressList(DressUp.Type type)
	{
		List<int> dressList = new List<int>();
		switch(type)
		{
		case DressUp.Type.head:
			dressList = headDressList;
			break;
		case DressUp.Type.clothes:
			dressList = clothesDressList;
			break;
		case DressUp.Type.face:
			dressList = faceDressList;
			break;
		case DressUp.Type.tail:
			dressList = tailDressList;
			break;
		}
		return dressList;
	}

	/// <summary>
	/// Replaces the field reference for the type. The Load and Restore methods use it to install
	/// freshly parsed lists.
	/// </summary>
	private void SetDressList(DressUp.Type type, List<int> dressList)
	{
		switch(type)
		{
		case DressUp.Type.head:
			headDressList = dressList;
			break;
		case DressUp.Type.clothes:
			clothesDressList = dressList;
			break;
		case DressUp.Type.face:
			faceDressList = dressList;
			break;
		case DressUp.Type.tail:
			tailDressList = dressList;
			break;
		}
	}

	/// <summary>
	/// Serializes the list into data's string with entries joined by underscores, so [2, -1, 0]
	/// gives "2_-1_0". An empty list returns early and leaves the stored string unchanged.
	/// </summary>
	public void SaveDressList(DressUp.Type type)
	{
		List<int> dressList = GetDressList(type);
		if(dressList.Count <= 0)
		{
			return;
		}

		string strSave = string.Empty;
		for(int i = 0, iMax = dressList.Count; i < iMax; i++)
		{
			strSave += dressList[i] + "_";
		}
		// Drops the underscore left after the last entry.
		strSave = strSave.TrimEnd('_');
		
		switch(type)
		{
		case DressUp.Type.head:
			data.headDress = strSave;
			break;
		case DressUp.Type.clothes:
			data.clothesDress = strSave;
			break;
		case DressUp.Type.face:
			data.faceDress = strSave;
			break;
		case DressUp.Type.tail:
			data.tailDress = strSave;
			break;
		}
	}

	/// <summary>
	/// Rebuilds the type's list from data's string. A null or empty string gives
	/// DressUp.GetTypeMaxNum zeros. Otherwise each underscore-separated token goes through
	/// int.Parse, which throws on a malformed token, and the list is padded with zeros up to the
	/// type's maximum; a longer saved list is kept whole.
	/// </summary>
	public void LoadDressList(DressUp.Type type)
	{
		string saveData = string.Empty;
		switch(type)
		{
		case DressUp.Type.head:
			saveData = data.headDress;
			break;
		case DressUp.Type.clothes:
			saveData = data.clothesDress;
			break;
		case DressUp.Type.face:
			saveData = data.faceDress;
			break;
		case DressUp.Type.tail:
			saveData = data.tailDress;
			break;
		}
		
		List<int> saveList = new List<int>();
		if(string.IsNullOrEmpty(saveData))
		{
			for(int i = 0, iMax = DressUp.GetTypeMaxNum(type); i < iMax; i++)
			{
				saveList.Add((int)UseFlag.None);
			}
			SetDressList(type, saveList);
			return;
		}
		string[] splitData = saveData.Split('_');
		for(int i = 0, iMax = splitData.Length; i < iMax; i++)
		{
			saveList.Add(int.Parse(splitData[i]));
		}
		for(int i = saveList.Count, iMax = DressUp.GetTypeMaxNum(type); i < iMax; i++)
		{
			saveList.Add((int)UseFlag.None);
		}
		
		SetDressList(type, saveList);
	}

	/// <summary>
	/// Parses like LoadDressList but from a supplied string. It then writes every non-zero entry to
	/// the database with its count and worn state and reserializes the list into data, so list,
	/// string and item rows agree. Zero entries leave any existing rows unchanged.
	/// </summary>
	public void RestoreDressList(DressUp.Type type, string dressData)
	{
		List<int> saveList = new List<int>();
		if(string.IsNullOrEmpty(dressData))
		{
			for(int i = 0, iMax = DressUp.GetTypeMaxNum(type); i < iMax; i++)
			{
				saveList.Add((int)UseFlag.None);
			}
			SetDressList(type, saveList);
			return;
		}
		string[] splitData = dressData.Split('_');
		for(int i = 0, iMax = splitData.Length; i < iMax; i++)
		{
			saveList.Add(int.Parse(splitData[i]));
		}
		for(int i = saveList.Count, iMax = DressUp.GetTypeMaxNum(type); i < iMax; i++)
		{
			saveList.Add((int)UseFlag.None);
		}
		
		SetDressList(type, saveList);
		
		for(int i = 0, iMax = saveList.Count; i < iMax; i++)
		{
			if(saveList[i] == (int)UseFlag.None)
			{
				continue;
			}
			SaveDressDatabase(type, (i + 1), Math.Abs(saveList[i]), saveList[i] < (int)UseFlag.None ? UseFlag.Use : UseFlag.Have);
		}
		
		SaveDressList(type);
	}

	/// <summary>
	/// True when any entry of the type is owned or worn.
	/// </summary>
	public bool CheckDressHaveOnce(DressUp.Type type)
	{
		List<int> dressList = GetDressList(type);
		if(dressList.Count <= 0)
		{
			return false;
		}
		
		for(int i = 0, iMax = dressList.Count; i < iMax; i++)
		{
			if(dressList[i] != (int)UseFlag.None)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns without doing anything when all four types are empty. With a null paramsRef it
	/// starts its own request, with do-nothing callbacks, carrying the device id and the four
	/// strings under keys h, c, f and t. Otherwise it appends the same four key/value pairs to the
	/// caller's list.
	/// </summary>
	public void SaveServerDressList(ref List<string> paramsRef)
	{
		if(!CheckDressHaveOnce(DressUp.Type.head) && !CheckDressHaveOnce(DressUp.Type.clothes) && !CheckDressHaveOnce(DressUp.Type.face) && !CheckDressHaveOnce(DressUp.Type.tail))
		{
			return;
		}
		// These strings come from data, so they reflect the lists only as of the last
		// SaveDressList call.
		string strHeadSave = data.headDress.TrimEnd('_');
		string strClothesSave = data.clothesDress.TrimEnd('_');
		string strFaceSave = data.faceDress.TrimEnd('_');
		string strTailSave = data.tailDress.TrimEnd('_');
		if(paramsRef == null)
		{
			JsonOperation json = JsonManager.Create(string.Empty, (JsonOperation json1) => {}, (JsonOperation json1) => {}, null, "device_id", Global.deviceId, "h", strHeadSave, "c", strClothesSave, "f", strFaceSave, "t", strTailSave);
			json.Start();
		}
		else
		{
			paramsRef.Add("h");
			paramsRef.Add(strHeadSave);
			paramsRef.Add("c");
			paramsRef.Add(strClothesSave);
			paramsRef.Add("f");
			paramsRef.Add(strFaceSave);
			paramsRef.Add("t");
			paramsRef.Add(strTailSave);
		}
	}

	/// <summary>
	/// Counts the dress types from head up to total that have a worn item. The loop relies on those
	/// types being consecutive enum values.
	/// </summary>
	public int GetDressUseNum()
	{
		int dressUseNum = 0;
		for(int i = (int)DressUp.Type.head; i < (int)DressUp.Type.total; i++)
		{
			if(GetUseDress((DressUp.Type)i) > 0)
			{
				dressUseNum++;
			}
		}
		return dressUseNum;
	}

	public bool CheckDressUse(DressUp.Type type)
	{
		return GetUseDress(type) > 0;
	}
	#endregion
	
	/// <summary>
	/// Cat setup, run once from AwakeInstance. It stops early when catFlag is off or the master cat
	/// table is empty. LoadCouplingCat reads the tbl_user_catList that LoadUserCat has just filled;
	/// default items are then ensured for seven categories and rows still marked Sending are
	/// resent.
	/// </summary>
	private void LoadCat()
	{
    	if (mainManager.catFlag == false) return;

		mst_catList = instance.oRMAccessMst.GetMstCatAll();
		if (mst_catList == null || mst_catList.Count <= 0) return;

        // GetUserCat
        LoadUserCat();

        LoadCouplingCat();

        GetDefaultItem(ORMAccess.CategoryType.Bed);
		GetDefaultItem(ORMAccess.CategoryType.Bowl);
		GetDefaultItem(ORMAccess.CategoryType.Floor);
		GetDefaultItem(ORMAccess.CategoryType.Curtain);
		GetDefaultItem(ORMAccess.CategoryType.Food);
		GetDefaultItem(ORMAccess.CategoryType.Wall);
		GetDefaultItem(ORMAccess.CategoryType.Window);
		
		CheckSendGetCatData();

		loginStrokeNum = 0;
		loginEatNum = 0;
	}

	/// <summary>
	/// Matches on image_id rather than row id and returns null when no cat has that image.
	/// </summary>
	public Mst_Cat SearchCat(int catNo)
    {
        for (int i = 0; i < instance.mst_catList.Count; i++)
        {
			if (catNo == instance.mst_catList[i].image_id)
			{
				return instance.mst_catList[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Makes sure item 1 exists in the category. A missing row is inserted as Use only when no
	/// other row of the category is in use, and as Have otherwise, so the default is worn only when
	/// nothing else is.
	/// </summary>
	private void GetDefaultItem(ORMAccess.CategoryType categoryType)
	{
		Tbl_User_Item tbl_User_Item = instance.oRMAccess.GetDataItemOne(categoryType, 1, 0);
		if(tbl_User_Item == null)
		{
			List<Tbl_User_Item> tbl_User_Item_List = instance.oRMAccess.GetDataItemList(categoryType);
			bool flag = false;
			for(int i = 0, iMax = tbl_User_Item_List.Count; i < iMax; i++)
			{
				if(tbl_User_Item_List[i] == null)
				{
					continue;
				}
				
				if(tbl_User_Item_List[i].use_flag == (int)ORMAccess.UseFlagType.Use)
				{
					flag = true;
					break;
				}
			}
			instance.oRMAccess.InsertDataItem(categoryType, 1, 0, 0, 0, 0, 0, flag ? ORMAccess.UseFlagType.Have : ORMAccess.UseFlagType.Use);
		}
	}

    /// <summary>
    /// Reloads the cat rows and recomputes CatManager's totals from zero. StrokeNum adds positive
    /// state01 values, EatNum adds positive state02 values, and LoveMaxNum counts rows that
    /// CatManager.CheckLoveMax accepts. Resetting first keeps repeated calls from double counting.
    /// </summary>
    public void LoadUserCat()
    {
		tbl_user_catList = instance.oRMAccess.GetDataItemList(ORMAccess.CategoryType.Cat);
		CatManager.StrokeNum = 0;
		CatManager.EatNum = 0;
		CatManager.LoveMaxNum = 0;
		for (int i = 0, iMax = tbl_user_catList.Count; i < iMax; i++)
		{
			if(tbl_user_catList[i] == null)
			{
				continue;
			}
			if(tbl_user_catList[i].state01 > 0)
				CatManager.StrokeNum += tbl_user_catList[i].state01;
			if(tbl_user_catList[i].state02 > 0)
				CatManager.EatNum += tbl_user_catList[i].state02;
			if(CatManager.CheckLoveMax(tbl_user_catList[i].state01, tbl_user_catList[i].state02))
				CatManager.LoveMaxNum++;
		}
    }

    /// <summary>
    /// Rebuilds couplingCatList from the cached cat rows, so LoadUserCat must run first. A Coupling
    /// row becomes a timer with state03 as identity number and state05 as seconds left, and a
    /// CouplingEnd row sets couplingFinish.
    /// </summary>
    public void LoadCouplingCat()
    {
        couplingCatList.Clear();
        couplingFinish = false;
        for (int i = 0, iMax = tbl_user_catList.Count; i < iMax; i++)
        {
            if(tbl_user_catList[i] == null)
            {
                continue;
            }
            if (tbl_user_catList[i].use_flag == (int)ORMAccess.UseFlagType.Coupling)
            {
                couplingCatList.Add(new CouplingCat(tbl_user_catList[i].item_id, tbl_user_catList[i].state03, tbl_user_catList[i].state05));
            }
            else if (tbl_user_catList[i].use_flag == (int)ORMAccess.UseFlagType.CouplingEnd)
            {
                couplingFinish = true;
            }
        }
    }

    /// <summary>
    /// Applies elapsed time to every running coupling. With zeroFlag true all of them finish at
    /// once and minusTime is ignored; otherwise minusTime seconds are subtracted. A timer at or
    /// below 0 is written as CouplingEnd with 0 rest and removed, and couplingFinish is set when
    /// the list empties.
    /// </summary>
    public void InitCouplingCat(float minusTime = 0f, bool zeroFlag = true)
    {
        // Walks backwards so RemoveAt does not skip the entry after a removed one.
        for (int i = couplingCatList.Count - 1; i >= 0; i--)
        {
            if(couplingCatList[i] == null)
            {
                continue;
            }
            if (zeroFlag)
            {
                couplingCatList[i].restTime = 0f;
            }
            else
            {
                couplingCatList[i].restTime -= minusTime;
            }
            if (couplingCatList[i].restTime <= 0f)
            {
                oRMAccess.UpdateRestTime(ORMAccess.CategoryType.Cat, couplingCatList[i].catNo, couplingCatList[i].identityNo, 0, ORMAccess.UseFlagType.CouplingEnd);
                couplingCatList.RemoveAt(i);
                if (couplingCatList.Count <= 0)
                {
                    couplingFinish = true;
                }
            }
        }
    }

    /// <summary>
    /// Per-frame version of InitCouplingCat using Time.deltaTime, with the same handling of
    /// finished timers.
    /// </summary>
    private void UpdateCouplingCat()
    {
        for (int i = couplingCatList.Count - 1; i >= 0; i--)
        {
            if(couplingCatList[i] == null)
            {
                continue;
            }
            couplingCatList[i].restTime -= Time.deltaTime;
            if (couplingCatList[i].restTime <= 0f)
            {
                oRMAccess.UpdateRestTime(ORMAccess.CategoryType.Cat, couplingCatList[i].catNo, couplingCatList[i].identityNo, 0, ORMAccess.UseFlagType.CouplingEnd);
                couplingCatList.RemoveAt(i);
                if (couplingCatList.Count <= 0)
                {
                    couplingFinish = true;
                }
            }
        }
    }

    /// <summary>
    /// Writes each remaining timer as whole seconds. A timer with less than a second left truncates
    /// to 0 and is recorded as CouplingEnd, but it stays in the list until Update removes it.
    /// </summary>
    public void SaveCouplingCat()
    {
        for (int i = 0, iMax = couplingCatList.Count; i < iMax; i++)
        {
			if(couplingCatList[i] == null)
			{
				continue;
			}
			int restTime = (int)couplingCatList[i].restTime;
			if (restTime > 0)
			{
				oRMAccess.UpdateRestTime(ORMAccess.CategoryType.Cat, couplingCatList[i].catNo, couplingCatList[i].identityNo, restTime, ORMAccess.UseFlagType.Coupling);
			}
			else
			{
                oRMAccess.UpdateRestTime(ORMAccess.CategoryType.Cat, couplingCatList[i].catNo, couplingCatList[i].identityNo, 0, ORMAccess.UseFlagType.CouplingEnd);
            }
        }
    }

    /// <summary>
    /// Compares only the first two timers and returns the larger one. [100, 250] gives 250, [300]
    /// gives 300, and an empty or null list gives 0.
    /// </summary>
    public float CalcCouplingRestTime()
    {
        if (instance.couplingCatList == null || instance.couplingCatList.Count <= 0)
        {
            return 0f;
        }
        else if (instance.couplingCatList.Count <= 1 || instance.couplingCatList[0].restTime >= instance.couplingCatList[1].restTime)
        {
            return instance.couplingCatList[0].restTime;
        }
        return instance.couplingCatList[1].restTime;
    }

    /// <summary>
    /// Rebuilds sale timers from Sale rows, using state03 as identity number and state01 as seconds
    /// left. It skips rows with no time left and rows whose state03 is 0 with a positive use flag.
    /// </summary>
    public void LoadSaleRestTime()
    {
        saleRestTimeList.Clear();
        List<Tbl_User_Item> saleRestTimeDataList = instance.oRMAccess.GetDataItemList(ORMAccess.CategoryType.Sale);
        for (int i = 0, iMax = saleRestTimeDataList.Count; i < iMax; i++)
        {
            if (saleRestTimeDataList[i] == null || saleRestTimeDataList[i].state01 <= 0 || (saleRestTimeDataList[i].state03 == 0 && saleRestTimeDataList[i].use_flag > 0))
            {
                continue;
            }
            saleRestTimeList.Add(new SaleRestTime(saleRestTimeDataList[i].item_id, saleRestTimeDataList[i].state03, saleRestTimeDataList[i].state01));
        }
    }

    /// <summary>
    /// Subtracts elapsed seconds from every sale timer. CheckTime saves the ones that ran out and
    /// reports them, and those are removed.
    /// </summary>
    public void InitSaleRestTime(float minusTime)
    {
        for (int i = saleRestTimeList.Count - 1; i >= 0; i--)
        {
            if (saleRestTimeList[i] == null)
            {
                continue;
            }
            saleRestTimeList[i].restTime -= minusTime;
            if (saleRestTimeList[i].CheckTime())
            {
                saleRestTimeList.RemoveAt(i);
            }
        }
    }
    
    /// <summary>
    /// Adds a timer only when no timer with this id is tracked, and returns whether it was added.
    /// </summary>
    public bool CheckAndAddSaleRestTime(int id, int identityNo, float restTime)
    {
        if(saleRestTimeList == null)
		{
            return false;
        }
		
        for (int i = 0, iMax = saleRestTimeList.Count; i < iMax; i++)
        {
            if(saleRestTimeList[i] == null)
            {
                continue;
            }
            if (saleRestTimeList[i].id == id)
            {
                return false;
            }
        }
        saleRestTimeList.Add(new SaleRestTime(id, identityNo, restTime));
        return true;
    }

    /// <summary>
    /// Returns the tracked timer for a sale id, or null.
    /// </summary>
    public SaleRestTime GetSaleRestTime(int id)
    {
        if (saleRestTimeList == null)
        {
            return null;
        }
        for (int i = 0, iMax = saleRestTimeList.Count; i < iMax; i++)
        {
            if (saleRestTimeList[i] == null)
            {
                continue;
            }
            if (saleRestTimeList[i].id == id)
            {
                return saleRestTimeList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Skips entries already at -1 so an expired timer is not saved a second time.
    /// </summary>
    private void UpdateSaleRestTime()
    {
        for (int i = saleRestTimeList.Count - 1; i >= 0; i--)
        {
            if (saleRestTimeList[i] == null || saleRestTimeList[i].restTime < 0f)
            {
                continue;
            }
            saleRestTimeList[i].restTime -= Time.deltaTime;
            if (saleRestTimeList[i].CheckTime())
            {
                saleRestTimeList.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Saves the first timer with this id, passing buy through to SaveSaleRestTime, then stops
    /// tracking it whatever the save returns.
    /// </summary>
    public void RemoveSaleRestTime(int id, bool buy = false)
    {
        for (int i = saleRestTimeList.Count - 1; i >= 0; i--)
        {
            if (saleRestTimeList[i] == null)
            {
                continue;
            }
            if (saleRestTimeList[i].id == id)
            {
                saleRestTimeList[i].SaveSaleRestTime(buy);
                saleRestTimeList.RemoveAt(i);
                break;
            }
        }
    }

    /// <summary>
    /// Persists every timer. Only those that SaveSaleRestTime reports as expired are dropped, since
    /// buy is false here.
    /// </summary>
    public void SaveSaleRestTimeAll()
    {
        for (int i = saleRestTimeList.Count - 1; i >= 0; i--)
        {
            if (saleRestTimeList[i] == null)
            {
                continue;
            }
            if (saleRestTimeList[i].SaveSaleRestTime())
            {
                saleRestTimeList.RemoveAt(i);
            }
        }
    }

	/// <summary>
	/// Counts cat rows whose state04 is non-zero and below 100, negatives included, skipping
	/// BirthdayCatReject rows.
	/// </summary>
	public int GetBabyCatNum()
	{
		int babyCatNum = 0;
		for(int i = 0, iMax = tbl_user_catList.Count; i < iMax; i++)
		{
			if(tbl_user_catList[i] == null || tbl_user_catList[i].use_flag == (int)ORMAccess.UseFlagType.BirthdayCatReject)
			{
				continue;
			}
			if (tbl_user_catList[i].state04 != 0 && tbl_user_catList[i].state04 < 100)
				babyCatNum += 1;
		}
		return babyCatNum;
	}

	/// <summary>
	/// Sets data.level from total stars by walking level rows in the order GetMstLevelAll returns
	/// them. It keeps the id of each row whose star threshold is met and stops at the first that is
	/// not, so the rows must be sorted by star. For example, thresholds 0, 10 and 25 for ids 1, 2
	/// and 3 with 12 stars give level 2; fewer stars than the first threshold leave level 1.
	/// </summary>
	public void SetLevelFromStar(bool save)
	{
		int stageStarsNumAll = WorldManager.getStageStarsNumAll();
		int level = 1;
		
		List<Mst_Level> obj = oRMAccessMst.GetMstLevelAll();
		for(int i = 0, iMax = obj.Count; i < iMax; i++)
		{
			if(obj[i] == null)
			{
				continue;
			}
			if(obj[i].star <= stageStarsNumAll)
			{
				level = obj[i].id;
			}
			else
			{
				break;
			}
		}
		instance.data.level = level;
		LoadLevel();
		if(save)
		{
			instance.Save();
		}
	}

	/// <summary>
	/// Fetches the current and next level rows. When no next row exists, nextLevel repeats
	/// currentLevel and levelMax turns true.
	/// </summary>
	public void LoadLevel()
	{
		int level = instance.data.level;
		currentLevel = instance.oRMAccessMst.GetMstLevel(level);
		nextLevel = instance.oRMAccessMst.GetMstLevel(level + 1);
		if(nextLevel == null)
		{
			nextLevel = currentLevel;
			levelMax = true;
		}
		else
		{
			levelMax = false;
		}
	}

	/// <summary>
	/// Concatenates star counts with no separator, so [3, 2, 0] gives "320".
	/// </summary>
	public string JoinNormalStageStars()
	{
		string save = string.Empty;
		
		for(int i = 0, iMax = data.stageStars.Count; i < iMax; i++)
		{
			save += data.stageStars[i];
		}
		return save;
	}

	/// <summary>
	/// Same concatenation for the eventStage1 list.
	/// </summary>
	public string JoinEventStageStars()
	{
		string save = string.Empty;
		
		for(int i = 0, iMax = stageStarsData.eventStage1.Count; i < iMax; i++)
		{
			save += stageStarsData.eventStage1[i];
		}
		return save;
	}

	/// <summary>
	/// Same concatenation for the difficult list.
	/// </summary>
	public string JoinDifficultStageStars()
	{
		string save = string.Empty;
		
		for(int i = 0, iMax = stageStarsData.difficult.Count; i < iMax; i++)
		{
			save += stageStarsData.difficult[i];
		}
		return save;
	}

	/// <summary>
	/// Underscore-joined snapshot of 67 values whose positions are the indexes SetUserItems
	/// accepts, so the two methods must change together. playTime and StarterTimer are truncated to
	/// int. The mute and notification flags are inverted (true is 0), the baby and push flags are
	/// not, and badgeNum is left out.
	/// </summary>
	public string JoinUserItems()
	{
		string save = string.Empty;
		
		save += data.continuePoint;
		save += "_" + data.hammerPoint;
		save += "_" + data.rainbowPoint;
		save += "_" + data.addChance;
        save += "_" + data.diamondPoint;
        save += "_" + data.slowPoint;
        save += "_" + data.bombPoint;
        save += "_" + data.crossPoint;
        save += "_" + data.playLockStage;
        save += "_" + data.catCapacityCurrent;
		save += "_" + data.incentiveParam;
		save += "_" + data.facebookFirstLogin;
		save += "_" + data.chancePoint;
		save += "_" + data.strokeAchieveId;
		save += "_" + data.eatAchieveId;
		save += "_" + (int)data.playTime;
		save += "_" + data.totalLoginDay;
		save += "_" + data.continueLoginTotal;
		save += "_" + data.totalLoginDayCat;
		save += "_" + data.continueLoginTotalCat;
		save += "_" + data.loginDayAchieveId;
		save += "_" + data.catNumAchieveId;
		save += "_" + data.stageNumAchieveId;
		save += "_" + data.stageClearAchieveId;
		save += "_" + data.stageGameOverAchieveId;
		save += "_" + data.itemUseAchieveId;
		save += "_" + data.levelAchieveId;
		save += "_" + data.playTimeAchieveId;
		save += "_" + data.stageClearTotal;
		save += "_" + data.stageGameOverTotal;
		save += "_" + data.itemUseTotal;
		save += "_" + data.babyCatCapacityCurrent;
		save += "_" + data.tapJoyPoints;
		save += "_" + data.eventId;
		save += "_" + data.itemPack;
		save += "_" + data.eventContinueTicket;
		save += "_" + data.eventScore;
		save += "_" + data.weeklyEventScore;
		save += "_" + data.weeklyEventId;
		save += "_" + data.badgeAchieveId;
		save += "_" + data.newUser;
		save += "_" + data.loveAchieveId;
		save += "_" + data.strokeNum;
		save += "_" + (data.muteFlag ? 0 : 1);
		save += "_" + (data.muteSEFlag ? 0 : 1);
		save += "_" + (data.notificationFlag ? 0 : 1);
		save += "_" + (data.babyNotificationFlag ? 1 : 0);
		save += "_" + (data.pushNotificationFlag ? 1 : 0);
		save += "_" + data.friendStrokeGetNum;
		save += "_" + data.adUser;
		save += "_" + data.unityAdsDaily;
		save += "_" + data.movePlus;
		save += "_" + data.facebookInviteNum;
		save += "_" + data.coinNum;
		save += "_" + data.shuffleNum;
		save += "_" + data.exchangeNum;
		save += "_" + data.unityAdsHeartNum;
		save += "_" + data.battleEventScore;
		save += "_" + data.battleEventId;
		save += "_" + data.unlockStroke;
		save += "_" + data.catCapacityAchieveId;
		save += "_" + data.eventCoinNum;
		save += "_" + data.isPurchase;
		save += "_" + data.gachaFree;
		save += "_" + data.dressCapacity;
		save += "_" + data.dressGachaTicket;
		save += "_" + (int)data.StarterTimer;
		return save;
	}

	/// <summary>
	/// Applies one value from the JoinUserItems layout by position and ignores unknown indexes.
	/// Setting either mute flag also stops the playing sound through MainManager when it is
	/// present.
	/// </summary>
	public void SetUserItems(int index, int itemNum)
	{
		switch(index)
		{
		case 0:
			instance.data.continuePoint = itemNum;
			break;
		case 1:
			instance.data.hammerPoint = itemNum;
			break;
		case 2:
			instance.data.rainbowPoint = itemNum;
			break;
		case 3:
			instance.data.addChance = itemNum;
			break;
		case 4:
			instance.data.diamondPoint = itemNum;
			break;
		case 5:
			instance.data.slowPoint = itemNum;
			break;
		case 6:
			instance.data.bombPoint = itemNum;
			break;
		case 7:
			instance.data.crossPoint = itemNum;
			break;
		case 8:
			instance.data.playLockStage = itemNum;
			break;
		case 9:
			instance.data.catCapacityCurrent = itemNum;
			break;
		case 10:
			instance.data.incentiveParam = itemNum;
			break;
		case 11:
			instance.data.facebookFirstLogin = itemNum;
			break;
		case 12:
			instance.data.chancePoint = itemNum;
			break;
		case 13:
			instance.data.strokeAchieveId = itemNum;
			break;
		case 14:
			instance.data.eatAchieveId = itemNum;
			break;
		case 15:
			instance.data.playTime = itemNum;
			break;
		case 16:
			instance.data.totalLoginDay = itemNum;
			break;
		case 17:
			instance.data.continueLoginTotal = itemNum;
			break;
		case 18:
			instance.data.totalLoginDayCat = itemNum;
			break;
		case 19:
			instance.data.continueLoginTotalCat = itemNum;
			break;
		case 20:
			instance.data.loginDayAchieveId = itemNum;
			break;
		case 21:
			instance.data.catNumAchieveId = itemNum;
			break;
		case 22:
			instance.data.stageNumAchieveId = itemNum;
			break;
		case 23:
			instance.data.stageClearAchieveId = itemNum;
			break;
		case 24:
			instance.data.stageGameOverAchieveId = itemNum;
			break;
		case 25:
			instance.data.itemUseAchieveId = itemNum;
			break;
		case 26:
			instance.data.levelAchieveId = itemNum;
			break;
		case 27:
			instance.data.playTimeAchieveId = itemNum;
			break;
		case 28:
			instance.data.stageClearTotal = itemNum;
			break;
		case 29:
			instance.data.stageGameOverTotal = itemNum;
			break;
		case 30:
			instance.data.itemUseTotal = itemNum;
			break;
		case 31:
			instance.data.babyCatCapacityCurrent = itemNum;
			break;
		case 32:
			instance.data.tapJoyPoints = itemNum;
			break;
		case 33:
			instance.data.eventId = itemNum;
			break;
		case 34:
			instance.data.itemPack = itemNum;
			break;
		case 35:
			instance.data.eventContinueTicket = itemNum;
			break;
		case 36:
			instance.data.eventScore = itemNum;
			break;
		case 37:
			instance.data.weeklyEventScore = itemNum;
			break;
		case 38:
			instance.data.weeklyEventId = itemNum;
			break;
		case 39:
			instance.data.badgeAchieveId = itemNum;
			break;
		case 40:
			instance.data.newUser = itemNum;
			break;
		case 41:
			instance.data.loveAchieveId = itemNum;
			break;
		case 42:
			instance.data.strokeNum = itemNum;
			break;
		case 43:
			// 0 means muted, matching the inverted storage.
			instance.data.muteFlag = (itemNum == 0);
			if(instance.data.muteFlag && MainManager.instance != null && MainManager.instance.bgm != null)
			{
				MainManager.instance.bgm.Stop();
			}
			break;
		case 44:
			instance.data.muteSEFlag = (itemNum == 0);
			if(instance.data.muteSEFlag && MainManager.instance != null)
			{
				MainManager.instance.StopSoundAll();
			}
			break;
		case 45:
			instance.data.notificationFlag = (itemNum == 0);
			break;
		case 46:
			instance.data.babyNotificationFlag = (itemNum != 0);
			break;
		case 47:
			instance.data.pushNotificationFlag = (itemNum != 0);
			break;
		case 48:
			instance.data.friendStrokeGetNum = itemNum;
			break;
		case 49:
			instance.data.adUser = itemNum;
			break;
		case 50:
			instance.data.unityAdsDaily = itemNum;
			break;
		case 51:
			instance.data.movePlus = itemNum;
			break;
		case 52:
			instance.data.facebookInviteNum = itemNum;
			break;
		case 53:
			instance.data.coinNum = itemNum;
			break;
		case 54:
			instance.data.shuffleNum = itemNum;
			break;
		case 55:
			instance.data.exchangeNum = itemNum;
			break;
		case 56:
			instance.data.unityAdsHeartNum = itemNum;
			break;
		case 57:
			instance.data.battleEventScore = itemNum;
			break;
		case 58:
			instance.data.battleEventId = itemNum;
			break;
		case 59:
			instance.data.unlockStroke = itemNum;
			break;
		case 60:
			instance.data.catCapacityAchieveId = itemNum;
			break;
		case 61:
			instance.data.eventCoinNum = itemNum;
			break;
		case 62:
			instance.data.isPurchase = itemNum;
			break;
		case 63:
			instance.data.gachaFree = itemNum;
			break;
		case 64:
			instance.data.dressCapacity = itemNum;
			break;
		case 65:
			instance.data.dressGachaTicket = itemNum;
			break;
		case 66:
			instance.data.StarterTimer = itemNum;
			break;
		}
	}

	/// <summary>
	/// Callback waiting for the reply to the current request. A non-null value means a request is
	/// still pending.
	/// </summary>
	private Action<int> successAction;
	/// <summary>
	/// Refuses a second request while a callback is pending and returns false. Otherwise it stores
	/// the callback and sends the request.
	/// </summary>
	public bool SendGetCatData(int catNo, int identityNo, int scale, ORMAccess.CategoryType category, Action<int> successAction)
    {
		if(this.successAction != null)
            return false;
        this.successAction = successAction;
        SendGetCatData(catNo, identityNo, scale, category);
        return true;
    }

	/// <summary>
	/// Posts a get-new-cat action with the category, cat number, identity number and scale.
	/// SendGetCatDataSuccess or SendGetCatDataFairule handles the reply.
	/// </summary>
	public void SendGetCatData(int catNo, int identityNo, int scale, ORMAccess.CategoryType category)
	{
		JsonOperation json = JsonManager.Create(URL.InsertUserAction2, SendGetCatDataSuccess, SendGetCatDataFairule, null, "device_id", Global.deviceId, "action_state01", ((int)category).ToString(), "action_state02", catNo.ToString(), "action_state03", identityNo.ToString(), "user_state01", scale.ToString(), "action_category", ((int)Common.ItemType.getNewCat).ToString(), "app_ver", "3");
		json.Start();
	}

	/// <summary>
	/// Reads the category, cat number and identity number back from the reply, marks that item row
	/// Get, then reports the cat number to the waiting callback.
	/// </summary>
	public void SendGetCatDataSuccess(JsonOperation jo)
	{
		CatGetData newCatData = jo.GetJson<CatGetData>();
		
		ORMAccess.CategoryType categoryType = (ORMAccess.CategoryType)newCatData.action_state01;
		int catNo = newCatData.action_state02;
		int addNum = newCatData.action_state03;
		
		UpdateItemUseFlag(categoryType, catNo, addNum, ORMAccess.UseFlagType.Get);
		FinallyCat(catNo);
	}
	
	public void UpdateItemUseFlag(ORMAccess.CategoryType catgoryType, int catNo, int identityNo, ORMAccess.UseFlagType useFlagType)
	{
		UpdateItemUseFlag(catgoryType, catNo, identityNo, useFlagType, ORMAccess.State05Type.NotUse);
	}
	
	/// <summary>
	/// Cat rows are updated without a state05 value, while other categories pass one. A cat change
	/// then refreshes tbl_user_catList and CatManager's totals.
	/// </summary>
	public void UpdateItemUseFlag(ORMAccess.CategoryType catgoryType, int catNo, int identityNo, ORMAccess.UseFlagType useFlagType, ORMAccess.State05Type state05)
	{
		if(catgoryType == ORMAccess.CategoryType.Cat)
		{
			instance.oRMAccess.UpdateDataItem(catgoryType, catNo, identityNo, useFlagType);
		}
		else
		{
			instance.oRMAccess.UpdateDataItem(catgoryType, catNo, identityNo, useFlagType, state05);
		}
		if(catgoryType == ORMAccess.CategoryType.Cat)
		{
			LoadUserCat();
		}
	}
	
	/// <summary>
	/// On a failed request the callback receives -1.
	/// </summary>
	public void SendGetCatDataFairule(JsonOperation jo)
	{
		FinallyCat(-1);
	}

	/// <summary>
	/// Calls the callback only while the active scene is named Cage. It clears the callback in
	/// every case so a new request can start.
	/// </summary>
	private void FinallyCat(int catNo)
	{
		if(SceneManager.GetActiveScene().name == "Cage" && successAction != null)
		{
			successAction(catNo);
		}
		successAction = null;
	}
	
	/// <summary>
	/// Resends rows still marked Sending for every category whose enum value lies from Bed up to
	/// but not including Sale.
	/// </summary>
	private void CheckSendGetCatData()
	{
		for (int i = (int)ORMAccess.CategoryType.Bed, iMax = (int)ORMAccess.CategoryType.Sale; i < iMax; i++)
		{
			CheckSendGetItemData((ORMAccess.CategoryType)i);
		}
	}

    /// <summary>
    /// Uses item_id as cat number, state03 as identity number and state04 as scale for each pending
    /// row.
    /// </summary>
    private void CheckSendGetItemData(ORMAccess.CategoryType categoryType)
    {
        List<Tbl_User_Item> itemList = instance.oRMAccess.GetDataItemList(categoryType);
        for (int i = 0, iMax = itemList.Count; i < iMax; i++)
        {
            if (itemList[i].use_flag == (int)ORMAccess.UseFlagType.Sending)
            {
                SendGetCatData(itemList[i].item_id, itemList[i].state03, itemList[i].state04, categoryType);
            }
        }
    }

	#region PlayLockStage
	/// <summary>
	/// Moves to the next play-lock stage (35 to 60, then plus 15), clears the lock state and counts
	/// Stroke unlocks. The server receives the stage from before the change and, for Stroke, the
	/// new unlockStroke count; then everything is saved.
	/// </summary>
	public void AddPlayLockStage(PlayUnlockType playUnlockType)
    {
		// Keeps the old stage for the server report.
		int playLockStage = data.playLockStage;
		if(data.playLockStage == playLockStageStart)
		{
			data.playLockStage = playLockStageSecond;
		}
		else
		{
        	data.playLockStage += playLockStageSpan;
		}
		// Clears the lock, resets its timer to -1 and raises playUnlockFlag for other code to
		// read.
		instance.playLockFlag = false;
		instance.data.playLockTimer = InitLockTime;
		instance.playUnlockFlag = true;
		if(playUnlockType == SaveData.PlayUnlockType.Stroke)
		{
			instance.data.unlockStroke++;
		}
		JsonOperation json = JsonManager.Create(URL.InsertUserAction, "device_id", Global.deviceId, "action_category", ((int)Common.ItemType.playerLockTime).ToString(), "action_state01", playLockStage + string.Empty, "action_state02", ((int)playUnlockType).ToString(), "action_state03", playUnlockType == SaveData.PlayUnlockType.Stroke ? instance.data.unlockStroke.ToString() : "0", "app_ver", "3");
		json.Start();
		instance.Save();
    }
	#endregion

	#region Comn
	private void InitData()
	{
		Load();
	}
	
	/// <summary>
	/// Builds a fresh Data, overlays every int and string row whose Id matches an enum member, and
	/// installs it as instance.data. Unmatched Ids are ignored, missing rows keep Data's defaults,
	/// and nothing happens when the database is unavailable.
	/// </summary>
	private void Load()
	{
		if(oRMAccess == null || oRMAccess.dbManager == null)
		{
			return;
		}
		
		Data loadData = new Data();
		
		List<Tbl_Data_Int> loadIntData = oRMAccess.GetDataInt();
		tbl_data_int_index itemId = tbl_data_int_index.total;
		for(int i = 0, iMax = loadIntData.Count; i < iMax; i++)
		{
			itemId = (tbl_data_int_index)loadIntData[i].Id;
			switch(itemId)
			{
			case tbl_data_int_index.user_id:
				loadData.user_id = loadIntData[i].Data;
				break;
			case tbl_data_int_index.loginTotal:
				loadData.loginTotal = loadIntData[i].Data;
				break;
			case tbl_data_int_index.chancePoint:
				loadData.chancePoint = loadIntData[i].Data;
				break;
			case tbl_data_int_index.continuePoint:
				loadData.continuePoint = loadIntData[i].Data;
				break;
			case tbl_data_int_index.endressScore:
				loadData.endressScore = loadIntData[i].Data;
				break;
			case tbl_data_int_index.hammerPoint:
				loadData.hammerPoint = loadIntData[i].Data;
				break;
			case tbl_data_int_index.rainbowPoint:
				loadData.rainbowPoint = loadIntData[i].Data;
				break;
			case tbl_data_int_index.continueLoginTotal:
				loadData.continueLoginTotal = loadIntData[i].Data;
				break;
			case tbl_data_int_index.totalLoginDay:
				loadData.totalLoginDay = loadIntData[i].Data;
				break;
			case tbl_data_int_index.muteFlag:
				// A stored 0 means the flag is on, as written by Save.
				loadData.muteFlag = (loadIntData[i].Data == 0);
				break;
			case tbl_data_int_index.notificationFlag:
				loadData.notificationFlag = (loadIntData[i].Data == 0);
				break;
            case tbl_data_int_index.addchance:
                loadData.addChance = loadIntData[i].Data;
                break;
            case tbl_data_int_index.diamondPoint:
                loadData.diamondPoint = loadIntData[i].Data;
                break;
            case tbl_data_int_index.slowPoint:
                loadData.slowPoint = loadIntData[i].Data;
                break;
            case tbl_data_int_index.bombPoint:
                loadData.bombPoint = loadIntData[i].Data;
                break;
            case tbl_data_int_index.crossPoint:
                loadData.crossPoint = loadIntData[i].Data;
                break;
            case tbl_data_int_index.catCapacityCurrent:
				loadData.catCapacityCurrent = loadIntData[i].Data;
				break;
			case tbl_data_int_index.level:
				loadData.level = loadIntData[i].Data;
				break;
			case tbl_data_int_index.playLockStage:
				loadData.playLockStage = loadIntData[i].Data;
				break;
			case tbl_data_int_index.playLockTimer:
				// Stored as a whole number, so fractions of a second are lost across a save.
				loadData.playLockTimer = loadIntData[i].Data;
				break;
			case tbl_data_int_index.incentiveParam:
				loadData.incentiveParam = loadIntData[i].Data;
				break;
			case tbl_data_int_index.facebookFirstLogin:
				loadData.facebookFirstLogin = loadIntData[i].Data;
				break;
			case tbl_data_int_index.continueLoginTotalCat:
				loadData.continueLoginTotalCat = loadIntData[i].Data;
				break;
			case tbl_data_int_index.totalLoginDayCat:
				loadData.totalLoginDayCat = loadIntData[i].Data;
				break;
			case tbl_data_int_index.strokeAchieveId:
				loadData.strokeAchieveId = loadIntData[i].Data;
				break;
			case tbl_data_int_index.eatAchieveId:
				loadData.eatAchieveId = loadIntData[i].Data;
				break;
			case tbl_data_int_index.loginDayAchieveId:
				loadData.loginDayAchieveId = loadIntData[i].Data;
				break;
			case tbl_data_int_index.catNumAchieveId:
				loadData.catNumAchieveId = loadIntData[i].Data;
				break;
			case tbl_data_int_index.stageNumAchieveId:
				loadData.stageNumAchieveId = loadIntData[i].Data;
				break;
			case tbl_data_int_index.stageClearAchieveId:
				loadData.stageClearAchieveId = loadIntData[i].Data;
				break;
			case tbl_data_int_index.stageGameOverAchieveId:
				loadData.stageGameOverAchieveId = loadIntData[i].Data;
				break;
			case tbl_data_int_index.itemUseAchieveId:
				loadData.itemUseAchieveId = loadIntData[i].Data;
				break;
			case tbl_data_int_index.levelAchieveId:
				loadData.levelAchieveId = loadIntData[i].Data;
				break;
			case tbl_data_int_index.playTimeAchieveId:
				loadData.playTimeAchieveId = loadIntData[i].Data;
				break;
			case tbl_data_int_index.stageClearTotal:
				loadData.stageClearTotal = loadIntData[i].Data;
				break;
			case tbl_data_int_index.stageGameOverTotal:
				loadData.stageGameOverTotal = loadIntData[i].Data;
				break;
			case tbl_data_int_index.itemUseTotal:
				loadData.itemUseTotal = loadIntData[i].Data;
				break;
			case tbl_data_int_index.babyCatCapacityCurrent:
				loadData.babyCatCapacityCurrent = loadIntData[i].Data;
				break;
			case tbl_data_int_index.tapJoyPoints:
				loadData.tapJoyPoints = loadIntData[i].Data;
				break;
			case tbl_data_int_index.eventId:
				loadData.eventId = loadIntData[i].Data;
				break;
			case tbl_data_int_index.itemPack:
				loadData.itemPack = loadIntData[i].Data;
				break;
			case tbl_data_int_index.eventContinueTicket:
				loadData.eventContinueTicket = loadIntData[i].Data;
				break;
			case tbl_data_int_index.eventScore:
				loadData.eventScore = loadIntData[i].Data;
				break;
			case tbl_data_int_index.muteSEFlag:
				loadData.muteSEFlag = (loadIntData[i].Data == 0);
				break;
			case tbl_data_int_index.weeklyEventScore:
				loadData.weeklyEventScore = loadIntData[i].Data;
				break;
			case tbl_data_int_index.weeklyEventId:
				loadData.weeklyEventId = loadIntData[i].Data;
				break;
			case tbl_data_int_index.badgeNum:
				loadData.badgeNum = loadIntData[i].Data;
				break;
			case tbl_data_int_index.badgeAchieveId:
				loadData.badgeAchieveId = loadIntData[i].Data;
				break;
			case tbl_data_int_index.newUser:
				loadData.newUser = loadIntData[i].Data;
				break;
			case tbl_data_int_index.loveAchieveId:
				loadData.loveAchieveId = loadIntData[i].Data;
				break;
			case tbl_data_int_index.strokeNum:
				loadData.strokeNum = loadIntData[i].Data;
				break;
			case tbl_data_int_index.babyNotificationFlag:
				loadData.babyNotificationFlag = (loadIntData[i].Data != 0);
				break;
			case tbl_data_int_index.pushNotificationFlag:
				loadData.pushNotificationFlag = (loadIntData[i].Data != 0);
				break;
			case tbl_data_int_index.friendStrokeGetNum:
				loadData.friendStrokeGetNum = loadIntData[i].Data;
				break;
			case tbl_data_int_index.adUser:
				loadData.adUser = loadIntData[i].Data;
				break;
			case tbl_data_int_index.unityAdsDaily:
				loadData.unityAdsDaily = loadIntData[i].Data;
				break;
			case tbl_data_int_index.movePlus:
				loadData.movePlus = loadIntData[i].Data;
				break;
			case tbl_data_int_index.facebookInviteNum:
				loadData.facebookInviteNum = loadIntData[i].Data;
				break;
			case tbl_data_int_index.coinNum:
				loadData.coinNum = loadIntData[i].Data;
				break;
			case tbl_data_int_index.shuffleNum:
				loadData.shuffleNum = loadIntData[i].Data;
				break;
			case tbl_data_int_index.exchangeNum:
				loadData.exchangeNum = loadIntData[i].Data;
				break;
			case tbl_data_int_index.unityAdsHeartNum:
				loadData.unityAdsHeartNum = loadIntData[i].Data;
				break;
			case tbl_data_int_index.battleEventScore:
				loadData.battleEventScore = loadIntData[i].Data;
				break;
			case tbl_data_int_index.battleEventId:
				loadData.battleEventId = loadIntData[i].Data;
				break;
			case tbl_data_int_index.unlockStroke:
				loadData.unlockStroke = loadIntData[i].Data;
				break;
			case tbl_data_int_index.catCapacityAchieveId:
				loadData.catCapacityAchieveId = loadIntData[i].Data;
				break;
			case tbl_data_int_index.eventCoinNum:
				loadData.eventCoinNum = loadIntData[i].Data;
				break;
			case tbl_data_int_index.isPurchase:
				loadData.isPurchase = loadIntData[i].Data;
				break;
			case tbl_data_int_index.gachaFree:
				loadData.gachaFree = loadIntData[i].Data;
				break;
			case tbl_data_int_index.dressCapacity:
				loadData.dressCapacity = loadIntData[i].Data;
				break;
			case tbl_data_int_index.dressGachaTicket:
				loadData.dressGachaTicket = loadIntData[i].Data;
				break;
			}
		}
		
		List<Tbl_Data_Str> loadStrData = oRMAccess.GetDataStr();
		tbl_data_str_index strId = tbl_data_str_index.total;
		for(int i = 0, iMax = loadStrData.Count; i < iMax; i++)
		{
			strId = (tbl_data_str_index)loadStrData[i].Id;
			switch(strId)
			{
			case tbl_data_str_index.deviceId:
				loadData.deviceId = loadStrData[i].Data;
				break;
			case tbl_data_str_index.userName:
				loadData.userName = loadStrData[i].Data;
				break;
			case tbl_data_str_index.playTime:
				// Parsed with the current culture, which is also what ToString uses in Save. Parse
				// throws on text it cannot read.
				loadData.playTime = double.Parse(loadStrData[i].Data);
				break;
			case tbl_data_str_index.addChanceTimer:
				loadData.addChanceTimer = float.Parse(loadStrData[i].Data);
				break;
			case tbl_data_str_index.logoutTime:
				loadData.logoutTime = long.Parse(loadStrData[i].Data);
				break;
			case tbl_data_str_index.resisteredId:
				loadData.resisteredId = loadStrData[i].Data;
				break;
			case tbl_data_str_index.headDress:
				loadData.headDress = loadStrData[i].Data;
				break;
			case tbl_data_str_index.clothesDress:
				loadData.clothesDress = loadStrData[i].Data;
				break;
			case tbl_data_str_index.faceDress:
				loadData.faceDress = loadStrData[i].Data;
				break;
			case tbl_data_str_index.tailDress:
				loadData.tailDress = loadStrData[i].Data;
				break;
			case tbl_data_str_index.StarterTimer:
				loadData.StarterTimer = float.Parse(loadStrData[i].Data);
				break;
			}
		}
		if(loadData != null)
		{
			instance.data = loadData;
		}
        // Stage data loads here, before SetLevelFromStar counts stars through WorldManager.
        WorldManager.LoadStageData();
        WorldManager.InitDebugDevice();


		// A saved device id replaces the one InitGlobal read from the device.
		if(instance.data.deviceId != null && instance.data.deviceId.Length > 0)
		{
			Global.deviceId = instance.data.deviceId;
        }

		// The level is recomputed from stars, overwriting the stored value, without saving.
		SetLevelFromStar(false);
		
		LoadDressList(DressUp.Type.head);
		LoadDressList(DressUp.Type.clothes);
		LoadDressList(DressUp.Type.face);
		LoadDressList(DressUp.Type.tail);

        LoadSaleRestTime();
	}
	
	/// <summary>
	/// Writes one stage value when the database is available.
	/// </summary>
	public void StageSave(int gameMode, int stage, int data)
	{
		if(oRMAccess != null && oRMAccess.dbManager != null)
		{
			oRMAccess.UpdateStage(gameMode, stage, data);
		}
	}
	
	/// <summary>
	/// Upserts one int row using the list read at the start of Save, which must be sorted by Id,
	/// with calls made in ascending Id order. A matching entry is updated and removed, so the list
	/// head moves forward; finding a larger Id first means the row is missing, so it is inserted.
	/// Once all stored rows are matched the list is empty and later Ids are inserted; for example,
	/// stored Ids 0, 1 and 2 with saves of 0 to 3 update three rows and insert 3.
	/// </summary>
	private void InsertAndUpdateInt(ref List<Tbl_Data_Int> dataIntList, int itemId, int data)
	{
		if(dataIntList == null || dataIntList.Count <= 0)
		{
			oRMAccess.InsertDataInt2(itemId, data);
			return;
		}
		
		for(int i = 0, iMax = dataIntList.Count; i < iMax; i++)
		{
			if(dataIntList[i] == null)
			{
				continue;
			}
			if(dataIntList[i].Id == itemId)
			{
				oRMAccess.UpdateDataInt2(itemId, data);
				dataIntList.RemoveAt(i);
				break;
			}
			else if(dataIntList[i].Id > itemId)
			{
				oRMAccess.InsertDataInt2(itemId, data);
				break;
			}
		}
	}
	
	/// <summary>
	/// Same upsert rule for the string table.
	/// </summary>
	private void InsertAndUpdateStr(ref List<Tbl_Data_Str> dataStrList, int itemId, string data)
	{
		if(dataStrList == null || dataStrList.Count <= 0)
		{
			oRMAccess.InsertDataStr2(itemId, data);
			return;
		}
		
		for(int i = 0, iMax = dataStrList.Count; i < iMax; i++)
		{
			if(dataStrList[i] == null)
			{
				continue;
			}
			if(dataStrList[i].Id == itemId)
			{
				oRMAccess.UpdateDataStr2(itemId, data);
				dataStrList.RemoveAt(i);
				break;
			}
			else if(dataStrList[i].Id > itemId)
			{
				oRMAccess.InsertDataStr2(itemId, data);
				break;
			}
		}
	}

	/// <summary>
	/// Saves and commits.
	/// </summary>
	public void Save()
	{
		Save(true);
	}

	/// <summary>
	/// Writes every Data field inside one transaction. It commits only when commitFlag is true;
	/// with false the transaction is left open for the caller.
	/// </summary>
	public void Save(bool commitFlag)
	{
		if(oRMAccess == null || oRMAccess.dbManager == null)
		{
			return;
		}
		
		// Snapshots of existing rows, consumed by InsertAndUpdateInt and InsertAndUpdateStr as
		// they match.
		List<Tbl_Data_Int> updateList = oRMAccess.GetDataInt();
		List<Tbl_Data_Str> updateStrList = oRMAccess.GetDataStr();
		
		oRMAccess.dbManager.BeginTransaction();
		
		InsertAndUpdateInt(ref updateList, (int)tbl_data_int_index.user_id, instance.data.user_id);
		InsertAndUpdateInt(ref updateList, (int)tbl_data_int_index.loginTotal, instance.data.loginTotal);
		InsertAndUpdateInt(ref updateList, (int)tbl_data_int_index.chancePoint, instance.data.chancePoint);
		InsertAndUpdateInt(ref updateList, (int)tbl_data_int_index.continuePoint, instance.data.continuePoint);
		InsertAndUpdateInt(ref updateList, (int)tbl_data_int_index.endressScore, instance.data.endressScore);
		InsertAndUpdateInt(ref updateList, (int)tbl_data_int_index.hammerPoint, instance.data.hammerPoint);
		InsertAndUpdateInt(ref updateList, (int)tbl_data_int_index.rainbowPoint, instance.data.rainbowPoint);
		InsertAndUpdateInt(ref updateList, (int)tbl_data_int_index.continueLoginTotal, instance.data.continueLoginTotal);
		InsertAndUpdateInt(ref updateList, (int)tbl_data_int_index.totalLoginDay, instance.data.totalLoginDay);
		InsertAndUpdateInt(ref updateList, (int)tbl_data_int_index.muteFlag, instance.data.muteFlag ? 0 : 1);
		InsertAndUpdateInt(ref updateList, (int)tbl_data_int_index.notificationFlag, instance.data.notificationFlag ? 0 : 1);
        InsertAndUpdateInt(ref updateList, (int)tbl_data_int_index.addchance, instance.data.addChance);
        InsertAndUpdateInt(ref updateList, (int)tbl_data_int_index.diamondPoint, instance.data.diamondPoint);
        InsertAndUpdateInt(ref updateList, (int)tbl_data_int_index.slowPoint, instance.data.slowPoint);
        InsertAndUpdateInt(ref updateList, (int)tbl_data_int_index.bombPoint, instance.data.bombPoint);
        InsertAndUpdateInt(ref updateList, (int)tbl_data_int_index.crossPoint, instance.data.crossPoint);
        InsertAndUpdateInt(ref updateList, (int)tbl_data_int_index.catCapacityCurrent, instance.data.catCapacityCurrent);
		InsertAndUpdateInt(ref updateList, (int)tbl_data_int_index.level, instance.data.level);
		InsertAndUpdateInt(ref updateList, (int)tbl_data_int_index.playLockStage, instance.data.playLockStage);
		// Fractional seconds are dropped here.
		InsertAndUpdateInt(ref updateList, (int)tbl_data_int_index.playLockTimer, (int)instance.data.playLockTimer);
		InsertAndUpdateInt(ref updateList, (int)tbl_data_int_index.incentiveParam, instance.data.incentiveParam);
		InsertAndUpdateInt(ref updateList, (int)tbl_data_int_index.facebookFirstLogin, instance.data.facebookFirstLogin);
		InsertAndUpdateInt(ref updateList, (int)tbl_data_int_index.continueLoginTotalCat, instance.data.continueLoginTotalCat);
		InsertAndUpdateInt(ref updateList, (int)tbl_data_int_index.totalLoginDayCat, instance.data.totalLoginDayCat);
		InsertAndUpdateInt(ref updateList, (int)tbl_data_int_index.strokeAchieveId, instance.data.strokeAchieveId);
		InsertAndUpdateInt(ref updateList, (int)tbl_data_int_index.eatAchieveId, instance.data.eatAchieveId);
		InsertAndUpdateInt(ref updateList, (int)tbl_data_int_index.loginDayAchieveId, instance.data.loginDayAchieveId);
		InsertAndUpdateInt(ref updateList, (int)tbl_data_int_index.catNumAchieveId, instance.data.catNumAchieveId);
		InsertAndUpdateInt(ref updateList, (int)tbl_data_int_index.stageNumAchieveId, instance.data.stageNumAchieveId);
		InsertAndUpdateInt(ref updateList, (int)tbl_data_int_index.stageClearAchieveId, instance.data.stageClearAchieveId);
		InsertAndUpdateInt(ref updateList, (int)tbl_data_int_index.stageGameOverAchieveId, instance.data.stageGameOverAchieveId);
		InsertAndUpdateInt(ref updateList, (int)tbl_data_int_index.itemUseAchieveId, instance.data.itemUseAchieveId);
		InsertAndUpdateInt(ref updateList, (int)tbl_data_int_index.levelAchieveId, instance.data.levelAchieveId);
		InsertAndUpdateInt(ref updateList, (int)tbl_data_int_index.playTimeAchieveId, instance.data.playTimeAchieveId);
		InsertAndUpdateInt(ref updateList, (int)tbl_data_int_index.stageClearTotal, instance.data.stageClearTotal);
		InsertAndUpdateInt(ref updateList, (int)tbl_data_int_index.stageGameOverTotal, instance.data.stageGameOverTotal);
		InsertAndUpdateInt(ref updateList, (int)tbl_data_int_index.itemUseTotal, instance.data.itemUseTotal);
		InsertAndUpdateInt(ref updateList, (int)tbl_data_int_index.babyCatCapacityCurrent, instance.data.babyCatCapacityCurrent);
		InsertAndUpdateInt(ref updateList, (int)tbl_data_int_index.tapJoyPoints, instance.data.tapJoyPoints);
		InsertAndUpdateInt(ref updateList, (int)tbl_data_int_index.eventId, instance.data.eventId);
		InsertAndUpdateInt(ref updateList, (int)tbl_data_int_index.itemPack, instance.data.itemPack);
		InsertAndUpdateInt(ref updateList, (int)tbl_data_int_index.eventContinueTicket, instance.data.eventContinueTicket);
		InsertAndUpdateInt(ref updateList, (int)tbl_data_int_index.eventScore, instance.data.eventScore);
		InsertAndUpdateInt(ref updateList, (int)tbl_data_int_index.muteSEFlag, instance.data.muteSEFlag ? 0 : 1);
		InsertAndUpdateInt(ref updateList, (int)tbl_data_int_index.weeklyEventScore, instance.data.weeklyEventScore);
		InsertAndUpdateInt(ref updateList, (int)tbl_data_int_index.weeklyEventId, instance.data.weeklyEventId);
		InsertAndUpdateInt(ref updateList, (int)tbl_data_int_index.badgeNum, instance.data.badgeNum);
		InsertAndUpdateInt(ref updateList, (int)tbl_data_int_index.badgeAchieveId, instance.data.badgeAchieveId);
		InsertAndUpdateInt(ref updateList, (int)tbl_data_int_index.newUser, instance.data.newUser);
		InsertAndUpdateInt(ref updateList, (int)tbl_data_int_index.loveAchieveId, instance.data.loveAchieveId);
		InsertAndUpdateInt(ref updateList, (int)tbl_data_int_index.strokeNum, instance.data.strokeNum);
		InsertAndUpdateInt(ref updateList, (int)tbl_data_int_index.babyNotificationFlag, instance.data.babyNotificationFlag ? 1 : 0);
		InsertAndUpdateInt(ref updateList, (int)tbl_data_int_index.pushNotificationFlag, instance.data.pushNotificationFlag ? 1 : 0);
		InsertAndUpdateInt(ref updateList, (int)tbl_data_int_index.friendStrokeGetNum, instance.data.friendStrokeGetNum);
		InsertAndUpdateInt(ref updateList, (int)tbl_data_int_index.adUser, instance.data.adUser);
		InsertAndUpdateInt(ref updateList, (int)tbl_data_int_index.unityAdsDaily, instance.data.unityAdsDaily);
		InsertAndUpdateInt(ref updateList, (int)tbl_data_int_index.movePlus, instance.data.movePlus);
		InsertAndUpdateInt(ref updateList, (int)tbl_data_int_index.facebookInviteNum, instance.data.facebookInviteNum);
		InsertAndUpdateInt(ref updateList, (int)tbl_data_int_index.coinNum, instance.data.coinNum);
		InsertAndUpdateInt(ref updateList, (int)tbl_data_int_index.shuffleNum, instance.data.shuffleNum);
		InsertAndUpdateInt(ref updateList, (int)tbl_data_int_index.exchangeNum, instance.data.exchangeNum);
		InsertAndUpdateInt(ref updateList, (int)tbl_data_int_index.unityAdsHeartNum, instance.data.unityAdsHeartNum);
		InsertAndUpdateInt(ref updateList, (int)tbl_data_int_index.battleEventScore, instance.data.battleEventScore);
		InsertAndUpdateInt(ref updateList, (int)tbl_data_int_index.battleEventId, instance.data.battleEventId);
		InsertAndUpdateInt(ref updateList, (int)tbl_data_int_index.unlockStroke, instance.data.unlockStroke);
		InsertAndUpdateInt(ref updateList, (int)tbl_data_int_index.catCapacityAchieveId, instance.data.catCapacityAchieveId);
		InsertAndUpdateInt(ref updateList, (int)tbl_data_int_index.eventCoinNum, instance.data.eventCoinNum);
		InsertAndUpdateInt(ref updateList, (int)tbl_data_int_index.isPurchase, instance.data.isPurchase);
		InsertAndUpdateInt(ref updateList, (int)tbl_data_int_index.gachaFree, instance.data.gachaFree);
		InsertAndUpdateInt(ref updateList, (int)tbl_data_int_index.dressCapacity, instance.data.dressCapacity);
		InsertAndUpdateInt(ref updateList, (int)tbl_data_int_index.dressGachaTicket, instance.data.dressGachaTicket);
		
		InsertAndUpdateStr(ref updateStrList, (int)tbl_data_str_index.deviceId, instance.data.deviceId);
		InsertAndUpdateStr(ref updateStrList, (int)tbl_data_str_index.userName, instance.data.userName);
		InsertAndUpdateStr(ref updateStrList, (int)tbl_data_str_index.playTime, instance.data.playTime.ToString());
		InsertAndUpdateStr(ref updateStrList, (int)tbl_data_str_index.addChanceTimer, instance.data.addChanceTimer.ToString());
		// Writes the current local time in ticks rather than data.logoutTime.
		InsertAndUpdateStr(ref updateStrList, (int)tbl_data_str_index.logoutTime, System.DateTime.Now.Ticks.ToString());
		InsertAndUpdateStr(ref updateStrList, (int)tbl_data_str_index.resisteredId, instance.data.resisteredId);
		
		// Reserializes the dress lists first so the strings written below match them.
		SaveDressList(DressUp.Type.head);
		SaveDressList(DressUp.Type.clothes);
		SaveDressList(DressUp.Type.face);
		SaveDressList(DressUp.Type.tail);
		
		InsertAndUpdateStr(ref updateStrList, (int)tbl_data_str_index.headDress, instance.data.headDress);
		InsertAndUpdateStr(ref updateStrList, (int)tbl_data_str_index.clothesDress, instance.data.clothesDress);
		InsertAndUpdateStr(ref updateStrList, (int)tbl_data_str_index.faceDress, instance.data.faceDress);
		InsertAndUpdateStr(ref updateStrList, (int)tbl_data_str_index.tailDress, instance.data.tailDress);
		InsertAndUpdateStr(ref updateStrList, (int)tbl_data_str_index.StarterTimer, instance.data.StarterTimer.ToString());
		if(commitFlag)
		{
			oRMAccess.dbManager.Commit();
		}
	}

	public void Commit()
	{
		ObveZa.Basic.Data.Serialize.Commit();
	}
	#endregion

	#region SCORE
	
	public void ScoreSave(int score)
	{
		oRMAccess.UpdateDataScore(score);
	}

	public List<Tbl_Score> GetScore()
	{
		return oRMAccess.GetDataScore();
	}
	#endregion

	#region DialogOkIdList
	public static readonly string dialogOkIdListKey = "dialog_ok_id_list_Key";

	/// <summary>
	/// Stores 1 or 0 under the key plus the index, so index 3 uses "dialog_ok_id_list_Key3". The
	/// default written just before is overwritten immediately.
	/// </summary>
	public void SaveDialogOkIdList(int index, bool flag)
	{
		if(!PlayerPrefs.HasKey(dialogOkIdListKey + index))
		{
			PlayerPrefs.SetInt(dialogOkIdListKey + index, 0);
		}
		PlayerPrefs.SetInt(dialogOkIdListKey + index, flag ? 1 : 0);
	}

	/// <summary>
	/// Creates the key with 0 when it is absent, then reports whether it holds 1 or more.
	/// </summary>
	public bool GetDialogOkIdList(int index)
	{
		if(!PlayerPrefs.HasKey(dialogOkIdListKey + index))
		{
			PlayerPrefs.SetInt(dialogOkIdListKey + index, 0);
		}
		return PlayerPrefs.GetInt(dialogOkIdListKey + index) >= 1 ? true : false;
	}
#endregion

	#region DialogNoIdList
	public static readonly string dialogNoIdListKey = "dialog_no_id_list_Key";

	/// <summary>
	/// Adds one to the count for this dialog index.
	/// </summary>
	public void SaveDialogNoIdList(int index)
	{
		PlayerPrefs.SetInt(dialogNoIdListKey + index, GetDialogNo(index) + 1);
	}

	/// <summary>
	/// True once the count for the index reaches 5.
	/// </summary>
	public bool GetDialogNoIdList(int index)
	{
		return PlayerPrefs.GetInt(dialogNoIdListKey + index, 0) >= 5;
	}

	public int GetDialogNo(int index)
	{
		return PlayerPrefs.GetInt(dialogNoIdListKey + index, 0);
	}
	#endregion

	#region InitGlobal
	/// <summary>
	/// Publishes this component and device details to Global. The device id falls back to the MAC
	/// address reading when empty, and Load may later replace it with a saved id.
	/// </summary>
	private void InitGlobal()
	{
		Global.mono = this;
		Global.deviceId = Cross.Android.UserData.DeviceId;
		if(string.IsNullOrEmpty(Global.deviceId))
		{
			Global.deviceId = Cross.Android.UserData.MacAddress;
		}
		Global.country = Cross.Android.UserData.CountryCode;
		Debug.Log("deviceId = " + Global.deviceId);
		Debug.Log("country = " + Global.country);
	}
	#endregion

	/// <summary>
	/// Adds to the stored chance count and saves at once. A negative add subtracts, no limit is
	/// applied, and nothing happens before a SaveData has woken.
	/// </summary>
	public static void AddChancePoint(int add)
	{
		if(instance == null)
		{
			return;
		}
		instance.data.chancePoint += add;
		instance.Save();
	}

	#region dialog_manager_1
	/// <summary>
	/// A running coupling timer: the cat number and identity number identify the item row, and
	/// restTime is the seconds left.
	/// </summary>
	[Serializable]
    public class CouplingCat
    {
        public int catNo;
        public int identityNo;
        public float restTime;
        
        public CouplingCat(int catNo, int identityNo, float restTime)
        {
            this.catNo = catNo;
            this.identityNo = identityNo;
            this.restTime = restTime;
        }
    }
	#endregion

	#region tbl_sale
	/// <summary>
	/// A sale countdown: id is the sale item, identityNo its stored identity number, and restTime
	/// the seconds left, or -1 once expired.
	/// </summary>
	[Serializable]
    public class SaleRestTime
    {
        public int id;
        public int identityNo;
        public float restTime;
        
        public SaleRestTime(int id, int identityNo, float restTime)
        {
            this.id = id;
            this.identityNo = identityNo;
            this.restTime = restTime;
        }

        /// <summary>
        /// Writes this timer to its Sale row and returns true when the caller should drop it. Time
        /// truncates to whole seconds, and 0 or less becomes -1 and counts as removal; on removal
        /// or purchase a positive identityNo rises by one, and a purchase with a positive
        /// identityNo also stores -1 as time. For example, 30.8 s with identityNo 2 and buy gives
        /// identity 3, time -1 and true, while identityNo 0 with buy keeps 30 and identity 0 but
        /// still returns true.
        /// </summary>
        public bool SaveSaleRestTime(bool buy = false)
        {
            int restTime = (int)this.restTime;
            bool remove = false;
            if (restTime <= 0)
            {
                restTime = -1;
                remove = true;
            }
            bool saveIdentityFlag = (remove || buy);
            // Evaluated before the increment, so it reflects the identity number the timer had on
            // entry.
            bool makeSureBillingFlag = (identityNo > 0);
            if (saveIdentityFlag && makeSureBillingFlag)
            {
                identityNo++;
            }
            instance.oRMAccess.UpdateIdentityNo(ORMAccess.CategoryType.Sale, id, identityNo);
            if (buy && makeSureBillingFlag)
            {
                restTime = -1;
            }
            instance.oRMAccess.UpdateDataState(ORMAccess.CategoryType.Sale, id, identityNo, 1, restTime);
            return saveIdentityFlag;
        }

        /// <summary>
        /// Once time is up, marks the timer -1 and saves it; that save reports removal, so this
        /// returns true. While time remains it returns false.
        /// </summary>
        public bool CheckTime()
        {
            if (restTime <= 0f)
            {
                restTime = -1f;
                return SaveSaleRestTime();
            }
            return false;
        }
    }
	#endregion
}
