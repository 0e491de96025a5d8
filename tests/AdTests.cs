/*
 * Drives the ad features through Play: the rewarded video offered from the menu, the video forced
 * after a game over, the interstitial used when no video is ready, and the banner. The tests check
 * the dialogs, the coin counts and what the ad libraries write to EngineHost.Output. The
 * GAME_NETWORK, GAME_AD_AVAILABLE and GAME_AD_WATCHED settings decide whether the device is
 * online, whether a video is ready and whether it is watched to its end. A test may change one of
 * them mid-run, because the next Play.Start clears all three.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

public class AdTests
{
    [Fact]
    public void RewardedVideoFromTheMenuAddsCoinsWhenWatchedToTheEnd()
    {
        Play.Start();
        Play.Do("MainPanel OnVideoAdClick");
        Assert.Equal(Says.VideoAdAsk, Play.Dialog);
        Assert.True(Play.Shown("NoBtn"));
        Play.Do("YesBtn OnPositiveButtonClick", "wait 0.1");
        // The reward dialog ends in the amount, 20. After OK the counter shows it, and the last
        // output line is the purchase sound.
        Assert.Equal(Says.VideoAdCompleted + "20", Play.Dialog);
        Play.Do("OkBtn OnPositiveButtonClick");
        Assert.Equal("20", Play.Text("CoinCount"));
        Assert.EndsWith("[audio] purchase\n", Play.Output);
    }

    [Fact]
    public void AVideoClosedEarlyOrMissingOrOfflineGivesNoCoins()
    {
        // GAME_AD_WATCHED=early closes the video before its end, so the canceled dialog shows and
        // the player keeps 0 coins.
        Play.Start("GAME_AD_WATCHED=early");
        Play.Do("MainPanel OnVideoAdClick", "YesBtn OnPositiveButtonClick", "wait 0.1");
        Assert.Equal(Says.VideoAdCanceled, Play.Dialog);
        Play.Do("OkBtn OnPositiveButtonClick");
        Assert.Equal(0, ShopManager.Instance.CoinCount);

        // Same run, now offline: the same button gives the no-internet dialog instead of the
        // offer.
        Environment.SetEnvironmentVariable("GAME_NETWORK", "none");
        Play.Do("MainPanel OnVideoAdClick");
        Assert.Equal(Says.NoInternet, Play.Dialog);

        // A fresh run with no ad available gives the no-video dialog, and the coins still stay at
        // 0.
        Play.Start("GAME_AD_AVAILABLE=no");
        Play.Do("MainPanel OnVideoAdClick");
        Assert.Equal(Says.NoVideoAvailable, Play.Dialog);
        Assert.Equal(0, ShopManager.Instance.CoinCount);
    }

    [Fact]
    public void AvailabilityIsAnnouncedOnlyWhenItChangesAndAShownVideoIsFollowedByANewRequest()
    {
        var announced = new List<bool>();
        // The event is static on AdManager, so the listener is removed in finally; otherwise it
        // would keep adding to this list in later tests.
        AdManager.onVideoAdAvailabilityChange listener = available => announced.Add(available);
        AdManager.OnVideoAdAvailabilityChangeEvent += listener;
        try
        {
            Play.Start();
            AdManager.Instance.CheckAllVideoAdAvailability();
            Assert.Equal(new[] { true }, announced);
            Play.Do("MainPanel OnVideoAdClick", "YesBtn OnPositiveButtonClick", "wait 0.1");
            // Showing the video announces false, and the request that follows announces true
            // again. The two requests counted are the one at start and the one after the video.
            Assert.Equal(new[] { true, false, true }, announced);
            Assert.Equal(2, Play.Count("[tapsell] request an ad"));
        }
        finally { AdManager.OnVideoAdAvailabilityChangeEvent -= listener; }
    }

    [Fact]
    public void ARequestWithNoAdIsAskedAgainAfterThirtySeconds()
    {
        // The request at start finds no ad. After 25 s there is still one request; at 30 s a
        // second request is made, and it finds an ad because GAME_AD_AVAILABLE is now yes.
        Play.Start("GAME_AD_AVAILABLE=no");
        Play.Do("wait 25");
        Assert.Equal(1, Play.Count("[tapsell] request an ad"));
        Environment.SetEnvironmentVariable("GAME_AD_AVAILABLE", "yes");
        Play.Do("wait 5");
        Assert.Equal(2, Play.Count("[tapsell] request an ad"));
        Assert.True(AdManager.Instance.IsVideoAvailable());
    }

    [Fact]
    public void AfterAGameOverTheForcedVideoRunsAndItsCoinsAreAddedInTheGame()
    {
        Play.Start();
        // The 60 s wait lets the forced ad's delay pass before the game over. The next test shows
        // that a game over without that wait shows no ad.
        Play.Do("wait 60", "MainPanel OnPlayClick", "Level0 OnLevelBtnClick 0", "wait 1");
        Play.LoseRound();
        // The forced video is shown with back disabled. Its 20 coins reach the in-game counter
        // while the game over dialog stays up.
        Assert.Contains("[tapsell] showing ad1 (back disabled)", Play.Output);
        Assert.Equal(Says.VideoAdCompleted + "20", Play.Dialog);
        Play.Do("OkBtn OnPositiveButtonClick");
        Assert.Equal("20", Play.Text("CoinCount"));
        Assert.True(Play.Shown("GameOverDialog"));
    }

    [Fact]
    public void TheForcedAdWaitsForItsDelayAndSkipsPlayersWhoBought()
    {
        Play.Start();
        Play.Do("MainPanel OnPlayClick", "Level0 OnLevelBtnClick 0", "wait 1");
        Play.LoseRound();
        Play.Do("GameOverDialog OnResetBtnClick", "wait 60");
        var shop = ShopManager.Instance;
        // Each of the three purchase flags is set for one lost round and then cleared. None of
        // those rounds shows an ad; the fourth round, with every flag clear and the delay long
        // past, shows one.
        foreach (Action<bool> bought in new Action<bool>[] { b => shop.IsAllLevelPurchased = b, b => shop.IsNewAllLevelPurchased = b, b => shop.IsCoinPackagePurchased = b })
        {
            bought(true);
            Play.LoseRound();
            bought(false);
            Play.Do("GameOverDialog OnResetBtnClick");
        }
        Assert.Equal(0, Play.Count("[tapsell] showing"));
        Play.LoseRound();
        Assert.Equal(1, Play.Count("[tapsell] showing"));
    }

    [Fact]
    public void WithNoVideoTheForcedAdIsTheInterstitialAndTheNextIsPrepared()
    {
        Play.Start("GAME_AD_AVAILABLE=no");
        Play.Do("wait 60", "MainPanel OnPlayClick", "Level0 OnLevelBtnClick 0", "wait 1");
        // With no video, one interstitial is prepared by the time the round runs. The lost round
        // shows it, and a second prepare follows within a second.
        Assert.Equal(1, Play.Count("prepareInterstitial(ir.adad.client.InterstitialAdListener)"));
        Play.LoseRound();
        Assert.Contains("showInterstitial(com.unity3d.player.UnityPlayer.currentActivity)", Play.Output);
        Play.Do("wait 1");
        Assert.Equal(2, Play.Count("prepareInterstitial(ir.adad.client.InterstitialAdListener)"));
    }

    [Fact]
    public void TheBannerIsMadeAtStartAndShownOrHiddenOnCall()
    {
        Play.Start();
        Assert.Contains("initializeAdad(com.unity3d.player.UnityPlayer.currentActivity)", Play.Output);
        Assert.Contains("createBannerAds(com.unity3d.player.UnityPlayer.currentActivity, center, bottom, ir.adad.client.AdListener)", Play.Output);
        AdManager.Instance.SetShow(false);
        Assert.EndsWith("disableBannerAds()\n", Play.Output);
        AdManager.Instance.SetShow(true);
        Assert.EndsWith("enableBannerAds()\n", Play.Output);
        // With BannerOnTop set, calling CreateBanner again passes top instead of bottom as the
        // vertical place.
        AdManager.Instance.BannerOnTop = true;
        AdManager.Instance.CreateBanner();
        Assert.EndsWith("center, top, ir.adad.client.AdListener)\n", Play.Output);
    }
}
