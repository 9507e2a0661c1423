/*
 * Resets static state that outlives a test, points persistent data at a new temp directory, loads
 * the scene through Host, and wraps host commands and common HUD paths. Because that state is
 * static, the assembly attribute runs tests one after another.
 */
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
    /// <summary>
    /// Passing a directory restarts on data saved there earlier. Otherwise each call gets a new
    /// empty directory.
    /// </summary>
    public static Main Start(string persistentPath = null)
    {
        EngineLoop.Reset();
        // Clears the running flag and the queue so an action left open by an earlier test cannot
        // block the next one.
        SetStatic(typeof(QueueActionManager), "_running", false);
        ((List<KeyValuePair<string, Action>>)typeof(QueueActionManager).GetField("_queue", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
        // Nulls these singleton fields so no instance from an earlier test is reused.
        SetStatic(typeof(HotUpdate), "_instance", null);
        SetStatic(typeof(QueueDropManager), "_instance", null);
        Application.persistentDataPath = persistentPath ?? Directory.CreateTempSubdirectory().FullName;
        Host.LoadScene();
        return Main.Instance;
    }

    /// <summary>
    /// GetField returns null for a wrong name, so a renamed field fails here with a
    /// NullReferenceException.
    /// </summary>
    static void SetStatic(Type type, string name, object value)
    {
        type.GetField(name, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, value);
    }

    public static void Do(params string[] lines)
    {
        // Host output is discarded and each line runs in order.
        foreach (var line in lines)
            Host.Exec(line, TextWriter.Null);
    }

    public static Transform Find(string path) => Host.Find(path);

    public const string Hud = "TopCanvas/GamingUIView/";
    public const string Slot0 = Hud + "CarGrid/Rows/Row0/Slot0";
    public const string Slot1 = Hud + "CarGrid/Rows/Row0/Slot1";

    // Buys a level-1 car and drags it onto the track.
    public static Car RaceNewCar()
    {
        // RacingCars[0] is the new car only because Start leaves the track empty.
        Do("click " + Hud + "ShopGroup/BuyCarBtn", "drag " + Slot0 + " " + Hud + "CarGroup");
        return GamePlayer.CarMgr.RacingCars[0];
    }

    /// <summary>
    /// Reads the configured base speed for the car's current level.
    /// </summary>
    public static float BaseSpeed(Car car) => Main.Instance.ConfigMgr.GetConfig<CarLevelInfo>().GetCarDataByLevel(car.level).baseSpeed;

    public static Player GamePlayer => Main.Instance.GamePlayer;

    public static GameParamConfig Params => Main.Instance.ConfigMgr.GetConfig<GameParamConfig>();
}
