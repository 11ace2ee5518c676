// Stands in for the Google Mobile Ads (AdMob) plugin's AdRequest and its Builder: a request carries
// nothing the stand-in ads need; the test devices are accepted and ignored.
namespace GoogleMobileAds.Api
{
	public class AdRequest
	{
		public const string TestDeviceSimulator = "SIMULATOR";

		public class Builder
		{
			public Builder AddTestDevice(string deviceId)
			{
				return this;
			}

			public AdRequest Build()
			{
				return new AdRequest();
			}
		}
	}
}
