/*
 * Static holder for the shared BtResources pools that battle objects draw from, such as buff
 * circles, sword hails, caution markers and hammers. Every field is null until Init runs, so Init
 * must be called before any object takes or returns a resource. Each pool is built from a resource
 * name and a count: 3 for most pools and 30 for hammers, boss icons and spawn portals.
 */
using UnityEngine;

public class BtResMgr {
    public static void Init() {
        _localBufDropItemResources = new BtResources();
        _localBufDropItemResources.Init("LocalBuffDropItems", 3);

        _bufCircleResources = new BtResources();
        _bufCircleResources.Init("BuffCircles", 3);

        _upgradeDropItemResources = new BtResources();
        _upgradeDropItemResources.Init("UpgradeDropItems", 3);

        _equipmentDropItemResources = new BtResources();
        _equipmentDropItemResources.Init("EquipmentDropItems", 3);

        _goldDropItemResources = new BtResources();
        _goldDropItemResources.Init("GoldDropItems", 3);

        _gemDropItemResources = new BtResources();
        _gemDropItemResources.Init("GemDropItems", 3);

        _sealStoneResources = new BtResources();
        _sealStoneResources.Init("SealStones", 3);

        _swordHailResources = new BtResources();
        _swordHailResources.Init("SwordHails", 3);

        _locCautionResources = new BtResources();
        _locCautionResources.Init("LocCautions", 3);

        _hammerResources = new BtResources();
        _hammerResources.Init("Hammers", 30);

        _bossIconResources = new BtResources();
        _bossIconResources.Init("BossIcons", 30);

        _monsterSpawnPortalResources = new BtResources();
        _monsterSpawnPortalResources.Init("MonsterSpawnPortals", 30);
    }

    /// <summary>
    /// Objects call RequireRes on these pools to take a transform and ReturnRes to give it back.
    /// </summary>
    public static BtResources _bufCircleResources;
    public static BtResources _upgradeDropItemResources;
    public static BtResources _equipmentDropItemResources;
    public static BtResources _goldDropItemResources;
    public static BtResources _gemDropItemResources;
    public static BtResources _sealStoneResources;
    public static BtResources _swordHailResources;
    public static BtResources _locCautionResources;
    public static BtResources _hammerResources;
    public static BtResources _bossIconResources;
    public static BtResources _monsterSpawnPortalResources;

    /// <summary>
    /// The explicit null changes nothing, because Init replaces this field like the others.
    /// </summary>
    public static BtResources _localBufDropItemResources = null;
}
