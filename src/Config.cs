/*
 * Holds fixed battle tuning constants plus values computed lazily from the scale of the Battle UI
 * root. A cached zero, or Vector3.forward for the invalid tile position, marks a value as not yet
 * computed. ResetBattleRootLocalScale clears the scale-derived caches and applies the new scale,
 * so the next reads recompute from it.
 */
using UnityEngine;

public class Config
{
	public const float _floorY_TODO_delete = 0f;

	/// <summary>
	/// Reference UI resolution that the tile-count math below uses.
	/// </summary>
	public const float _nguiScreenPixelWidth = 1280f;

	public const float _nguiScreenPixelHeight = 720f;

	public const float _schanzeJumpVelocity = 4000f;

	public const float _gravityAcc = 9800f;

	public const float _tileWidth = 150f;

	public const float _tileWidthHalf = 75f;

	public const float _damageTextHitAccRisingHeight = 70f;

	public const float _kamikaziDur = 7f;

	public const float _closeEnoughDist = 1f;

	public const float _botChaseBehaviourDecisionCycle = 0.3f;

	public const int _baseCriticalPctg = 0;

	public const float _knockbackDur = 0.05f;

	public const float _dashDoubleTouchDur = 0.3f;

	public const int _hpBarMinWidth = 140;

	private static float s_battleRootLocalScale = 0f;

	private static int s_battleScreenHorTileCnt = 0;

	private static int s_battleScreenVerTileCnt = 0;

	private static float s_heroAtkRange = 0f;

	private static Vector3 s_invalidTileLocalPos = Vector3.forward;

	public Config()
	{
	}

	public static void ResetBattleRootLocalScale(float localScale)
	{
		s_battleRootLocalScale = 0f;
		s_battleScreenHorTileCnt = 0;
		s_battleScreenVerTileCnt = 0;
		s_heroAtkRange = 0f;
		MainFrame._uiRootTr.Find("Battle").localScale = new Vector3(localScale, localScale, 1f);
	}

	public static float _battleRootLocalScale
	{
		get
		{
			if (s_battleRootLocalScale == 0f)
			{
				s_battleRootLocalScale = MainFrame._uiRootTr.Find("Battle").localScale.x;
			}
			return s_battleRootLocalScale;
		}
	}

	public static int _battleScreenHorTileCnt
	{
		get
		{
			// At scale 1 this is (int)(1280 / 150) + 2 = 10 tiles; at scale 0.5 it is (int)(2560 /
			// 150) + 2 = 19.
			if (s_battleScreenHorTileCnt == 0)
			{
				s_battleScreenHorTileCnt = (int)(_nguiScreenPixelWidth * (1f / _battleRootLocalScale) / _tileWidth) + 2;
				Debug.Log("s_battleScreenHorTileCnt " + s_battleScreenHorTileCnt);
			}
			return s_battleScreenHorTileCnt;
		}
	}

	public static int _battleScreenVerTileCnt
	{
		get
		{
			if (s_battleScreenVerTileCnt == 0)
			{
				// At scale 1 this is (int)(720 / 150) + 3 = 7 tiles.
				s_battleScreenVerTileCnt = (int)(_nguiScreenPixelHeight * (1f / _battleRootLocalScale) / _tileWidth) + 3;
				Debug.Log("s_battleScreenVerTileCnt " + s_battleScreenVerTileCnt);
			}
			return s_battleScreenVerTileCnt;
		}
	}

	public static float _heroAtkRange
	{
		get
		{
			if (s_heroAtkRange == 0f)
			{
				// Integer division halves the tile count first: 10 tiles gives (5 - 1) * 150 =
				// 600, and 19 tiles gives (9 - 1) * 150 = 1200.
				s_heroAtkRange = (float)(_battleScreenHorTileCnt / 2 - 1) * _tileWidth;
				Debug.Log("s_heroAtkRange " + s_heroAtkRange);
			}
			return s_heroAtkRange;
		}
	}

	public static Vector3 _invalidTileLocalPos
	{
		get
		{
			// The first read converts tile (-100, -100) and caches the result.
			if (s_invalidTileLocalPos == Vector3.forward)
			{
				s_invalidTileLocalPos = Util.TilePos2LocalPos(-100, -100);
			}
			return s_invalidTileLocalPos;
		}
	}
}
