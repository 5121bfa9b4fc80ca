using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class CageTests
{
	SaveData saveData;
	MainManager mainManager;

	public CageTests()
	{
		ServerTests.StartServer();
		PlayerPrefs.SetInt("CatTutorialFlagKey", 1);
		PlayerPrefs.SetInt("HelpFlagKey", 1);
		PlayerPrefs.SetInt("DressTutorialFlagKey", -1);
		Load(true);
	}

	// The Start scene's objects (SaveData with its databases, MainManager) made again, kept while the Cage scene loads.
	void Load(bool newSave)
	{
		Engine.Reset();
		saveData = DataLayerTests.NewSaveData(newSave);
		mainManager = (MainManager)typeof(SaveData).GetField("mainManager", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(saveData);
		mainManager.enabled = false;
		mainManager.catAtlasList = mainManager.gameObject.AddComponent<CatAtlasList>();
		mainManager.gameObject.SetActive(true);
		mainManager.catAtlasList.normalSprite.atlas = new GameObject("Atlas").AddComponent<UIAtlas>();
		foreach (Component part in new Component[] { saveData, mainManager, saveData.oRMAccess, saveData.oRMAccessMst })
		{
			UnityEngine.Object.DontDestroyOnLoad(part.gameObject);
		}
		UnityEngine.SceneManagement.SceneManager.LoadScene("Cage");
		Engine.Step();
	}

	static T Part<T>(string name, GameObject parent) where T : Component
	{
		GameObject gameObject = new GameObject(name);
		gameObject.transform.parent = parent.transform;
		return gameObject.AddComponent<T>();
	}

	// The Cage scene as the host builds it, after its first frame.
	static CageManager NewCage()
	{
		CageManager cage = Host.BuildCage();
		Engine.Step();
		return cage;
	}

	void Own(int catNo, int identityNo, int scale, ORMAccess.UseFlagType useFlag)
	{
		saveData.oRMAccess.InsertDataItem(ORMAccess.CategoryType.Cat, catNo, 0, 0, identityNo, scale, 0, useFlag);
		saveData.LoadUserCat();
	}

	static List<CatManager> ActiveCats(CageManager cage)
	{
		return cage.catList.Where(cat => cat.gameObject.activeSelf).ToList();
	}

	static CatIcon Icon(CageManager cage, int catNo)
	{
		return cage.catSelectWindow.catIconList.Single(icon => icon.catManager.catNo == catNo);
	}

	// Where a spot of the room is on the screen.
	static Vector2 At(Vector3 roomPosition)
	{
		return new Vector2(Screen.width / 2f + roomPosition.x, Screen.height / 2f + roomPosition.y);
	}

	// A finger held still on a spot: the touch camera tells what it is on each frame.
	static void Hold(Component target, Vector2 screen, float seconds)
	{
		for (float t = 0f; t < seconds; t += 1f / 60f)
		{
			Input.SetTouches(new Touch { position = screen, phase = TouchPhase.Stationary });
			target.SendMessage("TouchEventStationary");
			Engine.Step();
		}
	}

	static void Finger(Vector2 screen, TouchPhase phase)
	{
		Input.SetTouches(new Touch { position = screen, phase = phase });
		Engine.Step();
	}

	[Fact]
	public void TheRoomBuildsWithTheSavedCatsAndFurniture()
	{
		saveData.data.catCapacityCurrent = 2;
		Own(3, 0, 80, ORMAccess.UseFlagType.Cage1);
		Own(7, 0, 100, ORMAccess.UseFlagType.Get);
		Own(5, 0, 100, ORMAccess.UseFlagType.Cage1);
		Own(9, 0, 100, ORMAccess.UseFlagType.Cage1);
		saveData.oRMAccess.InsertDataItem(ORMAccess.CategoryType.Board, 2, -100, 120, 0, 0, (int)Item.CancelType.Old, ORMAccess.UseFlagType.Use);

		CageManager cage = NewCage();

		Assert.Equal(CageManager.CreateCatMax, cage.catList.Count);
		Assert.Equal(new[] { 3, 5 }, ActiveCats(cage).Select(cat => cat.catNo));
		Assert.Equal(0.8f, ActiveCats(cage)[0].scale);
		Assert.Equal(2, CageManager.catNum);
		Assert.Equal("bed_1", cage.bed.itemSprite.spriteName);
		Assert.Equal("bowl_1", cage.bowl.itemSprite.spriteName);
		Assert.Equal("board_2", cage.board.itemSprite.spriteName);
		Assert.Equal(new Vector3(-100f, 120f, 0f), cage.board.transform.localPosition);
		Assert.False(cage.ball.gameObject.activeSelf);
		Assert.Contains(cage.bed.stationaryMove, cage.moveItemList);
	}

	[Fact]
	public void StrokingACatCountsInTheDatabase()
	{
		saveData.data.catCapacityCurrent = 1;
		Own(3, 0, 100, ORMAccess.UseFlagType.Cage1);
		CageManager cage = NewCage();
		CatManager cat = ActiveCats(cage).Single();
		cat.ChangeMotion(CatManager.MotionType.None);

		cat.SendMessage("TouchEventDown");

		Assert.Equal(CatManager.MotionType.Stroke, cat.motionType);
		Assert.Equal(1, saveData.oRMAccess.GetDataItemOne(ORMAccess.CategoryType.Cat, 3, 0).state01);
		Assert.Equal(1, CatManager.StrokeNum);
		Assert.Equal(1, saveData.loginStrokeNum);
	}

	[Fact]
	public void AVisitedRoomShowsItsCatsAndFurnitureAndItsStrokesCountForTheFriend()
	{
		VisitManager.VisitMode = true;
		VisitManager.userOuchiInfo = new VisitManager.UserOuchiInfo
		{
			cats = new[] { new VisitManager.Cat { id = 4, s = 50 } },
			items = new[] { new VisitManager.Item { category = (int)ORMAccess.CategoryType.Bed, id = 3, x = 50, y = -100 } },
		};
		VisitManager.friendStrokeValue[(int)VisitManager.StrokeType.Stroke] = 0;
		try
		{
			CageManager cage = NewCage();
			CatManager cat = ActiveCats(cage).Single();
			cat.ChangeMotion(CatManager.MotionType.None);

			cat.SendMessage("TouchEventDown");

			Assert.Equal(new[] { 4f, 0.5f }, new[] { cat.catNo, cat.scale });
			Assert.Equal("bed_3", cage.bed.itemSprite.spriteName);
			Assert.Equal(new Vector3(50f, -100f, 0f), cage.bed.transform.localPosition);
			Assert.False(cage.bowl.gameObject.activeSelf);
			Assert.Equal(1, VisitManager.friendStrokeValue[(int)VisitManager.StrokeType.Stroke]);
			Assert.Equal(0, CatManager.StrokeNum);
		}
		finally
		{
			VisitManager.VisitMode = false;
			VisitManager.userOuchiInfo = null;
		}
	}

	[Fact]
	public void AFurnitureDragSavesItsNewPosition()
	{
		CageManager cage = NewCage();
		Vector3 from = cage.bed.transform.localPosition;
		Vector3 to = new Vector3(-120f, 100f, from.z);

		Hold(cage.bed, At(from), 0.7f);
		Assert.True(cage.bed.stationaryMove.catchFlag);
		Finger(At(to), TouchPhase.Moved);
		Finger(At(to), TouchPhase.Ended);
		Engine.Step();

		Assert.False(cage.bed.stationaryMove.catchFlag);
		Tbl_User_Item bed = saveData.oRMAccess.GetDataItemOne(ORMAccess.CategoryType.Bed, 1, 0);
		Assert.Equal(new[] { -120, 100, (int)Item.CancelType.Old }, new[] { bed.state01, bed.state02, bed.state05 });
		Assert.True(mainManager.updateUserOuchiInfo);

		Load(false);
		Assert.Equal(to, NewCage().bed.transform.localPosition);
	}

	[Fact]
	public void FeedingFillsTheBowlAndACatEats()
	{
		saveData.data.catCapacityCurrent = 1;
		Own(3, 0, 100, ORMAccess.UseFlagType.Cage1);
		CageManager cage = NewCage();
		CatManager cat = ActiveCats(cage).Single();

		cage.bowl.SendMessage("TouchEventDown");
		Assert.Equal("food_1_2", cage.bowl.foodSprite.spriteName);

		// the cat stays by the bowl until, done with what it does, it takes to the food
		Assert.True(Engine.RunUntil(() =>
		{
			cat.transform.localPosition = cage.bowl.transform.localPosition;
			return cat.motionType == CatManager.MotionType.Eat;
		}, 120f));
		Assert.Equal("food_1_3", cage.bowl.foodSprite.spriteName);
		Assert.Equal(1, saveData.oRMAccess.GetDataItemOne(ORMAccess.CategoryType.Cat, 3, 0).state02);
	}

	[Fact]
	public void TwoCatsMixedGiveAKittenAfterTheWait()
	{
		Own(3, 0, 100, ORMAccess.UseFlagType.Get);
		Own(5, 0, 100, ORMAccess.UseFlagType.Get);
		CageManager cage = NewCage();
		CatSelectWindow select = cage.catSelectWindow;
		CouplingCheckWindow coupling = select.couplingCheckWindow;

		select.OpenCoupling();
		Icon(cage, 3).SelectCat();
		Icon(cage, 5).SelectCat();
		select.SendMessage("OpenCouplingDes");
		Assert.True(coupling.startButton.activeSelf);
		Assert.False(coupling.shorteningButton.activeSelf);
		select.SendMessage("StartCoupling");
		Assert.Equal((int)ORMAccess.UseFlagType.Coupling, saveData.oRMAccess.GetDataItemOne(ORMAccess.CategoryType.Cat, 5, 0).use_flag);

		Assert.True(Engine.RunUntil(() => coupling.window.openFlag, 2f));
		Assert.True(coupling.shorteningButton.activeSelf);
		Assert.False(coupling.finishButton.activeSelf);
		// twelve hours in one frame (and one fixed step)
		Time.fixedDeltaTime = SaveData.CouplingTime;
		Engine.Step(SaveData.CouplingTime);
		Engine.Step();
		Assert.True(coupling.finishButton.activeSelf);

		select.SendMessage("FinishCoupling");

		List<Tbl_User_Item> cats = saveData.oRMAccess.GetDataItemList(ORMAccess.CategoryType.Cat);
		Tbl_User_Item kitten = cats.Last();
		Assert.Equal(3, cats.Count);
		Assert.Contains(kitten.item_id, new[] { 3, 5, 18, 19, 20, 21 });
		Assert.InRange(kitten.state04, 50, 100);
		Assert.Equal(kitten.item_id, coupling.babyIcon.catNo);
		Assert.All(cats.Take(2), parent => Assert.Equal((int)ORMAccess.UseFlagType.Get, parent.use_flag));
	}

	[Fact]
	public void ARenamedCatKeepsItsNameAfterReload()
	{
		Own(3, 0, 100, ORMAccess.UseFlagType.Get);
		CageManager cage = NewCage();
		CatManager iconCat = Icon(cage, 3).catManager;

		Hold(iconCat, Vector2.zero, 0.6f);
		Assert.True(cage.catStatusWindow.catStatusWindow.openFlag);
		cage.catStatusWindow.SendMessage("OpenCatNameInputWindow");
		cage.catStatusWindow.catNameInputWindow.inputName.value = "Tama";
		cage.catStatusWindow.catNameInputWindow.SendMessage("SaveUserName");

		Load(false);
		Assert.Equal("Tama", Icon(NewCage(), 3).nameLabel.text);
	}

	[Fact]
	public void AHamsterPartEquippedIsSaved()
	{
		saveData.GetDressItem(DressUp.Type.head, 2);
		CageManager cage = NewCage();
		GameObject root = new GameObject("DressUp");
		root.SetActive(false);
		HamsterAnimation hamster = Hamster(cage, root);
		DressUpWindow window = Part<DressUpWindow>("DressUpWindow", root);
		window.hamsterAnimation = hamster;
		DressUpItem item = Part<DressUpItem>("DressUpItem", window.gameObject);
		item.cageManager = cage;
		item.dressUpWindow = window;
		item.hamsterAnimation = Hamster(cage, item.gameObject);
		item.itemSprite = Part<UISprite>("ItemSprite", item.gameObject);
		item.checkSprite = Part<UISprite>("Check", item.gameObject);
		item.newSprite = new GameObject("New");
		item.newSprite.transform.parent = item.transform;
		window.dressUpItemBase = item;
		root.SetActive(true);
		Engine.Step();

		window.dressUpItemList.Single(slot => slot.itemNo == 2).SendMessage("Click");
		Engine.Step();

		Assert.Equal((int)SaveData.UseFlag.Use, saveData.GetDress(DressUp.Type.head, 2));
		Assert.Equal((int)SaveData.UseFlag.Use, saveData.oRMAccess.GetDataItemOne(ORMAccess.CategoryType.HeadDress, 2).use_flag);
		Assert.Equal("head_2", hamster.dressSpriteList[(int)DressUp.Type.head].spriteName);
		Assert.True(hamster.dressSpriteList[(int)DressUp.Type.head].gameObject.activeSelf);
		Assert.False(hamster.dressSpriteList[(int)DressUp.Type.tail].gameObject.activeSelf);
		Assert.True(window.dressUpItemList.Single(slot => slot.itemNo == 2).checkSprite.gameObject.activeSelf);
	}

	// The hamster with a sprite for each part, under its own parent.
	static HamsterAnimation Hamster(CageManager cage, GameObject parent)
	{
		GameObject holder = new GameObject("HamsterParent");
		holder.transform.parent = parent.transform;
		HamsterAnimation hamster = Part<HamsterAnimation>("Hamster", holder);
		hamster.animationFlag = true;
		hamster.cageManager = cage;
		hamster.catSprite = Part<UISprite>("Sprite", hamster.gameObject);
		hamster.boxCollider = hamster.gameObject.AddComponent<BoxCollider>();
		for (int i = 0; i < (int)DressUp.Type.total; i++)
		{
			hamster.dressSpriteList.Add(Part<UISprite>(((DressUp.Type)i).ToString(), hamster.gameObject));
		}
		return hamster;
	}

	[Fact]
	public void TheLevelUpPopupGivesItsDiamonds()
	{
		saveData.data.stageStars = Enumerable.Repeat(3, 9).ToList();
		saveData.data.level = 3;
		saveData.LoadLevel();
		saveData.data.diamondPoint = 10;
		saveData.data.chancePoint = 1;
		NewCage();
		GameObject levelUpObject = new GameObject("LevelUpManager");
		LevelUpManager levelUp = levelUpObject.AddComponent<LevelUpManager>();
		levelUp.levelUpWindow = Part<MessageWindow>("LevelUpWindow", levelUpObject);
		levelUp.levelUpWindow.window.SetActive(false);

		levelUp.LevelUp();
		levelUp.Open();

		Assert.True(levelUp.levelUpWindow.openFlag);
		Assert.Equal("3　→　4", levelUp.levelText.text);
		Assert.Equal("x 2", levelUp.itemNumText.text);
		Assert.Equal(12, saveData.data.diamondPoint);
		Assert.Equal(5, saveData.data.chancePoint);
		Assert.Equal(4, saveData.data.level);
		Load(false);
		Assert.Equal(12, saveData.data.diamondPoint);
	}
}
