// Stand-in for NGUI Localization: key lookup in Resources/Localization.txt (CSV: KEY,English,Chinese...).
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Localization {
	static string[] mLanguages;
	static Dictionary<string, List<string>> mDict;

	// kept in PlayerPrefs as NGUI does, so it lasts as long as the player's settings
	public static string language {
		get { return PlayerPrefs.GetString("Language", "English"); }
		// Setting the language here only stores it in PlayerPrefs; NGUI's setter also reloads the
		// dictionary and tells localized widgets to refresh.
		set { PlayerPrefs.SetString("Language", value); }
	}

	public static string Get(string key) {
		if (key == null) return null;
		if (mDict == null) Load();
		List<string> row;
		if (mDict == null || !mDict.TryGetValue(key, out row)) return key;
		int col = System.Array.IndexOf(mLanguages, language);
		if (col < 1) col = 1;
		return col < row.Count ? row[col] : key;
	}

	static void Load() {
		TextAsset asset = Resources.Load("Localization") as TextAsset;
		if (asset == null) return;
		List<List<string>> rows = ParseCsv(asset.text);
		if (rows.Count == 0) return;
		mLanguages = rows[0].ToArray();
		mDict = new Dictionary<string, List<string>>();
		for (int i = 1; i < rows.Count; i++)
			if (rows[i][0].Length > 0) mDict[rows[i][0]] = rows[i];
	}

	static List<List<string>> ParseCsv(string text) {
		List<List<string>> rows = new List<List<string>>();
		List<string> row = new List<string>();
		StringBuilder cell = new StringBuilder();
		bool quoted = false;
		for (int i = 0; i <= text.Length; i++) {
			char c = i < text.Length ? text[i] : '\n';
			if (quoted) {
				if (c != '"') cell.Append(c);
				else if (i + 1 < text.Length && text[i + 1] == '"') { cell.Append(c); i++; }
				else quoted = false;
			} else if (c == '"') {
				quoted = true;
			} else if (c == ',') {
				row.Add(Cell(cell));
			} else if (c == '\n') {
				row.Add(Cell(cell).TrimEnd('\r'));
				if (row.Count > 1 || row[0].Length > 0) rows.Add(row);
				row = new List<string>();
			} else {
				cell.Append(c);
			}
		}
		return rows;
	}

	static string Cell(StringBuilder cell) {
		string s = cell.ToString().Replace("\\n", "\n");
		cell.Length = 0;
		return s;
	}
}
