/*
 * Runs one puzzle stage on top of the BlockManager on the same object. Start reads the stage's
 * time limit and move count and registers callbacks so that swaps and time bombs spend moves and
 * each block release adds to the score. Update keeps the labels current. Once time or moves run
 * out, it stops swapping, waits for the board to settle and calls Result once, guarded by
 * resultFlag. Result grades, saves and shows the outcome, while StageClear keeps the best stars,
 * grants first-clear rewards and moves the map on.
 */
using UnityEngine;
using System.Collections.Generic;

public class StageModeManager : MonoBehaviour {
	/// <summary>
	/// BattleFlag makes a clear also need a score above EnemyScore and, in endless events, sends
	/// the result to the battle ranking. WeeklyEvent picks the weekly ranking.
	/// AccumulationEventFlag adds each score to the saved event total.
	/// </summary>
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
		// Takes the first cat whose stage condition matches. On a null or empty list, mstCat keeps
		// whatever the caller passed in.
		List<Mst_Cat> mstCatList = SaveData.instance.oRMAccessMst.GetMstCatStageConditionAll (stageNo);
		if (mstCatList != null && mstCatList.Count > 0) {
			mstCat = mstCatList [0];
		}
	}

	/// <summary>
	/// restTouch starts at restTouchTotal plus restTouchPlus, so extra moves only count if they are
	/// set before Start. A restTouchTotal of 0 means no move limit, and restTouch is then ignored.
	/// </summary>
	public int restTouch;
	public int restTouchPlus;
	public bool restTouchInit;
	public int restTouchTotal;
	public bool resultFlag;

	public bool ColorFlower;
	public UISprite flowerSprite;

	// ステージのスコア（ラウンドごとの releaseScore の合計）。スコアドアの段階で★2、★3
	public int score;
	public const int Star2Score = 1500;
	public const int Star3Score = 3000;
	public UILabel scoreLabel;
	public UILabel restTouchLabel;

	// 結果ウィンドウ
	public MessageWindow resultWindow;
	public UILabel resultLabel;
	public UILabel resultScoreLabel;
	public UILabel resultStarLabel;
	public LevelUpManager levelUpManager;

	BlockManager blockManager;

	// 時間と手数はステージデータから。手数 0 は制限なし
	void Start(){
		blockManager = GetComponent<BlockManager> ();
		int stageIndex = WorldManager.GetStageNumber () - 1;
		blockManager.timeGauge.maxTime = int.Parse (WorldManager.GetStageData (stageIndex, StageData.DataOffset.ClearLimitTime));
		blockManager.timeGauge.Init ();
		restTouchTotal = int.Parse (WorldManager.GetStageData (stageIndex, StageData.DataOffset.TouchTotal));
		restTouch = restTouchTotal + restTouchPlus;
		restTouchInit = true;
		// Both callbacks reach UseTouch by its name as a string, so renaming that method breaks
		// move counting.
		blockManager.swapSuccessCallMethodList.Add (new CallMethod (gameObject, "UseTouch", "1"));
		blockManager.restTouchTimeBombCallMethodList.Add (new CallMethod (gameObject, "UseTouch", string.Empty));
		blockManager.blockReleaseFuncs.Add (AddReleaseScore);
	}

	void UseTouch(string num){
		restTouch -= int.Parse (num);
		// The warning fires only when the count lands exactly on 5 (e.g. 6 to 5), and only on
		// stages with a move limit.
		if (restTouchTotal > 0 && restTouch == 5) {
			blockManager.SetMoves5Left ();
		}
	}

	void AddReleaseScore(){
		score += blockManager.releaseScore;
		// The running total, not this release's points, goes to BreakDoor, so score doors open by
		// cumulative score.
		blockManager.BreakDoor (null, score, LockDoor.LockType.Score);
	}

	// 時間か手数が尽きたらスワップを止め、盤面が落ち着いたら結果
	void Update(){
		scoreLabel.text = score.ToString ();
		restTouchLabel.text = restTouchTotal > 0 ? restTouch.ToString () : string.Empty;
		// Play continues while time remains and moves are unlimited or left. E.g. with 10 seconds
		// left but restTouch at 0 of 20, control falls through to end the stage.
		if (resultFlag || (blockManager.timeGauge.restTime > 0f && (restTouchTotal <= 0 || restTouch > 0))) {
			return;
		}
		blockManager.swapEndFlag = true;
		// Waiting here lets cascades from the last move finish, so their points still count.
		if (blockManager.judgeFlag || blockManager.comboCount > 0 || blockManager.swapTotal > 0 || blockManager.releaseTotal > 0 || blockManager.fallTotal > 0) {
			return;
		}
		resultFlag = true;
		blockManager.ResultAction (true);
		// A battle tie loses, because the score must be strictly higher.
		Result (blockManager.plateTotal <= 0 && blockManager.loopPlateTotal <= 0 && (!BattleFlag || score > EnemyScore));
	}

	// プレートが残っていなければクリア（対戦はライバルのスコアを超えたときだけ）
	void Result(bool clear){
		// E.g. a clear with 2000 gives 2 stars, 3000 or more gives 3, and under 1500 still gives
		// 1. A failure gives 0.
		int stars = !clear ? 0 : score >= Star3Score ? 3 : score >= Star2Score ? 2 : 1;
		MainManager.instance.PlaySound (clear ? MainManager.SoundType.StageClear : MainManager.SoundType.GameOver);
		if (StageData.EndlessEventFlag) {
			if (BattleFlag) {
				BattleEventRankingManager.SaveUserEventData (score, score > EnemyScore);
			} else if (WeeklyEvent) {
				// With accumulation, the saved total grows first and the new total is sent, e.g.
				// 4000 saved plus 1200 sends 5200.
				WeeklyEventRankingManager.SaveUserEventData (AccumulationEventFlag ? SaveData.instance.data.weeklyEventScore += score : score);
			} else {
				EventRankingManager.SaveUserEventData (AccumulationEventFlag ? SaveData.instance.data.eventScore += score : score);
			}
		} else if (clear) {
			StageClear (stars);
		} else {
			SaveData.instance.data.stageGameOverTotal++;
		}
		SaveData.instance.Save ();
		bool jp = MainManager.instance.GetLanguageIsJapanese (false);
		resultLabel.text = clear ? (jp ? "クリア！" : "Clear!") : (jp ? "ざんねん…" : "Game Over");
		resultScoreLabel.text = score.ToString ();
		resultStarLabel.text = new string ('★', stars) + new string ('☆', 3 - stars);
		resultWindow.Open ();
		MainManager.instance.OpenInformationDialog ((int)MainManager.IncentiveParamsType.StageResultRate);
	}

	// ★はモードごとに良いほうを残す。初クリアならネコと宝箱、マップは次のステージのページでその準備画面を開く
	void StageClear(int stars){
		int stageNo = WorldManager.GetStageNumber ();
		List<int> stageStars = WorldManager.GetStageStars ();
		// Each cleared stage has one entry, so a shorter list means a first clear, e.g. 4 entries
		// and stage 5. stageNo must be at most Count + 1 for the indexing below.
		bool firstClear = stageStars.Count < stageNo;
		if (firstClear) {
			stageStars.Add (0);
		}
		stageStars [stageNo - 1] = Mathf.Max (stageStars [stageNo - 1], stars);
		// Only Difficult and Event1 get their own save type; every other mode saves as 0.
		int gameMode = WorldManager.worldMode == WorldManager.Mode.Difficult ? (int)ORMAccess.UserStageStarsType.Difficult :
			WorldManager.worldMode == WorldManager.Mode.Event1 ? (int)ORMAccess.UserStageStarsType.Event1 : 0;
		SaveData.instance.StageSave (gameMode, stageNo, stageStars [stageNo - 1]);
		SaveData.instance.data.stageClearTotal++;
		SaveData.instance.ScoreSave (score);
		levelUpManager.LevelUp ();
		if (levelUpManager.levelUp) {
			levelUpManager.Open ();
		}
		SaveData.instance.SetLevelFromStar (false);
		if (StageData.OldMapEventFlag) {
			EventRankingManager.SaveUserOldEventStarsNum ();
		}
		if (!firstClear) {
			return;
		}
		Mst_Cat mstCat = null;
		if (WorldManager.worldMode == WorldManager.Mode.Normal) {
			InitMstCat (ref mstCat, stageNo);
		}
		if (mstCat != null) {
			BuyDiamondWindow.GetItem (BuyDiamondWindow.Category.Cat, mstCat.image_id, 1, 0, false);
			MainManager.instance.PlaySound (MainManager.SoundType.GetNewCat);
		}
		if (stageTreasureItem != null) {
			BuyDiamondWindow.GetItem (stageTreasureItem.category, stageTreasureItem.id, stageTreasureItem.num, 0, false);
		}
		if (stageNo < WorldManager.GetStageTotal ()) {
			WorldManager.SetStageNumber (stageNo + 1);
			// The world number is the zero-based page of the next stage. E.g. with stageMax 20,
			// clearing stage 20 opens stage 21 on page 1.
			WorldManager.SetWorldNumber (stageNo / StageMapManager.CurrentStageMap.stageMax);
			StageMapManager.autoNextStageOpen = true;
		}
	}

	public bool TimeGaugeStop(){
		return resultFlag;
	}
}
