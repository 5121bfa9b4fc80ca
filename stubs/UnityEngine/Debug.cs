// Stands in for UnityEngine.Debug: writes to the console and raises Application.logMessageReceived.
using System;

namespace UnityEngine
{
	public enum LogType
	{
		Error = 0,
		Assert = 1,
		Warning = 2,
		Log = 3,
		Exception = 4,
	}

	public static partial class Debug
	{
		/// <summary>
		/// These three pass an empty stack trace to logMessageReceived; Unity by default passes the
		/// calling stack.
		/// </summary>
		public static void Log(object message) { Write(LogType.Log, message, string.Empty); }
		public static void LogWarning(object message) { Write(LogType.Warning, message, string.Empty); }
		public static void LogError(object message) { Write(LogType.Error, message, string.Empty); }
		public static void LogException(Exception exception) { Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? string.Empty); }

		static readonly object gate = new object();

		static void Write(LogType type, object message, string stackTrace)
		{
			string text = message == null ? "Null" : message.ToString();
			lock (gate)
			{
				Console.WriteLine(type == LogType.Log ? text : "[" + type + "] " + text);
				if (stackTrace.Length > 0)
				{
					Console.WriteLine(stackTrace);
				}
			}
			Application.RaiseLog(text, stackTrace, type);
		}
	}
}
