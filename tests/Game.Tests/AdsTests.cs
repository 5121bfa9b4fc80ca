using System.Reflection;
using Cross.Android;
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

	[Fact]
	public void TapjoysBalanceBecomesDiamondsOnce()
	{
		MainManager main = Main("ads-tapjoy");
		main.tapJoyMessageWindow = new GameObject("TapJoyMessage").AddComponent<MessageWindow>();
		new GameObject("Tapjoy").AddComponent<TapjoyPlacement>();
		GameObject offer = new GameObject("Offer");
		offer.AddComponent<TapjoyShowOfferButton>();
		Engine.Step();
		int diamonds = SaveData.instance.data.diamondPoint;

		offer.SendMessage("OnClick");
		Assert.True(Engine.RunUntil(() => SaveData.instance.data.diamondPoint == diamonds + 1, 1));
		Engine.Run(1);
		Assert.Equal(diamonds + 1, SaveData.instance.data.diamondPoint);
		// a later offer's points are exchanged too
		offer.SendMessage("OnClick");
		Assert.True(Engine.RunUntil(() => SaveData.instance.data.diamondPoint == diamonds + 2, 1));
		Assert.Equal(2, SaveData.instance.data.tapJoyPoints);
	}

	[Fact]
	public void TheBackKeyInRankingGoesToStageSelect()
	{
		Main("ads-back");
		new GameObject("SceneManager2").AddComponent<SceneManager2>();
		Engine.RegisterScene("Ranking", () => new GameObject("AndroidBackButton").AddComponent<AndroidBackButtonCustom>());
		UnityEngine.SceneManagement.SceneManager.LoadScene("Ranking");
		Engine.Step();

		Input.PressKey(KeyCode.Escape);

		Assert.True(Engine.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "StageSelect000", 3));
	}

	[Fact]
	public void TheExitDialogsYesQuits()
	{
		Main("ads-quit");
		new GameObject("AndroidManager").AddComponent<AlertDialog>();
		GameObject quit = new GameObject("AndroidButtonDialogQuit");
		AndroidButtonDialogQuit button = quit.AddComponent<AndroidButtonDialogQuit>();
		// the key and the dialogs as the scene keeps them (the editor builds them)
		Host.Set(button, "keyCode", KeyCode.Escape);
		foreach (string language in new[] { "jp", "us" })
		{
			Host.Set(button, language, new AlertDialog.Paramater(R.drawable.ic_dialog_alert, "Check", "App Exit?",
				new AlertDialog.Paramater.Button("Yes", quit, "Positive", string.Empty), null,
				new AlertDialog.Paramater.Button("No", quit, "Negative", string.Empty)));
		}
		Engine.Step();

		Input.PressKey(KeyCode.Escape);
		Engine.Step();
		Assert.False(Engine.quitRequested);
		AndroidJavaObject.lastDialog.Press(0);

		Assert.True(Engine.quitRequested);
	}

	[Fact]
	public void TheAspectFitterBoxesA3By4Screen()
	{
		int width = Screen.width, height = Screen.height;
		Screen.width = 1536;
		Screen.height = 2048;
		try
		{
			GameObject eye = new GameObject("Camera");
			eye.SetActive(false);
			Camera camera = eye.AddComponent<Camera>();
			// the editor's Reset set the camera beside it
			eye.AddComponent<Cross.AdjustAspect>().target = camera;

			eye.SetActive(true);

			Assert.Equal(new Rect(0.125f, 0f, 0.75f, 1f), camera.rect);
		}
		finally
		{
			Screen.width = width;
			Screen.height = height;
		}
	}
}
