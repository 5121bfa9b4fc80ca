// The Cage scene: the cat room, as the scene file holds it.
using System.Collections.Generic;
using ObveZa.MonoBehaviour.Touch;
using UnityEngine;

public static partial class Host
{
	/// <summary>Cage: CageManager with its camera (screen centre at the room's origin, one pixel a unit) that sends the room its
	/// touches, the cat template, the furniture, the windows, the top bar (the map's, with the furniture shop, dress-up, the stroke
	/// ranking and the way back to the map), the cat picker with its mixing window and the profile window, the house-name prompt,
	/// the dress-up hamster and window, the roulette, the achievements and the screenshot, woken together.</summary>
	public static CageManager BuildCage()
	{
		new GameObject("AndroidBackButton").AddComponent<AndroidBackButtonCustom>();
		GameObject root = new GameObject("CageManager");
		root.SetActive(false);
		CageManager cage = root.AddComponent<CageManager>();
		cage.catCamera = Child(root, "CatCamera").AddComponent<Camera>();
		cage.catCamera.orthographic = true;
		cage.catCamera.orthographicSize = Screen.height / 2f;
		// in front of the room: its rays start at the near plane
		cage.catCamera.transform.localPosition = new Vector3(0f, 0f, -100f);
		cage.catCamera.gameObject.AddComponent<TouchEventCamera>();
		cage.catCamera.gameObject.AddComponent<Cross.AdjustAspect>().target = cage.catCamera;
		cage.catBase = Cat(cage, new GameObject("Cats"), "CatBase", false);
		UIAtlas atlas = Atlas(root, "ItemAtlas");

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

		// the floor, behind the cats and the furniture: a double tap calls a cat there
		cage.emptyCollision = Child(root, "EmptyCollision").AddComponent<EmptyCollision>();
		cage.emptyCollision.cageManager = cage;
		cage.emptyCollision.camera = cage.catCamera;
		BoxCollider floor = cage.emptyCollision.gameObject.AddComponent<BoxCollider>();
		floor.center = new Vector3(0f, 0f, 10f);
		floor.size = new Vector3(CageManager.ScaleX, StationaryMove.WallY * 2f, 0f);
		cage.catOverWindow = Window(root, "CatOverWindow", "CatOver");
		cage.menuWindow = Window(root, "MenuWindow");
		cage.userTiredWindow = Window(root, "UserTiredWindow", "UserTired", "UserTiredWindowClose");
		cage.userTiredMaxWindow = Window(root, "UserTiredMaxWindow", "UserTiredMax", "UserTiredMaxWindowClose");
		cage.unlockManager = Unlock(root, atlas);
		Set(cage, "bannerAdBalance", Child(root, "BannerAdBalance").AddComponent<BannerAdBalance>());

		// the top bar (the map's, with the room's buttons): its cat help is the room's, its buy window (whose "+" opens its
		// diamond shop) sells the room's places too
		Header header = Header(root, "StageSelect000", null);
		GameObject hideable = CageHeader(cage, header);
		cage.catHelpManager = header.catHelpManager;
		// the help's last page also tells the room, which then asks the house name
		cage.catHelpManager.endObject.GetComponent<TouchMessage>().sendObjects.Add(new TouchMessage.SendObject { sendObject = root, methodName = "EndPaper" });
		BuyDiamondWindow buyWindow = header.lifePointBuyButton.buyDiamondWindow;

		CatSelectWindow select = Child(root, "CatSelectWindow").AddComponent<CatSelectWindow>();
		cage.catSelectWindow = select;
		select.cageManager = cage;
		select.header = header;
		// the picker: its icons (and the pair being mixed) show, and catch touches, only while it is open
		select.catSelectWindow = Window(root, "CatSelect", "CatSelectList");
		GameObject picker = select.catSelectWindow.window;
		Button(Child(header.hideDressScene, "CatSelectButton"), root, "OpenCatSelectWindow", null);
		Button(Child(picker, "CatSelectCloseButton"), select.catSelectWindow.gameObject, "Close", null);
		// a cat's words, with the back button (hidden while the server is asked for the cat) and, for a cat that is sold, its buy
		// buttons by money and by diamonds, shown only then
		GameObject catOver = cage.catOverWindow.window;
		select.catOverBackButton = Button(Child(catOver, "CatOverBackButton"), cage.catOverWindow.gameObject, "Close", null).gameObject;
		select.catBuyButtonObject = Child(catOver, "CatBuyButtons");
		select.catBuyButtonObject.SetActive(false);
		select.catBuyButton = Child(select.catBuyButtonObject, "CatBuyButton").AddComponent<Cross.Android.BillingControllerCustom>();
		Set(select.catBuyButton, "onClick", true);
		select.diamondButton = BuyButton(select.catBuyButtonObject, "DiamondButton", buyWindow);
		// the purchase of one more place, offered when the room is full
		select.button = BuyButton(root, "CatCapacityButton", buyWindow);
		// the menu's mix button; below level 3 the top bar's level window says when it opens
		Button(Child(cage.menuWindow.gameObject, "MixButton"), select.gameObject, "OpenCoupling", cage.menuWindow.gameObject);
		// the mix: the picker's way to pick a pair and back, and, once two are picked, the button that asks to mix them
		select.babyButton = Button(Child(picker, "BabyButton"), select.gameObject, "CloseNormalAndOpenCoupling", null).gameObject;
		select.babyBackButton = Button(Child(picker, "BabyBackButton"), select.gameObject, "CloseCouplingAndOpenNormal", null).gameObject;
		select.couplingButton = Button(Child(picker, "CouplingButton"), select.gameObject, "OpenCouplingDes", null).gameObject;
		select.couplingLabel = Child(select.couplingButton, "Label").AddComponent<UILabel>();
		// the pair being mixed, shown only while the picker picks a pair
		select.coupleInfo = Child(picker, "CoupleInfo");
		select.catLeftObject = Child(select.coupleInfo, "CatLeftObject");
		select.catRightObject = Child(select.coupleInfo, "CatRightObject");
		select.catLeftIcon = Cat(cage, select.catLeftObject, "CatLeft", true);
		select.catRightIcon = Cat(cage, select.catRightObject, "CatRight", true);
		CatIcon icon = Child(picker, "CatIcon").AddComponent<CatIcon>();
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
		Button(icon.gameObject, icon.gameObject, "SelectCat", null);
		select.catIconBase = icon;
		// in front of the room, with all it holds (a child keeps its place in the world when it is put under the picker)
		picker.transform.localPosition = new Vector3(0f, 0f, -99f);
		CouplingCheckWindow coupling = Child(root, "CouplingCheckWindow").AddComponent<CouplingCheckWindow>();
		coupling.window = Window(root, "CouplingWindow", "Coupling");
		coupling.catLeftIcon = Cat(cage, coupling.window.window, "CouplingLeft", true);
		coupling.catRightIcon = Cat(cage, coupling.window.window, "CouplingRight", true);
		// the mix asked, waited for and done, then the kitten; its close loads the room again (with the kitten)
		GameObject mix = coupling.window.window;
		coupling.startButton = Button(Child(mix, "CouplingStartButton"), select.gameObject, "StartCoupling", null).gameObject;
		coupling.finishButton = Button(Child(mix, "CouplingFinishButton"), select.gameObject, "FinishCoupling", null).gameObject;
		Button(Child(mix, "CouplingWindowClose"), select.gameObject, "ReloadScene", null);
		coupling.babyObject = Child(mix, "BabyObject");
		coupling.babyIcon = Cat(cage, coupling.babyObject, "Baby", true);
		select.couplingCheckWindow = coupling;

		CatStatusWindow status = Child(root, "CatStatusWindow").AddComponent<CatStatusWindow>();
		cage.catStatusWindow = status;
		status.cageManager = cage;
		status.catStatusWindow = Window(root, "StatusWindow", "Status", "StatusWindowClose");
		GameObject profile = status.catStatusWindow.window;
		status.iconSprite = Cat(cage, profile, "StatusCat", true);
		// the profile's labels (the name's prompt and the love's "max" show only then) and love bar, on its background
		status.background = profile.AddComponent<UISprite>();
		foreach (string label in new[] { "titleLabel", "catNameDesLabel", "strokeNumDesLabel", "eatNumDesLabel", "catNameLabel", "strokeNumLabel",
			"eatNumLabel", "noNameLabel", "loveDesLabel", "loveMaxLabel" })
		{
			typeof(CatStatusWindow).GetField(label).SetValue(status, Child(profile, label).AddComponent<UILabel>());
		}
		status.loveBarSprite = Child(profile, "LoveBar").AddComponent<UISprite>();
		Button(Child(profile, "CatNameButton"), status.gameObject, "OpenCatNameInputWindow", null);
		// a kitten's give-away, asked first: the kitten walks from its house to the other, then the room is loaded again without it
		status.sellButton = Button(Child(profile, "GoodByeButton"), status.gameObject, "OpenCheckWindow", null).gameObject;
		status.desLabel = Child(status.sellButton, "Label").AddComponent<UILabel>();
		status.numLabel = Child(status.sellButton, "Num").AddComponent<UILabel>();
		status.checkWindow = Window(root, "CheckWindow", "Check", "GoodByeNoButton");
		status.checkWindow.textMesh = Child(status.checkWindow.window, "Text").AddComponent<UILabel>();
		Button(Child(status.checkWindow.window, "GoodByeYesButton"), status.gameObject, "OepnGoodByeWindow", null);
		status.goodByeWindow = Window(root, "GoodByeWindow", "GoodBye");
		GameObject goodBye = status.goodByeWindow.window;
		status.babyMove = Child(goodBye, "BabyMove");
		status.babyScale = Child(status.babyMove, "BabyScale");
		status.babySprite = Cat(cage, status.babyScale, "GoodByeCat", true);
		status.myHouseSprite = Child(goodBye, "MyHouse").AddComponent<UISprite>();
		status.otherHouseSprite = Child(goodBye, "OtherHouse").AddComponent<UISprite>();
		status.heartObject = Child(goodBye, "GoodByeHeart");
		status.heartObject.SetActive(false);
		// the walk starts once the window has faded in
		goodBye.AddComponent<TweenAlpha>().onFinished.Add(new EventDelegate(status, "StartGoodByeAnimation"));
		status.catNameInputWindow = NameInput(root, "CatName", Window(root, "CatNameWindow", "CatName"));
		status.catNameInputWindow.catNameFlag = true;
		// the house name, asked once the help was read: the room watches its panel show and hide
		cage.nameInputMessageWindowPanel = Panel(root, "NameInputWindowPanel");
		cage.nameInputWindow = NameInput(root, "HouseName", cage.nameInputMessageWindowPanel);
		cage.nameInputWindow.catHelpManager = cage.catHelpManager;

		header.dressUpWindow = Dress(cage, root, buyWindow).messageWindow;
		// the sale's button stands across from the roulette's, or under it
		Vector3 roulette = Roulette(cage, root, atlas).rouletteButtonObject.transform.localPosition;
		Set(header, "salePosCageNormal", new Vector3(-roulette.x, roulette.y, 0f));
		Set(header, "salePosCageUnderRoulette", roulette + new Vector3(0f, -120f, 0f));
		header.achieveButton = Achieve(cage, root, hideable, atlas);
		header.screenShotButton = ScreenShot(root, header.gameObject).gameObject;
		root.SetActive(true);
		return cage;
	}

	// The top bar's parts in the room: the toggle that hides its buttons (all but the shot's), the furniture shop whose rows place
	// what is owned, the way to the hamster's room and back (locked below level 4: the lock tells the level) with the parts'
	// button there, the stroke ranking, and the house's panel; returns the objects the toggle hides.
	static GameObject CageHeader(CageManager cage, Header header)
	{
		GameObject bar = header.gameObject, root = cage.gameObject;
		header.catHousePanel = Child(bar, "CatHousePanel");
		Button(Child(bar, "HideHeaderButton"), bar, "SetHideHeaderObject", null);
		GameObject hideable = Child(bar, "HideHeaderObjects");
		header.hideHeaderObjectList.Add(hideable);
		// what only the cats' room shows
		header.hideDressScene = Child(hideable, "HideDressScene");

		// the furniture shop (the hamster's room shows its toys instead), with Tapjoy's offers or its help in turn, and the
		// event coins' exchange; the tutorial follows its button and the rows' place buttons
		ShopWindow shop = Shop(bar, "FurnitureShopWindow", header.lifePointBuyButton.buyDiamondWindow, BuyDiamondWindow.Category.Bed, new List<BuyDiamondButton.ItemType>(),
			BuyDiamondWindow.Category.Bed, BuyDiamondWindow.Category.Bowl, BuyDiamondWindow.Category.Food, BuyDiamondWindow.Category.Board,
			BuyDiamondWindow.Category.Floor, BuyDiamondWindow.Category.Curtain, BuyDiamondWindow.Category.Wall, BuyDiamondWindow.Category.Window,
			BuyDiamondWindow.Category.Mat, BuyDiamondWindow.Category.Dangle, BuyDiamondWindow.Category.Toy, BuyDiamondWindow.Category.EventShop);
		header.furnitureShopWindow = shop.messageWindow;
		cage.furniturShopWindow = shop;
		header.furnitureHelpObject = Child(shop.gameObject, "FurnitureHelp");
		header.furnitureShopTapJoyObject = Offer(shop.gameObject, "FurnitureShopOfferButton", DiamondShop.TapjoyPlace.FurnitureShop);
		GameObject coins = Child(shop.gameObject, "EventCoin");
		Set(shop, "eventCoinObject", coins);
		Set(shop, "eventCoinBackground", coins.AddComponent<UISprite>());
		Set(shop, "eventCoinSprite", Child(coins, "EventCoinSprite").AddComponent<UISprite>());
		Set(shop, "eventCoinNumLabel", Child(coins, "EventCoinNum").AddComponent<UILabel>());
		// a row bought shows its place button at once (or, short of event coins, says so); placed, it shows in the room
		ShopItem row = shop.shopItemBase;
		row.cageManager = cage;
		row.buyDiamondButton.buySccessMethodList.Add(new CallMethod(shop.gameObject, "CreateShopitemList", string.Empty));
		row.buyDiamondButton.buyFailureEventCoinMethodList.Add(new CallMethod(shop.gameObject, "BuyFailureEventCoinWindow", string.Empty));
		row.useButton.GetComponent<TouchMessage>().sendObjects.Add(new TouchMessage.SendObject { sendObject = root, methodName = "ClickShopUseButton" });
		TouchMessage shopButton = Button(Child(hideable, "FurnitureShopButton"), bar, "OpenFurnitureShopWindow", null);
		shopButton.sendObjects.Add(new TouchMessage.SendObject { sendObject = root, methodName = "ClickShopButton" });
		header.furnitureShopButton = shopButton.gameObject;
		cage.furnitureShopButtonCollider = shopButton.gameObject.AddComponent<BoxCollider>();

		header.dressUpSceneButton = Button(Child(hideable, "DressUpSceneButton"), root, "SetDressUpScene", null).gameObject;
		header.dressUpSceneButtonSprite = header.dressUpSceneButton.AddComponent<UISprite>();
		header.dressUpButtonFinger = Child(header.dressUpSceneButton, "DressUpFinger");
		header.dressUpButtonLockSprite = Child(header.dressUpSceneButton, "DressUpLock");
		Button(header.dressUpButtonLockSprite, bar, "CheckLevel", null).sendObjects[0].stringParam = "4";
		header.dressUpButton = Button(Child(hideable, "DressUpButton"), bar, "OpenDressUpWindow", null).gameObject;
		header.dressUpNum = Child(header.dressUpButton, "DressUpNum").AddComponent<UILabel>();
		// the rankings, whose back button then returns to the map
		header.strokeRankingButton = Button(Child(hideable, "StrokeRankingButton"), bar, "SetRankingToStage", null).gameObject;
		header.strokeRankingButton.GetComponent<TouchMessage>().nextSceneName = "Ranking";
		return hideable;
	}

	// the popup of an unlocked item or a reached achievement, with the item's sprite
	static UnlockManager Unlock(GameObject root, UIAtlas atlas)
	{
		UnlockManager unlock = Child(root, "UnlockManager").AddComponent<UnlockManager>();
		unlock.unlockWindow = Window(root, "UnlockWindow", "Unlock");
		unlock.unlockItemSprite = Child(unlock.unlockWindow.window, "UnlockItemSprite").AddComponent<UISprite>();
		unlock.unlockItemSprite.atlas = atlas;
		unlock.okButton = Child(unlock.unlockWindow.window, "UnlockOkButton");
		Button(unlock.okButton, unlock.unlockWindow.gameObject, "Close", null);
		return unlock;
	}

	// a purchase by diamonds, through the scene's buy window
	static BuyDiamondButton BuyButton(GameObject parent, string name, BuyDiamondWindow buyWindow)
	{
		BuyDiamondButton button = Child(parent, name).AddComponent<BuyDiamondButton>();
		button.buyDiamondWindow = buyWindow;
		return button;
	}

	// a name prompt (kind names its parts): its input takes out '&' and '_' as they are typed, OK saves the name
	static NameInputWindow NameInput(GameObject root, string kind, MessageWindow window)
	{
		NameInputWindow nameInput = Child(root, kind + "InputWindow").AddComponent<NameInputWindow>();
		nameInput.window = window;
		nameInput.inputName = Child(window.window, kind + "Input").AddComponent<UIInput>();
		nameInput.inputName.onChange.Add(new EventDelegate(nameInput.inputName.gameObject.AddComponent<UIInputCheckIllegal>(), "CheckIllegal"));
		Button(Child(window.window, kind + "OkButton"), nameInput.gameObject, "SaveUserName", null);
		GameObject random = Child(window.window, kind + "RandomButton");
		Button(random, nameInput.gameObject, "ClickRandom", null);
		Set(nameInput, "randomObject", random);
		return nameInput;
	}

	// dress-up: the hamster on its stage (the dress-up room shows it instead of the cats) and the window of parts, a tab for
	// each kind of part and a row template with its own hamster; a part past the capacity offers more
	static DressUpWindow Dress(CageManager cage, GameObject root, BuyDiamondWindow buyWindow)
	{
		GameObject stage = Child(root, "DressUpStage");
		cage.dressUpSceneObjectList.Add(stage);
		cage.nomalCageObjectList.Add(cage.catBase.transform.parent.gameObject);
		cage.hamsterAnimation = Hamster(cage, stage, false);

		MessageWindow messageWindow = Window(root, "DressUpWindow", "DressUp");
		GameObject content = messageWindow.window;
		DressUpWindow window = content.AddComponent<DressUpWindow>();
		window.messageWindow = messageWindow;
		window.hamsterAnimation = cage.hamsterAnimation;
		window.centerOffset = Child(stage, "CenterOffset");
		window.frontOffset = Child(content, "FrontOffset");
		window.frontHamsterParent = Child(content, "FrontHamster");
		window.draggablePanel = Child(content, "DressUpItems").AddComponent<UIPanel>();
		// closed, the hamster goes back to its stage
		Button(Child(content, "DressUpWindowClose"), content, "CloseDressUpWindow", messageWindow.gameObject);
		window.dressCapacityPlusButton = BuyButton(content, "DressCapacityPlusButton", buyWindow);
		window.dressCapacityPlusButton.itemType = BuyDiamondButton.ItemType.DressCapacity;
		List<UISprite> tabs = new List<UISprite>();
		for (DressUp.Type type = DressUp.Type.head; type < DressUp.Type.total; type++)
		{
			tabs.Add(Tab(content, "DressUp" + type + "Tab", content, "SetTab", ((int)type).ToString()).AddComponent<UISprite>());
		}
		Set(window, "tabList", tabs);

		DressUpItem item = Child(window.draggablePanel.gameObject, "DressUpItem").AddComponent<DressUpItem>();
		item.cageManager = cage;
		item.dressUpWindow = window;
		item.hamsterAnimation = Hamster(cage, item.gameObject, true);
		item.itemSprite = Child(item.gameObject, "ItemSprite").AddComponent<UISprite>();
		item.checkSprite = Child(item.gameObject, "Check").AddComponent<UISprite>();
		item.newSprite = Child(item.gameObject, "New");
		Button(item.gameObject, item.gameObject, "Click", null);
		window.dressUpItemBase = item;
		Set(cage, "dressWindow", window);
		Set(cage, "dressItemParentObj", window.draggablePanel.gameObject);
		return window;
	}

	// the dress-up hamster: a cat with a sprite for each kind of part
	static HamsterAnimation Hamster(CageManager cage, GameObject parent, bool iconFlag)
	{
		HamsterAnimation hamster = Cat<HamsterAnimation>(cage, parent, "Hamster", iconFlag);
		hamster.animationFlag = true;
		for (DressUp.Type type = DressUp.Type.head; type < DressUp.Type.total; type++)
		{
			hamster.dressSpriteList.Add(Child(hamster.gameObject, type.ToString()).AddComponent<UISprite>());
		}
		return hamster;
	}

	// the daily roulette: its button in the room, the board that falls in with a slot for each prize and its start button,
	// and the prize and wait windows
	static RouletteManager Roulette(CageManager cage, GameObject root, UIAtlas atlas)
	{
		RouletteManager roulette = Child(root, "RouletteManager").AddComponent<RouletteManager>();
		roulette.rouletteButtonObject = Child(root, "RouletteButton");
		roulette.rouletteButtonObject.transform.localPosition = new Vector3(-190f, 250f, 0f);
		Button(roulette.rouletteButtonObject, roulette.gameObject, "TouchStart", null);
		roulette.rouletteButtonSprite = Child(roulette.rouletteButtonObject, "Sprite").AddComponent<UISprite>();
		roulette.rouletteButtonLabel = Child(roulette.rouletteButtonObject, "Label").AddComponent<UILabel>();
		Set(cage, "rouletteButton", roulette.rouletteButtonObject);
		roulette.fillterPanelObject = Child(roulette.gameObject, "RouletteFillter");
		roulette.fillterPanelObject.SetActive(false);
		roulette.activeFalseObject = Child(roulette.gameObject, "Roulette");
		roulette.activeFalseObject.SetActive(false);
		roulette.board = Child(roulette.activeFalseObject, "Board");
		roulette.finger = Child(roulette.activeFalseObject, "Finger").AddComponent<UISprite>();
		roulette.baloon = Child(roulette.activeFalseObject, "Baloon");
		GameObject start = Child(roulette.activeFalseObject, "RouletteStartButton");
		roulette.startButtonCollider = start.AddComponent<BoxCollider>();
		Button(start, roulette.gameObject, "CatStart", null);

		RouletteTarget target = Child(roulette.board, "Target").AddComponent<RouletteTarget>();
		target.frameSprite = target.gameObject.AddComponent<UISprite>();
		target.itemObject = Child(target.gameObject, "Item");
		target.itemSprite = Child(target.itemObject, "ItemSprite").AddComponent<UISprite>();
		target.itemSprite.atlas = atlas;
		target.itemNum = Child(target.itemObject, "ItemNum").AddComponent<UILabel>();
		roulette.targetBase = target;

		roulette.getItemWindow = Window(root, "RouletteGetItemWindow", "RouletteGetItem");
		roulette.getItemSprite = Child(roulette.getItemWindow.window, "ItemSprite").AddComponent<UISprite>();
		roulette.getItemSprite.atlas = atlas;
		roulette.getItemNumLabel = Child(roulette.getItemWindow.window, "ItemNum").AddComponent<UILabel>();
		// the prize's close also folds the board away (and gives a prize of the room, furniture or a cat, then)
		Button(Child(roulette.getItemWindow.window, "RouletteGetItemWindowClose"), roulette.gameObject, "EndAnime", roulette.getItemWindow.gameObject);
		roulette.getItemWindowfirst = Window(root, "RouletteGetItemWindowFirst");
		roulette.loginWindow = Window(root, "RouletteLoginWindow", "RouletteLogin", "RouletteLoginWindowClose");
		// the wait's video: its reward ends the wait (the roulette's UnityAdsResult), which the reward window tells
		UnityAdsButton video = Child(roulette.loginWindow.window, "UnityAdsButton").AddComponent<UnityAdsButton>();
		Button(Child(video.gameObject, "RouletteVideoButton"), video.gameObject, "OnClick", null);
		GameObject videoResult = Child(video.gameObject, "VideoResult");
		videoResult.SetActive(false);
		Set(video, "resultTouchMessage", Button(videoResult, roulette.gameObject, "UnityAdsResult", null));
		Set(video, "resultTouchMessageOnly", true);
		Set(video, "rouletteFlag", true);
		// no heart meter here: a video ends the wait and counts toward no life
		Set(video, "heartSprite", null);
		roulette.rewardsuccessWindow = Window(root, "RouletteRewardSuccessWindow", "RouletteRewardSuccess", "RouletteRewardSuccessClose");
		roulette.rewardsuccessWindow.textMesh = Child(roulette.rewardsuccessWindow.window, "Text").AddComponent<UILabel>();
		return roulette;
	}

	// the achievements: the button that opens their list (under bar, returned), the list's rows (twenty copies of a template under
	// the scroll panel, 95 apart) with the button that claims a reward, and the window of the reward
	static GameObject Achieve(CageManager cage, GameObject root, GameObject bar, UIAtlas atlas)
	{
		AchieveManager achieve = Child(root, "AchieveManager").AddComponent<AchieveManager>();
		cage.achieveManager = achieve;
		cage.achieveButton = Child(bar, "AchieveButton");
		Button(cage.achieveButton, achieve.gameObject, "Open", null);
		achieve.achieveWindow = Window(root, "AchieveWindow", "AchieveList", "AchieveWindowClose");
		GameObject list = achieve.achieveWindow.window;
		UIPanel panel = Child(list, "AchievePanel").AddComponent<UIPanel>();
		panel.gameObject.AddComponent<UIScrollView>();
		Set(achieve, "panel", panel);
		Limits(achieve, list, 95f, 20);
		achieve.getItemWindow = Window(root, "AchieveGetItemWindow", "AchieveGetItem", "AchieveGetItemWindowClose");
		achieve.getItemSprite = Child(achieve.getItemWindow.window, "ItemSprite").AddComponent<UISprite>();
		achieve.getItemSprite.atlas = atlas;

		AchieveBase row = Child(panel.gameObject, "Achieve").AddComponent<AchieveBase>();
		row.achieveManager = achieve;
		row.itemSprite = Child(row.gameObject, "ItemSprite").AddComponent<UISprite>();
		row.itemSprite.atlas = atlas;
		row.getButton = Child(row.gameObject, "GetButton");
		Button(row.getButton, row.gameObject, "GetItem", null);
		row.itemLabel = Child(row.gameObject, "ItemNum").AddComponent<UILabel>();
		row.conditionLabel = Child(row.gameObject, "Condition").AddComponent<UILabel>();
		row.conditionNumLabel = Child(row.gameObject, "ConditionNum").AddComponent<UILabel>();
		row.getButtonLabel = Child(row.getButton, "Label").AddComponent<UILabel>();
		row.clearLabel = Child(row.gameObject, "Clear").AddComponent<UILabel>();
		achieve.achieveBase = row;
		return cage.achieveButton;
	}

	// the screenshot button (under bar), and the window that shows the shot with its share button (touching the shot zooms it)
	static ScreenShotButton ScreenShot(GameObject root, GameObject bar)
	{
		ScreenShotButton button = Child(bar, "ScreenShotButton").AddComponent<ScreenShotButton>();
		MessageWindow window = Window(root, "ScreenShotWindow", "ScreenShot", "ScreenShotWindowClose");
		Set(button, "screenShotWindow", window);
		UITexture texture = Child(window.window, "ScreenShotTexture").AddComponent<UITexture>();
		Button(texture.gameObject, button.gameObject, "TextureZoom", null);
		Set(button, "targetTexture", texture);
		GameObject zoomFilter = Child(window.window, "ScreenShotZoomFilter");
		zoomFilter.SetActive(false);
		Button(zoomFilter, button.gameObject, "TextureZoom", null);
		Set(button, "zoomFilter", zoomFilter);
		Set(button, "screenShotShareButton", Child(window.window, "ScreenShotShareButton").AddComponent<ScreenShotShareButton>());
		return button;
	}

	// a closed window that is its own content: it shows and hides as a whole
	static MessageWindow Panel(GameObject parent, string name)
	{
		MessageWindow messageWindow = Child(parent, name).AddComponent<MessageWindow>();
		messageWindow.window = messageWindow.gameObject;
		messageWindow.gameObject.SetActive(false);
		return messageWindow;
	}

	// the lines past which a row of a scrolled list moves to the list's other end: a row above the first, a row below the last
	static void Limits(object manager, GameObject parent, float rowHeight, int rows)
	{
		GameObject top = Child(parent, "LimitTop");
		top.transform.localPosition = new Vector3(0f, rowHeight, 0f);
		Set(manager, "limitTop", top);
		GameObject bottom = Child(parent, "LimitBottom");
		bottom.transform.localPosition = new Vector3(0f, -rowHeight * rows, 0f);
		Set(manager, "limitBottom", bottom);
	}

	static CatManager Cat(CageManager cage, GameObject parent, string name, bool iconFlag)
	{
		return Cat<CatManager>(cage, parent, name, iconFlag);
	}

	// a cat with its own sprite, heart, panel and collider (so that a clone gets its own)
	static T Cat<T>(CageManager cage, GameObject parent, string name, bool iconFlag) where T : CatManager
	{
		T cat = Child(parent, name).AddComponent<T>();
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
}
