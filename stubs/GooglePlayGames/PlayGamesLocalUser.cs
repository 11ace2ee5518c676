// Stands in for the Play Games plugin's local user: signing in always succeeds, at once, for the
// player on this machine.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesLocalUser : ILocalUser
	{
		bool _authenticated;

		public bool authenticated
		{
			get { return _authenticated; }
		}

		public void Authenticate(Action<bool> callback)
		{
			_authenticated = true;
			Debug.Log("[PlayGames] Signed in as the local player");
			if (callback != null)
				callback(true);
		}
	}
}
