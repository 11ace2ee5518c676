// Stands in for the Play Games plugin's ISavedGameMetadata: an opened saved game, known by its
// file name.
namespace GooglePlayGames.BasicApi.SavedGame
{
	public interface ISavedGameMetadata
	{
		string Filename { get; }
	}
}
