/*
 * Declares the calls every projectile kind answers: type, owner id, active state, per-frame Update
 * and Deactivate.
 */
using UnityEngine;

public abstract class Projectile {
    public enum Type {
        Hor = 0,
        Chase,
        Parabola
    }
    public abstract Type GetProjectileType();
    public abstract int GetOwnerCharacterInstanceId();
    public abstract bool IsActive();
    public abstract void Deactivate();
    public abstract void Update();
}
