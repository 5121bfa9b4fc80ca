namespace ZPlayerData
{
	/// <summary>
	/// アクションログに送るアイテムの種類
	/// </summary>
	public class GameItem
	{
		public enum EggCategoryType
		{
			Animal,
		}
	}
}
