// Stands in for the Google Mobile Ads (AdMob) plugin's AdSize and AdPosition (the banner's size and
// place on screen), as the game names them.
namespace GoogleMobileAds.Api
{
	public class AdSize
	{
		public static readonly AdSize Banner = new AdSize();
	}

	public enum AdPosition
	{
		Top,
	}
}
