/// <summary>
/// tbl_scoreの行
/// </summary>
public class Tbl_Score
{
	public int id;
	public int score;
}
