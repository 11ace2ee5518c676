/*
 * Holds one character's active buffs, removes them when Time.time passes their finish time, and
 * sums their levels on request. ApplyBuff creates or refreshes a buff from a drop item, matched by
 * its instance id. AddBuff always creates a new buff with a fresh id and no circle.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuffMgr {
    public void Init(Character owner) {
        _owner = owner;
    }
    public void Uninit() {
        for (int i = 0; i < _buffList.Count; i++) {
            _buffList[i].Uninit();
        }
        _buffList.Clear();
    }

    public void ApplyBuff(LocalBuffDropItem fieldItem, float finishTime) {

        // If this drop item was already applied, only its finish time is reset, so picking it up
        // again extends the buff rather than stacking it.
        for (int i = 0; i < _buffList.Count; i++) {
            if (_buffList[i]._buffInstanceId == fieldItem._buffInstanceId) {
                _buffList[i]._finishTime = finishTime;
                return;
            }
        }

        Buff buff = new Buff();
        buff.Init(this, fieldItem._buffInstanceId, fieldItem._color);
        for (int i = 0; i < fieldItem._buffDataList.Count; i++) {
            buff.AddBuff(fieldItem._buffDataList[i]._buffType, fieldItem._buffDataList[i]._buffLv);
        }
        buff._finishTime = finishTime;
        _buffList.Add(buff);
    }

    public void AddBuff(UpgItemId buffType, int buffLv, float dur) {
        Buff buff = new Buff();
        buff.Init(this, Buff.GenerateBuffInstanceId(), Color.clear);
        buff.AddBuff(buffType, buffLv);
        buff._finishTime = Time.time + dur;
        _buffList.Add(buff);
    }
    public void Update() {
        // The loop runs backwards so RemoveAt doesn't skip the following buff.
        for (int i = _buffList.Count - 1; i >= 0; i--) {
            Buff buff = _buffList[i];
            if (Time.time >= buff._finishTime) {
                buff.Uninit();
                _buffList.RemoveAt(i);
            } else {
                buff.Update();
            }
        }
    }
    public int GetBuffLv(UpgItemId buffType) {
        // Levels add across buffs: two active level-5 buffs of one type give 10, and a type no
        // buff has gives 0.
        int lv = 0;
        for (int i = 0; i < _buffList.Count; i++) {
            if (_buffList[i]._buffLvDict.ContainsKey(buffType)) {
                lv += _buffList[i]._buffLvDict[buffType];
            }
        }
        return lv;
    }

    public Character _owner;
    public List<Buff> _buffList = new List<Buff>();
}
