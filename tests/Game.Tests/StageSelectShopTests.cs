using System;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

// The map's shops from the top bar: the item shop, the diamond shop with its contact form, the timed sale.
public class StageSelectShopTests : MapScene
{
	bool DiamondShopOpen()
	{
		return Shown("DiamondShopItem_1");
	}

	// the item shop opened from its button, and the buy button of an item's row touched
	ShopItem BuyFromTheShop(BuyDiamondButton.ItemType itemType)
	{
		Tap("ShopButton");
		Engine.Step();
		ShopItem row = header.shopWindow.window.GetComponent<ShopWindow>().shopItemList.Single(item => item.itemType == itemType);
		row.buyDiamondButton.SendMessage("OnClick");
		Tap("BuyWindowYes");
		return row;
	}

	[Fact]
	public void TheItemShopSellsAnItemForDiamonds()
	{
		saveData.data.diamondPoint = 20;
		saveData.data.bombPoint = 1;
		OpenStageSelect(3);

		BuyFromTheShop(BuyDiamondButton.ItemType.Bomb);

		Assert.Equal(20 - BuyDiamondButton.GetPrice(BuyDiamondButton.ItemType.Bomb), saveData.data.diamondPoint);
		Assert.Equal(1 + 3, saveData.data.bombPoint);
		Assert.True(header.shopWindow.window.GetComponent<ShopWindow>().buySuccessWindow.openFlag);
		Engine.Step();
		Assert.Equal("x4", header.shopWindow.window.GetComponentsInChildren<PossessionItem>().Single(item => item.itemType == BuyDiamondButton.ItemType.Bomb).numLabel.text);
		// the shop's close closes the message of what was bought with it
		Tap("ShopWindowClose");
		Assert.False(header.shopWindow.window.GetComponent<ShopWindow>().buySuccessWindow.openFlag);
	}

	// short of diamonds, the shop's buy window and the ready window's item open the diamond shop and take nothing
	[Fact]
	public void WithTooFewDiamondsTheDiamondShopOpens()
	{
		saveData.data.diamondPoint = 1;
		OpenStageSelect(Enumerable.Repeat(3, 8).ToArray());

		BuyFromTheShop(BuyDiamondButton.ItemType.Bomb);
		Assert.True(ServerTests.Frames(DiamondShopOpen));
		Assert.Equal(0, saveData.data.bombPoint);
		Tap("DiamondShopClose");
		Assert.True(ServerTests.Frames(() => !DiamondShopOpen()));

		Tap("StageIcon9");
		stageSelect.SendMessage("UseItem", "Bomb");
		Assert.True(ServerTests.Frames(DiamondShopOpen));

		Assert.Equal(1, saveData.data.diamondPoint);
		Assert.DoesNotContain(BlockManager.Type.Bomb, BlockManager.startCreateBlocks);
	}

	[Fact]
	public void TheDiamondShopListsTheServersProducts()
	{
		DiamondShop.diamondInfoList.Clear();
		OpenStageSelect(3);

		Tap("DiamondPlusButton");

		Assert.True(ServerTests.Frames(DiamondShopOpen));
		DiamondShopItem[] rows = Enumerable.Range(1, 3).Select(i => GameObject.Find("DiamondShopItem_" + i).GetComponent<DiamondShopItem>()).ToArray();
		Assert.Equal(new[] { "x10", "x55", "x120" }, rows.Select(row => row.addNumLabel.text));
		Assert.Equal(new[] { "￥120", "￥600", "￥1200" }, rows.Select(row => row.velueLabel.text));
		Assert.Equal(BillingProductId.diamond2, rows[1].billingControllerCustom.BillingProductId);
	}

	// A row of the diamond shop is touched: the store answers unpaid unless the test pays, and the server
	// takes the receipt only when the test lets it.
	[Theory]
	[InlineData(false, false, 0)]
	[InlineData(true, false, 0)]
	[InlineData(true, true, 10)]
	public void ADiamondPurchaseGrantsTheDiamondsOnlyWhenPaid(bool paid, bool receiptValid, int granted)
	{
		saveData.data.diamondPoint = 5;
		OpenStageSelect(3);
		Tap("DiamondPlusButton");
		Assert.True(ServerTests.Frames(DiamondShopOpen));
		BillingStandIn.Paid = paid;
		GameServer.ReceiptsValid = receiptValid;
		int cancelled = SdkRecord.Calls.Count(call => call.StartsWith("Unity IAP purchase cancelled"));
		int verified = GameServer.Received("VerifyReceipt").Count;

		Tap("DiamondShopItem_1");

		Assert.True(ServerTests.Frames(() => paid ? GameServer.Received("VerifyReceipt").Count > verified : SdkRecord.Calls.Count(call => call.StartsWith("Unity IAP purchase cancelled")) > cancelled));
		Assert.True(ServerTests.Frames(() => saveData.data.diamondPoint == 5 + granted));
		Engine.Run(0.5f);
		Assert.Equal(5 + granted, saveData.data.diamondPoint);
	}

	[Fact]
	public void TheContactButtonOpensTheMailerWithThePlayersId()
	{
		saveData.data.resisteredId = "TAMA123";
		OpenStageSelect(3);
		Tap("DiamondPlusButton");
		Assert.True(ServerTests.Frames(DiamondShopOpen));

		Tap("ContactButton");
		Host.Command("type GmailInput tama");
		Tap("ContactSendButton");

		string mail = Application.openedUrls.Last();
		Assert.StartsWith("mailto:support@contact.example?subject=", mail);
		Assert.Contains(Uri.EscapeDataString("Gmail    : tama@gmail.com\nID       : TAMA123\n"), mail);
	}

	// the server's level-5 sale (600 for 300, in real money: the starter pack), held here on the map
	[Fact]
	public void AnEligibleSaleShowsAndItsPurchaseGrantsTheBundle()
	{
		GameServer.Change(data => data["mstSaleList"][0]["scene"] = 2);
		try
		{
			saveData.data.stageStars = Enumerable.Repeat(3, 15).ToList();
			saveData.SetLevelFromStar(false);
			OpenStageSelect(saveData.data.stageStars.ToArray());
			Assert.True(ServerTests.Frames(() => Shown("SaleButton")));

			Tap("SaleButton");
			int coins = saveData.data.coinNum;
			BillingStandIn.Paid = true;
			GameServer.ReceiptsValid = true;
			Tap("SaleBuyButton");

			Assert.True(ServerTests.Frames(() => saveData.data.coinNum == coins + 3000));
			Assert.True(GameObject.Find("SaleSuccessWindow").GetComponent<MessageWindow>().openFlag);
			Assert.Equal(1, saveData.oRMAccess.GetDataItemList(ORMAccess.CategoryType.Sale).Single(row => row.item_id == 1).use_flag);
		}
		finally
		{
			GameServer.Change(data => data["mstSaleList"][0]["scene"] = 1);
		}
	}
}
