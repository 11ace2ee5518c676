/*
 * Defines the shared base for battle characters. Init reads per-character rows from the character
 * and monster-level tables, takes a pooled model and sizes it, then builds the equipment, upgrade,
 * buff, stat, skill, basic-attack and bot helpers that Update ticks every frame. Combat runs
 * through Attack, which starts an ActiveSkill that later calls HandleSkillFinish, and through
 * SetDamage, which lowers _hp, shows damage numbers and HP bars, and on death ends the skill and
 * reports to the play manager. A boss periodically raises an action-speed level on monsters of its
 * spawn phase, which feeds the move and attack speed multipliers. Uninit returns pooled objects
 * and tears the helpers down, and subclasses supply movement, stiffness, knockback and animation
 * choice.
 */
using System.Collections.Generic;
using g3;
using UnityEngine;
using System;

public abstract class Character : DamageableEntity
{
    /// <summary>
    /// Row key into the character table. CalcAtk and Init also compare it against literal ids to
    /// pick special cases.
    /// </summary>
    public string _chId = string.Empty;
    public int _lv = 1;
    public CharAniMgr _aniMgr;
    public Transform _tr;                       // 캐릭터 게임 세상 개체.
    public Team _team = Team.Monster;           // 편
    public UISprite _uiSprite;                  // 외모.
    public float _bodyWidth;                    // 바디 길이.
    public float _bodyHeight;                   // 바디 높이.
    public float _bodyRadius;                   // 바디 반지름.
    public float _srcDir = 1;                   // 초기 방향.
	protected CharDamageEffect _charDamageEffect;   // 캐릭터 Damage Red 효과.
    /// <summary>
    /// Filled in Init from the children of the model's "BodyBoxCols" node. It stays empty if that
    /// node is missing.
    /// </summary>
    public List<BoxCollider2D> _bodyBoxColList = new List<BoxCollider2D>();
    public Character _parentCharacter;          // 소환할 때 소환자. 드론의 경우는 드론 생산자.
    public EqItemMgr _eqItemMgr;                // 장비 매니저.
    public UpgradeMgr _upgradeMgr;              // 업그레이드 정보 매니저.
    public BuffMgr _buffMgr;                    // 버프의 시작, 진행, 종료.
    public OverallValue _overallValue;          // (장비, 스킬, 버프) 적용한 현재 총 스탯 정보.
    public List<ActiveSkill> _skillList = new List<ActiveSkill>();      // 스킬1, 스킬2, ... .
    public List<PassiveSkill> _passiveSkillList = new List<PassiveSkill>();
    /// <summary>
    /// Non-null while a skill runs. Attack will not start another skill and SetCharDir will not
    /// turn until HandleSkillFinish or death clears it.
    /// </summary>
    public ActiveSkill _curSkill;               // current skill.
    public int _maxHp;
    public int _hp;
    public float _remainedImmuneDur;    // Hero3 Down, Execute 스킬 스턴 효과를 부여하기 위한 시간 예약분.2021.3.25
    /// <summary>
    /// Last immune state applied to the sprite, so Update recolors only when immunity starts or
    /// ends.
    /// </summary>
    private bool _prevIsImmune;
    public int _basicAtk;                       // 기본 공격력.
    public int _criticalPctg;                   // 치명타 확률.
    /// <summary>
    /// Current facing, +1 or -1 as SetCharDir asserts. It is multiplied with _srcDir into the
    /// model's x scale.
    /// </summary>
    public float _charDir = 1f;
    public float _baseMoveVelocity;             // 기본 이동 속도.
    public const float kRunAniPlaySpeedMax = 2f;
    public float _jumpVelocity;         // 점프 속도.
    public float _moveDir = 0;
    /// <summary>
    /// Anchor position and start time of the current group of damage numbers. The list holds the
    /// texts shown in that group, and SetDamage starts a new group when either value drifts too
    /// far.
    /// </summary>
    private Vector3 _damageTextBasePos = Vector3.zero;
    private float _damageTextBaseTime;
    private List<DamageText> _damageTextCmptList = new List<DamageText>();
    public List<CharSpcObj> _charSpcObjList = new List<CharSpcObj>();
    public Bot _bot;
    /// <summary>
    /// Created in Init only for the Hero2 hero. Update ticks it and Uninit tears it down when
    /// present.
    /// </summary>
    public Hero2BasicAtk _heroNo2Atk;

    protected Character()
    {
    }
 
    public override Transform GetTransform()
    {
        return _tr;
    }
 
    public override UISprite GetUISprite()
    {
        return _uiSprite;
    }

    public override List<BoxCollider2D> GetBodyBoxColList()
    {
        return _bodyBoxColList;
    }

    public override float GetBodyWidth()
    {
        return _bodyWidth;
    }

    public override float GetBodyHeight()
    {
        return _bodyHeight;
    }

    public override Team GetTeam()
    {
        return _team;
    }

    public override bool IsAlive()
    {
        return _hp > 0;
    }

    /// <summary>
    /// Each full 100 percent of the combined crit chance adds one guaranteed step, the remainder is
    /// rolled on 0..99, and the result is capped at 2. For example 130 percent gives 2 from the
    /// loop and the 30 percent roll could make 3, but the cap returns 2. A chance of 0 always
    /// returns 1.
    /// </summary>
    public int GetCriMul(int criPctgAdd = 0)
    {
        int criPctg = _criticalPctg + _overallValue.GetValue(UpgItemId.CharCrit) + criPctgAdd;
        int criMul = 1;

        while (criPctg >= 100)
        {
            criMul++;
            criPctg -= 100;
        }

        if (criPctg > 0 && Util.RandomIntMaxInclusive(0, 99) < criPctg)
        {
            criMul++;
        }

        return Math.Min(criMul, 2);
    }

    /// <summary>
    /// Scales the attack by rate and crit multiplier in float, then truncates toward zero. For
    /// example srcAtk 45, rate 1.5 and criMul 2 give 135, while srcAtk 3 with rate 0.3 gives 0.9,
    /// which is returned as 0.
    /// </summary>
    public static int GetAtkValue(int srcAtk, float rate, int criMul = 1)
    {
        Util.Assert(criMul >= 1);

        float atk = srcAtk * rate;
        atk *= criMul;
        int atkInt = (int)atk;
        return atkInt;
    }

    /// <summary>
    /// Instance form that starts from this character's own CalcAtk, so drone and passive-skill
    /// bonuses apply.
    /// </summary>
    public int GetAtkValue(float rate = 1f, int criMul = 1)
    {
        return GetAtkValue(CalcAtk(), rate, criMul);
    }

    private float _bossActionSpeedIncreaseTime; // Boss 몬스터 Update에서 설정.
    private Transform _bossIconTr = null;
    public int _actionSpeedIncreaseLv = 0;
    /// <summary>
    /// Grows linearly with the level set by SetActionSpeedIncreaseLv and is exactly 1 at level 0.
    /// </summary>
    public float _actionSpeedRate { get { return 1f + Balancing._actionSpeedRateAddPerActSpeedIncreaseLv * _actionSpeedIncreaseLv; } }

    /// <summary>
    /// Subclasses override this to report a falling walker. CalcMoveVelocityMul then adds 10
    /// percentage points of speed.
    /// </summary>
    public virtual bool IsWalkerMidAirDropping()
    {
        return false;
    }

    /// <summary>
    /// Returns a multiplier on _baseMoveVelocity. The action-speed level becomes a ratio of boosted
    /// to base velocity, and stat percentages are added on top. For example a ratio of 1.2 with +15
    /// move speed and 5 decrease gives (120 + 10) / 100 = 1.3.
    /// </summary>
    public float CalcMoveVelocityMul()
    {
        float moveSpeedIncPctg = _overallValue.GetValue(UpgItemId.CharMoveSpeed);
        moveSpeedIncPctg -= _overallValue.GetValue(UpgItemId.CharMoveSpeedDecrease);
        if (IsWalkerMidAirDropping())
        {
            moveSpeedIncPctg += 10;
        }
        float actionSpeedRate = 1;
        // Avoids dividing by zero for characters with no base velocity, which keep a ratio of 1.
        if (_baseMoveVelocity > 0)
        {
            actionSpeedRate = (_baseMoveVelocity + Balancing._moveVelocityAddPerActSpeedIncreaseLv * _actionSpeedIncreaseLv) / _baseMoveVelocity;
        }
        float moveVelocityMul = (actionSpeedRate * 100 + moveSpeedIncPctg) / 100f;
        return moveVelocityMul;
    }

    public virtual float CalcFinalMoveVelocity()
    {
        float moveVelocityMul = CalcMoveVelocityMul();
        return _baseMoveVelocity * moveVelocityMul;
    }

    /// <summary>
    /// Same shape as the move multiplier but uses _actionSpeedRate directly: a rate of 1 with +25
    /// percent gives 1.25. Attack applies it only to skill index 0.
    /// </summary>
    public float CalcBasicAtkSpeedMul()
    {
        float atkSpeedIncPctg = _overallValue.GetAtkSpeedIncreasePctg();
        float atkSpeedMul = (_actionSpeedRate * 100 + atkSpeedIncPctg) / 100f;
        return atkSpeedMul;
    }

    /// <summary>
    /// Drones derive their attack from the summoning hero's CalcAtk, so they follow that hero's
    /// bonuses. Other characters start from _basicAtk and add the summed atkAddPctg of every
    /// AttackPower passive skill.
    /// </summary>
    public int CalcAtk()
    {
        if (_chId == "Drone1")
        {
            Util.Assert(_parentCharacter != null && _parentCharacter._instanceId != _instanceId && _parentCharacter.IsHero());

            // Drone1 takes 20 percent of its parent's attack, truncated, so a parent at 250 yields
            // 50.
            int add = 20;
            float addRate = (float)add / 100;
            int dronAtk = (int)(_parentCharacter.CalcAtk() * addRate);

            int atkPowerIncPctg = 0; // Drone1의 공격력 증가 방법.
            Util.Assert(atkPowerIncPctg >= 0);
            if (atkPowerIncPctg > 0)
            {
                float rate = (atkPowerIncPctg + 100) / 100f;
                dronAtk = (int)(dronAtk * rate);
            }

            return dronAtk;
        }
        else if (_chId == "Drone2")
        {
            Util.Assert(_parentCharacter != null && _parentCharacter._instanceId != _instanceId && _parentCharacter.IsHero());

            // Drone2 takes 40 percent, so a parent at 250 yields 100.
            int add = 40;
            float addRate = (float)add / 100;
            int dronAtk = (int)(_parentCharacter.CalcAtk() * addRate);

            int atkPowerIncPctg = 0; // Drone2의 공격력 증가 방법.
            Util.Assert(atkPowerIncPctg >= 0);
            if (atkPowerIncPctg > 0)
            {
                float rate = (atkPowerIncPctg + 100) / 100f;
                dronAtk = (int)(dronAtk * rate);
            }

            return dronAtk;
        }
        else
        {
            int atkVal = _basicAtk;

            int atkPowerIncPctg = 0;
            // Percentages from several AttackPower passives add rather than compound: 10 and 15 on
            // a base of 100 give 125.
            for (int n = 0; n < _passiveSkillList.Count; n++)
            {
                if (_passiveSkillList[n].GetSkillType() == PassiveSkill.Type.AttackPower)
                {
                    atkPowerIncPctg += (_passiveSkillList[n] as AttackPower)._setting.atkAddPctg;
                }
            }
            if (atkPowerIncPctg > 0)
            {
                atkVal = (int)(atkVal * ((100 + atkPowerIncPctg) / 100f));
            }

            return atkVal;
        }
    }

    /// <summary>
    /// Reads the grade passed into Init, not a table column.
    /// </summary>
    public bool IsBossMonster()
    {
        return _monsterGrade == MonsterGrade.Boss;
    }

    public enum MonsterGrade
    {
        Invalid = 0,
        Low,
        Mid,
        Boss
    }

    /// <summary>
    /// Shared by a boss and the monsters it summons. Boss speed-ups and inherited levels match on
    /// this number.
    /// </summary>
    public int _monsterSpawnPhaseNo;
    public MonsterGrade _monsterGrade;

    /// <summary>
    /// Must run before the first Update, because it creates every helper that Update and Uninit
    /// dereference. The parent is stored first because CowBarrel sizing and drone attack read it.
    /// </summary>
    public virtual void Init(string chId, int lv, Team team, int monsterSpawnPhaseNo, MonsterGrade monsterGrade, Vector3 spawnLocalPos
        , bool isHero, List<EqItemId> eqItemIdList, Character parent)
    {
        _parentCharacter = parent;

        _chId = chId;
		_lv = lv;
		_team = team;
        _monsterSpawnPhaseNo = monsterSpawnPhaseNo;
        _isHero = isHero;
        _monsterGrade = monsterGrade;
        // Each flag is read with false passed as the default argument.
        _hideHpBar = Db.GetBool(Table.Name.character, _chId, "hide_hp_bar", false);
        _isStiffImmune = Db.GetBool(Table.Name.character, _chId, "is_stiff_immune", false);
        _isKbackImmune = Db.GetBool(Table.Name.character, _chId, "is_kback_immune", false);

        // 체력.
        if (_team == Team.Hero)
        {
            // The hero gets HP and attack from the balancing values. Any other hero-team character
            // gets 1 for both.
            if (IsHero())
            {
                _maxHp = Balancing._heroInitialMaxHp;
                _basicAtk = Balancing._hero2BaseAtk;
            }
            else
            {
                _maxHp = 1;
                _basicAtk = 1;
            }
        }
        else
        {
            Util.Assert(_team == Team.Monster);
            // Monster HP is the level row's value scaled by the character's hp_rate and truncated,
            // e.g. 1000 × 1.5 = 1500.
            _maxHp = Db.GetInt(Table.Name.monster_lv, _lv.ToString(), "monster_hp");
            float hpRate = Db.GetFloat(Table.Name.character, _chId, "hp_rate");
            _maxHp = (int)(_maxHp * hpRate);

            _basicAtk = 1;
        }
        _hp = _maxHp;

        // 치명타.
        _criticalPctg = Config._baseCriticalPctg;

        // Boss-grade monsters read a separate velocity column.
        _baseMoveVelocity = Db.GetFloat(Table.Name.character, _chId, IsBossMonster() ? "boss_move_velocity" : "move_velocity");
		_jumpVelocity = Db.GetFloat(Table.Name.character, _chId, "jump_velocity");
		_srcDir = Db.GetFloat(Table.Name.character, _chId, "src_dir");
		_charDir = _srcDir;

        // 외모.
        string sampleName = Db.GetStr(Table.Name.character, _chId, "sample_name"); // CharacterStepGI 용.
        // Walkers and flyers use separate depth layers per team, and non-boss monsters use the
        // next layer up.
        int layer = 0;
        if (team == Team.Hero)
        {
            layer = (GetDamageableEntityType() == DamageableEntity.Type.Walker) ? GameObjDepth._hero : GameObjDepth._heroFlyer; // HeroWalkerModel : HeroFlyerModel
        }
        else
        {
            Util.Assert(team == Team.Monster);
            layer = (GetDamageableEntityType() == DamageableEntity.Type.Walker) ? GameObjDepth._monster : GameObjDepth._monsterFlyer; // MonsterWalkerModel : MonsterFlyerModel
            if (!IsBossMonster()) layer += 1; // MonsterWalkerModelWithMap : MonsterFlyerModelWithMap
        }
        // The pooled model belongs to this character until Uninit releases it.
        _tr = MainFrame._charModelPool.Acquire(sampleName, layer);

        _uiSprite = _tr.GetComponent<UISprite>();
        // A bottom pivot is required because GetBounds and GetBodyCenterLocalPos treat
        // localPosition as the bottom center.
        Util.Assert(_uiSprite.pivot == UIWidget.Pivot.Bottom);

        // _bodyBoxColList.
        Transform bodyBoxColsTr = _tr.Find("BodyBoxCols");
        // Colliders are added in child order. Without the node the list stays empty, and
        // GetBodyWidthHeight then leaves the body sizes unchanged.
        if (bodyBoxColsTr != null)
        {
            for (int n = 0; n < bodyBoxColsTr.childCount; n++)
            {
                Transform child = bodyBoxColsTr.GetChild(n);
                BoxCollider2D boxCol = child.GetComponent<BoxCollider2D>();
                _bodyBoxColList.Add(boxCol);
            }
        }

        // 스폰될 장소 배치.
        _tr.localPosition = spawnLocalPos;

        // 애니메이션.
        string aniObjectName = Db.GetStr(Table.Name.character, _chId, "ani_object_name");
        _aniMgr = new CharAniMgr();
        // Animation events go to HandleSpriteAniEvent, which forwards them to the running skill.
        _aniMgr.Init(_tr.GetComponent<UISprite>(), aniObjectName, HandleSpriteAniEvent);

        // 스프라이트 너비.
        int spriteWidth;
        // CowBarrel copies the width of the parent's "CowBarrel" child sprite instead of the table
        // width, so a parent is required.
        if (_chId == "CowBarrel") // SpriteWidth보다 권위 있는 BodyWidth 계산.
        {
            Util.Assert(_parentCharacter != null);
            spriteWidth = _parentCharacter._tr.Find("CowBarrel").GetComponent<UISprite>().width;
        }
        else
        {
            spriteWidth = CharacterUtil.GetCharacterSpriteWidth(_chId, _lv);
        }

        // Rescales the model so its sprite reaches the target width: a sprite 80 wide targeted at
        // 120 is scaled by 1.5. Body size is measured only after this resize.
        if (_uiSprite.width != spriteWidth)
        {
            float scaleRate = (float)spriteWidth / _uiSprite.width;
            Util.ApplySize(_tr, scaleRate);
        }

        CharacterUtil.GetBodyWidthHeight(_tr, ref _bodyWidth, ref _bodyHeight, ref _bodyRadius);

        _charDamageEffect = new CharDamageEffect();
        _charDamageEffect.Init(this);

        _eqItemMgr = new EqItemMgr();
        _eqItemMgr.Init(this);
        // A null list means no starting equipment.
        if (eqItemIdList != null)
        {
            for (int n = 0; n < eqItemIdList.Count; n++)
            {
                _eqItemMgr.Add(eqItemIdList[n]);
            }
        }

        _upgradeMgr = new UpgradeMgr();
        _upgradeMgr.Init(this);

        _buffMgr = new BuffMgr();
        _buffMgr.Init(this);

        _overallValue = new OverallValue();
        _overallValue.Init(this);  // EqItemMgr, UpgradeMgr, BuffMgr 이후에 호출해야 함.

        // 스킬: skill_id 필드.
        string id = Db.GetStr(Table.Name.character, _chId, "skill_id");
        // An empty skill_id means no table skill. Otherwise that skill becomes index 0, the one
        // Attack speeds up with CalcBasicAtkSpeedMul.
        if (id.Length > 0)
        {
            string skillData = Skill.GetSkillData(int.Parse(id)); // ModuleSkill이 아님. 아래의 스킬보다 apply_order를 높게 적용해서 스킬1을 가장 먼저 실행.
            _skillList.Add(ActiveSkill.Create(this, skillData));
        }

        // 스킬: userskill 필드.
        if (IsHero())
        {
            Util.Assert(_chId == "Hero2");
            for (int n = 0; n < SkillId._hero2SkillIdArray.Length; n++)
            {
                int skillId = SkillId._hero2SkillIdArray[n];
                if (Unlock.IsSkillUnlocked(skillId))
                {
                    int skillLv = MainFrame._userData.GetSkillLv(skillId);
                    string skillData = Skill.GetSkillData(skillId, skillLv);
                
                    switch (Skill.GetSkillType(skillId))
                    {
                        case Skill.Type.Active:
                            // List의 스킬 실행은 apply_order 오름차순.
                            _skillList.Add(ActiveSkill.Create(this, skillData));
                            break;

                        case Skill.Type.Passive:
                            _passiveSkillList.Add(PassiveSkill.Create(this, skillData));
                            break;

                        default:
                            Util.Assert(false);
                            break;
                    }
                }
            }
        }

        // 기본 공격.
        if (IsHero())
        {
            // Any hero other than Hero2 trips the assert and gets no basic-attack helper.
            if (chId == "Hero2")
            {
                Util.Assert(GetDamageableEntityType() == DamageableEntity.Type.Walker);
                _heroNo2Atk = new Hero2BasicAtk();
                _heroNo2Atk.Init(this as Walker);
            }
            else
            {
                Util.Assert(false);
            }
        }
        else
        {
            if (IsMonster())
            {
                // A boss takes a pooled icon, schedules its first speed-up one cycle ahead, and
                // shows level 0 and full HP on the status bar.
                if (IsBossMonster())
                {
                    _bossIconTr = BtResMgr._bossIconResources.RequireRes();
                    _bossActionSpeedIncreaseTime = Time.time + Balancing._bossActionSpeedIncreaseCycle;
                    SetActionSpeedIncreaseLv(0);
                    UpdateBossIconPos();
                    RefreshBossStatusBar();
                }
                else
                {
                    // 보스 몬스터 소환패턴에 의해 소환된 몬스터일 경우.
                    for (int n = 0; n < MainFrame._battleObjMgr._monsterTeamEntityList.Count; n++)
                    {
                        Character bossChar = MainFrame._battleObjMgr._monsterTeamEntityList[n];
                        if (bossChar.IsBossMonster() && bossChar.IsAlive() && bossChar._monsterSpawnPhaseNo == _monsterSpawnPhaseNo)
                        {
                            int bossChar_actionSpeedIncLv = bossChar._actionSpeedIncreaseLv;
                            SetActionSpeedIncreaseLv(bossChar_actionSpeedIncLv);
                            break;
                        }
                    }
                }
            }

            // Every non-hero gets a bot chosen by id. Unlisted ids fall back to NormalBot, which
            // also receives the id.
            switch (_chId)
            {
            case "Drone1":
                _bot = new Drone1Bot();
                (_bot as Drone1Bot).Init(this);
                break;
            case "Drone2":
                _bot = new Drone2Bot();
                (_bot as Drone2Bot).Init(this);
                break;
            case "Hunter":
                _bot = new HunterBot();
                (_bot as HunterBot).Init(this);
                break;
            case "CowBarrel":
                _bot = new CowBarrelBot();
                (_bot as CowBarrelBot).Init(this);
                break;
            case "Bird":
                _bot = new BirdBot();
                (_bot as BirdBot).Init(this);
                break;
            default:
                _bot = new NormalBot();
                (_bot as NormalBot).Init(this, _chId);
                break;
            }
        }
    }

    /// <summary>
    /// Shows HP as a slider fraction and an "hp/max" label, e.g. 750 of 1500 gives 0.5 and
    /// "750/1500". Init calls it for a boss, and SetDamage calls it after each hit on a boss.
    /// </summary>
    public void RefreshBossStatusBar()
    {
        Util.Assert(IsBossMonster());
        MainFrame._battle._mainPage._bossStatusBar.GetComponent<UISlider>().value = (float)_hp / _maxHp;
        MainFrame._battle._mainPage._bossStatusBar.Find("Label").GetComponent<UILabel>().text = string.Format("{0}/{1}", _hp, _maxHp);
    }

    /// <summary>
    /// Releases pooled objects and helpers and nulls them. Update dereferences these fields, so it
    /// must not run after this.
    /// </summary>
    public override void Uninit()
    {
        for (int n = 0; n < _charSpcObjList.Count; n++)
        {
            _charSpcObjList[n].Uninit();
        }
        _charSpcObjList.Clear();

        HpBar hpBar = HpBar.GetHpBar(this, false, Config._hpBarMinWidth);
        hpBar.Off();

        if (_bossIconTr != null)
        {
            BtResMgr._bossIconResources.ReturnRes(_bossIconTr);
            _bossIconTr = null;
        }

        for (int n = 0; n < _skillList.Count; n++)
        {
            _skillList[n].Uninit();
        }
        _skillList.Clear();
        for (int n = 0; n < _passiveSkillList.Count; n++)
        {
            _passiveSkillList[n].Uninit();
        }
        _passiveSkillList.Clear();
                // Nulling the field keeps this character from touching a transform that now
                // belongs to the pool.
                MainFrame._charModelPool.Release(_tr);
                _tr = null;
		_charDamageEffect.Uninit();
		_charDamageEffect = null;
        _aniMgr.Uninit();
        _aniMgr = null;
        _eqItemMgr.Uninit();
        _eqItemMgr = null;
        _upgradeMgr.Uninit();
        _upgradeMgr = null;
        _buffMgr.Uninit();
        _buffMgr = null;
        _overallValue.Uninit();
        _overallValue = null;
        // The bot and the Hero2 basic attack exist only for some characters, hence the null
        // checks.
        if (_bot != null)
        {
            _bot.Uninit();
            _bot = null;
        }
        if (_heroNo2Atk != null)
        {
            _heroNo2Atk.Uninit();
            _heroNo2Atk = null;
        }
    }

    /// <summary>
    /// Converts the bottom-center local position to tile indices on each axis through
    /// Util.GetTileIdx.
    /// </summary>
    public Vector2i GetTilePos()
    {
        Vector3 myPos = _tr.localPosition;
        Vector2i tilePos = new Vector2i(Util.GetTileIdx(myPos.x), Util.GetTileIdx(myPos.y));
        return tilePos;
    }

    /// <summary>
    /// Finds a child node by path and returns its position in the model's parent space. Only x is
    /// multiplied by the model's x scale, so the offset mirrors with facing: child x 10 with scale
    /// -2 gives -20.
    /// </summary>
    public Vector3 GetNodeLocalPos(string nodePath)
    {
        Vector3 localPos = _tr.Find(nodePath).localPosition;
        localPos.x *= _tr.localScale.x;
        return _tr.localPosition + localPos;
    }

    /// <summary>
    /// Stores the level on every character, but only a boss holding the icon updates visuals. The
    /// icon shows one of the children named 0 to 3, and any level above 3 shows child 3 in full red
    /// while the stored level keeps rising.
    /// </summary>
    private void SetActionSpeedIncreaseLv(int newLv)
    {
        if (_bossIconTr != null) // 보스 몬스터 전용.
        {
            for (int n = 0; n < _bossIconTr.childCount; n++)
            {
                _bossIconTr.GetChild(n).gameObject.SetActive(false);
            }

            Util.Assert(newLv >= 0);
            string name = Mathf.Min(newLv, 3).ToString();
            Color color = Color.red;
            switch (name)
            {
            case "0":
                color = new Color(1, 1, 1, 1); // 흰색.
                break;
            case "1":
                color = new Color(1, 0.66f, 0.66f, 1);
                break;
            case "2":
                color = new Color(1, 0.33f, 0.33f, 1);
                break;
            case "3":
                color = new Color(1, 0, 0, 1); // 빨간.
                break;
            default:
                Util.Assert(false);
                break;
            }
            UISprite sprite = _bossIconTr.Find(name).GetComponent<UISprite>();
            sprite.gameObject.SetActive(true);
            sprite.color = color;
        }

        _actionSpeedIncreaseLv = newLv;
    }

    /// <summary>
    /// Per-frame order: boss speed-up timer, immunity countdown and tint, movement, running skill,
    /// the stat helpers, animation and damage tint, special objects, tile effects for living
    /// monsters, the bot, and last the boss icon position.
    /// </summary>
    public override void Update()
    {
        // A zero time means no timer is scheduled. Only Init sets it, and only for a boss.
        if (IsBossMonster() && _bossActionSpeedIncreaseTime != 0)
        {
            if (Time.time >= _bossActionSpeedIncreaseTime)
            {
                // Each monster in the battle list with this spawn phase gets the same new level,
                // e.g. all move from 2 to 3. The next step is scheduled one cycle later.
                int newLv = _actionSpeedIncreaseLv + 1;
                for (int n = 0; n < MainFrame._battleObjMgr._monsterTeamEntityList.Count; n++)
                {
                    if (MainFrame._battleObjMgr._monsterTeamEntityList[n]._monsterSpawnPhaseNo == _monsterSpawnPhaseNo)
                    {
                        MainFrame._battleObjMgr._monsterTeamEntityList[n].SetActionSpeedIncreaseLv(newLv);
                    }
                }
                _bossActionSpeedIncreaseTime = Time.time + Balancing._bossActionSpeedIncreaseCycle;
            }
        }

        if (_remainedImmuneDur > 0)
        {
            // Counts down and clamps at zero, so IsImmune turns false exactly once.
            _remainedImmuneDur = Math.Max(_remainedImmuneDur - Time.deltaTime, 0);
        }

        // Recolors only on a change of state. Immune heroes are drawn at 40 percent alpha.
        if (IsImmune() != _prevIsImmune)
        {
            Util.Assert(IsHero());
            UISprite uiSprite = _tr.GetComponent<UISprite>();
            if (IsImmune())
            {
                uiSprite.color = new Color(1, 1, 1, 0.4f);
            }
            else
            {
                uiSprite.color = new Color(1, 1, 1, 1);
            }
            _prevIsImmune = IsImmune();
        }

		UpdateMove();

        if (_curSkill != null)
        {
            _curSkill.Update();
        }

        _eqItemMgr.Update();
        _upgradeMgr.Update();
        _buffMgr.Update();
        _overallValue.Update();
        _aniMgr.Update();
		_charDamageEffect.Update();

        if (_heroNo2Atk != null) _heroNo2Atk.Update();

        // Walks the list backward so RemoveAt does not skip the next entry.
        for (int n = _charSpcObjList.Count - 1; n >= 0; n--)
        {
            CharSpcObj charSpcObj = _charSpcObjList[n];
            charSpcObj.Update();
            if (charSpcObj.IsFinished())
            {
                charSpcObj.Uninit();
                _charSpcObjList.RemoveAt(n);
            }
        }

        if (IsMonster() && IsAlive())
        {
            MainFrame._battleObjMgr.SetMonsterTouchTiles(this); // Tile Effect, 동결 등등.
        }

        if (_bot != null)
        {
            _bot.Update();
        }

        UpdateBossIconPos();
    }

    /// <summary>
    /// Keeps the boss icon 50 units above the position the HP bar uses.
    /// </summary>
    private void UpdateBossIconPos()
    {
        if (_bossIconTr != null)
        {
            Vector3 barPos = HpBar.CalcBarPos(this);
            barPos.y += 50;
            _bossIconTr.localPosition = barPos;
        }
    }

    protected abstract void UpdateMove();

    /// <summary>
    /// Box centered half the body height above the bottom-center position, sized by body width and
    /// height.
    /// </summary>
    public Bounds GetBounds()
    {
        Util.Assert(_uiSprite.pivot == UIWidget.Pivot.Bottom);

        Vector3 localPos = _tr.localPosition;
        Vector3 boundsCenter = localPos;
        boundsCenter.y += _bodyHeight / 2;
        return new Bounds(boundsCenter, new Vector3(_bodyWidth, _bodyHeight));
    }

    /// <summary>
    /// Keeps the longer of the new and remaining durations, so a short immunity never cuts off a
    /// longer one.
    /// </summary>
    public void SetImmune(float immuneDur)
    {
        _remainedImmuneDur = Math.Max(immuneDur, _remainedImmuneDur);
    }

    /// <summary>
    /// Only heroes are expected to be immune. A non-hero with remaining time trips the assert.
    /// </summary>
    public bool IsImmune()
    {
        if (_remainedImmuneDur > 0)
        {
            Util.Assert(IsHero());
            return true;
        }
        return false;
    }

	public abstract bool IsStiff();
	public abstract bool IsKnockback();
	public abstract bool IsSkillMove();
    public bool _hideHpBar;
    public bool _isStiffImmune;
    public bool _isKbackImmune;

	protected abstract void PlayProperBasicAni();

    /// <summary>
    /// Events that arrive with no running skill are dropped.
    /// </summary>
    private void HandleSpriteAniEvent(SpriteAni.SpriteAniEvent spriteAniEvent, SpriteAni spriteAni)
    {
        if (_curSkill != null)
        {
            _curSkill.HandleSpriteAniEvent(spriteAniEvent, spriteAni);
        }
    }

    /// <summary>
    /// Returns false and leaves facing unchanged while the character is stiff, knocked back, in a
    /// skill move or running a skill, and true otherwise. The x scale becomes |x| × direction ×
    /// _srcDir, so with _srcDir -1 and a new direction of 1 it turns negative.
    /// </summary>
    public bool SetCharDir(float newCharDir)
    {
        Util.Assert(newCharDir == -1 || newCharDir == 1);

        if (IsStiff() || IsKnockback()) return false;

        if (IsSkillMove())
        {
            return false;
        }
        else if (_curSkill != null)
        {
            return false;
        }

        if (newCharDir != _charDir)
        {
            _charDir = newCharDir;
            Vector3 scale = _tr.localScale;
            scale.x = Mathf.Abs(scale.x) * _charDir * _srcDir;
            _tr.localScale = scale;
        }

        return true;
    }

    /// <summary>
    /// The running skill calls this when it ends. Clearing it lets Attack start another skill, and
    /// the subclass picks the follow-up animation.
    /// </summary>
    public void HandleSkillFinish()
    {
        Util.Assert(_curSkill != null);
        _curSkill = null;
        PlayProperBasicAni();
    }

    /// <summary>
    /// Does nothing while stiff, knocked back, busy with a skill, or while the chosen skill is
    /// cooling down. Starting a skill stops walking, and the index must exist in _skillList.
    /// </summary>
    public void Attack(int skillIdx)
    {
        if (IsStiff() || IsKnockback()) return;

        if (_curSkill == null)
        {
            Util.Assert(_skillList.Count > skillIdx);
            ActiveSkill activeSkill = _skillList[skillIdx];
            if (activeSkill.IsCooltimeFinished())
            {
                _moveDir = 0;
                _curSkill = activeSkill;
                _curSkill.Start(skillIdx == 0 ? CalcBasicAtkSpeedMul() : 1);
            }
        }
    }

    /// <summary>
    /// Dead characters ignore being stepped on. Others pass the event to their bot, if any.
    /// </summary>
    public virtual void HandleBeStepped()
    {
        if (IsDead()) return;

        if (_bot != null)
        {
            _bot.HandleBeStepped();
        }
    }
    /// <summary>
    /// Applies one hit, with HP clamped at 0: heroes always lose exactly 1 HP and immune heroes
    /// lose nothing. Surviving heroes get knockback, stiffness and fresh immunity, and monster hits
    /// show grouped damage numbers. A killing hit ends the skill, clears equipment, plays a death
    /// explosion and reports to the play manager. The battle state must be active, the target alive
    /// and the damage positive.
    /// </summary>
    public override void SetDamage(Character attacker, int damage, bool isCritical = false, bool isSelfExploded = false)
    {
        Util.Assert(MainFrame._state == MainFrame.State.Battle);
        Util.Assert(IsAlive() == true);
        Util.Assert(damage > 0);
        // Any other value trips the assert and is forced to 1.
        if (IsHero() && damage != 1)
        {
            Util.Assert(false);
            damage = 1;
        }

        // 데미지 테스트 코드. 플레이어를 죽일 수 없음.
        if (SystemInfo.deviceType == DeviceType.Desktop && MainFrame._userData._isTest && IsHero()) return;  // _isTest TRUE이면 데미지 입지 않음.

        // 면역. (회피 상태).
        if (IsImmune())
        {
            Util.Assert(!isSelfExploded);
            return;
        }

        // Without an attacker the push goes against the facing. With one it goes away from the
        // attacker's x, so standing left of the attacker gives -1.
        float knockbackDirX = _charDir == 1 ? -1 : 1; // knockbackDirX는 자신의 오른쪽이 1, 자신의 왼쪽은 -1.
        if (attacker != null)
        {
            knockbackDirX = (GetTransform().localPosition.x < attacker.GetTransform().localPosition.x) ? -1 : 1;
        }

        int hp = _hp;
        // Overkill leaves 0 rather than negative HP: 3 HP hit for 5 leaves 0.
        int hpPlusDamage_zeroMin = Mathf.Max(hp - damage, 0);
        Util.Assert(hp >= hpPlusDamage_zeroMin);
        _hp = hpPlusDamage_zeroMin; // Dead 처리.

        if (IsHero() && IsAlive())
        {
            // The immunity set last makes further hits return early until it runs out.
            Setknockback(1, Balancing._heroDamageKbackDist * knockbackDirX); // 살아(IsAlive()) 있을 때만 넉백.
            SetStiff(1, Balancing._heroDamageStiffDur);
            SetImmune(Balancing._heroDamageImmuneDur);
        }

        if (IsMonster())
        {
            int actualDamage = hp - hpPlusDamage_zeroMin;
            Util.Assert(actualDamage >= 0);
        }

        // Only surviving non-hero characters that are not self-exploding and not flagged hidden
        // get an HP bar. Its width is the minimum width or two thirds of the body width, whichever
        // is larger, so a body 150 wide gives 100.
        if (!IsDead() && !isSelfExploded && !_hideHpBar && _team != Team.Hero)
        {
            HpBar hpBar = HpBar.GetHpBar(this, false, (int)Mathf.Max(Config._hpBarMinWidth, _bodyWidth * (2f / 3f)));
            hpBar.ApplyDamage(this, _hp, _maxHp);
        }

        if (_team == Team.Monster && !isSelfExploded)
        {
            Vector3 barPos = HpBar.CalcBarPos(this);
            // A group of damage numbers lasts until 0.9 seconds pass or the bar position moves 70
            // units. Then the list restarts.
            if (Time.time - _damageTextBaseTime >= 0.9f || (barPos - _damageTextBasePos).magnitude >= 70)
            {
                _damageTextBaseTime = Time.time;
                _damageTextBasePos = barPos;
                _damageTextCmptList.Clear();
            }

            DamageText damageText = null;
            // Repeating the same damage with the same critical flag within a group accumulates
            // onto the existing text instead of spawning a new one.
            for (int n = 0; n < _damageTextCmptList.Count; n++)
            {
                if (_damageTextCmptList[n]._damage == damage && _damageTextCmptList[n]._isCritical == isCritical)
                {
                    damageText = _damageTextCmptList[n];
                    break;
                }
            }

            if (damageText != null)
            {
                damageText.AccumulateDamage();
            }
            else
            {
                Transform instGameObjTr = MainFrame._instantGameObjMgr.GetAvailableGameObjectTr(InstantGameObjMgr.Type.DamageText);
                DamageText _damageText = instGameObjTr.GetChild(0).GetComponent<DamageText>();

                // Each earlier text in the group shifts a new one up by the rising height and 35
                // units sideways in the knockback direction. The third text is 70 units across and
                // two rising heights up.
                int passDmgTxtCnt = _damageTextCmptList.Count;
                float yAxisAdjustHeight = Config._damageTextHitAccRisingHeight * passDmgTxtCnt;
                float xAxisAdjustWidht = 35 * passDmgTxtCnt;
                Vector3 damageTextPos = barPos + new Vector3(xAxisAdjustWidht * knockbackDirX, yAxisAdjustHeight);
                instGameObjTr.localPosition = damageTextPos;
                _damageText.SetDamage(damage, isCritical);

                _damageTextCmptList.Add(_damageText);
            }
        }

        // Hero hits refresh the hero panel, play the hit sound and shake the camera. Boss hits
        // refresh the boss bar.
        if (IsHero())
        {
            MainFrame._commonUi.RefreshHeroInfo();
            MainFrame._soundMgr.PlayFx(SoundMgr.FxType.HeroDmg);

            MainFrame._battleObjMgr._battleCameraShaker.Start(Shaker.Preset.Dead);
        }
        else if (IsBossMonster())
        {
            RefreshBossStatusBar();
        }

        if (IsAlive())
        {
			_charDamageEffect.Play();
        }
        else // 죽음.
        {
            Util.Assert(IsDead());

            // 스킬 종료.
            if (_curSkill != null)
            {
                // The running skill is ended and cleared so it receives no further animation
                // events.
                _curSkill.Finish(false);
                _curSkill = null;
            }

            // 모든 장비 Clear.
            _eqItemMgr.Clear();

            if (IsHero())
            {
                _aniMgr.Play("Dead", true);
                MainFrame._soundMgr.StopBgm();
            }
            else
            {
                _aniMgr.Stop();
            }


            MainFrame._battleObjMgr._battleCameraShaker.Start(Shaker.Preset.Dead);

            // 캐릭터의 크기에 따른 폭발 연출.
            Fx fx = MainFrame._fxMgr.Play_LocalPos("Death", GetBodyCenterLocalPos());
            // The explosion jitters inside a 60 by 40 box, stepping every 1/30 second. It is sized
            // square at 2.5 times the larger body side, so a body 80 by 120 gives 300.
            float fixWidth = 60;
            float fixHeight = 40;
            Vector2 negOffset = new Vector2(-fixWidth / 2, -fixHeight / 2);
            Vector2 posOffset = new Vector2(fixWidth / 2, fixHeight / 2);
            int emitTimeCntForSec = 30;
            SpriteSubComponent spriteSubCmpt = SpriteSubComponent.GetSpriteSubComponent(fx._tr);
            Vibrator vibrator = new Vibrator();
            vibrator.Init(fx._tr, negOffset, posOffset, (1f / emitTimeCntForSec));
            spriteSubCmpt._spriteSubList.Add(vibrator);
            int fxWidth = (int)(Mathf.Max(_bodyWidth, _bodyHeight) * 2.5f);
            fx._uiSprite.width = fxWidth;
            fx._uiSprite.height = fxWidth;

            // Explode Sound Effect.
            MainFrame._soundMgr.PlayFx(SoundMgr.FxType.ExplosionLv1);

            // 죽음 처리.
            MainFrame._battle._playMgr.HandleCharacterDeath(this);
        }
    }
}
