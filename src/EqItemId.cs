/// <summary>
/// Equipment item ids. The names are table row ids, save-file strings and icon child names, so
/// ToString must give them back unchanged. Invalid (0) is the empty slot.
/// </summary>
public enum EqItemId
{
	Invalid = 0,
	Drone1,
	Drone2,
	Leaf,
	Snowflake,
	Hammer,
}
