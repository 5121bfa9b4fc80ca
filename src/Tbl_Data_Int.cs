/// <summary>
/// tbl_data_intの行(IdはSaveData.tbl_data_int_index)
/// </summary>
public class Tbl_Data_Int
{
	public int Id;
	public int Data;
}
