/// <summary>
/// サーバーに送るアイテムの種別
/// </summary>
public static class Common
{
	public enum ItemType
	{
		getNewCat = 1,
		playerLockTime,
	}
}
