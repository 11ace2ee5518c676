/*
 * Loads each table named in Table.Name from a tab-separated text resource at Db/<name> and serves
 * typed cell lookups. The first line gives the column names, and each later line is a row keyed by
 * its first cell. Getters go from row id to row index to column index, then parse the cell,
 * returning the default for an empty cell. Init must run before any lookup.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class Table
{
	public enum Name
	{
		str = 0,
		tile_set = 1,
		stage = 2,
		monster_set = 3,
		monster_lv = 4,
		normal_bot = 5,
		character = 6,
		skill = 7,
		skill_attr = 8,
		eq_item = 9,
		upg_item = 10,
		upg_item_lv = 11
	}

	/// <summary>
	/// Maps a column name to its cell index within a row.
	/// </summary>
	public Dictionary<string, int> _colName_datasIdx = new Dictionary<string, int>();

	public List<List<string>> _datasList = new List<List<string>>();

	/// <summary>
	/// Maps a row id, the row's first cell, to its index in _datasList.
	/// </summary>
	public Dictionary<string, int> _id_datasListIdx = new Dictionary<string, int>();
}
public class Db
{
	private static Dictionary<Table.Name, Table> _tableName_table = null;

	public Db()
	{
	}

	public static bool IsLoaded()
	{
		if (_tableName_table != null)
		{
			return true;
		}
		return false;
	}

	public static void Init()
	{
		_tableName_table = new Dictionary<Table.Name, Table>();
		Table.Name[] tableNames = (Table.Name[])System.Enum.GetValues(typeof(Table.Name));
		foreach (Table.Name name in tableNames)
		{
			TextAsset textAsset = Resources.Load(string.Format("Db/{0}", name)) as TextAsset;
			Util.Assert(textAsset != null);
			Table table = new Table();
			// Splitting on '\n' leaves a trailing '\r' from Windows line endings, which is
			// stripped below. A file ending in a newline leaves a short last line, which the check
			// skips.
			string[] lines = textAsset.text.Split('\n');
			for (int j = 0; j < lines.Length; j++)
			{
				string[] cells = lines[j].Split('\t');
				// Only the final line may have a cell count different from the header's.
				if (j > 0 && cells.Length != table._colName_datasIdx.Count)
				{
					Util.Assert(j == lines.Length - 1);
					continue;
				}
				// This is read before Add, so it equals the index the new row gets.
				int rowIdx = table._datasList.Count;
				List<string> row = new List<string>();
				for (int k = 0; k < cells.Length; k++)
				{
					string cell = cells[k];
					if (cell.Length > 0 && cell[cell.Length - 1] == '\r')
					{
						cell = cell.Remove(cell.Length - 1);
					}
					if (j == 0)
					{
						// On the header line, names map to column indexes; a duplicate name makes
						// Add throw.
						table._colName_datasIdx.Add(cell, k);
						continue;
					}
					row.Add(cell);
				}
				if (j != 0)
				{
					string id = row[0];
					// A duplicate row id makes Add throw.
					table._id_datasListIdx.Add(id, rowIdx);
					table._datasList.Add(row);
				}
				else
				{
					Util.Assert(row.Count == 0);
				}
			}
			_tableName_table.Add(name, table);
		}
	}

	public static Table GetTable(Table.Name tableName)
	{
		Util.Assert(_tableName_table.ContainsKey(tableName));
		return _tableName_table[tableName];
	}

	public static bool IsExist(Table.Name tableName, string id)
	{
		Util.Assert(_tableName_table.ContainsKey(tableName));
		Table table = _tableName_table[tableName];
		return table._id_datasListIdx.ContainsKey(id);
	}

	public static string GetLanguageStr(string id)
	{
		return GetStr(Table.Name.str, id, "str_" + MainFrame._userData._languageCode);
	}

	public static int GetLanguageStrFontSize(string id)
	{
		return GetInt(Table.Name.str, id, "fontsize_" + MainFrame._userData._languageCode);
	}

	public static string GetStr(Table.Name tableName, string id, string colName)
	{
		Util.Assert(_tableName_table.ContainsKey(tableName));
		Table table = _tableName_table[tableName];
		Util.Assert(table._id_datasListIdx.ContainsKey(id), string.Format("Can't find id. table:{0} id:{1}", tableName, id));
		Util.Assert(table._colName_datasIdx.ContainsKey(colName), string.Format("Invalid colName. table:{0} col:{1}", tableName, colName));
		string text = table._datasList[table._id_datasListIdx[id]][table._colName_datasIdx[colName]];
		// Cells store line breaks as a backslash followed by n, and these become real newlines
		// here.
		text = text.Replace("\\n", "\n");
		return text;
	}

	public static int GetInt(Table.Name tableName, string id, string colName, int defaultReturn = 0)
	{
		string str = GetStr(tableName, id, colName);
		if (id == "shop")
		{
			Debug.Log(str);
		}
		// An empty cell gives defaultReturn; ClearReward relies on this to read missing rewards as
		// 0.
		if (str.Length == 0)
		{
			return defaultReturn;
		}
		return int.Parse(str);
	}

	public static long GetInt64(Table.Name tableName, string id, string colName, long defaultReturn = 0L)
	{
		string str = GetStr(tableName, id, colName);
		if (str.Length == 0)
		{
			return defaultReturn;
		}
		return long.Parse(str);
	}

	public static double GetDouble(Table.Name tableName, string id, string colName, double defaultReturn = 0.0)
	{
		string str = GetStr(tableName, id, colName);
		if (str.Length == 0)
		{
			return defaultReturn;
		}
		return double.Parse(str, CultureInfo.InvariantCulture);
	}

	public static float GetFloat(Table.Name tableName, string id, string colName, float defaultReturn = 0f)
	{
		string str = GetStr(tableName, id, colName);
		if (str.Length == 0)
		{
			return defaultReturn;
		}
		// Table cells use a period for decimals whatever the device's culture.
		return float.Parse(str, CultureInfo.InvariantCulture);
	}

	public static bool GetBool(Table.Name tableName, string id, string colName, bool defaultReturn = false)
	{
		string str = GetStr(tableName, id, colName);
		if (str.Length == 0)
		{
			return defaultReturn;
		}
		// bool.Parse accepts "true" or "false" in any letter case, and any other text throws.
		return bool.Parse(str);
	}
}
