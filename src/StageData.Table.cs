/*
 * Static constructor of the partial StageData. It loads the StageData text into one flat array,
 * makes a 17-entry endless event row of "0", and builds the first tutorial stage's fixed colours.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class StageData {
	static StageData(){
		data = LoadData ("StageData");

		endlessEventStageData = new string[17];
		for (int i = 0; i < endlessEventStageData.Length; i++) {
			endlessEventStageData [i] = "0";
		}

		tutorialStageData = new List<TutorialStageData> ();
		TutorialStageData tutorial = new TutorialStageData ();
		tutorial.stageNo = 1;
		// 5段目を入れ替えるとはじめての5つ並び
		tutorial.FirstColor = new int[] {
			0, 1, 2, 0, 1, 2, 0, 1, 2,
			2, 0, 1, 2, 0, 1, 2, 0, 1,
			1, 2, 0, 1, 2, 0, 1, 2, 0,
			0, 1, 2, 0, 1, 2, 0, 1, 2,
			2, 0, 1, 2, 0, 1, 2, 0, 1,
			1, 2, 0, 0, 0, 0, 1, 2, 0,
			0, 1, 2, 0, 1, 2, 0, 1, 2,
			2, 0, 1, 2, 0, 1, 2, 0, 1,
			1, 2, 0, 1, 2, 0, 1, 2, 0,
			0, 1, 2, 0, 1, 2, 0, 1, 2,
			2, 0, 1, 2, 0, 1, 2, 0, 1,
		};
		tutorial.NextColor = new int[] {
			9, 9, 2, 1, 2, 1, 2, 9, 9,
		};
		tutorialStageData.Add (tutorial);
	}

	// Resources のテキスト。1行1ステージ、17項目をカンマ区切り
	public static string[] LoadData(string name){
		TextAsset textAsset = (TextAsset)Resources.Load (name, false);
		List<string> stageData = new List<string> ();
		// Removing \r handles Windows line endings. Blank lines, such as the one after a final
		// newline, are skipped.
		string[] lines = textAsset.text.Replace ("\r", string.Empty).Split ('\n');
		for (int i = 0; i < lines.Length; i++) {
			if (lines [i].Length == 0) {
				continue;
			}
			stageData.AddRange (lines [i].Split (','));
		}
		return stageData.ToArray ();
	}
}
