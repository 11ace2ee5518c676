/*
 * Equipment that gives its owner a second kind of combat drone. Init expects a fresh item and
 * spawns the first drone, and every AddCnt spawns one more through the battle object manager,
 * which also updates and releases them. GetDesc fills the text with the attack percentage and 0.5.
 */
using UnityEngine;

public class Drone2EqItem : EqItem {
  public Character _owner;
  private int _cnt;

  public Drone2EqItem() {
  }

  public static string GetDesc(int itemCnt) {
    return string.Format(Db.GetStr(Table.Name.eq_item, EqItemId.Drone2.ToString(), "desc_" + MainFrame._userData._languageCode), Balancing._drone2AtkPowerPctg, 0.5f);
  }

  public override EqItemId GetItemId() {
    return EqItemId.Drone2;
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
    MainFrame._battleObjMgr.CreateDrone("Drone2", _owner);
    _cnt++;
  }

  public override int GetUpgradeLv() {
    return _owner._upgradeMgr.GetUpgradeLv(UpgItemId.Drone2);
  }
}
