// Shared helpers: time stamps and texts, streaming asset paths, language, name check, shuffles and drop lattices.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class Utils {
	// Unix time as text, in seconds, or in milliseconds when bflag is false.
	public static string GetTimeStamp(bool bflag = true) {
		TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		return ((long)(bflag ? ts.TotalSeconds : ts.TotalMilliseconds)).ToString();
	}

	// Seconds as "mm:ss", or "hh:mm:ss" from one hour up; the callers keep it from going below zero.
	public static string GetTimeStr(int time) {
		if (time >= 3600) {
			return string.Format("{0:D2}:{1:D2}:{2:D2}", time / 3600, time % 3600 / 60, time % 60);
		}
		return string.Format("{0:D2}:{1:D2}", time / 60, time % 60);
	}

	// A value that changes every second, added to URLs so caches never answer them.
	public static string GetTimeVar() {
		return DateTime.Now.ToString("yyyyMMddHHmmss");
	}

	// Localization language and notice key: "Chinese" for any Chinese system language, else "English".
	public static string GetSystemLanguge() {
		return Application.systemLanguage.ToString().StartsWith("Chinese") ? "Chinese" : "English";
	}

	public static string GetStreamingAssetUrl(string fileName) {
		string path = Application.streamingAssetsPath + "/" + fileName;
		return path.Contains("://") ? path : "file://" + path;
	}

	public static bool IfStreamingFileExists(string fileName) {
		return File.Exists(Path.Combine(Application.streamingAssetsPath, fileName));
	}

	public static void DestroySingleton<T>() where T : MonoBehaviour {
		foreach (UnityEngine.Object obj in UnityEngine.Object.FindObjectsOfType(typeof(T))) {
			UnityEngine.Object.Destroy(((T)obj).gameObject);
		}
	}

	public static string GetErrorIDS(int errorCode) {
		foreach (ErrorDefine define in Singleton<DataManager>.Instance.errorDefineList.dataList) {
			if (define.errorCode == errorCode) {
				return define.ids;
			}
		}
		return errorCode.ToString();
	}

	// A new name must have visible text, at most 16 characters, no comma (the room nickname uses
	// "name,slot") and none of the bad character rules.
	public static bool ValidateNewplayerName(string name) {
		if (string.IsNullOrEmpty(name) || name.Trim().Length == 0 || name.Length > 16 || name.Contains(",")) {
			return false;
		}
		foreach (string rule in Singleton<DataManager>.Instance.BadCharactersRules) {
			string bad = rule.Trim();
			if (bad.Length > 0 && name.IndexOf(bad, StringComparison.OrdinalIgnoreCase) >= 0) {
				return false;
			}
		}
		return true;
	}

	// A shuffled copy; the same seed gives every client the same order.
	public static List<T> ShuffleList<T>(System.Random random, List<T> list) {
		List<T> result = new List<T>(list);
		for (int i = result.Count - 1; i > 0; i--) {
			int j = random.Next(i + 1);
			T tmp = result[i];
			result[i] = result[j];
			result[j] = tmp;
		}
		return result;
	}

	// Drop points on a square lattice 1.5 apart around pos, the centre first, then ring by ring
	// outward (49 points).
	public static List<Vector3> NieLatticeData(Vector3 pos) {
		List<Vector3> list = new List<Vector3>();
		for (int r = 0; r <= 3; r++) {
			for (int x = -r; x <= r; x++) {
				for (int z = -r; z <= r; z++) {
					if (Math.Max(Math.Abs(x), Math.Abs(z)) == r) {
						list.Add(new Vector3(pos.x + x * 1.5f, pos.y, pos.z + z * 1.5f));
					}
				}
			}
		}
		return list;
	}
}
