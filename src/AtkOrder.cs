/// <summary>
/// How a hit was delivered; only a direct attack may roll a critical hit.
/// </summary>
public enum AtkOrder
{
	DirectAtk,
}
