// Stands in for UnityEngine.SocialPlatforms.ILocalUser: the player on this device and its sign-in.
using System;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }

		void Authenticate(Action<bool> callback);
	}
}
