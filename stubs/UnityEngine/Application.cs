// Stand-in for UnityEngine.Application (engine host): paths, platform facts and the log callbacks.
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
		public static string persistentDataPath {
			get { string p = Path.Combine(Path.GetTempPath(), "UnityPersistentData"); Directory.CreateDirectory(p); return p; }
		}
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		public static SystemLanguage systemLanguage = SystemLanguage.English;
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static bool isPlaying { get { return true; } }
		public static string version = "1.0";
		public static int targetFrameRate = -1;
		public static bool runInBackground;
		public static string openedURL { get; private set; }
		public static void OpenURL(string url) { openedURL = url; Debug.Log("[Application] OpenURL " + url); }
		public static void Quit() { Debug.Log("[Application] Quit"); }

		internal static void Reset() {
			registered = null; openedURL = null;
			systemLanguage = SystemLanguage.English;
		}
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }

	public enum SystemLanguage { Chinese = 6, English = 10, French = 14, German = 15, Japanese = 22, Korean = 23, Russian = 30, Spanish = 34, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42 }

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
}
