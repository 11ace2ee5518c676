// Stands in for UnityEngine.PlayerPrefs: values kept in memory and written by Save to one file,
// PlayerPrefs.txt, in the folder named by the GAME_DATA_DIR environment variable (else the working
// folder), one "key<TAB>value" line each with tabs, newlines and backslashes escaped. Loaded at first
// use and again by Engine.Reset. The game keeps strings only (through SecurityPlayerPrefs).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, string> s_values;

		static Dictionary<string, string> Values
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
				return Path.Combine(dir, "PlayerPrefs.txt");
			}
		}

		internal static void Reload()
		{
			s_values = new Dictionary<string, string>();
			string path = FilePath;
			if (!File.Exists(path))
				return;
			foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
			{
				string[] cols = line.Split('\t');
				if (cols.Length == 2)
					s_values[Unescape(cols[0])] = Unescape(cols[1]);
			}
		}

		public static void Save()
		{
			string path = FilePath;
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			var sb = new StringBuilder();
			foreach (var pair in Values)
				sb.Append(Escape(pair.Key)).Append('\t').Append(Escape(pair.Value)).Append('\n');
			File.WriteAllText(path, sb.ToString(), new UTF8Encoding(false));
		}

		public static void SetString(string key, string value)
		{
			Values[key] = value ?? string.Empty;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			string value;
			return Values.TryGetValue(key, out value) ? value : defaultValue;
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
