namespace Cross {
	/// <summary>
	/// TW送信用クラス.
	/// </summary>
	public static class TwitterPost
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
