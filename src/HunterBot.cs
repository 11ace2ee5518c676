/*
 * Makes a monster walker pace back and forth. With no move direction it starts walking toward the
 * hero, or right when there is no live hero. While moving, it turns around when its x position did
 * not change since the last unpaused frame. _prevLocalPos carries that position from one Update to
 * the next.
 */
using UnityEngine;

public class HunterBot : Bot {

    private Walker _self;

    // 이동 없음 방식으로 멈춰있는지 체크하기 위해
    private Vector3 _prevLocalPos = Vector3.zero;

    public HunterBot() {
    }

    public void Init(Character self) {
        Util.Assert(self.GetDamageableEntityType() == DamageableEntity.Type.Walker);
        Util.Assert(self.GetTeam() == Team.Monster);

        this._self = self as Walker;

        this._prevLocalPos = this._self._tr.localPosition;
    }

    public override void Uninit() {
    }

    public override void Update() {
        if (this._self.IsDead())
            return;

        if (this._self._moveDir == 0f) {
            // 방향 초기화
            float dirX = 1f;

            Walker hero = MainFrame._battleObjMgr._hero;
            if (hero != null && hero.IsAlive()) {
                dirX = this._self._tr.localPosition.x < hero._tr.localPosition.x ? 1f : -1f;
            }

            this._self.Move(dirX, true, false);
        } else {
            if (!MainFrame._battle.IsPause()) {
                // 이동 없음 방식으로 멈춰있는 것 방지
                Vector3 curLocalPos = this._self._tr.localPosition;
                // An unchanged x means the walker was blocked. Turning is skipped while it is
                // still rising in midair, so a jump is not reversed halfway up, but it is allowed
                // on the ground or while falling.
                if (curLocalPos.x == this._prevLocalPos.x) {
                    if (!this._self._isMidair ||
                        (this._self._isMidair && this._self._yVelocity < 0f)) {
                        float dirX = this._self._moveDir == 1f ? -1f : 1f;
                        this._self.Move(dirX, true, false);
                    }
                }
                // Updated only when the game is not paused, so time spent paused is never read as
                // being stuck.
                this._prevLocalPos = curLocalPos;
            }
        }
    }

}
