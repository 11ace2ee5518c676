/*
 * Runs the pause overlay, opened by the main page's pause button only after the battle has been
 * paused. It asserts that it is inactive, that the battle is paused and that the hero is alive. It
 * hides the main page's listed controls while open. Giving up stops the music and returns to the
 * lobby. Resuming closes the overlay and reactivates the main page with a countdown, and that
 * countdown unpauses the battle.
 */
using UnityEngine;

public class BattlePausePage
{
    public bool _isActive;
    Transform _tr;
    Transform _giveupButtonTr;

    public void Init()
    {
        _tr = MainFrame._battle._uiBattleTr.Find("Pause");
        _tr.gameObject.SetActive(false);

        _giveupButtonTr = _tr.Find("Bn_Giveup");
        _giveupButtonTr.gameObject.SetActive(true);
    }

    public void Activate()
    {
        Util.Assert(_isActive == false);
        Util.Assert(MainFrame._battle.IsPause() == true);
        Util.Assert(MainFrame._battleObjMgr._hero.IsAlive());

        _isActive = true;
        _tr.gameObject.SetActive(true);

        MainFrame._battle._mainPage.SetActive_upperLayerActiveOffTrList(false);

        // The gold cost parts of the give-up button are always hidden here.
        _giveupButtonTr.Find("SpriteGold").gameObject.SetActive(false);
        _giveupButtonTr.Find("LabelGold").gameObject.SetActive(false);
    }

    public void Deactivate()
    {
        _isActive = false;
        _tr.gameObject.SetActive(false);

        MainFrame._battle._mainPage.SetActive_upperLayerActiveOffTrList(true);
    }

    public void Update()
    {

    }

    public void OnClick(Transform uiButtonTr)
    {
        switch (uiButtonTr.gameObject.name)
        {
            case "Bn_Giveup":
                {
                    // Deactivate restores the main page's controls before the state switches to
                    // the lobby.
                    Deactivate();
                    MainFrame._soundMgr.StopBgm();
                    MainFrame.SetState(MainFrame.State.Lobby);
                }
                break;

            case "Bn_Resume":
                {
                    Deactivate();
                    // Reactivating the main page with a countdown keeps the battle paused, so the
                    // player gets a countdown before play resumes.
                    MainFrame._battle._mainPage.Deactivate();
                    MainFrame._battle._mainPage.Activate(BattleMainPage.ActivateType.CountDown);
                }
                break;
        }
    }
}
