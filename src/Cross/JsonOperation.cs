using System;

namespace Cross {
	/// <summary>
	/// 1回の通信. 送受信は ObveZa の JsonOperation が行う.
	/// </summary>
	public class JsonOperation
	{
		private ObveZa.MonoBehaviour.WWW.Json.JsonOperation operation;

		/// <param name="keyValues">キー、値、キー、値...の順の送信データ. 値が null のキーは送らない.</param>
		public JsonOperation(string url, Action<JsonOperation> success, Action<JsonOperation> failure, Action<JsonOperation> @finally, params string[] keyValues)
		{
			this.operation = ObveZa.MonoBehaviour.WWW.Json.JsonManager.Create(url, this.Pass(success), this.Pass(failure), this.Pass(@finally), keyValues);
		}

		private Action<ObveZa.MonoBehaviour.WWW.Json.JsonOperation> Pass(Action<JsonOperation> action)
		{
			if (action == null)
			{
				return null;
			}
			return jo => action(this);
		}

		public void Start()
		{
			this.operation.Start();
		}

		/// <summary>
		/// 返事の Json を読む. 読めない時は null.
		/// </summary>
		public T GetJson<T>() where T : class
		{
			return this.operation.GetJson<T>();
		}
	}
}
