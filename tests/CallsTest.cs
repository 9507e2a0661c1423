/*
 * Checks two helpers on a started game: CommonFunction, which picks a language sprite or prefab
 * from GamePlayer.LanguageTag, and QueueDropManager, which runs queued actions one at a time.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static TestGame;

public class CallsTest
{
    /// <summary>
    /// Takes the first sprite of a folder. The stub's LoadAll walks files in ordinal path order and
    /// caches each loaded file, so every call yields the same object for Assert.Same.
    /// </summary>
    static Sprite LanguageSprite(string folder) => Resources.LoadAll<Sprite>(folder)[0];

    [Fact]
    public void LanguageSpriteFollowsThePlayersLanguage()
    {
        Start();
        var image = new GameObject("ShopBtn").AddComponent<Image>();
        GamePlayer.LanguageTag = Player.LanguageTagEnum.ZH;
        CommonFunction.Instance.LanguageChangeSprite("btn", image);
        Assert.Same(LanguageSprite("Textures/language00"), image.sprite);
        GamePlayer.LanguageTag = Player.LanguageTagEnum.VIE;
        CommonFunction.Instance.LanguageChangeSprite("btn", image);
        Assert.Same(LanguageSprite("Textures/language14"), image.sprite);
        // A language value outside the enum falls back to the language01 sprite, and after an
        // unknown sprite name the image still shows language01.
        GamePlayer.LanguageTag = (Player.LanguageTagEnum)99;
        CommonFunction.Instance.LanguageChangeSprite("btn", image);
        Assert.Same(LanguageSprite("Textures/language01"), image.sprite);
        CommonFunction.Instance.LanguageChangeSprite("missing", image);
        Assert.Same(LanguageSprite("Textures/language01"), image.sprite);
    }

    [Fact]
    public void LanguagePrefabReplacesTheLabelInPlace()
    {
        Start();
        var panel = new GameObject("Panel");
        var label = new GameObject("Label");
        label.transform.SetParent(panel.transform);
        label.transform.localPosition = new Vector3(10, 20, 0);
        GamePlayer.LanguageTag = Player.LanguageTagEnum.ZH;
        CommonFunction.Instance.LanguageChangePrefab(label.transform, "Shop");
        // One frame is run because Object.Destroy only queues its target on EngineLoop. The
        // replacement, named Remark, takes the label's local position and, for ZH, holds a child
        // named CN.
        EngineLoop.RunFrame(0.1f);
        var remark = panel.transform.Find("Remark");
        Assert.Equal("CN", remark.GetChild(0).name);
        Assert.Equal(new Vector3(10, 20, 0), remark.localPosition);
        Assert.False(panel.transform.Find("Label"));
    }

    [Fact]
    public void DropQueueRunsDropsOneAtATimeInOrder()
    {
        Start();
        var ran = new List<int>();
        // This drop calls Next itself, so the first outside Next runs drops 1 and 2. Drop 3 waits
        // for the following call, and a further Next on the emptied queue runs nothing.
        QueueDropManager.Instance.AddDrop(() => { ran.Add(1); QueueDropManager.Instance.Next(); });
        QueueDropManager.Instance.AddDrop(() => ran.Add(2));
        QueueDropManager.Instance.AddDrop(() => ran.Add(3));
        Assert.Empty(ran);
        QueueDropManager.Instance.Next();
        Assert.Equal(new[] { 1, 2 }, ran);
        QueueDropManager.Instance.Next();
        QueueDropManager.Instance.Next();
        Assert.Equal(new[] { 1, 2, 3 }, ran);
    }
}
