// Stand-in for UnityEngine.Application (engine host): paths, system language, OpenURL and the log callbacks.
using System.IO;

namespace UnityEngine {
	public static class Application {
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;
		static LogCallback registered;
		static bool reporting;
		public static void RegisterLogCallback(LogCallback handler) { registered = handler; }
		internal static void Report(string condition, string stackTrace, LogType type) {
			if (reporting) return;
			reporting = true;
			try { registered?.Invoke(condition, stackTrace, type); logMessageReceived?.Invoke(condition, stackTrace, type); } finally { reporting = false; }
		}

		public static string dataPath { get { return Engine.AssetsRoot; } }
		public static string streamingAssetsPath { get { return Path.Combine(Engine.AssetsRoot, "StreamingAssets"); } }
		public static SystemLanguage systemLanguage = SystemLanguage.English;
		public static string openedURL { get; private set; }
		/// <summary>
		/// OpenURL only records the address and logs it, while Unity hands it to the system to
		/// open.
		/// </summary>
		public static void OpenURL(string url) { openedURL = url; Debug.Log("[Application] OpenURL " + url); }

		internal static void Reset() {
			registered = null; openedURL = null;
			systemLanguage = SystemLanguage.English;
		}
	}

	public enum SystemLanguage { Chinese = 6, English = 10, ChineseSimplified = 40, ChineseTraditional = 41 }
}
