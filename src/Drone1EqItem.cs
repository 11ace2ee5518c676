/*
 * Equipment that gives its owner combat drones. Init expects a fresh item and spawns the first
 * drone, and every AddCnt spawns one more through the battle object manager, which also updates
 * and releases them. GetDesc fills the text with the drone attack percentage and 1.0.
 */
using UnityEngine;

public class Drone1EqItem : EqItem {
  public Character _owner;
  private int _cnt;

  public Drone1EqItem() {
  }

  public static string GetDesc(int itemCnt) {
    return string.Format(Db.GetStr(Table.Name.eq_item, EqItemId.Drone1.ToString(), "desc_" + MainFrame._userData._languageCode), Balancing._drone1AtkPowerPctg, 1.0f);
  }

  public override EqItemId GetItemId() {
    return EqItemId.Drone1;
  }

  public override void Init(Character owner) {
    _owner = owner;

    Util.Assert(_cnt == 0);
    AddCnt();
  }

  public override void Uninit() {
    // Drone character will be uninitialized on BattleObjMgr.Uninit().
  }

  public override void Update() {
    // Drone character will be updated on BattleObjMgr.Update().
  }

  public override int GetCnt() {
    return _cnt;
  }

  public override void AddCnt() {
    MainFrame._battleObjMgr.CreateDrone("Drone1", _owner);
    _cnt++;
  }

  public override int GetUpgradeLv() {
    return _owner._upgradeMgr.GetUpgradeLv(UpgItemId.Drone1);
  }
}
