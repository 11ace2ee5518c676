/// <summary>
/// A direction on the tile grid.
/// </summary>
public enum Dir
{
	Left,
	Right,
	Up,
	Down,
}
