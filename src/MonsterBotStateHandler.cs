/// <summary>
/// Base class for bots driven by MonsterBotStateMgr. The manager calls HandleStateChange on every
/// state switch and calls DecideChaseDir, Attack and DecideIdleDir on its own timers.
/// </summary>
public abstract class MonsterBotStateHandler : Bot {

    protected MonsterBotStateHandler() {
    }

    public virtual void HandleStateChange(MonsterBotStateMgr.State newState) {
    }

    public abstract void DecideChaseDir();
    public abstract void Attack();
    public abstract void DecideIdleDir();

}
