// Stand-in for UnityEngine.Debug (engine host): writes to the console and to Application's log callbacks.
using System;
using System.Diagnostics;

namespace UnityEngine {
	public static class Debug {
		public static void Log(object message) { Write(message, LogType.Log); }
		public static void LogWarning(object message) { Write(message, LogType.Warning); }
		public static void LogError(object message) { Write(message, LogType.Error); }
		public static void LogException(Exception exception) { Write(exception.GetType().Name + ": " + exception.Message, LogType.Exception, exception.StackTrace); }

		static void Write(object message, LogType type, string stack = null) {
			string text = message == null ? "Null" : message.ToString();
			if (type == LogType.Log) Console.WriteLine(text);
			else Console.WriteLine(type + ": " + text + (type == LogType.Exception ? "\n" + stack : ""));
			// Logs and warnings reach the callbacks with an empty stack trace, whereas Unity
			// supplies one for them too.
			if (type != LogType.Log && type != LogType.Warning && stack == null) stack = new StackTrace(2, false).ToString();
			Application.Report(text, stack ?? "", type);
		}
	}

	public enum LogType { Error, Assert, Warning, Log, Exception }
}
