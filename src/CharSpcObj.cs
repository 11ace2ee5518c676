/*
 * Abstract base for special battle objects: each reports its kind and offers per-frame Update,
 * IsFinished and Uninit.
 */
using UnityEngine;

public abstract class CharSpcObj {
    public enum Type {
        SwordHail,
        OldmArrow,
        RosePollen,
        ZbirdSonic,
        BirdBarrel,
        Hammer,
    }
    public abstract Type GetCharSpcObjType();
    public abstract void Uninit();
    public abstract bool IsFinished();
    public abstract void Update();
}
