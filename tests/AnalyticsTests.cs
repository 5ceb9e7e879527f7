/*
 * xUnit tests of the analytics object that TechMgr exposes, each run inside its own Game that the
 * using block closes again. A test calls the analytics methods and then advances time with
 * PlayerLoop.Step, Run or Game.RunUntil. It then checks either the saved AnalyticsAutoDB model or
 * the JSON body that Servers keeps for the post. Where no post may go out, the check is that no
 * file exists at Servers.PostedPath.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class AnalyticsTests
{
    /// <summary>
    /// Read anew on each use, so a test gets the object of the Game it has open rather than one
    /// kept from an earlier test.
    /// </summary>
    static OGAnalytics Analytics { get { return TechMgr.AnalyticsServer; } }

    static AnalyticsAutoDB AutoDb { get { return TechMgr.Datastore.GetModel<AnalyticsAutoDB>(); } }

    /// <summary>
    /// Parses the body that Servers.Posted returns, so it is called only after a step has let a
    /// post run.
    /// </summary>
    static JsonElement Posted()
    {
        return JsonDocument.Parse(Servers.Posted()).RootElement;
    }

    /// <summary>
    /// Builds a new one-item list on each call, so no two logged events share a list.
    /// </summary>
    static List<AnalyticsAutoDB.Event.Value> Values()
    {
        return new List<AnalyticsAutoDB.Event.Value> { new AnalyticsAutoDB.Event.Value("score", 3) };
    }

    /// <summary>
    /// The post carries the game's and the engine's fields in one JSON, with the geoip country.
    /// </summary>
    [Fact]
    public void PostSendsTheMergedJsonWithTheCountry()
    {
        using (new Game(mode: "Endless"))
        {
            Analytics.PostDataToServer();
            // The post starts in PostDataToServer, but its body is read only after one loop step
            // has run.
            PlayerLoop.Step();
            JsonElement json = Posted();
            Assert.Equal("Endless", json.GetProperty("ModeType").GetString());
            Assert.Equal(TechMgr.Stats.db.userGuid, json.GetProperty("userGuid").GetString());
            Assert.Equal("TW", json.GetProperty("country").GetString());
        }
    }

    [Fact]
    public void ResumeAddsASessionOnlyAfterHalfAnHourAway()
    {
        using (new Game())
        {
            PlayerLoop.Pause(true);
            // Pausing and resuming straight away adds no session, and no post is sent.
            PlayerLoop.Pause(false);
            Assert.Empty(AutoDb.sessions);
            Assert.False(File.Exists(Servers.PostedPath));

            PlayerLoop.Pause(true);
            // Moving the pause time back 31 minutes puts the resume past the half-hour gap. The
            // post that follows then reports one session.
            AutoDb.lastAppPausedAt = DateTime.UtcNow.AddMinutes(-31);
            PlayerLoop.Pause(false);
            PlayerLoop.Step();
            Assert.Equal(1, Posted().GetProperty("numOfSessions").GetInt32());
            Assert.Equal(1, Posted().GetProperty("sessions").GetArrayLength());
        }
    }

    [Fact]
    public void LogEventOnceAddsTheEventOnlyTheFirstTime()
    {
        using (new Game())
        {
            Analytics.LogEvent("played", Values());
            Analytics.LogEventOnce("firstWin", Values());
            Analytics.LogEventOnce("firstWin", Values());
            // The second LogEventOnce("firstWin") adds nothing, which leaves the two events in the
            // order they were logged and a count of 2.
            Assert.Equal(new[] { "played", "firstWin" }, AutoDb.events.ConvertAll(e => e.name));
            Assert.Equal(2, AutoDb.numOfEvents);
        }
    }

    /// <summary>
    /// A recorded answer to an alert is sent again on playback, after the recorded delay.
    /// </summary>
    [Fact]
    public void PlaybackCallsTheRecordedMethod()
    {
        using (new Game())
        {
            int answer = -1;
            TechMgr.NativeHelper.ShowAlert("Title", "Message", "No", "Yes", i => answer = i);
            Analytics.StartActionRecording("test");
            PlayerLoop.Run(0.5f);
            Analytics.AddAction(TechMgr.NativeHelper, "OnAlertDismissed", "1");
            PlayerLoop.Run(0.5f);
            Analytics.EndActionRecording();
            // Recording the action does not call the alert callback, so the answer is still unset.
            Assert.Equal(-1, answer);

            Analytics.__InstantPlayback();
            PlayerLoop.Run(0.3f);
            // After 0.3 s of playback the recorded 0.5 s delay has not yet passed. RunUntil then
            // allows up to 1 more for the answer 1 to arrive.
            Assert.Equal(-1, answer);
            Assert.True(Game.RunUntil(() => answer == 1, 1));
        }
    }

    /// <summary>
    /// Past 2000 sessions and events together, events and posts are refused.
    /// </summary>
    [Fact]
    public void OverSizeRefusesEventsAndPosts()
    {
        using (new Game())
        {
            // With 1000 sessions and 1000 events the total is 2000, which is not past the limit,
            // so "last" is still taken and makes the total 2001. After that, "refused" and the
            // post are both turned away.
            AutoDb.numOfSessions = 1000;
            AutoDb.numOfEvents = 1000;
            Analytics.LogEvent("last", Values());
            Analytics.LogEvent("refused", Values());
            Analytics.PostDataToServer();
            PlayerLoop.Step();
            Assert.Equal(new[] { "last" }, AutoDb.events.ConvertAll(e => e.name));
            Assert.False(File.Exists(Servers.PostedPath));
        }
    }

    /// <summary>
    /// A post to an unreachable server ends with its error, and the next post is not refused;
    /// neither counts as an upload.
    /// </summary>
    [Fact]
    public void FailedPostEndsAndTheNextPostGoesOut()
    {
        using (new Game(servers: false))
        {
            // Standard output is captured because the stub Debug writes to Console.Out. The
            // finally block puts it back even if a step throws.
            TextWriter stdout = Console.Out;
            var log = new StringWriter();
            Console.SetOut(log);
            try
            {
                // Turns on the logging whose "PostData" lines are counted below.
                Analytics.LogEnabled = true;
                Analytics.PostDataToServer();
                PlayerLoop.Step();
                Analytics.PostDataToServer();
                PlayerLoop.Step();
            }
            finally
            {
                Console.SetOut(stdout);
            }
            // One error line is expected for each of the two posts, and [^,]+ requires some error
            // text before the comma.
            Assert.Equal(2, Regex.Matches(log.ToString(), @"PostData: error = [^,]+, text").Count);
            Assert.DoesNotContain("currently posting", log.ToString());
            Assert.Equal(0, AutoDb.numOfTimesDataUploaded);
        }
    }
}
