/*
 * Shows a popup that announces what was gained after a stage: an item, a cat or an achievement
 * reward. CheckUnlockItem and CheckUnlockCat act only in Normal world mode, look up the current
 * stage number and choose texts by language. They then call OpenUnlockWindow, which fills the
 * sprite and labels and opens unlockWindow. UnlockCat and UnlockAchieve set the item sprite
 * themselves before that call. Item unlocks also change SaveData and call Save.
 */
using UnityEngine;

public class UnlockManager : MonoBehaviour {

	/// <summary>
	/// Scratch vector reused for editing the sprite's local position.
	/// </summary>
	private Vector3 vecTemp;
	private bool okButtonBaseSaved;
	private Vector3 okButtonBasePos;

	public MessageWindow unlockWindow;
	public UISprite unlockTitleSprite;
	public UISprite unlockItemSprite;
	public UILabel unlockItemName;
	public UILabel unlockPowerText;

	public GameObject okButton;
	public GameObject strokeButton;

	void Awake () {
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// An empty sprite name leaves unlockItemSprite as it is, so callers that have already set the
	/// sprite pass string.Empty. maxLine goes straight to the description label's maxLineCount, and
	/// its width is fixed at 395.
	/// </summary>
	public void OpenUnlockWindow (string unlockItemSpriteName, string unlockItemItemName, string unlockPowerText, int maxLine)
	{
		if (unlockItemSpriteName != string.Empty) {
			unlockItemSprite.spriteName = unlockItemSpriteName;
		}
		unlockItemName.text = unlockItemItemName;

		this.unlockPowerText.text = unlockPowerText;
		this.unlockPowerText.maxLineCount = maxLine;
		this.unlockPowerText.width = 395;
		// A window that is already open is deactivated and then opened again with the new
		// contents.
		if (unlockWindow.openFlag) {
			unlockWindow.gameObject.SetActive(false);
		}
		unlockWindow.Open ();
	}

	/// <summary>
	/// 猫アンロック中の、画像設定メソッド
	/// </summary>
	/// <param name="catNo">猫No</param>
	private void ChangeUnlockItemSpriteAtlas(int catNo){
		// Only z is changed to -500; the sprite's x and y stay as they were.
		BuyDiamondWindow.SetSpriteName(unlockItemSprite, BuyDiamondWindow.Category.Cat, catNo);

		vecTemp = unlockItemSprite.transform.localPosition;
		vecTemp.z = -500f;
		unlockItemSprite.transform.localPosition = vecTemp;
	}

	/// <summary>
	/// The stage number picks at most one case, and any other stage shows nothing. Each item case
	/// adds one to its counter in SaveData, makes that block type the default item and opens the
	/// window. Save runs last, so the increment is stored.
	/// </summary>
	public void CheckUnlockItem ()
	{
		if (WorldManager.worldMode != WorldManager.Mode.Normal) {
			return;
		}
		int stageNo = WorldManager.GetStageNumber ();
		string message = string.Empty;
		string itemName = string.Empty;
		// Passed as maxLine. It stays 1 for Japanese text in the item cases, and English sets 2.
		int mojicount = 1;
		switch (stageNo) {
		case 17:
		{
			if (MainManager.instance.GetLanguageIsJapanese (false)) {
				itemName = "レインボーブロック";
				message = "一種類のブロックを全て消します";
			} else {
				itemName = "RainbowBlock";
				message = "I turn off all the blocks of one type";
				mojicount = 2;
			}
			SaveData.instance.data.rainbowPoint++;
			StageSelectManager.ItemDefaultUseNo = BlockManager.Type.SameColorRelease;
            OpenUnlockWindow ("block_19_1", itemName, message, mojicount);
            SaveData.instance.Save ();
		}
			break;
		case 7:
		{
			if (MainManager.instance.GetLanguageIsJapanese (false)) {
				itemName = "爆弾ブロック";
				message = "消えると周りのブロックを巻き込みます";
			} else {
				itemName = "BombBlock";
				message = "The inclusion of the block around it disappears";
				mojicount = 2;
			}
			SaveData.instance.data.bombPoint++;
			StageSelectManager.ItemDefaultUseNo = BlockManager.Type.Bomb;
            OpenUnlockWindow ("block_16_1", itemName, message, mojicount);
            SaveData.instance.Save ();
		}
			break;
		case 12:
		{
			if (MainManager.instance.GetLanguageIsJapanese (false)) {
				itemName = "クロスブロック";
				message = "十字にブロックを破壊します";
			} else {
				itemName = "CrossBlock";
				message = "I will destroy the block to cross";
				mojicount = 2;
			}
			SaveData.instance.data.crossPoint++;
			StageSelectManager.ItemDefaultUseNo = BlockManager.Type.CrossRelease;
            OpenUnlockWindow ("block_14_1", itemName, message, mojicount);
            SaveData.instance.Save ();
		}
			break;
		case 22:
		{
			if (MainManager.instance.GetLanguageIsJapanese (false)) {
				itemName = "移動回数 +3";
				message = "+3回動かせるようになります";
			} else {
				itemName = "Moves +3";
				message = "It is the item to move three more times";
				mojicount = 2;
			}
			SaveData.instance.data.movePlus++;
			StageSelectManager.ItemDefaultUseNo = BlockManager.Type.AddTime;
            OpenUnlockWindow ("move_plus", itemName, message, mojicount);
            SaveData.instance.Save ();
		}
			break;
		case 999998:
		{
			if (MainManager.instance.GetLanguageIsJapanese (false)) {
				itemName = "スペシャルステージ解放！";
				message = "クリア報酬のある\nスペシャルステージが解放されました！";
			} else {
				itemName = "Special Stage open!";
				message = "Special stage with a \n clear reward has been unlocked!";
			}
			// Set to 2 for both languages here, because the message contains a line break.
			mojicount = 2;
            OpenUnlockWindow ("stage_icon_2", itemName, message, mojicount);
            SaveData.instance.Save ();
		}
			break;
		case 2:
		{
			// When catFlag is off, stage 2 shows no window and nothing is saved.
			if(MainManager.instance.catFlag){
                if (MainManager.instance.GetLanguageIsJapanese (false)) {
                    itemName = "お家が解放されました！";
                    message = "ネコちゃんを育てよう！";
                } else {
                    itemName = "House Open!";
                    message = "Let's grow the cat!";
                }
                OpenUnlockWindow ("block_8_1", itemName, message, mojicount);
                SaveData.instance.Save ();
            }
        }
			break;
		}
	}

	/// <summary>
	/// InitMstCat fills mstCat through ref. A null result means the stage has no cat. The window
	/// opens only when a user item row exists for that cat's image_id.
	/// </summary>
	public void CheckUnlockCat ()
	{
		if (WorldManager.worldMode != WorldManager.Mode.Normal) {
			return;
		}
		int stageNo = WorldManager.GetStageNumber ();
		Mst_Cat mstCat = null;
		StageModeManager.InitMstCat (ref mstCat, stageNo);
		if (mstCat != null) {
			Tbl_User_Item tblUserItem = SaveData.instance.oRMAccess.GetDataItemOne (ORMAccess.CategoryType.Cat, mstCat.image_id, 0);
			if (tblUserItem != null) {
				UnlockCat (mstCat.image_id);
			}
		}
	}

	/// <summary>
	/// Shows the stroke button, and moves the OK button 94 units left of its first saved position.
	/// For example, if it starts at x 0, it ends at x -94 on every call.
	/// </summary>
	public void UnlockCat(int catNo) {
		strokeButton.SetActive (true);
		// The shift is taken from the OK button's first position, so repeated calls place it the same.
		if (!okButtonBaseSaved) {
			okButtonBasePos = okButton.transform.localPosition;
			okButtonBaseSaved = true;
		}
		okButton.transform.localPosition = okButtonBasePos + Vector3.left * 94;
		string itemName = string.Empty;
		string message = string.Empty;
		if (MainManager.instance.GetLanguageIsJapanese (false)) {
			message = "新種類解放！";
			itemName = "新しいねこちゃんを\nなでなでしよう！";
		} else {
			message = "Get new Cat!";
			itemName = "Let's pat a new cat!";
		}
		// The sprite is set here because OpenUnlockWindow is given string.Empty and so keeps it.
		// The "new cat" line goes to the name label and the pat prompt to the description, with
		// two lines allowed.
		ChangeUnlockItemSpriteAtlas (catNo);
		OpenUnlockWindow (string.Empty, message, itemName, 2);
	}

	public void UnlockAchieve(BuyDiamondWindow.Category category, int itemId, int itemNum) {
		string itemName = string.Empty;
		string message = string.Empty;
		// The sprite name returned by SetSpriteName is passed on to OpenUnlockWindow, which
		// assigns it again when it is not empty.
		string imageFile = BuyDiamondWindow.SetSpriteName (unlockItemSprite, category, itemId);
		// The title sprite is changed only when one is assigned.
		if (unlockTitleSprite != null) {
			unlockTitleSprite.spriteName = (MainManager.instance.GetLanguageIsJapanese (false)) ? 
				"tx_achieve_jp" : 
				"tx_achieve";
		}
		if (MainManager.instance.GetLanguageIsJapanese (false)) {
			message = "達成！";
			itemName = "報酬を受け取ろう！";
		} else {
			message = "Clear!";
			itemName = "Get the item!";
		}
		OpenUnlockWindow (imageFile, message, itemName, 1);
	}

	/// <summary>
	/// The flag is set before the "Cage" scene starts to load.
	/// </summary>
	private void GoCage() {
		CatSelectWindow.CatSelectOpenFlag = true;
		SceneManager2.instance.Load ("Cage");
	}
}
