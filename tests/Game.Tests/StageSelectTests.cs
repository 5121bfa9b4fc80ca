using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// StageSelect000 loaded as the game loads it (Host.BuildStageSelect), over the Start scene's persistent objects, and touched by name.
public abstract class MapScene : IDisposable
{
	protected SaveData saveData;
	protected StageSelectManager stageSelect;
	protected Header header;

	protected MapScene()
	{
		Engine.Reset();
		// A store set-up that an earlier test's reset cut off would keep waiting.
		typeof(JALNEDOR.Purchase.PurchaseManager).GetProperty("IsInitialized").SetValue(null, JALNEDOR.Purchase.PurchaseManager.InitializeStatus.None);
		ServerTests.StartServer();
		saveData = DataLayerTests.NewSaveData(true);
		DataLayerTests.KeepStartObjects(saveData);
		new GameObject("SceneManager2").AddComponent<SceneManager2>();
		PlayerPrefs.SetInt(MainManager.settingLanguageKey, MainManager.languageJapanese);
		Global.country = "JP";
		// a phone of its own: what the server counts (tweets, scores) starts from nothing
		Global.deviceId = "map-" + Guid.NewGuid();

		WorldManager.worldMode = WorldManager.Mode.Normal;
		WorldManager.SetWorldNumber(-1);
		StageSelectManager.firstFlag = true;
		StageData.OldMapEventFlag = false;
		NoLifeWindow.NoLifeFlag = false;
		BlockManager.startCreateBlocks.Clear();
		Engine.RegisterScene("StageSelect000", () => stageSelect = Host.BuildStageSelect());
		for (int n = 1; n <= 3; n++)
		{
			Engine.RegisterScene("StageMap" + n, Host.BuildStageMap);
		}
		Engine.RegisterScene("StageMapOld", Host.BuildStageMap);
		Engine.RegisterScene("Stage", () => Host.BuildStage());
		Engine.RegisterScene("Cage", () => Host.BuildCage());
		Engine.RegisterScene("Ranking", () => Host.BuildRanking());
	}

	// what a test changed that other tests read: the store's answers, a load cut short, the world, the way back from Ranking
	public virtual void Dispose()
	{
		BillingStandIn.Paid = false;
		GameServer.ReceiptsValid = false;
		Resources.LoadStop = false;
		WorldManager.worldMode = WorldManager.Mode.Normal;
		StageData.OldMapEventFlag = false;
		RankingManager.stageSelectToRankingFlag = false;
	}

	protected static FieldInfo Field(Type type, string name)
	{
		return type.GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
	}

	// The map as a player reaches it with these cleared stages, the server's flags and the store loaded as MainManager's start
	// loads them.
	protected void OpenStageSelect(params int[] stageStars)
	{
		saveData.data.stageStars = new List<int>(stageStars);
		DiamondShop.LoadProductInfo();
		MainManager.instance.InitPurchase(null);
		Assert.True(ServerTests.Frames(() => DiamondShop.EventButtonActive && ContactManager.ContactFlag && JALNEDOR.Purchase.PurchaseManager.IsInitialized == JALNEDOR.Purchase.PurchaseManager.InitializeStatus.Complete));
		UnityEngine.SceneManagement.SceneManager.LoadScene("StageSelect000");
		Assert.True(ServerTests.Frames(() => GameObject.Find("StageMapManager") != null));
		Engine.Step();
		header = (Header)Field(typeof(StageSelectManager), "header").GetValue(stageSelect);
	}

	// a player's touch on the active object of that name
	protected static void Tap(string name)
	{
		GameObject button = GameObject.Find(name);
		Assert.True(button != null, name + " is not there to touch");
		button.SendMessage("OnClick");
	}

	protected static bool Shown(string name)
	{
		return GameObject.Find(name) != null;
	}
}

public class StageSelectTests : MapScene
{
	// the player taps the stage's icon on the map page
	static void TapStage(int stage)
	{
		GameObject.Find("StageMapManager").GetComponent<StageMapManager>().stageIconList.First(icon => icon.stageIndex == stage).SendMessage("OnClick");
	}

	[Fact]
	public void TheReadyWindowShowsTheStagesStarsAndItems()
	{
		saveData.data.bombPoint = 2;
		OpenStageSelect(3, 3, 1, 3, 3, 3, 3, 3);

		TapStage(3);

		Assert.True(stageSelect.readyWindow.openFlag);
		Assert.Equal("STAGE:3", ((UILabel)Field(typeof(StageSelectManager), "stageNumLabel").GetValue(stageSelect)).text);
		List<UISprite> readyStars = (List<UISprite>)Field(typeof(StageSelectManager), "readyStars").GetValue(stageSelect);
		Assert.Equal(new[] { "result_star_1", "result_star_2", "result_star_2" }, readyStars.Select(star => star.spriteName));
		// the bomb opens at stage 7, the cross at 12
		Assert.Equal("x2", stageSelect.bombBlock.numLabel.text);
		Assert.False(stageSelect.bombBlock.lockSprite.gameObject.activeSelf);
		Assert.True(stageSelect.crossBlock.lockSprite.gameObject.activeSelf);
	}

	[Fact]
	public void TheMapShowsTheSavedStarsAndItsArrowTurnsToTheNextWorld()
	{
		// the player is on the first page, its 20 stages cleared
		WorldManager.SetWorldNumber(0);
		OpenStageSelect(Enumerable.Repeat(3, 19).Concat(new[] { 1 }).ToArray());
		Assert.Equal(new[] { "result_star_1", "result_star_1", "result_star_1" }, GameObject.Find("StageIcon3").GetComponent<StageIcon>().starSprites.Select(star => star.spriteName));
		Assert.Equal(new[] { "result_star_1", "result_star_2", "result_star_2" }, GameObject.Find("StageIcon20").GetComponent<StageIcon>().starSprites.Select(star => star.spriteName));

		Tap("NextWorldButton");

		Assert.True(ServerTests.Frames(() => GameObject.Find("StageIcon1")?.GetComponent<StageIcon>().stageNumLabel.text == "21"));
	}

	// a finger down on the map and moved 100 pixels left: the camera follows it to the right, and the sparkle plays under it
	[Fact]
	public void AFingerDragsTheMapCameraAndSparkles()
	{
		OpenStageSelect(3);
		Camera mapCamera = GameObject.Find("MapCamera").GetComponent<Camera>();
		Vector3 from = mapCamera.transform.localPosition;

		Input.SetTouches(new Touch { position = new Vector2(360f, 640f), phase = TouchPhase.Began });
		Engine.Step();
		Input.SetTouches(new Touch { position = new Vector2(260f, 640f), phase = TouchPhase.Moved });
		Engine.Step();

		Assert.Equal(from.x + 100f * mapCamera.orthographicSize, mapCamera.transform.localPosition.x, 3);
		Assert.True(GameObject.Find("TouchParticle").GetComponent<TouchParticle>().particle.isPlaying);
	}

	// the top bar's carousel shows the one button left usable alone, and all of them again once the others are back; the
	// difficult world's map shows its button alone
	[Fact]
	public void TheCarouselShowsItsButtonsAgainOnceMoreThanOneIsUsable()
	{
		OpenStageSelect(3);
		Assert.True(Shown("WeeklyEventButton") && Shown("BattleEventButton"));

		GameObject difficult = (GameObject)Field(typeof(Header), "difficultButton").GetValue(header);
		Assert.True(difficult.activeSelf);
		header.battleEventButton.SetActive(false);
		difficult.SetActive(false);
		Engine.Step();
		Assert.False(Shown("BattleEventButtonPanel"));
		header.battleEventButton.SetActive(true);
		difficult.SetActive(true);
		Engine.Step();

		Assert.True(Shown("WeeklyEventButton") && Shown("BattleEventButton"));
		// the difficult world's map keeps its way back alone on the carousel
		Tap("DifficultButton");
		Assert.True(ServerTests.Frames(() => GameObject.Find("DifficultButton")?.GetComponent<UISprite>().spriteName.StartsWith("normal") == true));
		Engine.Step();
		Assert.False(Shown("WeeklyEventButton") || Shown("BattleEventButton"));
	}

	[Fact]
	public void PlaySpendsALifeAndLoadsTheStage()
	{
		saveData.data.chancePoint = 5;
		OpenStageSelect();
		TapStage(1);

		Tap("PlayButton");

		Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "Stage", 5f));
		Assert.Equal(4, saveData.data.chancePoint);
		Assert.Equal(1, WorldManager.GetStageNumber());
	}

	[Fact]
	public void ABoostItemReservesDiamondsAndPlayChargesThem()
	{
		saveData.data.diamondPoint = 20;
		OpenStageSelect(3, 3, 3, 3, 3, 3, 3, 3);
		TapStage(9);
		int price = BuyDiamondButton.GetPriceButton(BuyDiamondButton.ItemType.BombOne);

		stageSelect.SendMessage("UseItem", "Bomb");

		Assert.Equal(price, header.diamondDummy);
		Assert.Equal(20, saveData.data.diamondPoint);
		Assert.Contains(BlockManager.Type.Bomb, BlockManager.startCreateBlocks);

		stageSelect.SendMessage("Play");

		Assert.Equal(20 - price, saveData.data.diamondPoint);
		Assert.Equal(0, header.diamondDummy);
		// the bought bomb waits for the stage to use it
		Assert.Equal(1, saveData.data.bombPoint);
	}

	[Fact]
	public void ThePlayLockStandsAtStage35AndSixDiamondsOpenIt()
	{
		saveData.data.diamondPoint = 10;
		OpenStageSelect(Enumerable.Repeat(2, 34).ToArray());
		TapStage(35);
		Engine.Step();

		Assert.True(stageSelect.playLock.activeSelf);
		Assert.False(stageSelect.playButtonCollider.enabled);

		Tap("PlayLockButton");
		Tap("StageUnlockDiamondButton");

		Assert.Equal(4, saveData.data.diamondPoint);
		Assert.Equal(60, saveData.data.playLockStage);
		Assert.True(Engine.RunUntil(() => !stageSelect.playLock.activeSelf, 3f));
		Assert.True(stageSelect.playButtonCollider.enabled);
	}

	[Fact]
	public void SavedStarsComeBackToTheirOwnMode()
	{
		saveData.StageSave(0, 1, 3);
		saveData.StageSave((int)ORMAccess.UserStageStarsType.Difficult, 2, 2);
		saveData.StageSave((int)ORMAccess.UserStageStarsType.Event1, 1, 1);

		saveData = DataLayerTests.NewSaveData(false);

		Assert.Equal(new[] { 3 }, WorldManager.GetStageStars(WorldManager.Mode.Normal));
		Assert.Equal(new[] { 0, 2 }, WorldManager.GetStageStars(WorldManager.Mode.Difficult));
		Assert.Equal(new[] { 1 }, WorldManager.GetStageStars(WorldManager.Mode.Event1));
		Assert.Equal(6, WorldManager.getStageStarsNumAll());
	}

	[Fact]
	public void WithNoLifeLeftTheNoLifeWindowOpensInsteadOfPlay()
	{
		saveData.data.chancePoint = 0;
		OpenStageSelect();

		Assert.True(stageSelect.noLifeWindow.noLifeWindow.activeSelf);

		TapStage(1);
		Tap("PlayButton");
		Engine.Run(1f);

		BuyDiamondWindow buyWindow = stageSelect.lifePointBuyButton.buyDiamondWindow;
		Assert.True(buyWindow.window.openFlag);
		Assert.Equal((int)BuyDiamondButton.ItemType.LifeUp, buyWindow.itemNo);
		Assert.Equal(0, saveData.data.chancePoint);
		Assert.NotEqual("Stage", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void TheHelpButtonOpensTheHelpAndItsPagesTurn()
	{
		PlayerPrefs.DeleteKey("StageSelectHelpFlagKey");
		OpenStageSelect(1);

		Tap("HelpButton");
		Assert.Equal("1/8", header.helpManager.pageIndexLabel.text);
		Tap("NextPaper");
		Engine.Step();

		Assert.Equal("2/8", header.helpManager.pageIndexLabel.text);
		Assert.True(Shown("PrevPaper"));
		Texture page = header.helpManager.resourcesBytesLoader.GetComponent<Renderer>().sharedMaterial.mainTexture;
		Assert.Equal(new[] { 320, 480 }, new[] { page.width, page.height });
		Assert.Equal("help_jp_2", header.helpManager.resourcesBytesLoader.assetName);
	}

	[Fact]
	public void TheSceneMoveButtonGoesToTheCatRoom()
	{
		OpenStageSelect(3, 3);

		Tap("SceneMoveButton");

		Assert.True(ServerTests.Frames(() => SceneManager.GetActiveScene().name == "Cage" && Shown("CageManager")));
	}

	// from the title: the map's star ranking, its back button to the map, and the map's back key to the title
	[Fact]
	public void TheRankingsBackButtonReturnsToTheMapWhoseBackKeyReachesTheTitle()
	{
		StartTests.Title(false);
		Tap("TouchToStart");
		Assert.True(ServerTests.Frames(() => Shown("StarRankingPanel") && !SceneManager2.instance.loading.activeSelf));
		Tap("StarRankingPanel");
		Assert.True(ServerTests.Frames(() => Shown("RankingWindow") && !SceneManager2.instance.loading.activeSelf));
		Tap("BackButton");
		Assert.True(ServerTests.Frames(() => Shown("StageMapManager") && !SceneManager2.instance.loading.activeSelf));

		Host.Command("back");

		Assert.True(ServerTests.Frames(() => SceneManager.GetActiveScene().name == "Title"));
	}

	// the no-life window's tweet: a life while the server's count of today's tweets is within the limit
	[Fact]
	public void ATweetWithinTheServersCountGivesALifeAndOnePastItNone()
	{
		if (!AndroidJavaObject.installedPackages.Contains("com.twitter.android"))
		{
			AndroidJavaObject.installedPackages.Add("com.twitter.android");
		}
		saveData.data.chancePoint = 0;
		OpenStageSelect(3);

		Tap("TweetButton");
		Assert.True(ServerTests.Frames(() => saveData.data.chancePoint == 1));
		Tap("TweetButton");
		Assert.True(ServerTests.Frames(() => GameServer.Received("Tweet").Count(f => f["device_id"] == Global.deviceId) == 2));
		Engine.Run(0.5f);

		Assert.Equal(1, saveData.data.chancePoint);
	}

	// the no-life window's video (the server's daily video): a video fills the heart, a full heart is a life
	[Fact]
	public void AVideoFillsTheHeartAndAFullHeartGivesALife()
	{
		// the game started as the host starts it (the ad managers of the Start scene), to the title, with no life left
		StartTests.Title(true);
		Assert.True(ServerTests.Frames(() => SaveData.instance.data.user_id > 0 && DiamondShop.unityAdsType == DiamondShop.UnityAdsType.Daily));
		SaveData.instance.data.chancePoint = 0;
		Tap("TouchToStart");
		Assert.True(ServerTests.Frames(() => Shown("VideoButton")));
		UISprite heart = GameObject.Find("VideoHeart").GetComponent<UISprite>();

		Host.Command("tap VideoButton");

		Assert.True(Engine.RunUntil(() => heart.fillAmount > 0.5f, 2));
		Assert.Equal(0, SaveData.instance.data.chancePoint);
		Assert.True(Engine.RunUntil(() => SaveData.instance.data.chancePoint == 1, 3));
		Assert.Equal(0, SaveData.instance.data.unityAdsHeartNum);
		Assert.True(ServerTests.Frames(() => GameServer.Received("InsertUserAction").Exists(f => f["device_id"] == Global.deviceId && f["action_category"] == "700")));
	}
}
