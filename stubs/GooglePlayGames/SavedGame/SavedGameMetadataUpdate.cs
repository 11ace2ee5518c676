// Stands in for the Play Games plugin's SavedGameMetadataUpdate and its Builder: the game changes
// no metadata, so it carries nothing.
namespace GooglePlayGames.BasicApi.SavedGame
{
	public struct SavedGameMetadataUpdate
	{
		public class Builder
		{
			public SavedGameMetadataUpdate Build()
			{
				return new SavedGameMetadataUpdate();
			}
		}
	}
}
