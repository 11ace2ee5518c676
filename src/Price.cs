/*
 * Static pricing rules: slot, equipment-expand and skill-level costs grow linearly with the
 * current count or level, using the per-step constants above, while the preloaded upgrade item has
 * a fixed gem price.
 */
using UnityEngine;

public class Price
{
	const int kGemPerEqItemSlotBuyCnt = 1000;
	const int kGoldPerEqItemExpandCnt = 1000;
	const int kGemPerSkillLvUpCnt = 1000;

	public enum CostType
	{
		Invalid,
		Gold,
		Gem,
	}

	public const int _preUpgItemLv = 5; // 시작시 초기화해줄 업그레이드된 아이템 레벨
	public const int _preUpgItemApplyDurSec = 7200;

	public static int GetNextEqItemSlotCostGem(int curItemSlotCnt)
	{
		int nextItemSlotCnt = curItemSlotCnt + 1;
		// Example: with 3 slots owned the next is slot 4, costing 4 * 1000 = 4000 gems.
		return nextItemSlotCnt * Price.kGemPerEqItemSlotBuyCnt;
	}

	public static CostType GetEqItemExpandCostType(EqItemId itemId, int curItemUpgradeCnt)
	{
		return CostType.Gold;
	}

	public static int GetEqItemExpandCost(EqItemId itemId, int curItemUpgradeCnt)
	{
		int nextItemUpgradeCnt = curItemUpgradeCnt + 1;
		return nextItemUpgradeCnt * Price.kGoldPerEqItemExpandCnt;
	}

	public static int GetSkillLvUpCostGem(int curLv)
	{
		// Unlike the other costs this does not add one, so level 0 costs nothing and level 2 costs
		// 2000 gems.
		return curLv * Price.kGemPerSkillLvUpCnt;
	}

	public static void GetPreUpgItemCost(UpgItemId spItemId, out CostType costType, out int cost)
	{
		costType = CostType.Gem;
		cost = 200;
	}
}
