using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One run of the game as the host starts it: a fresh data folder (with an optional saved GameDb),
/// the servers stand-in (or a closed port) behind UNITY_HOSTS, the first scene, game time.
/// </summary>
public sealed class Game : IDisposable
{
    public readonly string DataPath = Path.Combine(Path.GetTempPath(), "table-tests", Guid.NewGuid().ToString("N"));

    public Game(string mode = "Stage", bool tutorialPass = true, bool servers = true, string gameDb = null)
    {
        PlayerLoop.Clear();
        Directory.CreateDirectory(DataPath);
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", DataPath);
        int port = servers ? Servers.Port : 1;
        Environment.SetEnvironmentVariable("UNITY_HOSTS", "https://game-analytics.example=http://127.0.0.1:" + port +
            ",https://geoip.maxmind.com=http://127.0.0.1:" + port);
        if (mode != null)
        {
            File.WriteAllText(Path.Combine(DataPath, "GameDb.xml"), "<GameDb><ModeType>" + mode + "</ModeType>" +
                "<isTutorialPass>" + (tutorialPass ? "true" : "false") + "</isTutorialPass>" +
                "<TuningSetName>LevelDatas1</TuningSetName><TuningSetNumber>1</TuningSetNumber>" +
                "<isPlayTableTennisSurveyShow>" + (tutorialPass ? "true" : "false") + "</isPlayTableTennisSurveyShow>" +
                (gameDb ?? string.Empty) + "</GameDb>");
        }
        Start();
    }

    /// <summary>
    /// Loads the first scene, as the host does, and lets it show the mode's scene.
    /// </summary>
    public void Start(int consolePort = 0)
    {
        Player.LoadFirstScene(consolePort);
        PlayerLoop.Run(1);
    }

    /// <summary>
    /// Steps frames until the condition holds; false when it did not within the time.
    /// </summary>
    public static bool RunUntil(Func<bool> condition, float seconds)
    {
        for (int frame = 0; frame < seconds * PlayerLoop.FramesPerSecond; frame++)
        {
            if (condition())
            {
                return true;
            }
            PlayerLoop.Step();
        }
        return condition();
    }

    public static GameDb Db { get { return TechMgr.Datastore.GameDb; } }

    /// <summary>
    /// The tap on the home screen's start button.
    /// </summary>
    public static void TapStart()
    {
        GameObject.Find("GameSceneUI").SendMessage("OnLetsFightBtnClick_CheckSurvey");
    }

    public static int FreePort()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    public string ReadFile(string name)
    {
        return File.ReadAllText(Path.Combine(DataPath, name));
    }

    public void Dispose()
    {
        PlayerLoop.Clear();
        Directory.Delete(DataPath, true);
    }
}

/// <summary>
/// The servers stand-in, started once for the whole run on a free port.
/// </summary>
public static class Servers
{
    public static readonly string DataPath = Path.Combine(Path.GetTempPath(), "table-tests", "servers-" + Guid.NewGuid().ToString("N"));

    static readonly Lazy<int> s_port = new Lazy<int>(() =>
    {
        int port = Game.FreePort();
        Directory.CreateDirectory(DataPath);
        string geoip = Path.Combine(DataPath, "geoip.csv");
        File.WriteAllText(geoip, "127.0.0.0/8,TW\n");
        var thread = new Thread(() => Program.Main(new[] { "--port", port.ToString(), "--data", DataPath, "--geoip", geoip }));
        thread.IsBackground = true;
        thread.Start();
        for (int i = 0; i < 100 && !Listening(port); i++)
        {
            Thread.Sleep(50);
        }
        return port;
    });

    public static int Port { get { return s_port.Value; } }

    /// <summary>
    /// Where the analytics buffer stores the current player's last post.
    /// </summary>
    public static string PostedPath { get { return Path.Combine(DataPath, OGKey.Sku + "_" + TechMgr.Stats.db.userGuid + ".json"); } }

    public static string Posted()
    {
        return File.ReadAllText(PostedPath);
    }

    static bool Listening(int port)
    {
        try
        {
            using (var client = new TcpClient("127.0.0.1", port))
            {
                return true;
            }
        }
        catch (SocketException)
        {
            return false;
        }
    }
}
