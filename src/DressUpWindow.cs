/*
 * Shows the dress-up items of one category in a grid of two rows, moves the hamster model to a
 * front layer while the window is open, and marks items that became owned since the category's
 * state was last saved. CreateShopitemList fills itemNoList and clones or reuses DressUpItem
 * objects from a template, and SetTab switches category and rebuilds. OnEnable reparents and
 * tweens the hamster, CloseDressUpWindow tweens it back and saves the current category's dress
 * string to PlayerPrefs, and OnDisable restores its parent. SetNewSprite compares that saved
 * string with SaveData to toggle each item's badge, while Update refreshes the capacity label
 * every frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class DressUpWindow : MonoBehaviour
{
	public MessageWindow messageWindow;

	public HamsterAnimation hamsterAnimation = null;

	public GameObject centerOffset = null;

	public GameObject frontOffset = null;

	public GameObject frontHamsterParent = null;
	/// <summary>
	/// Set in OnEnable before the hamster is reparented; OnDisable acts only when it is non-null
	/// and uses it to put the hamster back.
	/// </summary>
	GameObject defaultHamsterParent = null;

	/// <summary>
	/// Hamster local position after the front offset is applied; CloseDressUpWindow tweens back to
	/// it.
	/// </summary>
	Vector3 defaultPosition = new Vector3(0.0f, 0.0f, 0.0f);

	public DressUp.Type baseCategory = DressUp.Type.head;

	/// <summary>
	/// Item numbers start at 1, and entry i belongs to dressUpItemList[i].
	/// </summary>
	public List<int> itemNoList = new List<int>();

	public DressUpItem dressUpItemBase = null;

	[SerializeField]
	List<UISprite> tabList = new List<UISprite>();

	public List<DressUpItem> dressUpItemList = new List<DressUpItem>();

	public UIPanel draggablePanel = null;

	public UILabel haveItemLabel = null;
	public UISprite haveItemSprite = null;

	/// <summary>
	/// PlayerPrefs keys holding each category's dress string as it was when the window last closed
	/// on that category.
	/// </summary>
	const string OldDressUpHeadKey = "OldDressUpHeadKey";
	const string OldDressUpClothesKey = "OldDressUpClothesKey";
	const string OldDressUpFaceKey = "OldDressUpFaceKey";
	const string OldDressUpTailKey = "OldDressUpTailKey";

	public bool nonTab = false;

	/// <summary>
	/// Set once the list is built, so Start and OnEnable build it only once; SetTab rebuilds
	/// regardless.
	/// </summary>
	bool create = false;

	const float itemDistanceX = 65;
	const float itemDistanceY = -65;

	Vector3 pos = new Vector3(0.0f, 0.0f, 0.0f);

	void Awake()
	{
	}

	// Use this for initialization
	void Start()
	{
		if (create == false) {
			CreateShopitemList();
		}
	}

	void OnEnable()
	{
		if (create == false) {
			CreateShopitemList();
		}

		// Runs after the build because it reads dressUpItemList by the same indexes as itemNoList.
		SetNewSprite();

		if (haveItemLabel != null) {
			haveItemLabel.text = MainManager.Japanese(false) ? "アイテム所持数" : "Inventory";
		}
		if (haveItemSprite != null) {
			haveItemSprite.spriteName = MainManager.Japanese(false) ? "tx_item_jp" : "tx_item";
		}

		UpdateStatus();

		if (frontHamsterParent != null && hamsterAnimation != null && centerOffset != null && frontOffset != null) {
			// The position is saved before the motion change and written back afterwards, so the
			// change leaves the hamster's placement as it was.
			Vector3 defaultLocalPos = hamsterAnimation.transform.localPosition;
			hamsterAnimation.ChangeMotion(CatManager.MotionType.None);
			hamsterAnimation.transform.localPosition = defaultLocalPos;
			
			defaultHamsterParent = hamsterAnimation.transform.parent.gameObject;
			hamsterAnimation.transform.parent = frontHamsterParent.transform;
			hamsterAnimation.posStopFlag = true;
			// Shifting by the difference between the two offsets keeps the hamster's placement
			// relative to frontOffset the same as it was relative to centerOffset; OnDisable
			// subtracts the same amount.
			hamsterAnimation.transform.localPosition += frontOffset.transform.localPosition - centerOffset.transform.localPosition;
			defaultPosition = hamsterAnimation.transform.localPosition;
			// Tweens to local (0, 65) over half a second.
			iTween.MoveTo(hamsterAnimation.gameObject,
			              iTween.Hash("x", 0.0f,
			            "y", itemDistanceX,
			            "time", 0.5f,
			            "islocal", true,
			            "easetype", iTween.EaseType.linear));
		}
	}

	void OnDisable()
	{
		if (defaultHamsterParent != null && hamsterAnimation != null && centerOffset != null && frontOffset != null) {
			hamsterAnimation.transform.parent = defaultHamsterParent.transform;
			hamsterAnimation.posStopFlag = false;
			hamsterAnimation.transform.localPosition -= frontOffset.transform.localPosition - centerOffset.transform.localPosition;
		}
	}

	public void CloseDressUpWindow()
	{
		if (hamsterAnimation == null) {
			return;
		}
		iTween.MoveTo(hamsterAnimation.gameObject,
		              iTween.Hash("x", defaultPosition.x,
		            "y", defaultPosition.y,
		            "time", 0.5f,
		            "islocal", true,
		            "easetype", iTween.EaseType.linear));

		// Only the category shown at close is saved, so other categories keep their earlier
		// snapshot.
		SetOldDressUpString(baseCategory);
	}

	void SetDressUpItemPosition()
	{
		pos = dressUpItemBase.transform.localPosition;
		for (int i = 0, max = dressUpItemList.Count; i < max; ++i)
		{
			if (dressUpItemList[i] == null) {
				continue;
			}

			dressUpItemList[i].transform.localPosition = pos;
			pos.x += (i / 2) * itemDistanceX;
			if (i % 2 == 1) pos.y += itemDistanceY;
		}
	}

	void Update()
	{
		UpdateDressCapacity();
	}

	public BuyDiamondButton dressCapacityPlusButton = null;

	[SerializeField]
	UILabel dressCapacityLabel = null;
	
	/// <summary>
	/// Reuses existing clones by index, clones new ones only when the list is too short, and hides
	/// any clones left over.
	/// </summary>
	public void CreateShopitemList()
	{
		DressUpItem newShopItem = null;
		
		// Instantiate copies the active state, so the template is shown while cloning and hidden
		// again at the end.
		dressUpItemBase.gameObject.SetActive(true);
		
		// For Max the list is not rebuilt and keeps whatever itemNoList already holds; the same
		// happens when the category reports no items.
		if (baseCategory != DressUp.Type.Max) {
			int max = DressUp.GetTypeMaxNum(baseCategory);
			if (max > 0) {
				itemNoList.Clear();
				for (int i = 0; i < max; ++i) {
					itemNoList.Add(i + 1);
				}
			}

			int iType = (int)baseCategory;
			for (int i = 0, tabMax = tabList.Count; i < tabMax; ++i)
			{
				if (tabList[i] == null) {
					continue;
				}

				// Tab i is highlighted when its index equals the category's enum value.
				tabList[i].spriteName = iType == i ? "bt_dress_2" : "bt_dress_1";
			}
		}
		
		for (int i = 0, max = itemNoList.Count; i < max; ++i) {		
			if (dressUpItemList.Count < i + 1) {
				newShopItem = Instantiate(dressUpItemBase) as DressUpItem;
				newShopItem.transform.parent = dressUpItemBase.transform.parent;
				newShopItem.transform.localScale = dressUpItemBase.transform.localScale;
				newShopItem.transform.localEulerAngles = dressUpItemBase.transform.localEulerAngles;

				pos = dressUpItemBase.transform.localPosition;
				// Items fill columns of two: i=0 at (0,0), i=1 at (0,-65), i=2 at (65,0), i=3 at
				// (65,-65), all relative to the template.
				pos.x += (i / 2) * itemDistanceX;
				if (i % 2 == 1) pos.y += itemDistanceY;
				newShopItem.transform.localPosition = pos;
				
				newShopItem.gameObject.SetActive(true);
				dressUpItemList.Add(newShopItem);
			} else {
				newShopItem = dressUpItemList[i];
			}
			
			newShopItem.category = baseCategory;
			newShopItem.itemNo = itemNoList[i];
			
			dressUpItemList[i].gameObject.SetActive(true);
		}
		
		// Hides the clones at the end of the list: with 10 clones and 6 items, max is 4 and
		// indexes 9, 8, 7 and 6 are hidden.
		for (int i = 1, max = (dressUpItemList.Count - itemNoList.Count); i <= max; ++i)
		{
			if (dressUpItemList == null || dressUpItemList.Count - i < 0 || dressUpItemList.Count <= dressUpItemList.Count - i || dressUpItemList[dressUpItemList.Count - i] == null) {
				continue;
			}

			dressUpItemList[dressUpItemList.Count - i].gameObject.SetActive(false);
		}
		
		dressUpItemBase.gameObject.SetActive(false);
		
		create = true;
	}
	
	public void SetTab(string value)
	{
		// The value must be the enum's number as text; int.Parse throws on any other text.
		int iCategory = int.Parse(value);
		baseCategory = (DressUp.Type)iCategory;
		
		CreateShopitemList();

		SetNewSprite();
	}

	void UpdateDressCapacity()
	{
		// A capacity of 4 or more hides the button for buying more.
		bool isMax = (SaveData.instance.data.dressCapacity >= 4);

		if (dressCapacityPlusButton != null) {
			dressCapacityPlusButton.gameObject.SetActive(!isMax);
		}

		if (dressCapacityLabel != null) {
			dressCapacityLabel.text = SaveData.instance.GetDressUseNum() + "/" + SaveData.instance.data.dressCapacity;
		}

		// The shared price entry at index 20 is refreshed every frame from
		// DiamondShop.DressCapacityPrice.
		const int itemIndex = 20;
		if (BuyDiamondButton.itemList[itemIndex] != null) {
			BuyDiamondButton.itemList[itemIndex].itemPrice = DiamondShop.DressCapacityPrice;
		}
	}

	public void UpdateStatus()
	{
	}

	/// <summary>
	/// Returns empty when the save has no head dress. When no key is stored yet, it falls back to
	/// the current save string, so the first comparison finds nothing new.
	/// </summary>
	public string oldDressUpHeadString
	{
		set {
			PlayerPrefs.SetString(OldDressUpHeadKey, value);
		}
		
		get {
			if (SaveData.instance == null || SaveData.instance.data == null || string.IsNullOrEmpty(SaveData.instance.data.headDress)) {
				return string.Empty;
			}
			
			return PlayerPrefs.GetString(OldDressUpHeadKey, SaveData.instance.data.headDress);
		}
	}
	
	public string oldDressUpClothesString
	{
		set {
			PlayerPrefs.SetString(OldDressUpClothesKey, value);
		}
		
		get {
			if (SaveData.instance == null || SaveData.instance.data == null || string.IsNullOrEmpty(SaveData.instance.data.clothesDress)) {
				return string.Empty;
			}
			
			return PlayerPrefs.GetString(OldDressUpClothesKey, SaveData.instance.data.clothesDress);
		}
	}
	
	public string oldDressUpFaceString
	{
		set {
			PlayerPrefs.SetString(OldDressUpFaceKey, value);
		}
		
		get {
			if (SaveData.instance == null || SaveData.instance.data == null || string.IsNullOrEmpty(SaveData.instance.data.faceDress)) {
				return string.Empty;
			}
			
			return PlayerPrefs.GetString(OldDressUpFaceKey, SaveData.instance.data.faceDress);
		}
	}
	
	public string oldDressUpTailString
	{
		set {
			PlayerPrefs.SetString(OldDressUpTailKey, value);
		}
		
		get {
			if (SaveData.instance == null || SaveData.instance.data == null || string.IsNullOrEmpty(SaveData.instance.data.tailDress)) {
				return string.Empty;
			}
			
			return PlayerPrefs.GetString(OldDressUpTailKey, SaveData.instance.data.tailDress);
		}
	}

	/// <summary>
	/// Any other type, such as Max, gives an empty string.
	/// </summary>
	public string GetOldDressUpStirng(DressUp.Type type)
	{
		if (type == DressUp.Type.head) {
			return oldDressUpHeadString;
		} else if (type == DressUp.Type.clothes) {
			return oldDressUpClothesString;
		} else if (type == DressUp.Type.face) {
			return oldDressUpFaceString;
		} else if (type == DressUp.Type.tail) {
			return oldDressUpTailString;
		}
		
		return string.Empty;
	}

	public void SetOldDressUpString(DressUp.Type type)
	{
		if (SaveData.instance == null || SaveData.instance.data == null) {
			return;
		}

		if (type == DressUp.Type.head) {
			oldDressUpHeadString = SaveData.instance.data.headDress;
		} else if (type == DressUp.Type.clothes) {
			oldDressUpClothesString = SaveData.instance.data.clothesDress;
		} else if (type == DressUp.Type.face) {
			oldDressUpFaceString = SaveData.instance.data.faceDress;
		} else if (type == DressUp.Type.tail) {
			oldDressUpTailString = SaveData.instance.data.tailDress;
		}
	}

	void SetNewSprite()
	{
		if (SaveData.instance == null || SaveData.instance.data == null) {
			return;
		}
	
		// Splitting an empty string gives one empty element, so every badge is then hidden by the
		// check below.
		string[] oldStrings = GetOldDressUpStirng(baseCategory).Split('_');

		if (oldStrings == null) {
			for (int i = 0, max = itemNoList.Count; i < max; ++i) {
				if (dressUpItemList[i] == null) {
					continue;
				}
				
				dressUpItemList[i].newSprite.SetActive(false);
			}
			return;
		}

		for (int i = 0, max = itemNoList.Count; i < max; ++i) {
			if (dressUpItemList[i] == null) {
				continue;
			}

			// Part i of the '_'-separated string belongs to item i; missing or empty parts hide
			// the badge.
			if (i >= oldStrings.Length || string.IsNullOrEmpty(oldStrings[i])) {
				dressUpItemList[i].newSprite.SetActive(false);
			} else {
				// The badge shows when the saved part was 0 and GetDress now returns a nonzero
				// value, e.g. saved "0_2" with GetDress giving 1 for the first item marks only
				// that item. int.Parse throws on a part that is not a number.
				bool mask = System.Math.Abs(int.Parse(oldStrings[i])) <= 0 && System.Math.Abs(SaveData.instance.GetDress(baseCategory, itemNoList[i])) > 0;
				dressUpItemList[i].newSprite.SetActive(mask);
			}
		}
	}
}
