using System.Linq;
using System.Reflection;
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

	// the map's Tapjoy button: an offer of the wall completed, its point a diamond (the persistent root's Tapjoy placement)
	[Fact]
	public void TapjoysBalanceBecomesDiamondsOnce()
	{
		StartTests.Title(false);
		Host.Command("tap TouchToStart");
		Assert.True(ServerTests.Frames(() => GameObject.Find("StageSelectOfferButton") != null));
		SaveData.Data data = SaveData.instance.data;
		int diamonds = data.diamondPoint, points = data.tapJoyPoints;

		Host.Command("tap StageSelectOfferButton");
		Assert.True(Engine.RunUntil(() => data.diamondPoint == diamonds + 1, 1));
		Engine.Run(1);
		Assert.Equal(diamonds + 1, data.diamondPoint);
		// the message of the diamonds, closed
		Host.Command("tap TapJoyMessageClose");
		Assert.False(MainManager.instance.tapJoyMessageObject.activeSelf);
		// a later offer's points are exchanged too
		Host.Command("tap StageSelectOfferButton");
		Assert.True(Engine.RunUntil(() => data.diamondPoint == diamonds + 2, 1));
		Assert.Equal(points + 2, data.tapJoyPoints);
	}

	[Fact]
	public void TheExitDialogsYesQuitsAndItsNoStays()
	{
		StartTests.Title(false);
		AndroidJavaObject.lastDialog = null;

		// no stays on the title, yes quits
		Host.Command("back");
		Engine.Step();
		Host.Command("dialog no");
		Engine.Run(1f);
		Assert.False(Engine.quitRequested);
		Assert.Equal("Title", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		Host.Command("back");
		Engine.Step();
		Host.Command("dialog yes");

		Assert.True(Engine.quitRequested);
	}

	// the server shows ads from its stage setting on (3): the title's interstitial waits for the stars before it
	[Fact]
	public void TheTitleInterstitialShowsOnceTheStarsPassTheServersSetting()
	{
		string kept = AndroidJavaObject.deviceId;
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
}
