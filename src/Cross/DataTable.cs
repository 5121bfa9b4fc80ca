namespace Cross {
	/// <summary>
	/// 保存する値の定義.
	/// </summary>
	public static class DataTable {
		/// <summary>
		/// 状態 (課金したことがあるか等).
		/// </summary>
		public enum STATUS {
			Inactive,
			Active,
		}
	}
}
