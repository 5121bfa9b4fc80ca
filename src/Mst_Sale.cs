/*
 * A serializable record of one sale row with no behaviour. The three condition codes each pair
 * with a _num field, and end_time is the one DateTime among int and string fields.
 */
using System;

/// <summary>
/// セールのマスター(サーバーから受け取る)
/// </summary>
[Serializable]
public class Mst_Sale
{
	public int id;
	public int need_ver;
	public int scene;
	public int conditions_1;
	public int conditions_1_num;
	public int conditions_2;
	public int conditions_2_num;
	public int conditions_3;
	public int conditions_3_num;
	public int loop;
	public int before;
	public int after;
	public int sale_time;
	public DateTime end_time;
	public int forcing;
	public string item_info;
	public string product_id;
	public string title_jp;
	public string title_en;
}
