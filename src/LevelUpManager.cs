/*
 * Runs the level-up reward flow. LevelUp checks that the star total has reached the next level's
 * threshold, then Create grants the reward, raises the level and saves. Open, Close and Finish
 * drive the level-up window and its blocking panel, and CheckUnlock picks the unlock message for
 * the level just reached.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelUpManager : MonoBehaviour {
	[System.Serializable]
	public class LevelUnlock {
		public int level;
		public string textJp;
		public string textEn;
		public string spriteNameJp;
		public string spriteNameEn;
		public GameObject dispObject;
		public GameObject sendObject;
		public string methodName;
		public string stringParam;
	}

	[SerializeField]
	private List<LevelUnlock> levelUnlockList = new List<LevelUnlock>();
	public GameObject activeFalsePanel;
	public MessageWindow levelUpWindow;
	public UILabel levelText;
	public UILabel itemNumText;
	public UISprite itemSprite;
	public bool levelUp;
	[Space]
	public MessageWindow levelUpUnlockWindow;
	public UISprite unlockItemSprite;
		
	public void LevelUp() {
		int levelStar = WorldManager.getStageStarsNumAll();
		// Nothing happens at max level, without a next level, or while the star total is below the
		// next threshold.
		if (SaveData.instance.levelMax || 
		    SaveData.instance.nextLevel == null || levelStar < SaveData.instance.nextLevel.star) {
			return ;
		}
		// This flag lets the level-up run only once; nothing in this class clears it.
		if (levelUp) {
			return ;
		}
		SaveData.instance.LoadLevel();
		levelUp = true;
		Create();
	}

	private void Create() {
		// Shows the old and new level, e.g. 4 → 5, before the increment below.
		levelText.text = SaveData.instance.data.level + "　→　" + (SaveData.instance.data.level + 1);
		if (SaveData.instance.nextLevel != null) {
			itemNumText.text = "x " + SaveData.instance.nextLevel.item_num;
			ORMAccessMst.ItemType category = (ORMAccessMst.ItemType)SaveData.instance.nextLevel.item_type;
			switch (category) {
			case ORMAccessMst.ItemType.Diamond:
				itemSprite.spriteName = "diamond";
				// Only the Diamond item type is added here; other types show their count without
				// being granted.
				SaveData.instance.data.diamondPoint += SaveData.instance.nextLevel.item_num;
				break;
			}
			// chancePoint is raised to at least 5 on each level-up and is never lowered.
			if (SaveData.instance.data.chancePoint < 5) {
				SaveData.instance.data.chancePoint = 5;
			}
			SaveData.instance.Save();
		}
		else {
			itemNumText.text = "x 0";
			itemSprite.gameObject.SetActive(false);
		}
		// The level is incremented and saved after the reward, and the level data is then loaded
		// again.
		SaveData.instance.data.level++;
		SaveData.instance.Save();
		SaveData.instance.LoadLevel();
	}

	public void Open() {
		activeFalsePanel.SetActive(true);
		levelUpWindow.Open();
		MainManager.instance.PlaySound(MainManager.SoundType.LevelUp);
	}

	public void Close() {
		levelUpWindow.Close();
	}

	public void Finish() {
		activeFalsePanel.SetActive(false);
	}

	void CheckUnlock() {
		bool isFinded = false;
		if (SaveData.instance.data.newUser == 1 && 
			MainManager.instance.catFlag) {
			for (int i = 0, max = levelUnlockList.Count; i < max; i++) {
				if (levelUnlockList[i] == null) {
					continue;
				}
				// Compares against the already incremented level, so entries name the level just
				// reached; the first match wins.
				if (levelUnlockList[i].level == SaveData.instance.data.level) {
					isFinded = true;
					levelUpUnlockWindow.text = 
						MainManager.instance.GetLanguageIsJapanese() ? 
						levelUnlockList[i].textJp : levelUnlockList[i].textEn;
					string spriteName = 
						MainManager.instance.GetLanguageIsJapanese() ? 
						levelUnlockList[i].spriteNameJp : levelUnlockList[i].spriteNameEn;
					if (string.IsNullOrEmpty(spriteName)) {
						// An empty sprite name hides the icon through alpha rather than leaving
						// the previous sprite showing.
						unlockItemSprite.alpha = 0.0f;
					}
					else {
						unlockItemSprite.spriteName = spriteName;
						unlockItemSprite.MakePixelPerfect();
					}
					if (levelUnlockList[i].dispObject != null) {
						levelUnlockList[i].dispObject.SetActive(true);
					}
					if (levelUnlockList[i].sendObject != null) {
						levelUnlockList[i].sendObject.SendMessage(levelUnlockList[i].methodName, 
						                                          levelUnlockList[i].stringParam,
						                                          SendMessageOptions.DontRequireReceiver);
					}
					break;
				}
			}
		}
		if (isFinded) {
			levelUpUnlockWindow.openFlag = true;
			levelUpWindow.closeFinishMethodList.Clear();
		}
	}
}
