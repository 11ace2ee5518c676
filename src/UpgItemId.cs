/// <summary>
/// Upgrade item ids. The names are table row and column ids and save-file strings. Invalid (0)
/// means none; CharMoveSpeedDecrease is the slow debuff, not an item the player unlocks.
/// </summary>
public enum UpgItemId
{
	Invalid = 0,
	CharCrit,
	CharAtkSpeed,
	CharMoveSpeed,
	CharMoveSpeedDecrease,
	Drone1,
	Drone2,
	Hammer,
	Snowflake,
}
