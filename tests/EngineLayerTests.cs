using System;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EngineLayerTests
{
    static void Click(string name)
    {
        GameObject.Find(name).GetComponent<Button>().onClick.Invoke();
    }

    /// <summary>
    /// Starts the game again with the remote console on a free port and returns the port.
    /// </summary>
    static int StartWithConsole(Game game)
    {
        int port = Game.FreePort();
        PlayerLoop.Clear();
        game.Start(port);
        return port;
    }

    /// <summary>
    /// Asks the remote console while frames run (each waiting up to 10 ms of real time for the
    /// answer), as the console answers in Update.
    /// </summary>
    static string Get(int port, string path)
    {
        using (var client = new HttpClient())
        {
            Task<string> answer = client.GetStringAsync("http://127.0.0.1:" + port + path);
            Assert.True(Game.RunUntil(() => answer.Wait(10), 5));
            return answer.Result;
        }
    }

    [Fact]
    public void ConsoleListsTheSceneObjects()
    {
        using (var game = new Game())
        {
            string list = Get(StartWithConsole(game), "/object/list.json");
            Assert.Contains("\"GameMgr\"", list);
            Assert.Contains("\"~OGAnalytics\"", list);
            Assert.Contains("\"CUDLR\"", list);
        }
    }

    /// <summary>
    /// The rp command line from a recording replays the recorded answer to an alert.
    /// </summary>
    [Fact]
    public void ConsoleRpReplaysARecording()
    {
        using (var game = new Game())
        {
            int port = StartWithConsole(game);
            int answer = -1;
            TechMgr.NativeHelper.ShowAlert("Title", "Message", "No", "Yes", i => answer = i);
            TechMgr.AnalyticsServer.StartActionRecording("test");
            PlayerLoop.Run(0.2f);
            TechMgr.AnalyticsServer.AddAction(TechMgr.NativeHelper, "OnAlertDismissed", "1");
            TechMgr.AnalyticsServer.EndActionRecording();
            string command = TechMgr.AnalyticsServer.GetActionRecordingJSONCommand();

            string said = Get(port, "/console/run?command=" + Uri.EscapeDataString(command));
            Assert.Contains("Replaying at speed [ 1.0 ]", said);
            Assert.True(Game.RunUntil(() => answer == 1, 1));
        }
    }

    /// <summary>
    /// The knob opens the menu and authorizes it once; the menu's buttons are there only while it
    /// is open and run their actions.
    /// </summary>
    [Fact]
    public void BackdoorKnobOpensTheMenuAndAButtonRunsItsAction()
    {
        using (new Game())
        {
            Assert.Null(GameObject.Find("Post Data to GAE Buffer"));
            Click("BackdoorKnob");
            Assert.True(TechMgr.Stats.db.hasOpenedBackdoor);
            Click("BackdoorKnob");
            Assert.Null(GameObject.Find("Post Data to GAE Buffer"));
            Click("BackdoorKnob");
            Assert.Single(UnityEngine.Object.FindObjectsOfType<Button>(), b => b.name == "Post Data to GAE Buffer");

            Click("Post Data to GAE Buffer");
            Assert.Contains("\"hasOpenedBackdoor\":true", Servers.Posted());
        }
    }

    [Fact]
    public void SavedGameDbIsReadBackOnTheNextStart()
    {
        using (var game = new Game())
        {
            Game.Db.HighestStageReached = 5;
            TechMgr.Datastore.SaveGameDbToDisk();
            PlayerLoop.Clear();
            game.Start();
            Assert.Equal(5, Game.Db.HighestStageReached);
            Assert.Equal(5, GameMgr.Instance.CurStageOrder);
        }
    }
}
