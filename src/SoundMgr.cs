/*
 * Plays one-shot effect clips and looping background music. Init must be called before PlayBgm or
 * StopBgm: it reads the main camera position, moves this object there and takes the AudioSource
 * used for music. Effects are played at that stored position through AudioSource.PlayClipAtPoint,
 * and each effect type is throttled so it cannot repeat within 0.1 seconds. A string overload maps
 * enum names to effect types.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundMgr : MonoBehaviour
{
	public enum BgmType
	{
		Lobby,
		Battle,
	}

	public enum FxType
	{
		// hero
		HeroJump,
		HeroStepon,
		HeroShot,
		HeroHit,
		HeroDash,
		HeroSkill,
		HeroDmg,
		// proj
		Drone1Shot,
		Drone2Shot,
		Drone2Hit,
		SnowflakeHit,
		HammerCrash,

		ExplosionLv1,
		ExplosionLv2,
		ExplosionLv3,

		EqItemAcq,
		UpgItemAcq,
		BuffApply,

		GoldAcq,
		GemAcq,
	}

	/// <summary>
	/// Captured once in Init; effects always play here, so later camera movement is not followed.
	/// </summary>
	Vector3 _audioListenerPos = Vector3.zero;
	AudioSource _bgmAudioSource;

	/// <summary>
	/// Last Time.time at which each effect type was requested, read by the 0.1 second throttle in
	/// PlayFx.
	/// </summary>
	Dictionary<FxType, float> _playedTimeDict = new Dictionary<FxType, float>();

	/// <summary>
	/// Public, so Unity serializes these clips for setting in the Inspector; a null clip makes the
	/// matching request silent instead of failing.
	/// </summary>
	public AudioClip _lobbyBgm;
	public AudioClip _battleBgm;

	public AudioClip _heroJump;
	public AudioClip _heroStepon;
	public AudioClip _heroShot;
	public AudioClip _heroHit;
	public AudioClip _heroDash;
	public AudioClip _heroSkill;
	public AudioClip _heroDmg;

	public AudioClip _drone1Shot;
	public AudioClip _drone2Shot;
	public AudioClip _drone2Hit;
	public AudioClip _snowflakeHit;
	public AudioClip _hammerCrash;

	public AudioClip _explosionLv1;
	public AudioClip _explosionLv2;
	public AudioClip _explosionLv3;

	public AudioClip _eqItemAcq;
	public AudioClip _upgItemAcq;
	public AudioClip _buffApply;

	public AudioClip _goldAcq;
	public AudioClip _gemAcq;

	// debug
	bool _off;

	// memo
	Dictionary<string, FxType> _str2fxtypeDict;

	// for test
	public void PlayFx(string fxTypeStr)
	{
		// An empty name returns quietly, while an unknown name asserts.
		if(fxTypeStr.Length == 0)
		{
			return;
		}

		// The name-to-type map is built lazily on the first call from every FxType value, so new
		// enum members are found without extra code.
		if(_str2fxtypeDict == null)
		{
			_str2fxtypeDict = new Dictionary<string, FxType>();

			foreach(FxType fxType in System.Enum.GetValues(typeof(FxType)))
			{
				_str2fxtypeDict.Add(fxType.ToString(), fxType);
			}
		}

		if(!_str2fxtypeDict.ContainsKey(fxTypeStr))
		{
			Util.Assert(false, fxTypeStr);
			return;
		}

		PlayFx(_str2fxtypeDict[fxTypeStr]);
	}

	public void PlayFx(FxType fxType)
	{
		if(_off)
		{
			return;
		}

		// Example: HeroShot played at 5.00 s is skipped at 5.05 s but plays again at 5.15 s.
		if(_playedTimeDict.ContainsKey(fxType) && (Time.time - _playedTimeDict[fxType]) < 0.1f) // prevent same sound from playing again too soon.
		{
			return;
		}

		switch(fxType)
		{
			// Jump and step-on play at volume 0.6; every other effect uses the default volume of
			// PlayClipAtPoint.
			case FxType.HeroJump:
				if(_heroJump != null)
				{
					AudioSource.PlayClipAtPoint(_heroJump, _audioListenerPos, 0.6f);
				}
				break;
			case FxType.HeroStepon:
				if(_heroStepon != null)
				{
					AudioSource.PlayClipAtPoint(_heroStepon, _audioListenerPos, 0.6f);
				}
				break;
			case FxType.HeroShot:
				if(_heroShot != null)
				{
					AudioSource.PlayClipAtPoint(_heroShot, _audioListenerPos);
				}
				break;
			case FxType.HeroHit:
				if(_heroHit != null)
				{
					AudioSource.PlayClipAtPoint(_heroHit, _audioListenerPos);
				}
				break;
			case FxType.HeroDash:
				if(_heroDash != null)
				{
					AudioSource.PlayClipAtPoint(_heroDash, _audioListenerPos);
				}
				break;
			case FxType.HeroSkill:
				if(_heroSkill != null)
				{
					AudioSource.PlayClipAtPoint(_heroSkill, _audioListenerPos);
				}
				break;
			case FxType.HeroDmg:
				if(_heroDmg != null)
				{
					AudioSource.PlayClipAtPoint(_heroDmg, _audioListenerPos);
				}
				break;
			case FxType.Drone1Shot:
				if(_drone1Shot != null)
				{
					AudioSource.PlayClipAtPoint(_drone1Shot, _audioListenerPos);
				}
				break;
			case FxType.Drone2Shot:
				if(_drone2Shot != null)
				{
					AudioSource.PlayClipAtPoint(_drone2Shot, _audioListenerPos);
				}
				break;
			case FxType.Drone2Hit:
				if(_drone2Hit != null)
				{
					AudioSource.PlayClipAtPoint(_drone2Hit, _audioListenerPos);
				}
				break;
			case FxType.SnowflakeHit:
				if(_snowflakeHit != null)
				{
					AudioSource.PlayClipAtPoint(_snowflakeHit, _audioListenerPos);
				}
				break;
			case FxType.HammerCrash:
				if(_hammerCrash != null)
				{
					AudioSource.PlayClipAtPoint(_hammerCrash, _audioListenerPos);
				}
				break;
			case FxType.ExplosionLv1:
				if(_explosionLv1 != null)
				{
					AudioSource.PlayClipAtPoint(_explosionLv1, _audioListenerPos);
				}
				break;
			case FxType.ExplosionLv2:
				if(_explosionLv2 != null)
				{
					AudioSource.PlayClipAtPoint(_explosionLv2, _audioListenerPos);
				}
				break;
			case FxType.ExplosionLv3:
				if(_explosionLv3 != null)
				{
					AudioSource.PlayClipAtPoint(_explosionLv3, _audioListenerPos);
				}
				break;
			case FxType.EqItemAcq:
				if(_eqItemAcq != null)
				{
					AudioSource.PlayClipAtPoint(_eqItemAcq, _audioListenerPos);
				}
				break;
			case FxType.UpgItemAcq:
				if(_upgItemAcq != null)
				{
					AudioSource.PlayClipAtPoint(_upgItemAcq, _audioListenerPos);
				}
				break;
			case FxType.BuffApply:
				if(_buffApply != null)
				{
					AudioSource.PlayClipAtPoint(_buffApply, _audioListenerPos);
				}
				break;
			case FxType.GoldAcq:
				if(_goldAcq != null)
				{
					AudioSource.PlayClipAtPoint(_goldAcq, _audioListenerPos);
				}
				break;
			case FxType.GemAcq:
				if(_gemAcq != null)
				{
					AudioSource.PlayClipAtPoint(_gemAcq, _audioListenerPos);
				}
				break;
			default:
				Util.Assert(false);
				break;
		}

		// The timestamp is stored even when the clip was null and nothing played, so the throttle
		// still applies.
		if(!_playedTimeDict.ContainsKey(fxType))
		{
			_playedTimeDict.Add(fxType, Time.time);
		}
		else
		{
			_playedTimeDict[fxType] = Time.time;
		}
	}

	void Start()
	{
	}

	void Update()
	{
	}

	public void Init()
	{
		Transform cameraTr = MainFrame._tr.Find("Main Camera");
		_audioListenerPos = cameraTr.position;
		transform.position = _audioListenerPos;

		_bgmAudioSource = GetComponent<AudioSource>();

		// Stopping here leaves the music silent until PlayBgm is called.
		StopBgm();
	}
	
	public void PlayBgm(BgmType bgmType)
	{
		if(_off)
		{
			return;
		}

		AudioClip targetClip = null;

		switch(bgmType)
		{
		case BgmType.Lobby:
			targetClip = _lobbyBgm;
			break;
		case BgmType.Battle:
			targetClip = _battleBgm;
			break;
		default:
			Util.Assert(false);
			break;
		}

		// A missing clip leaves the current music as it is; otherwise the new clip replaces it and
		// loops at volume 0.1.
		if(targetClip != null)
		{
			_bgmAudioSource.clip = targetClip;
			_bgmAudioSource.volume = 0.1f;
			_bgmAudioSource.loop = true;
			_bgmAudioSource.Play();
		}
	}
	
	public void StopBgm()
	{
		_bgmAudioSource.Stop();
	}
}
