// Stand-in for UnityEngine.PlayerPrefs (engine host): key/value store in memory, kept in a file when the host names one.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine {
	public static class PlayerPrefs {
		static readonly Dictionary<string, object> store = new Dictionary<string, object>();
		static string file;
		static T Get<T>(string key, T defaultValue) { return store.TryGetValue(key, out var v) && v is T t ? t : defaultValue; }
		public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
		public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
		public static void SetInt(string key, int value) { store[key] = value; Save(); }
		public static void SetString(string key, string value) { store[key] = value; Save(); }
		public static void DeleteAll() { store.Clear(); Save(); }

		// the host names the file that keeps the values from one run to the next, as a device does; tests name none
		public static void Open(string path) {
			file = path;
			store.Clear();
			if (!File.Exists(path)) return;
			foreach (var e in JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(path)))
				store[e.Key] = e.Value.ValueKind == JsonValueKind.Number ? e.Value.GetInt32() : (object)e.Value.GetString();
		}

		static void Save() {
			if (file == null) return;
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			File.WriteAllText(file, JsonSerializer.Serialize(store));
		}
	}
}
