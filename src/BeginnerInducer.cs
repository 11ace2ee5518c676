/*
 * Static checks on user data that decide whether a beginner step applies. They cover buying the
 * first equipment slot when gems cover its price, equipping Drone1 into the single empty slot, and
 * expanding Drone1 once when gold covers the cost.
 */
using UnityEngine;

public class BeginnerInducer
{
	public BeginnerInducer()
	{
	}

	public static bool BuyEqItemSlot()
	{
		if( Unlock.IsEqItemSlotUnlocked() && MainFrame._userData.GetEqItemSlotCnt() == 0 && MainFrame._userData.GetCurGem() >= Price.GetNextEqItemSlotCostGem( 0 ) )
		{
			return true;
		}

		return false;
	}

	public static bool EquipDrone1()
	{
		// True only with exactly one empty slot and Drone1 never expanded.
		if( 1 == MainFrame._userData.GetEqItemSlotCnt() && EqItemId.Invalid == MainFrame._userData.GetEqItemSlotItemId( 0 ) )
		{
			if( 0 == MainFrame._userData.GetEqItemExpandCnt( EqItemId.Drone1 ) )
			{
				return true;
			}
		}

		return false;
	}

	public static bool ExpandDrone1()
	{
		if( 1 == MainFrame._userData.GetEqItemSlotCnt() && EqItemId.Drone1 == MainFrame._userData.GetEqItemSlotItemId( 0 ) && 
			MainFrame._userData.GetEqItemExpandCnt( EqItemId.Drone1 ) == 0 && MainFrame._userData.GetCurGold() >= Price.GetEqItemExpandCost( EqItemId.Drone1, 0 ) )
		{
			return true;
		}

		return false;
	}
}
