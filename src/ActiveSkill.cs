/*
 * Builds skills from a text that holds a type name followed by a JSON object, and sets out the
 * calls every skill kind must answer. Create splits the text at its first '{' and picks the
 * subclass whose name matches the prefix. That subclass parses the JSON in Init and keeps the
 * owner character. A caller then uses Start with an attack speed multiplier, calls Update each
 * frame, forwards sprite animation events to HandleSpriteAniEvent, and calls Finish to end the
 * skill. Each instance takes a serial id from a shared static counter.
 */
using UnityEngine;

public abstract class ActiveSkill {
    /// <summary>
    /// Values match the subclasses one to one, and each subclass returns its own value from
    /// GetSkillType.
    /// </summary>
    public enum Type {
        HorProjAtk = 0,
        DashAtk,
        Drone1Atk,
        Drone2Atk,
        OrcLungeAtk,
        RosePollenAtk,
        DinoFlameAtk,
        ZbirdSonicAtk,
        SwordHailAtk,
        OldmArrowAtk,
        ParabolaProjAtk,
        CowBarrelAtk,
        BeeNeedleAtk,
        BirdBarrelAtk
    }
    /// <summary>
    /// The counter starts at 1 and is bumped as each instance initializes its field, so ids run 1,
    /// 2, 3 in creation order across all skill kinds.
    /// </summary>
    static int s_nextSkillInstanceId = 1;
    public int _skillInstanceId = s_nextSkillInstanceId++;

    public static ActiveSkill Create(Character owner, string skillData) {
        // For the text HorProjAtk{"cooltime":2}, type becomes HorProjAtk and jsonStr becomes the
        // part from the brace on. A text without '{' makes IndexOf return -1, and Substring
        // throws.
        string type = skillData.Substring(0, skillData.IndexOf('{'));
        string jsonStr = skillData.Substring(skillData.IndexOf('{'));
        if (type == "HorProjAtk") {
            HorProjAtk skill = new HorProjAtk();
            skill.Init(owner, jsonStr);
            return skill;
        } else if (type == "DashAtk") {
            DashAtk skill = new DashAtk();
            skill.Init(owner, jsonStr);
            return skill;
        } else if (type == "Drone1Atk") {
            Drone1Atk skill = new Drone1Atk();
            skill.Init(owner, jsonStr);
            return skill;
        } else if (type == "Drone2Atk") {
            Drone2Atk skill = new Drone2Atk();
            skill.Init(owner, jsonStr);
            return skill;
        } else if (type == "OrcLungeAtk") {
            OrcLungeAtk skill = new OrcLungeAtk();
            skill.Init(owner, jsonStr);
            return skill;
        } else if (type == "RosePollenAtk") {
            RosePollenAtk skill = new RosePollenAtk();
            skill.Init(owner, jsonStr);
            return skill;
        } else if (type == "DinoFlameAtk") {
            DinoFlameAtk skill = new DinoFlameAtk();
            skill.Init(owner, jsonStr);
            return skill;
        } else if (type == "ZbirdSonicAtk") {
            ZbirdSonicAtk skill = new ZbirdSonicAtk();
            skill.Init(owner, jsonStr);
            return skill;
        } else if (type == "SwordHailAtk") {
            SwordHailAtk skill = new SwordHailAtk();
            skill.Init(owner, jsonStr);
            return skill;
        } else if (type == "OldmArrowAtk") {
            OldmArrowAtk skill = new OldmArrowAtk();
            skill.Init(owner, jsonStr);
            return skill;
        } else if (type == "ParabolaProjAtk") {
            ParabolaProjAtk skill = new ParabolaProjAtk();
            skill.Init(owner, jsonStr);
            return skill;
        } else if (type == "CowBarrelAtk") {
            CowBarrelAtk skill = new CowBarrelAtk();
            skill.Init(owner, jsonStr);
            return skill;
        } else if (type == "BeeNeedleAtk") {
            BeeNeedleAtk skill = new BeeNeedleAtk();
            skill.Init(owner, jsonStr);
            return skill;
        } else if (type == "BirdBarrelAtk") {
            BirdBarrelAtk skill = new BirdBarrelAtk();
            skill.Init(owner, jsonStr);
            return skill;
        } else {
            // An unknown prefix reaches the assertion with the full text, then falls through to
            // return null.
            Util.Assert(false, skillData);
        }
        return null;
    }

    public abstract Type GetSkillType();
    public abstract void Uninit();
    public abstract void Update();
    public abstract float GetRemainedCooltime();
    /// <summary>
    /// Exact comparison with zero works because BeeNeedleAtk and BirdBarrelAtk clamp the remaining
    /// time at 0 with Mathf.Max.
    /// </summary>
    public bool IsCooltimeFinished() {
        return GetRemainedCooltime() == 0f;
    }
    public virtual bool IsHitable() {
        return true;
    }
    /// <summary>
    /// Gives subclasses access to Skill.CalcFinalCooltime through the base class.
    /// </summary>
    protected static float CalcFinalCooltime(float baseCooltime, float atkSpeedMul) {
        return Skill.CalcFinalCooltime(baseCooltime, atkSpeedMul);
    }
    public abstract void Start(float atkSpeedMul);
    /// <summary>
    /// isKnockbackFinish defaults to false, so the plain Finish() calls made when an animation ends
    /// pass false.
    /// </summary>
    public abstract void Finish(bool isKnockbackFinish = false);
    public abstract void HandleSpriteAniEvent(SpriteAni.SpriteAniEvent spriteAniEvent, SpriteAni spriteAni);
}
