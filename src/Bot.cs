/// <summary>
/// Base for per-character behaviour: subclasses supply Update and Uninit, and the touch handlers
/// default to doing nothing.
/// </summary>
public abstract class Bot
{
	public abstract void Uninit();

	public abstract void Update();

	public virtual void HandleHorSolidTileTouch()
	{
	}

	public virtual void HandleBeStepped()
	{
	}
}
