// Stands in for SecurityPlayerPrefs, an outside script that keeps PlayerPrefs values encrypted.
// Here it is a plain pass-through to PlayerPrefs with no encryption. Values are stored as strings,
// and GetInt reads back the number a SetString stored, as the encrypted-string wrapper does.
using System.Globalization;
using UnityEngine;

public static class SecurityPlayerPrefs
{
	public static int GetInt(string key, int defaultValue)
	{
		int value;
		if (int.TryParse(PlayerPrefs.GetString(key, string.Empty), NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
			return value;
		return defaultValue;
	}

	public static string GetString(string key, string defaultValue)
	{
		return PlayerPrefs.GetString(key, defaultValue);
	}

	public static void SetString(string key, string value)
	{
		PlayerPrefs.SetString(key, value);
	}

	public static void Save()
	{
		PlayerPrefs.Save();
	}
}
