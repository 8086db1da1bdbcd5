// Stand-in for Unity's engine (UnityEngine): PlayerPrefs, kept in a text file (path from HONEYBEE_PREFS, default playerprefs.txt).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> s_Values = new Dictionary<string, object>();
		static string s_Path;

		/// <summary>
		/// Each set rewrites the whole file at once, unlike Unity, which keeps changes in memory
		/// until Save is called or the application quits.
		/// </summary>
		public static void SetString(string key, string value) { Values[key] = value ?? ""; Write(); }
		public static string GetString(string key, string defaultValue = "")
		{
			object v;
			return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
		}

		public static void SetFloat(string key, float value) { Values[key] = value; Write(); }
		public static float GetFloat(string key, float defaultValue = 0f)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue;
		}

		public static void DeleteAll() { Values.Clear(); Write(); }
		/// <summary>
		/// Because every set and DeleteAll has already written the file, Save here only writes the
		/// same contents again.
		/// </summary>
		public static void Save() { Write(); }

		// the file named by HONEYBEE_PREFS, read again whenever that name changes
		static Dictionary<string, object> Values
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("HONEYBEE_PREFS");
				if (string.IsNullOrEmpty(path)) path = "playerprefs.txt";
				if (path != s_Path)
				{
					s_Path = path;
					Load();
				}
				return s_Values;
			}
		}

		// one entry a line: type (s or f), tab, key, tab, value; \ tab and newlines escaped
		static void Load()
		{
			s_Values.Clear();
			if (!File.Exists(s_Path)) return;
			foreach (string line in File.ReadAllLines(s_Path))
			{
				string[] parts = line.Split('\t');
				if (parts.Length != 3) continue;
				string key = Unescape(parts[1]), value = Unescape(parts[2]);
				float f;
				if (parts[0] == "s") s_Values[key] = value;
				else if (parts[0] == "f" && float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out f)) s_Values[key] = f;
			}
		}

		static void Write()
		{
			var sb = new StringBuilder();
			foreach (var pair in Values)
			{
				bool isFloat = pair.Value is float;
				string value = isFloat ? ((float)pair.Value).ToString("R", CultureInfo.InvariantCulture) : (string)pair.Value;
				sb.Append(isFloat ? "f" : "s").Append('\t').Append(Escape(pair.Key)).Append('\t').Append(Escape(value)).Append('\n');
			}
			File.WriteAllText(s_Path, sb.ToString());
		}

		static string Escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		static string Unescape(string s)
		{
			var sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length)
				{
					c = s[++i];
					c = c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c;
				}
				sb.Append(c);
			}
			return sb.ToString();
		}
	}
}
