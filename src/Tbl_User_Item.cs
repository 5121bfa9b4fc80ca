/// <summary>
/// tbl_user_itemの行(猫、家具、セール、着せ替え)
/// </summary>
public class Tbl_User_Item
{
	public int id;
	public int item_id;
	public int use_flag;
	public string name;
	/// <summary>
	/// state01 to state10 are plain integer columns whose meaning comes only from the code that
	/// fills and reads them.
	/// </summary>
	public int state01;
	public int state02;
	public int state03;
	public int state04;
	public int state05;
	public int state06;
	public int state07;
	public int state08;
	public int state09;
	public int state10;
}
