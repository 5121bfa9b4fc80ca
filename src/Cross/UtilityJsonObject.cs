namespace Cross {
	/// <summary>
	/// TW、LINE 送信の返事.
	/// </summary>
	public class UtilityJsonObject
	{
		/// <summary>
		/// 今日の送信回数.
		/// </summary>
		public int count;
	}
}
