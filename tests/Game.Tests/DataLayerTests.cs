/*
 * Builds SaveData the way the Start scene does and checks what it writes to and reads back from
 * the user and master databases. NewUserDatabase deletes user.db, and NewSaveData(false) reopens
 * whatever that file holds. So a test can seed rows, or save with one SaveData, and then read the
 * result back through a fresh one. Private fields are set by reflection while the objects are
 * inactive, and waking them comes last.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Cross.SQLite;
using UnityEngine;
using Xunit;

public class DataLayerTests
{
	public static ORMAccess NewUserDatabase()
	{
		Engine.Reset();
		// Deleting the file after the reset means the database opened next starts with no rows.
		File.Delete(Path.Combine(Application.persistentDataPath, "user.db"));
		return Host.Database<ORMAccess>(new GameObject("Databases"), "user", false);
	}

	// SaveData wired as the Start scene would, woken with its databases open; newSave starts from an empty user database.
	public static SaveData NewSaveData(bool newSave)
	{
		ORMAccess oRMAccess = newSave ? NewUserDatabase() : Host.Database<ORMAccess>(new GameObject("Databases"), "user", false);
		GameObject mainObject = new GameObject("MainManager");
		// Both objects stay inactive while their components are added, so nothing wakes before its
		// fields are set.
		mainObject.SetActive(false);
		GameObject saveObject = new GameObject("SaveData");
		saveObject.SetActive(false);
		SaveData saveData = saveObject.AddComponent<SaveData>();
		typeof(SaveData).GetField("mainManager", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(saveData, mainObject.AddComponent<MainManager>());
		saveData.oRMAccess = oRMAccess;
		saveData.oRMAccessMst = Host.Database<ORMAccessMst>(new GameObject("Databases"), "master", true);
		// The static fields are set before waking: initFlag is true, and no earlier SaveData is
		// left as instance.
		typeof(SaveData).GetField("initFlag", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);
		SaveData.instance = null;
		// Activation wakes SaveData with both databases already assigned.
		saveObject.SetActive(true);
		return saveData;
	}

	// The Start scene's objects as a scene's test keeps them while its scene loads: MainManager quiet (no start chain), with the
	// cat atlas whose normal sprite item icons take their atlas from.
	public static MainManager KeepStartObjects(SaveData saveData)
	{
		MainManager mainManager = (MainManager)typeof(SaveData).GetField("mainManager", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(saveData);
		// Disabling before activation keeps MainManager's Start and Update from running.
		mainManager.enabled = false;
		mainManager.catAtlasList = mainManager.gameObject.AddComponent<CatAtlasList>();
		mainManager.gameObject.SetActive(true);
		mainManager.catAtlasList.normalSprite.atlas = new GameObject("Atlas").AddComponent<UIAtlas>();
		foreach (Component part in new Component[] { saveData, mainManager, saveData.oRMAccess, saveData.oRMAccessMst })
		{
			// Each part survives the next scene load.
			Object.DontDestroyOnLoad(part.gameObject);
		}
		return mainManager;
	}

	[Fact]
	public void SaveDataSavesThePlayersStateAndANewSaveDataLoadsIt()
	{
		SaveData first = NewSaveData(true);
		first.data.diamondPoint = 42;
		first.data.chancePoint = 3;
		first.oRMAccess.InsertDataItem(ORMAccess.CategoryType.Cat, 22, 0, 0, 0, 100, 0, ORMAccess.UseFlagType.Get);
		first.UpdateItemUseFlag(ORMAccess.CategoryType.Cat, 22, 0, ORMAccess.UseFlagType.Cage1);
		first.GetDressItem(DressUp.Type.head, 2);
		// Save writes to user.db, which NewSaveData(false) reopens without deleting, so the second
		// SaveData reads these values.
		first.Save();

		SaveData second = NewSaveData(false);

		Assert.Equal(42, second.data.diamondPoint);
		Assert.Equal(3, second.data.chancePoint);
		Assert.Contains(second.tbl_user_catList, cat => cat.item_id == 22 && cat.use_flag == (int)ORMAccess.UseFlagType.Cage1);
		Assert.Equal((int)SaveData.UseFlag.Have, second.GetDress(DressUp.Type.head, 2));
	}

	[Fact]
	public void ANewSavePutsItemOneOfEachRoomKindInTheCageOnce()
	{
		ORMAccess oRMAccess = NewUserDatabase();
		oRMAccess.InsertDataItem(ORMAccess.CategoryType.Bed, 3, 0, 0, 0, 0, 0, ORMAccess.UseFlagType.Use);

		// Waking twice checks that the default items are added only once: Window still has a
		// single row afterwards.
		NewSaveData(false);
		SaveData saveData = NewSaveData(false);

		Assert.Equal(1, saveData.oRMAccess.GetDataItemOne(ORMAccess.CategoryType.Food, ORMAccess.UseFlagType.Cage1).item_id);
		Assert.Single(saveData.oRMAccess.GetDataItemList(ORMAccess.CategoryType.Window));
		Assert.Empty(saveData.oRMAccess.GetDataItemList(ORMAccess.CategoryType.Board));
		// a kind that already has an item in use gets item 1 only to keep
		Assert.Equal((int)ORMAccess.UseFlagType.Have, saveData.oRMAccess.GetDataItemOne(ORMAccess.CategoryType.Bed, 1, 0).use_flag);
	}

	[Fact]
	public void TheLevelIsTheLastOneTheTotalStarsReach()
	{
		SaveData saveData = NewSaveData(true);
		saveData.data.stageStars = new List<int> { 3, 3, 3, 3, 2 };
		// Five stages giving 3+3+3+3+2 = 14 stars reach level 2. One more star (15) reaches level
		// 3, whose next level needs 27. Eighty stages of 3 stars (240) reach level 12, the top
		// level.
		saveData.SetLevelFromStar(false);
		Assert.Equal(2, saveData.data.level);

		saveData.data.stageStars.Add(1);
		saveData.SetLevelFromStar(false);
		Assert.Equal(3, saveData.data.level);
		Assert.Equal(27, saveData.nextLevel.star);

		saveData.data.stageStars = System.Linq.Enumerable.ToList(System.Linq.Enumerable.Repeat(3, 80));
		saveData.SetLevelFromStar(false);
		Assert.Equal(12, saveData.data.level);
		Assert.True(saveData.levelMax);
	}

	// Save inserts or updates each value by walking the stored rows, which must come back in Id order.
	[Fact]
	public void SavingOverAnOlderSaveKeepsEveryValue()
	{
		ORMAccess oRMAccess = NewUserDatabase();
		// Only three of the int and string rows exist before saving. After Save the int count
		// equals total, so the missing rows were inserted and the existing ones kept.
		oRMAccess.InsertDataInt2((int)SaveData.tbl_data_int_index.diamondPoint, 7);
		oRMAccess.InsertDataInt2((int)SaveData.tbl_data_int_index.chancePoint, 1);
		oRMAccess.InsertDataStr2((int)SaveData.tbl_data_str_index.userName, "tama");

		SaveData saveData = NewSaveData(false);
		saveData.data.hammerPoint = 2;
		saveData.Save();

		// The rows are indexed by tbl_data_int_index, which relies on them coming back in Id
		// order.
		List<Tbl_Data_Int> ints = saveData.oRMAccess.GetDataInt();
		Assert.Equal((int)SaveData.tbl_data_int_index.total, ints.Count);
		Assert.Equal(7, ints[(int)SaveData.tbl_data_int_index.diamondPoint].Data);
		Assert.Equal(2, ints[(int)SaveData.tbl_data_int_index.hammerPoint].Data);
		Assert.Equal("tama", saveData.oRMAccess.GetDataStr()[(int)SaveData.tbl_data_str_index.userName].Data);
	}


	// CatManager shows the total a stroke returns; the stroke belongs to one cat of its kind only.
	[Fact]
	public void AStrokeCountsForThatCatOnlyAndReturnsItsTotal()
	{
		ORMAccess oRMAccess = NewUserDatabase();
		// Two cats share item 3 with stroke counts 10 and 20, told apart by the value 0 or 1 given
		// before the 100.
		oRMAccess.InsertDataItem(ORMAccess.CategoryType.Cat, 3, 10, 0, 0, 100, 0, ORMAccess.UseFlagType.Cage1);
		oRMAccess.InsertDataItem(ORMAccess.CategoryType.Cat, 3, 20, 0, 1, 100, 0, ORMAccess.UseFlagType.Cage1);

		// One stroke on cat 0 returns 10 + 1 = 11, while cat 1 keeps its 20.
		Assert.Equal(11, oRMAccess.AddDataState(ORMAccess.CategoryType.Cat, 3, 0, (int)ORMAccess.Cat2Type.StrokeNum, 1));
		Assert.Equal(20, oRMAccess.GetDataItemOne(ORMAccess.CategoryType.Cat, 3, 1).state01);
	}
}
