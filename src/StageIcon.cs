/*
 * One stage icon on the map. Init shows the number and stars, SetStageData finds the stage's cat
 * in normal mode and whether it is owned, and OnClick opens the ready window.
 */
using UnityEngine;

public class StageIcon : MonoBehaviour {
	// ステージ番号（1から）。StageMapManager がワールドに合わせて振る
	public int stageIndex;
	public UILabel stageNumLabel;
	public UISprite[] starSprites;

	// 宝箱（マップに置かれたもの）
	public bool treasureFlag;
	public BuyDiamondWindow.Category treasureCategory;
	public int treasureId;
	public int treasureNum;

	// クリアでもらえるネコ
	public bool catFlag;
	public int catNo;
	public bool openFlag;
	public string descriptionText;

	public void Init(int stageIndex){
		this.stageIndex = stageIndex;
		stageNumLabel.text = stageIndex.ToString ();
		int starNum = 0;
		// The star list starts with stage 1 at index 0, so stage 5 reads entry 4. A stage with no
		// entry shows no stars.
		if (WorldManager.GetStageStars ().Count >= stageIndex) {
			starNum = WorldManager.GetStageStars () [stageIndex - 1];
		}
		for (int i = 0; i < starSprites.Length; i++) {
			// Sprite i is lit when i is below the star count, so 2 stars light sprites 0 and 1.
			starSprites [i].spriteName = starNum > i ? "result_star_1" : "result_star_2";
		}
	}

	public void SetStageData(){
		WorldManager.SetStageNumber (stageIndex);
		Mst_Cat mstCat = null;
		if (WorldManager.worldMode == WorldManager.Mode.Normal) {
			StageModeManager.InitMstCat (ref mstCat, stageIndex);
		}
		catFlag = mstCat != null;
		if (!catFlag) {
			return;
		}
		catNo = mstCat.image_id;
		openFlag = SaveData.instance.oRMAccess.GetDataItemOne (ORMAccess.CategoryType.Cat, catNo, 0) != null;
		descriptionText = MainManager.instance.GetLanguageIsJapanese (false) ? mstCat.description : mstCat.description_en;
	}

	void OnClick(){
		// 次に遊べるステージまで
		if (StageSelectManager.ReadyActive || stageIndex > WorldManager.GetStageStarsCount () + 1) {
			return;
		}
		StageMapManager.stageSelectManager.OpenReadyWindow (this);
	}
}
