/// <summary>
/// Static store product identifier strings: one for removing ads and the others for gem packs.
/// </summary>
public class ProductID
{
	public ProductID()
	{
		
	}

    public static string NoAds = "drasafen_titanhunter_noads";
    public static string Gem10000 = "drasafen_titanhunter_gem10000";
    public static string Gem20000 = "drasafen_titanhunter_gem20000";
    public static string Gem60000 = "drasafen_titanhunter_gem60000";
    public static string Gem200000 = "drasafen_titanhunter_gem200000";
}
