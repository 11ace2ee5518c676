/*
 * Places a pooled seal stone model at a spawn position and slows its nested animator to one
 * sixtieth speed; Uninit returns the model to the pool.
 */
using UnityEngine;

public class SealStone {
    public Transform _tr;

    public SealStone() {
    }

    public void Init(Vector3 spawnPos) {
        _tr = BtResMgr._sealStoneResources.RequireRes();
        _tr.localPosition = spawnPos;

        Animator animator = _tr.GetChild(0).GetChild(0).GetComponent<Animator>();
        animator.speed = 1f / 60f;
    }

    public void Uninit() {
        BtResMgr._sealStoneResources.ReturnRes(_tr);
        _tr = null;
    }

    public void Update() {
    }
}
