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
	WorldManager.Mode worldMode = WorldManager.worldMode;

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
		AndroidBackButtonCustom.NormalRankingFlag = false;
		Global.country = country;
		WorldManager.worldMode = worldMode;
		GameServer.Stop();
		ServerTests.StartServer();
	}

	static T Field<T>(object target, string name)
	{
		return (T)target.GetType().GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
	}

	static void Send(string url, params string[] keyValues)
	{
		bool done = false;
		JsonManager.Create(url, jo => done = true, jo => done = true, null, keyValues).Start();
		Assert.True(ServerTests.Frames(() => done));
	}

	// The scene opened: it sends the player's stars and shows the star ranking.
	static RankingManager OpenRanking()
	{
		// the stars go up once a run: this is a new run, and the lists an earlier test saw are old
		typeof(RankingManager).GetField("NormalStarSave", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		typeof(RankingManager).GetField("successTime", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, DateTime.MinValue);
		RankingManager.badgeRankList = null;
		Array.Clear(RankingManager.strokeRankList);
		int uploads = GameServer.Received("UpdateUserScore2").Count;
		RankingManager ranking = Opened(Host.BuildRanking());
		Assert.True(ServerTests.Frames(() => GameServer.Received("UpdateUserScore2").Count > uploads));
		return ranking;
	}

	// The scene after its first frames, with its first list in.
	static RankingManager Opened(RankingManager ranking)
	{
		Engine.Step();
		Assert.True(ServerTests.Frames(() => Shown(ranking)));
		Engine.Step();
		return ranking;
	}

	// The list is in (or the network error shows): the loading message is gone.
	static bool Shown(RankingManager ranking)
	{
		return !ranking.messageWindow.activeSelf || ranking.messageText.text != "Loading...";
	}

	// A tab touched, and the list it shows.
	static List<RankingIndex> Touch(RankingManager ranking, string tab)
	{
		GameObject.Find(tab).SendMessage("OnClick");
		Assert.True(ServerTests.Frames(() => Shown(ranking)));
		Engine.Step();
		return ranking.indexListObject.GetComponentsInChildren<RankingIndex>().Where(row => row.gameObject.activeSelf).OrderByDescending(row => row.transform.localPosition.y).ToList();
	}

	// The points a player's row shows, or null.
	static string Points(List<RankingIndex> rows, string player)
	{
		RankingIndex row = rows.FirstOrDefault(r => r.playerName.text == player);
		return row == null ? null : row.point.text;
	}

	[Fact]
	public void TheStarRankingListsThePlayersInOrderWithThePlayersOwnRank()
	{
		Send(URL.UpdateUserStatus, "device_id", "ranking-tora", "user_name", "Tora");
		Send(URL.UpdateUserScore2, "device_id", "ranking-tora", "category_id", "2", "user_score", "1000", "user_score2", "340");
		Send(URL.UpdateUserStatus, "device_id", "ranking-mike", "user_name", "Mike");
		Send(URL.UpdateUserScore2, "device_id", "ranking-mike", "category_id", "2", "user_score", "800", "user_score2", "290");
		Send(URL.UpdateUserStatus, "device_id", Global.deviceId, "user_name", "Tama");
		// what the scene sends on opening, here before it: its list may be read first
		Send(URL.UpdateUserScore2, "device_id", Global.deviceId, "category_id", "2", "user_score", "900", "user_score2", "300");
		saveData.data.stageStars = Enumerable.Repeat(3, 300).ToList();

		RankingManager ranking = OpenRanking();

		Assert.True(ranking.messageWindowPanel.openFlag);
		List<RankingIndex> rows = Touch(ranking, "StarTab");
		Assert.Equal(new[] { "Tora", "Tama", "Mike" }, rows.Take(3).Select(row => row.playerName.text));
		Assert.Equal(new[] { "★1000", "★900", "★800" }, rows.Take(3).Select(row => row.point.text));
		Assert.Equal("現在の順位 : [2222FF]2位", ranking.selfRankLabel.text);
		Assert.Equal("300", GameServer.Received("UpdateUserScore2").Last(form => form["device_id"] == Global.deviceId)["user_score2"]);
	}

	// Each tab shows its own list, whichever was shown before: the national one the players of the country, the badge one
	// the badges (and keeps the player's, not the stars), the stroke one today's strokes.
	[Fact]
	public void EachTabShowsItsOwnListAlsoAfterAnotherTab()
	{
		Global.country = "NZ";
		Send(URL.UpdateUserStatus, "device_id", "ranking-kuro", "user_name", "Kuro", "country_code", "NZ", "user_state04", "600");
		Send(URL.UpdateUserStatus, "device_id", "ranking-shiro", "user_name", "Shiro", "country_code", "FI", "user_state04", "700");
		Send(URL.UpdateUserStatus, "device_id", "ranking-hana", "user_name", "Hana", "user_state09", "90");
		Send(URL.UpdateUserScore2, "device_id", "ranking-hana", "category_id", "2", "user_score", "700", "user_score2", "250");
		Send(URL.InsertUserLogin, "device_id", "ranking-hana", "user_value01", "7000", "user_value02", "0");
		Send(URL.UpdateUserStatus, "device_id", Global.deviceId, "country_code", "NZ", "user_state04", "30", "user_state09", "4");
		RankingManager ranking = OpenRanking();

		List<RankingIndex> national = Touch(ranking, "WorldTab");
		Assert.Equal("600", Points(national, "Kuro"));
		Assert.Null(Points(national, "Shiro"));
		Assert.Equal("90", Points(Touch(ranking, "BadgeTab"), "Hana"));
		Assert.Equal(4, saveData.data.badgeNum);
		Assert.StartsWith("7000", Points(Touch(ranking, "StrokeTab"), "Hana"));
		Assert.Null(Points(Touch(ranking, "WorldTab"), "Hana"));
		Assert.Equal("★700", Points(Touch(ranking, "StarTab"), "Hana"));
		Assert.Equal("★90", Points(Touch(ranking, "BadgeTab"), "Hana"));
		Assert.Equal("★700", Points(Touch(ranking, "StarTab"), "Hana"));
	}

	// Twenty rows are made: scrolled a row and a bit, the top one moves to the bottom and shows the 21st player.
	[Fact]
	public void RowsPastTheTwentiethScrollIn()
	{
		for (int i = 1; i <= 21; i++)
		{
			Send(URL.UpdateUserScore2, "device_id", "ranking-row" + i, "category_id", "1", "user_score", (2000 - i).ToString(), "user_score2", "1");
		}
		WorldManager.worldMode = WorldManager.Mode.Difficult;
		RankingManager ranking = Opened(Host.BuildRanking());
		List<RankingIndex> rows = Touch(ranking, "StarTab");
		Assert.Equal(20, rows.Count);
		Assert.Contains(rows, row => row.point.text == "★1999");
		Assert.DoesNotContain(rows, row => row.point.text == "★1979");

		ranking.indexListObject.GetComponentInChildren<UIPanel>().transform.localPosition += Vector3.up * 100f;
		Engine.Step();

		Assert.Contains(rows, row => row.point.text == "★1979");
		Assert.DoesNotContain(rows, row => row.point.text == "★1999");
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
			Touch(ranking, "BadgeTab");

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
		RankingManager ranking = Opened(Host.BuildRanking());

		Touch(ranking, "BadgeTab");

		Assert.False(ranking.messageWindow.activeSelf);
		Assert.Equal("4", ranking.selfScoreLabel.text);
		Assert.Equal(4, saveData.data.badgeNum);
	}

	[Fact]
	public void TheBackKeyInRankingGoesToStageSelect()
	{
		new GameObject("SceneManager2").AddComponent<SceneManager2>();
		Engine.RegisterScene("Ranking", () => Host.BuildRanking());
		UnityEngine.SceneManagement.SceneManager.LoadScene("Ranking");
		Engine.Step();

		Input.PressKey(KeyCode.Escape);

		Assert.True(Engine.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "StageSelect000", 3));
	}
}
