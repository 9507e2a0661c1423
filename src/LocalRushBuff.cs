/// <summary>
/// Doubles a car's speed for the buff's lifetime and halves it again when the buff finishes. The
/// car is captured on the first effect tick. While a car is held, disabling halves its speed and
/// enabling doubles it back. Speed tails are refreshed at start and finish.
/// </summary>
public class LocalRushBuff : BuffComponent
{
    private Car _car;
    private bool firstTick=true;
    public LocalRushBuff()
    {
        Name = "LocalRushBuff";
        Survive = 1.5f;
    }
    public override void m_OnBuffStart()
    {
        base.m_OnBuffStart();
        Main.Instance.CarGroup.RefreshCarsSpeedTail();
    }
    public override void m_DoBuffEffect(float deltaTime, Car car, params object[] param)
    {
        base.m_DoBuffEffect(deltaTime, car, param);
        // The flag keeps the doubling to one application, since this method runs on every tick.
        if (firstTick)
        {
            _car = car;
            _car.CarSpeed *= 2;
            firstTick = false;

            Main.Instance.GamePlayer.OnCarSpeedChange.Invoke();
        }
    }
    public override void m_OnBuffFinish()
    {
        base.m_OnBuffFinish();
        // A null car means no tick ever ran, so the speed was never doubled and is left alone.
        if (_car != null)
        {
            _car.CarSpeed /= 2;
            _car = null;
        }
        Main.Instance.GamePlayer.OnCarSpeedChange.Invoke();
        Main.Instance.CarGroup.RefreshCarsSpeedTail();
    }
    public override void DisableBuff()
    {
        base.DisableBuff();
        if (_car != null)
        {
            _car.CarSpeed /= 2;
        }
    }
    public override void EnableBuff()
    {
        base.EnableBuff();
        if (_car != null)
        {
            _car.CarSpeed *= 2;
        } 
    }
}
