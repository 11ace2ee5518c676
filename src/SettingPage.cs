/*
 * Runs the lobby's Setting page, whose panel hides the shared hero info while open. The save and
 * load buttons each open a confirm box first. A confirmed save serializes the user data to a
 * string and passes it to the cloud manager, and a confirmed load asks the cloud manager to load.
 * Closing returns the lobby to the Title page.
 */
using System;
using UnityEngine;

public class SettingPage
{
    //*******************************************************************
    // Var
    //*******************************************************************
    public bool _isActive;
    
    Transform _tr;
    
    
    //*******************************************************************
    // MonoBehaviour
    //*******************************************************************
    public SettingPage()
    {
    }
    
    //*******************************************************************
    // Func
    //*******************************************************************
    public void Init()
    {
        _tr = MainFrame._lobby._tr.Find("Setting");
        _tr.gameObject.SetActive(false);
    }

    public void Activate()
    {
        _isActive = true;
        
        _tr.gameObject.SetActive(true);
        
        // Hidden here and shown again in Deactivate, a pairing that relies on Lobby.SetPage
        // calling Deactivate before the next page's Activate.
        MainFrame._commonUi._heroInfoTr.gameObject.SetActive(false);
    }

    public void Deactivate()
    {
        _isActive = false;
        
        _tr.gameObject.SetActive(false);
        
        MainFrame._commonUi._heroInfoTr.gameObject.SetActive(true);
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
        case "Bn_SaveGameData":
            // GP측 세이브/로드가 진행하는 방식을 따르면 됨
            //   - 타이틀씬에서는 프로그래밍적(=워밍업씬)으로 자동으로 로드를 진행.
            //   - 로비씬에서는 사용자가 버튼을 누르면 세이브나 로드를 진행.
            // 하지만 짧은 시간동안 로드를 두번 진행할 경우 GP측 로드 콜백에서 문제가 생길수도. 따라서, 사용자가 입력도 못하게 하는 모달 팝업창을 띄움으로써 방어
            MainFrame._commonUi.ShowConfirmBox(Db.GetStr(Table.Name.str, "cloud_save_confirm_msg", "str_" + MainFrame._userData._languageCode), OnConfirmSaveGameData);
            break;
        
        case "Bn_LoadGameData":
            // The confirm text comes from the str table, in the column named "str_" followed by
            // the user's language code; the save button looks up its text the same way.
            MainFrame._commonUi.ShowConfirmBox(Db.GetStr(Table.Name.str, "cloud_load_confirm_msg", "str_" + MainFrame._userData._languageCode), OnConfirmLoadGameData);
            break;

        case "Bn_CloseSetting":
            MainFrame._lobby.SetPage(Lobby.Page.Title);
            break;
        }
    }

    void OnConfirmSaveGameData(CommonUi.ConfirmBoxResult result)
    {
        // Any result other than Confirm leaves the cloud data untouched.
        if (result == CommonUi.ConfirmBoxResult.Confirm)
        {
            // The whole user data is serialized to one string before it is handed to the cloud
            // manager.
            string cloudData = MainFrame._userData.UserDataToStream();
            MainFrame._gpgsMgr.SaveToCloud(cloudData);
        }
    }

    void OnConfirmLoadGameData(CommonUi.ConfirmBoxResult result)
    {
        if (result == CommonUi.ConfirmBoxResult.Confirm)
        {
            // The load request is made with a null argument.
            MainFrame._gpgsMgr.LoadFromCloud(null);
        }
    }
}
