// Part of the Play Games stand-in: the saved-game client, keeping each saved game as a file in a
// local folder: the GAME_DATA_DIR environment variable's folder (else the working folder) +
// "/SavedGames/<filename>". Opening always succeeds; reading a file that does not exist yet gives
// empty data with Success, as a new cloud slot would; committing writes the bytes. Every answer
// comes through its callback once, on a later frame (CallbackPump).
using System;
using System.IO;
using UnityEngine;

namespace GooglePlayGames.BasicApi.SavedGame
{
	class LocalSavedGameClient : ISavedGameClient
	{
		readonly CallbackPump _pump;

		public LocalSavedGameClient(CallbackPump pump)
		{
			_pump = pump;
		}

		public void OpenWithAutomaticConflictResolution(string filename, DataSource source,
			ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback)
		{
			_pump.Enqueue(() => completedCallback(SavedGameRequestStatus.Success, new LocalSavedGameMetadata(filename)));
		}

		public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
		{
			_pump.Enqueue(() =>
			{
				string path = GetPath(metadata.Filename);
				byte[] bytes = File.Exists(path) ? File.ReadAllBytes(path) : new byte[0];
				Debug.Log(string.Format("[PlayGames] Saved game read: {0} ({1} bytes)", path, bytes.Length));
				completedCallback(SavedGameRequestStatus.Success, bytes);
			});
		}

		public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
			Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
		{
			_pump.Enqueue(() =>
			{
				string path = GetPath(metadata.Filename);
				Directory.CreateDirectory(Path.GetDirectoryName(path));
				File.WriteAllBytes(path, updatedBinaryData);
				Debug.Log(string.Format("[PlayGames] Saved game written: {0} ({1} bytes)", path, updatedBinaryData.Length));
				callback(SavedGameRequestStatus.Success, metadata);
			});
		}

		static string GetPath(string filename)
		{
			string dataDir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
			if (string.IsNullOrEmpty(dataDir))
				dataDir = Directory.GetCurrentDirectory();
			return Path.Combine(dataDir, "SavedGames", filename);
		}

		class LocalSavedGameMetadata : ISavedGameMetadata
		{
			readonly string _filename;

			public LocalSavedGameMetadata(string filename)
			{
				_filename = filename;
			}

			public string Filename
			{
				get { return _filename; }
			}
		}
	}
}
