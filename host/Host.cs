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

public static class Host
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

	// StageSelect000: the map (its pages load as StageMap scenes), the ready window with its items
	public static StageSelectManager BuildStageSelect()
	{
		new GameObject("ResourcesManager").AddComponent<ResourcesManager>();
		new GameObject("AndroidBackButton").AddComponent<AndroidBackButtonCustom>();
		GameObject root = new GameObject("StageSelectManager");
		root.SetActive(false);
		StageSelectManager stageSelect = root.AddComponent<StageSelectManager>();
		stageSelect.readyWindow = Window(root, "ReadyWindow");
		stageSelect.playLockWindow = Window(root, "PlayLockWindow");
		stageSelect.playLockTextWindow = Window(root, "PlayLockTextWindow");
		stageSelect.noLifeWindow = Child(root, "NoLifeWindow").AddComponent<NoLifeWindow>();
		stageSelect.noLifeWindow.noLifeWindow = Child(stageSelect.noLifeWindow.gameObject, "NoLife");
		stageSelect.noLifeWindow.noLifeWindow.SetActive(false);
		stageSelect.heart = Child(root, "Heart").AddComponent<Heart>();
		stageSelect.rainbowBlock = Item(root, BuyDiamondButton.ItemType.Rainbow, BuyDiamondButton.ItemType.RainbowOne);
		stageSelect.bombBlock = Item(root, BuyDiamondButton.ItemType.Bomb, BuyDiamondButton.ItemType.BombOne);
		stageSelect.crossBlock = Item(root, BuyDiamondButton.ItemType.Cross, BuyDiamondButton.ItemType.CrossOne);
		stageSelect.slowBlock = Item(root, BuyDiamondButton.ItemType.Slow, BuyDiamondButton.ItemType.SlowOne);
		stageSelect.movePlus = Item(root, BuyDiamondButton.ItemType.MovePlus, BuyDiamondButton.ItemType.MovePlus);
		stageSelect.lifePointBuyButton = Child(root, "LifePointBuyButton").AddComponent<BuyDiamondButton>();
		stageSelect.lifePointBuyButton.itemType = BuyDiamondButton.ItemType.LifeUp;
		stageSelect.lifePointBuyButton.buyDiamondWindow = Child(root, "BuyDiamondWindow").AddComponent<BuyDiamondWindow>();
		stageSelect.lifePointBuyButton.buyDiamondWindow.window = Window(root, "BuyWindow");
		// the header's event, shop and help windows are other scenes' managers: it stays asleep here
		GameObject header = Child(root, "Header");
		header.SetActive(false);
		Set(stageSelect, "header", header.AddComponent<Header>());
		List<UISprite> readyStars = new List<UISprite>();
		for (int i = 0; i < 3; i++)
		{
			readyStars.Add(Child(root, "ReadyStar").AddComponent<UISprite>());
		}
		Set(stageSelect, "readyStars", readyStars);
		root.SetActive(true);
		return stageSelect;
	}

	// a page of the map: its stage icons
	static void BuildStageMap()
	{
		StageMapManager stageMap = new GameObject("StageMapManager").AddComponent<StageMapManager>();
		for (int i = 0; i < StageMapManager.CurrentStageMap.stageMax; i++)
		{
			stageMap.stageIconList.Add(Child(stageMap.gameObject, "StageIcon").AddComponent<StageIcon>());
		}
	}

	/// <summary>Stage: the board (BlockManager with its block prefab, effects and camera) of the stage WorldManager holds, its StageModeManager, time gauge and the level meter.</summary>
	public static BlockManager BuildStage()
	{
		new GameObject("ResourcesManager").AddComponent<ResourcesManager>();
		GameObject root = new GameObject("BlockManager");
		root.SetActive(false);
		BlockManager board = root.AddComponent<BlockManager>();
		board.blockScale = Child(root, "BlockScale");
		board.blockOffsetX = board.blockOffsetY = 60f;

		Block block = Child(board.blockScale, "Block").AddComponent<Block>();
		block.blockManager = board;
		block.background = Child(block.gameObject, "BlockBackground");
		Child(block.background, "Background").AddComponent<UISprite>();
		block.particle = Particle(block.gameObject);
		block.bonusParticle = Particle(block.gameObject);
		block.bigParticle = Particle(block.gameObject);
		block.plateExplosion = Particle(block.gameObject);
		board.blockBase = block;
		board.eyeCamera = Child(root, "EyeCamera").AddComponent<Camera>();
		board.eyeCamera.orthographic = true;
		board.eyeCamera.orthographicSize = 400f;
		board.eyeCamera.transform.position = new Vector3(0f, 0f, -100f);

		board.stageModeManager = root.AddComponent<StageModeManager>();
		board.timeGauge = Child(root, "TimeGauge").AddComponent<TimeGauge>();
		board.timeGauge.stageModeManager = board.stageModeManager;
		Child(root, "LevelMeter").AddComponent<LevelMeter>();
		board.missionWindowWindow = Child(root, "MissionWindow");
		board.missionWindowWindow.SetActive(false);
		board.bossGaugeOriginal = Child(root, "BossGauge").AddComponent<BossGauge>();
		board.particleMaterials = new List<Material>();
		for (int n = 0; n < 6; n++)
		{
			board.particleMaterials.Add(new Material());
		}
		board.releaseEffect = Child(root, "ReleaseEffect").AddComponent<ReleaseEffect>();
		board.typeChangeEffect = Child(root, "TypeChangeEffect").AddComponent<TypeChangeEffect>();
		board.damageEffect = Child(root, "DamageEffect").AddComponent<DamageEffect>();
		board.timeBombBlockEffect = Child(root, "TimeBombBlockEffect").AddComponent<TimeBombBlockEffect>();
		board.lineXReleaseEffect = Child(root, "LineXReleaseEffect").AddComponent<LineReleaseEffect>();
		board.lineYReleaseEffect = Child(root, "LineYReleaseEffect").AddComponent<LineReleaseEffect>();
		board.nineReleaseEffect = Child(root, "NineReleaseEffect").AddComponent<NineReleaseEffect>();
		board.rainbowBlockEffect = Child(root, "RainbowBlockEffect").AddComponent<RainbowBlockEffect>();
		Child(root, "EnemyExplosion").AddComponent<EnemyExplosion>();
		Set(board, "lockDoorBase", Child(root, "LockDoor").AddComponent<LockDoor>());
		root.SetActive(true);
		return board;
	}

	/// <summary>Ranking: RankingManager with its loading window and the row its list is copied from.</summary>
	public static RankingManager BuildRanking()
	{
		new GameObject("ResourcesManager").AddComponent<ResourcesManager>();
		GameObject root = new GameObject("RankingManager");
		root.SetActive(false);
		RankingManager ranking = root.AddComponent<RankingManager>();
		ranking.messageWindowPanel = Window(root, "MessageWindowPanel");
		ranking.indexOriginal = Child(root, "Index").AddComponent<RankingIndex>();
		root.SetActive(true);
		return ranking;
	}

	/// <summary>Cage: CageManager with its camera (screen centre at the room's origin, one pixel a unit), the cat template, the
	/// furniture, the windows, the cat picker with its mixing window and the profile window, woken together.</summary>
	public static CageManager BuildCage()
	{
		GameObject root = new GameObject("CageManager");
		root.SetActive(false);
		CageManager cage = root.AddComponent<CageManager>();
		cage.catCamera = Child(root, "CatCamera").AddComponent<Camera>();
		cage.catCamera.orthographic = true;
		cage.catCamera.orthographicSize = Screen.height / 2f;
		cage.catBase = Cat(cage, new GameObject("Cats"), "CatBase", false);

		cage.bowl = Furniture<BowlManager>(cage, ORMAccess.CategoryType.Bowl, new Vector3(150f, -200f, 0f), true);
		cage.bowl.cageManager = cage;
		cage.bowl.bowlObject = cage.bowl.gameObject;
		cage.bowl.foodSprite = Child(cage.bowl.gameObject, "Food").AddComponent<UISprite>();
		cage.bed = Furniture<FurnitureManager>(cage, ORMAccess.CategoryType.Bed, new Vector3(-150f, -200f, 0f), true);
		cage.board = Furniture<FurnitureManager>(cage, ORMAccess.CategoryType.Board, new Vector3(150f, 150f, 0f), true);
		cage.mat = Furniture<FurnitureManager>(cage, ORMAccess.CategoryType.Mat, Vector3.zero, true);
		cage.ball = Furniture<FurnitureManager>(cage, ORMAccess.CategoryType.Ball, Vector3.zero, true);
		cage.stand = Furniture<FurnitureManager>(cage, ORMAccess.CategoryType.Stand, Vector3.zero, true);
		cage.sofa = Furniture<FurnitureManager>(cage, ORMAccess.CategoryType.Sofa, Vector3.zero, true);
		cage.slide = Furniture<FurnitureManager>(cage, ORMAccess.CategoryType.Slide, Vector3.zero, true);
		cage.dangleToy = Furniture<DangleToyManager>(cage, ORMAccess.CategoryType.Dangle, Vector3.zero, true);
		cage.dangleToy.dangleToyObject = cage.dangleToy.gameObject;
		cage.dangleToy.rotCenterObject = Child(cage.dangleToy.gameObject, "RotCenter");
		cage.dangleToy.toySprite = Child(cage.dangleToy.rotCenterObject, "Toy").AddComponent<UISprite>();
		cage.floor = Furniture<FurnitureManager>(cage, ORMAccess.CategoryType.Floor, Vector3.zero, false);
		cage.curtain = Furniture<FurnitureManager>(cage, ORMAccess.CategoryType.Curtain, Vector3.zero, false);
		cage.wall = Furniture<FurnitureManager>(cage, ORMAccess.CategoryType.Wall, Vector3.zero, false);
		cage.window = Furniture<FurnitureManager>(cage, ORMAccess.CategoryType.Window, Vector3.zero, false);

		cage.emptyCollision = Child(root, "EmptyCollision").AddComponent<EmptyCollision>();
		cage.emptyCollision.cageManager = cage;
		cage.catOverWindow = Window(root, "CatOverWindow");
		cage.menuWindow = Window(root, "MenuWindow");
		cage.userTiredWindow = Window(root, "UserTiredWindow");
		cage.userTiredMaxWindow = Window(root, "UserTiredMaxWindow");
		cage.unlockManager = Child(root, "UnlockManager").AddComponent<UnlockManager>();
		cage.unlockManager.unlockWindow = Window(root, "UnlockWindow");
		cage.catHelpManager = Child(root, "CatHelpManager").AddComponent<HelpManager>();
		cage.catHelpManager.enabled = false;

		CatSelectWindow select = Child(root, "CatSelectWindow").AddComponent<CatSelectWindow>();
		cage.catSelectWindow = select;
		select.cageManager = cage;
		select.header = Child(root, "Header").AddComponent<Header>();
		select.header.gameObject.SetActive(false);
		select.catSelectWindow = Window(root, "CatSelect");
		select.diamondButton = Child(root, "DiamondButton").AddComponent<BuyDiamondButton>();
		select.catLeftIcon = Cat(cage, root, "CatLeft", true);
		select.catRightIcon = Cat(cage, root, "CatRight", true);
		CatIcon icon = Child(select.gameObject, "CatIcon").AddComponent<CatIcon>();
		icon.cageManager = cage;
		icon.catManager = Cat(cage, icon.gameObject, "IconCat", true);
		icon.dragContents = Child(icon.gameObject, "Drag").AddComponent<UIDragScrollView>();
		icon.iconSprite = Child(icon.gameObject, "Icon").AddComponent<UISprite>();
		// the badges are off until the picker shows them
		foreach (string badge in new[] { "checkSprite", "heartSprite", "lockSprite", "babySprite", "loveSprite" })
		{
			UISprite sprite = Child(icon.gameObject, badge).AddComponent<UISprite>();
			sprite.gameObject.SetActive(false);
			typeof(CatIcon).GetField(badge).SetValue(icon, sprite);
		}
		icon.nameLabel = Child(icon.gameObject, "Name").AddComponent<UILabel>();
		select.catIconBase = icon;
		CouplingCheckWindow coupling = Child(root, "CouplingCheckWindow").AddComponent<CouplingCheckWindow>();
		coupling.window = Window(root, "CouplingWindow");
		coupling.catLeftIcon = Cat(cage, root, "CouplingLeft", true);
		coupling.catRightIcon = Cat(cage, root, "CouplingRight", true);
		coupling.babyIcon = Cat(cage, root, "Baby", true);
		select.couplingCheckWindow = coupling;

		CatStatusWindow status = Child(root, "CatStatusWindow").AddComponent<CatStatusWindow>();
		cage.catStatusWindow = status;
		status.cageManager = cage;
		status.catStatusWindow = Window(root, "StatusWindow");
		status.checkWindow = Window(root, "CheckWindow");
		status.goodByeWindow = Window(root, "GoodByeWindow");
		status.iconSprite = Cat(cage, root, "StatusCat", true);
		status.babySprite = Cat(cage, root, "GoodByeCat", true);
		status.catNameInputWindow = Child(root, "CatNameInputWindow").AddComponent<NameInputWindow>();
		status.catNameInputWindow.catNameFlag = true;
		status.catNameInputWindow.window = Window(root, "NameWindow");
		cage.nameInputWindow = status.catNameInputWindow;
		root.SetActive(true);
		return cage;
	}

	// a cat with its own sprite, heart, panel and collider (so that a clone gets its own)
	static CatManager Cat(CageManager cage, GameObject parent, string name, bool iconFlag)
	{
		CatManager cat = Child(parent, name).AddComponent<CatManager>();
		cat.cageManager = cage;
		cat.iconFlag = iconFlag;
		cat.catSprite = Child(cat.gameObject, "Sprite").AddComponent<UISprite>();
		cat.heartSprite = Child(cat.gameObject, "Heart").AddComponent<UISprite>();
		cat.panel = cat.gameObject.AddComponent<UIPanel>();
		cat.boxCollider = cat.gameObject.AddComponent<BoxCollider>();
		cat.boxCollider.size = new Vector3(100f, 100f, 0f);
		cat.camera = cage.catCamera;
		return cat;
	}

	// a piece of furniture at its default spot; the movable ones are dragged with the cat camera
	static T Furniture<T>(CageManager cage, ORMAccess.CategoryType itemType, Vector3 position, bool movable) where T : FurnitureManager
	{
		T item = Child(cage.gameObject, itemType.ToString()).AddComponent<T>();
		item.transform.localPosition = position;
		item.itemType = itemType;
		item.itemSprite = Child(item.gameObject, "Sprite").AddComponent<UISprite>();
		item.boxCollider = item.gameObject.AddComponent<BoxCollider>();
		item.boxCollider.size = new Vector3(80f, 80f, 0f);
		if (movable)
		{
			item.stationaryMove = item.gameObject.AddComponent<StationaryMove>();
			item.stationaryMove.furnitureManager = item;
			item.stationaryMove.boxCollider = item.boxCollider;
			item.stationaryMove.camera = cage.catCamera;
		}
		return item;
	}

	// a particle system with its renderer, as Unity gives it
	static ParticleSystem Particle(GameObject parent)
	{
		GameObject particle = Child(parent, "Particle");
		particle.AddComponent<Renderer>();
		return particle.AddComponent<ParticleSystem>();
	}

	// a closed window
	static MessageWindow Window(GameObject parent, string name)
	{
		MessageWindow messageWindow = Child(parent, name).AddComponent<MessageWindow>();
		messageWindow.window.SetActive(false);
		return messageWindow;
	}

	// a boost item of the ready window, with its price button
	static StageItem Item(GameObject parent, BuyDiamondButton.ItemType itemType, BuyDiamondButton.ItemType priceType)
	{
		StageItem stageItem = Child(parent, itemType.ToString()).AddComponent<StageItem>();
		stageItem.itemType = itemType;
		stageItem.buyButton = stageItem.gameObject.AddComponent<BuyDiamondButton>();
		stageItem.buyButton.itemType = priceType;
		stageItem.checkSprite.gameObject.SetActive(false);
		return stageItem;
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
