/*
 * Checks the advert features of the main menu, which each test loads fresh: the interstitial
 * requested at start and again after a failure, the in-house advert texture and its click, the
 * store page that the more-games button opens on each platform, and the Ads object kept across
 * scene loads. Each check reads the text printed by the game and by the stubs, such as the logged
 * OpenURL calls.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class AdvertTests : GameTest
{
    public AdvertTests()
    {
        Engine.LoadScene("MainMenu");
    }

    [Fact]
    public void AnInterstitialIsLoadedAtStartAndAgainAfterAFailure()
    {
        // Right after the menu loads, exactly one successful interstitial load has been printed.
        Assert.Equal("AdmobAdListener - OnReceiveAdInterstitial() Fired.\n", output.ToString());
        // A simulated failure must print its error and be followed by a new load.
        AdmobAdAgent.FailInterstitial("No fill");
        Assert.EndsWith("OnFailedToReceiveAdInterstitial() Fired. Error: No fill\nAdmobAdListener - OnReceiveAdInterstitial() Fired.\n", output.ToString());
    }

    [Fact]
    public void TheInHouseAdvertFillsTheContainerWhoseClickOpensItsAddress()
    {
        Run("wait 0.1");
        Assert.Equal(512, Get<UITexture>("AdvertContainer").mainTexture.width);
        Assert.Equal("OpenURL: http://localhost/ias/advert/1\n", Run("click AdvertContainer"));

        // Back in the menu from a level, the kept advert object asks again.
        Run("click btn0", "wait 0.1");
        Get<LevelCompletedWindowController>("LevelWindow").OnClickLevelSelect();
        Run("wait 0.1");
        Assert.True(GameObject.Find("btn0"));
        Assert.NotNull(Get<UITexture>("AdvertContainer").mainTexture);
    }

    [Fact]
    public void MoreGamesOpensThePublishersStorePageForThePlatform()
    {
        Assert.Contains("OpenURL: https://play.google.com/", Run("click MoreGames"));
        // On Android the store depends on a private flag, so reflection sets it to reach the other
        // store branch.
        typeof(DefaultAd).GetField("m_isAmazon", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Get<DefaultAd>("MoreGames"), true);
        Assert.Contains("OpenURL: amzn://", Run("click MoreGames"));
        Application.platform = RuntimePlatform.IPhonePlayer;
        Assert.Contains("OpenURL: https://itunes.apple.com/", Run("click MoreGames"));
        Application.platform = RuntimePlatform.WP8Player;
        Assert.Contains("OpenURL: http://www.windowsphone.com/", Run("click MoreGames"));
        Application.platform = RuntimePlatform.WindowsPlayer;
        // A desktop platform opens no page, so nothing is printed.
        Assert.Equal("", Run("click MoreGames"));
    }

    [Fact]
    public void TheAdsObjectLivesOnThroughLoadsAndItsCopyIsRemoved()
    {
        GameObject ads = GameObject.Find("Ads");
        Run("click btn0", "wait 0.1");
        Assert.Same(ads, Engine.Objects.Single(go => go.name == "Ads"));
        Assert.True(ads);
    }
}
