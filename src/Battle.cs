/*
 * Runs the battle screen. Init finds the UI root and creates four pages: pre-upgrade item, main,
 * pause and result. Activate picks the play manager for _stageNo, starts the battle music, and
 * opens either the pre-upgrade page or the main page. Update, HandleSecPass and OnClick forward to
 * the play manager and to whichever pages are active. Deactivate unpauses, closes the pages,
 * releases the play manager, and may show an interstitial ad based on accumulated play time.
 * Pausing is done through Time.timeScale, which IsPause expects to be only 0 or 1.
 */
using UnityEngine;

public class Battle {
	// Data
	public bool                _isActive;
	public Transform           _uiBattleTr;
	public PreUpgItemPage      _preUpgItemPage;
	public BattleMainPage      _mainPage;
	public BattlePausePage     _pausePage;
	public BattleResultPage    _resultPage;
	public float               _battleStartTime;
	public float               _battleGameOverTime;
	/// <summary>
	/// Whole seconds of battle time, summed over all battles since this object was created.
	/// </summary>
	private int                _totalPlaySec = 0;
	/// <summary>
	/// The value of _totalPlaySec when an interstitial was last shown successfully.
	/// </summary>
	private int                _admobInterstitialAdShowSec = 0;

	// Stage Data
	public int                 _stageNo;
	public PlayMgr             _playMgr;

	// Misc.
	private bool               _isHeroMidAir = false;
	public int                 _keyCnt = 0;
	

	public void Init ()
	{
		_uiBattleTr = MainFrame._uiRootTr.Find ("UI/Battle");
		_uiBattleTr.gameObject.SetActive (false);

		_mainPage = new BattleMainPage ();
		_mainPage.Init ();

		_preUpgItemPage = new PreUpgItemPage ();
		_preUpgItemPage.Init ();
		_pausePage = new BattlePausePage ();
		_pausePage.Init ();
		_resultPage = new BattleResultPage ();
		_resultPage.Init ();
	}

	/// <summary>
	/// Asserts when the current manager is the PlayGuidePlayMgr of stage 0 or when no manager
	/// exists.
	/// </summary>
	public BattlePlayMgr GetPlayMgrAsBattlePlayMgr ()
	{
		Util.Assert (_playMgr != null);
		BattlePlayMgr tmp = (_playMgr as BattlePlayMgr);
		Util.Assert (tmp != null);
		return tmp;
	}

	public void Activate ()
	{
		GoogleAdMob.RequestInterstitial ();

		_isActive = true;
		_uiBattleTr.gameObject.SetActive (true);

		_isHeroMidAir = false;
		_keyCnt = 0;
		_battleStartTime = Time.time;
		_battleGameOverTime = 0;

		Util.Assert (Balancing.kPlayGuideStageNo <= _stageNo && _stageNo <= Balancing.kInfiniteStageNo);
		if (_stageNo == Balancing.kPlayGuideStageNo) {
			// PlayGuide
			_playMgr = new PlayGuidePlayMgr ();
			_playMgr.Init (_stageNo);
		} else {
			// General
			_playMgr = new BattlePlayMgr ();
			_playMgr.Init (_stageNo);
		}
		
		MainFrame._commonUi.RefreshHeroInfo ();
		MainFrame._soundMgr.PlayBgm (SoundMgr.BgmType.Battle);

		if (Unlock.IsPreUpgItemUnlocked ()) {
			_preUpgItemPage.Activate ();
		} else {
			_mainPage.Activate (BattleMainPage.ActivateType.Immediately);
		}
	}

	public void Deactivate ()
	{
		// Unpausing comes first, so Time.timeScale is back to 1 when the battle ends.
		if (IsPause ()) {
			Pause (false);
		}
		_isActive = false;
		_uiBattleTr.gameObject.SetActive (false);

		if (_resultPage._isActive) _resultPage.Deactivate ();
		if (_pausePage._isActive) _pausePage.Deactivate ();
		if (_preUpgItemPage._isActive) _preUpgItemPage.Deactivate ();
		if (_mainPage._isActive) _mainPage.Deactivate ();
		Util.Assert (!_mainPage._isActive && !_preUpgItemPage._isActive && !_pausePage._isActive && !_resultPage._isActive);

		MainFrame._commonUi.SetHeroInfoAlpha (1.0f);

		// _playMgr becomes null here, and Update dereferences it. Update must therefore only run
		// between Activate and Deactivate.
		_playMgr.Uninit ();
		_playMgr = null;

		MainFrame._soundMgr.StopBgm ();

		// Record play time & Show interstitial
		{
			// The cast truncates, so a battle shorter than one second adds nothing. Time.time is
			// scaled time, so paused spans are not counted.
			int sec = (int)(Time.time - _battleStartTime);
			if (sec > 0) {
				_totalPlaySec += sec;
				if (!UnityIAP.HasReceipt (ProductID.NoAds)) {
					// For example, battles of 100 s and 90 s bring the total to 190 with a marker
					// of 0, so 190 >= 180 triggers an ad. If ShowInterstitial returns false, the
					// marker stays put and the next battle end tries again.
					if (_totalPlaySec - _admobInterstitialAdShowSec >= Balancing.kAdmobInterstitialAdShowIntervalSec) {
						bool rt = GoogleAdMob.ShowInterstitial ();
						if (rt) {
							_admobInterstitialAdShowSec = _totalPlaySec;
						}
					}
				}
			}
		}
	}

	public void Update ()
	{
		_playMgr.Update ();

		// The hero info is dimmed to 10/255 (about 0.04) while the hero is mid-air. It is reset
		// only when the mid-air state changes, not every frame.
		if (_isHeroMidAir != MainFrame._battleObjMgr._hero._isMidair) {
			_isHeroMidAir = MainFrame._battleObjMgr._hero._isMidair;
			MainFrame._commonUi.SetHeroInfoAlpha (_isHeroMidAir ? 10.0f/255.0f : 1.0f);
		}

		if (_mainPage._isActive) _mainPage.Update ();
		if (_preUpgItemPage._isActive) _preUpgItemPage.Update ();
		if (_pausePage._isActive) _pausePage.Update ();
		if (_resultPage._isActive) _resultPage.Update ();

		// In screenshot mode the game is paused whenever no finger is touching the screen and
		// resumes on touch.
		if (MainFrame._userData._isMobileScreenShotMode) {
			if (Input.touchCount == 0 && !IsPause ()) {
				Pause (true);
			} else if (Input.touchCount > 0 && IsPause ()) {
				Pause (false);
			}
		}
	}

	public void HandleSecPass ()
	{
		if (_preUpgItemPage._isActive) _preUpgItemPage.HandleSecPass ();
		if (_resultPage._isActive) _resultPage.HandleSecPass ();
	}

	public bool IsPause ()
	{
		// Any timeScale other than 0 or 1 breaks the assert below.
		if (Time.timeScale == 0) return true;

		Util.Assert (Time.timeScale == 1);
		return false;
	}
	
	/// <summary>
	/// Pause(true) returns true if the game is already paused or was just paused. It returns false,
	/// leaving time running, when the hero is not alive. Pause(false) always resumes and returns
	/// true.
	/// </summary>
	public bool Pause (bool pause)
	{
		if (pause) {
			if (IsPause ()) return true;

			// Only if gameplay is not paused.
			if (!IsPause () && MainFrame._battleObjMgr._hero.IsAlive ()) {
				Time.timeScale = 0;
				return true;
			}
		} else {
			Time.timeScale = 1;
			return true;
		}
		return false;
	}

	public void OnClick (Transform uiButtonTr)
	{
		if (_mainPage._isActive) _mainPage.OnClick (uiButtonTr);
		if (_preUpgItemPage._isActive) _preUpgItemPage.OnClick (uiButtonTr);
		if (_pausePage._isActive) _pausePage.OnClick (uiButtonTr);
		if (_resultPage._isActive) _resultPage.OnClick (uiButtonTr);
	}
}
