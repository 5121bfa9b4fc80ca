/*
 * Holds the map sizes for each mode, and in Start lays out one world's stage icons. Each icon gets
 * its stage number, icons past the total stage count are hidden, and the icon for the current
 * stage becomes the select manager's target. stageSelectManager must be set before Start runs.
 */
using UnityEngine;
using System.Collections.Generic;

// StageMap シーン（ステージ選択に重ねて読む）の1ワールド分のアイコン
public class StageMapManager : MonoBehaviour {
	public enum Mode {
		Normal,
		Difficult,
	}

	[System.Serializable]
	public class StageMap {
		// マップシーンの数
		public int mapMax;
		// 1ワールドのステージ数
		public int stageMax;

		public StageMap(int mapMax, int stageMax){
			this.mapMax = mapMax;
			this.stageMax = stageMax;
		}
	}

	static readonly StageMap[] stageMapList = {
		new StageMap (3, 20),
		new StageMap (1, 20),
	};

	public static Mode CurrentMode = Mode.Normal;
	public static StageMap CurrentStageMap {
		get {
			// Indexed by the Mode value, so stageMapList needs one entry per Mode in declaration
			// order.
			return stageMapList [(int)CurrentMode];
		}
	}

	public static StageSelectManager stageSelectManager;
	// クリア後、次のステージの準備画面を開く
	public static bool autoNextStageOpen = false;

	public List<StageIcon> stageIconList = new List<StageIcon> ();

	void Start(){
		// For example, world number 1 with 20 stages per world gives stageTop 20, so the first
		// icon is stage 21.
		int stageTop = WorldManager.GetWorldNumber () * CurrentStageMap.stageMax;
		for (int i = 0, n = stageIconList.Count; i < n; i++) {
			int stageIndex = stageTop + i + 1;
			stageIconList [i].gameObject.SetActive (stageIndex <= WorldManager.GetStageTotal ());
			stageIconList [i].Init (stageIndex);
			if (stageIndex == WorldManager.GetStageNumber ()) {
				stageSelectManager.targetStageIcon = stageIconList [i];
			}
		}
		if (autoNextStageOpen) {
			autoNextStageOpen = false;
			stageSelectManager.stageIcon = stageSelectManager.targetStageIcon;
			stageSelectManager.SendMessage ("SetNextStageReadyWindow");
		}
	}
}
