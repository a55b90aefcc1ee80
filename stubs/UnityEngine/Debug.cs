// Stand-in for the Unity engine: UnityEngine.Debug prints to the console ("[Warning] ...", "[Error] ...").
using System;

namespace UnityEngine
{
	public enum LogType { Error = 0, Warning = 2, Log = 3 }

	public static class Debug
	{
		static void Write(LogType type, object message)
		{
			string text = message == null ? "Null" : message.ToString();
			Console.WriteLine(type == LogType.Log ? text : "[" + type + "] " + text);
		}

		public static void Log(object message) { Write(LogType.Log, message); }
		/// <summary>
		/// The context object is ignored here; Unity uses it to link the log entry to that object
		/// in the Editor.
		/// </summary>
		public static void Log(object message, Object context) { Write(LogType.Log, message); }
		public static void LogWarning(object message) { Write(LogType.Warning, message); }
		public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }
		public static void LogError(object message) { Write(LogType.Error, message); }
		public static void LogError(object message, Object context) { Write(LogType.Error, message); }
	}
}
