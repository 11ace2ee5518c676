/*
 * Abstract base shared by characters and other damageable objects. It gives each instance a unique
 * id and declares the body, team, life, update and hit-reaction members that battle code calls
 * without knowing the concrete type.
 */
using System.Collections.Generic;
using UnityEngine;
using g3;
using System;

public abstract class DamageableEntity // Character, SealStone, Box.
{
    public enum Type
    {
        Walker = 0,
        Flyer,
        SealStone,
        Box,
    }

    /// <summary>
    /// Incremented on every construction, starting at 1, so no instance gets 0, the invalid id.
    /// </summary>
    private static int s_nextInstanceId = 1; // "0":invalid.
    public int _instanceId = s_nextInstanceId++;
    public const int _invalidInstanceId = 0;
    protected bool _isHero;

    public bool IsDead() { return !IsAlive(); }

    public abstract DamageableEntity.Type GetDamageableEntityType();
    public abstract Transform GetTransform();
    /// <summary>
    /// Adds half the body height because the position is the bottom center.
    /// </summary>
    public Vector3 GetBodyCenterLocalPos() // 기존의 Transform.localPosition은 하단 중앙이며 Bottom Pivot.
    {
        Transform tr = GetTransform();
        return tr.localPosition + new Vector3(0, GetBodyHeight() / 2, 0);
    }
    public abstract UISprite GetUISprite();
    public abstract List<BoxCollider2D> GetBodyBoxColList();
    public abstract float GetBodyWidth();
    public abstract float GetBodyHeight();
    public abstract Team GetTeam();
    public bool IsHero() { return _isHero; }
    /// <summary>
    /// IsHero reads a flag set in Init while IsMonster checks the team, so the two are independent
    /// tests.
    /// </summary>
    public bool IsMonster() { return GetTeam() == Team.Monster; }
    public abstract bool IsAlive();
    public abstract void Uninit();
    public abstract void Update();
    public abstract void SetDamage(Character attacker, int damage, bool isCritical = false, bool isSelfExploded = false);
    public abstract void Setknockback(int kbackLv, float kbackDist);
    public abstract void SetStiff(int stiffLv, float stiffDur, bool accumulate = false);
}
