// Stands in for Unity Ads (UnityEngine.Advertisements.Advertisement): once initialised every
// placement is ready; showing plays as if the player watched to the end and calls the result
// callback at once with ShowResult.Finished.
namespace UnityEngine.Advertisements
{
	public static class Advertisement
	{
		static bool _isInitialized;

		public static void Initialize(string gameId)
		{
			_isInitialized = true;
		}

		public static bool IsReady(string placementId)
		{
			return _isInitialized;
		}

		public static void Show(string placementId, ShowOptions showOptions)
		{
			Debug.Log(string.Format("[UnityAds] {0} shown and watched to the end", placementId));
			if (showOptions != null && showOptions.resultCallback != null)
				showOptions.resultCallback(ShowResult.Finished);
		}
	}
}
