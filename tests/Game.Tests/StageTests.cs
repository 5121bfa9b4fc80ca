using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// A stage played from the map (Host.BuildStage): its time runs down, the board settles and the result saves what it gave.
public class StageTests : MapScene
{
	public override void Dispose()
	{
		base.Dispose();
		StageData.EndlessEventFlag = false;
		StageModeManager.WeeklyEvent = false;
		StageMapManager.autoNextStageOpen = false;
		Input.SetMouseButton(0, false);
	}

	// the Stage scene, loaded by the map's play button, and its stage's manager
	static StageModeManager Play()
	{
		Host.Command("tap PlayButton");
		Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "Stage" && GameObject.Find("BlockManager") != null, 5f));
		return GameObject.Find("BlockManager").GetComponent<StageModeManager>();
	}

	// the stage's time runs out; the result waits for the board to settle
	static void RunOut(StageModeManager stage)
	{
		Assert.True(Engine.RunUntil(() => stage.resultFlag, 70f));
		Engine.Run(1f);
	}

	// an event's stage, played from the map's top bar once the server's event is in (ready): its button, then its window's play
	StageModeManager PlayEvent(string name, System.Func<bool> ready)
	{
		saveData.data.chancePoint = 5;
		OpenStageSelect(Enumerable.Repeat(3, 20).ToArray());
		Assert.True(ServerTests.Frames(ready));
		Host.Command("tap " + name + "EventButton");
		Host.Command("tap " + name + "PlayButton");
		return Play();
	}

	// the player follows the board's hint: a drag from one block to the other
	static void FollowHint(BlockManager board)
	{
		Assert.True(Engine.RunUntil(() => board.hintBlockA != null, 10f));
		// a finger an earlier test left down is lifted first
		Input.SetMouseButton(0, false);
		Host.Command(Host.Hint(board));
	}

	// the stage of that number, loaded as the map's play button loads it, after its first frame
	static StageModeManager Load(WorldManager.Mode mode, int stageNumber)
	{
		WorldManager.worldMode = mode;
		WorldManager.SetStageNumber(stageNumber);
		UnityEngine.SceneManagement.SceneManager.LoadScene("Stage");
		Engine.Step();
		Engine.Step();
		return GameObject.Find("BlockManager").GetComponent<StageModeManager>();
	}

	// what the host's "look" logs, a line each
	internal static string Look()
	{
		string shown = "";
		Application.LogCallback look = (text, stackTrace, type) => shown += text + "\n";
		Application.logMessageReceived += look;
		Host.Command("look");
		Application.logMessageReceived -= look;
		return shown;
	}

	// stage 1 played with the last life: its result shows (and "look" reads it), and back on the map the no-life window
	[Fact]
	public void Stage1PlayedWithTheLastLifeSavesItsStarAndTheMapOpensStage2ThenTheNoLifeWindow()
	{
		saveData.data.chancePoint = 1;
		OpenStageSelect();
		Host.Command("tap StageIcon1");
		StageModeManager stage = Play();

		RunOut(stage);
		string shown = Look();

		Assert.Contains("\nResult: クリア！\nResultScore: " + stage.score + "\nResultStar: ★☆☆\n", shown);
		Assert.Equal(new[] { 1 }, saveData.data.stageStars);
		Assert.Equal(1, saveData.oRMAccess.GetStage().Single(row => row.game_mode == 0 && row.stage == 1).data);
		Assert.Equal(1, saveData.data.stageClearTotal);
		// stage 1's cat joins on its first clear
		Assert.NotNull(saveData.oRMAccess.GetDataItemOne(ORMAccess.CategoryType.Cat, 1, 0));

		Host.Command("tap ResultOkButton");

		Assert.True(ServerTests.Frames(() => SceneManager.GetActiveScene().name == "StageSelect000" && stageSelect.readyWindow.openFlag));
		Assert.Equal("STAGE:2", ((UILabel)Field(typeof(StageSelectManager), "stageNumLabel").GetValue(stageSelect)).text);
		// the no-life window waits for the ready window to close
		Host.Command("tap ReadyClose");
		Assert.True(Engine.RunUntil(() => stageSelect.noLifeWindow.noLifeWindow.activeSelf, 2f));
	}

	// a stage cleared before: its best stars stay, and the map opens no stage after it
	[Fact]
	public void AStagePlayedAgainKeepsItsBestStars()
	{
		saveData.data.chancePoint = 5;
		OpenStageSelect(3, 2);
		Host.Command("tap StageIcon1");
		StageModeManager stage = Play();

		RunOut(stage);
		Host.Command("tap ResultOkButton");

		Assert.Equal(new[] { 3, 2 }, saveData.data.stageStars);
		Assert.True(ServerTests.Frames(() => SceneManager.GetActiveScene().name == "StageSelect000" && GameObject.Find("StageMapManager") != null));
		Engine.Step();
		Assert.False(stageSelect.readyWindow.openFlag);
	}

	[Fact]
	public void AStageWithAPlateLeftEndsWithoutAStar()
	{
		StageModeManager stage = Load(WorldManager.Mode.Difficult, 1);

		RunOut(stage);

		Assert.True(stage.GetComponent<BlockManager>().plateTotal > 0);
		Assert.Equal("☆☆☆", stage.resultStarLabel.text);
		Assert.Empty(saveData.stageStarsData.difficult);
		// a lost stage counts toward its achievement
		Assert.Equal(1, saveData.data.stageGameOverTotal);
	}

	// stage 22 has 25 moves: the swap that leaves 5 shows the notice, which puts itself away
	[Fact]
	public void AMoveLimitedStageShowsTheNoticeAtFiveMovesLeft()
	{
		StageModeManager stage = Load(WorldManager.Mode.Normal, 22);
		BlockManager board = stage.GetComponent<BlockManager>();
		Assert.Equal(25, stage.restTouch);
		stage.restTouch = 6;

		FollowHint(board);

		Assert.True(Engine.RunUntil(() => board.Moves5Left.activeSelf, 2f));
		Assert.Equal(5, stage.restTouch);
		Assert.True(Engine.RunUntil(() => !board.Moves5Left.activeSelf, 3f));
	}

	// the last stage of the map's first page: the map opens on the next page, at stage 21's ready window
	[Fact]
	public void ClearingAPagesLastStageOpensTheNextPageAtItsStage()
	{
		saveData.data.chancePoint = 5;
		OpenStageSelect(Enumerable.Repeat(3, 19).ToArray());
		Host.Command("tap StageIcon20");
		StageModeManager stage = Play();

		RunOut(stage);
		Host.Command("tap ResultOkButton");

		Assert.True(ServerTests.Frames(() => SceneManager.GetActiveScene().name == "StageSelect000" && stageSelect.readyWindow.openFlag));
		Assert.Equal(1, WorldManager.GetWorldNumber());
		Assert.Equal("STAGE:21", ((UILabel)Field(typeof(StageSelectManager), "stageNumLabel").GetValue(stageSelect)).text);
		Assert.Equal(21, stageSelect.stageIcon.stageIndex);
	}

	// a battle's board has no plates: it is won only above the rival's score, so one that scores nothing is lost
	[Fact]
	public void ABattleEndedBelowTheRivalsScoreIsLost()
	{
		StageModeManager stage = PlayEvent("Battle", () => header.battleEventRankingManager.eventButtonCollider);

		RunOut(stage);

		Assert.Equal(0, stage.score);
		Assert.Equal("ざんねん…", stage.resultLabel.text);
		Assert.Equal("☆☆☆", stage.resultStarLabel.text);
	}

	[Fact]
	public void AWeeklyEventsScoreReachesTheServer()
	{
		StageModeManager stage = PlayEvent("Weekly", () => header.weeklyEventRankingManager.eventButtonCollider);
		BlockManager board = stage.GetComponent<BlockManager>();

		FollowHint(board);
		RunOut(stage);

		Assert.True(stage.score > 0);
		Assert.True(ServerTests.Frames(() => WeeklyEventRankingManager.SaveSuccess));
		Assert.Equal(stage.score.ToString(), GameServer.Received("WInsertUserScore").Last(form => form["device_id"] == Global.deviceId)["user_value01"]);
	}
}
