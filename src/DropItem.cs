/*
 * Base for items lying on the battle field; each kind reports its Type and is driven by Update
 * until IsFinished, then released with Uninit. IsHeroTouch is the shared pickup test: a live hero
 * whose body centre lies closer than half its width plus the item radius.
 */
using UnityEngine;

public abstract class DropItem {
  public enum Type {
    Equipment = 0, LocalBuff, Upgrade, Misc
  }

  public abstract DropItem.Type GetDropItemType();
  public abstract void Uninit();
  public abstract bool IsFinished();
  public abstract void Update();
  public static bool IsHeroTouch(Vector3 itemLocalPos, float itemRadius) {
    if ((MainFrame._battleObjMgr._hero != null) && MainFrame._battleObjMgr._hero.IsAlive()) {
      Vector3 heroCenterLocalPos = MainFrame._battleObjMgr._hero.GetBodyCenterLocalPos();
      float heroBodyHalfWidth = MainFrame._battleObjMgr._hero.GetBodyWidth() / 2.0f;
      if ((heroCenterLocalPos - itemLocalPos).magnitude < (heroBodyHalfWidth + itemRadius)) {
        return true;
      }
    }
    return false;
  }
}
