/*
 * Records one tweet on the server by posting the device id and the tweet type; only a success
 * callback is wired, so a failure produces no callback.
 */
using System;

namespace Cross {
	/// <summary>
	/// TW送信をサーバーに記録する.
	/// </summary>
	public static class TwitterService
	{
		public static JsonOperation Tweet(string deviceId, int type, Action<JsonOperation> success)
		{
			JsonOperation operation = new JsonOperation(JALNEDOR.Url.User("Tweet"), success, null, null,
				TwitterPost.DeviceId, deviceId,
				TwitterPost.Type, type.ToString());
			operation.Start();
			return operation;
		}
	}
}
