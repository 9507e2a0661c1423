/*
 * Drives the boosts shop and the box wheel through the host's click and wait commands, then checks
 * gems, money and which windows stay open. Every test starts a fresh game. OnlyReward zeroes all
 * seven box reward probabilities and then sets one, so the wheel can land only on that reward.
 * Money and gems are paid only after the reward window is confirmed, and a window opened while the
 * box is up waits until the box closes.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static TestGame;

public class ShopTest
{
    const string Shop = "TopCanvas/TimePropShopUI";
    const string Box = "TopCanvas/BoxView/Turntable/";

    /// <summary>
    /// Throws if the path is not found or carries no Text component.
    /// </summary>
    static string TextAt(string path) => Find(path).GetComponent<Text>().text;

    [Fact]
    public void BoostsShopSellsTimePropsForGemsAndPaysTheirIncome()
    {
        Start();
        Do("click " + Hud + "ShopGroup/BuyCarBtn", "click " + Hud + "BoostsBtn");
        var shop = Find(Shop);
        // Only active children named TimePropItem count as items, which leaves out any hidden
        // template.
        var items = Enumerable.Range(0, shop.childCount).Select(shop.GetChild).Where(t => t.gameObject.activeSelf && t.name.StartsWith("TimePropItem")).ToList();
        Assert.Equal(3, items.Count);
        double perSecond = GamePlayer.GetAllShipMoneyPerSec();
        // The third item shows 48 hours of current income, perSecond × 3600 × 48.
        Assert.Equal(MoneyUnit.MoneyToStr(perSecond * 3600 * 48), items[2].Find("goldNum").GetComponent<Text>().text);
        // Unity's object-to-bool conversion makes this pass only when a sprite is assigned, and
        // the same conversion lets Assert.False on a Transform mean that the window is gone.
        Assert.True(items[0].Find("propIcon").GetComponent<Image>().sprite);

        // Buys the 48-hour item checked above, so its price is timeProps[2].price.
        Do("click " + Shop + "/TimePropItem(Clone)#3/BuyBtn");
        Assert.Equal(Params.initGem - Params.timeProps[2].price, GamePlayer.Gem);
        Assert.False(Find(Shop));
        Assert.Equal("+" + MoneyUnit.MoneyToStr(perSecond * 3600 * 48) + " coins", TextAt("TopCanvas/GetView/RewardText"));
        Do("click TopCanvas/GetView/ConfirmBtn");
        // Money rises only on confirm. The reward text alone pays nothing.
        Assert.Equal(perSecond * 3600 * 48, GamePlayer.Money);
        Assert.False(Find("TopCanvas/GetView"));
    }

    [Fact]
    public void BoostsShopWithTooFewGemsOpensTheGemShop()
    {
        Start();
        // One gem short of the cheapest item's price.
        GamePlayer.Gem = Params.timeProps[0].price - 1;
        Do("click " + Hud + "BoostsBtn", "click " + Shop + "/TimePropItem(Clone)/BuyBtn");
        Assert.True(Find("TopCanvas/CrystalShopView"));
        Assert.True(Find(Shop));
        // The failed purchase leaves the boosts shop open under the gem shop and takes no gems.
        Assert.Equal(Params.timeProps[0].price - 1, GamePlayer.Gem);
    }

    static void OnlyReward(Action<GameParamConfig> set)
    {
        var p = Params;
        p.boxItemSpeedUpTimeProbability = p.boxItemIncomeMultipleProbability = p.boxItemBoxCountProbability = 0;
        p.boxItemTimeProbability = p.boxItemRewardGemProbability = p.boxItemDayProbability = 0;
        set(p);
    }

    [Fact]
    public void BoxOpenedWithGemsSpinsAndGrantsTheDrawnReward()
    {
        Start();
        OnlyReward(p => p.boxItemRewardGemProbability = 1);
        Do("click " + Hud + "BoxBtn");
        // With only the gem reward possible, the wheel's first slot shows it.
        Assert.Equal("+ " + Params.boxItemRewardGemCount, TextAt(Box + "TurntableNode/Wheel/itemText1"));
        Assert.Equal(Params.openBoxCostGemCount.ToString(), TextAt(Box + "GemOpenButton/Text"));
        // Waiting 2 seconds lands mid-spin: gems are already charged and the wheel has turned.
        Do("click " + Box + "GemOpenButton", "wait 2");
        Assert.Equal(Params.initGem - Params.openBoxCostGemCount, GamePlayer.Gem);
        Assert.NotEqual(0f, Find(Box + "TurntableNode/Wheel").eulerAngles.z);
        // A second click during the spin charges nothing more.
        Do("click " + Box + "GemOpenButton");
        Assert.Equal(Params.initGem - Params.openBoxCostGemCount, GamePlayer.Gem);

        // Five seconds after the click the box has closed and cleared boxWindowOpen, and
        // confirming the reward adds the gems.
        Do("wait 3");
        Assert.False(Find("TopCanvas/BoxView"));
        Assert.False(Main.Instance.GamingUIView.boxWindowOpen);
        Do("click TopCanvas/GetView/ConfirmBtn");
        Assert.Equal(Params.initGem - Params.openBoxCostGemCount + Params.boxItemRewardGemCount, GamePlayer.Gem);
    }

    [Fact]
    public void BoxOpensFreeThroughAnAdUnlessTheAdFails()
    {
        Start();
        OnlyReward(p => p.boxItemBoxCountProbability = 1);
        // A failed ad leaves the box open and shows no reward.
        SDKManager.Instance.AdFails = true;
        Do("click " + Hud + "BoxBtn", "click " + Box + "FreeOpenButton", "wait 5");
        Assert.True(Find("TopCanvas/BoxView"));
        Assert.False(Find("TopCanvas/GetView"));

        SDKManager.Instance.AdFails = false;
        Do("click " + Box + "FreeOpenButton", "wait 5", "click TopCanvas/GetView/ConfirmBtn");
        // The box-count reward pays boxItemBottleCount bottles, and unchanged gems show the ad
        // path is free.
        Assert.Equal(Params.boxItemBottleCount, GamePlayer.Bottle);
        Assert.Equal(Params.initGem, GamePlayer.Gem);

        bool closed = false;
        // The callback passed at creation runs when the close button is clicked.
        BoxView.CreateBoxView(Find("TopCanvas"), () => closed = true);
        Do("click TopCanvas/BoxView/closeButton");
        Assert.True(closed);
    }

    [Fact]
    public void BoxWithTooFewGemsOpensTheGemShopAndClosingLetsTheNextWindowOpen()
    {
        Start();
        GamePlayer.Gem = Params.openBoxCostGemCount - 1;
        Do("click " + Hud + "BoxBtn", "click " + Box + "GemOpenButton");
        Assert.True(Find("TopCanvas/CrystalShopView"));
        Assert.Equal(Params.openBoxCostGemCount - 1, GamePlayer.Gem);

        // The boosts shop does not open while the box is up. It appears once the box closes, so
        // the click was held rather than dropped.
        Do("click " + Hud + "BoostsBtn");
        Assert.False(Find(Shop));
        Do("click TopCanvas/BoxView/closeButton");
        Assert.False(Find("TopCanvas/BoxView"));
        Assert.False(Main.Instance.GamingUIView.boxWindowOpen);
        Assert.True(Find(Shop));
    }
}
