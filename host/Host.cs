// Plays Unity's part: starts the server stand-in, loads the Start scene (built here, wired as the scene holds it) and runs the frames.
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Threading;
using Cross;
using Cross.Android;
using Cross.Android.Ad;
using Cross.SQLite;
using ObveZa.MonoBehaviour.WWW.Json;
using UnityEngine;
using Debug = UnityEngine.Debug;

public static partial class Host
{
	// dotnet run --project host -- [seconds]: runs until the game quits or the seconds are up; the log goes to the console.
	// Each line of standard input is a player's touch (Command), applied between frames; each scene is logged as it loads.
	static void Main(string[] args)
	{
		double seconds = args.Length > 0 ? double.Parse(args[0], CultureInfo.InvariantCulture) : double.MaxValue;
		try
		{
			GameServer.Start(new System.Uri(URL.UpdateUserStatus).Port);
		}
		catch (System.Net.HttpListenerException)
		{
			// the server stand-in already listens there (started alone, or by another phone's host): this phone uses it
		}
		ConcurrentQueue<string> lines = new ConcurrentQueue<string>();
		new Thread(() => { for (string line; (line = System.Console.ReadLine()) != null; ) lines.Enqueue(line); }) { IsBackground = true }.Start();
		LoadStart();
		string scene = "";
		Stopwatch clock = Stopwatch.StartNew();
		for (int frame = 1; !Engine.quitRequested && clock.Elapsed.TotalSeconds < seconds; frame++)
		{
			string line;
			if (lines.TryDequeue(out line))
			{
				Command(line);
			}
			Engine.Step();
			if (scene != UnityEngine.SceneManagement.SceneManager.GetActiveScene().name)
			{
				scene = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
				Debug.Log("Scene: " + scene);
			}
			// frames keep to real time: the server answers in real time
			int wait = (int)(frame * 1000L / 60 - clock.ElapsedMilliseconds);
			if (wait > 0)
			{
				Thread.Sleep(wait);
			}
		}
		// the seconds are up: the player goes Home, and the game saves what a phone sent to the background saves
		if (!Engine.quitRequested)
		{
			Engine.ApplicationPause(true);
			Engine.Step();
		}
	}

	/// <summary>A player's touch, as Unity would take it: "tap NAME" sends OnClick to the object of that name or path (as NGUI's
	/// camera does, so not to one whose collider is off), "tap NAME N" to the N-th active object of a name that rows and tabs
	/// copied from one template share, "drag X1 Y1 X2 Y2 [SECONDS]" puts a finger down at one screen point, rests it there the
	/// seconds given (a long press), moves it to the other over the next frames and lifts it (the touches and the mouse of
	/// Input, one frame each), "back" presses the back key (Escape), "type NAME TEXT" types TEXT into the named input and
	/// submits it (the phone's keyboard), "dialog yes|neutral|no" presses a button of the phone's dialog that waits; "look"
	/// logs what the screen shows as text: each active label's name and text in the scene's order, and the board's hint.</summary>
	public static void Command(string line)
	{
		string[] words = line.Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
		float[] xy = new float[5];
		GameObject touched = words.Length > 1 && words[0] == "tap" ? Nth(line.Trim().Substring(3).Trim()) : null;
		UIInput input = words.Length > 1 && words[0] == "type" ? GameObject.Find(words[1])?.GetComponent<UIInput>() : null;
		int button = words.Length == 2 && words[0] == "dialog" && AndroidJavaObject.lastDialog != null ? System.Array.IndexOf(new[] { "yes", "neutral", "no" }, words[1]) : -1;
		if (touched != null && touched.GetComponent<Collider>()?.enabled != false)
		{
			touched.SendMessage("OnClick");
		}
		else if (input != null)
		{
			input.value = line.Trim().Substring(4).Trim().Substring(words[1].Length).Trim();
			input.Submit();
		}
		else if (button >= 0)
		{
			Debug.Log("dialog \"" + AndroidJavaObject.lastDialog.title + "\": pressed " + AndroidJavaObject.lastDialog.buttons[button]);
			AndroidJavaObject.lastDialog.Press(button);
		}
		else if ((words.Length == 5 || words.Length == 6 && float.TryParse(words[5], NumberStyles.Float, CultureInfo.InvariantCulture, out xy[4])) && words[0] == "drag" && float.TryParse(words[1], out xy[0]) && float.TryParse(words[2], out xy[1]) && float.TryParse(words[3], out xy[2]) && float.TryParse(words[4], out xy[3]))
		{
			Vector2 from = new Vector2(xy[0], xy[1]), to = new Vector2(xy[2], xy[3]);
			// the frames that the finger rests where it went down, of 1/60 s as the host's
			int rest = (int)System.Math.Round(xy[4] * 60);
			for (int i = -rest; i <= 10; i++)
			{
				Input.SetTouches(new Touch { position = from + (to - from) * (Mathf.Max(i, 0) / 10f), phase = i == -rest ? TouchPhase.Began : i <= 0 ? TouchPhase.Stationary : i == 10 ? TouchPhase.Ended : TouchPhase.Moved });
				Engine.Step();
			}
		}
		else if (line.Trim() == "back")
		{
			Input.PressKey(KeyCode.Escape);
		}
		else if (line.Trim() == "look")
		{
			foreach (GameObject root in System.Array.FindAll(Object.FindObjectsOfType<GameObject>(), o => o.transform.parent == null))
			{
				foreach (UILabel label in root.GetComponentsInChildren<UILabel>())
				{
					Debug.Log(label.name + ": " + label.text);
				}
			}
			BlockManager board = Object.FindObjectOfType<BlockManager>();
			if (board != null && board.hintBlockA != null)
			{
				Debug.Log("hint: " + Hint(board));
			}
		}
		else
		{
			Debug.Log("not taken (no such object or dialog, its collider is off, or not tap NAME [N] / type NAME TEXT / dialog yes|neutral|no / drag X1 Y1 X2 Y2 [SECONDS] / back / look): " + line);
		}
	}

	/// <summary>The board's hint as the drag that follows it: "drag X1 Y1 X2 Y2" from hintBlockA to hintBlockB, as the eye camera sees them.</summary>
	public static string Hint(BlockManager board)
	{
		Vector3 a = board.eyeCamera.WorldToScreenPoint(board.hintBlockA.transform.position), b = board.eyeCamera.WorldToScreenPoint(board.hintBlockB.transform.position);
		return string.Format(CultureInfo.InvariantCulture, "drag {0:0} {1:0} {2:0} {3:0}", a.x, a.y, b.x, b.y);
	}

	// the object of a name or path, else the N-th (from 1) active object of the name before the number
	static GameObject Nth(string name)
	{
		int space = name.LastIndexOf(' '), n;
		GameObject found = GameObject.Find(name);
		if (found != null || space < 0 || !int.TryParse(name.Substring(space + 1), out n))
		{
			return found;
		}
		GameObject[] named = System.Array.FindAll(Object.FindObjectsOfType<GameObject>(), o => o.name == name.Substring(0, space));
		return n >= 1 && n <= named.Length ? named[n - 1] : null;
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
	// databases, the ad and analytics managers, the phone's plug-ins), woken together once wired, and StartManager, which
	// loads Title on its second frame.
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
		Child(root, "FirebaseManager").AddComponent<FirebaseManager>();
		Child(root, "AppsFlyerCustom").AddComponent<AppsFlyerCustom>();
		Child(root, "IGAWorksManager").AddComponent<IGAWorksManager>();
		Child(root, "AdColonyManager").AddComponent<AdColonyManager>();
		Set(Child(root, "UnityAdsManager").AddComponent<UnityAdsManager>(), "appId", "YOUR_UNITYADS_GAME_ID");
		// Tapjoy's currency becomes diamonds while it is here
		Child(root, "TapjoyPlacement").AddComponent<TapjoyPlacement>();
		Child(root, "eeafSetting").AddComponent<eeafSetting>();
		// AndroidBase's singletons: the native dialogs and the install referrer
		GameObject android = Child(root, "AndroidManager");
		android.AddComponent<AndroidManager>();
		android.AddComponent<AlertDialog>();
		android.AddComponent<InstallReferrer>();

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
		// Tapjoy's diamonds: the message's title and count, and its close
		mainManager.tapJoyMessageWindow = Window(main, "TapJoyMessage", "Window");
		mainManager.tapJoyMessageObject = mainManager.tapJoyMessageWindow.gameObject;
		mainManager.tapJoyMessageWindowTitle = Child(mainManager.tapJoyMessageWindow.window, "Title").AddComponent<UILabel>();
		mainManager.tapJoyMessageWindow.textMesh = Child(mainManager.tapJoyMessageWindow.window, "Text").AddComponent<UILabel>();
		Button(Child(mainManager.tapJoyMessageWindow.window, "TapJoyMessageClose"), main, "FinishTapJoyMessage", null);
		// the banner, shown or hidden by the server's setting
		BannerAdCheck bannerAdCheck = Child(main, "BannerAdCheck").AddComponent<BannerAdCheck>();
		Set(bannerAdCheck, "adBanner", Child(bannerAdCheck.gameObject, "AdBanner"));
		Set(mainManager, "bannerAdCheck", bannerAdCheck);

		// the title's information dialog: its title and text, OK (or, for the version check, OK that keeps it open), NG, and
		// "hide for 3 days" with its check mark
		mainManager.informationDialog = Window(main, "InformationDialog", "Window");
		GameObject dialog = mainManager.informationDialog.gameObject, shown = mainManager.informationDialog.window;
		mainManager.informationDialogTitle = Child(shown, "Title").AddComponent<UILabel>();
		mainManager.informationDialog.textMesh = Child(shown, "Text").AddComponent<UILabel>();
		mainManager.informationDialogPositiveObject = Child(shown, "Positive");
		mainManager.informationDialogPositiveLabel = Child(mainManager.informationDialogPositiveObject, "Label").AddComponent<UILabel>();
		mainManager.positiveMessage = Button(mainManager.informationDialogPositiveObject, main, "InformationDialogPositive", dialog);
		mainManager.positiveMessageVerCheck = Button(mainManager.informationDialogPositiveObject, main, "InformationDialogPositive", null);
		mainManager.informationDialogNegativeObject = Child(shown, "Negative");
		mainManager.informationDialogNegativeLabel = Child(mainManager.informationDialogNegativeObject, "Label").AddComponent<UILabel>();
		Button(mainManager.informationDialogNegativeObject, main, "InformationDialogNegative", dialog);
		GameObject check = Child(shown, "Check");
		Set(mainManager, "informationCheckObject", check);
		Set(mainManager, "informationCheckSprite", Child(check, "CheckMark").AddComponent<UISprite>());
		Set(mainManager, "informationCheckLabel", Child(check, "Label").AddComponent<UILabel>());
		Button(check, main, "CheckNewsLater", null);

		SaveData saveData = Child(root, "SaveData").AddComponent<SaveData>();
		Set(saveData, "mainManager", mainManager);
		saveData.oRMAccess = oRMAccess;
		saveData.oRMAccessMst = oRMAccessMst;
		root.SetActive(true);

		new GameObject("StartManager").AddComponent<StartManager>();
	}

	// Title: loading allowed again, the screen's touch that starts the game, the camera and the logo, the title's interstitial
	// (once the stars pass the server's setting) and its cat icon, the takeover windows, and the back key's exit dialog
	static void BuildTitle()
	{
		new GameObject("ResourcesManager").AddComponent<ResourcesManager>();
		GameObject touchToStart = new GameObject("TouchToStart");
		touchToStart.AddComponent<TouchMessage>().nextSceneName = "StageSelect000";
		Label(touchToStart, "スタート", "Start");
		GameObject eye = new GameObject("TitleCamera");
		eye.SetActive(false);
		eye.AddComponent<AdjustAspect>().target = eye.AddComponent<Camera>();
		eye.SetActive(true);
		new GameObject("Logo").AddComponent<UISprite>().spriteName = "logo_30_jp";

		GameObject opener = new GameObject("TitleAdOpner");
		opener.AddComponent<AdOpener>();
		TitleAdOpner titleAdOpner = opener.AddComponent<TitleAdOpner>();
		titleAdOpner.adController = opener.AddComponent<AdController>();
		titleAdOpner.adController.adSetting = AdSetting.TitleInterstiticalIcon;
		ChangeCat changeCat = new GameObject("ChangeCat").AddComponent<ChangeCat>();
		changeCat.cat = changeCat.gameObject.AddComponent<UISprite>();
		changeCat.ad = changeCat.gameObject.AddComponent<AdController>();
		changeCat.ad.adSetting = AdSetting.TitleCatInterstitialIcon;

		// the takeover: a code issued on this phone (code window), or a code of another phone entered (change window)
		GameObject takeover = new GameObject("DeviceChangeCode");
		DeviceChangeCode deviceChangeCode = takeover.AddComponent<DeviceChangeCode>();
		deviceChangeCode.codeWindow = Window(takeover, "CodeWindow", "Window", "CodeWindowClose");
		deviceChangeCode.changeWindow = Window(takeover, "ChangeWindow", "Window", "ChangeWindowClose");
		deviceChangeCode.errorWindow = Window(takeover, "ErrorWindow", "Window", "ErrorWindowClose");
		GameObject code = deviceChangeCode.codeWindow.window, change = deviceChangeCode.changeWindow.window, error = deviceChangeCode.errorWindow.window;
		Label(Button(Child(takeover, "TakeoverCodeButton"), takeover, "OpenCodeWindow", null).gameObject, "引き継ぎコード発行", "Get a takeover code");
		Label(Button(Child(takeover, "TakeoverButton"), takeover, "OpenChangeWindow", null).gameObject, "引き継ぎ", "Takeover");
		Button(Child(code, "IssueCodeButton"), takeover, "DeviceLoadChangeCode", null);
		// the issued code, the account's invitation code and the code's expiry, read on this phone and typed on the other
		deviceChangeCode.changeCodeLabel = Child(code, "ChangeCodeLabel").AddComponent<UILabel>();
		deviceChangeCode.invitationCodeLabel = Child(code, "InvitationCodeLabel").AddComponent<UILabel>();
		deviceChangeCode.expirationDateLabel = Child(code, "ExpirationDateLabel").AddComponent<UILabel>();
		deviceChangeCode.uiInputChangeCode = Child(change, "ChangeCodeInput").AddComponent<UIInput>();
		deviceChangeCode.uiInputInvitationCode = Child(change, "InvitationCodeInput").AddComponent<UIInput>();
		Button(Child(change, "ExecuteChangeButton"), takeover, "DeviceExecuteDeviceChange", null);
		deviceChangeCode.errorLabel = Child(error, "ErrorLabel").AddComponent<UILabel>();

		// the back key asks "exit?" (the editor's dialogs, whose buttons answer this object by name); yes quits
		GameObject quit = new GameObject("AndroidButtonDialogQuit");
		AndroidButtonDialogQuitCustom dialogQuit = quit.AddComponent<AndroidButtonDialogQuitCustom>();
		Set(dialogQuit, "keyCode", KeyCode.Escape);
		Set(dialogQuit, "jp", new AlertDialog.Paramater(R.drawable.ic_dialog_alert, "確認", "アプリを終了しますか？",
			new AlertDialog.Paramater.Button("はい", quit, "Positive", string.Empty), null, new AlertDialog.Paramater.Button("いいえ", quit, "Negative", string.Empty)));
		Set(dialogQuit, "us", new AlertDialog.Paramater(R.drawable.ic_dialog_alert, "Check", "App Exit?",
			new AlertDialog.Paramater.Button("Yes", quit, "Positive", string.Empty), null, new AlertDialog.Paramater.Button("No", quit, "Negative", string.Empty)));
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

	// a closed window with the object that shows its content when it opens
	static MessageWindow Window(GameObject parent, string name, string content)
	{
		MessageWindow messageWindow = Child(parent, name).AddComponent<MessageWindow>();
		messageWindow.window = Child(messageWindow.gameObject, content);
		messageWindow.window.SetActive(false);
		return messageWindow;
	}

	// a closed window with the object that shows its content, and there the button (named close) that closes it
	static MessageWindow Window(GameObject parent, string name, string content, string close)
	{
		MessageWindow messageWindow = Window(parent, name, content);
		Button(Child(messageWindow.window, close), messageWindow.gameObject, "Close", null);
		return messageWindow;
	}

	// a tab: touched, it sends method with its parameter to target
	static GameObject Tab(GameObject parent, string name, GameObject target, string method, string param)
	{
		GameObject tab = Child(parent, name);
		Button(tab, target, method, null).sendObjects[0].stringParam = param;
		return tab;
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

	// a label whose text follows the language setting
	static void Label(GameObject parent, string jp, string us)
	{
		GameObject labelObject = Child(parent, "Label");
		LocalizeText localizeText = labelObject.AddComponent<LocalizeText>();
		Set(localizeText, "targetUILabel", labelObject.AddComponent<UILabel>());
		Set(localizeText, "jpString", jp);
		Set(localizeText, "usString", us);
	}
}
