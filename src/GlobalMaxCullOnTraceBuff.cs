/*
 * Raises the money ratio of every racing car by 10% for as long as the buff runs. Each tick,
 * racing cars without the buff's tag get the tag and a ×1.1 ratio, and tagged cars that stopped
 * racing lose both, so a car is boosted at most once. The tick overrides the base without calling
 * it, so Survive never counts down, and GetSurvive reports float.MaxValue. Finish undoes the boost
 * on tagged cars and removes the effect objects. The Simulate pair applies the same tag rules but
 * sets the ratio to fixed values.
 */
using UnityEngine;
using Framework;
public class GlobalMaxCullOnTraceBuff : GlobalBuffComponent
{
    GameObject _traceEffGo;
    GameObject _buffEffectGo;
    public GlobalMaxCullOnTraceBuff() : base() { this.Name = "GlobalMaxCullOnTraceBuff"; }


    public override void m_OnBuffStart()
    {
        base.m_OnBuffStart();
    }

    /// <summary>
    /// Skips the base tick entirely, so neither the Dead check nor the countdown happens here.
    /// </summary>
    public override void m_DoBuffEffect(float deltaTime)
    {
        if (OnBuffEffect != null)
            OnBuffEffect();

        foreach (var car in Main.Instance.GamePlayer.CarMgr.AllCars)
        {
            if (car == null)
                continue;
            if (car.CarState == eCarState.Racing)
            {
                // The tag makes the change apply once: a ratio of 1.0 becomes 1.1 on the first
                // racing tick and is divided back by 1.1 when the car leaves the racing state,
                // however many ticks pass.
                if (!car.VerifyGlobalBuffTag("GlobalMaxCullOnTraceBuff"))
                {
                    car.AddGlobalBuffTag("GlobalMaxCullOnTraceBuff");
                    car.GetMoneyRatio *= 1.1f;
                    Main.Instance.GamingUIView.RefreshMoneyBar(Main.Instance.GamePlayer.GetCurMoneyPerSec());
                }
            }
            else
            {
                if (car.VerifyGlobalBuffTag("GlobalMaxCullOnTraceBuff"))
                {
                    car.RemoveGlobalBuffTag("GlobalMaxCullOnTraceBuff");
                    car.GetMoneyRatio /= 1.1f;
                }
            }
        }

        // Runs on every tick, whether or not any ratio changed.
        Main.Instance.GamePlayer.OnCarSpeedChange();//刷新吃瓶子的价格
    }


    public override void m_OnBuffFinish()
    {
        base.m_OnBuffFinish();
        foreach (var car in Main.Instance.GamePlayer.CarMgr.AllCars)
        {
            if (car == null)
                continue;
            if (car.VerifyGlobalBuffTag("GlobalMaxCullOnTraceBuff"))
            {
                car.RemoveGlobalBuffTag("GlobalMaxCullOnTraceBuff");
                car.GetMoneyRatio /= 1.1f;
            }
        }

        if (_buffEffectGo)
        {
            // Emission is stopped and the object is destroyed five seconds later, letting live
            // particles fade; the trace object is removed at once.
            var emission = _buffEffectGo.transform.Find("partic 2").GetComponent<ParticleSystem>().emission;
            emission.enabled = false;
            GameObject.Destroy(_buffEffectGo, 5f);
            _buffEffectGo = null;
        }

        if (_traceEffGo)
        {
            GameObject.Destroy(_traceEffGo);
            _traceEffGo = null;
        }
    }

    public override float GetSurvive()
    {
        return float.MaxValue;
    }

    /// <summary>
    /// Unlike the tick, this sets absolute ratios, 1.1 for newly tagged racing cars and 1 on
    /// removal, and does not refresh the money bar.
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
                if (!car.VerifyGlobalBuffTag("GlobalMaxCullOnTraceBuff"))
                {
                    car.AddGlobalBuffTag("GlobalMaxCullOnTraceBuff");
                    car.GetMoneyRatio = 1.1f;
                }
            }
            else
            {
                if (car.VerifyGlobalBuffTag("GlobalMaxCullOnTraceBuff"))
                {
                    car.RemoveGlobalBuffTag("GlobalMaxCullOnTraceBuff");
                    car.GetMoneyRatio = 1f;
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
            if (car.VerifyGlobalBuffTag("GlobalMaxCullOnTraceBuff"))
            {
                car.RemoveGlobalBuffTag("GlobalMaxCullOnTraceBuff");
                car.GetMoneyRatio = 1f;
            }
        }
    }
}
