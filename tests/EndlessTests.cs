using UnityEngine;
using Xunit;

public class EndlessTests
{
    static GameSceneEndless Scene { get { return Object.FindObjectOfType<GameSceneEndless>(); } }

    static GameSceneEndlessUI UI { get { return Object.FindObjectOfType<GameSceneEndlessUI>(); } }

    /// <summary>
    /// Returns every ball on its side as its hit window opens, until the condition holds.
    /// </summary>
    static bool Play(System.Func<bool> until, float seconds)
    {
        return Game.RunUntil(() =>
        {
            if (until())
            {
                return true;
            }
            GameSceneEndless scene = Scene;
            if (scene.IsAbleToHitBack && !scene.IsSwing)
            {
                scene.SendMessage(scene.IsBallFromLeft ? "GoLeft" : "GoRight");
            }
            return false;
        }, seconds);
    }

    /// <summary>
    /// The stand-in's result group is active from the start, so the shown result is told by its
    /// best-score line.
    /// </summary>
    static bool ShowsResult()
    {
        return Game.RunUntil(() => UI.ResultGroup.activeSelf && (UI.Result_BestScoreText.text ?? "").StartsWith("BEST"), 25);
    }

    [Fact]
    public void ReturnsScoreAMissShowsTheBestAndRetryStartsAgain()
    {
        // Balls are dealt at random; a fixed seed makes the run repeatable.
        Random.InitState(1);
        using (new Game("Endless"))
        {
            Game.TapStart();
            Assert.True(Play(() => Scene.Score == 3, 30));
            Assert.Equal("3", Scene.ScoreText.text);
            Assert.True(ShowsResult());
            Assert.Equal(3, Game.Db.BestScore);
            Assert.True(Game.RunUntil(() => UI.Result_ScoreText.text == "3" && UI.Result_BestScoreText.text == "BEST 3", 3));

            Scene.SendMessage("OnClick");
            Assert.True(Game.RunUntil(() => Scene.IsAbleToHitBack, 10));
            Assert.False(UI.ResultGroup.activeSelf);
            Assert.Equal("0", Scene.ScoreText.text);
            Assert.True(Play(() => Scene.Score == 1, 5));
        }
    }

    /// <summary>
    /// Losses alternate posting and saving the GameDb; a score under the best keeps the old best.
    /// </summary>
    [Fact]
    public void LossesAlternatePostAndSaveAndKeepAHigherBest()
    {
        using (Game game = new Game("Endless", gameDb: "<BestScore>5</BestScore>"))
        {
            Game.TapStart();
            Assert.True(ShowsResult());
            Assert.Contains("\"EndlessRetryTime\":1", Servers.Posted());
            Assert.DoesNotContain("<EndlessRetryTime>1<", game.ReadFile("GameDb.xml"));
            PlayerLoop.Run(2);
            Assert.Equal("BEST 5", UI.Result_BestScoreText.text);
            Assert.Equal(5, Game.Db.BestScore);

            Scene.SendMessage("OnClick");
            Assert.True(Game.RunUntil(() => !UI.ResultGroup.activeSelf, 5));
            Assert.True(ShowsResult());
            string saved = game.ReadFile("GameDb.xml");
            Assert.Contains("<EndlessRetryTime>2</EndlessRetryTime>", saved);
            Assert.Contains("<BestScore>5</BestScore>", saved);
            Assert.Contains("\"EndlessRetryTime\":1", Servers.Posted());
        }
    }
}
