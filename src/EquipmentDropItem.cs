/*
 * Equipment pickup that drops after a two-second delay and is collected by hero touch, which adds
 * that equipment to the hero's item manager. While falling it shows a name label, which is cleared
 * on landing. If nobody collects it, it blinks during its last five seconds and then finishes.
 * Uninit returns the pooled object.
 */
using UnityEngine;

public class EquipmentDropItem : DropItem {
  private EqItemId _eqId;

  private Transform _tr;
  private UISprite _frameSprite;

  private Drop _drop;
  private float _frameHalfHeight;
  private float _finishTime;
  private bool _isFinished;

  public EquipmentDropItem() {
  }

  public override DropItem.Type GetDropItemType() {
    return DropItem.Type.Equipment;
  }

  public void Init(EqItemId eqId, Vector3 spawnPos) {
    _eqId = eqId;

    _tr = BtResMgr._equipmentDropItemResources.RequireRes();
    _frameSprite = _tr.GetComponent<UISprite>();
    _frameSprite.color = Color.white;

    _frameHalfHeight = _frameSprite.height / 2.0f;


    // SetLocalPos lifts the sprite by half its height, so the Drop tracks the bottom edge and the
    // item rests on the ground; _frameHalfHeight must be set before this call.
    SetLocalPos(spawnPos);
    _drop = new Drop(spawnPos, Drop._delayTime2);
    // Adding the drop delay makes the life duration count from when falling may begin.
    _finishTime = Time.time + Drop._delayTime2 + Balancing._dropItemLifeDur; // 15 seconds will be remained on map.

    // Equipment item info display.
    EqItemIcon eqItemIcon = _tr.GetComponent<EqItemIcon>();
    eqItemIcon.Clear();
    eqItemIcon.SetIcon(EqItemIcon.IconType.EqItem, _eqId.ToString());
    string descStr = string.Format("[{0}]\n{1}", Db.GetLanguageStr("equipment"), Db.GetStr(Table.Name.eq_item, _eqId.ToString(), "name_" + MainFrame._userData._languageCode));
    eqItemIcon.SetBtFieldDesc(descStr);
  }

  public override void Uninit() {
    _frameSprite = null;
    BtResMgr._equipmentDropItemResources.ReturnRes(_tr);
    _tr = null;
  }

  public override bool IsFinished() {
    return _isFinished;
  }

  private void SetLocalPos(Vector3 paramLocalPos) {
    Vector3 localPos = paramLocalPos;
    localPos.y += _frameHalfHeight;
    _tr.localPosition = localPos;
  }

  public override void Update() {
    Util.Assert(_isFinished == false);

    if (_drop != null) {
      SetLocalPos(_drop.Update());
      if (_drop.IsFinished()) {
        EqItemIcon eqItemIcon = _tr.GetComponent<EqItemIcon>();
        eqItemIcon.SetBtFieldDesc(null);
        _drop = null;
      }
    }

    if (_drop == null) {
      // Half the frame height serves as the pickup radius.
      if (DropItem.IsHeroTouch(_tr.localPosition, _frameHalfHeight)) {
        MainFrame._battleObjMgr._hero._eqItemMgr.Add(_eqId);
        MainFrame._battle._mainPage.ShowItemInfo(_eqId);
        MainFrame._commonUi.RefreshHeroInfo();
        MainFrame._soundMgr.PlayFx(SoundMgr.FxType.EqItemAcq);
        _isFinished = true;
      } else {
        if (_finishTime > 0.0f) {
          // If no one is get item, item disappears after finish time.
          if (Time.time >= _finishTime) {
            _isFinished = true;
          } else {
            // Item fadeout, before disappeared.
            float remainedTime = _finishTime - Time.time;
            // Blink: each second alpha sweeps from 1.0 down to 0.2 and back, e.g. 3.75 s left
            // gives fmod 0.75 and alpha 0.6, 3.5 s gives 0.2, and 3.99 s gives nearly 1.0.
            if (remainedTime < 5.0f) {
              float alpha = 1.0f;
              float fmod = remainedTime % 1.0f;
              if (fmod > 0.5f) {
                alpha = 0.2f + (0.8f * ((fmod - 0.5f) * 2.0f));
              } else {
                alpha = 0.2f + (0.8f * (1.0f - (fmod * 2.0f)));
              }
              _frameSprite.color = new Color(1.0f, 1.0f, 1.0f, alpha);
            }
          }
        }
      }
    }
  }
}
