/*
 * Base for equipment the hero carries, plus static helpers that map an EqItemId to its concrete
 * class. Create builds the item and immediately calls Init with the owner, so a returned item is
 * ready to use. An id without a case asserts and yields null. ConvertToEqItemId scans every enum
 * value by its name and returns Invalid after an assert when none matches.
 */
using UnityEngine;

public abstract class EqItem {
  public abstract EqItemId GetItemId();
  public abstract void Init(Character owner);
  public abstract void Uninit();
  public abstract void Update();
  public abstract int GetCnt();
  public abstract void AddCnt();
  public abstract int GetUpgradeLv();

  public static EqItemId ConvertToEqItemId(string str) {
    foreach (EqItemId eqItemId in System.Enum.GetValues(typeof(EqItemId))) {
      if (eqItemId.ToString() == str) {
        return eqItemId;
      }
    }
    Util.Assert(false);
    return EqItemId.Invalid;
  }

  public static EqItem Create(Character owner, EqItemId itemId) {
    EqItem newEqItem = null;
    switch (itemId) {
      case EqItemId.Drone1: newEqItem = new Drone1EqItem(); break;
      case EqItemId.Drone2: newEqItem = new Drone2EqItem(); break;
      case EqItemId.Snowflake: newEqItem = new SnowflakeEqItem(); break;
      case EqItemId.Leaf: newEqItem = new LeafEqItem(); break;
      case EqItemId.Hammer: newEqItem = new HammerEqItem(); break;
      default: Util.Assert(false, itemId.ToString()); break;
    }

    if (newEqItem != null) {
      newEqItem.Init(owner);
      return newEqItem;
    } else {
      return null;
    }
  }

  public static string GetDesc(EqItemId itemId) {
    // Descriptions here do not depend on count, so 0 is passed to every GetDesc.
    int itemCnt = 0;
    string retStr = string.Empty;
    switch (itemId) {
      case EqItemId.Drone1: retStr = Drone1EqItem.GetDesc(itemCnt); break;
      case EqItemId.Drone2: retStr = Drone2EqItem.GetDesc(itemCnt); break;
      case EqItemId.Leaf: retStr = LeafEqItem.GetDesc(itemCnt); break;
      case EqItemId.Hammer: retStr = HammerEqItem.GetDesc(itemCnt); break;
      case EqItemId.Snowflake: retStr = SnowflakeEqItem.GetDesc(itemCnt); break;
      default: Util.Assert(false); break;
    }
    return retStr;
  }
}
