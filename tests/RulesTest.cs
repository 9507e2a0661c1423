/*
 * Checks engine rules: queued window actions run one at a time and a front insert jumps ahead,
 * frame, seconds and condition delays fire on later engine frames, a weighted random pool keeps to
 * its weights and refills, money text steps by thousands, and a later config load replaces an
 * earlier one of the same type. Tests that touch static managers call TestGame.Start first so the
 * managers begin empty.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class RulesTest
{
    [Fact]
    public void WindowQueueRunsOneAtATimeAndAddFirstGoesAhead()
    {
        TestGame.Start();
        var ran = new List<string>();
        // "a" runs at once because nothing is running, while "b" waits behind it.
        QueueActionManager.AddAction("a", () => ran.Add("a"));
        QueueActionManager.AddAction("b", () => ran.Add("b"));
        // With "a" still running, "c" goes ahead of "b" but does not run yet, so the first Next
        // runs "c" and the second runs "b".
        QueueActionManager.AddFirstAndExe("c", () => ran.Add("c"));
        Assert.Equal(new[] { "a" }, ran);
        QueueActionManager.Next();
        QueueActionManager.Next();
        Assert.Equal(new[] { "a", "c", "b" }, ran);
        // This third Next finds the queue empty, so "d" added afterwards runs straight away.
        QueueActionManager.Next();
        QueueActionManager.AddAction("d", () => ran.Add("d"));
        Assert.Equal("d", ran.Last());
    }

    [Fact]
    public void DelaysWaitForTheNextFrameTheSecondsAndTheCondition()
    {
        TestGame.Start();
        var ran = new List<string>();
        bool ready = false;
        DelayActionManager.Instance.AddDelayAction(new DelayToNextFrame(() => ran.Add("frame")));
        DelayActionManager.Instance.AddDelayAction(new DelayBySeconds(0.5f, () => ran.Add("seconds")));
        DelayActionManager.Instance.AddDelayAction(new DelayForCondition(() => ready, () => ran.Add("condition")));
        Assert.Empty(ran);
        // On the first 0.1-second frame only the next-frame delay fires. After 0.4 seconds in
        // total the 0.5-second delay still waits, and at 0.6 seconds it fires along with the
        // now-true condition.
        EngineLoop.RunFrame(0.1f);
        Assert.Equal(new[] { "frame" }, ran);
        EngineLoop.RunFrame(0.3f);
        Assert.Equal(new[] { "frame" }, ran);
        ready = true;
        EngineLoop.RunFrame(0.2f);
        Assert.Equal(new[] { "frame", "seconds", "condition" }, ran);
    }

    [Fact]
    public void RandomPoolFollowsTheWeightsAndRefills()
    {
        var pool = new RandomPool(new float[] { 3, 1, 0 }, new object[] { "a", "b", "c" }, 100, 3);
        var first = Enumerable.Range(0, 98).Select(_ => pool.PopValueFromRandomPool()).ToList();
        // Weight 3 of 4 over 98 draws gives 73.5 "a", so 73 to 75 are allowed, and "c" with weight
        // 0 never appears.
        Assert.InRange(first.Count(v => (string)v == "a"), 73, 75);
        Assert.DoesNotContain("c", first);
        // Draws past the first 98 need a refill. "b" at a quarter of 200 draws expects 50, allowed
        // within 10 either way.
        var more = Enumerable.Range(0, 200).Select(_ => pool.PopValueFromRandomPool()).ToList();
        Assert.InRange(more.Count(v => (string)v == "b"), 40, 60);
    }

    /// <summary>
    /// Below 1000 the value is cut to a whole number (999.9 gives "999"). Each further factor of
    /// 1000 adds a suffix with two decimals, for example 1500 / 1000 gives "1.50K".
    /// </summary>
    [Theory]
    [InlineData(999.9, "999")]
    [InlineData(1500, "1.50K")]
    [InlineData(2500000, "2.50M")]
    [InlineData(3e9, "3.00B")]
    [InlineData(4.5e12, "4.50T")]
    public void MoneyUnitsStepByThousands(double money, string text)
    {
        Assert.Equal(text, MoneyUnit.MoneyToStr(money));
    }

    [Fact]
    public void LaterConfigReplacesEarlierOfItsType()
    {
        var configs = new ConfigMgr();
        var info = ScriptableObject.CreateInstance<GameInfo>();
        var first = ScriptableObject.CreateInstance<GameParamConfig>();
        var second = ScriptableObject.CreateInstance<GameParamConfig>();
        configs.init(new Object[] { info, first });
        // The second init swaps in the newer GameParamConfig but keeps the GameInfo from the first
        // call.
        configs.init(new Object[] { second });
        Assert.Same(second, configs.GetConfig<GameParamConfig>());
        Assert.Same(info, configs.GetConfig<GameInfo>());
    }
}
