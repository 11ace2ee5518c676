/*
 * Picks a reward dropped by a boss from the unlocked upgrade ids, placed 150 units above the given
 * position. If local buffs are unlocked, one extra slot is added to the random range, and that
 * slot yields a level-5 buff flag totem. Otherwise the chosen upgrade becomes its target equipment
 * when the hero has none of it, or else the upgrade item itself.
 */
using UnityEngine;
using System.Collections.Generic;

public class BtItemDropMgr 
{
    public static void DropItem(Vector3 spawnPos)
    {
        List<UpgItemId> unlockedList = Unlock.GetUnlockedUpgItemIdList();
        // With nothing unlocked, the method asserts and drops nothing.
        if (unlockedList.Count == 0)
        {
            Util.Assert(false);
            return;
        }

        // Random.Range with int arguments excludes the maximum. With 4 unlocked ids and buffs
        // unlocked it draws from 0 to 4, so a 4 picks the buff totem with a 1-in-5 chance.
        int random = Random.Range(0, Unlock.IsLocalBuffUnlocked() ? unlockedList.Count + 1 : unlockedList.Count);
        if (random == unlockedList.Count)
        {
            // Snowflake and Hammer are never offered as a buff, so the totem's buff is drawn from
            // the remaining ids.
            unlockedList.Remove(UpgItemId.Snowflake);
            unlockedList.Remove(UpgItemId.Hammer);
            random = Random.Range(0, unlockedList.Count);
            UpgItemId upgItemId = unlockedList[random];
            int level = 5;
            MainFrame._battleObjMgr.CreateLocalBuffDropItem(LocalBuffDropItem.TotemType.Flag, UpgItemUtil.GetBuffColor(upgItemId), spawnPos + new Vector3(0, 150, 0), 300).AddBuff(upgItemId, level);
        }
        else
        {
            UpgItemId upgItemId = unlockedList[random];
            EqItemId eqItemId = UpgItemUtil.GetUpgradeTargetEqItemId(upgItemId);
            // The first drop for an equipment-linked upgrade gives the equipment itself. Once the
            // hero owns that equipment, the upgrade item drops instead.
            if (eqItemId != EqItemId.Invalid && MainFrame._battleObjMgr._hero._eqItemMgr.GetEqItemCnt(eqItemId) == 0)
            {
                MainFrame._battleObjMgr.CreateEquipmentDropItem(eqItemId, spawnPos + new Vector3(0, 150, 0));
            }
            else
            {
                MainFrame._battleObjMgr.CreateUpgradeDropItem(upgItemId, spawnPos + new Vector3(0, 150, 0));
            }
        }
    }
}
