/*
 * Wraps Google Play Games sign-in, leaderboards and one cloud save slot as a MonoBehaviour that
 * registers itself in MainFrame on Start. Save and load are chains of asynchronous callbacks
 * guarded by _isProcessing, so only one runs at a time, and every end of a chain clears the flag
 * and hides the waiting indicator. _loadedData holds the text to write during a save and the text
 * read during a load. A successful load writes the fetched text into the user's local save and
 * then asks the application to quit.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;

public class GPGSMgr : MonoBehaviour
{
	bool _isProcessing = false;
	string _loadedData = string.Empty;

	const string _saveFileName = "TitanHunter_SaveData";

    private void Start()
    {
		// Other code reaches this instance through MainFrame._gpgsMgr once Start has run.
		MainFrame._gpgsMgr = this;

		// Saved games have to be enabled in the client configuration for the platform.SavedGame
		// calls below to work.
		var config = new PlayGamesClientConfiguration.Builder()
			.EnableSavedGames() // GPGS의 저장(Cloud Save).
			.Build();

		PlayGamesPlatform.InitializeInstance(config);
		// Activate.
		PlayGamesPlatform.Activate();

		// Try to login.
		if (IsLogedin() == false)
			Login();
	}
    
	void Update()
    {
    }

	public bool IsLogedin()
	{
		return Social.localUser.authenticated;
	}

	public void Login()
	{
		Util.Assert(IsLogedin() == false);
		// The authentication result is not used here; IsLogedin reflects the outcome once
		// authentication completes.
		Social.localUser.Authenticate((bool success) =>
		{
		});
	}

	public void ReportScore(string gpgsId, int score)
	{
		Util.Assert(IsLogedin());
		Social.ReportScore(score, gpgsId, (bool success) => {
		});
	}

	public void ShowLeaderboardUI()
	{
		Util.Assert(IsLogedin());
		Social.ShowLeaderboardUI();
	}

	public void SaveToCloud(string dataToSave)
	{
		// A second save or load requested while one is still in its callback chain is refused with
		// a notice.
		if (_isProcessing == true)
		{
			MainFrame._commonUi._notifyBox.AddMsgNotify(string.Format("Error.\n{0}\n{1}", "SaveToCloud", "_isProcessing is true."));
			return;
		}

		if (IsLogedin())
		{
			_isProcessing = true;
			MainFrame._commonUi.SetActiveWaiting(true, "CloudSave");
			// The payload waits in _loadedData until the file has been opened.
			_loadedData = dataToSave;

			// Get GameService.
			PlayGamesPlatform platform = (PlayGamesPlatform)Social.Active;
			// When saved copies conflict, the library keeps the one with the longest playtime.
			platform.SavedGame.OpenWithAutomaticConflictResolution(
				_saveFileName, DataSource.ReadCacheOrNetwork,
				ConflictResolutionStrategy.UseLongestPlaytime, OnFileOpenToSave);
		}
		else
		{
			// Try Login.
			Login();
			MainFrame._commonUi._notifyBox.AddMsgNotify(Db.GetStr(Table.Name.str, "gpgs_fail_not_login", "str_" + MainFrame._userData._languageCode));
		}
	}

	void OnFileOpenToSave(SavedGameRequestStatus status, ISavedGameMetadata metaData)
	{
		if (status == SavedGameRequestStatus.Success)
		{
			// Encode.
			byte[] bytesToSave = System.Text.Encoding.UTF8.GetBytes(_loadedData);

			var updatedMetadataBuilder = new SavedGameMetadataUpdate.Builder();
			// No metadata fields are set; the commit writes the UTF-8 bytes.
			SavedGameMetadataUpdate updatedMetadata = updatedMetadataBuilder
				.Build();

			// Get GameService.
			PlayGamesPlatform platform = (PlayGamesPlatform)Social.Active;
			platform.SavedGame.CommitUpdate(metaData, updatedMetadata, bytesToSave, OnGameSave);
		}
		else
		{
			MainFrame._commonUi._notifyBox.AddMsgNotify(string.Format("Error.\n{0}\n{1}", "OnFileOpenToSave", status));
			_isProcessing = false;
			MainFrame._commonUi.SetActiveWaiting(false, null);
		}
	}

	void OnGameSave(SavedGameRequestStatus status, ISavedGameMetadata metaData)
	{
		if (status == SavedGameRequestStatus.Success)
		{
			string msg = Db.GetStr(Table.Name.str, "cloud_save_success", "str_" + MainFrame._userData._languageCode);
			MainFrame._commonUi._notifyBox.AddMsgNotify(msg);
		}
		else
		{
			MainFrame._commonUi._notifyBox.AddMsgNotify(string.Format("Error.\n{0}\n{1}", "OnGameSave", status));
		}

		_isProcessing = false;
		MainFrame._commonUi.SetActiveWaiting(false, null);
	}

	public void LoadFromCloud(Action<string> afterLoadAction)
	{
		if (_isProcessing == true)
		{
			MainFrame._commonUi._notifyBox.AddMsgNotify(string.Format("Error.\n{0}\n{1}", "LoadFromCloud", "_isProcessing is true."));
			return;
		}

		if (IsLogedin())
		{
			_isProcessing = true;
			// Cleared first so that a failed or empty load hands afterLoadAction an empty string.
			_loadedData = string.Empty;
			MainFrame._commonUi.SetActiveWaiting(true, "CloudLoad");
			StartCoroutine(LoadFromCloudRoutin(afterLoadAction));
		}
		else
		{
			// Try Login.
			Login();
			MainFrame._commonUi._notifyBox.AddMsgNotify(Db.GetStr(Table.Name.str, "gpgs_fail_not_login", "str_" + MainFrame._userData._languageCode));
		}
	}

	/// <summary>
	/// Starts the open, then polls once per frame until a callback clears _isProcessing, after
	/// which afterLoadAction receives whatever text was loaded.
	/// </summary>
	IEnumerator LoadFromCloudRoutin(Action<string> afterLoadAction)
	{
		// Get GameService.
		PlayGamesPlatform platform = (PlayGamesPlatform)Social.Active;
		platform.SavedGame.OpenWithAutomaticConflictResolution(
			_saveFileName, DataSource.ReadCacheOrNetwork,
			ConflictResolutionStrategy.UseLongestPlaytime, OnFileOpenToLoad);

		// Wait.
		while (_isProcessing == true)
			yield return null;

		// Process after load.
		if (afterLoadAction != null)
			afterLoadAction(_loadedData);
	}

	void OnFileOpenToLoad(SavedGameRequestStatus status, ISavedGameMetadata metaData)
	{
		if (status == SavedGameRequestStatus.Success)
		{
			// Get GameService.
			PlayGamesPlatform platform = (PlayGamesPlatform)Social.Active;
			platform.SavedGame.ReadBinaryData(metaData, OnGameLoad);
		}
		else
		{
			MainFrame._commonUi._notifyBox.AddMsgNotify(string.Format("Error.\n{0}\n{1}", "OnFileOpenToLoad", status));
			_isProcessing = false;
			MainFrame._commonUi.SetActiveWaiting(false, null);
		}
	}

	void OnGameLoad(SavedGameRequestStatus status, byte[] bytes)
	{
		if (status == SavedGameRequestStatus.Success)
		{
			// A null or empty payload is treated as no save and only shows a notice.
			if (bytes != null && bytes.Length > 0)
			{
				// The fetched text overwrites the user's local save and Application.Quit is
				// called; the flag below is still cleared afterwards.
				_loadedData = System.Text.Encoding.UTF8.GetString(bytes);

				// Save The Loaded.
				MainFrame._userData.Save(_loadedData);
				
				// Quit current.
				Application.Quit();
			}
			else
			{
				MainFrame._commonUi._notifyBox.AddMsgNotify(Db.GetStr(Table.Name.str, "cloud_load_empty", "str_" + MainFrame._userData._languageCode));
			}
		}
		else
		{
			MainFrame._commonUi._notifyBox.AddMsgNotify(string.Format("Error.\n{0}\n{1}", "OnGameLoad", status));
		}

		_isProcessing = false;
		MainFrame._commonUi.SetActiveWaiting(false, null);
	}
}
