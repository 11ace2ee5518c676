/*
 * Handles a lobby panel named "ModeSelect" that offers stage buttons 1 to 10 and an infinite-mode
 * button. Activate shows only the stage buttons that Unlock reports as unlocked. A click on an
 * unlocked stage, or on infinite mode, stores the stage number in MainFrame._battle._stageNo and
 * switches MainFrame to the Battle state. Init needs MainFrame._lobby._tr to be set already.
 */
using System;
using UnityEngine;

public class ModeSelectPage
{
    //*******************************************************************
    // Var
    //*******************************************************************
    public bool _isActive;
    
    Transform _tr;
    
    
    //*******************************************************************
    // MonoBehaviour
    //*******************************************************************
    public ModeSelectPage()
    {
    }
    
    //*******************************************************************
    // Func
    //*******************************************************************
    public void Init()
    {
        _tr = MainFrame._lobby._tr.Find("ModeSelect");
        _tr.gameObject.SetActive(false);
    }

    public void Activate()
    {
        _isActive = true;
        
        _tr.gameObject.SetActive(true);

        // 스테이지 버튼 표시
        {
            // 스테이지 버튼 표시
            for (int i = 1; i <= 10; i++)
            {
                // Looks up the children Bn_Stage_1 through Bn_Stage_10 by name; each is visible
                // only while its stage is unlocked.
                _tr.Find("Bn_Stage_" + i).gameObject.SetActive(Unlock.IsStageUnlocked(i));
            }
        }
    }

    public void Deactivate()
    {
        _isActive = false;
        
        _tr.gameObject.SetActive(false);
    }


    public void Update()
    {
    }

    public void HandleSecPass()
    {
    }

    public void OnClick(Transform uiButtonTr)
    {
        string btnName = uiButtonTr.gameObject.name;
        
        switch (btnName)
        {
        case "Bn_CloseModeSelect":
            // Closing only hides this panel and leaves the lobby's current page unchanged.
            Deactivate();
            break;
        
        case "Bn_Infinite":
            if (Unlock.IsInfiniteModeUnlocked())
            {
                // Infinite mode is started by giving the battle the special stage number
                // Const.INFINITY_STAGE_NO.
                MainFrame._battle._stageNo = Const.INFINITY_STAGE_NO;
                MainFrame.SetState(MainFrame.State.Battle);
            }
            break;
        
        default:
            {
                if (btnName.StartsWith("Bn_Stage_"))
                {
                    const string prefix = "Bn_Stage_";
                    // The stage number is the suffix after the prefix, so "Bn_Stage_7" parses to
                    // 7. The unlock check runs again even though locked buttons are hidden.
                    int stageNo = Int32.Parse(btnName.Substring(prefix.Length));
                    
                    if (Unlock.IsStageUnlocked(stageNo))
                    {
                        MainFrame._battle._stageNo = stageNo;
                        MainFrame.SetState(MainFrame.State.Battle);
                    }
                }
                break;
            }
        }
    }
}
