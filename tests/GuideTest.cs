/*
 * Plays the new-player guide from a fresh game by feeding the scripted Guide steps to Do, then
 * checks what the guide leaves behind. PlayGuide asserts that the guide stands at step 21 after
 * the script and clicks the dialog once more, which ends that guide. Afterwards
 * NewPlayerGuideManager.Instance answers with a second manager, at step 100, that walks through
 * the speed-up.
 */
using UnityEngine;
using Xunit;
using static TestGame;

public class GuideTest
{
    const string Grid = Hud + "CarGrid/Rows/Row0/";
    const string Dialog = "click TopCanvas/NewGuideView/PlotDialog";
    const string CloseNewCar = "click TopCanvas/DialogView/NewCarShowUI/closeButton";

    // What a new player does, step by step, where the hand points.
    static readonly string[] Guide =
    {
        "wait 1", Dialog, "wait 1.5",
        "click " + Hud + "ShopGroup/BuyCarBtn", "wait 0.5", "click " + Hud + "ShopGroup/BuyCarBtn", "wait 0.5",
        "drag " + Grid + "Slot0 " + Grid + "Slot1", "wait 2", CloseNewCar, "wait 1.5",
        "drag " + Grid + "Slot0 " + Hud + "CarGroup", "wait 6",
        "click " + Grid + "Slot0", "wait 2.5",
        "click " + Grid + "Slot1", "wait 2.5",
        "drag " + Grid + "Slot0 " + Grid + "Slot1", "wait 2", CloseNewCar, "wait 1.5",
        "drag " + Grid + "Slot0 " + Hud + "CarGroup", "wait 1.5",
        Dialog, "wait 1",
        "click " + Hud + "DHBBar", "wait 1", "click TopCanvas/ConstructionFundsUI/exchangeBtn", "wait 3",
        "click TopCanvas/ConstructionFundsUI/CloseBtn", "wait 1.5",
        "click " + Hud + "ShopGroup/ShopBtn", "wait 0.5", "click TopCanvas/ShopWindow/Content/constructionBtn", "wait 0.5",
        "click TopCanvas/ShopWindow/Content/ConstructionScrollView/Viewport/Content/PortItem/BuyBtn", "wait 0.5",
        "click TopCanvas/ShopWindow/Content/CloseBtn", "wait 0.5",
        "click TopCanvas/GetView/ConfirmBtn", "wait 2",
    };

    static NewPlayerGuideManager PlayGuide()
    {
        var main = Start();
        var guide = NewPlayerGuideManager.Instance;
        Do(Guide);
        Assert.Equal(21, guide.NewPlayerStep);
        Do(Dialog, "wait 0.5");
        return guide;
    }

    [Fact]
    public void NewPlayerFollowsTheHandThroughAllSteps()
    {
        var guide = PlayGuide();
        Assert.True(Main.Instance.guideFinish);
        // The manager captured before the script is destroyed by now, so it converts to false.
        Assert.False(guide);
        Assert.Equal(3, GamePlayer.MaxCarLevel);
        Assert.Single(GamePlayer.CarMgr.RacingCars);
        Assert.Equal(1, GamePlayer.DHB);
        Assert.Equal(1, GamePlayer.PortLevel);
        Assert.True(GamePlayer.Money > 0);
    }

    [Fact]
    public void SpeedUpWalkthroughEndsWithItsGemReward()
    {
        PlayGuide();
        var walkthrough = NewPlayerGuideManager.Instance;
        Assert.Equal(100, walkthrough.NewPlayerStep);
        Do("wait 0.5", "click " + Hud + "SpeedUpBtn", "wait 0.5");
        Assert.Equal(101, walkthrough.NewPlayerStep);
        Do("click TopCanvas/WindView/rubyBtn", "wait 0.5");
        // Paying in the window ends this walkthrough too. After 3.5 seconds its reward is
        // confirmed and gems return to initGem, so the reward equals speedUpGemCost.
        Assert.False(walkthrough);
        Assert.Equal(Params.initGem - Params.speedUpGemCost, GamePlayer.Gem);
        Do("wait 3.5", "click TopCanvas/GetView/ConfirmBtn");
        Assert.Equal(Params.initGem, GamePlayer.Gem);
    }
}
