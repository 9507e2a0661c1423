/// <summary>
/// A per-car buff that passes its car to the tick; Enable decides whether Main ticks it.
/// </summary>
public class BuffComponent : GlobalBuffComponent
{
    public virtual void m_DoBuffEffect(float deltaTime, Car car, params object[] param)
    {
        base.m_DoBuffEffect(deltaTime);
    }

    public virtual void DisableBuff() { Enable = false; }

    public virtual void EnableBuff() { Enable = true; }
}
