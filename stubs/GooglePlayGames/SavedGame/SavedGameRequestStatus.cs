// Stands in for the Play Games plugin's SavedGameRequestStatus: how a saved-game request ended.
// The local folder always answers, so Success is the only answer the stand-in gives.
namespace GooglePlayGames.BasicApi.SavedGame
{
	public enum SavedGameRequestStatus
	{
		Success,
	}
}
