/*
 * Static record of the current world mode, world page and stage, with lookups of stage rows and
 * stars for it. SetWorld remembers the previous mode, sets the event-map flag and loads the stage
 * select scene. Stage data is a flat string array of 17 fields per stage, chosen by mode or taken
 * from the endless event. Stars are per-mode lists in SaveData where index i holds the stars of
 * stage i + 1. LoadStageData rebuilds those lists from saved rows.
 */
using UnityEngine;
using System.Collections.Generic;

public static class WorldManager
{
	public enum Mode
	{
		Normal,
		Event1,
		Difficult,
		Saturday_Sunday,
		Monday,
		Tuesday,
		Wednesday,
		Thursday,
		Friday,
	}

	public static Mode worldMode = Mode.Normal;
	static Mode prevWorldMode = Mode.Normal;

	// ワールド番号はモードごと。-1 ならステージ選択がクリア数から決める
	static int[] worldNumber = { -1, -1, -1, -1, -1, -1, -1, -1, -1 };
	/// <summary>
	/// One-based and shared by all modes; StageModeManager subtracts 1 to get the data index.
	/// </summary>
	static int stageNumber = -1;

	public static bool DebugUser = false;
	static readonly string[] debugDeviceList = { };

	static string[] difficultStageData;

	public static void SetWorld(Mode mode){
		// Only one step is remembered, so repeated SetPrevWorld calls swap between the last two
		// modes.
		prevWorldMode = worldMode;
		worldMode = mode;
		// イベントマップは旧マップ（StageMapOld）で遊ぶ
		StageData.OldMapEventFlag = mode == Mode.Event1;
		SceneManager2.instance.Load ("StageSelect000");
	}

	public static void SetPrevWorld(){
		SetWorld (prevWorldMode);
	}

	public static int GetWorldNumber(){
		return worldNumber [(int)worldMode];
	}

	public static void SetWorldNumber(int number){
		worldNumber [(int)worldMode] = number;
	}

	public static int GetStageNumber(){
		return stageNumber;
	}

	public static void SetStageNumber(int number){
		stageNumber = number;
	}

	public static List<int> GetStageStars(){
		return GetStageStars (worldMode);
	}

	public static List<int> GetStageStars(Mode mode){
		switch (mode) {
		case Mode.Event1:
			return SaveData.instance.stageStarsData.eventStage1;
		case Mode.Difficult:
			return SaveData.instance.stageStarsData.difficult;
		case Mode.Saturday_Sunday:
			return SaveData.instance.stageStarsData.saturday_sunday;
		case Mode.Monday:
			return SaveData.instance.stageStarsData.monday;
		case Mode.Tuesday:
			return SaveData.instance.stageStarsData.tuesday;
		case Mode.Wednesday:
			return SaveData.instance.stageStarsData.wednesday;
		case Mode.Thursday:
			return SaveData.instance.stageStarsData.thursday;
		case Mode.Friday:
			return SaveData.instance.stageStarsData.friday;
		}
		return SaveData.instance.data.stageStars;
	}

	// クリアしたステージ数
	public static int GetStageStarsCount(){
		return GetStageStarsCount (worldMode);
	}

	public static int GetStageStarsCount(Mode mode){
		// Zero entries padded in by LoadStageData count too, e.g. a saved row for stage 3 alone
		// gives 3.
		return GetStageStars (mode).Count;
	}

	// 獲得した★の数
	public static int getStageStarsNum(){
		return getStageStarsNum (worldMode);
	}

	public static int getStageStarsNum(Mode mode){
		int starNum = 0;
		List<int> stageStars = GetStageStars (mode);
		for (int i = 0, n = stageStars.Count; i < n; i++) {
			starNum += stageStars [i];
		}
		return starNum;
	}

	public static int getStageStarsNumAll(){
		int starNum = 0;
		// Walks every mode by its number, which relies on Friday staying the last Mode.
		for (int i = 0; i <= (int)Mode.Friday; i++) {
			starNum += getStageStarsNum ((Mode)i);
		}
		return starNum;
	}

	// BlockManager が読むステージデータ。1ステージ17項目
	public static string[] GetStageData(){
		if (StageData.EndlessEventFlag) {
			return StageData.endlessEventStageData;
		}
		return GetWorldStageData ();
	}

	public static string GetStageData(int stageIndex, StageData.DataOffset offset){
		// E.g. stage index 2 reads element 34 plus the offset.
		return GetStageData () [stageIndex * 17 + (int)offset];
	}

	public static int GetStageTotal(){
		// Counts the world's data even during an endless event, unlike GetStageData.
		return GetWorldStageData ().Length / 17;
	}

	static string[] GetWorldStageData(){
		if (worldMode == Mode.Event1) {
			return Event1StageData.GetStageData ();
		}
		if (worldMode == Mode.Difficult) {
			if (difficultStageData == null) {
				difficultStageData = StageData.LoadData ("StageDataDifficult");
			}
			return difficultStageData;
		}
		return StageData.data;
	}

	// 保存された★をモードごとのリストへ
	public static void LoadStageData(){
		SaveData.instance.data.stageStars.Clear ();
		SaveData.instance.stageStarsData = new SaveData.StageStarsData ();
		List<Tbl_User_Stage> stageList = SaveData.instance.oRMAccess.GetStage ();
		for (int i = 0, n = stageList.Count; i < n; i++) {
			List<int> stageStars;
			// Rows of any other game_mode go to the normal list.
			if (stageList [i].game_mode == (int)ORMAccess.UserStageStarsType.Event1) {
				stageStars = SaveData.instance.stageStarsData.eventStage1;
			} else if (stageList [i].game_mode == (int)ORMAccess.UserStageStarsType.Difficult) {
				stageStars = SaveData.instance.stageStarsData.difficult;
			} else {
				stageStars = SaveData.instance.data.stageStars;
			}
			// Missing earlier stages are padded with 0, e.g. stage 5 on an empty list gives four
			// zeros and then its stars.
			while (stageStars.Count < stageList [i].stage) {
				stageStars.Add (0);
			}
			stageStars [stageList [i].stage - 1] = stageList [i].data;
		}
	}

	public static void InitDebugDevice(){
		DebugUser = System.Array.IndexOf (debugDeviceList, SaveData.instance.data.deviceId) >= 0;
	}
}
