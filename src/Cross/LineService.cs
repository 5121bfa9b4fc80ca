/*
 * Records one LINE send on the server by posting the device id and the send type as text, then
 * returns the started operation.
 */
using System;

namespace Cross {
	/// <summary>
	/// LINE送信をサーバーに記録する.
	/// </summary>
	public static class LineService
	{
		public static JsonOperation SendMessage(string deviceId, int type, Action<JsonOperation> success, Action<JsonOperation> failure, Action<JsonOperation> @finally)
		{
			JsonOperation operation = new JsonOperation(JALNEDOR.Url.User("LineSendMessage"), success, failure, @finally,
				LinePost.DeviceId, deviceId,
				LinePost.Type, type.ToString());
			operation.Start();
			return operation;
		}
	}
}
