/*
 * Holds game-tuning constants for starting currency, reward timers, stage numbering, hero, item,
 * drop and monster parameters, all as compile-time constants. In this code, Battle reads the stage
 * numbers and the interstitial interval. The other values are consumed elsewhere.
 */
using UnityEngine;

public class Balancing {

  // battle
  public const int kInitialSupplyGold = 10000;
  public const int kInitialSupplyGem = 3000;
  /// <summary>
  /// 60 * 60 * 2 = 7200 seconds.
  /// </summary>
  public const int kFreeGold_IntervalSec = 60 * 60 * 2;          // 2hour
  public const int kFreeGoldMax = 1000;

  /// <summary>
  /// 60 * 60 * 6 = 21600 seconds.
  /// </summary>
  public const int kSeeAds_RewardGem_IntervalSec = 60 * 60 * 6;  // 6hour
  public const int kSeeAds_RewardGem = 200;
  /// <summary>
  /// 180 seconds of accumulated battle play time. Battle.Deactivate measures this against the play
  /// total at the last interstitial it showed.
  /// </summary>
  public const int kAdmobInterstitialAdShowIntervalSec = 60 * 3;

  /// <summary>
  /// Stage numbers: Battle.Activate asserts that _stageNo lies in
  /// kPlayGuideStageNo..kInfiniteStageNo (0 to 51). Stage 0 selects PlayGuidePlayMgr, and every
  /// other stage selects BattlePlayMgr.
  /// </summary>
  public const int kInvalidStageNo = -1;
  public const int kPlayGuideStageNo = 0;
  public const int kFinalStageNo = 50;
  /// <summary>
  /// One above kFinalStageNo, so it is the last value that Battle.Activate accepts.
  /// </summary>
  public const int kInfiniteStageNo = 51;




    // Hero
    public const int _hero2BaseAtk = 100;
    public const float _hero2BasicAtkCooltime = 0.5f; // = 1/atkspeed
    public const int _heroInitialMaxHp = 3;
    public const float _heroDamageKbackDist = 50;
    public const float _heroDamageStiffDur = 0.2f;
    public const float _heroDamageImmuneDur = 2;
    public const int _initialSkillLv = 1;

    // Item
    public const int kInitialEqItemSlotCnt = 0;
    public const int kMaxEqItemSlotCnt = 5;
    public const int kInitialEqItemCnt = 1;
    public const int kMaxEqItemCnt = 30;

    public const int _drone1AtkPowerPctg = 20;
    public const float _drone1Cooltime = 1;
    public const int _drone2AtkPowerPctg = 40;
    public const float _drone2Cooltime = 2;
    public const int _hammerAtkPowerPctg = 240;
    public const float _hammerRechargeDur = 10;
    public const float _hammerStiffDur = 1.2f;
    public const int _snowflakeAtkPowerPctg = 80;
    public const float _snowflakeRechargeDur = 10;
    public const float _snowflakeStiffDur = 0.5f;
    public const int _snowflakeCntPerItem = 2;

    public const float _dropItemLifeDur = 15;
    public const int _moneyDropPctgDecreasePerEqItemCntOver = 15;
    public const int _goldDropPctg = 80;
    public const float _localBuffItemDur = 60;

    // Monster
    public const float _monsterSpawnInitialDur = 1.5f;
    public const float _monsterSpawnInterval = 0.1f;
    public const float _lowMidMonsterSpawnCycle = 15f;
    public const float _bossActionSpeedIncreaseCycle = 15f;
    public const float _moveVelocityAddPerActSpeedIncreaseLv = 100;
    public const float _actionSpeedRateAddPerActSpeedIncreaseLv = 0.2f;
    public const float _monsterChaseDur = 5;
    public const float _monsterChaseDirDecisionCycle = 0.2f;
    public const float _monsterStayDur = 3;
    public const float _monsterIdleDirDecisionCycle = 0.3f;
    public const float kMonsterBeSteppedMoveDirFixDur = 0.6f;
}
