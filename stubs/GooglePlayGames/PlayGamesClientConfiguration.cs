// Stands in for the Play Games plugin's PlayGamesClientConfiguration and its Builder. The stand-in
// platform always has saved games, so the configuration carries nothing.
namespace GooglePlayGames.BasicApi
{
	public struct PlayGamesClientConfiguration
	{
		public class Builder
		{
			public Builder EnableSavedGames()
			{
				return this;
			}

			public PlayGamesClientConfiguration Build()
			{
				return new PlayGamesClientConfiguration();
			}
		}
	}
}
