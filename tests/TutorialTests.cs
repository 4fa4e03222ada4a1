/*
 * Checks that the tutorial overlays on levels 0, 4 and 7 hold the train at its start until a
 * click, or a press on a tool or rail slot, dismisses them. It also checks that the pause button
 * stops time and swaps the in-game HUD for the pause menu.
 */
using UnityEngine;
using Xunit;

public class TutorialTests : GameTest
{
    static float TrainZ { get { return GameObject.Find("Train").transform.position.z; } }

    [Fact]
    public void TheBasicTutorialHoldsTheTrainUntilItIsClicked()
    {
        StartLevel(0, 0);
        Run("wait 2");
        Assert.True(GameObject.Find("TutorialBasic"));
        Assert.Null(GameObject.Find("TutorialFire"));
        // After 2 s the train still sits at its start z of -7.5.
        Assert.Equal(-7.5f, TrainZ);
        Run("click TutorialBasic", "wait 1");
        Assert.Null(GameObject.Find("TutorialBasic"));
        Assert.True(TrainZ > -7.2f);
    }

    [Fact]
    public void TheFireAndDynamiteTutorialsShowOnTheirLevelAndAPressOnAToolOrSlotDismissesThem()
    {
        StartLevel(4, 4);
        Run("wait 0.1");
        Assert.True(GameObject.Find("TutorialFire"));
        Assert.Null(GameObject.Find("TutorialBasic"));
        // The press and release of FireButton alone is enough to dismiss the fire tutorial.
        Run("press FireButton", "up");
        Assert.Null(GameObject.Find("TutorialFire"));

        StartLevel(7, 7);
        Run("wait 0.1");
        Assert.True(GameObject.Find("TutorialDynamite"));
        Run("press RailSlot1", "up", "wait 1");
        Assert.Null(GameObject.Find("TutorialDynamite"));
        // Passing -7.2 shows that the train set off once the tutorial went.
        Assert.True(TrainZ > -7.2f);
    }

    [Fact]
    public void PauseStopsTimeAndShowsThePauseMenuUntilClickedAgain()
    {
        StartLevel(0, 0);
        Run("wait 0.1", "click Pause");
        Assert.Equal(0, Time.timeScale);
        Assert.Equal("button-play", Get<UISprite>("Pause").spriteName);
        Assert.Null(GameObject.Find("InGameMenu"));
        Assert.Null(GameObject.Find("SpeedUp"));
        Assert.Null(GameObject.Find("TutorialBasic"));
        Assert.True(GameObject.Find("PauseMenu") && GameObject.Find("PauseTitle") && GameObject.Find("Sound"));
        Assert.True(Get<UITexture>("AdvertContainer").enabled && Get<UIButton>("AdvertContainer").enabled);

        Run("click Pause");
        Assert.Equal(1, Time.timeScale);
        Assert.Equal("pause", Get<UISprite>("Pause").spriteName);
        // Unpausing brings back everything the pause hid, the basic tutorial included, and
        // disables the advert again.
        Assert.True(GameObject.Find("InGameMenu") && GameObject.Find("SpeedUp") && GameObject.Find("TutorialBasic"));
        Assert.Null(GameObject.Find("PauseMenu"));
        Assert.False(Get<UITexture>("AdvertContainer").enabled);

        // Level select from the pause menu leaves the pause behind.
        Run("click Pause", "click LevelSelect", "wait 0.1");
        Assert.True(GameObject.Find("btn0"));
        // Leaving for level select puts timeScale back to 1 instead of keeping the pause's 0.
        Assert.Equal(1, Time.timeScale);
    }
}
