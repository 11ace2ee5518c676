/*
 * Hero-only equipment holding a stock of hammer uses, shown as a count on a widget above the hero.
 * _cnt is the maximum and _remainedCnt the available stock. Consume spends one use, and Update
 * refills one per recharge period, starting each period only while the hero stands on ground.
 * AddCnt raises both the maximum and the stock.
 */
using System;
using UnityEngine;

public class HammerEqItem : EqItem {
  public Character _owner;
  private Transform _availableCntShowTr;
  private int _cnt; // Can have maximum cnt.
  private int _remainedCnt;
  private float _remainedChargeTime; // If zero, it is done. If more than 0, wait until it is cleared to zero.

  public HammerEqItem() {
  }

  public static string GetDesc(int itemCnt) {
    return string.Format(Db.GetStr(Table.Name.eq_item, EqItemId.Hammer.ToString(), "desc_" + MainFrame._userData._languageCode), Balancing._hammerStiffDur, Balancing._hammerAtkPowerPctg);
  }

  public override EqItemId GetItemId() {
    return EqItemId.Hammer;
  }

  public override void Init(Character owner) {
    Util.Assert(owner.IsHero());
    _owner = owner;

    _availableCntShowTr = MainFrame._battleObjMgr._heroPosBaseInfoTr.Find("Hammer");
    _availableCntShowTr.gameObject.SetActive(true);

    _cnt = 1;
    _remainedCnt = 1;
    _availableCntShowTr.Find("Cnt").GetComponent<UILabel>().text = _remainedCnt.ToString();
  }

  public override void Uninit() {
    _availableCntShowTr.gameObject.SetActive(false);
    _availableCntShowTr = null;
  }

  public override void Update() {
    Util.Assert(_owner.GetDamageableEntityType() == DamageableEntity.Type.Walker);
    // A period starts only when below the maximum, with no period running and the hero grounded;
    // once running it keeps counting even in midair, and the frame that starts it does not count
    // down.
    if ((_remainedCnt < _cnt) && (_remainedChargeTime == 0.0f) && (_owner as Walker)._isMidair == false) {
      _remainedChargeTime = Balancing._hammerRechargeDur; // recharging time.
    } else if (_remainedChargeTime > 0.0f) {
      _remainedChargeTime = Math.Max(_remainedChargeTime - Time.deltaTime, 0.0f);
      if (_remainedChargeTime == 0.0f) {
        // Each period restores one use, e.g. 0 of 2 needs two periods back to back to refill.
        _remainedCnt = Math.Min(_remainedCnt + 1, _cnt);
        _availableCntShowTr.Find("Cnt").GetComponent<UILabel>().text = _remainedCnt.ToString();
      }
    }
  }

  public override int GetCnt() {
    return _cnt;
  }

  public override void AddCnt() {
    _cnt++;
    _remainedCnt++;
    _availableCntShowTr.Find("Cnt").GetComponent<UILabel>().text = _remainedCnt.ToString();
  }

  public override int GetUpgradeLv() {
    return _owner._upgradeMgr.GetUpgradeLv(UpgItemId.Hammer);
  }

  public int GetRemainedCnt() {
    return _remainedCnt;
  }

  public void Consume() {
    // Callers should check GetRemainedCnt first; spending from zero trips the assert.
    Util.Assert(_remainedCnt >= 1);
    _remainedCnt -= 1;
    _availableCntShowTr.Find("Cnt").GetComponent<UILabel>().text = _remainedCnt.ToString();
  }
}
