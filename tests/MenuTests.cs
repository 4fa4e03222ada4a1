/*
 * Drives the main menu scene through Run commands. One test stores progress, opens the level list,
 * checks that only reached levels respond and are tinted, and then starts a reached level. The
 * other toggles the sound button twice.
 */
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void WithProgressPlayOpensTheLevelsWhereOnlyReachedLevelsTakeAClick()
    {
        // Stored progress of 3 makes lvl3 the last reached level, so lvl4 is the first level that
        // must refuse a touch.
        PlayerPrefs.SetInt("levelId", 3);
        Engine.LoadScene("MainMenu");
        Run("click btn0");
        Assert.True(GameObject.Find("Levels"));
        // At once: the touch is judged in the frame that starts the level buttons.
        Assert.Equal("lvl4 cannot be touched\n", Run("click lvl4"));
        Assert.Equal(new Color(251 / 255f, 225 / 255f, 20 / 255f, 1), Get<MenuButtonController>("lvl3").transform.GetChild(0).GetComponent<UILabel>().color);
        Assert.Equal(Color.white, Get<MenuButtonController>("lvl4").transform.GetChild(0).GetComponent<UILabel>().color);

        AudioSource sound = Get<AudioSource>("lvl2");
        string printed = Run("click lvl2");
        Assert.True(sound.isPlaying);
        Assert.Contains("OnPresentScreenInterstitial", printed);
        Assert.Contains("Level id: 2", printed);
        Assert.True(GameObject.Find("Train"));
    }

    [Fact]
    public void TheSoundButtonSwitchesTheSoundOffAndOn()
    {
        Engine.LoadScene("MainMenu");
        // Each click flips both the sprite and AudioListener.pause, so two clicks return to the
        // starting state.
        Run("click Sound");
        Assert.Equal("sound_off", Get<UISprite>("Sound").spriteName);
        Assert.True(AudioListener.pause);
        Run("click Sound");
        Assert.Equal("sound_on", Get<UISprite>("Sound").spriteName);
        Assert.False(AudioListener.pause);
    }
}
