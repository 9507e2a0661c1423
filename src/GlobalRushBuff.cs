/*
 * Doubles the speed of every racing car for Survive seconds, taken from speedUpKeepTime or passed
 * in. Start switches to the rush music, refreshes speed tails and spawns two effects. Each tick
 * runs the base countdown, then doubles the speed of newly racing cars and halves it for tagged
 * cars that left the race, with the tag keeping each car doubled at most once. Finish halves every
 * still-tagged car, restores the normal music, refreshes speeds and tails, calls ResetDoubleSpeed
 * and removes the effects. The Simulate pair applies the speed rules without music, effects or
 * refreshes.
 */
using UnityEngine;

using Framework;

public class GlobalRushBuff : GlobalBuffComponent
{
    GameObject _buffEffectGo;
    GameObject _buffEffectGo2;

    GameParamConfig paramConfig;

    /// <summary>
    /// The default constructor reads speedUpKeepTime, so Main and its config must exist when the
    /// buff is created.
    /// </summary>
    public GlobalRushBuff() : base() { this.Name = "GlobalRushBuff"; this.Survive = Main.Instance.ConfigMgr.GetConfig<GameParamConfig>().speedUpKeepTime; }

    public GlobalRushBuff(int survive) : base() { this.Name = "GlobalRushBuff"; this.Survive = survive; }

    public override void m_OnBuffStart()
    {
        base.m_OnBuffStart();
        AudioManager.Instance.StopAllBGM();
        AudioManager.Instance.PlayBGM(AudioAssetInfo.GetLoadPathFromIndex(5));//加速背景音乐 要写在切换音乐的脚本后面
        Main.Instance.CarGroup.RefreshCarsSpeedTail();
        paramConfig = Main.Instance.ConfigMgr.GetConfig<GameParamConfig>();
        
        // Only the first effect field is checked. Both effect objects arrive later through
        // callbacks, so the guard takes hold only once the first one is delivered.
        if (!_buffEffectGo)
        {
            Main.Instance.PlayEffect("Effect/buff3/buff3", (prefab) =>
            {
                _buffEffectGo = prefab;
            });
            Main.Instance.PlayEffect("Effect/buff4/paodao", (prefab) =>
            {
                _buffEffectGo2 = prefab;
            });
        }
    }

    public override void m_DoBuffEffect(float deltaTime)
    {
        // The base call counts Survive down and may mark the buff Dead; the speed loop below runs
        // on every call either way.
        base.m_DoBuffEffect(deltaTime);

        foreach (var car in Main.Instance.GamePlayer.CarMgr.AllCars)
        {
            if (car == null)
                continue;
            
            if (car.CarState == eCarState.Racing)
            {
                // Example: speed 10 becomes 20 when a car starts racing under the buff and returns
                // to 10 when it stops. The tag prevents a second doubling on later ticks.
                if (!car.VerifyGlobalBuffTag("GlobalRushBuff"))
                {
                    car.AddGlobalBuffTag("GlobalRushBuff");
                    car.CarSpeed *= 2;
                    Main.Instance.CarGroup.GetRacingCarView(car).ShowSpeedTail();
                    Main.Instance.GamePlayer.OnCarSpeedChange();//需要刷新道路上赛车的金额显示
                }

            }
            else
            {
                if (car.VerifyGlobalBuffTag("GlobalRushBuff"))
                {
                    car.RemoveGlobalBuffTag("GlobalRushBuff");
                    car.CarSpeed /= 2;
                    Main.Instance.GamePlayer.OnCarSpeedChange();//需要刷新道路上赛车的金额显示
                }
            }
        }
    }


    public override void m_OnBuffFinish()
    {
        base.m_OnBuffFinish();
        foreach (var car in Main.Instance.GamePlayer.CarMgr.AllCars)
        {
            if (car == null)
                continue;
            if (car.VerifyGlobalBuffTag("GlobalRushBuff"))
            {
                car.RemoveGlobalBuffTag("GlobalRushBuff");
                // Only tagged cars are halved, so each car loses exactly the doubling it received.
                car.CarSpeed /= 2;
            }
        }
        AudioManager.Instance.StopAllBGM();
        AudioManager.Instance.PlayBGM(AudioAssetInfo.GetLoadPathFromIndex(6));//换回背景音乐 要写在切换音乐的脚本后面
        Main.Instance.GamePlayer.OnCarSpeedChange();//需要刷新道路上赛车的金额显示
        Main.Instance.CarGroup.RefreshCarsSpeedTail();
        Main.Instance.ResetDoubleSpeed();

        if (_buffEffectGo)
        {
            // Emission stops first and the object is destroyed after five seconds so its particles
            // fade; the second effect goes at once.
            var emission = _buffEffectGo.transform.Find("partic 2").GetComponent<ParticleSystem>().emission;
            emission.enabled = false;
            GameObject.Destroy(_buffEffectGo, 5f);
            _buffEffectGo = null;
        }
        if (_buffEffectGo2)
        {
            GameObject.Destroy(_buffEffectGo2);
            _buffEffectGo2 = null;
        }
    }


    /// <summary>
    /// Same add and remove rules as the tick, but without speed tails or the price refresh.
    /// </summary>
    public override void SimulateOnBuff()
    {
        base.SimulateOnBuff();

        foreach (var car in Main.Instance.GamePlayer.CarMgr.AllCars)
        {
            if (car == null)
                continue;
            if (car.CarState == eCarState.Racing)
            {
                if (!car.VerifyGlobalBuffTag("GlobalRushBuff"))
                {
                    car.AddGlobalBuffTag("GlobalRushBuff");
                    car.CarSpeed *= 2;
                }

            }
            else
            {
                if (car.VerifyGlobalBuffTag("GlobalRushBuff"))
                {
                    car.RemoveGlobalBuffTag("GlobalRushBuff");
                    car.CarSpeed /= 2;
                }
            }
        }
    }


    public override void SimulateFinishBuff()
    {
        base.SimulateFinishBuff();
        foreach (var car in Main.Instance.GamePlayer.CarMgr.AllCars)
        {
            if (car == null)
                continue;
            if (car.VerifyGlobalBuffTag("GlobalRushBuff"))
            {
                car.RemoveGlobalBuffTag("GlobalRushBuff");
                car.CarSpeed /= 2;
            }
        }
    }
}
