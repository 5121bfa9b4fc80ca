using UnityEngine;
using System.Collections.Generic;

public class StageModeManager : MonoBehaviour {
	public static bool BattleFlag = false;
	public static bool WeeklyEvent = false;
	public static bool AccumulationEventFlag = false;

	// バトルイベントの対戦相手
	public static int EnemyScore;
	public static int EnemyId;
	public static string EnemyName;
	public static int EnemyCatNo;
	public static int EnemyBedNo;

	// ステージ選択で決まった宝箱の中身（未クリアのステージだけ）
	public class StageTreasureItem {
		public BuyDiamondWindow.Category category;
		public int id;
		public int num;

		public StageTreasureItem(BuyDiamondWindow.Category category, int id, int num){
			this.category = category;
			this.id = id;
			this.num = num;
		}
	}
	public static StageTreasureItem stageTreasureItem;

	// ステージクリアでもらえるネコ。いなければ null のまま
	public static void InitMstCat(ref Mst_Cat mstCat, int stageNo){
		List<Mst_Cat> mstCatList = SaveData.instance.oRMAccessMst.GetMstCatStageConditionAll (stageNo);
		if (mstCatList != null && mstCatList.Count > 0) {
			mstCat = mstCatList [0];
		}
	}

	public int restTouch;
	public int restTouchPlus;
	public bool restTouchInit;
	public int restTouchTotal;
	public bool resultFlag;

	public bool ColorFlower;
	public UISprite flowerSprite;

	public bool TimeGaugeStop(){
		return resultFlag;
	}
}
