/// <summary>
/// tbl_user_stageの行(ステージごとの星の数)
/// </summary>
public class Tbl_User_Stage
{
	public int stage_no;
	public int stars;
}
