// Plays Unity's part: starts the server stand-in, loads the Start scene (built here, wired as the scene holds it) and runs the frames.
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Threading;
using Cross.Android.Ad;
using Cross.SQLite;
using ObveZa.MonoBehaviour.WWW.Json;
using UnityEngine;

public static partial class Host
{
	// dotnet run --project host -- [seconds]: runs until the game quits or the seconds are up; the log goes to the console
	static void Main(string[] args)
	{
		double seconds = args.Length > 0 ? double.Parse(args[0], CultureInfo.InvariantCulture) : double.MaxValue;
		GameServer.Start(new System.Uri(URL.UpdateUserStatus).Port);
		LoadStart();
		Stopwatch clock = Stopwatch.StartNew();
		for (int frame = 1; !Engine.quitRequested && clock.Elapsed.TotalSeconds < seconds; frame++)
		{
			Engine.Step();
			// frames keep to real time: the server answers in real time
			int wait = (int)(frame * 1000L / 60 - clock.ElapsedMilliseconds);
			if (wait > 0)
			{
				Thread.Sleep(wait);
			}
		}
	}

	/// <summary>Registers the scenes and loads Start, as Unity does when the app opens (built at the end of the next frame).</summary>
	public static void LoadStart()
	{
		Engine.RegisterScene("Start", BuildStart);
		Engine.RegisterScene("Title", BuildTitle);
		Engine.RegisterScene("StageSelect000", () => BuildStageSelect());
		for (int n = 1; n <= 3; n++)
		{
			Engine.RegisterScene("StageMap" + n, BuildStageMap);
			Engine.RegisterScene("StageMapDifficult" + n, BuildStageMap);
		}
		// the stage event's map
		Engine.RegisterScene("StageMapOld", BuildStageMap);
		Engine.RegisterScene("Stage", () => BuildStage());
		Engine.RegisterScene("Ranking", () => BuildRanking());
		Engine.RegisterScene("Cage", () => BuildCage());
		UnityEngine.SceneManagement.SceneManager.LoadScene("Start");
	}

	// The Start scene: the persistent root (SceneManager2 with its loading and fade objects, MainManager, SaveData and its
	// databases, the ad managers), woken together once wired, and StartManager, which loads Title on its second frame.
	static void BuildStart()
	{
		GameObject root = new GameObject("SceneManager2");
		root.SetActive(false);
		SceneManager2 sceneManager2 = root.AddComponent<SceneManager2>();
		sceneManager2.loading = Child(root, "Loading");
		sceneManager2.fadeSprite = Child(root, "Fade").AddComponent<UIPanel>();
		sceneManager2.fadeTime = 0.5f;

		ORMAccess oRMAccess = Database<ORMAccess>(root, "user", false);
		ORMAccessMst oRMAccessMst = Database<ORMAccessMst>(root, "master", true);
		Child(root, "IronSourceManager").AddComponent<IronSourceManager>();

		GameObject main = Child(root, "MainManager");
		MainManager mainManager = main.AddComponent<MainManager>();
		mainManager.catAtlasList = main.AddComponent<CatAtlasList>();
		// the sprite whose atlas an item's icon is switched to
		mainManager.catAtlasList.normalSprite = Child(main, "NormalSprite").AddComponent<UISprite>();
		mainManager.catAtlasList.normalSprite.atlas = Atlas(main, "CatAtlas");
		GameObject sound = Child(main, "Sound");
		for (int i = 0; i <= (int)MainManager.BgmType.BgmCage; i++)
		{
			mainManager.bgmList.Add(sound.AddComponent<AudioSource>());
		}
		for (int i = 0; i < (int)MainManager.SoundType.Max; i++)
		{
			mainManager.soundList.Add(sound.AddComponent<AudioSource>());
		}
		mainManager.referrerInterstitial = Child(main, "ReferrerInterstitial").AddComponent<AdController>();
		Set(mainManager, "specialAd", Child(main, "SpecialAd").AddComponent<AdController>());
		mainManager.admobVideoMediationManager = Child(main, "AdmobVideoMediationManager").AddComponent<AdmobVideoMediationManager>();
		mainManager.tapJoyMessageWindow = Window(main, "TapJoyMessage");
		mainManager.tapJoyMessageObject = mainManager.tapJoyMessageWindow.gameObject;

		// the title's information dialog: OK (or, for the version check, OK that keeps it open), NG, and "hide for 3 days"
		mainManager.informationDialog = Window(main, "InformationDialog");
		GameObject dialog = mainManager.informationDialog.gameObject;
		mainManager.informationDialogPositiveObject = Child(dialog, "Positive");
		mainManager.positiveMessage = Button(mainManager.informationDialogPositiveObject, main, "InformationDialogPositive", dialog);
		mainManager.positiveMessageVerCheck = Button(mainManager.informationDialogPositiveObject, main, "InformationDialogPositive", null);
		mainManager.informationDialogNegativeObject = Child(dialog, "Negative");
		Button(mainManager.informationDialogNegativeObject, main, "InformationDialogNegative", dialog);
		GameObject check = Child(dialog, "Check");
		Set(mainManager, "informationCheckObject", check);
		Button(check, main, "CheckNewsLater", null);

		SaveData saveData = Child(root, "SaveData").AddComponent<SaveData>();
		Set(saveData, "mainManager", mainManager);
		saveData.oRMAccess = oRMAccess;
		saveData.oRMAccessMst = oRMAccessMst;
		root.SetActive(true);

		new GameObject("StartManager").AddComponent<StartManager>();
	}

	// Title: loading allowed again, and the screen's touch that starts the game
	static void BuildTitle()
	{
		new GameObject("ResourcesManager").AddComponent<ResourcesManager>();
		new GameObject("TouchToStart").AddComponent<TouchMessage>().nextSceneName = "StageSelect000";
	}

	// a help window with its page loader and the buttons that turn the pages; key remembers that it was read
	static HelpManager Help(GameObject parent, string name, string key)
	{
		HelpManager help = Child(parent, name).AddComponent<HelpManager>();
		help.HelpFlagKey = key;
		help.helpStatusList.Add(new HelpManager.HelpStatus { tabSpriteList = new List<UISprite>(), tabLabelList = new List<UILabel>() });
		help.helpPaper = Child(help.gameObject, "HelpPaper");
		help.helpPaper.SetActive(false);
		GameObject page = Child(help.helpPaper, "Page");
		page.AddComponent<Renderer>();
		help.resourcesBytesLoader = page.AddComponent<ResourcesBytesLoader>();
		help.resourcesBytesLoader.material = new Material();
		help.prevPaperButton = Child(help.helpPaper, "PrevPaper").AddComponent<UISprite>();
		Button(help.prevPaperButton.gameObject, help.gameObject, "PrevPaper", null);
		help.nextPaperButton = Child(help.helpPaper, "NextPaper").AddComponent<UISprite>();
		Button(help.nextPaperButton.gameObject, help.gameObject, "NextPaper", null);
		help.endObject = Child(help.helpPaper, "EndPaper");
		Button(help.endObject, help.gameObject, "EndPaper", null);
		return help;
	}

	// art as the scene holds it: an atlas that sprites show
	static UIAtlas Atlas(GameObject parent, string name)
	{
		return Child(parent, name).AddComponent<UIAtlas>();
	}

	// a closed window
	static MessageWindow Window(GameObject parent, string name)
	{
		MessageWindow messageWindow = Child(parent, name).AddComponent<MessageWindow>();
		messageWindow.window.SetActive(false);
		return messageWindow;
	}

	static GameObject Child(GameObject parent, string name)
	{
		GameObject child = new GameObject(name);
		child.transform.parent = parent.transform;
		return child;
	}

	// a database as the scene holds it: its ORM component beside the SingleDatabaseSQLiteManager of the file
	public static T Database<T>(GameObject root, string name, bool overwriteIfExists) where T : Component
	{
		GameObject gameObject = Child(root, typeof(T).Name);
		SingleDatabaseSQLiteManager manager = gameObject.AddComponent<SingleDatabaseSQLiteManager>();
		manager.databaseFile = new Object { name = name };
		manager.overwriteIfExists = overwriteIfExists;
		return gameObject.AddComponent<T>();
	}

	// a button that sends method to target when touched, and closes the window if one is given
	static TouchMessage Button(GameObject button, GameObject target, string method, GameObject window)
	{
		TouchMessage touchMessage = button.AddComponent<TouchMessage>();
		touchMessage.sendObjects.Add(new TouchMessage.SendObject { sendObject = target, methodName = method });
		if (window != null)
		{
			touchMessage.sendObjects.Add(new TouchMessage.SendObject { sendObject = window, methodName = "Close" });
		}
		return touchMessage;
	}

	// a private [SerializeField] reference, as the scene file sets it
	public static void Set(object target, string field, object value)
	{
		for (System.Type t = target.GetType(); ; t = t.BaseType)
		{
			FieldInfo f = t.GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
			if (f != null)
			{
				f.SetValue(target, value);
				return;
			}
		}
	}
}
