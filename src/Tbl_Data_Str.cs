/// <summary>
/// tbl_data_strの行(IdはSaveData.tbl_data_str_index)
/// </summary>
public class Tbl_Data_Str
{
	public int Id;
	public string Data;
}
