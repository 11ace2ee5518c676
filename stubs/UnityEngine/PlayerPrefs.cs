// Stands in for UnityEngine.PlayerPrefs: values kept in memory and written by Save to one file,
// PlayerPrefs.txt, in the folder named by the GAME_DATA_DIR environment variable (else the working
// folder), one "key<TAB>type<TAB>value" line each with tabs, newlines and backslashes escaped. Loaded
// at first use and again by Engine.Reset. A value read as another type than it was stored gives the
// default, as in Unity.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		const string FileName = "PlayerPrefs.txt";
		const string TypeInt = "int";
		const string TypeFloat = "float";
		const string TypeString = "string";

		static Dictionary<string, KeyValuePair<string, string>> s_values;

		static Dictionary<string, KeyValuePair<string, string>> Values
		{
			get
			{
				if (s_values == null)
					Reload();
				return s_values;
			}
		}

		static string FilePath
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
				if (string.IsNullOrEmpty(dir))
					dir = Directory.GetCurrentDirectory();
				return Path.Combine(dir, FileName);
			}
		}

		internal static void Reload()
		{
			s_values = new Dictionary<string, KeyValuePair<string, string>>();
			string path = FilePath;
			if (!File.Exists(path))
				return;
			foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
			{
				string[] cols = line.Split('\t');
				if (cols.Length != 3)
					continue;
				s_values[Unescape(cols[0])] = new KeyValuePair<string, string>(cols[1], Unescape(cols[2]));
			}
		}

		public static void Save()
		{
			string path = FilePath;
			string dir = Path.GetDirectoryName(path);
			if (dir.Length > 0)
				Directory.CreateDirectory(dir);
			var sb = new StringBuilder();
			foreach (var pair in Values)
				sb.Append(Escape(pair.Key)).Append('\t').Append(pair.Value.Key).Append('\t').Append(Escape(pair.Value.Value)).Append('\n');
			File.WriteAllText(path, sb.ToString(), new UTF8Encoding(false));
		}

		public static bool HasKey(string key)
		{
			return Values.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			Values.Remove(key);
		}

		public static void DeleteAll()
		{
			Values.Clear();
		}

		public static void SetInt(string key, int value)
		{
			Values[key] = new KeyValuePair<string, string>(TypeInt, value.ToString(CultureInfo.InvariantCulture));
		}

		public static void SetFloat(string key, float value)
		{
			Values[key] = new KeyValuePair<string, string>(TypeFloat, value.ToString("R", CultureInfo.InvariantCulture));
		}

		public static void SetString(string key, string value)
		{
			Values[key] = new KeyValuePair<string, string>(TypeString, value ?? string.Empty);
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			KeyValuePair<string, string> v;
			int result;
			if (Values.TryGetValue(key, out v) && v.Key == TypeInt && int.TryParse(v.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
				return result;
			return defaultValue;
		}

		public static float GetFloat(string key, float defaultValue = 0f)
		{
			KeyValuePair<string, string> v;
			float result;
			if (Values.TryGetValue(key, out v) && v.Key == TypeFloat && float.TryParse(v.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out result))
				return result;
			return defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			KeyValuePair<string, string> v;
			if (Values.TryGetValue(key, out v) && v.Key == TypeString)
				return v.Value;
			return defaultValue;
		}

		static string Escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		static string Unescape(string s)
		{
			var sb = new StringBuilder(s.Length);
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length)
				{
					char n = s[++i];
					sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
				}
				else
				{
					sb.Append(c);
				}
			}
			return sb.ToString();
		}
	}
}
