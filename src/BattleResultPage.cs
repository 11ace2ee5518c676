/*
 * Runs the end-of-battle overlay, entered from BattlePlayMgr's Gameover state. A crown marks a
 * win, meaning the hero survived. Which main-page controls get hidden depends on the outcome, and
 * Deactivate undoes exactly what Activate hid. The back button closes the overlay and returns to
 * the lobby.
 */
using UnityEngine;

public class BattleResultPage
{
    public bool _isActive;
    Transform _tr;

    Transform _backToLobbyButtonTr;

    public void Init()
    {
        _tr = MainFrame._battle._uiBattleTr.Find("Result");
        _tr.gameObject.SetActive(false);

        _backToLobbyButtonTr = _tr.Find("Bn_BackToLobby");
        _backToLobbyButtonTr.gameObject.SetActive(true);
    }

    public void Activate()
    {
        _isActive = true;
        _tr.gameObject.SetActive(true);
        _tr.Find("Crown").gameObject.SetActive(MainFrame._battleObjMgr._hero.IsAlive());

        // After a loss every listed main-page control is hidden. After a win only the common hero
        // info panel is hidden.
        if (MainFrame._battleObjMgr._hero.IsDead())
        {
            MainFrame._battle._mainPage.SetActive_upperLayerActiveOffTrList(false);
        }
        else
        {
            MainFrame._commonUi._heroInfoTr.gameObject.SetActive(false);
        }
    }

    public void Deactivate()
    {
        _isActive = false;
        _tr.gameObject.SetActive(false);

        // The hero's state is checked again so that the same group Activate hid is restored.
        if (MainFrame._battleObjMgr._hero.IsDead())
        {
            MainFrame._battle._mainPage.SetActive_upperLayerActiveOffTrList(true);
        }
        else
        {
            MainFrame._commonUi._heroInfoTr.gameObject.SetActive(true);
        }
    }

    public void Update()
    {
    }

    public void HandleSecPass()
    {
    }

    public void OnClick(Transform uiButtonTr)
    {
        switch (uiButtonTr.gameObject.name)
        {
            case "Bn_BackToLobby":
                {
                    Deactivate();
                    MainFrame.SetState(MainFrame.State.Lobby);
                }
                break;

            case "Bn_SeeAds_GetDiamond":
                {

                }            
                break;
        }
    }
}
