using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ObveZa.MonoBehaviour.WWW.Json;
using UnityEngine;
using Xunit;

public class RankingTests : IDisposable
{
	SaveData saveData;
	string country = Global.country;

	public RankingTests()
	{
		Engine.Reset();
		ServerTests.StartServer();
		saveData = DataLayerTests.NewSaveData(true);
		MainManager mainManager = Field<MainManager>(saveData, "mainManager");
		mainManager.enabled = false;
		mainManager.gameObject.SetActive(true);
		PlayerPrefs.SetInt(MainManager.settingLanguageKey, MainManager.languageJapanese);
		Global.deviceId = "ranking-tests";
		WorldManager.worldMode = WorldManager.Mode.Normal;
	}

	// what a test changed in the server's data file is read again; the play mode and the country are left as found
	public void Dispose()
	{
		StageModeManager.AccumulationEventFlag = false;
		Global.country = country;
		GameServer.Stop();
		ServerTests.StartServer();
	}

	static T Field<T>(object target, string name)
	{
		return (T)target.GetType().GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
	}

	// The window as its scene holds it: the game's own objects wired, the engine's and NGUI's come as placeholders.
	static T Open<T>() where T : MonoBehaviour
	{
		GameObject root = new GameObject(typeof(T).Name);
		root.SetActive(false);
		T window = root.AddComponent<T>();
		foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
		{
			if (f.FieldType == typeof(MessageWindow) || f.FieldType == typeof(RankingIndex) || f.FieldType == typeof(RewardIndex) || f.FieldType == typeof(BreathMove))
			{
				f.SetValue(window, new GameObject(f.Name).AddComponent(f.FieldType));
			}
		}
		root.SetActive(true);
		return window;
	}

	static void Send(string url, params string[] keyValues)
	{
		bool done = false;
		JsonManager.Create(url, jo => done = true, jo => done = true, null, keyValues).Start();
		Assert.True(ServerTests.Frames(() => done));
	}

	static RankingManager OpenRanking()
	{
		// the stars go up once a run: this is a new run, and the lists an earlier test saw are old
		typeof(RankingManager).GetField("NormalStarSave", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		typeof(RankingManager).GetField("successTime", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, DateTime.MinValue);
		int uploads = GameServer.Received("UpdateUserScore2").Count;
		RankingManager ranking = Host.BuildRanking();
		Assert.True(ServerTests.Frames(() => GameServer.Received("UpdateUserScore2").Count > uploads));
		return ranking;
	}

	[Fact]
	public void TheStarRankingListsThePlayersInOrderWithThePlayersOwnRank()
	{
		Send(URL.UpdateUserStatus, "device_id", "ranking-tora", "user_name", "Tora");
		Send(URL.UpdateUserScore2, "device_id", "ranking-tora", "category_id", "2", "user_score", "1000", "user_score2", "340");
		Send(URL.UpdateUserStatus, "device_id", "ranking-mike", "user_name", "Mike");
		Send(URL.UpdateUserScore2, "device_id", "ranking-mike", "category_id", "2", "user_score", "800", "user_score2", "290");
		Send(URL.UpdateUserStatus, "device_id", Global.deviceId, "user_name", "Tama");
		saveData.data.stageStars = Enumerable.Repeat(3, 300).ToList();
		RankingManager ranking = OpenRanking();

		ranking.SendMessage("SetRanking");
		Assert.True(ServerTests.Frames(() => ranking.messageWindowPanel.openFlag));

		List<RankingIndex> rows = Field<List<RankingIndex>>(ranking, "indexList");
		Assert.Equal(new[] { "Tora", "Tama", "Mike" }, rows.Take(3).Select(row => row.playerName.text));
		Assert.Equal(new[] { "★1000", "★900", "★800" }, rows.Take(3).Select(row => row.point.text));
		Assert.Equal("現在の順位 : [2222FF]2位", ranking.selfRankLabel.text);
	}

	[Fact]
	public void TheNationalTabListsThePlayersOfTheCountryAfterTheStarRanking()
	{
		Global.country = "NZ";
		Send(URL.UpdateUserStatus, "device_id", "ranking-kuro", "user_name", "Kuro", "country_code", "NZ", "user_state04", "600");
		Send(URL.UpdateUserStatus, "device_id", "ranking-shiro", "user_name", "Shiro", "country_code", "FI", "user_state04", "700");
		RankingManager ranking = OpenRanking();
		ranking.SendMessage("SetRanking");
		Assert.True(ServerTests.Frames(() => ranking.messageWindowPanel.openFlag));

		ranking.SendMessage("SwitchTab", "World");
		Assert.True(ServerTests.Frames(() => !ranking.messageWindow.activeSelf));

		List<RankingIndex> rows = Field<List<RankingIndex>>(ranking, "indexList");
		Assert.Equal(new[] { "Kuro" }, rows.Select(row => row.playerName.text));
		Assert.Equal("600", rows[0].point.text);
	}

	[Fact]
	public void TheBadgeRankingKeepsTheHigherBadgeCount()
	{
		saveData.data.badgeNum = 2;
		RankingManager ranking = OpenRanking();
		foreach (string serverBadges in new[] { "5", "3" })
		{
			Send(URL.UpdateUserStatus, "device_id", Global.deviceId, "user_state09", serverBadges);
			RankingManager.badgeRankList = null;
			ranking.messageWindowPanel.openFlag = false;
			ranking.SendMessage("SetBadgeRanking");
			Assert.True(ServerTests.Frames(() => ranking.messageWindowPanel.openFlag));

			Assert.Equal(serverBadges, ranking.selfScoreLabel.text);
			Assert.Equal(5, saveData.data.badgeNum);
		}
	}

	[Fact]
	public void TheBadgeRankingShowsInTheEventWorldToo()
	{
		Send(URL.UpdateUserStatus, "device_id", Global.deviceId, "user_state09", "4");
		WorldManager.worldMode = WorldManager.Mode.Event1;
		RankingManager.badgeRankList = null;
		RankingManager ranking = Host.BuildRanking();
		Engine.Step();
		ranking.SendMessage("SetBadgeRanking");
		Assert.True(ServerTests.Frames(() => !ranking.messageWindow.activeSelf));

		Assert.Equal("4", ranking.selfScoreLabel.text);
		Assert.Equal(4, saveData.data.badgeNum);
	}

	[Fact]
	public void ANameTypedInTheNameWindowIsSaved()
	{
		PlayerPrefs.DeleteKey("AlreadyNameInputFlag");
		MainManager.instance.catFlag = false;
		NameInputWindow nameWindow = Open<NameInputWindow>();
		Engine.Step();
		Assert.True(nameWindow.window.openFlag);

		nameWindow.inputName.value = "たまのおうち";
		nameWindow.SendMessage("SaveUserName");

		Assert.Equal("たまのおうち", DataLayerTests.NewSaveData(false).data.userName);
		Assert.True(NameInputWindow.AlreadyNameInputFlag);
	}
}
