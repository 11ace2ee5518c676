/*
 * A chest that falls into place, then opens when the hero comes close while the battle holds at
 * least one key. Init takes a pooled sprite named after the box type and starts a short Drop.
 * Update follows that drop each frame and checks for opening only once it has landed. Opening
 * spends one key, swaps to the opened sprite and drops an item above the box. The box becomes
 * Finished three seconds later, and Uninit returns the sprite to the pool.
 */
using UnityEngine;

public class Box {
  public enum BoxType {
    Invalid = 0, Box, Treasure
  }

  public enum State {
    Invalid = 0, Closed, Opened, Finished
  }

  private BoxType _type;
  public State _state;
  private float _finishTime; // Box gets finished after opened for this much period.

  public Transform _tr; // in order to get certain position to appear item.
  public UISprite _uiSprite;
  private float _boxWidth;

  private Drop _drop;

  public void Init(BoxType boxType, Vector3 localPos) {
    _type = boxType;

    _state = State.Closed;

    _tr = MainFrame._spriteObjPool.Acquire(boxType.ToString(), GameObjDepth._box);
    _uiSprite = _tr.GetComponent<UISprite>();
    _boxWidth = _uiSprite.width;

    _tr.localPosition = localPos;

    _drop = new Drop(localPos, Drop._delayTime1);
  }

  public void Uninit() {
    _uiSprite = null;
    MainFrame._spriteObjPool.Release(_tr);
    _tr = null;
  }

  public void Update() {
    if (_drop != null) {
      _tr.localPosition = _drop.Update();
      if (_drop.IsFinished()) {
        _drop = null;
      }
    }

    if (_drop == null) {
      if (_state == State.Closed) {
        if (MainFrame._battle._keyCnt > 0 && MainFrame._battleObjMgr._hero.IsAlive()) {
          Vector3 heroLocalPos = MainFrame._battleObjMgr._hero._tr.localPosition;
          float heroHalfBodyWidth = MainFrame._battleObjMgr._hero.GetBodyWidth() / 2.0f;
          // Touch test uses centre distance below the full box width plus half the hero width,
          // e.g. box 40 and hero 30 gives a reach under 55.
          if ((heroLocalPos - _tr.localPosition).magnitude < _boxWidth + heroHalfBodyWidth) {
            _state = State.Opened;
            _finishTime = Time.time + 3.0f;
            switch (_type) {
              case BoxType.Box: _uiSprite.spriteName = "box2"; break;
              case BoxType.Treasure: _uiSprite.spriteName = "treasure2"; break;
              default: Util.Assert(false); break;
            }
            BtItemDropMgr.DropItem(_tr.localPosition + new Vector3(0.0f, _boxWidth / 2.0f, 0.0f));
            MainFrame._battle._keyCnt--;
            MainFrame._battle._mainPage.RefreshBoxInfo();
          }
        }
      } else if (_state == State.Opened) {
        if (Time.time > _finishTime) {
          _state = State.Finished;
        }
      }
    }
  }

  public bool IsFinished() {
    return _state == State.Finished;
  }
}
