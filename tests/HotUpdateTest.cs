/*
 * Tests the game's config update against a local HTTP server. xUnit builds a new instance per
 * test, so each test gets its own free loopback port and temporary save folder, and Dispose closes
 * the listener afterwards. StartGame points HotUpdateURL at the server and SaveLocal plants a
 * saved version and bundle under v1.0. Tests that never call Serve find the server down.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static TestGame;

// The update server's files, served by a local listener in place of stubs/update-server.py.
public class HotUpdateTest : IDisposable
{
    static readonly string ServerFiles = Path.Combine(Repo(AppContext.BaseDirectory), "stubs", "update-server");
    readonly HttpListener _listener = new HttpListener();
    readonly string _url;
    string _missing;
    readonly string _saved = Directory.CreateTempSubdirectory().FullName;

    /// <summary>
    /// Climbs from the output folder until one holding stubs is found. If none exists up to the
    /// root, GetDirectoryName yields null and Path.Combine throws.
    /// </summary>
    static string Repo(string dir) => Directory.Exists(Path.Combine(dir, "stubs")) ? dir : Repo(Path.GetDirectoryName(dir));

    public HotUpdateTest()
    {
        // Port 0 lets the system pick a free port, which is read and then released for the
        // HttpListener prefix.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        _url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        _listener.Prefixes.Add(_url + "/");
    }

    void Serve()
    {
        _listener.Start();
        new Thread(() =>
        {
            while (_listener.IsListening)
            {
                try
                {
                    var context = _listener.GetContext();
                    // Only the last URL segment is used, so every request maps to a file directly
                    // in ServerFiles. The file named by _missing answers 404, like a failed
                    // download.
                    var file = Path.Combine(ServerFiles, Path.GetFileName(context.Request.Url.AbsolutePath));
                    if (File.Exists(file) && Path.GetFileName(file) != _missing)
                        context.Response.OutputStream.Write(File.ReadAllBytes(file));
                    else
                        context.Response.StatusCode = 404;
                    context.Response.Close();
                }
                catch (HttpListenerException) { }
            }
        }) { IsBackground = true }.Start();
    }

    public void Dispose() => _listener.Close();

    Main StartGame()
    {
        var main = Start(_saved);
        main.ConfigMgr.GetConfig<GameInfo>().HotUpdateURL = _url;
        return main;
    }

    void SaveLocal(string version, int boxPrice)
    {
        Directory.CreateDirectory(Path.Combine(_saved, "v1.0"));
        File.WriteAllText(Path.Combine(_saved, "v1.0", "version.txt"), version);
        var bundle = File.ReadAllText(Path.Combine(ServerFiles, "config"));
        // The server's config with the box price swapped: boxPrice 7 gives openBoxCostGemCount 7.
        // This lets a test tell the saved bundle from the served one.
        File.WriteAllText(Path.Combine(_saved, "v1.0", "config"), Regex.Replace(bundle, "\"openBoxCostGemCount\": \\d+", "\"openBoxCostGemCount\": " + boxPrice));
    }

    // As the guide's step 11 starts it; a yield on a download waits for its answer.
    static void RunUpdate(Main main)
    {
        main.StartCoroutine(HotUpdate.Instance.UpdateConfig());
        Do("wait 0.2");
    }

    [Fact]
    public void NewVersionIsDownloadedSavedAndShown()
    {
        Serve();
        var main = StartGame();
        RunUpdate(main);
        Do("click " + Hud + "BoxBtn");
        // The served bundle's box price of 15 shows on the gem button, and version 2 and the
        // bundle are saved unchanged.
        Assert.Equal("15", Find("TopCanvas/BoxView/Turntable/GemOpenButton/Text").GetComponent<Text>().text);
        Assert.Equal("2", File.ReadAllText(Path.Combine(_saved, "v1.0", "version.txt")));
        Assert.Equal(File.ReadAllText(Path.Combine(ServerFiles, "config")), File.ReadAllText(Path.Combine(_saved, "v1.0", "config")));
        Assert.False(main.isVerSwitch);
    }

    [Fact]
    public void SameVersionLoadsTheSavedBundle()
    {
        Serve();
        SaveLocal("2", 7);
        RunUpdate(StartGame());
        Assert.Equal(7, Params.openBoxCostGemCount);
    }

    [Fact]
    public void ServerDownLoadsTheSavedBundleOrKeepsTheShippedConfig()
    {
        RunUpdate(StartGame());
        // With no server and no save, the shipped price of 30 stays. A saved version 1 with price
        // 7 is loaded instead and marks a version switch.
        Assert.Equal(30, Params.openBoxCostGemCount);

        SaveLocal("1", 7);
        var main = StartGame();
        RunUpdate(main);
        Assert.Equal(7, Params.openBoxCostGemCount);
        Assert.True(main.isVerSwitch);
    }

    // A bundle that failed to download, a saved version without its bundle, a version that isn't a number.
    [Fact]
    public void BrokenSavesAreFetchedAgainOrPassedOver()
    {
        Serve();
        _missing = "config";
        // The first run gets the version but a 404 for the bundle. The second run fetches the
        // bundle again and gets the served 15.
        RunUpdate(StartGame());
        _missing = null;
        RunUpdate(StartGame());
        Assert.Equal(15, Params.openBoxCostGemCount);

        File.Delete(Path.Combine(_saved, "v1.0", "config"));
        var main = StartGame();
        var moneyBar = Find(Hud + "TopPart/MoneyBar").GetComponent<Text>();
        // With the saved version left without its bundle, the money bar is cleared so the update's
        // rewrite to 0/s can be seen.
        moneyBar.text = "";
        RunUpdate(main);
        Assert.Equal("0/s", moneyBar.text);

        // A version text that is not a number still ends with the served price of 15.
        File.WriteAllText(Path.Combine(_saved, "v1.0", "version.txt"), "v1");
        RunUpdate(StartGame());
        Assert.Equal(15, Params.openBoxCostGemCount);
    }
}
