using System;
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
}
