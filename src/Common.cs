/// <summary>
/// Grants the ad-watch gem reward: it adds the balancing amount of gems, stamps the current UTC
/// unix time, refreshes the money display and shows a localized message with the amount; the other
/// methods are empty.
/// </summary>
public class Common
{
	public Common()
	{
	}

	public void Init()
	{
	}

	public void Update()
	{
	}

	public void Handle_SeeAds_GetDiamond_Finished()
	{
		int gemAmount = Balancing.kSeeAds_RewardGem;
		MainFrame._userData.AddGem(gemAmount);
		MainFrame._userData._seeAdsGemGetUnixTime = Util.GetUnixTime_UtcNow();
		MainFrame._commonUi.RefreshMoney();
		string msg = string.Format(Db.GetStr(Table.Name.str, "bepaid_dia", "str_" + MainFrame._userData._languageCode), gemAmount);
		MainFrame._commonUi.ShowDisappearCenterMsg(msg, 50, 3f, 0f, true);
	}
}
