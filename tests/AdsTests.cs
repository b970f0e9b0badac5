/*
 * Checks the ads script in scenes that Host builds: banner and interstitial with and without
 * RemoveAds, the rewarded video in the garage and elsewhere, and the offline and failed-load
 * paths. Each test returns at once when Run.Elsewhere() is true. Timing rests on Ad.Load ending
 * one second of game time after LoadAd, so a wait of 1.2 lets a pending load finish.
 */
using System;
using System.Linq;
using System.Threading;
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class AdsTests
{
    /// <summary>
    /// 1.2 exceeds the one-second load, so a load begun at start-up has ended by the return.
    /// </summary>
    static GoogleMobileAdsDemoScript Loaded(string scene)
    {
        Run.Start(scene);
        Run.Frames(1.2f);
        return GoogleMobileAdsDemoScript.instance;
    }

    [Fact]
    public void StartKeepsOneAdsObjectAcrossScenesLoadsTheAdsAndChecksFirebase()
    {
        if (Run.Elsewhere())
        {
            return;
        }
        GoogleMobileAdsDemoScript ads = Loaded("Garage");
        // The second Build unloads whatever DontDestroyOnLoad did not keep and adds a fresh ads
        // object; the checks below pass only if the first one survives as the single instance.
        Host.Build("Level1");
        MonoBehaviour.RunFrame(0.1f);
        Assert.Same(ads, GoogleMobileAdsDemoScript.instance);
        Assert.Same(ads, Assert.Single(Object.FindObjectsOfType(typeof(GoogleMobileAdsDemoScript))));
        Assert.True(ads.bannerflag && ads.rewardBasedVideo.IsLoaded());
        // SpinUntil waits up to 5000 ms of real time without running frames, so the firebase key
        // must get set off the frame loop.
        Assert.True(SpinWait.SpinUntil(() => PlayerPrefs.GetInt("firebase", 0) == 1, 5000));
    }

    [Fact]
    public void BannerShowsAndHidesOnceLoadedAndNeverWithAdsRemoved()
    {
        if (Run.Elsewhere())
        {
            return;
        }
        Run.Start("Garage");
        GoogleMobileAdsDemoScript ads = GoogleMobileAdsDemoScript.instance;
        Assert.Equal("", Run.Output(ads.showBanner));
        Run.Frames(1.2f);
        Assert.Equal("Banner shown\nBanner hidden\n", Run.Output(() => { ads.showBanner(); ads.hideBanner(); }));
        PlayerPrefs.SetInt("RemoveAds", 1);
        Assert.Equal("", Run.Output(() => { ads.showBanner(); ads.hideBanner(); }));
    }

    [Fact]
    public void InterstitialShowsWhenLoadedIsRequestedAgainOnCloseAndNeverWithAdsRemoved()
    {
        if (Run.Elsewhere())
        {
            return;
        }
        GoogleMobileAdsDemoScript ads = Loaded("Garage");
        string shown = Run.Output(ads.ShowInterstitial);
        Assert.Contains("HandleInterstitialOpened", shown);
        Assert.Contains("HandleInterstitialClosed", shown);
        // Open cleared loaded, so a show right after must report not ready until another load
        // ends.
        Assert.Contains("Interstitial is not ready yet", Run.Output(ads.ShowInterstitial));
        Run.Frames(1.2f);
        PlayerPrefs.SetInt("RemoveAds", 1);
        Assert.Equal("", Run.Output(ads.ShowInterstitial));
        // Back at 0, the interstitial loaded during the 1.2 wait shows again.
        PlayerPrefs.SetInt("RemoveAds", 0);
        Assert.Contains("HandleInterstitialOpened", Run.Output(ads.ShowInterstitial));
    }

    [Fact]
    public void RewardedVideoInTheGarageGivesCoinsAndPutsTheParticleUnderTheCamera()
    {
        if (Run.Elsewhere())
        {
            return;
        }
        GoogleMobileAdsDemoScript ads = Loaded("Garage");
        ads.ShowRewardBasedVideo();
        // 1000 is the fixed Amount that RewardBasedVideoAd.Show reports.
        Assert.Equal("Congratulations !!!\n You get 1000 Coin Reward", Message.Instent.messageText.text);
        Assert.Equal(1000, PlayerPrefs.GetInt("Money", 0));
        Transform particle = Object.FindObjectsOfType(typeof(Transform)).Cast<Transform>().Single(t => t.parent == Camera.main.transform);
        Assert.Equal(new Vector3(0f, 1.30f, 1.84f), particle.localPosition);
        // Quaternion compares its Euler angles as they are, so the z angle must be exactly 180.
        Assert.Equal(Quaternion.Euler(0, 0, 180f), particle.rotation);
        Assert.False(InputSystem.instance.levelFailedPanel.activeSelf);
        Run.Frames(1.2f);
        Assert.True(ads.rewardBasedVideo.IsLoaded());
    }

    [Fact]
    public void RewardedVideoElsewhereResetsTheCarAndAClosedUnwatchedVideoFailsTheLevel()
    {
        if (Run.Elsewhere())
        {
            return;
        }
        GoogleMobileAdsDemoScript ads = Loaded("Level1");
        InputSystem.instance.savePoint.position = new Vector3(1f, 2f, 3f);
        ads.ShowRewardBasedVideo();
        Assert.Equal(new Vector3(1f, 2f, 3f), InputSystem.instance.car.position);
        Assert.False(InputSystem.instance.levelFailedPanel.activeSelf);
        Assert.Equal(0, PlayerPrefs.GetInt("Money", 0));
        // Clearing rewaded_flag before calling the close handler directly stands for a video
        // closed without its reward.
        ads.rewaded_flag = false;
        ads.HandleRewardBasedVideoClosed(null, EventArgs.Empty);
        Assert.True(InputSystem.instance.levelFailedPanel.activeSelf);
    }

    [Fact]
    public void RewardedVideoNotReadyShowsThePanelThenOfflineHidesItWithAMessage()
    {
        if (Run.Elsewhere())
        {
            return;
        }
        Run.Start("Garage");
        GoogleMobileAdsDemoScript.instance.ShowRewardBasedVideo();
        Assert.True(MainUtility.instance.watchVideoPanel.activeSelf && MainUtility.instance.watchVideoPanel_loader.activeSelf);
        Assert.True(SpinWait.SpinUntil(() =>
        {
            // Zero-second frames leave game time still, so a WaitForSeconds never ends here; only
            // a WWW or a plain yield moves on, and the 20000 ms limit gives a request time to
            // fail.
            MonoBehaviour.RunFrame(0f);
            return !MainUtility.instance.watchVideoPanel.activeSelf;
        }, 20000));
        Assert.Equal("Please check your internet connection.", Message.Instent.messageText.text);
    }

    [Fact]
    public void WaitForVideoAsksAgainAfterAFailedLoadAndOffersTheVideoOnceItHasLoaded()
    {
        if (Run.Elsewhere())
        {
            return;
        }
        // Set before Run.Start so the first rewarded-video load is the one that fails; Load then
        // clears it.
        RewardBasedVideoAd.Instance.failNext = true;
        Run.Start("Garage");
        GoogleMobileAdsDemoScript ads = GoogleMobileAdsDemoScript.instance;
        ads.StartCoroutine(ads.waitForVideo());
        Run.Frames(1.2f);
        Assert.False(MainUtility.instance.watchVideoBtn.activeSelf);
        // The further 1.6 gives a load asked after the failure time to end, after which the offer
        // text and button appear.
        Run.Frames(1.6f);
        Assert.Equal("Watch full video and get 1000 coin.", MainUtility.instance.videoMsg.text);
        Assert.True(MainUtility.instance.watchVideoBtn.activeSelf);
    }
}
