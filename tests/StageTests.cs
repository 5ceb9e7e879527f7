using System.Linq;
using UnityEngine;
using Xunit;

public class StageTests
{
    static GameScene Scene { get { return Object.FindObjectOfType<GameScene>(); } }

    /// <summary>
    /// Returns every ball on its side as its hit window opens, until the condition holds.
    /// </summary>
    static bool Play(System.Func<bool> until, float seconds)
    {
        // The condition is checked after the swing is sent, so the frame on which it first holds
        // still sends a swing if the window is open.
        return Game.RunUntil(() =>
        {
            // The scene is fetched on every frame rather than captured, since a later scene load
            // brings in a new GameScene.
            GameScene scene = Scene;
            // The !IsSwing check stops a second swing from being sent on following frames while
            // the first is still running.
            if (scene.IsAbleToHitBack && !scene.IsSwing)
            {
                scene.SendMessage(scene.IsBallFromLeft ? "GoLeft" : "GoRight");
            }
            return until();
        }, seconds);
    }

    static bool Lose(float seconds)
    {
        // A loss shows only as the miss notification text, so this returns false if "missed!" does
        // not appear within the given seconds.
        return Game.RunUntil(() => Scene.MissNotificationText.text == "missed!", seconds);
    }

    [Fact]
    public void ReturningEveryBallPassesTheStage()
    {
        using (new Game())
        {
            Game.TapStart();
            // No frame runs while the app is in the background: the serve waits in its window.
            Assert.True(Game.RunUntil(() => Scene.IsAbleToHitBack, 15));
            Player.Execute("pause");
            Player.Execute("wait 5");
            Player.Execute("resume");
            // The hit window is still open after five seconds in the background, which shows that
            // the serve did not advance.
            Assert.True(Scene.IsAbleToHitBack);
            // Passing stage one is seen as HighestStageReached turning 2, within 60 seconds of
            // game time.
            Assert.True(Play(() => Game.Db.HighestStageReached == 2, 60));
            Assert.True(Game.RunUntil(() => Scene.StageOrderText.text == "2", 5));
            // Single() requires exactly one analytics record, and for a passed run its DeadAt is
            // "Pass".
            Assert.Equal("Pass", Game.Db.StageModeAnalyticsDataList.Single().DeadAt);
            Assert.Equal(2, GameMgr.Instance.CurStageOrder);
        }
    }

    [Fact]
    public void AMissedBallLosesAndATapRetries()
    {
        using (new Game())
        {
            // A swing on the wrong side loses.
            Game.TapStart();
            Assert.True(Game.RunUntil(() => Scene.IsAbleToHitBack, 15));
            // Swinging to the side opposite the ball gives the wrong-side loss.
            Scene.SendMessage(Scene.IsBallFromLeft ? "GoRight" : "GoLeft");
            Assert.True(Lose(5));
            Assert.True(Game.Db.StageModeAnalyticsDataList.Single().IsWrongSide);

            // The tap on the table retries while "missed!" shows; the untouched serve is too late.
            PlayerLoop.Run(0.4f);
            // After 0.4 s the text still reads "missed!", so the OnClick below lands inside the
            // retry window.
            Assert.Equal("missed!", Scene.MissNotificationText.text);
            Scene.OnClick();
            // No swing is sent after the retry, so this round ends with "too late!".
            Assert.True(Game.RunUntil(() => Scene.MissNotificationText.text == "too late!", 15));
            Assert.True(Lose(2));
            StageModeAnalyticData late = Game.Db.StageModeAnalyticsDataList.Last();
            Assert.Equal("0", late.DeadAt);
            Assert.True(late.IsDidntSwing);
            Assert.False(late.IsWrongSide);
            // Neither loss changes the current stage.
            Assert.Equal(1, GameMgr.Instance.CurStageOrder);
        }
    }

    [Fact]
    public void LossesTakeTurnsPostingAndSaving()
    {
        using (Game game = new Game())
        {
            Game.TapStart();
            Assert.True(Lose(15));
            Assert.Contains("\"DeadAt\":\"0\"", Servers.Posted());
            // The first loss posts its record but does not write it to GameDb.xml.
            Assert.DoesNotContain("StageModeAnalyticData", game.ReadFile("GameDb.xml"));

            Scene.OnClick();
            // The cleared notification marks that the retry has begun.
            Assert.True(Game.RunUntil(() => Scene.MissNotificationText.text == string.Empty, 2));
            Assert.True(Lose(15));
            // The second loss saves instead, and both records are then in the file.
            Assert.Equal(2, System.Text.RegularExpressions.Regex.Matches(game.ReadFile("GameDb.xml"), "<StageModeAnalyticData>").Count);
        }
    }

    [Fact]
    public void PassingAStageUnlocksTheNextUnlessLocked()
    {
        using (Game game = new Game(gameDb: "<HighestStageReached>5</HighestStageReached>"))
        {
            GameMgr mgr = GameMgr.Instance;
            // The saved HighestStageReached of 5 becomes the current stage at start.
            Assert.Equal(5, mgr.CurStageOrder);
            // While LockStage is set, UnLockNextStage leaves the stage at 5.
            mgr.LockStage = true;
            mgr.UnLockNextStage();
            Assert.Equal(5, mgr.CurStageOrder);

            mgr.LockStage = false;
            mgr.UnLockNextStage();
            Assert.Equal(6, mgr.CurStageOrder);
            Assert.Equal(6, Game.Db.HighestStageReached);
            // Unlocking also reloads the stage's start frame interval from the Tuner.
            Assert.Equal(mgr.Tuner.Level_StartFrameInterval(), mgr.CurStageStartFrameInterval);

            // Replaying an earlier stage keeps the highest stage reached.
            mgr.CurStageOrder = 2;
            // Going from stage 2 to 3 moves the current stage only; the highest stays 6 on disk
            // too.
            mgr.UnLockNextStage();
            Assert.Equal(3, mgr.CurStageOrder);
            Assert.Equal(6, Game.Db.HighestStageReached);
            Assert.Contains("<HighestStageReached>6</HighestStageReached>", game.ReadFile("GameDb.xml"));
        }
    }

    [Fact]
    public void PassingStageFiftyShowsTheEndAndWrapsToStageOne()
    {
        using (new Game(gameDb: "<HighestStageReached>50</HighestStageReached>"))
        {
            GameScene scene = Scene;
            GameSceneUI ui = scene.GameSceneUI;
            Game.TapStart();
            // Passing stage 50 wraps the current stage, and HighestStageReached with it, back to
            // 1.
            Assert.True(Play(() => GameMgr.Instance.CurStageOrder == 1, 120));
            Assert.Equal("Pass", Game.Db.StageModeAnalyticsDataList.Single().DeadAt);
            Assert.Equal(1, Game.Db.HighestStageReached);
            Assert.True(ui.TouchBlock.gameObject.activeSelf);
            Assert.True(Game.RunUntil(() => !ui.TouchBlock.gameObject.activeSelf, 11));

            ui.OnEndGroupHomeBtnClick();
            // The old reference compares equal to null once Unity destroys that object, and a new
            // GameScene is then found.
            Assert.True(Game.RunUntil(() => scene == null && Scene != null, 2));
            Assert.Equal(1, Scene.CurStageOrder);
        }
    }

    [Fact]
    public void TheTunerDealsTheStageAndTheEndlessBalls()
    {
        using (new Game(gameDb: "<HighestStageReached>30</HighestStageReached>"))
        {
            Tuner tuner = GameMgr.Instance.Tuner;
            tuner.RemakeLevelGroupSequence();
            // The remade sequence's round 0 is the fixed left fast serve with no speed change.
            RoundData serve = tuner.Level_GetRoundDataAndDelete(0);
            Assert.True(serve.IsFromLeft && serve.MovementType == MovementType.Fast && serve.SpeedType == SpeedType.Nothing);
            // For each round up to Level_Goal, peeking gives the very object that the
            // get-and-delete then returns; past the goal the peek is null.
            for (int round = 1; round <= tuner.Level_Goal(); round++)
            {
                Assert.Same(tuner.Level_GetNextRoundData(), tuner.Level_GetRoundDataAndDelete(round));
            }
            Assert.Null(tuner.Level_GetNextRoundData());

            // Extreme balls always change speed.
            tuner.Endless_SetProb(0, 0, 0, 0, 0, 100);
            // With all probability on the last kind, none of 20 endless balls keeps
            // SpeedType.Nothing.
            Assert.All(Enumerable.Range(1, 20).Select(score => tuner.Endless_GetRoundDataAndDelete(score)),
                ball => Assert.NotEqual(SpeedType.Nothing, ball.SpeedType));
            // The force applies to the next endless ball, and the supply still has a ball after
            // it.
            tuner.Endless_ForceSetToLeftFast();
            RoundData forced = tuner.Endless_GetRoundDataAndDelete(21);
            Assert.True(forced.IsFromLeft && forced.MovementType == MovementType.Fast && forced.SpeedType == SpeedType.Nothing);
            Assert.NotNull(tuner.Endless_GetNextRoundData());
        }
    }

    [Fact]
    public void TheDeveloperOverlaysTuneTheGame()
    {
        using (new Game())
        {
            GameScene scene = Scene;
            OnScreenTuner overlay = scene.OnScreenTuner;
            // The host ends an edit in the overlay's field as the input field does.
            Player.Execute("edit OnScreenTuner OnEndEdit LeftFastPlayerHitBackStartFrame 8");
            Assert.Equal(8, GameMgr.Instance.LeftFastPlayerHitBackStartFrame);
            Assert.Equal("FastLeft : 8  11", overlay.LeftFastValueText.text);
            // An edit with no value leaves the setting at 8.
            Player.Execute("edit OnScreenTuner OnEndEdit LeftFastPlayerHitBackStartFrame");
            Assert.Equal(8, GameMgr.Instance.LeftFastPlayerHitBackStartFrame);

            var speeds = new System.Collections.Generic.List<string>();
            for (int set = 2; set <= 6; set++)
            {
                // Five calls step TuningSetNumber through 2 to 5 and then back to 1, and each set
                // shows its own speed text.
                scene.TestFunction_ChangeSet();
                Assert.Equal(set == 6 ? 1 : set, Game.Db.TuningSetNumber);
                speeds.Add(scene.CurSetText.text);
            }
            Assert.Equal(5, speeds.Distinct().Count());

            var timing = (GameObject)Object.Instantiate(Resources.Load("TimingTuning"));
            TimingTuning tuning = timing.GetComponent<TimingTuning>();
            tuning.SetTotalTime(1f);
            tuning.SetEnableStartTime(0.2f);
            tuning.SetEnableZoneSize(0.3f);
            tuning.StartLog();
            PlayerLoop.Run(0.5f);
            // The click comes 0.5 s into the 1 s total, which the last assert expects at x 0.
            tuning.ClickTime();
            Assert.Equal(-210f, tuning.EnableZoneImage.transform.localPosition.x, 3);
            Assert.Equal(210f, tuning.EnableZoneImage.rectTransform.sizeDelta.x, 3);
            Assert.Equal(0f, tuning.ClickTimingImage.transform.localPosition.x, 3);
        }
    }
}
