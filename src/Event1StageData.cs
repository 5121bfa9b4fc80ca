/// <summary>
/// Loads the stage data for EventDataNo and keeps it, loading again only when EventDataNo changes.
/// </summary>
public class Event1StageData {
	// イベントマップのデータ番号（サーバーのイベント情報から）
	public static int EventDataNo;

	static int loadDataNo = -1;
	static string[] data;

	public static string[] GetStageData(){
		if (loadDataNo != EventDataNo) {
			data = StageData.LoadData ("Event1StageData" + EventDataNo);
			loadDataNo = EventDataNo;
		}
		return data;
	}
}
