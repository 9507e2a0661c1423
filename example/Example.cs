// The calls no screen makes, as a game would make them: language swaps, the drop queue, the full-track income
// buff, and a buff's save and restore. Starts the game's Main through the engine stand-in.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Example
{
    const float FrameTime = 1f / 30;

    public static void Main()
    {
        Application.persistentDataPath = Path.Combine(AppContext.BaseDirectory, "persistent");
        new GameObject("Main").AddComponent<global::Main>();
        EngineLoop.RunFrame(FrameTime);
        var player = global::Main.Instance.GamePlayer;

        // Language: a button's sprite and a label prefab follow the player's language.
        var parent = new GameObject("Panel");
        var image = new GameObject("ShopBtn").AddComponent<Image>();
        image.transform.SetParent(parent.transform);
        var label = new GameObject("ShopLabel");
        label.transform.SetParent(parent.transform);
        label.transform.localPosition = new Vector3(10, 20, 0);
        player.LanguageTag = Player.LanguageTagEnum.JPN;
        CommonFunction.Instance.LanguageChangeSprite("btn", image);
        Console.WriteLine("sprite for JPN: " + SpriteFolder(image.sprite));
        CommonFunction.Instance.LanguageChangePrefab(label.transform, "Shop");
        EngineLoop.RunFrame(FrameTime);
        var remark = parent.transform.Find("Remark");
        Console.WriteLine("prefab for JPN: " + remark.GetChild(0).name + " at " + remark.localPosition.x + "," + remark.localPosition.y
            + ", old label gone: " + !parent.transform.Find("ShopLabel"));

        // Drop queue: two drops wait their turn and run one at a time.
        QueueDropManager.Instance.AddDrop(() => Console.WriteLine("drop 1: egg of level " + GiftManager.Instance.CreateGiftByLevel(1, eCarState.Egg).level));
        QueueDropManager.Instance.AddDrop(() => Console.WriteLine("drop 2: egg of level " + GiftManager.Instance.CreateGiftByLevel(2, eCarState.Egg).level));
        QueueDropManager.Instance.Next();
        QueueDropManager.Instance.Next();

        // Full-track income: a racing car earns 1.1 times while the buff runs.
        var car = GiftManager.Instance.CreateGiftByLevel(3, eCarState.StandBy);
        int slot = Array.IndexOf(player.CarMgr.AllCars, car);
        global::Main.Instance.CarGroup.GetComponent<IDropHandler>().OnDrop(new PointerEventData
        {
            pointerDrag = global::Main.Instance.GamingUIView.CarGrid.GetItemViewByIndex(slot).gameObject
        });
        Console.WriteLine("racing: " + car.CarState + ", money per second " + player.GetCurMoneyPerSec());
        var income = new GlobalMaxCullOnTraceBuff();
        global::Main.Instance.AddGlobalBuff(income);
        EngineLoop.RunFrame(FrameTime);
        Console.WriteLine("with full-track income: ratio " + car.GetMoneyRatio + ", money per second " + player.GetCurMoneyPerSec());
        income.Dead = true;
        EngineLoop.RunFrame(FrameTime);
        Console.WriteLine("after it: ratio " + car.GetMoneyRatio + ", money per second " + player.GetCurMoneyPerSec());

        // Buff save: a running buff's state is saved and restored into a new one.
        var buff = new GlobalBuffComponent { Name = "Coin_buff", Survive = 60 };
        global::Main.Instance.AddGlobalBuff(buff);
        for (int i = 0; i < 300; i++)
            EngineLoop.RunFrame(FrameTime);
        var data = buff.GetSaveData();
        var restored = new GlobalBuffComponent();
        restored.RecoverFromSaveData(data);
        Console.WriteLine("saved " + data.typeName + " '" + data.name + "' with " + data.survive.ToString("0.0")
            + " s left; restored '" + restored.Name + "' with " + restored.Survive.ToString("0.0") + " s left");
    }

    static string SpriteFolder(Sprite sprite)
    {
        return Enumerable.Range(0, 15).Select(i => "Textures/language" + i.ToString("00"))
            .FirstOrDefault(folder => Resources.LoadAll<Sprite>(folder).Contains(sprite));
    }
}
