// Stands in for the Play Games plugin's ConflictResolutionStrategy. One local folder has no
// conflicting copies, so the stand-in takes the strategy and needs none.
namespace GooglePlayGames.BasicApi.SavedGame
{
	public enum ConflictResolutionStrategy
	{
		UseLongestPlaytime,
	}
}
