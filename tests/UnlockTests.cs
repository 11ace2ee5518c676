/*
 * Checks the unlock rules as stages are cleared, and the frame events of SpriteAni. Each unlock
 * turns on only once the stage that grants it has been cleared, not when that stage becomes the
 * one being tried.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class UnlockTests
{
    [Fact]
    public void WhatAStageUnlocksOpensOnlyOnceThatStageIsCleared()
    {
        if (Fresh.Run(this)) return;
        Fresh.StartGame();

        Assert.True(Unlock.IsStageUnlocked(0));
        Assert.False(Unlock.IsStageUnlocked(1));
        Assert.False(Unlock.IsSkillUnlocked(1021));
        Assert.False(Unlock.IsEqItemUnlocked(EqItemId.Drone1));
        Assert.False(Unlock.IsEqItemSlotUnlocked());
        Assert.False(Unlock.IsMovePhaseUnlocked());
        Assert.Empty(Unlock.GetUnlockedUpgItemIdList());

        int skillStage = ClearReward.GetSkillUnlockClearStageNo(1021);
        // This clears up to skillStage - 1. That stage can now be played, but its skill stays
        // locked until the stage itself is cleared.
        Fresh.ClearStagesBelow(skillStage);
        Assert.True(Unlock.IsStageUnlocked(skillStage));
        Assert.False(Unlock.IsStageUnlocked(skillStage + 1));
        Assert.False(Unlock.IsSkillUnlocked(1021));
        Fresh.ClearStagesBelow(skillStage + 1);
        Assert.True(Unlock.IsSkillUnlocked(1021));

        Fresh.ClearStagesBelow(ClearReward._eqItemSlotUnlockClearStageNo + 1);
        Assert.True(Unlock.IsEqItemSlotUnlocked());

        // Each call hands out its own list: the drop code removes from it.
        List<UpgItemId> upgItemIds = Unlock.GetUnlockedUpgItemIdList();
        Assert.NotEmpty(upgItemIds);
        upgItemIds.Clear();
        Assert.NotEmpty(Unlock.GetUnlockedUpgItemIdList());

        Assert.False(Unlock.IsInfiniteModeUnlocked());
        // Clearing everything below the infinity stage unlocks infinite mode. A new UnlockState
        // then has the move phase but not the artefact.
        Fresh.ClearStagesBelow(Const.INFINITY_STAGE_NO);
        Assert.True(Unlock.IsInfiniteModeUnlocked());
        Assert.True(new UnlockState()._movePhase);
        Assert.False(new UnlockState()._artefact);
    }

    [Fact]
    public void SpriteAniRaisesEachFireEventOnceOnItsSprite()
    {
        if (Fresh.Run(this)) return;
        Fresh.StartGame();

        // Three sprites over 0.3 s, with one source frame each.
        var aniInfo = new AniInfo();
        aniInfo._totalDur = 0.3f;
        aniInfo._sprites.AddRange(new[] { "a", "b", "c" });
        aniInfo._sourceFrames.AddRange(new[] { 1, 1, 1 });
        aniInfo.Init();
        var ani = new SpriteAni();
        ani.Init(new GameObject("Sprite").AddComponent<UISprite>(), aniInfo);
        var fired = new List<string>();
        // SpriteSet events are left out. Every other event is recorded with the sprite index at
        // which it fired.
        ani._spriteAniEventHandelr = (e, a) =>
        {
            if (e != SpriteAni.SpriteAniEvent.SpriteSet)
                fired.Add(e + "@" + a._curSpriteIdx);
        };

        ani.Activate(0, false);
        // At most 30 steps, stopping early once the animation ends.
        for (int frame = 0; frame < 30 && ani._isActive; frame++)
        {
            Engine.Step();
            ani.Update();
        }

        // Each of the three events fires exactly once at each sprite index 0 to 2, and End fires
        // once, at index 3, past the last sprite.
        foreach (string e in new[] { "SpriteBegin", "IndexChange", "Update" })
        {
            for (int idx = 0; idx < 3; idx++)
                Assert.Single(fired, e + "@" + idx);
        }
        Assert.Single(fired, "End@3");
    }
}
