/// <summary>
/// Tile.Type holds bit flags, so IsSet is true when the type has any of the given flags.
/// </summary>
public static class TileTypeUtil
{
	public static bool IsSet(this Tile.Type tileType, Tile.Type flags)
	{
		return (tileType & flags) != 0;
	}
}
