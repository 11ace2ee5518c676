/*
 * On first access, lazily builds one shared list of five equipment item ids available for
 * selection; every later access returns that same list object, so changes made by callers persist.
 */
using UnityEngine;
using System.Collections.Generic;

public class Temp
{
	static List<EqItemId> s_itemSelectAvailableItemIdList = null;
	public static List<EqItemId> _itemSelectAvailableItemIdList
	{
		get
		{
			if(s_itemSelectAvailableItemIdList == null)
			{
				s_itemSelectAvailableItemIdList = new List<EqItemId>();
				s_itemSelectAvailableItemIdList.Add(EqItemId.Drone1);
				s_itemSelectAvailableItemIdList.Add(EqItemId.Drone2);
				s_itemSelectAvailableItemIdList.Add(EqItemId.Leaf);
				s_itemSelectAvailableItemIdList.Add(EqItemId.Snowflake);
				s_itemSelectAvailableItemIdList.Add(EqItemId.Hammer);
			}

			return s_itemSelectAvailableItemIdList;
		}
	}
}
