/*
 * Read-only access to the master database. Awake wraps the SQLite manager on the same GameObject
 * in a DBManager, and the list getters return cat and level rows in id order. GetMstLevel returns
 * the row whose id equals level, or null.
 */
using System.Collections.Generic;
using Cross.SQLite;
using UnityEngine;

/// <summary>
/// マスターデータベースへのアクセス
/// 同じGameObjectのSingleDatabaseSQLiteManagerのデータベースを開く
/// </summary>
public class ORMAccessMst : MonoBehaviour
{
	// mst_level.item_type
	public enum ItemType
	{
		Diamond,
	}

	public DBManager dbManager;

	private void Awake()
	{
		dbManager = new DBManager(GetComponent<SingleDatabaseSQLiteManager>());
	}

	public List<Mst_Cat> GetMstCatAll()
	{
		return dbManager.Query<Mst_Cat>("SELECT * FROM mst_cat ORDER BY id");
	}

	// stage_noが条件(-3はミックスで生まれる猫)
	public List<Mst_Cat> GetMstCatStageConditionAll(int stageNo)
	{
		return dbManager.Query<Mst_Cat>("SELECT * FROM mst_cat WHERE stage_no = ? ORDER BY id", stageNo);
	}

	public List<Mst_Level> GetMstLevelAll()
	{
		return dbManager.Query<Mst_Level>("SELECT * FROM mst_level ORDER BY id");
	}

	public Mst_Level GetMstLevel(int level)
	{
		List<Mst_Level> list = dbManager.Query<Mst_Level>("SELECT * FROM mst_level WHERE id = ?", level);
		return list.Count <= 0 ? null : list[0];
	}
}
