/*
 * Drives buffs in a started game and checks what they do to cars, gems, income, music and effect
 * objects. Buffs are driven by frames through EngineLoop.RunFrame, by scripted clicks and waits
 * through Do, or by direct Simulate, Disable and Enable calls. Most tests race a new car first, so
 * its speed or money ratio can be compared before and after.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static TestGame;

public class BuffTest
{
    [Fact]
    public void GlobalBuffCountsDownFiresItsEventsAndSavesItsState()
    {
        var main = Start();
        var events = new List<string>();
        // The buff lives 1 second and each frame is 0.4. The third frame reaches 1.2 and kills it,
        // and the effect callback fires on all three frames before finish and removed.
        var buff = new GlobalBuffComponent { Name = "Coin_buff", Survive = 1f };
        buff.OnBuffStart = () => events.Add("start");
        buff.OnBuffEffect = () => events.Add("effect");
        buff.OnBuffFinish = () => events.Add("finish");
        buff.OnBuffRemoved = () => events.Add("removed");
        main.AddGlobalBuff(buff);
        EngineLoop.RunFrame(0.4f);
        // Saved after one frame, so the data holds 1 - 0.4 = 0.6 of lifetime. A fresh buff later
        // takes that back, along with the name and a live state.
        var data = buff.GetSaveData();
        EngineLoop.RunFrame(0.4f);
        EngineLoop.RunFrame(0.4f);
        Assert.True(buff.Dead);
        Assert.Equal(new[] { "start", "effect", "effect", "effect", "finish", "removed" }, events);

        Assert.Equal("GlobalBuffComponent", data.typeName);
        Assert.Equal(0.6f, data.survive, 3);
        var restored = new GlobalBuffComponent();
        restored.RecoverFromSaveData(data);
        Assert.Equal("Coin_buff", restored.Name);
        Assert.Equal(0.6f, restored.Survive, 3);
        Assert.False(restored.Dead);
    }

    [Fact]
    public void SpeedUpDoublesRacingCarsWithMusicAndEffectsThenRestores()
    {
        var main = Start();
        var car = RaceNewCar();
        float speed = car.CarSpeed;
        // Paying in the window costs speedUpGemCost.
        Do("click " + Hud + "SpeedUpBtn", "click TopCanvas/WindView/rubyBtn");
        Assert.Equal(Params.initGem - Params.speedUpGemCost, GamePlayer.Gem);
        Assert.Equal(speed * 2, car.CarSpeed);
        Assert.True(main.CarGroup.GetRacingCarView(car).SpeedTail.activeSelf);
        Assert.Equal("speedup", AudioManager.Instance.BGM.clip.name);
        Assert.True(main.TopEffectLayer.Find("buff3") && main.TopEffectLayer.Find("paodao"));
        // A second press while the speed-up runs does not reopen the window.
        Do("click " + Hud + "SpeedUpBtn");
        Assert.False(Find("TopCanvas/WindView"));

        Do("wait " + Params.speedUpKeepTime);
        Assert.Equal(speed, car.CarSpeed);
        Assert.False(main.CarGroup.GetRacingCarView(car).SpeedTail.activeSelf);
        Assert.Equal("bgm", AudioManager.Instance.BGM.clip.name);
        Assert.False(main.TopEffectLayer.Find("paodao"));
        // After speedUpKeepTime, buff3 stops emitting but stays until five more seconds pass. Only
        // then does the button open the window again.
        Assert.False(main.TopEffectLayer.Find("buff3/partic 2").GetComponent<ParticleSystem>().emission.enabled);
        Do("wait 5");
        Assert.False(main.TopEffectLayer.Find("buff3"));
        Do("click " + Hud + "SpeedUpBtn");
        Assert.True(Find("TopCanvas/WindView"));
    }

    [Fact]
    public void SpeedUpWithTooFewGemsOpensTheGemShop()
    {
        Start();
        // One gem short: paying opens the gem shop, and closing both windows charges nothing and
        // leaves double speed off.
        GamePlayer.Gem = Params.speedUpGemCost - 1;
        Do("click " + Hud + "SpeedUpBtn", "click TopCanvas/WindView/rubyBtn");
        Assert.True(Find("TopCanvas/CrystalShopView"));
        Do("click TopCanvas/CrystalShopView/CloseBtn", "click TopCanvas/WindView/CloseBtn");
        Assert.False(Find("TopCanvas/WindView"));
        Assert.Equal(Params.speedUpGemCost - 1, GamePlayer.Gem);
        Assert.False(Main.Instance.doubleSpeed);
        Do("click " + Hud + "SpeedUpBtn");
        Assert.True(Find("TopCanvas/WindView"));
    }

    [Fact]
    public void SimulatedSpeedUpDoublesOnceAndHalvesCarsThatLeaveTheTrack()
    {
        Start();
        var car = RaceNewCar();
        float speed = car.CarSpeed;
        var buff = new GlobalRushBuff(10);
        // Two calls double the speed once, not twice over. A car moved to StandBy is taken back to
        // base speed by the next call, and the final finish leaves it at base speed.
        buff.SimulateOnBuff();
        buff.SimulateOnBuff();
        Assert.Equal(speed * 2, car.CarSpeed);
        car.CarState = eCarState.StandBy;
        buff.SimulateOnBuff();
        Assert.Equal(speed, car.CarSpeed);
        car.CarState = eCarState.Racing;
        buff.SimulateOnBuff();
        buff.SimulateFinishBuff();
        Assert.Equal(speed, car.CarSpeed);
    }

    [Fact]
    public void FullTrackIncomeRaisesRacingCarsRatioWhileItRuns()
    {
        var main = Start();
        var car = RaceNewCar();
        var standby = GiftManager.Instance.CreateGiftByLevel(1, eCarState.StandBy);
        double income = GamePlayer.GetCurMoneyPerSec();
        var buff = new GlobalMaxCullOnTraceBuff();
        main.AddGlobalBuff(buff);
        Do("wait 1");
        // The racing car earns 1.1 times and the standby car 1, which raises income per second by
        // 10%. Setting Dead undoes this on the next frame, while the simulated calls apply and
        // undo it with no frame at all.
        Assert.Equal(1.1f, car.GetMoneyRatio, 4);
        Assert.Equal(1f, standby.GetMoneyRatio);
        Assert.Equal(income * 1.1, GamePlayer.GetCurMoneyPerSec(), 4);
        buff.Dead = true;
        EngineLoop.RunFrame(0.1f);
        Assert.Equal(1f, car.GetMoneyRatio, 4);
        Assert.Equal(income, GamePlayer.GetCurMoneyPerSec(), 4);

        buff.SimulateOnBuff();
        Assert.Equal(1.1f, car.GetMoneyRatio);
        buff.SimulateFinishBuff();
        Assert.Equal(1f, car.GetMoneyRatio);
    }

    [Fact]
    public void CarRushDoublesOneCarForItsTimeAndPausesWithoutCountingDown()
    {
        Start();
        var car = RaceNewCar();
        float speed = car.CarSpeed;
        var tail = Main.Instance.CarGroup.GetRacingCarView(car).SpeedTail;
        Do("click " + Hud + "CarGroup/RacingCarView");
        Assert.Equal(speed * 2, car.CarSpeed);
        Assert.True(tail.activeSelf);
        var buff = car.Buffs[0];
        // Disabling restores base speed, and the buff stays in the car's list through a 3 second
        // wait. Once it is enabled, 1.6 seconds end it, hide the tail and empty the list.
        buff.DisableBuff();
        Assert.Equal(speed, car.CarSpeed);
        Do("wait 3");
        Assert.Contains(buff, car.Buffs);
        buff.EnableBuff();
        Assert.Equal(speed * 2, car.CarSpeed);
        Do("wait 1.6");
        Assert.Equal(speed, car.CarSpeed);
        Assert.False(tail.activeSelf);
        Assert.Empty(car.Buffs);
    }
}
