/*
 * Drives the stage-select screen. Start derives the world from the saved star count and loads the
 * matching stage map scene additively, then sets up the life, star and item widgets. Opening a
 * stage goes through OpenReadyWindow, which fills the ready window with earned stars, item locks,
 * treasure and cat panels, and decides whether a play lock applies. UseItem toggles start items
 * and reserves the diamond price of unowned ones in header.diamondDummy; Play then charges that
 * price and starts the stage. Static flags carry state across scene loads, and Update polls the
 * ready windows and the play lock each frame.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using Cross.Android.Analytics;

public class StageSelectManager : MonoBehaviour
{
	/// <summary>
	/// Static, so they survive scene reloads. StartDragCamera uses each one to jump to the next
	/// unplayed stage only the first time a mode is shown. The world-switch methods set them back
	/// to true.
	/// </summary>
	public static bool firstFlag = true;
	public static bool eventFirstFlag = true;
	public static bool difficultFirstFlag = true;
	public const int difficultUnlockStage = 999998;
	public const int eventUnlockStage = 999997;

	/// <summary>
	/// ReadyActive is static and may still be true from an earlier scene, so it is cleared before
	/// Update starts polling.
	/// </summary>
	void Awake(){
		MainManager.instance.AllSpriteTranslationInit ();
		MainManager.instance.SetBGM(MainManager.BgmType.BgmMap);
        ReadyActive = false;
	}

    /// <summary>
    /// Static request flag. Update consumes it only once targetStageIcon is set.
    /// </summary>
    public  static bool ReadyWindowStartOpen = false;
    public UISprite rankingStarSprite;
    public UnlockManager unlockManager;
	/// <summary>
	/// When true, PlayEndlessEvent switches to the event map instead of opening a ready window.
	/// </summary>
	public static bool StageEventFlag = false;

	/// <summary>
	/// InitStageIcon runs first because it sets StageMapManager.CurrentMode, fixes the world number
	/// and loads the map scene that the later steps build on.
	/// </summary>
	void Start(){
		InitStageIcon ();
		StartDragCamera ();
		InitLife ();
		InitNextStageMotion ();
		InitStageStarNum ();

		// An endless-event flag left from an earlier run is cleared unless the old-map event is
		// active; the battle flag is always reset here.
		if (!StageData.OldMapEventFlag) {
			StageData.EndlessEventFlag = false;
		}
		StageModeManager.BattleFlag = false;

		tapJoyObject.SetActive (DiamondShop.TapjoyAndCARewardList[2].show);

		// The ranking star is tinted only for Event1 and Difficult; other modes keep the color set
		// on the sprite.
		if (WorldManager.worldMode == WorldManager.Mode.Event1) {
			rankingStarSprite.color = Color.green;
		}
		else if(WorldManager.worldMode == WorldManager.Mode.Difficult)
		{
			rankingStarSprite.color = Color.magenta;
		}

		// The heart check uses Unity's object-to-bool conversion, so a missing or destroyed heart
		// is skipped.
		if (WorldManager.worldMode == WorldManager.Mode.Difficult && DiamondShop.DifficultStageFree && heart) {
			heart.Free ();
		}
        // Computes the stroke target before Update can draw it in the play-lock window.
        InitPlayLock();
		// OpenReadyWindow re-localizes this label only while it still holds one of these two
		// prompts, so an item description written by UseItem is not overwritten.
		itemHelpLabel.text = MainManager.instance.GetLanguageIsJapanese (false) ? ItemHelpLabelJP : ItemHelpLabelEN;
	}

	void SetScoreSuccess(bool result){
		Debug.Log ("AAAAAAA5_" + result);
	}

	void Update(){
        UpdatePlayLock();

		// The flag is cleared even when the window cannot open (no-life window visible or a ready
		// window already up), so a blocked request is dropped rather than retried.
		if(ReadyWindowStartOpen && targetStageIcon != null){
			ReadyWindowStartOpen = false;
			if (!noLifeWindow.noLifeWindow.gameObject.activeSelf && !ReadyActive) {
				OpenReadyWindow (targetStageIcon);
			}
		}
        // Recomputed each frame: true if any non-null entry in readyWindowList is active.
        // Destroyed entries are skipped. Other code reads the static ReadyActive to know a ready
        // window is showing.
        bool activeFlag = false;
        for (int i = 0, n = readyWindowList.Count; i < n; i++)
        {
            if (readyWindowList[i] == null){
				continue;
			}
            if (readyWindowList[i].activeSelf)
            {
                activeFlag = true;
            }
        }
        ReadyActive = activeFlag;
	}

    [SerializeField]
    List<GameObject> readyWindowList = new List<GameObject>();
	/// <summary>
	/// Registers this instance with StageMapManager and loads the map scene additively, so it
	/// stacks on the select scene. Maps cycle by world: with mapMax 2, world 3 loads "StageMap" +
	/// (3 % 2 + 1) = StageMap2. Under catFlag, modes other than Normal and Difficult load no map
	/// here.
	/// </summary>
	void InitStageMap(){
		StageMapManager.stageSelectManager = this;

		if (MainManager.instance.catFlag && !StageData.OldMapFlag) {
			if (WorldManager.worldMode == WorldManager.Mode.Normal) {
				SceneManager.LoadScene ("StageMap" + ((WorldManager.GetWorldNumber () % StageMapManager.CurrentStageMap.mapMax) + 1), LoadSceneMode.Additive);
			} else if (WorldManager.worldMode == WorldManager.Mode.Difficult) {
				SceneManager.LoadScene ("StageMapDifficult" + ((WorldManager.GetWorldNumber () % StageMapManager.CurrentStageMap.mapMax) + 1), LoadSceneMode.Additive);
			}
		} 
		else {
			SceneManager.LoadScene ("StageMapOld" , LoadSceneMode.Additive);
		}
	}

	void SetEventMap(){
		WorldManager.SetWorld (WorldManager.Mode.Event1);
	}
	void SetNormalMap(){
		WorldManager.SetPrevWorld ();
	}

	/// <summary>
	/// Runs once per mode until its flag is reset: the camera stage becomes one past the star
	/// count, e.g. a count of 14 targets stage 15. Weekday modes leave the stage number unchanged.
	/// </summary>
	void StartDragCamera(){
		if (WorldManager.worldMode == WorldManager.Mode.Normal) {
			if (firstFlag) {
				WorldManager.SetStageNumber (WorldManager.GetStageStarsCount () + 1);
				firstFlag = false;
			}
		}
		else if(WorldManager.worldMode == WorldManager.Mode.Event1)
		{
			if (eventFirstFlag) {
				WorldManager.SetStageNumber (WorldManager.GetStageStarsCount () + 1);
				eventFirstFlag = false;
			}
		}
		else if(WorldManager.worldMode == WorldManager.Mode.Difficult)
		{
			if (difficultFirstFlag) {
				WorldManager.SetStageNumber (WorldManager.GetStageStarsCount () + 1);
				difficultFirstFlag = false;
			}
		}
	}
	/// <summary>
	/// int.Parse throws if the string is not a whole number.
	/// </summary>
	void SetCameraTargetIcon(string index){
		WorldManager.SetStageNumber(int.Parse(index));
	}

	void InitLife(){
	}

	public void OpenLifePointBuyWindow(){
		lifePointBuyButton.OpenBuyWindow ();
	}

	/// <summary>
	/// Maps the world mode onto the stage-map mode first, because CurrentStageMap's stageMax and
	/// mapMax are read right after.
	/// </summary>
	void InitStageIcon(){

		if (WorldManager.worldMode == WorldManager.Mode.Normal) {
			StageMapManager.CurrentMode = StageMapManager.Mode.Normal;
		} else if (WorldManager.worldMode == WorldManager.Mode.Difficult) {
			StageMapManager.CurrentMode = StageMapManager.Mode.Difficult;
		}

		// A negative world number means none is chosen yet, so it is derived from stars. With
		// stageMax 20 and count 45, the world is 45 / 20 = 2. If every stage is cleared and the
		// count is an exact multiple (total 60, count 60), 60 / 20 = 3 is stepped back to 2, the
		// last real world.
		if (WorldManager.GetWorldNumber () < 0) {
			WorldManager.SetWorldNumber (WorldManager.GetStageStarsCount () / StageMapManager.CurrentStageMap.stageMax);
			if (WorldManager.GetStageStarsCount () >= WorldManager.GetStageTotal () && WorldManager.GetStageStarsCount () % StageMapManager.CurrentStageMap.stageMax == 0) {
				WorldManager.SetWorldNumber (WorldManager.GetWorldNumber () - 1);
			}
		}
		// Clamps to the first world, which has no previous world to go to.
		if (WorldManager.GetWorldNumber () <= 0) {
			WorldManager.SetWorldNumber (0);
			if (prevWorldButton.activeSelf) {
				prevWorldButton.SetActive (false);
			}
		}
		// Hides the next button when the current world is not fully starred (world 1, stageMax 20,
		// count 35 < 40) or when this is the last world (total 60: (60 - 1) / 20 = 2, so world 2
		// gives 3 > 2).
		if (WorldManager.GetStageStarsCount () < (WorldManager.GetWorldNumber () + 1) * StageMapManager.CurrentStageMap.stageMax ||
			WorldManager.GetWorldNumber () + 1 > (WorldManager.GetStageTotal () - 1) / StageMapManager.CurrentStageMap.stageMax) {
			if (nextWorldButton.activeSelf) {
				nextWorldButton.SetActive (false);
			}

		}
		// A partial last world holds the remainder: total 50, stageMax 20, world 2 gives 50 < 60,
		// so 50 % 20 = 10. The value is only logged.
		int currentWorldStageNum = StageMapManager.CurrentStageMap.stageMax;
		if (WorldManager.GetStageTotal () < StageMapManager.CurrentStageMap.stageMax * (WorldManager.GetWorldNumber () + 1)) {
			currentWorldStageNum = WorldManager.GetStageTotal () % StageMapManager.CurrentStageMap.stageMax;
		}
		Debug.Log ("ステージトータル" + WorldManager.GetStageTotal ());
		Debug.Log ("ワールドトータル" + (WorldManager.GetStageTotal () / StageMapManager.CurrentStageMap.stageMax));
		Debug.Log ("ワールドナンバー" + WorldManager.GetWorldNumber ());
		Debug.Log ("スタートータル" + WorldManager.GetStageStarsCount ());
		Debug.Log ("ワールドステージトータル" + currentWorldStageNum);

		// Loaded last because the map scene name depends on the final world number.
		InitStageMap ();
	}
	/// <summary>
	/// The filter goes up and both world buttons lose their colliders, so no second tap registers
	/// during the page turn. The colliders are destroyed, not disabled, for the rest of this scene
	/// instance.
	/// </summary>
	void SetNextWorld(){
		if (!animeFilter.activeSelf) {
			animeFilter.SetActive (true);
		}
		Destroy (nextWorldButton.GetComponent<BoxCollider> ());
		Destroy (prevWorldButton.GetComponent<BoxCollider> ());
		WorldManager.SetWorldNumber (WorldManager.GetWorldNumber () + 1);
		MainManager.instance.PlaySound (MainManager.SoundType.BookFlip);
	}
	void SetPrevWorld(){
		if (!animeFilter.activeSelf) {
			animeFilter.SetActive (true);
		}
		Destroy (nextWorldButton.GetComponent<BoxCollider> ());
		Destroy (prevWorldButton.GetComponent<BoxCollider> ());
		WorldManager.SetWorldNumber (WorldManager.GetWorldNumber () - 1);
		MainManager.instance.PlaySound (MainManager.SoundType.BookFlip);
	}
	/// <summary>
	/// Toggles between Normal and Difficult; any other mode goes to Normal. Both first flags are
	/// reset so the new mode jumps to its next unplayed stage.
	/// </summary>
	void SetDifficultWorld(){
		if (!animeFilter.activeSelf) {
			animeFilter.SetActive (true);
		}
		Destroy (nextWorldButton.GetComponent<BoxCollider> ());
		Destroy (prevWorldButton.GetComponent<BoxCollider> ());
		if (WorldManager.worldMode == WorldManager.Mode.Normal) {
			WorldManager.worldMode = WorldManager.Mode.Difficult;
		} else {
			WorldManager.worldMode = WorldManager.Mode.Normal;
		}
		firstFlag = true;
		difficultFirstFlag = true;
	}
	/// <summary>
	/// The weekday and event setters keep the button colliders and reset only firstFlag;
	/// SetEvent1World also resets eventFirstFlag.
	/// </summary>
	void SetSundayWorld(){
		if (!animeFilter.activeSelf) {
			animeFilter.SetActive (true);
		}
		WorldManager.worldMode = WorldManager.Mode.Saturday_Sunday;
		firstFlag = true;
	}
	void SetMondayWorld(){
		if (!animeFilter.activeSelf) {
			animeFilter.SetActive (true);
		}
		WorldManager.worldMode = WorldManager.Mode.Monday;
		firstFlag = true;
	}
	void SetTuesdayWorld(){
		if (!animeFilter.activeSelf) {
			animeFilter.SetActive (true);
		}
		WorldManager.worldMode = WorldManager.Mode.Tuesday;
		firstFlag = true;
	}
	void SetWednesdayWorld(){
		if (!animeFilter.activeSelf) {
			animeFilter.SetActive (true);
		}
		WorldManager.worldMode = WorldManager.Mode.Wednesday;
		firstFlag = true;
	}
	void SetThursdayWorld(){
		if (!animeFilter.activeSelf) {
			animeFilter.SetActive (true);
		}
		WorldManager.worldMode = WorldManager.Mode.Thursday;
		firstFlag = true;
	}
	void SetFridayWorld(){
		if (!animeFilter.activeSelf) {
			animeFilter.SetActive (true);
		}
		WorldManager.worldMode = WorldManager.Mode.Friday;
		firstFlag = true;
	}
	void SetEvent1World(){
		if (!animeFilter.activeSelf) {
			animeFilter.SetActive (true);
		}
		WorldManager.worldMode = WorldManager.Mode.Event1;
		firstFlag = true;
		eventFirstFlag = true;
	}
	/// <summary>
	/// A null stageIcon is the event or battle case from PlayEndlessEvent: no star lookup is done,
	/// the earned-star count stays 0 and the label shows "STAGE" without a number.
	/// </summary>
	public void OpenReadyWindow(StageIcon stageIcon){
		if (stageIcon != null) {
			stageIcon.SetStageData ();
		}
		readyWindow.openFlag = true;
		int readyStarNum = 0;
		int readyStageNum = WorldManager.GetStageNumber();
		if (stageIcon != null) {
			List<int> readyStageStars =  WorldManager.GetStageStars();
			// Stage numbers are 1-based and the stars list is 0-based: stage 5 reads index 4, and
			// a list with too few entries leaves 0 stars.
			if (readyStageStars != null &&  readyStageStars.Count > readyStageNum - 1) {
				readyStarNum = readyStageStars [readyStageNum - 1];
			}
			stageNumLabel.text = "STAGE:" + readyStageNum;
		} else {
			stageNumLabel.text = "STAGE";
		}
		// The first readyStarNum sprites show the earned star at 110 px and the rest the empty
		// star at 100 px; with 2 stars and 3 sprites, sprites 0 and 1 are earned.
		for (int i = 0, n = readyStars.Count; i < n; i++)
		{
			if (readyStars[i] == null){
				continue;
			}
			if (readyStarNum > i)
			{
				readyStars[i].spriteName = "result_star_1";
				readyStars[i].SetDimensions(110, 110);
			}
			else
			{
				readyStars[i].spriteName = "result_star_2";
				readyStars[i].SetDimensions(100, 100);
			}
		}
		if (itemHelpLabel.text == ItemHelpLabelJP || itemHelpLabel.text == ItemHelpLabelEN) {
			itemHelpLabel.text = MainManager.instance.GetLanguageIsJapanese (false) ? ItemHelpLabelJP : ItemHelpLabelEN;
		}
		// Only these four items are lock-checked here; slowBlock is not.
		checkItemLock (rainbowBlock, UNLOCK_RAINBOW_BLOCK, SaveData.instance.data.rainbowPoint, BlockManager.Type.SameColorRelease);
		checkItemLock (bombBlock, UNLOCK_BOMB_BLOCK, SaveData.instance.data.bombPoint, BlockManager.Type.Bomb);
		checkItemLock (crossBlock, UNLOCK_CROSS_BLOCK, SaveData.instance.data.crossPoint, BlockManager.Type.CrossRelease);
		checkItemLock (movePlus, UNLOCK_MOVE_PLUS, SaveData.instance.data.movePlus, BlockManager.Type.AddTime);

		// Only Normal mode locks play, from playLockStage onward. The range and star counts are
		// cached for the unlock window and the star button.
		bool isPlayLock = readyStageNum >= SaveData.instance.data.playLockStage && WorldManager.worldMode == WorldManager.Mode.Normal;
		if (isPlayLock) {
			stageMin = SaveData.instance.CheckPlayLockStageMinNum ();
			stageMax = stageMin + SaveData.instance.CheckPlayLockStageMaxNum () - 1;
			totalStarNum = SaveData.instance.CalcPlayLockStageStarNum ();
			needStarNum = SaveData.instance.CalcNeedPlayLockStageStarNum ();
			// A timer at or below -1 means not started. It is started and saved at most once per
			// scene instance, guarded by playLockTimerflg.
			if (SaveData.instance.data.playLockTimer <= -1f && !playLockTimerflg) {
				SaveData.instance.data.playLockTimer = SaveData.instance.GetPlayLockTime ();
				playLockTimerflg = true;
				SaveData.instance.Save ();
			}
		}
		playLock.gameObject.SetActive (isPlayLock);
		// Update reads this flag to swap the play-button and buy-lock colliders.
		SaveData.instance.playLockFlag = isPlayLock;
		// The unlock tween shrinks and spins the lock sprite, so scale and rotation are restored,
		// and the animation flag is cleared so the tween can run again.
		if (isPlayLock) {
			playLockSprite.gameObject.transform.localScale = Vector3.one;
			playLockSprite.gameObject.transform.localEulerAngles = Vector3.zero;
			playLockAnimeFlag = false;
		}

		// A treasure already earned (any star on the stage) shows a check mark and queues nothing.
		// Otherwise the treasure is queued in StageModeManager.stageTreasureItem for the stage. On
		// cat stages the treasure window stays hidden.
		if (stageIcon && stageIcon.treasureFlag) {
			if (!stageIcon.catFlag) {
				treasureWindow.SetActive (true);
				BuyDiamondWindow.SetSpriteName (treasureItem, stageIcon.treasureCategory, 1);
				treasureNum.text = "x" + stageIcon.treasureNum;
			} else {
				treasureWindow.SetActive (false);
			}
			if (readyStarNum > 0) {
				treasureCheck.gameObject.SetActive (true);
				StageModeManager.stageTreasureItem = null;
			} else {
				treasureCheck.gameObject.SetActive (false);
				StageModeManager.stageTreasureItem = new StageModeManager.StageTreasureItem (stageIcon.treasureCategory, stageIcon.treasureId, stageIcon.treasureNum);
			}
		} else {
			StageModeManager.stageTreasureItem = null;
			treasureWindow.SetActive (false);
		}

		if (stageIcon && stageIcon.catFlag) {
			// Keeps catSprite at its prior local position across the SetSpriteName call.
			pos = catSprite.transform.localPosition;
			BuyDiamondWindow.SetSpriteName (catSprite, BuyDiamondWindow.Category.Cat, stageIcon.catNo);
			catSprite.transform.localPosition = pos;
			// A cat not yet freed shows its description, drawn black except on stageIndex 1; a
			// freed cat shows a thank-you line in white.
			if (!stageIcon.openFlag) {
				descriptionLabel.text = stageIcon.descriptionText;
				if (stageIcon.stageIndex != 1) {
					catSprite.color = Color.black;
				}
			} else {
				descriptionLabel.text = MainManager.instance.GetLanguageIsJapanese (false) ? "ありがとにゃん" : "Thank you.";
				catSprite.color = Color.white;
			}
			descriptionWindow.SetActive (true);
		} else {
			descriptionWindow.SetActive (false);
		}
	}
	[SerializeField]
	List<UISprite> readyStars;
	[SerializeField]
	UILabel stageNumLabel;
	public GameObject playButton;
	public GameObject playEventButton;
	[SerializeField]
	Header header;
	public UILabel itemHelpLabel;
	const string ItemHelpLabelJP = "アイテムを選択してください";
	const string ItemHelpLabelEN = "Choose items";

    /// <summary>
    /// Unlocked when the next stage number (stars count + 1) reaches unlockStageNum, or in any
    /// non-Normal mode, and MovePlusCheck passes. For the bomb (7), a count of 6 gives 7 &gt;= 7,
    /// so it is unlocked. A locked item is dimmed to 0.3, unchecked and removed from the start
    /// blocks.
    /// </summary>
    void checkItemLock(StageItem stageItem, int unlockStageNum, int itemNum, BlockManager.Type itemNo){
        bool unlocked = false;
		if (SaveData.instance.data.stageStars.Count + 1 >= unlockStageNum || WorldManager.worldMode != WorldManager.Mode.Normal) {
            if(MovePlusCheck(stageItem))
            {
                stageItem.numLabel.text = "x" + itemNum;
                stageItem.itemSprite.alpha = 1.0f;
                if (stageItem.lockSprite.gameObject.activeSelf) {
                    stageItem.lockSprite.gameObject.SetActive (false);
                }
                unlocked = true;
            }
		}
        if (!unlocked) {
            stageItem.numLabel.text = " ";
            stageItem.itemSprite.alpha = 0.3f;
            if (!stageItem.lockSprite.gameObject.activeSelf) {
                stageItem.lockSprite.gameObject.SetActive (true);
            }
            BlockManager.startCreateBlocks.Remove(itemNo);
            if (stageItem.checkSprite.gameObject.activeSelf) {
                stageItem.checkSprite.gameObject.SetActive(false);
            }
        }
        // A pending default item is toggled once its lock state is known. Because ItemDefaultUseNo
        // is still set inside UseItem, that call always checks the item. It is then reset to the
        // Total sentinel.
        if (ItemDefaultUseNo == itemNo) {
            UseItem (ItemDefaultUseNo.ToString ());
            ItemDefaultUseNo = BlockManager.Type.Total;
        }
    }

    /// <summary>
    /// Null fails. Items other than MovePlus always pass. MovePlus fails in endless events, in
    /// battles, or when the stage's TouchTotal entry parses to 0 or less; int.Parse throws on
    /// non-numeric data.
    /// </summary>
    bool MovePlusCheck(StageItem stageItem)
    {
        if (stageItem == null)
        {
            return false;
        }
        bool returnValue = true;
        if (stageItem.itemType == BuyDiamondButton.ItemType.MovePlus)
        {
            if (StageData.EndlessEventFlag || StageModeManager.BattleFlag)
            {
                return false;
            }
            int movePlusCount = int.Parse(WorldManager.GetStageData(WorldManager.GetStageNumber() - 1, StageData.DataOffset.TouchTotal));
            if (movePlusCount <= 0)
            {
                returnValue = false;
            }
        }
        return returnValue;
    }

	public Cross.Android.Analytics.AnalyticsButton playAnalyticsButton;
	public StageIcon targetStageIcon;

	/// <summary>
	/// Type.Total is the "no default item" sentinel.
	/// </summary>
	public static BlockManager.Type ItemDefaultUseNo = BlockManager.Type.Total;

	Vector3 pos;
	Vector3 vecTemp;
	public BuyDiamondButton lifePointBuyButton;
	public float copyOffsetY;

	/// <summary>
	/// Stage numbers at which each item unlocks in Normal mode, compared with stageStars.Count + 1.
	/// </summary>
	public const int UNLOCK_CAGE = 2;
	public const int UNLOCK_BOMB_BLOCK = 7;
	public const int UNLOCK_CROSS_BLOCK = 12;
	public const int UNLOCK_RAINBOW_BLOCK = 17;
	public const int UNLOCK_MOVE_PLUS =  22;
	public const int UNLOCK_SLOW_BLOCK =  999999;
	/// <summary>
	/// Play needs a chance point unless Difficult stages are free. Each checked item with no stock
	/// is paid for here, which turns the diamonds reserved by UseItem into a real charge. The
	/// reservation in diamondDummy is then zeroed.
	/// </summary>
	void Play(){
		bool isFreeStamina = false;
		if (WorldManager.worldMode == WorldManager.Mode.Difficult && DiamondShop.DifficultStageFree) {
			isFreeStamina = true;
		}
		if (SaveData.instance.data.chancePoint > 0 ||
			isFreeStamina) {
			if (StageData.EndlessEventFlag) {
				heart.PlayAnimation (base.gameObject, "PlayStage", playButton , isFreeStamina);
			} else {
				heart.PlayAnimation (base.gameObject, "PlayStage", playButton , isFreeStamina);
			}
			readyWindow.endMyFillter.SetActive (true);
			animeFilter.SetActive (true);
			if (rainbowBlock.checkSprite.gameObject.activeSelf && SaveData.instance.data.rainbowPoint <= 0) {
				SaveData.instance.data.diamondPoint -= BuyDiamondButton.GetPriceButton( rainbowBlock.buyButton.itemType);
				rainbowBlock.buyButton.BuySccessItem ();
			}
			if (bombBlock.checkSprite.gameObject.activeSelf && SaveData.instance.data.bombPoint <= 0) {
				SaveData.instance.data.diamondPoint -= BuyDiamondButton.GetPriceButton( bombBlock.buyButton.itemType);
				bombBlock.buyButton.BuySccessItem ();
			}
			if (crossBlock.checkSprite.gameObject.activeSelf && SaveData.instance.data.crossPoint <= 0) {
				SaveData.instance.data.diamondPoint -= BuyDiamondButton.GetPriceButton( crossBlock.buyButton.itemType);
				crossBlock.buyButton.BuySccessItem ();
			}
			if (slowBlock.checkSprite.gameObject.activeSelf && SaveData.instance.data.slowPoint <= 0) {
				SaveData.instance.data.diamondPoint -= BuyDiamondButton.GetPriceButton( slowBlock.buyButton.itemType);
				slowBlock.buyButton.BuySccessItem ();
			}
			if (movePlus.checkSprite.gameObject.activeSelf && SaveData.instance.data.movePlus <= 0) {
				SaveData.instance.data.diamondPoint -= BuyDiamondButton.GetPriceButton( movePlus.buyButton.itemType);
				movePlus.buyButton.BuySccessItem ();
			}
			header.diamondDummy = 0;
			header.diamondDummyNow = 0;
			rainbowBlock.update = false;
			bombBlock.update = false;
			crossBlock.update = false;
			slowBlock.update = false;
			movePlus.update = false;
		} else{
			// With no chance points and no free stamina, only the life purchase window opens, if
			// it is active in the hierarchy.
			if(lifePointBuyButton.gameObject.activeInHierarchy)
			{
			    lifePointBuyButton.OpenBuyWindow ();
            }
        }
	}

	/// <summary>
	/// Picks the analytics label for the event type, then either switches to the event map or sets
	/// the endless flag and opens a ready window with no stage icon. Every branch sends the
	/// analytics event.
	/// </summary>
	void PlayEndlessEvent(){
        if (StageEventFlag)
        {
            playAnalyticsButton.label = "StageSelect_EventMap";
            SetEventMap();
        }
        else if (StageModeManager.BattleFlag)
        {
            playAnalyticsButton.label = "StageSelect_BattleEvent";
            StageData.EndlessEventFlag = true;
            OpenReadyWindow(null);
        }
        else
        {
            if (StageModeManager.AccumulationEventFlag)
            {
                playAnalyticsButton.label = "StageSelect_TimeAttackEvent2";
            }
            else
            {
                playAnalyticsButton.label = "StageSelect_TimeAttackEvent";
            }
            StageData.EndlessEventFlag = true;
            OpenReadyWindow(null);
        }
        AnalyticsManager.SendEvent(playAnalyticsButton.category, playAnalyticsButton.action, playAnalyticsButton.label);
	}
	void PlayStage(){
		SceneManager2.instance.Load ("Stage");
	}

	/// <summary>
	/// The item name is matched against the ToString of types 0 to 52; a name not found leaves
	/// itemNo at 0.
	/// </summary>
	void UseItem(string itemName){
		int itemNo = 0;
		int itemPoint = 0;
		StageItem stageItem = null;
		for (int i = 0; i < 53; i++) {
			if (((BlockManager.Type)i).ToString() == itemName) {
				itemNo = i;
				break;
			}
		}

		// Each case repeats the unlock rule of checkItemLock and returns silently while the item
		// is locked in Normal mode.
		switch ((BlockManager.Type)itemNo) {

		case BlockManager.Type.SameColorRelease:
				if (SaveData.instance.data.stageStars.Count + 1 < UNLOCK_RAINBOW_BLOCK && WorldManager.worldMode == WorldManager.Mode.Normal) {
					return;
				}
				itemPoint = SaveData.instance.data.rainbowPoint;
				stageItem = rainbowBlock;
				break;
		case BlockManager.Type.Slow:
            if (SaveData.instance.data.stageStars.Count + 1 < UNLOCK_SLOW_BLOCK && WorldManager.worldMode == WorldManager.Mode.Normal)
			{
                return;
            }
            itemPoint = SaveData.instance.data.slowPoint;
            stageItem = slowBlock;
            break;

        case BlockManager.Type.Bomb:
            if (SaveData.instance.data.stageStars.Count + 1 < UNLOCK_BOMB_BLOCK && WorldManager.worldMode == WorldManager.Mode.Normal)
            {
                return;
            }
            itemPoint = SaveData.instance.data.bombPoint;
            stageItem = bombBlock;
            break;

        case BlockManager.Type.CrossRelease:
            if (SaveData.instance.data.stageStars.Count + 1 < UNLOCK_CROSS_BLOCK && WorldManager.worldMode == WorldManager.Mode.Normal)
            {
                return;
            }
            itemPoint = SaveData.instance.data.crossPoint;
            stageItem = crossBlock;
            break;
        case BlockManager.Type.AddTime:
            if (SaveData.instance.data.stageStars.Count + 1 < UNLOCK_MOVE_PLUS && WorldManager.worldMode == WorldManager.Mode.Normal)
            {
                return;
            }
            if(!MovePlusCheck(movePlus))
            {
                return;
            }
            itemPoint = SaveData.instance.data.movePlus;
            stageItem = movePlus;
            break;
		}

        if (stageItem == null)
        {
            return;
        }
        int priceNum = BuyDiamondButton.GetPriceButton(stageItem.buyButton.itemType);
        itemHelpLabel.text = BuyDiamondButton.GetDescriptionTextNonNewLine(stageItem.buyButton.itemType);
        // Three outcomes. With no stock and no chance points, the life purchase window opens. The
        // item is toggled if it is in stock, affordable from unreserved diamonds, or already
        // checked, so unchecking is always possible. Otherwise the diamond shop opens. Example: 10
        // diamonds, 6 reserved, price 5 gives 4 < 5, so the shop opens unless the item is already
        // checked.
        if (itemPoint <= 0 && SaveData.instance.data.chancePoint <= 0 && lifePointBuyButton.gameObject.activeInHierarchy)
        {
            lifePointBuyButton.OpenBuyWindow();
        }
        else if (itemPoint > 0 || SaveData.instance.data.diamondPoint - header.diamondDummy >= priceNum || stageItem.checkSprite.gameObject.activeSelf)
        {
            // Removing first keeps the start-block list free of duplicates when the item is
            // re-added.
            BlockManager.startCreateBlocks.Remove((BlockManager.Type)itemNo);
            if (!stageItem.checkSprite.gameObject.activeSelf || ItemDefaultUseNo != BlockManager.Type.Total)
            {
                stageItem.checkSprite.gameObject.SetActive(true);
                BlockManager.startCreateBlocks.Add((BlockManager.Type)itemNo);
            }
            else
            {
                stageItem.checkSprite.gameObject.SetActive(false);
            }
            // The price is reserved or released only for items with no stock: checking at price 3
            // moves diamondDummy from 0 to 3, and unchecking moves it back to 0.
            if (itemPoint <= 0)
            {
                if (stageItem.checkSprite.gameObject.activeSelf)
                {
                    header.diamondDummy += priceNum;
                }
                else
                {
                    header.diamondDummy -= priceNum;
                }
            }

        }
        else
        {
            diamondShopWindow.OpenOrConnect();
        }
	}

	void InitNextStageMotion(){
		// With autoNextStageOpen, the filter blocks input until SetNextStageReadyWindow lowers it
		// and opens the ready window.
		if (!StageMapManager.autoNextStageOpen) {
			return;
		}
		if (!animeFilter.activeSelf) {
			animeFilter.SetActive (true);
		}
	}

	/// <summary>
	/// Lowers the input filter, runs the unlock check, shows a pending sale window, then opens the
	/// ready window for the stageIcon field.
	/// </summary>
	void SetNextStageReadyWindow(){
		if (animeFilter.activeSelf) {
			animeFilter.SetActive (false);
		}
		unlockManager.CheckUnlockItem ();
		if (header.saleWindowOpenFlag == true) {
			header.saleWindow.Open ();
		}
		OpenReadyWindow (stageIcon);
	}

	public UISprite catSprite;
	public GameObject draggablePanel;
	public GameObject nextWorldButton;
	public GameObject prevWorldButton;
	public MessageWindow readyWindow;
	public NoLifeWindow noLifeWindow;
	public Heart heart;
    public UILabel stageStarNum;
    public GameObject tapJoyObject;
	void InitStageStarNum(){
		stageStarNum.text = WorldManager.getStageStarsNum().ToString ();
	}

    public GameObject treasureWindow;
    public UISprite treasureSprite;
    public UISprite treasureItem;
    public UILabel treasureNum;
    public UISprite treasureCheck;
    public GameObject descriptionWindow;
    public UILabel descriptionLabel;

    public StageItem rainbowBlock;
    public StageItem bombBlock;
    public StageItem crossBlock;
    public StageItem slowBlock;
    public StageItem movePlus;

    public GameObject animeFilter;

	public static bool ReadyActive = false;

	public StageIcon stageIcon;

    public UILabel unlockTitleLabel;
    public UISprite unlockBackground;

    public GameObject playLock;
    public BoxCollider playLockCollider;
    public UISprite  playLockSprite;
    public GameObject playLockAnimeFilter;
    public ParticleSystem  playLockParticle;
    /// <summary>
    /// Guards the timer start in OpenReadyWindow; reset only when a new instance is created.
    /// </summary>
    bool playLockTimerflg = false;
    /// <summary>
    /// Cached by OpenReadyWindow for the unlock window and the star button; they stay 0 until a
    /// locked stage is opened.
    /// </summary>
    int stageMin;
    int stageMax;
    int totalStarNum;
    int needStarNum;

    //解除方式
    public GameObject unlockButtonObject;
    public GameObject unlockBuyObject;
    public GameObject unlockDiamondObject;
    public GameObject unlockStarObject;
    public GameObject unlockTimeObject;
    public GameObject unlockFacebookObject; 

    public UILabel unlockTimeTitleLabel;
    public UILabel unlockTimeLabel;
    public UILabel unlockDiamondTitleLabel;
    public UILabel unlockDiamondLabel;
    public UILabel unlockStarTitleLabel;
    public UILabel unlockStarLabel;
    public UILabel unlockTicketTitleLabel;
    public UILabel unlockTicketLabel;
    public UILabel unlockFacebookTitleLabel;
    public UILabel unlockFacebookLabel;
    public UILabel unlockStrokeTitleLabel;
    public UILabel unlockStrokeLabel;

    public GameObject unlockStrokeObject;
    int unlockStrokeTarget;

    private bool unlockTimeFlag;
    private bool unlockFacebookFlag;

    public DiamondShop diamondShopWindow;
    public BoxCollider buyLockStageButton;
    public BoxCollider playButtonCollider;

   
    /// <summary>
    /// Stroke targets indexed by SaveData's unlockStroke count.
    /// </summary>
    int[] unlockstrokeNum = {100,500,1000,5000,10000,15000,30000,60000,100000,150000,200000,250000,300000,350000,400000,450000,500000,550000,600000,650000,700000,750000,800000,850000,900000,950000,1000000,1050000,1100000,1150000,1200000};


    /// <summary>
    /// Past the end of the table, each extra step adds 50000 to the last entry. With 31 entries
    /// ending at 1200000, unlockStroke 31 gives 1250000 and 33 gives 1350000. The background grows
    /// by 100 to fit the stroke option.
    /// </summary>
    private void InitPlayLock()
    {
        if (SaveData.instance.data.unlockStroke < unlockstrokeNum.Length)
        {
            unlockStrokeTarget = unlockstrokeNum[SaveData.instance.data.unlockStroke];
        }
        else
        {
            unlockStrokeTarget = unlockstrokeNum[unlockstrokeNum.Length - 1] + 50000 * (SaveData.instance.data.unlockStroke - unlockstrokeNum.Length + 1);
        }
        unlockBackground.SetDimensions(unlockBackground.width, unlockBackground.height + 100);
        unlockStrokeObject.SetActive(true);

    }

    /// <summary>
    /// While the lock window is open, its labels are rewritten every frame in the current language,
    /// so the timer and counters stay live.
    /// </summary>
    private void UpdatePlayLock()
    {
        //解除条件表示
        if (playLockWindow.openFlag)
        {
            float unlockTime = 0;
            string lockTimeText = string.Empty;
            if (unlockTimeFlag) {
                unlockTime = SaveData.instance.data.playLockTimer;
                if (unlockTime < 0) {
                    unlockTime = 0;
                }
                // Seconds become hh:mm:ss, each field two digits: 3725 s gives 1, 62 % 60 = 2 and
                // 5, so "01:02:05".
                lockTimeText = ((int)(unlockTime / 60f / 60f) % 60).ToString("00") + ":" + ((int)(unlockTime / 60f) % 60 ).ToString("00") + ":" + ((int)unlockTime % 60).ToString("00");
            }
            if (MainManager.instance.GetLanguageIsJapanese (false)) {
                unlockTitleLabel.text = "ステージをアンロック！";
                unlockTimeTitleLabel.text = "時間でアンロック";
                unlockTimeLabel.text = lockTimeText;
                unlockDiamondTitleLabel.text = "ネコ缶でアンロック";
                unlockDiamondLabel.text = "x" + 6;
                unlockStarTitleLabel.text = "ステージ" + stageMin + "～" + stageMax + "の★の数";
                unlockStarLabel.text = totalStarNum + "/" + needStarNum;
                unlockTicketTitleLabel.text = "チケットでアンロック";
                unlockTicketLabel.text = "￥99";
                unlockFacebookTitleLabel.text = "友達招待でアンロック";
                unlockFacebookLabel.text = "友達招待";
                unlockStrokeTitleLabel.text = "お世話でアンロック";
                unlockStrokeLabel.text = CatManager.StrokeNum + "/\n" + unlockStrokeTarget;

            } else {
                unlockTitleLabel.text = "Stage unlock！";
                unlockTimeTitleLabel.text = "Unlock time";
                unlockTimeLabel.text = lockTimeText;
                unlockDiamondTitleLabel.text = "Unlock Cat food";
                unlockDiamondLabel.text = "x" + 6;
                unlockStarTitleLabel.text = "Unlock stars";
                unlockStarTitleLabel.text = "Stage" + stageMin + "～" + stageMax + " total star";
                unlockStarLabel.text = totalStarNum + "/" + needStarNum;
                unlockTicketTitleLabel.text = "Unlock ticket";
                unlockTicketLabel.text = "＄0.99";
                unlockFacebookTitleLabel.text = "Unlock invitation";
                unlockFacebookLabel.text = "Invitation";
                unlockStrokeTitleLabel.text = "Unlock total times stroked";
                unlockStrokeLabel.text = CatManager.StrokeNum + "/\n" + unlockStrokeTarget;

            }

        }

        //解除時間アンロック
        if (SaveData.instance.playUnlockFlag && SaveData.instance.data.playLockTimer <= 0)
        {
            playLockCollider.enabled = false;
            playLockAnimeFilter.gameObject.SetActive (true);
            if (playLockWindow.window.activeSelf) {
                if(playLockWindow.openFlag){
                    playLockWindow.openFlag = false;
                }
                diamondItemInfoWindow.Close ();
                diamondShopWindow.Close();
            }
            else if (!playLockAnimeFlag) {
                playLockAnimeFlag = true;
                MainManager.instance.PlaySound (MainManager.SoundType.StageLockOpen);
				iTween.ScaleTo (playLockSprite.gameObject, iTween.Hash ("scale", Vector3.zero, "islocal", true,"time", 1f, "easetype", iTween.EaseType.easeInBounce, "oncompletetarget", gameObject,"oncomplete", "PlayLockTweenEnd"));
				iTween.RotateTo (playLockSprite.gameObject, iTween.Hash ( "z", 720 , "time", 0.9f ));
            }
        }
        else
        {
            playLockCollider.enabled = true;
            playLockAnimeFilter.gameObject.SetActive (false);
        }

        // A locked stage makes the buy-lock button tappable and the play button not, and the
        // reverse when unlocked.
        buyLockStageButton.enabled = SaveData.instance.playLockFlag;
        playButtonCollider.enabled = !SaveData.instance.playLockFlag;
    }

    /// <summary>
    /// iTween calls this by name on this gameObject when the scale tween ends. It hides the lock
    /// and clears both flags, so UpdatePlayLock returns to its locked-else branch, then plays
    /// particles.
    /// </summary>
    void PlayLockTweenEnd(){
        playLock.gameObject.SetActive(false);
        SaveData.instance.playLockFlag = false;
        SaveData.instance.playUnlockFlag = false;
        playLockParticle.Play();
    }

    bool playLockAnimeFlag;

    public MessageWindow playLockWindow;
    public MessageWindow playLockTextWindow;
    public BuyDiamondWindow diamondItemInfoWindow;

    /// <summary>
    /// Compares counts cached by the last OpenReadyWindow on a locked stage.
    /// </summary>
    void StageUnlockStarButton()
    {
    if (totalStarNum >= needStarNum)
        {
            SaveData.instance.AddPlayLockStage(SaveData.PlayUnlockType.Star);
        }
        else
        {
            playLockTextWindow.text = MainManager.instance.GetLanguageIsJapanese(false) ? "★が足りないよ！" : "Short of star";
            playLockTextWindow.Open();
        }
    }

    void StageUnlockStrokeButton()
    {
        if (CatManager.StrokeNum >= unlockStrokeTarget)
        {
            SaveData.instance.AddPlayLockStage(SaveData.PlayUnlockType.Stroke);
        }
        else
        {
            playLockTextWindow.text = MainManager.instance.GetLanguageIsJapanese(false) ? "なで回数が足りないよ！" : "Short of stroke";
            playLockTextWindow.Open();
        }
    }

    void StageUnlockTimeButton()
    {
        if (SaveData.instance.data.playLockTimer <= 0)
        {
            SaveData.instance.AddPlayLockStage(SaveData.PlayUnlockType.Time);
        }
        else
        {
            playLockTextWindow.text =  MainManager.instance.GetLanguageIsJapanese (false) ? "もう少し待ってね！" : "Please wait" ;
            playLockTextWindow.Open();
        }
    }

	/// <summary>
	/// The 6 diamonds are deducted before the stage is unlocked; with fewer, the diamond shop opens
	/// instead.
	/// </summary>
	void StageUnlockDiamondButton()
	{
        if (SaveData.instance.data.diamondPoint >= 6)
        {
			SaveData.instance.data.diamondPoint -= 6;
            SaveData.instance.AddPlayLockStage(SaveData.PlayUnlockType.Diamond);
        }
        else
        {
            diamondShopWindow.OpenOrConnect();
        }
    }

}
