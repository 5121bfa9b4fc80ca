using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class ShopTests : IDisposable
{
	SaveData saveData;
	MainManager mainManager;

	public ShopTests()
	{
		Engine.Reset();
		// A store set-up that an earlier test's reset cut off would keep waiting.
		typeof(JALNEDOR.Purchase.PurchaseManager).GetProperty("IsInitialized").SetValue(null, JALNEDOR.Purchase.PurchaseManager.InitializeStatus.None);
		ServerTests.StartServer();
		saveData = DataLayerTests.NewSaveData(true);
		mainManager = (MainManager)Field(typeof(SaveData), "mainManager").GetValue(saveData);
		mainManager.enabled = false;
		mainManager.catAtlasList = mainManager.gameObject.AddComponent<CatAtlasList>();
		mainManager.gameObject.SetActive(true);
		mainManager.catAtlasList.normalSprite.atlas = Atlas();
		Global.country = "JP";
	}

	public void Dispose()
	{
		BillingStandIn.Paid = false;
		GameServer.ReceiptsValid = false;
	}

	static FieldInfo Field(Type type, string name)
	{
		return type.GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
	}

	// Art as the scene holds it: a sprite shows an atlas.
	static UIAtlas Atlas()
	{
		return new GameObject("Atlas").AddComponent<UIAtlas>();
	}

	// A component on its own object, or under parent so that a clone of the parent gets its own.
	static T Part<T>(string name, GameObject parent = null) where T : Component
	{
		GameObject gameObject = new GameObject(name);
		if (parent != null)
		{
			gameObject.transform.parent = parent.transform;
		}
		return gameObject.AddComponent<T>();
	}

	// A part that is only handed to the object under test, kept inactive.
	static T Idle<T>(string name) where T : Component
	{
		GameObject gameObject = new GameObject(name);
		gameObject.SetActive(false);
		return gameObject.AddComponent<T>();
	}

	// The Start scene's objects stay while the Cage scene loads.
	void InCage()
	{
		foreach (Component part in new Component[] { saveData, mainManager, saveData.oRMAccess, saveData.oRMAccessMst })
		{
			UnityEngine.Object.DontDestroyOnLoad(part.gameObject);
		}
		UnityEngine.SceneManagement.SceneManager.LoadScene("Cage");
		Engine.Step();
	}

	// The diamond shop window with its row template (a real-money buy button on each row).
	DiamondShop NewDiamondShop()
	{
		DiamondShop shop = Part<DiamondShop>("DiamondShop");
		Field(typeof(DiamondShop), "messageWindow").SetValue(shop, Part<MessageWindow>("DiamondShopWindow"));
		DiamondShopItem row = Part<DiamondShopItem>("DiamondShopItem", shop.gameObject);
		row.billingControllerCustom = row.gameObject.AddComponent<Cross.Android.BillingControllerCustom>();
		Field(typeof(Cross.Android.BillingController), "onClick").SetValue(row.billingControllerCustom, true);
		row.buyButtonController = row.gameObject.AddComponent<BuyButtonController>();
		row.itemSprite = Part<UISprite>("Sprite", row.gameObject);
		row.saleSprite = Part<UISprite>("Sale", row.gameObject);
		row.velueLabel = Part<UILabel>("Value", row.gameObject);
		row.addNumLabel = Part<UILabel>("AddNum", row.gameObject);
		row.descriptionLabel = Part<UILabel>("Description", row.gameObject);
		shop.diamondShopItemBase = row;
		return shop;
	}

	// Frames while replies on their way arrive.
	static void Settle()
	{
		for (int i = 0; i < 30; i++)
		{
			System.Threading.Thread.Sleep(10);
			Engine.Step();
		}
	}

	static bool Opened(DiamondShop shop)
	{
		return ((MessageWindow)Field(typeof(DiamondShop), "messageWindow").GetValue(shop)).openFlag;
	}

	// The furniture shop on the bed tab: a row template with its buy button, the buy window whose plus
	// button opens the diamond shop, and the tabs of the given categories (none: a shop without tabs).
	ShopWindow BedShop(DiamondShop diamondShop, params BuyDiamondWindow.Category[] tabs)
	{
		GameObject shopObject = new GameObject("ShopWindow");
		shopObject.SetActive(false);
		ShopWindow shop = shopObject.AddComponent<ShopWindow>();
		shop.baseCategory = BuyDiamondWindow.Category.Bed;
		shop.nonTab = tabs.Length == 0;
		shop.tabCategoryList.AddRange(tabs);
		shop.tabItemBase = Part<TabItem>("Tab", shopObject);
		shop.tabItemBase.shopWindow = shop;
		shop.tabItemBase.tabSprite = Part<UISprite>("TabSprite", shop.tabItemBase.gameObject);
		BuyDiamondWindow buyWindow = Part<BuyDiamondWindow>("BuyDiamondWindow");
		buyWindow.window = Part<MessageWindow>("BuyWindow");
		buyWindow.plusButton = new GameObject("PlusButton");
		buyWindow.plusButton.AddComponent<TouchMessage>().sendObjects.Add(new TouchMessage.SendObject { sendObject = diamondShop.gameObject, methodName = "OpenOrConnect" });
		ShopItem row = Part<ShopItem>("ShopItem", shopObject);
		row.shopWindow = shop;
		row.buyDiamondButton = Part<BuyDiamondButton>("BuyButton", row.gameObject);
		row.buyDiamondButton.buyDiamondWindow = buyWindow;
		shop.shopItemBase = row;
		shopObject.SetActive(true);
		Engine.Step();
		return shop;
	}

	static ShopItem Row(ShopWindow shop, BuyDiamondButton.ItemType itemType)
	{
		return shop.shopItemList.First(row => row.itemType == itemType);
	}

	[Fact]
	public void ATabShowsTheItemsOfItsCategory()
	{
		ShopWindow shop = BedShop(NewDiamondShop(), BuyDiamondWindow.Category.Bed, BuyDiamondWindow.Category.Bowl);
		TabItem bowlTab = shop.tabItemList.Single(tab => tab.category == BuyDiamondWindow.Category.Bowl);

		bowlTab.SendMessage("OnClick");

		IEnumerable<BuyDiamondButton.ItemType> bowls = Enumerable.Range((int)BuyDiamondButton.ItemType.Bowl1, BuyDiamondWindow.BowlMax).Select(i => (BuyDiamondButton.ItemType)i);
		Assert.Equal(bowls, shop.shopItemList.Where(row => row.gameObject.activeSelf).Select(row => row.itemType));
		Assert.Equal(Color.white, bowlTab.tabSprite.color);
		Assert.Equal(Color.gray, shop.tabItemList.Single(tab => tab.category == BuyDiamondWindow.Category.Bed).tabSprite.color);
	}

	[Fact]
	public void PlacingOwnedFurnitureTakesTheOneInUseOut()
	{
		saveData.oRMAccess.InsertDataItem(ORMAccess.CategoryType.Bed, 2, 0, 0, 0, 0, 0, ORMAccess.UseFlagType.Get);
		ShopWindow shop = BedShop(NewDiamondShop());
		Assert.True(Row(shop, BuyDiamondButton.ItemType.Bed1).useFlag);

		Row(shop, BuyDiamondButton.ItemType.Bed2).SendMessage("Click");

		Assert.True(Row(shop, BuyDiamondButton.ItemType.Bed2).useFlag);
		Assert.False(Row(shop, BuyDiamondButton.ItemType.Bed1).useFlag);
		Assert.Equal((int)ORMAccess.UseFlagType.Use, saveData.oRMAccess.GetDataItemOne(ORMAccess.CategoryType.Bed, 2).use_flag);
	}

	// The Prime31 buy button (reached from a UI event): the plug-in is paid here, the server checks the receipt.
	[Theory]
	[InlineData(false, 0)]
	[InlineData(true, 10)]
	public void APrime31PurchaseGrantsOnlyWhatTheServerTakes(bool receiptValid, int granted)
	{
		saveData.data.diamondPoint = 5;
		DiamondShop shop = NewDiamondShop();
		shop.OpenOrConnect();
		Assert.True(ServerTests.Frames(() => Opened(shop)));
		Part<Cross.Android.BillingManager>("BillingManager");
		Cross.Android.BillingControllerCustom button = Part<Cross.Android.BillingControllerCustom>("BuyButton");
		button.BillingProductId = BillingProductId.diamond1;
		BillingStandIn.Paid = true;
		GameServer.ReceiptsValid = receiptValid;
		int reflected = GameServer.Received("ReflectPurchase").Count;

		button.Purchase();

		Assert.True(ServerTests.Frames(() => GameServer.Received("ReflectPurchase").Count > reflected));
		Assert.True(ServerTests.Frames(() => saveData.data.diamondPoint == 5 + granted));
		Settle();
		Assert.Equal(5 + granted, saveData.data.diamondPoint);
	}

	[Fact]
	public void TheTopBarShowsTheLivesAndDiamondsOfSaveData()
	{
		InCage();
		GameObject headerObject = new GameObject("Header");
		headerObject.SetActive(false);
		Header header = headerObject.AddComponent<Header>();
		header.saleWindow = Part<MessageWindow>("SaleWindow");
		header.circleRotation = Idle<CircleRotation>("CircleRotation");
		header.helpManager = Idle<HelpManager>("HelpManager");
		header.catHelpManager = Idle<HelpManager>("CatHelpManager");
		header.eventRankingManager = Idle<EventRankingManager>("EventRankingManager");
		header.weeklyEventRankingManager = Idle<WeeklyEventRankingManager>("WeeklyEventRankingManager");
		header.battleEventRankingManager = Idle<BattleEventRankingManager>("BattleEventRankingManager");
		saveData.data.chancePoint = 7;
		saveData.data.diamondPoint = 42;
		headerObject.SetActive(true);

		Engine.Step();
		Assert.Equal("+2", header.timerLabel.text);
		Assert.Equal("42", header.diamondNum.text);

		saveData.data.chancePoint = 3;
		saveData.data.addChanceTimer = 125;
		Engine.Step();
		Assert.Equal("02:05", header.timerLabel.text);
	}
}
