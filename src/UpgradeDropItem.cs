/*
 * Upgrade pickup built like the equipment drop. After a two-second delay it falls with a label
 * naming the upgrade, clears that label on landing, and waits for hero touch. Collecting it adds
 * _upgLv, which stays 1, to the hero's upgrade level for that type and shows the item info. If
 * left alone it blinks during its last five seconds and then finishes.
 */
using UnityEngine;

public class UpgradeDropItem : DropItem {
  private UpgItemId _upgType;
  private int _upgLv = 1;

  private Transform _tr;
  private UISprite _frameSprite;

  private Drop _drop;
  private float _frameHalfHeight;
  private float _finishTime;
  private bool _isFinished;

  public UpgradeDropItem() {
  }

  public override DropItem.Type GetDropItemType() {
    return DropItem.Type.Upgrade;
  }

  public void Init(UpgItemId upgType, Vector3 spawnPos) {
    _upgType = upgType;

    _tr = BtResMgr._upgradeDropItemResources.RequireRes();
    _frameSprite = _tr.GetComponent<UISprite>();
    _frameSprite.color = Color.white;

    _frameHalfHeight = _frameSprite.height / 2.0f;


    // SetLocalPos lifts the sprite by half its height so the item rests on the ground at the
    // Drop's landing point; _frameHalfHeight must be set before this call.
    SetLocalPos(spawnPos);
    _drop = new Drop(spawnPos, Drop._delayTime2);
    // Adding the drop delay makes the life duration count from when falling may begin.
    _finishTime = Time.time + Drop._delayTime2 + Balancing._dropItemLifeDur; // 15 seconds will be remained on map.

    // Upgrade item info display.
    UpgItemIcon upgItemIcon = _tr.GetComponent<UpgItemIcon>();
    upgItemIcon.Clear();
    upgItemIcon.SetIcon(_upgType);
    string descStr = string.Format("[{0}]\n{1}", Db.GetLanguageStr("upgrade"), UpgItemUtil.GetUpgradeTargetDesc(_upgType));
    upgItemIcon.SetBtFieldDesc(descStr);
  }

  public override void Uninit() {
    _frameSprite = null;
    BtResMgr._upgradeDropItemResources.ReturnRes(_tr);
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
        UpgItemIcon upgItemIcon = _tr.GetComponent<UpgItemIcon>();
        upgItemIcon.SetBtFieldDesc(null);
        _drop = null;
      }
    }

    if (_drop == null) {
      // Half the frame height serves as the pickup radius.
      if (DropItem.IsHeroTouch(_tr.localPosition, _frameHalfHeight)) {
        MainFrame._battleObjMgr._hero._upgradeMgr.AddUpgradeLv(_upgType, _upgLv);
        MainFrame._battle._mainPage.ShowItemInfo(_upgType);
        MainFrame._commonUi.RefreshHeroInfo();
        MainFrame._soundMgr.PlayFx(SoundMgr.FxType.UpgItemAcq);
        _isFinished = true;
      } else {
        if (_finishTime > 0.0f) {
          // If no one is get item, item disappears after finish time.
          if (Time.time >= _finishTime) {
            _isFinished = true;
          } else {
            // Item fadeout, before disappeared.
            float remainedTime = _finishTime - Time.time;
            // During the last five seconds alpha dips once per second, e.g. 2.9 s left gives fmod
            // 0.9 and alpha 0.84, while 2.6 s gives 0.36.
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
