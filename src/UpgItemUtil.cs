/*
 * Static lookups for upgrade items in the data tables. These cover name-to-id conversion, level
 * values, localized texts, buff color and the equipment each upgrade targets. The localized texts
 * come from columns whose names end with the user's language code.
 */
using UnityEngine;

public class UpgItemUtil
{
	/// <summary>
	/// Scans every enum value and compares its name, so the match is exact and case-sensitive. No
	/// match asserts and returns Invalid.
	/// </summary>
	public static UpgItemId ConvertToUpgItemId(string str)
	{
		foreach (UpgItemId id in System.Enum.GetValues(typeof(UpgItemId)))
		{
			if (id.ToString() == str) return id;
		}

		Util.Assert(false);
		return UpgItemId.Invalid;
	}

	/// <summary>
	/// Levels of zero or below have a value of 0. For a higher level, the value is read from the
	/// upg_item_lv table in the column named after the upgrade type.
	/// </summary>
	public static int GetValue(UpgItemId upgType, int paramUpgLv)
	{
		if (paramUpgLv <= 0)
		{
			return 0;
		}

		// 근데 Lv가 올라감에 따라 계속 증가하는게 아니라 특정 Lv에서 끝나는 것일 수 있으니, 지원하지 않는 Lv는 Lv를 줄여나가면서 구한다.
		for (int lv = paramUpgLv; ; --lv)
		{
			if (Db.IsExist(Table.Name.upg_item_lv, lv.ToString()))
			{
				return Db.GetInt(Table.Name.upg_item_lv, lv.ToString(), upgType.ToString());
			}
		}
	}

	public static string GetUpgradeTargetDesc(UpgItemId upgItemId)
	{
		return Db.GetStr(Table.Name.upg_item, upgItemId.ToString(), "upg_target_" + MainFrame._userData._languageCode);
	}

	public static string GetName(UpgItemId upgType)
	{
		return Db.GetStr(Table.Name.upg_item, upgType.ToString(), "name_" + MainFrame._userData._languageCode);
	}

	public static string GetDesc(UpgItemId upgType)
	{
		return Db.GetStr(Table.Name.upg_item, upgType.ToString(), "desc_" + MainFrame._userData._languageCode);
	}

	public static Color GetBuffColor(UpgItemId upgType)
	{
		// The buff_color column holds "r,g,b" with values from 0 to 255, each divided by 255. For
		// example, "255,128,0" gives about (1, 0.502, 0). An empty column gives white.
		string buffColorStr = Db.GetStr(Table.Name.upg_item, upgType.ToString(), "buff_color");
		if (buffColorStr.Length > 0)
		{
			string[] rgbArray = buffColorStr.Split(new char[]{','});
			float r = float.Parse(rgbArray[0]) / 255f;
			float g = float.Parse(rgbArray[1]) / 255f;
			float b = float.Parse(rgbArray[2]) / 255f;
			return new Color(r, g, b);
		}
		else
		{
			return Color.white;
		}
	}

	/// <summary>
	/// The four character stat upgrades target no equipment item and return Invalid. Any id not
	/// listed asserts.
	/// </summary>
	public static EqItemId GetUpgradeTargetEqItemId(UpgItemId upgType)
	{
		switch (upgType)
		{
			case UpgItemId.CharCrit:
			case UpgItemId.CharAtkSpeed:
			case UpgItemId.CharMoveSpeed:
			case UpgItemId.CharMoveSpeedDecrease:
				return EqItemId.Invalid;
			case UpgItemId.Drone1: return EqItemId.Drone1;
			case UpgItemId.Drone2: return EqItemId.Drone2;
			case UpgItemId.Hammer: return EqItemId.Hammer;
			case UpgItemId.Snowflake: return EqItemId.Snowflake;
			default:
			{
				Util.Assert(false);
				return EqItemId.Invalid;
			}
		}
	}
}
