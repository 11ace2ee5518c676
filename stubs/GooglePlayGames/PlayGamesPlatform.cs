// Stands in for the Play Games plugin's PlayGamesPlatform: the social platform that Activate puts
// into Social.Active. Sign-in succeeds at once for a local player; reported scores are kept in
// memory (the best per board) and ShowLeaderboardUI prints them; saved games go to a local folder
// (LocalSavedGameClient). Each InitializeInstance, as every game start does, makes a fresh platform,
// signed out, with an empty board and its own callback pump on a new GameObject.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		static PlayGamesPlatform _instance;

		readonly PlayGamesLocalUser _localUser = new PlayGamesLocalUser();
		readonly SortedDictionary<string, long> _bestScores = new SortedDictionary<string, long>();
		readonly ISavedGameClient _savedGameClient;

		PlayGamesPlatform()
		{
			CallbackPump pump = new GameObject("PlayGamesCallbackPump").AddComponent<CallbackPump>();
			_savedGameClient = new LocalSavedGameClient(pump);
		}

		public static void InitializeInstance(PlayGamesClientConfiguration configuration)
		{
			_instance = new PlayGamesPlatform();
		}

		public static PlayGamesPlatform Activate()
		{
			Social.Active = _instance;
			return _instance;
		}

		public ILocalUser localUser
		{
			get { return _localUser; }
		}

		public ISavedGameClient SavedGame
		{
			get { return _savedGameClient; }
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			long best;
			if (!_bestScores.TryGetValue(board, out best) || score > best)
				_bestScores[board] = score;
			Debug.Log(string.Format("[PlayGames] Score {0} reported to {1}", score, board));
			if (callback != null)
				callback(true);
		}

		public void ShowLeaderboardUI()
		{
			Debug.Log("[PlayGames] Leaderboard");
			if (_bestScores.Count == 0)
				Debug.Log("[PlayGames]   (no scores)");
			foreach (KeyValuePair<string, long> pair in _bestScores)
				Debug.Log(string.Format("[PlayGames]   {0}: {1} (local player)", pair.Key, pair.Value));
		}
	}
}
