using System;
using System.Linq;
using ObveZa.MonoBehaviour.WWW.Json;
using UnityEngine;
using Xunit;

// The map's three events, each from its top bar button: the server's event, its ranking and its rewards, and the score sent.
public class StageSelectEventTests : MapScene
{
	public override void Dispose()
	{
		base.Dispose();
		StageModeManager.AccumulationEventFlag = false;
		StageSelectManager.StageEventFlag = false;
		StageData.EndlessEventFlag = false;
	}

	// The window opens on the server's event; the ranking tab lists the player, who sent a score (as a stage of the event ends),
	// and the gift tab the server's rewards, also after the ranking.
	[Theory]
	[InlineData("Event", "EventButton", "にふだ,コイン")]
	[InlineData("Weekly", "WeeklyEventButton", "ハンマー")]
	[InlineData("Battle", "BattleEventButton", "コイン")]
	public void AnEventWindowShowsTheServersEventItsRankingAndItsGifts(string name, string button, string gifts)
	{
		OpenStageSelect(Enumerable.Repeat(3, 20).ToArray());
		MonoBehaviour manager = GameObject.Find(name + "RankingManager").GetComponent<MonoBehaviour>();
		Assert.True(ServerTests.Frames(() => (bool)manager.GetType().GetField("eventButtonCollider").GetValue(manager)));
		switch (name)
		{
			case "Event": EventRankingManager.SaveUserEventData(4000); break;
			case "Weekly": WeeklyEventRankingManager.SaveUserEventData(4000); break;
			case "Battle": BattleEventRankingManager.SaveUserEventData(4000, true); break;
		}
		Assert.True(ServerTests.Frames(() => (bool)manager.GetType().GetField("SaveSuccess").GetValue(null)));

		Tap(button);
		Assert.True(Shown(name + "PlayButton"));
		Assert.Equal(gifts.Split(','), manager.GetComponentsInChildren<RewardIndex>().Select(row => row.itemNameLabel.text));
		Tap(name + "RankingTab");

		Assert.True(ServerTests.Frames(() => Shown("Index_0")));
		UILabel selfRank = (UILabel)manager.GetType().GetField("selfRankLabel").GetValue(manager);
		Assert.Contains("位", selfRank.text);
		Assert.DoesNotContain("圏外", selfRank.text);
		// the ranking puts the gifts away, and the gift tab brings them back
		Assert.False(Shown(name + "Rewards"));
		Tap(name + "GiftTab");
		Assert.True(Shown(name + "Rewards"));
	}

	[Fact]
	public void TheWeeklyEventButtonIsLockedBelowLevel9()
	{
		saveData.data.newUser = 1;
		foreach (int level in new[] { 8, 9 })
		{
			saveData.data.level = level;
			OpenStageSelect(3);
			Assert.True(ServerTests.Frames(() => header.weeklyEventRankingManager.eventButtonCollider));

			Assert.False(header.weeklyEventRankingManager.eventButtonLockSprite.gameObject.activeSelf);
			Assert.Equal(level < 9, header.weeklyEventRankingManager.eventButtonLevelLockSprite.gameObject.activeSelf);
		}
	}

	// the accumulating event's play: its scores reach the server; one sent while the server is away goes again at the next map
	[Fact]
	public void AnEventScoreReachesTheServerAndAFailedOneIsSentAgain()
	{
		Action accumulate = () => GameServer.Change(data => data["event"]["info"]["rankingType02"] = 2);
		accumulate();
		try
		{
			OpenStageSelect(3);
			Assert.True(ServerTests.Frames(() => header.eventRankingManager.eventButtonCollider));
			Tap("EventButton");
			Tap("EventPlayButton");
			Assert.True(StageModeManager.AccumulationEventFlag);
			Assert.True(stageSelect.readyWindow.openFlag);

			EventRankingManager.SaveUserEventData(40);
			Assert.True(ServerTests.Frames(() => EventRankingManager.SaveSuccess));
			Assert.Equal("40", GameServer.Received("InsertEventUserScore").Last()["user_value01"]);

			saveData.data.eventScore = 30;
			GameServer.Stop();
			try
			{
				EventRankingManager.SaveUserEventData(30);
				bool failed = false;
				JsonManager.Create(URL.LoadCurrentEvent, jo => { }, jo => failed = true, null, "device_id", Global.deviceId).Start();
				Assert.True(ServerTests.Frames(() => failed));
				Assert.False(EventRankingManager.SaveSuccess);
			}
			finally
			{
				ServerTests.StartServer();
			}

			accumulate();
			OpenStageSelect(3);
			Assert.True(ServerTests.Frames(() => EventRankingManager.SaveSuccess));
			Assert.Equal("30", GameServer.Received("InsertEventUserScore").Last()["user_value01"]);
		}
		finally
		{
			GameServer.Stop();
			ServerTests.StartServer();
		}
	}

	// the server's stage event: its play button opens the event's own map, with the event's stages and the way back
	[Fact]
	public void AStageEventIsPlayedOnItsOwnMap()
	{
		GameServer.Change(data => { data["event"]["info"]["rankingType02"] = 1; data["event"]["info"]["eventState01"] = 1; });
		try
		{
			OpenStageSelect(3);
			// the event's rewards checked, its play button unlocks
			Assert.True(ServerTests.Frames(() => header.eventRankingManager.eventButtonCollider && header.eventRankingManager.playEventButtonCollider.enabled));
			Tap("EventButton");
			Tap("EventPlayButton");

			Assert.True(ServerTests.Frames(() => WorldManager.worldMode == WorldManager.Mode.Event1 && Shown("StageMapManager") && !SceneManager2.instance.loading.activeSelf));
			StageMapManager map = GameObject.Find("StageMapManager").GetComponent<StageMapManager>();
			Assert.Equal(Event1StageData.GetStageData().Length / 17, map.stageIconList.Count(icon => icon.gameObject.activeSelf));
			Assert.True(Shown("EventMapBackButton"));
		}
		finally
		{
			GameServer.Stop();
			ServerTests.StartServer();
		}
	}
}
