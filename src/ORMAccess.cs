/*
 * Wraps SQL on the user database behind typed methods for four tables: user items, int and string
 * key-value data, stage results and scores. Awake builds dbManager from the SQLite manager on the
 * same GameObject, so no method can run before it. Item rows are matched by category and item_id,
 * and a single copy is found by also matching state03, which is the identityNo argument. Lists
 * come back in id order, and single-row getters give the first row or null.
 */
using System.Collections.Generic;
using Cross.SQLite;
using UnityEngine;

/// <summary>
/// ユーザーデータベースへのアクセス
/// 同じGameObjectのSingleDatabaseSQLiteManagerのデータベースを開く
/// </summary>
public class ORMAccess : MonoBehaviour
{
	// BuyDiamondWindow.Category.Cat(41)..Slideから41を引いて1を足した値
	public enum CategoryType
	{
		/// <summary>
		/// Values start at 1 and follow in order, so inserting a member shifts every later value
		/// and changes the meaning of categories already stored in rows.
		/// </summary>
		Cat = 1,
		Bed,
		Bowl,
		Board,
		Floor,
		Curtain,
		Food,
		Wall,
		Window,
		Mat,
		Dangle,
		Toy,
		Ball,
		Stand,
		Sofa,
		Slide,
		Sale,
		HeadDress,
		ClothesDress,
		FaceDress,
		TailDress,
	}

	// use_flag。サーバーには+1して送る(-1は持っていない)
	// 0: 檻1にいる・使っている、-1: 持っている、-2: サーバーへ送る前、-3/-4: ミックス中/ミックス終わり、-5: 手放した
	public enum UseFlagType
	{
		/// <summary>
		/// Names share values, so the database can't tell them apart: Sell and BirthdayCatReject
		/// are both -5, and a row with use_flag 0 matches queries for Cage1, Use and OK alike.
		/// </summary>
		Sell = -5,
		BirthdayCatReject = -5,
		CouplingEnd = -4,
		Coupling = -3,
		Waiting = -2,
		Sending = -2,
		Get = -1,
		NotUse = -1,
		Cage1 = 0,
		Use = 0,
		OK = 0,
		Have = 1,
	}

	public enum UserStageStarsType
	{
		Difficult = 1,
		Event1,
	}

	public enum State05Type
	{
		NotUse,
		Use,
	}

	// state01, state02
	public enum Cat2Type
	{
		StrokeNum = 1,
		EatNum,
	}

	/// <summary>
	/// Queries built from these must end their arguments with category and item_id, in that order,
	/// plus state03 for WhereIdentity, after any SET values.
	/// </summary>
	private const string WhereItem = " WHERE category = ? AND item_id = ?";
	private const string WhereIdentity = WhereItem + " AND state03 = ?";

	public DBManager dbManager;

	private void Awake()
	{
		// This runs in Awake so dbManager exists before any Start. A call from another component's
		// Awake can still come first and find it null.
		dbManager = new DBManager(GetComponent<SingleDatabaseSQLiteManager>());
	}

	#region tbl_user_item
	public Tbl_User_Item GetDataItemOne(CategoryType categoryType, int itemNo, int identityNo)
	{
		// Ordering by id makes the lowest-id row win when several rows share all three keys.
		return First(dbManager.Query<Tbl_User_Item>("SELECT * FROM tbl_user_item" + WhereIdentity + " ORDER BY id", (int)categoryType, itemNo, identityNo));
	}

	public Tbl_User_Item GetDataItemOne(CategoryType categoryType, int itemNo)
	{
		return First(GetDataItemList(categoryType, itemNo));
	}

	public Tbl_User_Item GetDataItemOne(CategoryType categoryType, UseFlagType useFlagType)
	{
		return First(GetDataItemList(categoryType, useFlagType));
	}

	public int GetDataItemOneId(CategoryType categoryType, UseFlagType useFlagType)
	{
		Tbl_User_Item item = GetDataItemOne(categoryType, useFlagType);
		return item == null ? -1 : item.item_id;
	}

	public int GetDataItemRandomOneId(CategoryType categoryType, UseFlagType useFlagType)
	{
		List<Tbl_User_Item> list = GetDataItemList(categoryType, useFlagType);
		// Random.Range with int bounds excludes the maximum, so each row is equally likely. An
		// empty list gives -1.
		return list.Count <= 0 ? -1 : list[Random.Range(0, list.Count)].item_id;
	}

	public List<Tbl_User_Item> GetDataItemList(CategoryType categoryType)
	{
		return dbManager.Query<Tbl_User_Item>("SELECT * FROM tbl_user_item WHERE category = ? ORDER BY id", (int)categoryType);
	}

	public List<Tbl_User_Item> GetDataItemList(CategoryType categoryType, int itemNo)
	{
		return dbManager.Query<Tbl_User_Item>("SELECT * FROM tbl_user_item" + WhereItem + " ORDER BY id", (int)categoryType, itemNo);
	}

	public List<Tbl_User_Item> GetDataItemList(CategoryType categoryType, UseFlagType useFlagType)
	{
		return dbManager.Query<Tbl_User_Item>("SELECT * FROM tbl_user_item WHERE category = ? AND use_flag = ? ORDER BY id", (int)categoryType, (int)useFlagType);
	}

	public int InsertDataItem(CategoryType categoryType, int itemNo, int state01, int state02, int state03, int state04, int state05, UseFlagType useFlagType)
	{
		// In this shorter overload, state06 to state10 are stored as 0.
		return InsertDataItem(categoryType, itemNo, state01, state02, state03, state04, state05, 0, 0, 0, 0, 0, useFlagType);
	}

	public int InsertDataItem(CategoryType categoryType, int itemNo, int state01, int state02, int state03, int state04, int state05, int state06, int state07, int state08, int state09, int state10, UseFlagType useFlagType)
	{
		// Arguments follow the column list, so use_flag goes third here even though it is last in
		// the signature. name starts as an empty string.
		dbManager.Execute("INSERT INTO tbl_user_item (category, item_id, use_flag, name, state01, state02, state03, state04, state05, state06, state07, state08, state09, state10) VALUES (?, ?, ?, '', ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)",
			(int)categoryType, itemNo, (int)useFlagType, state01, state02, state03, state04, state05, state06, state07, state08, state09, state10);
		// Returns SQLite's row id of the new row, cast to int.
		return (int)dbManager.LastInsertRowId();
	}

	// 家具の位置
	public void UpdateDataItem(CategoryType categoryType, int itemNo, int identityNo, UseFlagType useFlagType, int x, int y, int f)
	{
		// x, y and f are written to state01, state02 and state05.
		dbManager.Execute("UPDATE tbl_user_item SET use_flag = ?, state01 = ?, state02 = ?, state05 = ?" + WhereIdentity, (int)useFlagType, x, y, f, (int)categoryType, itemNo, identityNo);
	}

	// セール
	public void UpdateDataItem(CategoryType categoryType, int itemNo, int identityNo, UseFlagType useFlagType, int x, int y, int r, int maxTime, int restTime, int state09, int state10)
	{
		// Columns don't follow the parameter order: maxTime goes to state06, restTime to state07
		// and r to state08.
		dbManager.Execute("UPDATE tbl_user_item SET use_flag = ?, state01 = ?, state02 = ?, state06 = ?, state07 = ?, state08 = ?, state09 = ?, state10 = ?" + WhereIdentity,
			(int)useFlagType, x, y, maxTime, restTime, r, state09, state10, (int)categoryType, itemNo, identityNo);
	}

	// 着せ替えの数
	public void UpdateDataItem(CategoryType categoryType, int itemNo, UseFlagType useFlagType, int count)
	{
		// Matches without state03, so every copy of the item gets the same use_flag and count.
		dbManager.Execute("UPDATE tbl_user_item SET use_flag = ?, state01 = ?" + WhereItem, (int)useFlagType, count, (int)categoryType, itemNo);
	}

	public void UpdateDataItem(CategoryType categoryType, int itemNo, int identityNo, UseFlagType useFlagType)
	{
		dbManager.Execute("UPDATE tbl_user_item SET use_flag = ?" + WhereIdentity, (int)useFlagType, (int)categoryType, itemNo, identityNo);
	}

	public void UpdateDataItem(CategoryType categoryType, int itemNo, int identityNo, UseFlagType useFlagType, State05Type state05)
	{
		dbManager.Execute("UPDATE tbl_user_item SET use_flag = ?, state05 = ?" + WhereIdentity, (int)useFlagType, (int)state05, (int)categoryType, itemNo, identityNo);
	}

	public void UpdateDataItemOrder(Tbl_User_Item item)
	{
		// Writes every column except category and item_id from the object, matching the row by id,
		// so the object must hold current values for all of them.
		dbManager.Execute("UPDATE tbl_user_item SET use_flag = ?, name = ?, state01 = ?, state02 = ?, state03 = ?, state04 = ?, state05 = ?, state06 = ?, state07 = ?, state08 = ?, state09 = ?, state10 = ? WHERE id = ?",
			item.use_flag, item.name, item.state01, item.state02, item.state03, item.state04, item.state05, item.state06, item.state07, item.state08, item.state09, item.state10, item.id);
	}

	// stateIndexはstate01..state10の番号
	public void UpdateDataState(CategoryType categoryType, int itemNo, int identityNo, int stateIndex, int value)
	{
		// The column name is spliced into the SQL text because parameters can bind only values,
		// not column names. Only the int index reaches it; for example, 3 becomes state03.
		dbManager.Execute("UPDATE tbl_user_item SET " + State(stateIndex) + " = ?" + WhereIdentity, value, (int)categoryType, itemNo, identityNo);
	}

	public int AddDataState(CategoryType categoryType, int itemNo, int identityNo, int stateIndex, int value)
	{
		// The addition runs in SQL, then the row is read again. Reflection reads the public field
		// named like the column, so Tbl_User_Item fields must keep those names. Example: state07
		// holding 4 plus value 2 returns 6. If no row matches, the result is 0.
		dbManager.Execute("UPDATE tbl_user_item SET " + State(stateIndex) + " = " + State(stateIndex) + " + ?" + WhereIdentity, value, (int)categoryType, itemNo, identityNo);
		Tbl_User_Item item = GetDataItemOne(categoryType, itemNo, identityNo);
		return item == null ? 0 : (int)typeof(Tbl_User_Item).GetField(State(stateIndex)).GetValue(item);
	}

	public void UpdateName(CategoryType categoryType, int itemNo, int identityNo, string name)
	{
		dbManager.Execute("UPDATE tbl_user_item SET name = ?" + WhereIdentity, name, (int)categoryType, itemNo, identityNo);
	}

	// ミックスの残り時間(state05)
	public void UpdateRestTime(CategoryType categoryType, int itemNo, int identityNo, int restTime, UseFlagType useFlagType)
	{
		dbManager.Execute("UPDATE tbl_user_item SET state05 = ?, use_flag = ?" + WhereIdentity, restTime, (int)useFlagType, (int)categoryType, itemNo, identityNo);
	}

	public void UpdateIdentityNo(CategoryType categoryType, int itemNo, int identityNo)
	{
		// Matches without state03, so every copy of the item gets the new identityNo, and identity
		// lookups can no longer tell those copies apart.
		dbManager.Execute("UPDATE tbl_user_item SET state03 = ?" + WhereItem, identityNo, (int)categoryType, itemNo);
	}

	public void DeleteUserItem()
	{
		dbManager.Execute("DELETE FROM tbl_user_item");
	}

	private static string State(int stateIndex)
	{
		// Format 00 pads to two digits: 3 gives state03, and 10 gives state10.
		return "state" + stateIndex.ToString("00");
	}

	private static Tbl_User_Item First(List<Tbl_User_Item> list)
	{
		return list.Count <= 0 ? null : list[0];
	}
	#endregion

	#region tbl_data_int / tbl_data_str
	public List<Tbl_Data_Int> GetDataInt()
	{
		return dbManager.Query<Tbl_Data_Int>("SELECT * FROM tbl_data_int ORDER BY Id");
	}

	public void InsertDataInt2(int id, int data)
	{
		// Insert and Update are separate: an UPDATE for an Id with no row changes nothing, so
		// callers must choose by whether the Id is already present.
		dbManager.Execute("INSERT INTO tbl_data_int (Id, Data) VALUES (?, ?)", id, data);
	}

	public void UpdateDataInt2(int id, int data)
	{
		dbManager.Execute("UPDATE tbl_data_int SET Data = ? WHERE Id = ?", data, id);
	}

	public List<Tbl_Data_Str> GetDataStr()
	{
		return dbManager.Query<Tbl_Data_Str>("SELECT * FROM tbl_data_str ORDER BY Id");
	}

	public void InsertDataStr2(int id, string data)
	{
		dbManager.Execute("INSERT INTO tbl_data_str (Id, Data) VALUES (?, ?)", id, data);
	}

	public void UpdateDataStr2(int id, string data)
	{
		dbManager.Execute("UPDATE tbl_data_str SET Data = ? WHERE Id = ?", data, id);
	}
	#endregion

	#region tbl_user_stage
	// game_modeは0が通常、ほかはUserStageStarsType
	public List<Tbl_User_Stage> GetStage()
	{
		return dbManager.Query<Tbl_User_Stage>("SELECT * FROM tbl_user_stage ORDER BY game_mode, stage");
	}

	public void UpdateStage(int gameMode, int stage, int data)
	{
		// INSERT OR REPLACE removes any row that clashes on a unique or primary key before
		// inserting, so one call both adds and overwrites.
		dbManager.Execute("INSERT OR REPLACE INTO tbl_user_stage (game_mode, stage, data) VALUES (?, ?, ?)", gameMode, stage, data);
	}

	public void DeleteStage()
	{
		dbManager.Execute("DELETE FROM tbl_user_stage");
	}

	public void DeleteStageType(int gameMode)
	{
		dbManager.Execute("DELETE FROM tbl_user_stage WHERE game_mode = ?", gameMode);
	}
	#endregion

	#region tbl_score
	public void UpdateDataScore(int score)
	{
		// Always inserts, so each call adds a new row rather than changing one.
		dbManager.Execute("INSERT INTO tbl_score (score) VALUES (?)", score);
	}

	public List<Tbl_Score> GetDataScore()
	{
		return dbManager.Query<Tbl_Score>("SELECT * FROM tbl_score ORDER BY id");
	}
	#endregion
}
