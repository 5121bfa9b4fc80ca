public class TutorialStageData {
	public int stageNo;
	// 盤面の最初の色。x + y * 横数の順
	public int[] FirstColor;
	// 列ごとに次に降ってくる色。9 は空き
	public int[] NextColor;
}
