using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The start as the host plays it: the Start scene, MainManager's start chain against the server stand-in, and its jobs.
public class StartTests : IDisposable
{
	// a scene change cut short by the test's end leaves loading stopped, which a new process would not
	public void Dispose()
	{
		Resources.LoadStop = false;
	}

	// the app opened again (a new process: SaveData loads once per process), or for the first time on a wiped phone,
	// until the save is restored from the server (the first time) and MainManager's start chain has begun
	internal static MainManager Launch(bool firstTime)
	{
		Engine.Reset();
		ServerTests.StartServer();
		if (firstTime)
		{
			PlayerPrefs.DeleteAll();
			File.Delete(Path.Combine(Application.persistentDataPath, "user.db"));
		}
		typeof(SaveData).GetField("initFlag", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);
		Host.LoadStart();
		Engine.Step();
		Engine.Step();
		Assert.True(ServerTests.Frames(() => !MainManager.instance.LoadUserStatusFirst));
		return MainManager.instance;
	}

	// launched until the title is up
	internal static MainManager Title(bool firstTime)
	{
		MainManager mainManager = Launch(firstTime);
		Assert.True(ServerTests.Frames(() => SceneManager.GetActiveScene().name == "Title" && SceneManager2.instance.fadeSprite.alpha <= 0f));
		return mainManager;
	}

	static int Asked(string dispType)
	{
		return GameServer.Received("LoadIncentiveFlgResource").Count(f => f["disp_type"] == dispType);
	}

	// launched until the title's news is answered by the server: shown, or passed over for the rate dialog
	static MainManager News(bool firstTime)
	{
		int news = Asked("4"), rate = Asked("0");
		MainManager mainManager = Launch(firstTime);
		Assert.True(ServerTests.Frames(() => Asked("4") > news && (mainManager.informationDialog.openFlag || Asked("0") > rate)));
		return mainManager;
	}

	[Fact]
	public void TheGameStartsAndReachesTitleWithTheServersAnswers()
	{
		MainManager mainManager = Launch(true);

		Assert.True(ServerTests.Frames(() => SceneManager.GetActiveScene().name == "Title" && SceneManager2.instance.fadeSprite.alpha <= 0f && SaveData.instance.data.user_id > 0 && mainManager.adList != null));
		Assert.False(SceneManager2.instance.loading.activeSelf);
		// the first start restores the save from the server, then uploads it and keeps the server's ids
		Assert.Contains(GameServer.Received("LoadUserStatusJoin"), f => f["device_id"] == Global.deviceId);
		Assert.Contains(GameServer.Received("UpdateUserStatus"), f => f["device_id"] == Global.deviceId);
		Assert.Equal(Global.deviceId, SaveData.instance.data.deviceId);
		Assert.Contains(GameServer.Received("LoadIncentiveFlgResource"), f => f["device_id"] == Global.deviceId && f["disp_type"] == "3");

		// a touch on the title: the map, with its page of stages
		Host.Command("tap TouchToStart");
		Assert.True(ServerTests.Frames(() => SceneManager.GetActiveScene().name == "StageSelect000" && GameObject.Find("StageMapManager") != null));

		// stage 1 from its icon, played: the stage's board
		Engine.Step();
		GameObject.Find("StageMapManager").GetComponent<StageMapManager>().stageIconList.First(icon => icon.stageIndex == 1).SendMessage("OnClick");
		GameObject.Find("StageSelectManager").SendMessage("Play");
		Assert.True(ServerTests.Frames(() => SceneManager.GetActiveScene().name == "Stage" && GameObject.Find("BlockManager")?.GetComponent<BlockManager>().blocks != null));
	}

	[Fact]
	public void LivesComeBackOnePerTwentyMinutesUpToTheMaximumAlsoWhileAway()
	{
		Launch(true);
		SaveData.Data data = SaveData.instance.data;
		data.chancePoint = 1;
		data.addChanceTimer = 100f;
		data.logoutTime = DateTime.Now.AddSeconds(-1400).Ticks;

		// back after 1400 s away: one life after 100 s, the next 1200 s later
		Engine.ApplicationPause(false);
		Assert.Equal(3, data.chancePoint);
		for (int i = 0; i < 100; i++) Engine.Step(10f);
		Assert.Equal(3, data.chancePoint);
		for (int i = 0; i < 20; i++) Engine.Step(10f);
		Assert.Equal(4, data.chancePoint);

		// back after ten hours: full, and no more
		data.logoutTime = DateTime.Now.AddHours(-10).Ticks;
		Engine.ApplicationPause(false);
		Assert.Equal(5, data.chancePoint);
	}

	// leaving the game schedules the reminders (lives full, the cats lonely); the next start cancels them, their ids read back
	// from the prefs file
	[Fact]
	public void LeavingSchedulesTheRemindersAndTheNextStartCancelsThem()
	{
		Launch(true);
		SaveData.instance.data.chancePoint = 1;
		int calls = AndroidJavaObject.calls.Count;

		Engine.ApplicationPause(true);
		Assert.Equal(new object[] { (int)Global.NotificationType.Stamina, (int)Global.NotificationType.RestA, (int)Global.NotificationType.RestB },
			AndroidJavaObject.calls.Skip(calls).Where(call => call.methodName == "setNotification").Select(call => call.args[0]));

		// a new process
		typeof(PlayerPrefs).GetField("prefs", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		Launch(false);
		AndroidJavaObject.JavaCall cancel = AndroidJavaObject.calls.Last(call => call.methodName == "cancelNotification");
		Assert.Equal(new[] { 0, 1, 2 }, cancel.args[0]);
	}

	[Fact]
	public void TheNewsAnswersDoWhatTheySay()
	{
		// NG: nothing granted, and the news comes again
		MainManager mainManager = News(true);
		int diamonds = SaveData.instance.data.diamondPoint;
		Host.Command("tap Negative");
		Assert.False(mainManager.informationDialog.openFlag);
		Assert.Equal(diamonds, SaveData.instance.data.diamondPoint);

		// "hide for 3 days", then NG: not shown at the next start, nor its buttons
		mainManager = News(false);
		Assert.True(mainManager.informationDialog.openFlag);
		Host.Command("tap Check");
		Host.Command("tap Negative");
		mainManager = News(false);
		Assert.False(mainManager.informationDialog.openFlag);
		Assert.Null(GameObject.Find("Positive"));

		// OK: the news's reward and its page, once (the closed dialog's OK is not there to touch again)
		mainManager = News(true);
		diamonds = SaveData.instance.data.diamondPoint;
		Host.Command("tap Positive");
		Engine.Run(1f);
		Host.Command("tap Positive");
		Assert.Equal(diamonds + 5, SaveData.instance.data.diamondPoint);
		Assert.Equal("https://app.example/news", Application.openedUrls.Last());
		Assert.False(mainManager.informationDialog.openFlag);
	}

	static int[] LoginDays()
	{
		return new[] { SaveData.instance.data.totalLoginDay, SaveData.instance.data.continueLoginTotal, RouletteManager.RouletteBonusCount };
	}

	// a new day's first start counts the day (in a row after a leave yesterday), counts down the news's hidden days and gives the
	// day's two roulette spins, which the room's roulette spends; after a spin the next waits five hours, or a video; a start later
	// that day gives nothing more
	[Fact]
	public void ANewDaysStartCountsTheDayAndGivesTheDaysRoulette()
	{
		Title(true);
		Assert.Equal(2, RouletteManager.RouletteBonusCount);
		PlayerPrefs.SetInt("CatTutorialFlagKey", 1);
		PlayerPrefs.SetInt("HelpFlagKey", 1);
		PlayerPrefs.SetInt("AlreadyNameInputFlag", 1);
		UnityEngine.SceneManagement.SceneManager.LoadScene("Cage");
		Assert.True(ServerTests.Frames(() => GameObject.Find("RouletteButton") != null && RouletteManager.roulette_list.Count > 0));
		RouletteManager roulette = GameObject.Find("RouletteManager").GetComponent<RouletteManager>();

		Host.Command("tap RouletteButton");
		Assert.True(Engine.RunUntil(() => roulette.rouletteOkFlag && roulette.startButtonCollider.enabled, 5f));
		int[] held = roulette.categoryList.Select(slot => CageTests.Held(SaveData.instance.data, slot.category)).ToArray();
		Host.Command("tap RouletteStartButton");
		Assert.True(Engine.RunUntil(() => !roulette.rouletteFlag, 30f));
		RouletteManager.Category prize = roulette.categoryList[roulette.targetNo];
		Assert.Equal(held[roulette.targetNo] + prize.itemNum, CageTests.Held(SaveData.instance.data, prize.category));
		// closed, the prize takes the board away with it
		Host.Command("tap RouletteGetItemWindowClose");
		Assert.True(Engine.RunUntil(() => !roulette.activeFalseObject.activeSelf, 2f));
		Assert.Equal(1, RouletteManager.RouletteBonusCount);
		Assert.InRange(RouletteManager.RouletteTimer, 5 * 3600f - 10f, 5 * 3600f);
		Host.Command("tap RouletteButton");
		Host.Command("tap RouletteVideoButton");
		Assert.True(Engine.RunUntil(() => roulette.rewardsuccessWindow.openFlag, 10f));
		Assert.Equal(0f, RouletteManager.RouletteTimer);

		// left, and opened again the same day
		Engine.ApplicationPause(true);
		int[] days = LoginDays();
		Launch(false);
		Assert.Equal(days, LoginDays());

		// the next day, after a leave yesterday (what the last save stored), the last of the news's hidden days
		SaveData.instance.oRMAccess.UpdateDataStr2((int)SaveData.tbl_data_str_index.logoutTime, DateTime.Today.AddHours(-1).Ticks.ToString());
		MainManager.NewsLaterDay = 1;
		Launch(false);
		Assert.Equal(new[] { days[0] + 1, days[1] + 1, 2 }, LoginDays());
		Assert.Equal(0, MainManager.NewsLaterDay);
	}

	[Fact]
	public void SoundVolumesAndMuteAreKeptForTheNextStart()
	{
		MainManager mainManager = Launch(true);
		Assert.True(mainManager.bgm.isPlaying);
		mainManager.SetBGMVolume(0.25f);
		mainManager.SetSEVolume(0.5f);
		SaveData.instance.data.muteFlag = true;
		SaveData.instance.data.muteSEFlag = true;
		SaveData.instance.Save();

		mainManager = Launch(false);
		Assert.Equal(0.25f, mainManager.bgmList[0].volume);
		Assert.Equal(0.5f, mainManager.soundList[0].volume);
		Assert.False(mainManager.bgm.isPlaying);
		mainManager.PlaySound(MainManager.SoundType.Dialog);
		Assert.False(mainManager.soundList[(int)MainManager.SoundType.Dialog].isPlaying);
	}

	[Fact]
	public void TheLanguageFollowsTheCountryAndTheSwitch()
	{
		MainManager mainManager = Title(true);
		UILabel label = GameObject.Find("TouchToStart/Label").GetComponent<UILabel>();
		UISprite logo = GameObject.Find("Logo").GetComponent<UISprite>();

		// the first scene sets the language from the country
		Global.country = "US";
		mainManager.AllSpriteTranslationInit();
		Engine.Step();
		Assert.Equal("Start", label.text);
		Assert.Equal("logo_30", logo.spriteName);

		PlayerPrefs.SetInt(MainManager.settingLanguageKey, MainManager.languageJapanese);
		Engine.Step();
		Assert.Equal("スタート", label.text);
	}
}
