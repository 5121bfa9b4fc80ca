// The top bar that StageSelect000 and Cage hold, and the windows it opens (item shop, diamond shop, sale, events), as the scene files hold them.
using System.Collections.Generic;
using Cross.Android;
using Cross.Android.Analytics;
using UnityEngine;

public static partial class Host
{
	/// <summary>The Header with the parts both scenes hold: lives and diamonds with their "+" (the buy window and the diamond shop),
	/// the item shop, the starter pack and the timed sale, the three events (weekly and battle on the carousel with the difficult
	/// stages), the help windows, the star ranking, and the button to nextSceneName (the Header sets it again from the scene).
	/// map is StageSelectManager's object, which plays an event and leaves the event map (null in Cage).</summary>
	public static Header Header(GameObject parent, string nextSceneName, GameObject map)
	{
		GameObject bar = Child(parent, "Header");
		Header header = bar.AddComponent<Header>();
		header.timerLabel = Child(bar, "LifeTimer").AddComponent<UILabel>();
		header.diamondNum = Child(bar, "DiamondNum").AddComponent<UILabel>();
		header.diamondNumDummy = Child(bar, "DiamondNumDummy").AddComponent<UILabel>();
		header.catNum = Child(bar, "CatNum").AddComponent<UILabel>();
		// the level a locked part waits for, with its close
		MessageWindow levelShortage = Window(bar, "LevelShortageWindow", "Window", "LevelShortageClose");
		levelShortage.textMesh = Child(levelShortage.window, "Text").AddComponent<UILabel>();
		Set(header, "levelShortageWindow", levelShortage);

		// the diamond shop, and the buy window of lives and items whose "+" opens it when the diamonds are short
		header.diamondShopWindow = DiamondShopWindow(bar);
		BuyDiamondWindow buyWindow = BuyWindow(bar, "BuyWindow", header.diamondShopWindow);
		header.lifePointBuyButton = Child(bar, "LifePointBuyButton").AddComponent<BuyDiamondButton>();
		header.lifePointBuyButton.itemType = BuyDiamondButton.ItemType.LifeUp;
		header.lifePointBuyButton.buyDiamondWindow = buyWindow;
		Button(Child(bar, "LifePlusButton"), bar, "OpenLifePointBuyWindow", null);
		Button(Child(bar, "DiamondPlusButton"), bar, "OpenDiamondShopWindow", null);

		// the item shop, with Tapjoy's offers and what the player holds
		ShopWindow shop = Shop(bar, "ShopWindow", buyWindow, BuyDiamondWindow.Category.None, new List<BuyDiamondButton.ItemType> {
			BuyDiamondButton.ItemType.LifeUp, BuyDiamondButton.ItemType.Hammer, BuyDiamondButton.ItemType.Rainbow,
			BuyDiamondButton.ItemType.Bomb, BuyDiamondButton.ItemType.Cross, BuyDiamondButton.ItemType.LifeLimitPlus });
		header.shopWindow = shop.messageWindow;
		// what the player holds of each item
		shop.possessionItemBase = Child(shop.gameObject, "PossessionItem").AddComponent<PossessionItem>();
		header.normalShopTapJoyObject = Offer(shop.gameObject, "ShopOfferButton", DiamondShop.TapjoyPlace.NormalShop);
		header.shopButton = Button(Child(bar, "ShopButton"), bar, "OpenShopWindow", null).gameObject;

		// the starter pack (while its timer runs) and the server's timed sale
		header.saleWindow = Window(bar, "StarterSaleWindow", "Window");
		BillingControllerCustom starterPack = Child(header.saleWindow.window, "StarterSaleBuyButton").AddComponent<BillingControllerCustom>();
		starterPack.BillingProductId = BillingProductId.starterpack;
		Set(starterPack, "onClick", true);
		Button(Child(header.saleWindow.window, "StarterSaleClose"), header.saleWindow.gameObject, "Close", null);
		header.saleButton = Button(Child(bar, "StarterSaleButton"), header.saleWindow.gameObject, "Open", null).gameObject;
		Sale(bar, buyWindow, header.diamondShopWindow);

		// the events: the normal one's button, and the carousel of the weekly event, the difficult stages (the map again in the
		// other world) and the battle event
		header.eventRankingManager = EventRanking<EventRankingManager>(bar, "Event", map);
		header.weeklyEventRankingManager = EventRanking<WeeklyEventRankingManager>(bar, "Weekly", map);
		header.battleEventRankingManager = EventRanking<BattleEventRankingManager>(bar, "Battle", map);
		header.eventButton = Button(Child(bar, "EventButton"), bar, "OpenEventWindow", null).gameObject;
		header.circleRotation = Child(bar, "CircleRotation").AddComponent<CircleRotation>();
		List<CircleRotationItem> carousel = new List<CircleRotationItem>();
		header.weeklyEventButton = Carousel(carousel, header.circleRotation, "WeeklyEventButton", bar, "OpenWeeklyEventWindow").gameObject;
		TouchMessage difficult = Carousel(carousel, header.circleRotation, "DifficultButton", bar, "SetDifficultWorld");
		difficult.nextSceneName = "StageSelect000";
		Set(header, "difficultButton", difficult.gameObject);
		Set(header, "difficultButtonSprite", difficult.GetComponent<UISprite>());
		header.battleEventButton = Carousel(carousel, header.circleRotation, "BattleEventButton", bar, "OpenBattleEventWindow").gameObject;
		Set(header.circleRotation, "itemList", carousel);
		Locks(header.eventRankingManager, header.eventButton);
		Locks(header.weeklyEventRankingManager, header.weeklyEventButton);
		Locks(header.battleEventRankingManager, header.battleEventButton);
		header.eventMapBackButton = Button(Child(bar, "EventMapBackButton"), map, "SetNormalMap", null).gameObject;

		// the help of the map and of the cat room, each with its button
		header.helpManager = Help(bar, "HelpManager", "StageSelectHelpFlagKey");
		header.helpButton = Button(Child(bar, "HelpButton"), header.helpManager.gameObject, "OpenHelp", null).gameObject;
		header.catHelpManager = Help(bar, "CatHelpManager", "HelpFlagKey");
		header.catHelpButton = Button(Child(bar, "CatHelpButton"), header.catHelpManager.gameObject, "OpenHelp", null).gameObject;

		// the star ranking, and the other scene
		header.starRankingPanel = Button(Child(bar, "StarRankingPanel"), bar, "SetRankingToStage", null).gameObject;
		header.starRankingPanel.GetComponent<TouchMessage>().nextSceneName = "Ranking";
		header.sceneMoveButton = Child(bar, "SceneMoveButton");
		header.sceneMoveButtonSprite = header.sceneMoveButton.AddComponent<UISprite>();
		header.SceneMoveButtonMessage = header.sceneMoveButton.AddComponent<TouchMessage>();
		header.SceneMoveButtonMessage.nextSceneName = nextSceneName;
		header.sceneMoveAnalyticsButton = header.sceneMoveButton.AddComponent<AnalyticsButton>();
		return header;
	}

	// a buy window: its yes button (the BuyDiamondWindow), and the "+" that opens the diamond shop when the diamonds are short
	static BuyDiamondWindow BuyWindow(GameObject parent, string name, DiamondShop diamondShop)
	{
		MessageWindow window = Window(parent, name, "Window");
		BuyDiamondWindow buyWindow = Child(window.window, name + "Yes").AddComponent<BuyDiamondWindow>();
		buyWindow.window = window;
		buyWindow.plusButton = Child(window.window, name + "Plus");
		Button(buyWindow.plusButton, diamondShop.gameObject, "OpenOrConnect", null);
		Button(Child(window.window, name + "Close"), window.gameObject, "Close", null);
		return buyWindow;
	}

	/// <summary>A shop in its window (ShopWindow.messageWindow; the rows are made when it first opens): a row copied for each item
	/// of items, or of baseCategory, each bought through buyWindow (its owned furniture placed with its UseButton), the tabs of the
	/// categories given (none: a shop without tabs), and the window that says it was bought.</summary>
	public static ShopWindow Shop(GameObject parent, string name, BuyDiamondWindow buyWindow, BuyDiamondWindow.Category baseCategory, List<BuyDiamondButton.ItemType> items, params BuyDiamondWindow.Category[] tabs)
	{
		MessageWindow window = Window(parent, name, "Window");
		ShopWindow shop = window.window.AddComponent<ShopWindow>();
		shop.messageWindow = window;
		shop.baseCategory = baseCategory;
		shop.itemTypeList = items;
		shop.buySuccessWindow = Window(window.gameObject, name + "BuySuccess", "Window", name + "BuySuccessClose");
		// the shop's close closes what it says was bought too
		Button(Child(window.window, name + "Close"), window.gameObject, "Close", shop.buySuccessWindow.gameObject);

		ShopItem row = Child(window.window, "ShopItem").AddComponent<ShopItem>();
		row.shopWindow = shop;
		row.buyDiamondButton = Child(row.gameObject, "BuyButton").AddComponent<BuyDiamondButton>();
		row.buyDiamondButton.buyDiamondWindow = buyWindow;
		row.buyDiamondButton.buySccessMethodList.Add(new CallMethod(window.window, "OpenBuySuccessWindow", string.Empty));
		row.useButton = Child(row.gameObject, "UseButton");
		Button(row.useButton, row.gameObject, "Click", null);
		shop.shopItemBase = row;

		shop.nonTab = tabs.Length == 0;
		shop.tabCategoryList.AddRange(tabs);
		if (!shop.nonTab)
		{
			shop.tabItemBase = Child(window.window, "Tab").AddComponent<TabItem>();
			shop.tabItemBase.shopWindow = shop;
			shop.tabItemBase.tabSprite = Child(shop.tabItemBase.gameObject, "TabSprite").AddComponent<UISprite>();
		}
		return shop;
	}

	/// <summary>The diamond shop: its window lists the server's products, a row copied for each (touched, it buys with real money),
	/// with Tapjoy's offers and, beside it, the contact form whose button shows while the server's flag is on.</summary>
	public static DiamondShop DiamondShopWindow(GameObject parent)
	{
		DiamondShop shop = Child(parent, "DiamondShop").AddComponent<DiamondShop>();
		MessageWindow window = Window(shop.gameObject, "DiamondShopWindow", "Window");
		Set(shop, "messageWindow", window);
		Button(Child(window.window, "DiamondShopClose"), shop.gameObject, "Close", null);
		shop.tapJoyObject = Offer(window.window, "DiamondShopOfferButton", DiamondShop.TapjoyPlace.DiamondShop);

		DiamondShopItem row = Child(window.window, "DiamondShopItem").AddComponent<DiamondShopItem>();
		row.billingControllerCustom = row.gameObject.AddComponent<BillingControllerCustom>();
		Set(row.billingControllerCustom, "onClick", true);
		row.buyButtonController = row.gameObject.AddComponent<BuyButtonController>();
		row.itemSprite = Child(row.gameObject, "Sprite").AddComponent<UISprite>();
		row.saleSprite = Child(row.gameObject, "Sale").AddComponent<UISprite>();
		row.velueLabel = Child(row.gameObject, "Value").AddComponent<UILabel>();
		row.addNumLabel = Child(row.gameObject, "AddNum").AddComponent<UILabel>();
		row.descriptionLabel = Child(row.gameObject, "Description").AddComponent<UILabel>();
		shop.diamondShopItemBase = row;

		// the contact form: a Gmail address typed, a kind picked, and the mailer
		ContactManager contact = Child(shop.gameObject, "ContactManager").AddComponent<ContactManager>();
		MessageWindow form = Window(contact.gameObject, "ContactWindow", "Window");
		Set(contact, "contactButton", Button(Child(window.window, "ContactButton"), form.gameObject, "Open", null).gameObject);
		UIInput gmail = Child(form.window, "GmailInput").AddComponent<UIInput>();
		gmail.label = Child(gmail.gameObject, "Label").AddComponent<UILabel>();
		gmail.label.text = "例：etc@gmail.com";
		Set(contact, "gmailInput", gmail);
		Set(contact, "gmailLabel", gmail.label);
		UIPopupList kind = Child(form.window, "ContactKind").AddComponent<UIPopupList>();
		Set(contact, "popupList", kind);
		Set(contact, "popupLabel", Child(kind.gameObject, "Label").AddComponent<UILabel>());
		// its description, and in its place the error (with its tween) when the address is left empty
		Set(contact, "desLabel", Child(form.window, "ContactDescription").AddComponent<UILabel>());
		UILabel error = Child(form.window, "ContactError").AddComponent<UILabel>();
		Set(contact, "errorLabel", error);
		Set(contact, "errorTween", error.gameObject.AddComponent<TweenScale>());
		GameObject send = Button(Child(form.window, "ContactSendButton"), contact.gameObject, "OpenMailer", null).gameObject;
		Set(contact, "yesCollider", send.AddComponent<BoxCollider>());
		Button(Child(form.window, "ContactWindowClose"), form.gameObject, "Close", null);
		return shop;
	}

	/// <summary>The server's timed sale: its button while a sale runs, the sale's window with its items and buy button (diamonds from
	/// buyWindow's check, real money through diamondShop's products) and the window that says it was bought.</summary>
	public static SaleManager Sale(GameObject parent, BuyDiamondWindow buyWindow, DiamondShop diamondShop)
	{
		SaleManager sale = Child(parent, "SaleManager").AddComponent<SaleManager>();
		MessageWindow window = Window(sale.gameObject, "SaleWindow", "Window");
		Set(sale, "messageWindow", window);
		MessageWindow success = Window(sale.gameObject, "SaleSuccessWindow", "Window");
		Set(sale, "successWindow", success);
		Button(Child(success.window, "SaleSuccessClose"), sale.gameObject, "CloseSale", null);
		GameObject saleButton = Button(Child(sale.gameObject, "SaleButton"), sale.gameObject, "OpenSale", null).gameObject;
		saleButton.SetActive(false);
		Set(sale, "saleButton", saleButton);
		Set(sale, "buyDiamondWindow", buyWindow);
		Set(sale, "diamondShop", diamondShop);
		// what the sale gives goes through a buy button that is never shown
		GameObject items = Child(sale.gameObject, "SaleItems");
		items.SetActive(false);
		Set(sale, "buyDiamondButtonDummy", items.AddComponent<BuyDiamondButton>());
		List<UISprite> sprites = new List<UISprite>();
		List<UILabel> names = new List<UILabel>(), nums = new List<UILabel>();
		for (int i = 0; i < 2; i++)
		{
			sprites.Add(Child(window.window, "SaleItem" + i).AddComponent<UISprite>());
			sprites[i].atlas = Atlas(sprites[i].gameObject, "Atlas");
			names.Add(Child(sprites[i].gameObject, "Name").AddComponent<UILabel>());
			nums.Add(Child(sprites[i].gameObject, "Num").AddComponent<UILabel>());
		}
		Set(sale, "spriteList", sprites);
		Set(sale, "nameList", names);
		Set(sale, "numList", nums);
		Button(Child(window.window, "SaleBuyButton"), sale.gameObject, "Buy", null);
		Button(Child(window.window, "SaleWindowClose"), window.gameObject, "Close", null);
		return sale;
	}

	/// <summary>An event's manager (Event, Weekly or Battle: name) and its window: the how-to, ranking and gift tabs (name + "HowToTab",
	/// "RankingTab", "GiftTab"; the weekly and battle rankings also this week's and last week's), the ranking's row and the player's
	/// own, the gift tab's reward row, the play button (map plays the event) and the window asking for an update.</summary>
	public static T EventRanking<T>(GameObject parent, string name, GameObject map) where T : MonoBehaviour
	{
		T manager = Child(parent, name + "RankingManager").AddComponent<T>();
		GameObject target = manager.gameObject;
		MessageWindow window = Window(target, name + "Window", "Window");
		Set(manager, "eventWindow", window);
		Set(manager, "versionUpWindow", Window(target, name + "VersionUpWindow", "Window", name + "VersionUpClose"));
		Tab(window.window, name + "HowToTab", target, "SwitchTab", "HowTo");
		Tab(window.window, name + "RankingTab", target, "SwitchTab", "Star");
		Tab(window.window, name + "GiftTab", target, "SwitchTab", "Gift");
		Set(manager, "informationWindow", Child(window.window, name + "Information"));

		// the ranking tab's window, shown only while open (the back key's flags follow it)
		MessageWindow ranking = Panel(window.window, name + "RankingWindow");
		Set(manager, "rankingWindow", ranking);
		Set(manager, "indexOriginal", Child(ranking.window, "Index").AddComponent<RankingIndex>());
		Set(manager, "indexSelf", Child(ranking.window, "IndexSelf").AddComponent<RankingIndex>());
		if (typeof(T) != typeof(EventRankingManager))
		{
			Button(Child(ranking.window, name + "ThisWeekButton"), target, "SetRankingThisWeek", null);
			Button(Child(ranking.window, name + "LastWeekButton"), target, "SetRankingLastWeek", null);
		}

		GameObject rewards = Child(window.window, name + "Rewards");
		rewards.SetActive(false);
		Set(manager, "rewardWindow", rewards);
		RewardIndex reward = Child(rewards, "Reward").AddComponent<RewardIndex>();
		reward.icon = Child(reward.gameObject, "Icon").AddComponent<UISprite>();
		reward.icon.atlas = Atlas(reward.gameObject, "Atlas");
		Set(manager, "rewardIndexOriginal", reward);

		// play: the event's stage settings, then the map opens its ready window (or its event map)
		TouchMessage play = Button(Child(window.window, name + "PlayButton"), target, "SetEventData", window.gameObject);
		play.sendObjects.Insert(1, new TouchMessage.SendObject { sendObject = map, methodName = "PlayEndlessEvent" });
		Set(manager, "playEventButtonCollider", play.gameObject.AddComponent<BoxCollider>());
		Set(manager, "playEventButtonBreathMove", play.gameObject.AddComponent<BreathMove>());
		Button(Child(window.window, name + "CloseButton"), target, "CloseEventWindow", null);
		return manager;
	}

	// an event button's locks: no event on the server, or the player's level too low
	static void Locks(MonoBehaviour manager, GameObject button)
	{
		Set(manager, "eventButtonLockSprite", Child(button, "Lock").AddComponent<UISprite>());
		Set(manager, "eventButtonLevelLockSprite", Child(button, "LevelLock").AddComponent<UISprite>());
	}

	// a button on the carousel, in its own panel
	static TouchMessage Carousel(List<CircleRotationItem> items, CircleRotation circle, string name, GameObject target, string method)
	{
		UIPanel panel = Child(circle.gameObject, name + "Panel").AddComponent<UIPanel>();
		GameObject button = Child(panel.gameObject, name);
		items.Add(new CircleRotationItem { panel = panel, sprite = button.AddComponent<UISprite>() });
		return Button(button, target, method, null);
	}

	// Tapjoy's offer wall at place
	static GameObject Offer(GameObject parent, string name, DiamondShop.TapjoyPlace place)
	{
		GameObject offer = Child(parent, name);
		Set(offer.AddComponent<TapjoyShowOfferButton>(), "tapjoyPlace", place);
		return offer;
	}
}
