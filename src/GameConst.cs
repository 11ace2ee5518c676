/// <summary>
/// Constants of the step-wise jump math in Util and of Shaker's default cycle. g is the velocity
/// lost in one demo step, so g / demoDeltaTime equals Config._gravityAcc.
/// </summary>
public class GameConst
{
	public const float tileSize = Config._tileWidth;

	/// <summary>
	/// One frame at the 30 frames a second MainFrame asks for.
	/// </summary>
	public const float demoDeltaTime = 1f / 30f;

	public const float g = Config._gravityAcc * demoDeltaTime;
}
