/*
 * Totem placed on the field that buffs the hero while the hero is inside its circle. Init shows
 * the icon matching the totem type, sizes the area circle to the radius and lets the totem drop;
 * callers then add buff entries with AddBuff. After landing, the circle appears, a countdown is
 * shown, and each frame of contact passes this totem to the hero's buff manager. The totem
 * finishes when its time runs out or when Finish is called.
 */
using System.Collections.Generic;
using UnityEngine;

public class LocalBuffDropItem : DropItem {
  public class BuffData {
    public UpgItemId _buffType;
    public int _buffLv;
    public BuffData(UpgItemId buffType, int buffLv) {
      _buffType = buffType; _buffLv = buffLv;
    }
  }

  public enum TotemType {
    Trophy = 0,
    Flag
  }

  private TotemType _totemType;

  /// <summary>
  /// Each instance takes its own id when it is constructed.
  /// </summary>
  public int _buffInstanceId = Buff.GenerateBuffInstanceId();
  public Color _color = Color.white;
  private float _buffRadius = 500.0f;
  public List<BuffData> _buffDataList = new List<BuffData>();

  private Transform _tr;
  private Transform _areaTr;

  private UILabel _descLabel;
  private UILabel _timeLabel;

  private Drop _drop;
  private float _finishTime;
  private bool _isFinished;

  public LocalBuffDropItem() {
  }

  public override DropItem.Type GetDropItemType() {
    return DropItem.Type.LocalBuff;
  }

  public void Init(TotemType totemType, Color color, Vector3 spawnPos, float buffRadius) {
    _totemType = totemType;
    _color = color;
    _buffRadius = buffRadius;

    _tr = BtResMgr._localBufDropItemResources.RequireRes();

    Transform iconsTr = _tr.Find("Icons");
    // Every icon is hidden first so that only the one named after the totem type shows.
    for (int i = 0; i < iconsTr.childCount; i++) {
      iconsTr.GetChild(i).gameObject.SetActive(false);
    }
    Transform target = iconsTr.Find(_totemType.ToString());
    target.gameObject.SetActive(true);
    target.GetComponent<UISprite>().color = color;

    _areaTr = _tr.Find("Area");
    UISprite areaUiSprite = _areaTr.GetComponent<UISprite>();
    // The area sprite spans the diameter, e.g. radius 500 gives 1000 by 1000.
    areaUiSprite.width = (int)(_buffRadius * 2.0f);
    areaUiSprite.height = (int)(_buffRadius * 2.0f);
    areaUiSprite.color = _color;
    _areaTr.gameObject.SetActive(false);

    _tr.localPosition = spawnPos;
    _drop = new Drop(spawnPos, Drop._delayTime2);

    _descLabel = _tr.Find("Desc").GetComponent<UILabel>();
    _timeLabel = _tr.Find("Time").GetComponent<UILabel>();
    _descLabel.text = string.Empty;
    _timeLabel.text = string.Empty;

    float LOCAL_BUFF_LIFETIME = Balancing._localBuffItemDur;
    // Lifetime counts from Init, including the drop delay.
    _finishTime = Time.time + LOCAL_BUFF_LIFETIME;
  }

  public override void Uninit() {
    BtResMgr._localBufDropItemResources.ReturnRes(_tr);

    _tr = null;
    _areaTr = null;
    _descLabel = null;
    _timeLabel = null;
  }

  public override bool IsFinished() {
    return _isFinished;
  }

  public void Finish() {
    _isFinished = true;
  }

  public void AddBuff(UpgItemId buffType, int buffLv) {
    _buffDataList.Add(new BuffData(buffType, buffLv));

    // Update buff desc.
    string buffDesc = string.Format("[{0}]\n", Db.GetLanguageStr("buff"));
    // The label is rebuilt from every entry each time, so it lists all buffs added so far.
    for (int i = 0; i < _buffDataList.Count; i++) {
      buffDesc += UpgItemUtil.GetUpgradeTargetDesc(_buffDataList[i]._buffType);
    }
    _descLabel.text = buffDesc;
  }

  public override void Update() {
    if (_drop != null) {
      _tr.localPosition = _drop.Update();
      if (_drop.IsFinished()) {
        _descLabel.text = string.Empty;
        _areaTr.gameObject.SetActive(true);
        _drop = null;
      }
    }

    if (_drop == null) {
      // Update remainedTimeStr.
      float remainedSec = _finishTime - Time.time;
      // The cast truncates, e.g. 59.7 s shows as 59.
      _timeLabel.text = Util.MakeMinSecStr((int)remainedSec);

      // Apply buff to hero.
      if (DropItem.IsHeroTouch(_tr.localPosition, _buffRadius)) {
        int curBuffListCnt = MainFrame._battleObjMgr._hero._buffMgr._buffList.Count;
        MainFrame._battleObjMgr._hero._buffMgr.ApplyBuff(this, Time.time + 10.0f);
        // The sound plays only when the call lengthened the hero's buff list, so repeat contact
        // that adds no entry stays silent.
        if (MainFrame._battleObjMgr._hero._buffMgr._buffList.Count > curBuffListCnt) {
          MainFrame._soundMgr.PlayFx(SoundMgr.FxType.BuffApply);
        }
      }

      // In finishTime, local buff is gone.
      if ((IsFinished() == false) && (remainedSec <= 0.0f)) {
        Finish();
      }
    }
  }

  public int GetBuffLv(UpgItemId buffType) {
    // The first matching entry wins; 0 is returned when the type was never added.
    for (int i = 0; i < _buffDataList.Count; i++) {
      if (_buffDataList[i]._buffType == buffType) {
        return _buffDataList[i]._buffLv;
      }
    }
    return 0;
  }
}
