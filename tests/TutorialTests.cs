using UnityEngine;
using Xunit;

public class TutorialTests
{
    static GameSceneUI UI { get { return Object.FindObjectOfType<GameSceneUI>(); } }

    /// <summary>
    /// Taps the start button, answers the rules question "Yes" and its OK alert, taps left and
    /// right when the tutorial asks, and waits for the little mission's first serve.
    /// </summary>
    static void StartMission()
    {
        Game.TapStart();
        GameObject.Find("~OGNativeHelper").SendMessage("OnAlertDismissed", "1");
        GameObject.Find("~OGNativeHelper").SendMessage("OnAlertDismissed", "0");
        Assert.True(Game.RunUntil(() => UI.Tutorial_FirstTutorialStart, 15));
        UI.SendMessage("OnLeftBtnClick");
        Assert.True(Game.RunUntil(() => UI.Tutorial_SecondTutorialStart && !UI.Tutorial_IsManASwing, 10));
        UI.SendMessage("OnRightBtnClick");
        Assert.True(Game.RunUntil(() => UI.Tutorial_IsEnableHit && !UI.Tutorial_IsManASwing, 15));
    }

    static void Tap(bool left)
    {
        UI.SendMessage(left ? "OnLeftBtnClick" : "OnRightBtnClick");
    }

    [Fact]
    public void FirstRunTutorialPassesAfterFiveReturns()
    {
        using (Game game = new Game(tutorialPass: false))
        {
            StartMission();
            Assert.True(Game.Db.isPlayTableTennisSurveyShow);
            Assert.True(Game.Db.isPlayerKnowTheRule);
            Assert.True(Game.Db.Tutorial_IsFirstPartPass);
            Assert.True(Game.RunUntil(() =>
            {
                if (UI.Tutorial_IsEnableHit && !UI.Tutorial_IsManASwing)
                {
                    Tap(UI.Tutorial_IsBallFromLeft);
                }
                return Game.Db.isTutorialPass;
            }, 20));
            Assert.Equal(0, UI.Tutorial_RemainGoal);
            Assert.Equal(0, Game.Db.Tutorial_RetryCount);
            string saved = game.ReadFile("GameDb.xml");
            Assert.Contains("<isTutorialPass>true</isTutorialPass>", saved);
            Assert.Contains("<isPlayerKnowTheRule>true</isPlayerKnowTheRule>", saved);
        }
    }

    /// <summary>
    /// A miss in the little mission counts its one reason, raises the retry count (the first retry
    /// posts) and restarts the mission at five; a tap during a swing is ignored.
    /// </summary>
    [Fact]
    public void MissionMissCountsReasonAndRestartsAtFive()
    {
        using (new Game(tutorialPass: false))
        {
            StartMission();
            Tap(true);
            Assert.True(Game.RunUntil(() => Misses() == 1, 10));
            Assert.Equal(1, Game.Db.Tutorial_DidntSwingCount);
            Assert.Equal(1, Game.Db.Tutorial_RetryCount);
            Assert.Contains("\"Tutorial_DidntSwingCount\":1", Servers.Posted());

            Assert.True(Game.RunUntil(() => UI.Tutorial_IsEnableHit && !UI.Tutorial_IsManASwing, 10));
            Assert.Equal(5, UI.Tutorial_RemainGoal);
            Tap(false);
            Tap(true); // during the wrong-side swing: ignored
            Assert.True(Game.RunUntil(() => Misses() == 2, 10));
            Assert.Equal(2, Game.Db.Tutorial_RetryCount);
            Assert.Equal(1, Game.Db.Tutorial_WrongSideCount);
            Assert.Equal(1, Game.Db.Tutorial_DidntSwingCount);
            Assert.True(Game.RunUntil(() => UI.Tutorial_IsEnableHit, 10));
            Assert.Equal(5, UI.Tutorial_RemainGoal);
            Assert.False(Game.Db.isTutorialPass);
        }
    }

    static int Misses()
    {
        GameDb db = Game.Db;
        return db.Tutorial_DidntSwingCount + db.Tutorial_WrongSideCount + db.Tutorial_TooFastCount + db.Tutorial_TooLateCount;
    }
}
