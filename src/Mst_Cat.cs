/// <summary>
/// mst_catの行
/// stage_no: 1以上はそのステージで手に入る、-1と-6は持つまで表示しない、-2は購入、-3はミックス
/// </summary>
public class Mst_Cat
{
	public int id;
	public int image_id;
	public int stage_no;
	public int condition_patterns1;
	public string description;
	/// <summary>
	/// StageIcon shows description when the language is Japanese and description_en otherwise.
	/// </summary>
	public string description_en;
}
