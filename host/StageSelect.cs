// The StageSelect000 scene and its map pages, as the scene files hold them.
using System.Collections.Generic;
using UnityEngine;

public static partial class Host
{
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
}
