/*
 * Keeps one ad controller alive across scenes. At start it loads a bottom banner, an interstitial
 * and a rewarded video, and it reloads each ad after it closes or, on demand, after a failed load.
 * interstitial_flag and rewardBasedVideo_flag are set when a load is requested and cleared only by
 * the failure handlers, so the show methods re-request only after a failure. When a rewarded video
 * is not ready, two coroutines first probe the network and then poll every half second, driving
 * the MainUtility panel. The rewarded and closed handlers share rewaded_flag to choose between
 * granting coins, resuming from a save point and failing the level.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using System;

using Firebase;
using Firebase.Analytics;

using GoogleMobileAds.Api;

public class GoogleMobileAdsDemoScript : MonoBehaviour
{
    /// <summary>
    /// bannerflag becomes true only when the banner finishes loading, and showBanner and hideBanner
    /// do nothing before that.
    /// </summary>
    public bool bannerflag = false, rateUsPOpUp = false;
    /// <summary>
    /// Holds the enumerator passed to StartCoroutine, so the same object can be handed to
    /// StopCoroutine.
    /// </summary>
    public IEnumerator checkConnection;
    public IEnumerator waitVideo;
    /// <summary>
    /// Cleared just before a rewarded video is shown and set by HandleRewardBasedVideoRewarded.
    /// HandleRewardBasedVideoClosed reads it to tell a rewarded viewing from one closed without a
    /// reward.
    /// </summary>
    public bool rewaded_flag;
    /// <summary>
    /// Singleton reference, assigned in Start by the first copy that survives.
    /// </summary>
    public static GoogleMobileAdsDemoScript instance;
    public static string OutputMessage
    {
        set { outputMessage = value; }
    }
    /// <summary>
    /// True from the moment an interstitial load is requested. Only HandleInterstitialFailedToLoad
    /// clears it, and that is what lets ShowInterstitial start a new request.
    /// </summary>
    public bool interstitial_flag = false;
    /// <summary>
    /// Same rule as interstitial_flag for the rewarded video: raised by RequestRewardBasedVideo and
    /// cleared only by HandleRewardBasedVideoFailedToLoad.
    /// </summary>
    public bool rewardBasedVideo_flag = false;
    private BannerView bannerView;
    private InterstitialAd interstitial;
    public RewardBasedVideoAd rewardBasedVideo;
    /// <summary>
    /// Exponentially smoothed frame time, updated in Update.
    /// </summary>
    private float deltaTime = 0.0f;
    static string outputMessage = string.Empty;
    void Awake()
    {
        // A copy created while instance is already set removes its whole GameObject, so only one
        // set of ad objects and handlers exists.
        if (instance != null)
        {
            Destroy(gameObject);
        }

    }
    // Use this for initialization

    public void Start()
    {
        // DontDestroyOnLoad keeps the ads and their event subscriptions across scene changes.
        instance = this;
        DontDestroyOnLoad(gameObject);

        MobileAds.SetiOSAppPauseOnBackground(true);

        // The rewarded video is a shared plugin instance, so its handlers are attached once here
        // rather than per request. They are attached before the first load below so that the
        // load's events reach them.
        rewardBasedVideo = RewardBasedVideoAd.Instance;

        // Called when an ad request has successfully loaded.
        rewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
        // Called when an ad request failed to load.
        rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
        // Called when an ad is shown.
        rewardBasedVideo.OnAdOpening += HandleRewardBasedVideoOpened;
        // Called when the ad starts to play.
        rewardBasedVideo.OnAdStarted += HandleRewardBasedVideoStarted;
        // Called when the user should be rewarded for watching a video.
        rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
        // Called when the ad is closed.
        rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
        // Called when the ad click caused the user to leave the application.
        rewardBasedVideo.OnAdLeavingApplication += HandleRewardBasedVideoLeftApplication;
        RequestInterstitial();
        RequestRewardBasedVideo();
        RequestBanner();
        // The Firebase check runs asynchronously and stores its result as 1 or 0 under the
        // "firebase" PlayerPrefs key.
        FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task =>
        {
            DependencyStatus dependencyStatus = task.Result;
            if (dependencyStatus == DependencyStatus.Available)
            {
                PlayerPrefs.SetInt("firebase", 1);
            }
            else
            {
                PlayerPrefs.SetInt("firebase", 0);
                Debug.LogError(System.String.Format(
                  "Could not resolve all Firebase dependencies: {0}", dependencyStatus));
            }
        });
    }

    public void Update()
    {
        // Moves deltaTime one tenth of the way toward the latest frame time. From 0.020 with a
        // 0.030 frame it becomes 0.020 + 0.001 = 0.021, so a single slow frame changes it only
        // slightly.
        deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
    }

    /// <summary>
    /// Every banner, interstitial and rewarded request is built here, so all three ad types share
    /// the same keyword, targeting and extra parameters.
    /// </summary>
    private AdRequest CreateAdRequest()
    {

        return new AdRequest.Builder().AddKeyword("game")
                .SetGender(Gender.Male)
                .SetBirthday(new DateTime(1985, 1, 1))
                .TagForChildDirectedTreatment(false)
                .AddExtra("color_bg", "9B30FF")
                .Build();
    }
    private void RequestBanner()
    {
        string adUnitId = "YOUR_BANNER_AD_UNIT_ID";
        // Any previous banner is destroyed before a new one is created, so repeated calls leave
        // one banner object.
        if (bannerView != null)
        {
            bannerView.Destroy();
        }
        bannerView = new BannerView(adUnitId, AdSize.SmartBanner, AdPosition.Bottom);

        // Called when an ad request has successfully loaded.
        bannerView.OnAdLoaded += HandleAdLoaded;
        // Called when an ad request failed to load.
        bannerView.OnAdFailedToLoad += HandleAdFailedToLoad;
        // Called when an ad is clicked.
        bannerView.OnAdOpening += HandleAdOpened;
        // Called when the user returned from the app after an ad click.
        bannerView.OnAdClosed += HandleAdClosed;
        // Called when the ad click caused the user to leave the application.
        bannerView.OnAdLeavingApplication += HandleAdLeftApplication;
        bannerView.LoadAd(CreateAdRequest());
        // The banner is loaded and then hidden at once, and it becomes visible only through
        // showBanner.
        bannerView.Hide();
    }
    public void showBanner()
    {
        // Both conditions must hold: RemoveAds becomes 1 after the remove-ads purchase, and
        // bannerflag prevents acting on a banner that has not loaded yet.
        if (PlayerPrefs.GetInt("RemoveAds", 0) == 0 && bannerflag)
        {
            bannerView.Show();
        }
    }
    public void hideBanner()
    {
        if (PlayerPrefs.GetInt("RemoveAds", 0) == 0 && bannerflag)
        {
            bannerView.Hide();
        }
    }
    private void RequestInterstitial()
    {
        // The flag is raised before loading so that ShowInterstitial does not issue a second
        // request while this one is pending.
        interstitial_flag = true;
        string adUnitId = "YOUR_INTERSTITIAL_AD_UNIT_ID";
        if (interstitial != null)
        {
            interstitial.Destroy();
        }
        interstitial = new InterstitialAd(adUnitId);
        interstitial.OnAdLoaded += HandleInterstitialLoaded;
        interstitial.OnAdFailedToLoad += HandleInterstitialFailedToLoad;
        interstitial.OnAdOpening += HandleInterstitialOpened;
        interstitial.OnAdClosed += HandleInterstitialClosed;
        interstitial.OnAdLeavingApplication += HandleInterstitialLeftApplication;
        interstitial.LoadAd(CreateAdRequest());
    }

    private void RequestRewardBasedVideo()
    {
        rewardBasedVideo_flag = true;
        string adUnitId = "YOUR_REWARDED_VIDEO_AD_UNIT_ID";
        // Unlike the banner and the interstitial, the same rewarded object is reused and only a
        // new load is issued.
        this.rewardBasedVideo.LoadAd(CreateAdRequest(), adUnitId);
    }

    public void ShowInterstitial()
    {
        if (PlayerPrefs.GetInt("RemoveAds", 0) == 0)
        {
            if (this.interstitial.IsLoaded())
            {
                this.interstitial.Show();
            }
            else
            {
                if (!interstitial_flag)
                {
                    RequestInterstitial();
                }
                print("Interstitial is not ready yet");
            }
        }
    }
    public void ShowRewardBasedVideo()
    {
        if (this.rewardBasedVideo.IsLoaded())
        {
            // Reset before showing so that the close handler sees true only if this viewing
            // granted a reward.
            rewaded_flag = false;
            this.rewardBasedVideo.Show();
        }
        else
        {
            if (!rewardBasedVideo_flag)
            {
                RequestRewardBasedVideo();
            }
            // Opens the waiting panel with only the spinner visible until the connectivity check
            // finishes.
            MainUtility.instance.watchVideoPanel.SetActive(true);
            MainUtility.instance.watchVideoPanel_loader.SetActive(true);
            MainUtility.instance.watchVideoBtn.SetActive(false);
            MainUtility.instance.videoMsg.gameObject.SetActive(false);
            MainUtility.instance.Video_loader.gameObject.SetActive(false);

            checkConnection = CheckConnectionVideo();
            StartCoroutine(checkConnection);

            print("Reward based video ad is not ready yet");

        }

    }

    public IEnumerator CheckConnectionVideo()
    {
        // Fetches a web page purely as a reachability test. Any error hides the panel and tells
        // the player to check the connection.
        WWW www = new WWW("https://google.com");
        yield return www;
        if (www.error != null)
        {
            MainUtility.instance.watchVideoPanel.SetActive(false);
            Message.Instent.Show("Please check your internet connection.");
        }
        else
        {
            MainUtility.instance.watchVideoPanel_loader.SetActive(false);
            MainUtility.instance.Video_loader.gameObject.SetActive(true);
            MainUtility.instance.videoMsg.gameObject.SetActive(true);
            if (!rewardBasedVideo_flag)
            {
                RequestRewardBasedVideo();
            }
            MainUtility.instance.videoMsg.text = "Video Ad not ready to show yet.\nPlease wait...";

            // Hands over to waitForVideo, which keeps the waiting message up until an ad becomes
            // available.
            waitVideo = waitForVideo();
            StartCoroutine(waitVideo);

        }
        www.Dispose();

    }
    public IEnumerator waitForVideo()
    {
        // Polls every 0.5 seconds and ends only once an ad is loaded, re-requesting after each
        // failed load. With no ad available it keeps running until stopped through waitVideo.
        while (true)
        {
            if (this.rewardBasedVideo.IsLoaded())
            {
                MainUtility.instance.Video_loader.gameObject.SetActive(false);
                MainUtility.instance.videoMsg.text = "Watch full video and get 1000 coin.";
                MainUtility.instance.watchVideoBtn.SetActive(true);
                break;
            }
            if (!rewardBasedVideo_flag)
            {
                RequestRewardBasedVideo();
            }
            yield return new WaitForSeconds(0.5f);
        }
    }



    #region Banner callback handlers

    public void HandleAdLoaded(object sender, EventArgs args)
    {
        // Makes the banner usable by showBanner and hideBanner. Nothing in this class clears the
        // flag again.
        bannerflag = true;
        MonoBehaviour.print("HandleAdLoaded event received");
    }

    public void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        MonoBehaviour.print("HandleFailedToReceiveAd event received with message: " + args.Message);
    }

    public void HandleAdOpened(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleAdOpened event received");
    }

    public void HandleAdClosed(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleAdClosed event received");
    }

    public void HandleAdLeftApplication(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleAdLeftApplication event received");
    }

    #endregion

    #region Interstitial callback handlers

    public void HandleInterstitialLoaded(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleInterstitialLoaded event received");
    }

    public void HandleInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        // Clearing the flag lets the next ShowInterstitial call retry the load.
        interstitial_flag = false;
        MonoBehaviour.print("HandleInterstitialFailedToLoad event received with message: " + args.Message);
    }

    public void HandleInterstitialOpened(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleInterstitialOpened event received");
    }

    public void HandleInterstitialClosed(object sender, EventArgs args)
    {
        // A closed interstitial is replaced at once, so another one is loading for the next
        // ShowInterstitial.
        RequestInterstitial();
        MonoBehaviour.print("HandleInterstitialClosed event received");
    }

    public void HandleInterstitialLeftApplication(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleInterstitialLeftApplication event received");
    }

    #endregion

    #region RewardBasedVideo callback handlers

    public void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoLoaded event received");
    }

    public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        // Clearing the flag lets ShowRewardBasedVideo, CheckConnectionVideo or waitForVideo issue
        // a fresh request.
        rewardBasedVideo_flag = false;
        MonoBehaviour.print(
            "HandleRewardBasedVideoFailedToLoad event received with message: " + args.Message);
    }

    public void HandleRewardBasedVideoOpened(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoOpened event received");
    }

    public void HandleRewardBasedVideoStarted(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoStarted event received");
    }

    public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        // The result depends on the scene and on whether a reward arrived before the close.
        // Outside Garage without a reward the level fails, and in Garage with a reward a coin
        // effect appears. The other two combinations only trigger the reload below.
        if (SceneManager.GetActiveScene().name != "Garage" && !rewaded_flag)
        {
            InputSystem.instance.FailLevelFromAds();
        }
        else if (SceneManager.GetActiveScene().name == "Garage" && rewaded_flag)
        {
            GameObject particle = Instantiate(MainUtility.instance.MoneyPartical);
            // Parenting to the camera and then setting a local position places the effect at a
            // fixed spot in front of the view.
            particle.transform.SetParent(Camera.main.transform);
            particle.transform.localPosition = new Vector3(0f, 1.30f, 1.84f);
            particle.transform.rotation = Quaternion.Euler(0, 0, 180f);
        }
        // The video is reloaded after every close, whatever the outcome, so the next
        // ShowRewardBasedVideo may find an ad ready.
        RequestRewardBasedVideo();
        MonoBehaviour.print("HandleRewardBasedVideoClosed event received");
    }

    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        // In Garage the reward is a fixed 1000 passed to T_Money, and in any other scene the
        // player returns to the save point. The ad's own amount and type are only logged.
        if (SceneManager.GetActiveScene().name == "Garage")
        {
            Message.Instent.Show("Congratulations !!!\n You get 1000 Coin Reward");
            T_Money.instance.SetMoney(1000);
        }
        else
        {
            InputSystem.instance.ResetOnSavePoint();
        }
        // Set here so that HandleRewardBasedVideoClosed, which reads the flag, treats this viewing
        // as rewarded and does not fail the level.
        rewaded_flag = true;
        string type = args.Type;
        double amount = args.Amount;
        MonoBehaviour.print(
            "HandleRewardBasedVideoRewarded event received for "
                        + amount.ToString() + " " + type);
    }

    public void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoLeftApplication event received");
    }


    #endregion

}
