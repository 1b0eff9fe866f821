// Stand-in for UnityEngine.PlayerPrefs (engine host): in-memory key/value store.
using System.Collections.Generic;

namespace UnityEngine {
	public static class PlayerPrefs {
		static readonly Dictionary<string, object> store = new Dictionary<string, object>();
		static T Get<T>(string key, T defaultValue) { return store.TryGetValue(key, out var v) && v is T t ? t : defaultValue; }
		public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
		public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
		public static void SetInt(string key, int value) { store[key] = value; }
		public static void SetString(string key, string value) { store[key] = value; }
		public static void DeleteAll() { store.Clear(); }
	}
}
