/*
 * Sits on the scene's root object and runs the game: Start builds every shared manager and the
 * lobby and battle screens in a fixed order, then enters the lobby. The managers and screens are
 * kept in static fields so other code reaches them through MainFrame. A two-screen state machine
 * (_state) decides which screen gets each frame's Update, once-per-second tick, button click and
 * progress-bar change. Every Unity callback runs inside a try/catch that counts the exception,
 * refreshes an on-screen error counter and logs it, so one failure does not stop later frames.
 */
using UnityEngine;

public class MainFrame : MonoBehaviour
{
    public static MainFrame _self;
    /// <summary>
    /// Cached transform of this component's object; SoundMgr is fetched from it in Start.
    /// </summary>
    public static Transform _tr;
    public static Transform _uiRootTr;
    public static Camera _uiCamera;
    /// <summary>
    /// Label that shows the assert and exception counts; null until Start finds it, which
    /// RefreshErrorCntLabel checks.
    /// </summary>
    public static UILabel _errorCntLabel;

    public static int _assertFailedCnt;
    public static int _exceptionCnt;

    public static ResMgr _resMgr;
    public static InstantGameObjMgr _instantGameObjMgr;
    public static SpriteObjPool _spriteObjPool;
    public static CharModelPool _charModelPool;
    public static ProjObjPool _projObjPool;
    public static AniInfoMgr _aniInfoMgr;
    public static FxMgr _fxMgr;
    public static SoundMgr _soundMgr;
    public static BattleObjMgr _battleObjMgr;
    public static GPGSMgr _gpgsMgr;
    public static UserData _userData = null;

    /// <summary>
    /// Wall-clock second last seen by Update; a change in it triggers the active screen's
    /// HandleSecPass.
    /// </summary>
    private int _prevUnixTime;

    /// <summary>
    /// Starts as Invalid so the first SetState call has no screen to deactivate.
    /// </summary>
    public static State _state = State.Invalid;

    public static Common _common;
    public static CommonUi _commonUi;
    public static Lobby _lobby;
    public static Battle _battle;

    public enum State
    {
        Invalid,
        Lobby,
        Battle
    };

    /// <summary>
    /// The order matters: Db and user data are loaded before any manager or screen, and the UI Root
    /// lookups run before objects that use _uiRootTr, _uiCamera or _errorCntLabel. The screens are
    /// built last, once every manager exists.
    /// </summary>
    void Start()
    {
        Application.targetFrameRate = 30;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        GoogleAdMob.Init();
        GoogleAdMob.RequestInterstitial();
        GoogleAdMob.RequestRewardBasedVideo();

        string appId = "YOUR_UNITY_ADS_GAME_ID";
        UnityEngine.Advertisements.Advertisement.Initialize(appId);

        Db.Init();
        ClearReward.Init();

        _userData = new UserData();
        _userData.Init();

        _self = this;
        _tr = transform;
        _uiRootTr = GameObject.Find("UI Root").transform;
        // Hides the template prefabs kept under the UI root.
        _uiRootTr.Find("UI/Prefabs").gameObject.SetActive(false);
        _uiCamera = _uiRootTr.Find("UI/Camera_UI").GetComponent<Camera>();
        _errorCntLabel = _uiRootTr.Find("UI/ErrorCnt").GetComponent<UILabel>();

        _resMgr = new ResMgr();
        _resMgr.Init();

        _instantGameObjMgr = new InstantGameObjMgr();
        _instantGameObjMgr.Init();

        _spriteObjPool = new SpriteObjPool();
        _spriteObjPool.Init();

        _charModelPool = new CharModelPool();
        _charModelPool.Init();

        _projObjPool = new ProjObjPool();
        _projObjPool.Init();

        BtResMgr.Init();

        _aniInfoMgr = new AniInfoMgr();
        _aniInfoMgr.Init();

        _fxMgr = new FxMgr();
        _fxMgr.Init();

        // SoundMgr is a component on this same object, not a plain object, so it is fetched rather
        // than created with new.
        _soundMgr = _tr.GetComponent<SoundMgr>();
        _soundMgr.Init();

        _battleObjMgr = new BattleObjMgr();
        _battleObjMgr.Init();

        // Seeds the once-per-second check so the first Update does not tick at once.
        _prevUnixTime = Util.GetUnixTime_UtcNow();

        _common = new Common();
        _common.Init();

        _commonUi = new CommonUi();
        _commonUi.Init();

        _lobby = new Lobby();
        _lobby.Init();

        _battle = new Battle();
        _battle.Init();

        // 초기상태
        SetState(State.Lobby);

        // Registered after the first SetState, so UI events are only routed once a screen is
        // active.
        Util.RegisterUiEventHandler(_uiRootTr);

        // Sets the label to its initial text; both counters are zero unless something already
        // raised them.
        RefreshErrorCntLabel();
    }
    
    /// <summary>
    /// Needs _lobby to exist. The banner ad is requested only when no receipt for the NoAds product
    /// is found.
    /// </summary>
    public static void OnUnityIapInitialized()
    {
        _lobby._shopPage.OnUnityIapInitialized();

        if (!UnityIAP.HasReceipt(ProductID.NoAds))
        {
            GoogleAdMob.RequestBanner();
        }
    }

    /// <summary>
    /// Builds "A(n)" for failed asserts and a second line "E(n)" for exceptions, omitting a part
    /// whose count is zero. With 2 asserts and 1 exception the text is "A(2)\nE(1)". With only
    /// exceptions it begins with a newline, and with both at zero it is empty.
    /// </summary>
    public static void RefreshErrorCntLabel()
    {
        if (_errorCntLabel == null)
        {
            return;
        }

        string errorCntStr = string.Empty;

        if (_assertFailedCnt > 0)
        {
            errorCntStr += string.Format("A({0})", _assertFailedCnt);
        }

        if (_exceptionCnt > 0)
        {
            errorCntStr += string.Format("\nE({0})", _exceptionCnt);
        }

        _errorCntLabel.text = errorCntStr;
    }

    /// <summary>
    /// Asserts on switching to the current state, then deactivates the old screen before activating
    /// the new one. _state is set in between so Activate already sees the new state. Passing
    /// Invalid, or leaving an unknown state, raises an assert.
    /// </summary>
    public static void SetState(State newState)
    {
        Util.Assert(newState != _state, newState.ToString());

        switch (_state)
        {
            case State.Invalid:
                break;

            case State.Lobby:
                _lobby.Deactivate();
                break;

            case State.Battle:
                _battle.Deactivate();
                break;

            default:
                Util.Assert(false, _state.ToString());
                break;
        }

        _state = newState;

        switch (newState)
        {
            case State.Lobby:
                _lobby.Activate();
                break;

            case State.Battle:
                _battle.Activate();
                break;

            default:
                Util.Assert(false, newState.ToString());
                break;
        }
    }

    /// <summary>
    /// Shared managers update before the active screen, so the screen sees this frame's resource,
    /// effect and battle-object results.
    /// </summary>
    void Update()
    {
        try
        {
            AdsReward.Update();
            _resMgr.Update();
            _fxMgr.Update();
            _battleObjMgr.Update();

            int unixTime = Util.GetUnixTime_UtcNow();
            // Compares whole seconds, so HandleSecPass runs at most once per frame; a frame gap of
            // several seconds still yields a single call.
            if (unixTime != _prevUnixTime)
            {
                switch (_state)
                {
                    case State.Lobby:
                        _lobby.HandleSecPass();
                        break;

                    case State.Battle:
                        _battle.HandleSecPass();
                        break;

                    default:
                        Util.Assert(false);
                        break;
                }

                _prevUnixTime = Util.GetUnixTime_UtcNow();
            }

            _common.Update();
            _commonUi.Update();

            switch (_state)
            {
                case State.Lobby:
                    _lobby.Update();
                    break;

                case State.Battle:
                    _battle.Update();
                    break;

                default:
                    Util.Assert(false);
                    break;
            }
            
            // If the interlocker reports the Escape press already handled this frame, the quit
            // prompt is skipped.
            bool pressedKeyOnceHandled = EscapeKeyInterlocker.InterlockEscapeKeyDown();
            if (!pressedKeyOnceHandled && Input.GetKeyDown(KeyCode.Escape))
            {
                // Offers to quit only from the lobby's title page, and only while CommonUi is not
                // waiting.
                if (_state == State.Lobby && _lobby._titlePage._isActive && !_commonUi.IsWaiting())
                {
                    // The text comes from the str table row ask_app_quit, in the column "str_"
                    // plus the user's language code, e.g. code ko reads column str_ko.
                    _commonUi.ShowConfirmBox(Db.GetStr(Table.Name.str, "ask_app_quit", "str_" + _userData._languageCode),
                        HandleAppQuitConfirmBoxResult);
                }
            }
        }
        catch (System.Exception e)
        {
            _exceptionCnt++;
            RefreshErrorCntLabel();
            Debug.LogError(e.ToString());
        }
    }

    /// <summary>
    /// Only Confirm quits; any other result leaves the app running.
    /// </summary>
    void HandleAppQuitConfirmBoxResult(CommonUi.ConfirmBoxResult result)
    {
        switch (result)
        {
            case CommonUi.ConfirmBoxResult.Confirm:
                Application.Quit();
                break;
        }
    }

    /// <summary>
    /// CommonUi handles every click before the active screen does, so shared UI and the screen both
    /// see the same button.
    /// </summary>
    public void OnClick(Transform uiButtonTr)
    {
        try
        {
            if (uiButtonTr == null)
            {
                Util.Assert(false, "OnClick uiButtonTr is null.");
                return;
            }

            // Logs each clicked object's name.
            Debug.Log(string.Format("OnClick {0}", uiButtonTr.gameObject.name));

            _commonUi.OnClick(uiButtonTr);

            switch (_state)
            {
                case State.Lobby:
                    _lobby.OnClick(uiButtonTr);
                    break;

                case State.Battle:
                    _battle.OnClick(uiButtonTr);
                    break;

                default:
                    Util.Assert(false);
                    break;
            }
        }
        catch (System.Exception e)
        {
            _exceptionCnt++;
            RefreshErrorCntLabel();
            Debug.LogError(e.ToString());
        }
    }

    /// <summary>
    /// Only the lobby handles progress-bar changes; in battle they are ignored.
    /// </summary>
    public void OnChange_ProgressBar(Transform uiControlTr)
    {
        try
        {
            switch (_state)
            {
                case State.Lobby:
                    _lobby.OnChange_ProgressBar(uiControlTr);
                    break;

                case State.Battle:
                    break;

                default:
                    Util.Assert(false);
                    break;
            }
        }
        catch (System.Exception e)
        {
            _exceptionCnt++;
            RefreshErrorCntLabel();
            Debug.LogError(e.ToString());
        }
    }

    /// <summary>
    /// Runs on any focus change, whatever hasFocus is. In an unpaused battle it pauses, and the
    /// pause page opens only if Pause reports success.
    /// </summary>
    void OnApplicationFocus(bool hasFocus)
    {
        try
        {
            if (_state == State.Battle && !_battle.IsPause())
            {
                if (_battle.Pause(true))
                {
                    _battle._pausePage.Activate();
                }
            }
        }
        catch (System.Exception e)
        {
            _exceptionCnt++;
            RefreshErrorCntLabel();
            Debug.LogError(e.ToString());
        }
    }

    /// <summary>
    /// Acts only when the app is being paused, and only in an unpaused battle; the pause page opens
    /// only if Pause(true) returns true.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        try
        {
            bool isPaused = pauseStatus;

            if (isPaused && _state == State.Battle && !_battle.IsPause())
            {
                if (_battle.Pause(true))
                {
                    _battle._pausePage.Activate();
                }
            }
        }
        catch (System.Exception e)
        {
            _exceptionCnt++;
            RefreshErrorCntLabel();
            Debug.LogError(e.ToString());
        }
    }

    void OnApplicationQuit()
    {
        try
        {
        }
        catch (System.Exception e)
        {
            _exceptionCnt++;
            RefreshErrorCntLabel();
            Debug.LogError(e.ToString());
        }
    }
}
