// JSON text to objects: JsonHashtable, ArrayList, int (long when larger), float, string, bool and null.
using System;
using System.Collections;
using System.Globalization;
using System.Text;

namespace EvroLio.Utils {
	public class FCJson {
		// Returns null when the text is not one complete JSON value.
		public static object jsonDecode(string json) {
			try {
				int i = 0;
				object value = ParseValue(json, ref i);
				SkipSpace(json, ref i);
				// Text left over after the value gives null. For example, "1 2" parses 1 but stops
				// with i at the 2.
				return i == json.Length ? value : null;
			} catch (Exception) {
				return null;
			}
		}

		private static void SkipSpace(string s, ref int i) {
			// U+FEFF, the byte order mark, is skipped like whitespace, so text that starts with
			// one still parses.
			while (i < s.Length && (char.IsWhiteSpace(s[i]) || s[i] == '\uFEFF')) {
				i++;
			}
		}

		private static char Next(string s, ref int i) {
			SkipSpace(s, ref i);
			// Next consumes one character after any whitespace. At the end of the text it throws,
			// which jsonDecode turns into null.
			return s[i++];
		}

		private static object ParseValue(string s, ref int i) {
			SkipSpace(s, ref i);
			char c = s[i];
			if (c == '{') {
				i++;
				JsonHashtable table = new JsonHashtable();
				SkipSpace(s, ref i);
				if (s[i] == '}') {
					i++;
					return table;
				}
				do {
					if (Next(s, ref i) != '"') throw new FormatException();
					string key = ParseString(s, ref i);
					if (Next(s, ref i) != ':') throw new FormatException();
					object value = ParseValue(s, ref i);
					table[key] = value;
					// The table keeps only the last value of a repeated key, but ValueList
					// receives every value in order, duplicates included.
					table.ValueList.Add(value);
					c = Next(s, ref i);
				} while (c == ',');
				if (c != '}') throw new FormatException();
				return table;
			}
			if (c == '[') {
				i++;
				ArrayList list = new ArrayList();
				SkipSpace(s, ref i);
				if (s[i] == ']') {
					i++;
					return list;
				}
				do {
					list.Add(ParseValue(s, ref i));
					c = Next(s, ref i);
				} while (c == ',');
				if (c != ']') throw new FormatException();
				return list;
			}
			if (c == '"') {
				i++;
				return ParseString(s, ref i);
			}
			if (Word(s, ref i, "true")) return true;
			if (Word(s, ref i, "false")) return false;
			if (Word(s, ref i, "null")) return null;
			return ParseNumber(s, ref i);
		}

		private static bool Word(string s, ref int i, string word) {
			// Word matches a prefix only. Inside an array, "[truex]" reads true, then finds x
			// where a comma or bracket must be, and fails.
			if (string.CompareOrdinal(s, i, word, 0, word.Length) != 0) return false;
			i += word.Length;
			return true;
		}

		// Reads after the opening quote up to and past the closing one.
		private static string ParseString(string s, ref int i) {
			StringBuilder sb = new StringBuilder();
			while (true) {
				// An unterminated string reads past the end and throws, so the whole decode gives
				// null.
				char c = s[i++];
				if (c == '"') return sb.ToString();
				if (c != '\\') {
					sb.Append(c);
					continue;
				}
				c = s[i++];
				switch (c) {
					case 'b': sb.Append('\b'); break;
					case 'f': sb.Append('\f'); break;
					case 'n': sb.Append('\n'); break;
					case 'r': sb.Append('\r'); break;
					case 't': sb.Append('\t'); break;
					case 'u':
						sb.Append((char)int.Parse(s.Substring(i, 4), NumberStyles.HexNumber));
						i += 4;
						break;
					// This covers \", \\ and \/, and any other escaped character is kept as
					// itself: \q gives q.
					default: sb.Append(c); break;
				}
			}
		}

		private static object ParseNumber(string s, ref int i) {
			int start = i;
			while (i < s.Length && "+-0123456789.eE".IndexOf(s[i]) >= 0) {
				i++;
			}
			string text = s.Substring(start, i - start);
			// Text with no point or exponent is an integer: 42 gives int, 3000000000 gives long,
			// and a value beyond long overflows and fails. 1.5 and 1e3 give float, so 1e3 becomes
			// 1000f.
			if (text.IndexOfAny(new char[] { '.', 'e', 'E' }) < 0) {
				long n = long.Parse(text, CultureInfo.InvariantCulture);
				if (n >= int.MinValue && n <= int.MaxValue) return (int)n;
				return n;
			}
			return float.Parse(text, CultureInfo.InvariantCulture);
		}
	}
}
