// Stands in for the Google Mobile Ads (AdMob) plugin's MobileAds: there is no ad network here, so
// initialising does nothing and succeeds.
namespace GoogleMobileAds.Api
{
	public class MobileAds
	{
		public static void Initialize(string appId)
		{
		}
	}
}
