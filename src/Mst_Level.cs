/// <summary>
/// mst_levelの行(starは星の合計、item_typeはORMAccessMst.ItemType)
/// </summary>
public class Mst_Level
{
	/// <summary>
	/// ORMAccessMst.GetMstLevel finds a row by matching this id to the level it is given.
	/// </summary>
	public int id;
	public int star;
	public int item_num;
	public int item_type;
}
