/*
 * Drives the Cage scene, the player's room, through the test host and checks what the room shows
 * and what it writes to the save. The constructor starts the test server, sets the PlayerPrefs
 * keys whose absence (see the first-visit test) brings up the help and the house-name prompt, and
 * calls Load. Load resets the engine, makes a fresh SaveData and MainManager kept across scene
 * loads, and loads the Cage scene. Tests put cats and furniture into the save's item table before
 * NewCage builds the room, then touch it through Finger, Hold, Touch and Stand, which place
 * fingers in screen space via At. To check that something was saved, a test calls Load(false) and
 * builds the room again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class CageTests
{
	/// <summary>
	/// Both fields are replaced by every Load, so after Load(false) a test must read them again
	/// rather than keep earlier references.
	/// </summary>
	SaveData saveData;
	MainManager mainManager;

	public CageTests()
	{
		ServerTests.StartServer();
		// Marks the help, the cat tutorial and the house name as already done; the first-visit
		// test deletes three of these keys to see the room as a newcomer does.
		PlayerPrefs.SetInt("CatTutorialFlagKey", 1);
		PlayerPrefs.SetInt("HelpFlagKey", 1);
		PlayerPrefs.SetInt("DressTutorialFlagKey", -1);
		PlayerPrefs.SetInt("AlreadyNameInputFlag", 1);
		Load(true);
	}

	// The Start scene's objects (SaveData with its databases, MainManager) made again, kept while the Cage scene loads; the player
	// has cleared a stage, as one who reaches the room has (the top bar shows the room's buttons then).
	void Load(bool newSave)
	{
		Engine.Reset();
		saveData = DataLayerTests.NewSaveData(newSave);
		// Without a cleared stage the top bar lacks the buttons that Click looks up by name, and
		// GameObject.Find would return null.
		saveData.data.stageStars = new List<int> { 3 };
		mainManager = DataLayerTests.KeepStartObjects(saveData);
		UnityEngine.SceneManagement.SceneManager.LoadScene("Cage");
		// One frame so the scene load takes effect before a test inserts items or builds the room.
		Engine.Step();
	}

	// The Cage scene as the host builds it, after its first frames (the cats its first frame makes start on the next).
	static CageManager NewCage()
	{
		CageManager cage = Host.BuildCage();
		Engine.Step();
		Engine.Step();
		return cage;
	}

	void Own(int catNo, int identityNo, int scale, ORMAccess.UseFlagType useFlag)
	{
		// The five ints after the item id fill state01 to state05, as the asserts read them back:
		// for a cat, state01 is strokes, state02 meals, state03 identityNo and state04 scale in
		// percent (80 becomes CatManager.scale 0.8). LoadUserCat must follow each insert so
		// SaveData's cat list has the row before NewCage reads it.
		saveData.oRMAccess.InsertDataItem(ORMAccess.CategoryType.Cat, catNo, 0, 0, identityNo, scale, 0, useFlag);
		saveData.LoadUserCat();
	}

	static List<CatManager> ActiveCats(CageManager cage)
	{
		// The room always makes CreateCatMax cats and switches on only those placed, so the
		// inactive ones are filtered out; the order is catList's.
		return cage.catList.Where(cat => cat.gameObject.activeSelf).ToList();
	}

	static CatIcon Icon(CageManager cage, int catNo)
	{
		// Single throws when the picker has no icon for the cat number or more than one.
		return cage.catSelectWindow.catIconList.Single(icon => icon.catManager.catNo == catNo);
	}

	// Where a spot of the room is on the screen.
	static Vector2 At(Vector3 roomPosition)
	{
		// Puts the room's origin at the screen centre with one room unit a pixel: Free (-150, 100)
		// lands 150 pixels left of and 100 pixels above the centre (Unity screen y grows upward).
		return new Vector2(Screen.width / 2f + roomPosition.x, Screen.height / 2f + roomPosition.y);
	}

	// A spot of the room with no furniture on it.
	static readonly Vector3 Free = new Vector3(-150f, 100f, 0f);

	// A finger put on a spot and held still: the cat camera tells what is there on each frame.
	static void Hold(Vector2 screen, float seconds)
	{
		// One Began frame, then one Stationary frame for each 1/60 s asked for: 0.7 s gives about
		// 42 (float accumulation can add one), enough for the furniture's long press.
		Finger(screen, TouchPhase.Began);
		for (float t = 0f; t < seconds; t += 1f / 60f)
		{
			Input.SetTouches(new Touch { position = screen, phase = TouchPhase.Stationary });
			Engine.Step();
		}
	}

	static void Finger(Vector2 screen, TouchPhase phase)
	{
		// Every call is its own frame, so two Began calls in a row are two separate taps, as the
		// double-tap test needs.
		Input.SetTouches(new Touch { position = screen, phase = phase });
		Engine.Step();
	}

	// A cat standing still on the free spot (where it is the one a touch finds).
	static void Stand(CatManager cat)
	{
		// Motion is stopped first so a walk can't carry the cat off the spot before the touch;
		// only x and y are moved, z stays as the room set it.
		cat.ChangeMotion(CatManager.MotionType.None);
		cat.transform.localPosition = new Vector3(Free.x, Free.y, cat.transform.localPosition.z);
	}

	static void Touch(CatManager cat)
	{
		// Stand first, so the Began touch at Free lands on this cat rather than on bare floor.
		Stand(cat);
		Finger(At(Free), TouchPhase.Began);
	}

	static void Click(string button)
	{
		// SendMessage calls OnClick on the object's components directly, bypassing the touch path
		// that Host.Command("tap ...") uses; GameObject.Find sees only active objects, so the
		// button must be showing.
		GameObject.Find(button).SendMessage("OnClick");
	}

	static ShopItem Row(ShopWindow shop, BuyDiamondButton.ItemType itemType)
	{
		return shop.shopItemList.Single(row => row.itemType == itemType);
	}

	[Fact]
	public void TheRoomBuildsWithTheSavedCatsAndFurniture()
	{
		// Room for two: of the three cats marked Cage1, the first two inserted (3 and 5) come out
		// active and 9 stays off; 7, only owned (Get), is never placed.
		saveData.data.catCapacityCurrent = 2;
		Own(3, 0, 80, ORMAccess.UseFlagType.Cage1);
		Own(7, 0, 100, ORMAccess.UseFlagType.Get);
		Own(5, 0, 100, ORMAccess.UseFlagType.Cage1);
		Own(9, 0, 100, ORMAccess.UseFlagType.Cage1);
		// A board in use at (-100, 120), state05 Old; no bed or bowl row is inserted, yet the
		// asserts expect the room to show bed_1 and bowl_1.
		saveData.oRMAccess.InsertDataItem(ORMAccess.CategoryType.Board, 2, -100, 120, 0, 0, (int)Item.CancelType.Old, ORMAccess.UseFlagType.Use);

		CageManager cage = NewCage();

		Assert.Equal(CageManager.CreateCatMax, cage.catList.Count);
		Assert.Equal(new[] { 3, 5 }, ActiveCats(cage).Select(cat => cat.catNo));
		Assert.Equal(0.8f, ActiveCats(cage)[0].scale);
		Assert.Equal(2, CageManager.catNum);
		Assert.Equal("bed_1", cage.bed.itemSprite.spriteName);
		Assert.Equal("bowl_1", cage.bowl.itemSprite.spriteName);
		Assert.Equal("board_2", cage.board.itemSprite.spriteName);
		// Assert.Equal goes through Vector3.Equals, which compares each component exactly, so z
		// must be 0 too.
		Assert.Equal(new Vector3(-100f, 120f, 0f), cage.board.transform.localPosition);
		Assert.False(cage.ball.gameObject.activeSelf);
		Assert.Contains(cage.bed.stationaryMove, cage.moveItemList);
	}

	[Fact]
	public void ATouchOnACatStrokesIt()
	{
		saveData.data.catCapacityCurrent = 1;
		Own(3, 0, 100, ORMAccess.UseFlagType.Cage1);
		CageManager cage = NewCage();
		CatManager cat = ActiveCats(cage).Single();

		Touch(cat);

		// One touch counts in four places: the cat's motion, its saved state01, the static
		// StrokeNum and SaveData's login count.
		Assert.Equal(CatManager.MotionType.Stroke, cat.motionType);
		Assert.Equal(1, saveData.oRMAccess.GetDataItemOne(ORMAccess.CategoryType.Cat, 3, 0).state01);
		Assert.Equal(1, CatManager.StrokeNum);
		Assert.Equal(1, saveData.loginStrokeNum);
	}

	[Fact]
	public void AVisitedRoomShowsItsCatsAndFurnitureAndItsStrokesCountForTheFriend()
	{
		// VisitMode and userOuchiInfo are static and outlive the test, hence the finally below;
		// the friend's stroke count is zeroed first for the same reason.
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
			Vector3 bed = cage.bed.transform.localPosition;

			Touch(cat);

			// The visited cat's s is a percentage like state04: 50 gives scale 0.5.
			Assert.Equal(new[] { 4f, 0.5f }, new[] { cat.catNo, cat.scale });
			Assert.Equal("bed_3", cage.bed.itemSprite.spriteName);
			Assert.Equal(new Vector3(50f, -100f, 0f), bed);
			Assert.False(cage.bowl.gameObject.activeSelf);
			Assert.Equal(1, VisitManager.friendStrokeValue[(int)VisitManager.StrokeType.Stroke]);
			// In a visit the stroke goes to the friend's count, and the player's StrokeNum stays
			// 0.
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
		// from.z is kept so the reloaded position can equal `to` exactly under Assert.Equal.
		Vector3 to = new Vector3(-120f, 100f, from.z);

		// Only a held press picks the bed up (catchFlag); the Moved and Ended touches then drop it
		// at the new spot, and one more frame lets the drop be saved.
		Hold(At(from), 0.7f);
		Assert.True(cage.bed.stationaryMove.catchFlag);
		Finger(At(to), TouchPhase.Moved);
		Finger(At(to), TouchPhase.Ended);
		Engine.Step();

		Assert.False(cage.bed.stationaryMove.catchFlag);
		Tbl_User_Item bed = saveData.oRMAccess.GetDataItemOne(ORMAccess.CategoryType.Bed, 1, 0);
		// For furniture, state01 and state02 hold the x and y, and state05 keeps Old.
		Assert.Equal(new[] { -120, 100, (int)Item.CancelType.Old }, new[] { bed.state01, bed.state02, bed.state05 });
		Assert.True(mainManager.updateUserOuchiInfo);

		// Reloading rebuilds the Start objects on the same save, so the new room must read the
		// stored position.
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
		Stand(cat);

		Finger(At(cage.bowl.transform.localPosition), TouchPhase.Began);
		// A touch on the bowl fills it (food_1_2); once a cat eats, the sprite turns to food_1_3
		// and the cat's state02 counts the meal.
		Assert.Equal("food_1_2", cage.bowl.foodSprite.spriteName);

		// the cat stays by the bowl until, done with what it does, it takes to the food
		Assert.True(Engine.RunUntil(() =>
		{
			// Reset on every check, so however the cat wanders meanwhile it is back at the bowl
			// within one frame; the wait allows up to 120 seconds.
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

		// the picker, switched to picking a pair
		Host.Command("tap CatSelectButton");
		Host.Command("tap BabyButton");
		// The icons are built after the picker opens, so this waits for both the pair mode and cat
		// 3's icon.
		Assert.True(Engine.RunUntil(() => select.couplingFlag && GameObject.Find("CatIcon3_0") != null, 2f));
		Host.Command("tap CatIcon3_0");
		Host.Command("tap CatIcon5_0");
		// the pair's mix button shows on the next frame
		Engine.Step();
		Host.Command("tap CouplingButton");
		Assert.True(coupling.startButton.activeSelf);
		Assert.False(coupling.shorteningButton.activeSelf);
		Host.Command("tap CouplingStartButton");
		// Starting marks the second cat Coupling at once, before the window opens.
		Assert.Equal((int)ORMAccess.UseFlagType.Coupling, saveData.oRMAccess.GetDataItemOne(ORMAccess.CategoryType.Cat, 5, 0).use_flag);

		Assert.True(Engine.RunUntil(() => coupling.window.openFlag, 2f));
		Assert.True(coupling.shorteningButton.activeSelf);
		Assert.False(coupling.finishButton.activeSelf);
		// twelve hours in one frame (and one fixed step)
		Time.fixedDeltaTime = SaveData.CouplingTime;
		Engine.Step(SaveData.CouplingTime);
		// A second, ordinary frame lets the window show the finish button for the elapsed wait.
		Engine.Step();
		Assert.True(coupling.finishButton.activeSelf);

		Host.Command("tap CouplingFinishButton");

		List<Tbl_User_Item> cats = saveData.oRMAccess.GetDataItemList(ORMAccess.CategoryType.Cat);
		Tbl_User_Item kitten = cats.Last();
		// Two parents plus the kitten, which is appended last.
		Assert.Equal(3, cats.Count);
		// The kitten is one of the parents' numbers or one of 18 to 21, with a scale of 50 to 100
		// percent; both parents go back to Get.
		Assert.Contains(kitten.item_id, new[] { 3, 5, 18, 19, 20, 21 });
		Assert.InRange(kitten.state04, 50, 100);
		Assert.Equal(kitten.item_id, coupling.babyIcon.catNo);
		Assert.All(cats.Take(2), parent => Assert.Equal((int)ORMAccess.UseFlagType.Get, parent.use_flag));
	}

	// a long press on a cat's icon in the picker opens its profile, where the cat is named
	[Fact]
	public void ARenamedCatKeepsItsNameAfterReload()
	{
		Own(3, 0, 100, ORMAccess.UseFlagType.Get);
		CageManager cage = NewCage();
		Vector2 icon = At(Icon(cage, 3).catManager.transform.position);
		Host.Command("tap CatSelectButton");

		// A drag from a point to the same point over 0.6 s is a long press; {0:0} writes whole
		// pixels, so an x of 412.6 becomes 413.
		Host.Command(string.Format("drag {0:0} {1:0} {0:0} {1:0} 0.6", icon.x, icon.y));
		Assert.True(cage.catStatusWindow.catStatusWindow.openFlag);
		Host.Command("tap CatNameButton");
		// NGUI runs the input's onChange as the player types: '&' and '_' are taken out at once
		Host.Command("type CatNameInput Ta_m&a");
		Host.Command("tap CatNameOkButton");

		// Checked after a reload, so the name read back is the stored one and not only the label
		// set this session.
		Load(false);
		Assert.Equal("Tama", Icon(NewCage(), 3).nameLabel.text);
	}

	// a kitten's profile (a long press at the centre of its icon, the second in the picker) reads its name and strokes, and offers
	// a give-away that is asked: "no" keeps the kitten; "yes" walks it to the other house, gives it away for a diamond and loads
	// the room again
	[Fact]
	public void AKittenGivenAwayLeavesForADiamond()
	{
		Own(1, 0, 100, ORMAccess.UseFlagType.Get);
		// Cat 2 saved with state01 7, which the profile shows as strokeNumLabel, and state04 50.
		saveData.oRMAccess.InsertDataItem(ORMAccess.CategoryType.Cat, 2, 7, 0, 0, 50, 0, ORMAccess.UseFlagType.Get);
		saveData.oRMAccess.UpdateName(ORMAccess.CategoryType.Cat, 2, 0, "Mike");
		saveData.LoadUserCat();
		int diamonds = saveData.data.diamondPoint;
		// Scene changes go through SceneManager2, so the give-away's reload needs one in the
		// scene.
		new GameObject("SceneManager2").AddComponent<SceneManager2>();
		CageManager cage = null;
		// The builder runs when the Cage scene is loaded again; NewCage calls Host.BuildCage
		// itself, so `cage` stays null until the give-away reloads the room, which the wait below
		// watches.
		Engine.RegisterScene("Cage", () => cage = Host.BuildCage());
		CageManager first = NewCage();
		Vector2 icon = At(Icon(first, 2).catManager.transform.position);
		Host.Command("tap CatSelectButton");
		Host.Command(string.Format("drag {0:0} {1:0} {0:0} {1:0} 0.6", icon.x, icon.y));
		// Look lists the shown labels as "name: text" lines; wrapping in newlines makes each
		// Contains match a whole line.
		string shown = StageTests.Look();
		Assert.Contains("\ncatNameLabel: Mike\n", shown);
		Assert.Contains("\nstrokeNumLabel: 7\n", shown);

		Host.Command("tap GoodByeButton");
		Host.Command("tap GoodByeNoButton");
		// "No" closes the question; the cat stays Get.
		Assert.True(Engine.RunUntil(() => GameObject.Find("GoodByeYesButton") == null, 2f));
		Assert.Equal((int)ORMAccess.UseFlagType.Get, saveData.oRMAccess.GetDataItemOne(ORMAccess.CategoryType.Cat, 2, 0).use_flag);
		Host.Command("tap GoodByeButton");
		Host.Command("tap GoodByeYesButton");

		// Up to 15 seconds for the walk to the other house and the reload.
		Assert.True(Engine.RunUntil(() => cage != null, 15f));
		Assert.Equal((int)ORMAccess.UseFlagType.Sell, saveData.oRMAccess.GetDataItemOne(ORMAccess.CategoryType.Cat, 2, 0).use_flag);
		Assert.Equal(diamonds + 1, saveData.data.diamondPoint);
	}

	[Fact]
	public void AHamsterPartEquippedIsSaved()
	{
		// Gives the player head item 2, which the dress-up window then lists.
		saveData.GetDressItem(DressUp.Type.head, 2);
		new GameObject("SceneManager2").AddComponent<SceneManager2>();
		CageManager cage = null;
		Engine.RegisterScene("Cage", () => cage = Host.BuildCage());
		try
		{
			// the top bar's dress-up button loads the room again as the hamster's
			NewCage();
			// The dress-up button reloads the room as the hamster's, so the registered builder
			// sets `cage` to the new room that the wait below watches for.
			Click("DressUpSceneButton");
			Assert.True(Engine.RunUntil(() => cage != null && GameObject.Find("DressUpButton") != null, 3f));
			HamsterAnimation hamster = cage.hamsterAnimation;
			Assert.Empty(ActiveCats(cage));
			Click("DressUpButton");
			Engine.Step();
			DressUpWindow window = cage.catSelectWindow.header.dressUpWindow.window.GetComponent<DressUpWindow>();

			window.dressUpItemList.Single(slot => slot.itemNo == 2).SendMessage("OnClick");
			Engine.Step();

			// Equipping is saved twice: SaveData's dress flag and the head-dress row in the item
			// table.
			Assert.Equal((int)SaveData.UseFlag.Use, saveData.GetDress(DressUp.Type.head, 2));
			Assert.Equal((int)SaveData.UseFlag.Use, saveData.oRMAccess.GetDataItemOne(ORMAccess.CategoryType.HeadDress, 2).use_flag);
			Assert.True(hamster.gameObject.activeInHierarchy);
			Assert.Equal("head_2", hamster.dressSpriteList[(int)DressUp.Type.head].spriteName);
			Assert.True(hamster.dressSpriteList[(int)DressUp.Type.head].gameObject.activeSelf);
			Assert.False(hamster.dressSpriteList[(int)DressUp.Type.tail].gameObject.activeSelf);
			Assert.True(window.dressUpItemList.Single(slot => slot.itemNo == 2).checkSprite.gameObject.activeSelf);
		}
		finally
		{
			// DressUpScene is static; cleared so later tests build the cats' room.
			CageManager.DressUpScene = false;
		}
	}

	[Fact]
	public void AFirstVisitShowsTheHelpThenAsksTheHouseNameWhichIsSaved()
	{
		PlayerPrefs.DeleteKey("HelpFlagKey");
		PlayerPrefs.DeleteKey("CatTutorialFlagKey");
		PlayerPrefs.DeleteKey("AlreadyNameInputFlag");
		CageManager cage = NewCage();
		HelpManager help = cage.catHelpManager;
		Assert.True(help.helpPaper.activeSelf);
		Assert.False(cage.nameInputMessageWindowPanel.openFlag);

		// Pages through until the next button hides on the last page; the end button then closes
		// the help, and only then is the house name asked.
		while (help.nextPaperButton.gameObject.activeSelf)
		{
			help.nextPaperButton.SendMessage("OnClick");
		}
		help.endObject.SendMessage("OnClick");
		Assert.False(help.helpPaper.activeSelf);
		Assert.True(cage.nameInputMessageWindowPanel.openFlag);
		Host.Command("type HouseNameInput たまのおうち");
		Click("HouseNameOkButton");

		// After the reload the name must come from the save, and the prompt must not open again.
		Load(false);
		Assert.Equal("たまのおうち", saveData.data.userName);
		Assert.False(NewCage().nameInputMessageWindowPanel.openFlag);
	}

	// The achievement of 10 strokes: its popup on the tenth, then its reward in the list, claimed once.
	[Fact]
	public void TenStrokesOpenTheAchievementAndItsRewardIsClaimedOnce()
	{
		saveData.data.catCapacityCurrent = 1;
		// Nine strokes already saved, so the one touch below is the tenth.
		saveData.oRMAccess.InsertDataItem(ORMAccess.CategoryType.Cat, 3, 9, 0, 0, 100, 0, ORMAccess.UseFlagType.Cage1);
		saveData.LoadUserCat();
		int diamonds = saveData.data.diamondPoint;
		CageManager cage = NewCage();

		Touch(ActiveCats(cage).Single());
		Assert.True(cage.unlockManager.unlockWindow.openFlag);
		Click("UnlockOkButton");
		Click("AchieveButton");
		Assert.True(cage.achieveManager.achieveWindow.openFlag);
		AchieveBase row = cage.achieveManager.achieveFrameList.Single(frame => frame.achieve.achieveType == AchieveManager.AchieveType.Stroke);
		Assert.True(row.getButton.activeSelf);
		// Clicked twice, yet the asserts expect one diamond and strokeAchieveId 1: the reward is
		// taken once.
		row.getButton.SendMessage("OnClick");
		row.getButton.SendMessage("OnClick");

		Assert.Equal(diamonds + 1, saveData.data.diamondPoint);
		Assert.Equal(1, saveData.data.strokeAchieveId);
		Assert.True(cage.achieveManager.getItemWindow.openFlag);
		Assert.DoesNotContain(cage.achieveManager.achieveFrameList, frame => frame.getButton.activeSelf && frame.achieve.achieveType == AchieveManager.AchieveType.Stroke);
	}

	[Fact]
	public void AFullRoomRefusesANewCatAndOffersOneMorePlace()
	{
		saveData.data.catCapacityCurrent = 1;
		Own(3, 0, 100, ORMAccess.UseFlagType.Cage1);
		Own(5, 0, 100, ORMAccess.UseFlagType.Get);
		CageManager cage = NewCage();
		Click("CatSelectButton");

		// With room for one and cat 3 already in it, cat 5's icon adds nothing and opens the offer
		// of a second place.
		Icon(cage, 5).SendMessage("OnClick");

		Assert.Equal(new[] { 3 }, ActiveCats(cage).Select(cat => cat.catNo));
		Assert.Equal((int)ORMAccess.UseFlagType.Get, saveData.oRMAccess.GetDataItemOne(ORMAccess.CategoryType.Cat, 5, 0).use_flag);
		BuyDiamondWindow buyWindow = cage.catSelectWindow.button.buyDiamondWindow;
		Assert.True(buyWindow.window.openFlag);
		Assert.Equal((int)BuyDiamondButton.ItemType.CatCapacity2, buyWindow.itemNo);
	}

	// A bed bought with diamonds in the furniture shop: its row offers to place it, and placed it is the room's bed instead of
	// the one in use.
	[Fact]
	public void TheFurnitureShopPlacesABoughtItem()
	{
		saveData.data.diamondPoint = 20;
		CageManager cage = NewCage();
		Click("FurnitureShopButton");
		// One frame so the shop's rows exist before Row looks them up.
		Engine.Step();
		ShopItem bed = Row(cage.furniturShopWindow, BuyDiamondButton.ItemType.Bed2);

		bed.buyDiamondButton.SendMessage("OnClick");
		Click("BuyWindowYes");
		Engine.Step();
		Assert.True(bed.useButton.activeSelf);
		bed.useButton.SendMessage("OnClick");

		Assert.Equal(20 - BuyDiamondButton.GetPrice(BuyDiamondButton.ItemType.Bed2), saveData.data.diamondPoint);
		Assert.Equal("bed_2", cage.bed.itemSprite.spriteName);
		Assert.Equal((int)ORMAccess.UseFlagType.Use, saveData.oRMAccess.GetDataItemOne(ORMAccess.CategoryType.Bed, 2).use_flag);
		// The bed that was in use goes back to Get, and only Bed2's row keeps useFlag.
		Assert.Equal((int)ORMAccess.UseFlagType.Get, saveData.oRMAccess.GetDataItemOne(ORMAccess.CategoryType.Bed, 1).use_flag);
		Assert.True(bed.useFlag);
		Assert.False(Row(cage.furniturShopWindow, BuyDiamondButton.ItemType.Bed1).useFlag);
	}

	[Fact]
	public void AFurnitureShopTabShowsTheItemsOfItsCategory()
	{
		CageManager cage = NewCage();
		Click("FurnitureShopButton");
		ShopWindow shop = cage.furniturShopWindow;
		TabItem bowlTab = shop.tabItemList.Single(tab => tab.category == BuyDiamondWindow.Category.Bowl);

		bowlTab.SendMessage("OnClick");

		// BowlMax consecutive ItemType values from Bowl1, so the bowl items must be numbered one
		// after another in the enum; the active rows must match them in this order.
		IEnumerable<BuyDiamondButton.ItemType> bowls = Enumerable.Range((int)BuyDiamondButton.ItemType.Bowl1, BuyDiamondWindow.BowlMax).Select(i => (BuyDiamondButton.ItemType)i);
		Assert.Equal(bowls, shop.shopItemList.Where(row => row.gameObject.activeSelf).Select(row => row.itemType));
		Assert.Equal(Color.white, bowlTab.tabSprite.color);
		// The chosen tab is white and the others gray.
		Assert.Equal(Color.gray, shop.tabItemList.Single(tab => tab.category == BuyDiamondWindow.Category.Bed).tabSprite.color);
	}

	[Fact]
	public void TheTopBarShowsTheLivesAndDiamondsOfSaveData()
	{
		saveData.data.chancePoint = 7;
		saveData.data.diamondPoint = 42;
		Header header = NewCage().catSelectWindow.header;
		// With 7 lives the timer label shows "+2" instead of a countdown.
		Assert.Equal("+2", header.timerLabel.text);
		Assert.Equal("42", header.diamondNum.text);

		saveData.data.chancePoint = 3;
		saveData.data.addChanceTimer = 125;
		Engine.Step();
		// Below that, the label counts down addChanceTimer as minutes and seconds: 125 s shows as
		// 2 minutes 5 seconds, "02:05".
		Assert.Equal("02:05", header.timerLabel.text);
	}

	/// <summary>
	/// Maps a shop category to the count SaveData.Data holds for it; a category outside the five
	/// throws with its name.
	/// </summary>
	internal static int Held(SaveData.Data data, BuyDiamondWindow.Category category)
	{
		switch (category)
		{
			case BuyDiamondWindow.Category.Coin: return data.coinNum;
			case BuyDiamondWindow.Category.Hammer: return data.hammerPoint;
			case BuyDiamondWindow.Category.LifeUp: return data.chancePoint;
			case BuyDiamondWindow.Category.Diamond: return data.diamondPoint;
			case BuyDiamondWindow.Category.Bomb: return data.bombPoint;
		}
		throw new ArgumentException(category.ToString());
	}

	[Fact]
	public void TheScreenshotIsShared()
	{
		NewCage();
		// Counts the action-105 posts already received, so the wait at the end looks for a new
		// one.
		int actions = GameServer.Received("InsertUserAction").Count(form => form["action_category"] == "105");
		// the top bar's button in the room
		Click("ScreenShotButton");
		MessageWindow window = GameObject.Find("ScreenShotWindow").GetComponent<MessageWindow>();
		Assert.True(Engine.RunUntil(() => window.openFlag, 2f));
		ScreenShotShareButton share = window.window.GetComponentInChildren<ScreenShotShareButton>();
		try
		{
			Assert.True(File.Exists(share.textureUrl));
			Click("ScreenShotShareButton");
		}
		finally
		{
			// The screenshot file is deleted even when the share click throws.
			File.Delete(share.textureUrl);
		}

		// The recorded SocialConnector.Share call must end with the screenshot's path.
		Assert.EndsWith(share.textureUrl, SdkRecord.Calls.Last(call => call.StartsWith("SocialConnector.Share")));
		Assert.True(ServerTests.Frames(() => GameServer.Received("InsertUserAction").Count(form => form["action_category"] == "105") > actions));
	}

	[Fact]
	public void ADoubleTapOnTheFloorCallsACatThere()
	{
		saveData.data.catCapacityCurrent = 1;
		Own(3, 0, 100, ORMAccess.UseFlagType.Cage1);
		CatManager cat = ActiveCats(NewCage()).Single();
		Stand(cat);
		Vector3 floor = new Vector3(50f, -280f, 0f);

		// Two Began touches on successive frames make a double tap on the floor.
		Finger(At(floor), TouchPhase.Began);
		Finger(At(floor), TouchPhase.Began);

		Assert.Equal(CatManager.MotionType.TouchRun, cat.motionType);
		Assert.True(Engine.RunUntil(() => cat.motionType != CatManager.MotionType.TouchRun, 3f));
		// Once the run ends, the cat is within 40 units of the tapped spot.
		Assert.InRange(Vector2.Distance(cat.transform.localPosition, floor), 0f, 40f);
	}

	// the top bar's stroke ranking, and the ranking's back button to the map
	[Fact]
	public void TheStrokeRankingButtonGoesToTheRankingAndItsBackButtonToTheMap()
	{
		// A static flag, set false here because the ranking is entered from the room.
		RankingManager.stageSelectToRankingFlag = false;
		new GameObject("SceneManager2").AddComponent<SceneManager2>();
		Engine.RegisterScene("Ranking", () => Host.BuildRanking());
		NewCage();

		Click("StrokeRankingButton");
		// The back button is clicked only once the Ranking scene is active and its loading cover
		// is hidden.
		Assert.True(ServerTests.Frames(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Ranking" && !SceneManager2.instance.loading.activeSelf));
		Click("BackButton");

		Assert.True(Engine.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "StageSelect000", 3));
	}

	[Fact]
	public void TheBackKeyInTheRoomGoesToTheMap()
	{
		new GameObject("SceneManager2").AddComponent<SceneManager2>();
		NewCage();

		// KeyCode.Escape is what Unity reports for Android's back key.
		Input.PressKey(KeyCode.Escape);

		Assert.True(Engine.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "StageSelect000", 3));
	}
}
