/// <summary>
/// The side a character fights on.
/// </summary>
public enum Team
{
	Hero,
	Monster,
}
