/*
 * Small pickups of four kinds: a play guide notice, gold, gems and a key. Init takes the object
 * from the source matching the kind, and Uninit must hand it back to the same source, so both
 * switches have to stay in step. After a short drop the hero collects the item by touch. Gold and
 * gems are credited to the battle play manager, a key raises the battle's key count used by boxes,
 * and a guide shows a notice. Gold and gems blink and expire; guides and keys stay until touched.
 */
using UnityEngine;

public class MiscDropItem : DropItem {
  public enum MiscDropItemType {
    PlayGuide = 0, Gold, Gem, Key
  }

  private MiscDropItemType _miscDropItemType = MiscDropItemType.Gold; // to specify
  private string _value = string.Empty; // to specify

  private Transform _tr;
  private UISprite _frameSprite;

  private Drop _drop;
  private float _halfWidth;
  private float _finishTime;
  private bool _isFinished;

  public MiscDropItem() {
  }

  public override DropItem.Type GetDropItemType() {
    return DropItem.Type.Misc;
  }

  public void Init(MiscDropItemType miscDropItemType, string value, Vector3 spawnPos) {
    _miscDropItemType = miscDropItemType;
    _value = value;

    switch (_miscDropItemType) {
      case MiscDropItemType.PlayGuide:
        _tr = MainFrame._spriteObjPool.Acquire("PlayGuide", GameObjDepth._loot);
        _halfWidth = _tr.GetComponent<UISprite>().width / 2.0f;
        _frameSprite = _tr.GetComponent<UISprite>();
        break;
      case MiscDropItemType.Gold:
        _tr = BtResMgr._goldDropItemResources.RequireRes();
        _tr.GetComponent<SpriteAniCmpt>().SetAni("MiscObj", "Coin");
        _halfWidth = _tr.GetComponent<UISprite>().width / 2.0f;
        _frameSprite = _tr.GetComponent<UISprite>();
        // Only gold and gems get a finish time; the other kinds keep 0, which the expiry check in
        // Update skips, so they stay until collected.
        _finishTime = Time.time + Drop._delayTime1 + Balancing._dropItemLifeDur; // 15 seconds will be remained on map.
        break;
      case MiscDropItemType.Gem:
        _tr = BtResMgr._gemDropItemResources.RequireRes();
        // The gem's sprite is its first child, so both the size and the fading use that child.
        _halfWidth = _tr.GetChild(0).GetComponent<UISprite>().width / 2.0f;
        _frameSprite = _tr.GetChild(0).GetComponent<UISprite>();
        _finishTime = Time.time + Drop._delayTime1 + Balancing._dropItemLifeDur; // 15 seconds will be remained on map.
        break;
      case MiscDropItemType.Key:
        _tr = MainFrame._spriteObjPool.Acquire("Key", GameObjDepth._loot);
        _halfWidth= _tr.GetComponent<UISprite>().width / 2.0f;
        _frameSprite = _tr.GetComponent<UISprite>();
        break;
      default:
        Util.Assert(false);
        break;
    }

    _tr.localPosition = spawnPos;
    // The colour starts opaque; the fade in Update lowers its alpha later.
    _frameSprite.color = Color.white;
    _drop = new Drop(spawnPos, Drop._delayTime1);
  }

  public override void Uninit() {
    switch (_miscDropItemType) {
      case MiscDropItemType.PlayGuide: MainFrame._spriteObjPool.Release(_tr); break;
      case MiscDropItemType.Gold: BtResMgr._goldDropItemResources.ReturnRes(_tr); break;
      case MiscDropItemType.Gem: BtResMgr._gemDropItemResources.ReturnRes(_tr); break;
      case MiscDropItemType.Key: MainFrame._spriteObjPool.Release(_tr); break;
      default: Util.Assert(false); break;
    }
    _tr = null;
    _frameSprite = null;
  }

  public override bool IsFinished() {
    return _isFinished;
  }

  public override void Update() {
    Util.Assert(_isFinished == false);

    if (_drop != null) {
      _tr.localPosition = _drop.Update();
      if (_drop.IsFinished()) {
        _drop = null;
      }
    }

    if (_drop == null) {
      if (DropItem.IsHeroTouch(_tr.localPosition, _halfWidth)) {
        switch (_miscDropItemType) {
          // Here _value is a language key; for gold and gems it must parse as an integer amount.
          case MiscDropItemType.PlayGuide: MainFrame._battle._mainPage.SetBattleNotice(Db.GetLanguageStr(_value), 40, 5.0f); break;
          case MiscDropItemType.Gold: {
              // Gold is credited only when the play manager is a BattlePlayMgr; otherwise the
              // assert fires and nothing is added, though the sound still plays.
              BattlePlayMgr battlePlayMgr = MainFrame._battle._playMgr as BattlePlayMgr;
              Util.Assert(battlePlayMgr != null);
              if (battlePlayMgr != null) {
                battlePlayMgr.AddBattleAcquireGold(int.Parse(_value));
              }
              MainFrame._soundMgr.PlayFx(SoundMgr.FxType.GoldAcq);
            }
            break;
          case MiscDropItemType.Gem: {
              BattlePlayMgr battlePlayMgr = MainFrame._battle._playMgr as BattlePlayMgr;
              Util.Assert(battlePlayMgr != null);
              if (battlePlayMgr != null) {
                battlePlayMgr.AddBattleAcquireGem(int.Parse(_value));
              }
              MainFrame._soundMgr.PlayFx(SoundMgr.FxType.GemAcq);
            }
            break;
          case MiscDropItemType.Key:
            // Keys feed Box, which spends one per opening; the box info display is refreshed to
            // match.
            MainFrame._battle._keyCnt++;
            MainFrame._battle._mainPage.RefreshBoxInfo();
            break;
          default: Util.Assert(false); break;
        }

        _isFinished = true;
      } else {
        if (_finishTime > 0.0f) {
          // If no one is get item, item disappears after finish time.
          if (Time.time >= _finishTime) {
            _isFinished = true;
          } else {
            // Item fadeout, before disappeared.
            float remainedTime = _finishTime - Time.time;
            // This is the same one-second blink as the other drops, e.g. 4.25 s left gives fmod
            // 0.25 and alpha 0.6.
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
