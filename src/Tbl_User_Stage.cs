/// <summary>
/// tbl_user_stageの行(dataはステージの星の数)
/// </summary>
public class Tbl_User_Stage
{
	public int game_mode;
	public int stage;
	public int data;
}
