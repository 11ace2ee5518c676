// Stands in for the Play Games plugin's DataSource (where a saved game is read from). The stand-in
// reads its local folder whatever is asked.
namespace GooglePlayGames.BasicApi
{
	public enum DataSource
	{
		ReadCacheOrNetwork,
	}
}
