using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StageSelectTests
{
	SaveData saveData;
	StageSelectManager stageSelect;
	Header header;
	StageMapManager stageMap;

	public StageSelectTests()
	{
		Engine.Reset();
		ServerTests.StartServer();
		saveData = DataLayerTests.NewSaveData(true);
		MainManager mainManager = (MainManager)Field(typeof(SaveData), "mainManager").GetValue(saveData);
		mainManager.enabled = false;
		mainManager.catAtlasList = mainManager.gameObject.AddComponent<CatAtlasList>();
		mainManager.gameObject.SetActive(true);
		new GameObject("SceneManager2").AddComponent<SceneManager2>();

		WorldManager.worldMode = WorldManager.Mode.Normal;
		WorldManager.SetWorldNumber(-1);
		StageSelectManager.firstFlag = true;
		StageData.OldMapEventFlag = false;
		NoLifeWindow.NoLifeFlag = false;
		BlockManager.startCreateBlocks.Clear();
		// StageMap1..3: one world's page of stage icons
		for (int n = 1; n <= 3; n++)
		{
			Engine.RegisterScene("StageMap" + n, () =>
			{
				stageMap = new GameObject("StageMapManager").AddComponent<StageMapManager>();
				for (int i = 0; i < StageMapManager.CurrentStageMap.stageMax; i++)
				{
					stageMap.stageIconList.Add(new GameObject("StageIcon").AddComponent<StageIcon>());
				}
			});
		}
	}

	static FieldInfo Field(System.Type type, string name)
	{
		return type.GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
	}

	// The StageSelect000 scene as it holds StageSelectManager, for a player with these cleared stages.
	void OpenStageSelect(params int[] stageStars)
	{
		saveData.data.stageStars = new List<int>(stageStars);
		stageSelect = Host.BuildStageSelect();
		header = (Header)Field(typeof(StageSelectManager), "header").GetValue(stageSelect);
		Engine.Step();
		Engine.Step();
	}

	// the player taps the stage's icon on the map page
	void TapStage(int stage)
	{
		stageMap.stageIconList.First(icon => icon.stageIndex == stage).SendMessage("OnClick");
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
	public void PlaySpendsALifeAndLoadsTheStage()
	{
		saveData.data.chancePoint = 5;
		OpenStageSelect();
		TapStage(1);

		stageSelect.SendMessage("Play");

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

		stageSelect.SendMessage("StageUnlockDiamondButton");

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
		stageSelect.SendMessage("Play");
		Engine.Run(1f);

		BuyDiamondWindow buyWindow = stageSelect.lifePointBuyButton.buyDiamondWindow;
		Assert.True(buyWindow.window.openFlag);
		Assert.Equal((int)BuyDiamondButton.ItemType.LifeUp, buyWindow.itemNo);
		Assert.Equal(0, saveData.data.chancePoint);
		Assert.NotEqual("Stage", SceneManager.GetActiveScene().name);
	}
}
