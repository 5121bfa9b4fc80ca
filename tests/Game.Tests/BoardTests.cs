using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The Stage scene's board as the host builds it (Host.BuildStage), on the stage record of an endless event
// (StageData.endlessEventStageData, a 9x9 board).
public class BoardTests : System.IDisposable
{
	BlockManager board;
	readonly List<int> scores = new List<int>();

	public void Dispose()
	{
		StageData.EndlessEventFlag = false;
		WorldManager.SetStageNumber(-1);
		Input.SetMouseButton(0, false);
	}

	// MainManager (its sounds) without its start chain, and SaveData with the player's data
	static void Managers()
	{
		Engine.Reset();
		var root = new GameObject("MainManager");
		root.SetActive(false);
		MainManager main = root.AddComponent<MainManager>();
		main.catFlag = false;
		Host.Set(root.AddComponent<SaveData>(), "mainManager", main);
		root.SetActive(true);
		main.enabled = false;
	}

	// Builds the board from a 17-field record with 5 colours and the given layout (one char a cell), and lets it settle.
	BlockManager Build(string layout)
	{
		// the same board every run: a random drop could line up five and clear what a test looks at
		UnityEngine.Random.InitState(1);
		Managers();
		StageData.EndlessEventFlag = true;
		StageData.SetEventStageData(5, 60, 9, 9);
		StageData.endlessEventStageData[16] = layout;

		board = Host.BuildStage();
		board.blockReleaseFuncs.Add(() => scores.Add(board.releaseScore));
		Settle();
		return board;
	}

	void Settle()
	{
		Engine.Step();
		Assert.True(Engine.RunUntil(() => board.CheckFree(true) && !board.judgeFlag && board.comboCount == 0, 20f));
	}

	Block At(int x, int y) { return board.blocks[y, x]; }

	// A player's drag from one block to its neighbour, as the eye camera sees them.
	void Swap(Block from, Block to)
	{
		Input.mousePosition = board.eyeCamera.WorldToScreenPoint(from.transform.position);
		Input.SetMouseButton(0, true);
		Engine.Step();
		Input.mousePosition = board.eyeCamera.WorldToScreenPoint(to.transform.position);
		Engine.Step();
		Input.SetMouseButton(0, false);
	}

	// Colours with no run anywhere ((x + 2y) mod 5), then row 4 set to colour 4 but for (2,4), whose upper
	// neighbour has colour 4: swapping (2,3) down makes a run of five.
	void PaintRunOfFive()
	{
		for (int y = 0; y < 9; y++)
		{
			for (int x = 0; x < 9; x++)
			{
				At(x, y).ChangeBlockColor((x + 2 * y) % 5);
			}
		}
		foreach (int x in new[] { 0, 1, 3, 4 })
		{
			At(x, 4).ChangeBlockColor(4);
		}
		At(2, 3).ChangeBlockColor(4);
	}

	const string Plain =
		"000000000" + "000000000" + "000000000" + "000000000" + "000000000" + "000000000" + "000000000" + "000000000" + "000000000";

	[Fact]
	public void BoardIsBuiltFromTheRecordAndAlwaysHasAMove()
	{
		Build(
			"g0000000*" +
			"012000000" +
			"000000000" +
			"000030000" +
			"000000000" +
			"000000000" +
			"000000000" +
			"000000000" +
			"000000000");

		Assert.Equal((int)BlockManager.Type.Wall, At(0, 0).type);
		Assert.Equal((int)BlockManager.Type.Hide, At(8, 0).type);
		Assert.Equal((int)BlockManager.Type.Hinder, At(4, 3).type);
		Assert.Equal(2, board.plateTotal);
		Assert.Equal("block_6_2", At(2, 1).plateSprite.spriteName);
		Assert.False(board.stalemateFlag);
		Assert.NotNull(board.hintBlockA);
		Engine.Run(3.2f);
		Assert.True(board.hintMark.gameObject.activeSelf);
	}

	[Fact]
	public void SwapMakingARunOfFiveReleasesScoresAndRefills()
	{
		Build(Plain);
		PaintRunOfFive();
		int above = At(0, 3).blockColor;

		Swap(At(2, 3), At(2, 4));
		Settle();

		Assert.Equal(4 * 20 + 120, scores[0]);
		Assert.Equal(4, board.colorReleaseCounts[4]);
		Assert.Equal(above, At(0, 4).blockColor);
		Assert.Equal(Block.Status.Wait, At(0, 0).status);
		Assert.Equal(Vector3.zero, At(0, 0).blockPos);
	}

	[Fact]
	public void SwapMakingNoRunSwapsBack()
	{
		Build(Plain);
		PaintRunOfFive();

		Swap(At(0, 0), At(1, 0));
		Assert.Equal(Block.Status.Swap, At(0, 0).status);
		Assert.Equal(2, board.swapTotal);
		Engine.Run(0.15f);
		Assert.True(At(0, 0).sprite.transform.localPosition.x > 30f);
		Settle();

		Assert.Equal(0, At(0, 0).blockColor);
		Assert.Equal(1, At(1, 0).blockColor);
		Assert.Equal(Vector3.zero, At(1, 0).sprite.transform.localPosition);
		Assert.Empty(scores);
	}

	[Fact]
	public void RunLongerThanFourMakesItsSpecialBlock()
	{
		Build(Plain);
		PaintRunOfFive();
		Swap(At(2, 3), At(2, 4));
		Settle();

		// the moved block became the rainbow; swapped with a neighbour it clears that colour from the board
		Assert.Equal((int)BlockManager.Type.SameColorRelease, At(2, 4).type);
		int color = At(3, 4).blockColor;
		int total = 0;
		foreach (Block block in board.blocks)
		{
			total += block.blockColor == color && block.type == (int)BlockManager.Type.Normal ? 1 : 0;
		}
		int released = board.colorReleaseCounts[color];
		scores.Clear();
		board.blockReleaseFuncs.Add(() => { if (scores.Count == 1) released = board.colorReleaseCounts[color] - released; });

		Swap(At(2, 4), At(3, 4));
		Settle();

		Assert.Equal(total, released);
		Assert.NotEqual((int)BlockManager.Type.SameColorRelease, At(3, 4).type);
	}

	[Fact]
	public void SideDamageBreaksAHinderAndWearsAHinder2Down()
	{
		Build(
			"000000000" + "000000000" + "000000000" + "000000000" + "000000000" +
			"3d0000000" +
			"000000000" + "000000000" + "000000000");
		PaintRunOfFive();

		Swap(At(2, 3), At(2, 4));
		Settle();

		Assert.Equal((int)BlockManager.Type.Normal, At(0, 5).type);
		Assert.Equal((int)BlockManager.Type.Hinder, At(1, 5).type);
	}

	[Fact]
	public void BlocksFallIntoAHole()
	{
		Build(
			"000000000" + "000000000" + "000000000" + "000000000" +
			"0000 0000" +
			"000000000" + "000000000" + "000000000" + "000000000");
		int above = At(4, 3).blockColor;

		// the judge looks for holes every second
		Engine.Run(1.2f);
		Settle();

		Assert.Equal(above, At(4, 4).blockColor);
		Assert.Equal((int)BlockManager.Type.Normal, At(4, 4).type);
		Assert.Equal(Vector3.zero, At(4, 4).blockPos);
		foreach (Block block in board.blocks)
		{
			Assert.NotEqual((int)BlockManager.Type.Empty, block.type);
		}
	}

	[Fact]
	public void LockedDoorOpensWithItsKey()
	{
		Build(
			"000000000" + "000000000" +
			"00し000000" +
			"000扉鍵0000" +
			"000000000" + "000000000" + "000000000" + "000000000" + "000000000");
		Assert.False(At(2, 2).swapPossibleCustom);
		Assert.True(At(3, 2).sameCheckFlagStop);
		Assert.Equal("block_38_2", At(3, 3).lockSprite.spriteName);

		Swap(At(4, 3), At(3, 3));
		Settle();

		Assert.True(At(2, 2).swapPossibleCustom);
		Assert.False(At(3, 2).sameCheckFlagStop);
		Assert.False(At(3, 3).lockSprite.enabled);
		foreach (Block block in board.blocks)
		{
			Assert.True(block.type != (int)BlockManager.Type.LockDoor && block.type != (int)BlockManager.Type.LockDoorKey);
		}
	}

	// the stage's gauge counts the seconds down and shows them
	[Fact]
	public void StageTimerRunsDownAndShowsTheSecondsLeft()
	{
		Build(Plain);
		TimeGauge gauge = board.timeGauge;
		float rest = gauge.restTime;

		Engine.Run(3f);

		Assert.Equal(rest - 3f, gauge.restTime, 1);
		Assert.Equal(((int)Mathf.Ceil(gauge.restTime)).ToString(), gauge.restTimeLabel.text);
	}

	// the stage's level meter shows the player's level and how far its stars have gone to the next
	[Fact]
	public void LevelMeterShowsTheLevelAndItsStars()
	{
		Managers();
		SaveData.instance.data.level = 3;
		SaveData.instance.levelMax = false;
		SaveData.instance.currentLevel = new Mst_Level { star = 10 };
		SaveData.instance.nextLevel = new Mst_Level { star = 20 };
		SaveData.instance.data.stageStars = new List<int> { 3, 3, 3, 3, 3 };
		SaveData.instance.stageStarsData = new SaveData.StageStarsData();
		WorldManager.SetStageNumber(1);

		LevelMeter meter = Host.BuildStage().GetComponentInChildren<LevelMeter>();
		Engine.Step();

		Assert.Equal("3", meter.levelNumLabel.text);
		Assert.Equal(0.5f, meter.levelMeter.fillAmount, 3);
	}
}
