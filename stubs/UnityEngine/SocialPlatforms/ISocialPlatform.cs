// Stands in for UnityEngine.SocialPlatforms.ISocialPlatform: what Social passes on to the active
// platform.
using System;

namespace UnityEngine.SocialPlatforms
{
	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }

		void ReportScore(long score, string board, Action<bool> callback);

		void ShowLeaderboardUI();
	}
}
