/*
 * Starts levels through StartLevel, lays pieces with Lay and lets time pass with wait commands. It
 * then checks where the train, carriage and camera end up, what the HUD shows, the explosion and
 * failure window at a track end, and the progress saved at the finish line, including after the
 * last level.
 */
using UnityEngine;
using Xunit;

public class TrainTests : GameTest
{
    static TrainController Train { get { return Get<TrainController>("Train"); } }

    [Fact]
    public void TheTrainFollowsJoinedPiecesFromEitherEndWithItsCarriageAndCamera()
    {
        StartLevel(1, 1);
        Run("wait 0.1");
        Lay(1, RailCreator.railType.railQuarter2x2_BottomRight, -2.5f, -2.5f);
        // Mirrored, this quarter is entered from its far end, the train then going toward -z.
        Lay(2, RailCreator.railType.railQuarter2x2_BottomLeft, 1.5f, -2.5f);
        Run("press SpeedUp");
        // Holding SpeedUp sets the speed to 1.5, and the up below brings it back to 0.5.
        Assert.Equal(1.5f, Train.movementSpeed);
        Assert.Equal("fast_forward_press", Get<UISprite>("SpeedUp").spriteName);
        Run("wait 4");
        Assert.True(Get<CarriageController>("Carriage").transform.position.z > -5);
        Run("up");
        Assert.Equal(0.5f, Train.movementSpeed);
        Run("wait 12");
        Assert.Contains("GameOver", output.ToString());
        // The train stops within 0.1 of (1, 0, -2.5) once GameOver has been printed.
        Assert.True(Vector3.Distance(Train.transform.position, new Vector3(1, 0, -2.5f)) < 0.1f);
        Vector3 camera = Camera.main.transform.position;
        // The camera keeps x at 25 while it tracks the train's z.
        Assert.Equal(25, camera.x, 1);
        Assert.Equal(Train.transform.position.z, camera.z, 3);
        Assert.Contains("Main Camera: active at " + camera, Run("show Main Camera"));
    }

    [Fact]
    public void TheHudShowsTheDistanceLeftTheProgressAndTheFrameRate()
    {
        StartLevel(1, 1);
        Run("wait 0.1");
        Lay(1, RailCreator.railType.railStraight1x5, -2.5f, -2.5f);
        Run("press SpeedUp", "wait 6");
        float z = Train.transform.position.z;
        Assert.InRange(z, 1, 2.5f);
        // The label shows ten metres per unit left to z = 11, rounded, so at z = 2 it reads 90m.
        Assert.Equal(((11 - z) * 10).ToString("0") + "m", Get<UILabel>("Distance").text);
        // The bar reads the meter as it stood before this frame's move.
        Assert.InRange(Get<UISprite>("Locomotive").transform.localPosition.x, 500 * (z - 0.03f) / 11, 500 * z / 11);
        Assert.Equal("60.00", Engine.GuiText(GameObject.Find("FpsCounter")));
    }

    [Fact]
    public void WhereTheTrackEndsTheTrainExplodesAndTheFailureWindowOffersRetryAndLevelSelect()
    {
        StartLevel(1, 1);
        // With no piece laid, the train runs off the start rail within 10.5 s. Pause and SpeedUp
        // are gone at once, but the failure window waits one more second.
        Run("wait 10.5");
        Assert.Contains("GameOver", output.ToString());
        Assert.True(Train.explosion.activeSelf);
        Assert.Null(GameObject.Find("Pause"));
        Assert.Null(GameObject.Find("SpeedUp"));
        Assert.Null(GameObject.Find("Failure"));
        Run("wait 1");
        Assert.True(GameObject.Find("Failure"));
        Assert.Null(GameObject.Find("Success"));
        Assert.True(Get<UITexture>("AdvertContainer").enabled && Get<UIButton>("AdvertContainer").enabled);

        string printed = Run("click Retry");
        Assert.Contains("OnPresentScreenInterstitial", printed);
        Assert.Contains("Level id: 1", printed);
        // The 10.5 s run plus the 1 s delay is why 11.5 s is enough for the retried level to fail
        // again and offer LevelSelect.
        Run("wait 11.5", "click LevelSelect");
        Assert.True(GameObject.Find("btn0"));
    }

    [Fact]
    public void AnObstacleRightBehindTheStartRailDoesNotStopTheTrain()
    {
        // This board has a stone on the cell (-2, -8), just behind the start rail.
        UnityEngine.Random.seed = 7;
        StartLevel(1, 1);
        Run("wait 2");
        // The o && check skips obstacles that have already been destroyed.
        Assert.Contains(ObstaclesController.obstacles, o => o && o.transform.position == new Vector3(-2, 0, -8));
        Assert.False(Train.explosion.activeSelf);
        Assert.True(Train.transform.position.z > -6.6f);
    }

    // Level 0 with its finish brought to z = 4, with straights laid to it.
    void RunToTheFinish(int level, int progress)
    {
        StartLevel(level, progress);
        // Set after StartLevel and before the first wait, so the straights laid from z = -2.5 and
        // 3.5 reach the finish.
        Get<LevelGenerator>("Level").levels[level].distanceToFinishLine = 4;
        Run("wait 0.1");
        Lay(1, RailCreator.railType.railStraight1x5, -2.5f, -2.5f);
        Lay(2, RailCreator.railType.railStraight1x2, -2.5f, 3.5f);
        Run("press SpeedUp", "wait 9", "up");
    }

    [Fact]
    public void TheFinishLineSavesProgressAndShowsWhatTheNextLevelUnlocks()
    {
        // Stored progress 5 is ahead of level 0, so saving keeps 5 while the current level id
        // moves to 1.
        RunToTheFinish(0, 5);
        Assert.Equal(1, LevelGenerator.levelId);
        Assert.Equal(5, PlayerPrefs.GetInt("levelId", 0));
        Assert.True(GameObject.Find("Success"));
        Assert.Equal("You have unlocked the third rail slot!", Get<UILabel>("BonusInfo").text);
        Assert.Equal("left-right-23", Get<UISprite>("BonusRail").spriteName);
        Assert.True(GameObject.Find("BonusRail"));
        Assert.Null(GameObject.Find("BonusFire"));

        string printed = Run("click Next");
        Assert.Contains("OnPresentScreenInterstitial", printed);
        Assert.Contains("Level id: 1", printed);
    }

    [Fact]
    public void AfterTheLastLevelTheClosingMessageShowsAndNextGoesToTheMenu()
    {
        RunToTheFinish(19, 19);
        // Finishing level 19 with progress 19 stores 20.
        Assert.Equal(20, PlayerPrefs.GetInt("levelId", 0));
        Assert.StartsWith("You have finished the game!", Get<UILabel>("BonusInfo").text);
        Assert.Null(GameObject.Find("SuccessContainer"));
        Assert.Null(GameObject.Find("LevelCompleted"));
        Run("click Next");
        Assert.True(GameObject.Find("btn0"));
    }
}
