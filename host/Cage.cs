// The Cage scene: the cat room, as the scene file holds it.
using UnityEngine;

public static partial class Host
{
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
}
