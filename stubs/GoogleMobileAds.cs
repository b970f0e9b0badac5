// Stand-in for Google Mobile Ads (GoogleMobileAds.Api): every ad loads about a second of game time after LoadAd, unless a test has that load fail; a shown ad is watched to the end and closed.
using System;
using System.Collections;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static void SetiOSAppPauseOnBackground(bool pause)
        {
        }
    }

    public enum Gender
    {
        Male
    }

    public enum AdPosition
    {
        Bottom
    }

    public class AdSize
    {
        public static AdSize SmartBanner = new AdSize();
    }

    public class AdRequest
    {
        public class Builder
        {
            public Builder AddKeyword(string keyword) => this;
            public Builder SetGender(Gender gender) => this;
            public Builder SetBirthday(DateTime birthday) => this;
            public Builder TagForChildDirectedTreatment(bool tag) => this;
            public Builder AddExtra(string key, string value) => this;
            public AdRequest Build() => new AdRequest();
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message;
    }

    public class Reward : EventArgs
    {
        public string Type;
        public double Amount;
    }

    // What the three kinds of ad share.
    public class Ad
    {
        bool loaded;
        // Set by a test alone: the next load fails.
        internal bool failNext;
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        public void LoadAd(AdRequest request)
        {
            // No request is sent, unlike the SDK: the load ends one second of game time later,
            // failing only when failNext is set.
            MonoBehaviour.Run(null, Load());
        }

        IEnumerator Load()
        {
            yield return new WaitForSeconds(1f);
            if (failNext)
            {
                failNext = false;
                OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "No fill" });
                yield break;
            }
            loaded = true;
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        public void Destroy()
        {
        }

        protected void Open()
        {
            loaded = false;
            OnAdOpening?.Invoke(this, EventArgs.Empty);
        }

        protected void Close()
        {
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }

    public class BannerView : Ad
    {
        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
        }

        public void Show()
        {
            Debug.Log("Banner shown");
        }

        public void Hide()
        {
            Debug.Log("Banner hidden");
        }
    }

    public class InterstitialAd : Ad
    {
        public InterstitialAd(string adUnitId)
        {
        }

        public void Show()
        {
            Open();
            // Opening and closing both happen inside Show here, while the SDK closes only when the
            // player dismisses the ad.
            Close();
        }
    }

    public class RewardBasedVideoAd : Ad
    {
        public static RewardBasedVideoAd Instance = new RewardBasedVideoAd();
        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            LoadAd(request);
        }

        public void Show()
        {
            Open();
            OnAdStarted?.Invoke(this, EventArgs.Empty);
            // The reward is fixed at 1000 coin, where the SDK reports what the ad unit is set to
            // give.
            OnAdRewarded?.Invoke(this, new Reward { Type = "coin", Amount = 1000 });
            Close();
        }
    }
}
