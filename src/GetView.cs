/*
 * Reward windows go through QueueActionManager so they appear one at a time. Create queues a
 * loader, Setup fills the label, and the confirm button grants, destroys the window and calls Next
 * so the following entry can run. The reward is granted only on confirm, never merely by showing
 * it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

// Reward window, shown one at a time through the queue; ConfirmBtn grants the reward.
public class GetView : MonoBehaviour
{
    GetShowType _showType;
    double _num;

    public static void Create(QueueType type, GetShowType showType, double num = 0)
    {
        // Loading is deferred until the queue runs this action, and showType and num are captured
        // for then.
        Action show = () => Framework.ResourcesLoadBridge.LoadPrefab("UIPrefabs/GetView", (go, objs) =>
        {
            go.transform.SetParent(Main.Instance.TopCanvas.transform, false);
            go.GetComponent<GetView>().Setup(showType, num);
        });
        // Any QueueType other than AddFirstAndExe appends to the queue.
        if (type == QueueType.AddFirstAndExe)
            QueueActionManager.AddFirstAndExe("GetView", show);
        else
            QueueActionManager.AddAction("GetView", show);
    }

    void Awake()
    {
        transform.Find("ConfirmBtn").GetComponent<Button>().onClick.AddListener(() =>
        {
            Grant();
            Destroy(gameObject);
            QueueActionManager.Next();
        });
    }

    void Setup(GetShowType showType, double num)
    {
        var config = Main.Instance.ConfigMgr.GetConfig<GameParamConfig>();
        // A gem reward of 0 means the configured speedUpGemCost, e.g. 0 becomes 20 when
        // speedUpGemCost is 20.
        if (showType == GetShowType.Ruby && num == 0)
            num = config.speedUpGemCost;
        _showType = showType;
        _num = num;
        string text;
        switch (showType)
        {
            case GetShowType.Ruby: text = "+" + num + " gems"; break;
            case GetShowType.AddSpeed: text = "Speed x2 for " + num + "s"; break;
            // Example: with incomeMultiple 1 and num 60 the label reads "Coins x2 for 60s".
            case GetShowType.Coin_buff: text = "Coins x" + (config.incomeMultiple + 1) + " for " + num + "s"; break;
            case GetShowType.Bottle: text = "+" + num + " bottles"; break;
            // TimeHour and TimeDay land here and show num as coins.
            default: text = "+" + MoneyUnit.MoneyToStr(num) + " coins"; break;
        }
        transform.Find("RewardText").GetComponent<Text>().text = text;
    }

    void Grant()
    {
        var main = Main.Instance;
        var player = main.GamePlayer;
        switch (_showType)
        {
            case GetShowType.TimeHour:
            case GetShowType.TimeDay:
                // Both time rewards add num straight to Money.
                player.Money += _num;
                break;
            case GetShowType.Ruby:
                // The casts truncate, so 2.9 gems grant 2.
                player.Gem += (int)_num;
                break;
            case GetShowType.AddSpeed:
                main.AddGlobalBuff(new GlobalRushBuff((int)_num));
                // Setting doubleSpeed stops SpeedUpBtn from opening WindView until
                // Main.ResetDoubleSpeed clears it.
                main.doubleSpeed = true;
                break;
            case GetShowType.Coin_buff:
                var buff = new GlobalBuffComponent { Name = "Coin_buff", Survive = (float)_num };
                // Both hooks fire OnCarSpeedChange, so the income bar follows the multiplier
                // change. Finish sets IncomeMultiple back to 1.
                buff.OnBuffStart = () => { player.IncomeMultiple = main.ConfigMgr.GetConfig<GameParamConfig>().incomeMultiple + 1; player.OnCarSpeedChange(); };
                buff.OnBuffFinish = () => { player.IncomeMultiple = 1; player.OnCarSpeedChange(); };
                main.AddGlobalBuff(buff);
                break;
            case GetShowType.Bottle:
                player.Bottle += (int)_num;
                break;
        }
    }
}
