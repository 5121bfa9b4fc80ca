// The StageSelect000 scene and its map pages, as the scene files hold them.
using System.Collections.Generic;
using Cross.Android.Analytics;
using UnityEngine;

public static partial class Host
{
	/// <summary>StageSelect000: the map (its pages load as StageMap scenes) with its camera and world arrows, the ready window with its items
	/// and play button, the top bar (Header: shops, sale, events, help, the ways to Cage and Ranking), the unlock window, the
	/// no-life window with its ways to a life (a video, a tweet, a LINE message, Tapjoy's offers), woken together.</summary>
	public static StageSelectManager BuildStageSelect()
	{
		new GameObject("ResourcesManager").AddComponent<ResourcesManager>();
		new GameObject("AndroidBackButton").AddComponent<AndroidBackButtonCustom>();
		GameObject root = new GameObject("StageSelectManager");
		root.SetActive(false);
		StageSelectManager stageSelect = root.AddComponent<StageSelectManager>();
		stageSelect.readyWindow = Window(root, "ReadyWindow", "Window");
		GameObject ready = stageSelect.readyWindow.window;
		stageSelect.playButton = Button(Child(ready, "PlayButton"), root, "Play", null).gameObject;
		stageSelect.playButtonCollider = stageSelect.playButton.AddComponent<BoxCollider>();
		Button(Child(ready, "ReadyClose"), stageSelect.readyWindow.gameObject, "Close", null);
		// past the play lock's stage the play button gives way to the lock's, whose window holds the ways to open it
		stageSelect.playLockWindow = Window(root, "PlayLockWindow", "Window", "PlayLockClose");
		stageSelect.playLockTextWindow = Window(root, "PlayLockTextWindow", "Window", "PlayLockTextClose");
		stageSelect.buyLockStageButton = Button(Child(ready, "PlayLockButton"), stageSelect.playLockWindow.gameObject, "Open", null).gameObject.AddComponent<BoxCollider>();
		foreach (string unlock in new[] { "StageUnlockStarButton", "StageUnlockTimeButton", "StageUnlockDiamondButton", "StageUnlockStrokeButton" })
		{
			Button(Child(stageSelect.playLockWindow.window, unlock), root, unlock, null);
		}
		stageSelect.noLifeWindow = Child(root, "NoLifeWindow").AddComponent<NoLifeWindow>();
		stageSelect.noLifeWindow.noLifeWindow = Child(stageSelect.noLifeWindow.gameObject, "NoLife");
		stageSelect.noLifeWindow.noLifeWindow.SetActive(false);
		stageSelect.heart = Child(root, "Heart").AddComponent<Heart>();
		stageSelect.rainbowBlock = Item(ready, BuyDiamondButton.ItemType.Rainbow, BuyDiamondButton.ItemType.RainbowOne);
		stageSelect.bombBlock = Item(ready, BuyDiamondButton.ItemType.Bomb, BuyDiamondButton.ItemType.BombOne);
		stageSelect.crossBlock = Item(ready, BuyDiamondButton.ItemType.Cross, BuyDiamondButton.ItemType.CrossOne);
		stageSelect.slowBlock = Item(ready, BuyDiamondButton.ItemType.Slow, BuyDiamondButton.ItemType.SlowOne);
		stageSelect.movePlus = Item(ready, BuyDiamondButton.ItemType.MovePlus, BuyDiamondButton.ItemType.MovePlus);
		List<UISprite> readyStars = new List<UISprite>();
		for (int i = 0; i < 3; i++)
		{
			readyStars.Add(Child(ready, "ReadyStar").AddComponent<UISprite>());
		}
		Set(stageSelect, "readyStars", readyStars);
		// the arrows turn the page: the world number, then the map again
		stageSelect.nextWorldButton = Button(Child(root, "NextWorldButton"), root, "SetNextWorld", null).gameObject;
		stageSelect.nextWorldButton.GetComponent<TouchMessage>().nextSceneName = "StageSelect000";
		stageSelect.nextWorldButton.AddComponent<BoxCollider>();
		stageSelect.prevWorldButton = Button(Child(root, "PrevWorldButton"), root, "SetPrevWorld", null).gameObject;
		stageSelect.prevWorldButton.GetComponent<TouchMessage>().nextSceneName = "StageSelect000";
		stageSelect.prevWorldButton.AddComponent<BoxCollider>();

		// the map's camera, kept to 9:16: a finger drags it over the map (a pinch zooms) and sparkles where it touches
		Camera mapCamera = Child(root, "MapCamera").AddComponent<Camera>();
		mapCamera.orthographic = true;
		mapCamera.gameObject.AddComponent<Cross.AdjustAspect>().target = mapCamera;
		TouchMove touchMove = mapCamera.gameObject.AddComponent<TouchMove>();
		touchMove.camera = mapCamera;
		touchMove.background = Child(root, "MapBackground");
		touchMove.background.transform.localScale = new Vector3(960f, 1600f, 1f);
		TouchParticle touchParticle = Child(root, "TouchParticle").AddComponent<TouchParticle>();
		touchParticle.touchCamera = mapCamera;
		touchParticle.particleBase = Particle(touchParticle.gameObject);

		// the top bar; its buy window and diamond shop serve the map too
		Header header = Header(root, "Cage", root);
		Set(stageSelect, "header", header);
		header.noLifeWindow = stageSelect.noLifeWindow;
		stageSelect.lifePointBuyButton = header.lifePointBuyButton;
		stageSelect.diamondShopWindow = header.diamondShopWindow;
		stageSelect.diamondItemInfoWindow = BuyWindow(root, "ItemInfoWindow", header.diamondShopWindow);
		stageSelect.playAnalyticsButton = Child(root, "PlayAnalytics").AddComponent<AnalyticsButton>();
		stageSelect.tapJoyObject = Offer(root, "StageSelectOfferButton", DiamondShop.TapjoyPlace.StageSelect);
		stageSelect.unlockManager = Child(root, "UnlockManager").AddComponent<UnlockManager>();
		stageSelect.unlockManager.unlockWindow = Window(root, "UnlockWindow");
		stageSelect.unlockManager.okButton = Button(Child(root, "UnlockOkButton"), stageSelect.unlockManager.unlockWindow.gameObject, "Close", null).gameObject;
		stageSelect.unlockManager.strokeButton = Button(Child(root, "UnlockStrokeButton"), stageSelect.unlockManager.gameObject, "GoCage", null).gameObject;
		// the ready window is not opened over these
		Set(stageSelect, "readyWindowList", new List<GameObject> { stageSelect.readyWindow.window, header.eventRankingManager.eventWindow.window,
			header.weeklyEventRankingManager.eventWindow.window, header.battleEventRankingManager.eventWindow.window });

		// the no-life window's ways to a life
		GameObject noLife = stageSelect.noLifeWindow.noLifeWindow;
		Button(Child(noLife, "NoLifeBuyButton"), root, "OpenLifePointBuyWindow", null);
		Button(Child(noLife, "NoLifeClose"), stageSelect.noLifeWindow.gameObject, "Close", null);
		// the video: its button and heart meter show while the server offers one
		UnityAdsButton video = Child(noLife, "UnityAdsButton").AddComponent<UnityAdsButton>();
		GameObject shown = Child(video.gameObject, "Video");
		Set(video, "buttonObject", shown);
		Set(video, "heartSprite", Child(shown, "VideoHeart").AddComponent<UISprite>());
		Button(Child(shown, "VideoButton"), video.gameObject, "OnClick", null);
		Set(video, "infoWindow", Window(noLife, "VideoInfoWindow"));
		MessageWindow errorWindow = Window(root, "ShareErrorWindow", "Window", "ShareErrorClose");
		TweetButtonCustom tweet = Child(noLife, "TweetButton").AddComponent<TweetButtonCustom>();
		tweet.text = "にゃんこパズルであそんでるよ！\nhttp://app.example/share";
		Set(tweet, "limit", 1);
		Set(tweet, "type", (int)ObveZa.MonoBehaviour.WWW.Json.TWEET_TYPE.HOME);
		tweet.errorWindow = errorWindow;
		LineSendMessageButtonCustom line = Child(noLife, "LineButton").AddComponent<LineSendMessageButtonCustom>();
		line.text = tweet.text;
		Set(line, "limit", 1);
		line.errorWindow = errorWindow;
		Offer(noLife, "NoLifeOfferButton", DiamondShop.TapjoyPlace.NoLife);
		root.SetActive(true);
		return stageSelect;
	}

	/// <summary>A page of the map (StageMap1..3, StageMapDifficult1..3, and StageMapOld for the stage event): its stage icons in order
	/// (StageIcon1..), each with its number and stars.</summary>
	public static void BuildStageMap()
	{
		StageMapManager stageMap = new GameObject("StageMapManager").AddComponent<StageMapManager>();
		for (int i = 0; i < StageMapManager.CurrentStageMap.stageMax; i++)
		{
			StageIcon icon = Child(stageMap.gameObject, "StageIcon" + (i + 1)).AddComponent<StageIcon>();
			icon.stageNumLabel = Child(icon.gameObject, "Number").AddComponent<UILabel>();
			icon.starSprites = new UISprite[3];
			for (int j = 0; j < icon.starSprites.Length; j++)
			{
				icon.starSprites[j] = Child(icon.gameObject, "Star").AddComponent<UISprite>();
			}
			stageMap.stageIconList.Add(icon);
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
