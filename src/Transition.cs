/// <summary>
/// Sorting layers for pooled sprites; the values are GameObjDepth's.
/// </summary>
public class Transition
{
	public enum DepthLayer
	{
		Fx = GameObjDepth._fx,
	}
}
