using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using Cross.Android.Ad;
using UnityEngine;
using Xunit;

// Ads, sharing and the phone: each job as a touch or the phone's key starts it.
public class AdsTests
{
	public AdsTests()
	{
		Engine.Reset();
		// A scene load that an earlier test left unfinished keeps the game's Resources stopped.
		Resources.LoadStop = false;
		// So does a load of the ad table that an earlier test's reset cut off.
		typeof(AdManager).GetField("loading", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		ServerTests.StartServer();
	}

	// A phone that has started once, with empty data: the game's MainManager and SaveData (as ServerJobTests' Device).
	static MainManager Main(string deviceId)
	{
		PlayerPrefs.DeleteAll();
		SaveData saveData = DataLayerTests.NewSaveData(true);
		Global.deviceId = deviceId;
		MainManager mainManager = (MainManager)typeof(SaveData).GetField("mainManager", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(saveData);
		typeof(MainManager).GetProperty("instance").SetValue(null, mainManager);
		return mainManager;
	}

	// Frames for half a second of real time: the server's replies to what was sent are read.
	static void Replies()
	{
		Stopwatch watch = Stopwatch.StartNew();
		ServerTests.Frames(() => watch.ElapsedMilliseconds > 500);
	}

	[Fact]
	public void AVideoFillsTheHeartMeterAndAFullMeterGivesALife()
	{
		MainManager main = Main("ads-video");
		DiamondShop.unityAdsType = DiamondShop.UnityAdsType.Daily;
		new GameObject("IronSourceManager").AddComponent<IronSourceManager>();
		main.admobVideoMediationManager = new GameObject("Video").AddComponent<AdmobVideoMediationManager>();
		UnityAdsButton button = new GameObject("UnityAdsButton").AddComponent<UnityAdsButton>();
		Host.Set(button, "infoWindow", new GameObject("InfoWindow").AddComponent<MessageWindow>());
		UISprite heart = new GameObject("Heart").AddComponent<UISprite>();
		heart.transform.parent = new GameObject("HeartButton").transform;
		Host.Set(button, "heartSprite", heart);
		Engine.Step();
		int lives = SaveData.instance.data.chancePoint;

		button.SendMessage("OnClick");

		Assert.True(Engine.RunUntil(() => heart.fillAmount > 0.5f, 2));
		Assert.Equal(lives, SaveData.instance.data.chancePoint);
		Assert.True(Engine.RunUntil(() => SaveData.instance.data.chancePoint == lives + 1, 3));
		Assert.Equal(0, SaveData.instance.data.unityAdsHeartNum);
		Assert.True(ServerTests.Frames(() => GameServer.Received("InsertUserAction").Exists(f => f["device_id"] == "ads-video" && f["action_category"] == "700")));
	}

	[Fact]
	public void ATweetWithinTheServersCountGivesALifeAndOnePastItNone()
	{
		Main("ads-tweet");
		AndroidJavaObject.installedPackages.Add("com.twitter.android");
		TweetButtonCustom button = new GameObject("TweetButton").AddComponent<TweetButtonCustom>();
		Host.Set(button, "limit", 1);
		Host.Set(button, "type", (int)ObveZa.MonoBehaviour.WWW.Json.TWEET_TYPE.HOME);
		int lives = SaveData.instance.data.chancePoint;

		button.SendMessage("OnClick");
		Assert.True(ServerTests.Frames(() => SaveData.instance.data.chancePoint == lives + 1));
		button.SendMessage("OnClick");
		Assert.True(ServerTests.Frames(() => GameServer.Received("Tweet").FindAll(f => f["device_id"] == "ads-tweet").Count == 2));
		Replies();

		Assert.Equal(lives + 1, SaveData.instance.data.chancePoint);
	}

	// the persistent root's Tapjoy placement: an offer of the wall (what the Tapjoy button opens) completed, its point a diamond
	[Fact]
	public void TapjoysBalanceBecomesDiamondsOnce()
	{
		StartTests.Title(false);
		SaveData.Data data = SaveData.instance.data;
		int diamonds = data.diamondPoint, points = data.tapJoyPoints;

		TapjoyPlacement.ShowWall();
		Assert.True(Engine.RunUntil(() => data.diamondPoint == diamonds + 1, 1));
		Engine.Run(1);
		Assert.Equal(diamonds + 1, data.diamondPoint);
		// a later offer's points are exchanged too
		TapjoyPlacement.ShowWall();
		Assert.True(Engine.RunUntil(() => data.diamondPoint == diamonds + 2, 1));
		Assert.Equal(points + 2, data.tapJoyPoints);
	}

	[Fact]
	public void TheExitDialogsYesQuits()
	{
		StartTests.Title(false);
		AndroidJavaObject.lastDialog = null;

		Host.Command("back");
		Engine.Step();
		Assert.False(Engine.quitRequested);
		AndroidJavaObject.lastDialog.Press(0);

		Assert.True(Engine.quitRequested);
	}

	// the server shows ads from its stage setting on: the title's interstitial waits for the stars before it
	[Fact]
	public void TheTitleInterstitialShowsOnceTheStarsPassTheServersSetting()
	{
		string kept = AndroidJavaObject.deviceId;
		GameServer.Change(data => data["othersList"].AsArray().Add(new JsonObject { ["id"] = 108, ["volume"] = 3 }));
		try
		{
			AndroidJavaObject.deviceId = "ads-title";
			StartTests.Title(true);
			int shown = Shown();
			Assert.True(ServerTests.Frames(() => DiamondShop.AdDispStage == 3 && AdManager.IsLoaded));
			Engine.Run(1);
			Assert.Equal(shown, Shown());

			// two stages cleared, and the title again
			SaveData.instance.StageSave(0, 1, 3);
			SaveData.instance.StageSave(0, 2, 3);
			StartTests.Title(false);
			Assert.True(ServerTests.Frames(() => Shown() == shown + 1));
		}
		finally
		{
			AndroidJavaObject.deviceId = kept;
			GameServer.Change(data => data["othersList"].AsArray().Remove(data["othersList"].AsArray().First(other => (int)other["id"] == 108)));
			PlayerPrefs.DeleteKey(DiamondShop.AdDispStageKey);
		}
	}

	static int Shown()
	{
		return SdkRecord.Calls.Count(call => call == "IronSource.showInterstitial");
	}

	// the title's camera, letterboxed to the game's 9:16
	[Fact]
	public void TheAspectFitterBoxesA3By4Screen()
	{
		int width = Screen.width, height = Screen.height;
		Screen.width = 1536;
		Screen.height = 2048;
		try
		{
			StartTests.Title(false);

			Assert.Equal(new Rect(0.125f, 0f, 0.75f, 1f), GameObject.Find("TitleCamera").GetComponent<Camera>().rect);
		}
		finally
		{
			Screen.width = width;
			Screen.height = height;
		}
	}

	// The help window with its page loader, as the scene holds them.
	static HelpManager Help()
	{
		HelpManager help = new GameObject("HelpManager").AddComponent<HelpManager>();
		help.helpStatusList.Add(new HelpManager.HelpStatus { tabSpriteList = new System.Collections.Generic.List<UISprite>(), tabLabelList = new System.Collections.Generic.List<UILabel>() });
		help.resourcesBytesLoader = Page("");
		return help;
	}

	static ResourcesBytesLoader Page(string assetName)
	{
		GameObject page = new GameObject("Page");
		page.AddComponent<Renderer>();
		ResourcesBytesLoader loader = page.AddComponent<ResourcesBytesLoader>();
		loader.material = new Material();
		loader.assetName = assetName;
		loader.init = assetName.Length > 0;
		return loader;
	}

	[Fact]
	public void AHelpPageTurns()
	{
		Main("ads-help");
		HelpManager help = Help();
		help.OpenHelp();
		Assert.Equal("1/8", help.pageIndexLabel.text);

		help.SendMessage("NextPaper");

		Assert.Equal("2/8", help.pageIndexLabel.text);
		Assert.Equal("help_jp_2", help.resourcesBytesLoader.assetName);
		Assert.True(help.prevPaperButton.gameObject.activeSelf);
	}

	[Fact]
	public void ABytesImageLoadsIntoItsTexture()
	{
		ResourcesBytesLoader loader = Page("help_jp_1");

		Engine.Step();

		Texture texture = loader.GetComponent<Renderer>().sharedMaterial.mainTexture;
		Assert.Equal(320, texture.width);
		Assert.Equal(480, texture.height);
	}
}
