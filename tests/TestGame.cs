using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game on a fresh scene, as the host does, and drives it with the host's commands.
static class TestGame
{
    public static Main Start(string persistentPath = null)
    {
        EngineLoop.Reset();
        SetStatic(typeof(QueueActionManager), "_running", false);
        ((List<KeyValuePair<string, Action>>)typeof(QueueActionManager).GetField("_queue", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
        SetStatic(typeof(HotUpdate), "_instance", null);
        SetStatic(typeof(QueueDropManager), "_instance", null);
        Application.persistentDataPath = persistentPath ?? Directory.CreateTempSubdirectory().FullName;
        Host.LoadScene();
        return Main.Instance;
    }

    static void SetStatic(Type type, string name, object value)
    {
        type.GetField(name, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, value);
    }

    public static void Do(params string[] lines)
    {
        foreach (var line in lines)
            Host.Exec(line, TextWriter.Null);
    }

    public static Transform Find(string path) => Host.Find(path);

    public static Player Player => Main.Instance.GamePlayer;

    public static GameParamConfig Params => Main.Instance.ConfigMgr.GetConfig<GameParamConfig>();
}
