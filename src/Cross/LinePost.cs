namespace Cross {
	/// <summary>
	/// LINE送信用クラス.
	/// </summary>
	public static class LinePost
	{
		/// <summary>
		/// デバイスID.
		/// </summary>
		public const string DeviceId = "device_id";
		/// <summary>
		/// タイプ.
		/// </summary>
		public const string Type = "type";
	}
}
