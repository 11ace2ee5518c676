/// <summary>
/// Tile.Type masks for Map.FindFirstMeetTile. Land is what a falling object lands on, bridges
/// included; MovingF is only what stops movement, so a sonic wave passes bridges and a dropped
/// hammer falls through them.
/// </summary>
public class CompBit
{
	public const int Land = (int)Tile.Property.Meetable;

	public const int MovingF = (int)Tile.Property.Solid;
}
