// Stand-in for the Google Mobile Ads service (an ad network): banner, interstitial, rewarded video
// and native express ads. A request loads a blank ad on the next frame (OnAdLoaded); Show raises
// opening, the reward (rewarded video) and closed at once, and the ad is then used up. Nothing is
// drawn; a banner logs when it is shown (once loaded) and hidden. A test makes the next load of an
// interstitial or a rewarded video fail with failNextLoad.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class BannerView
    {
        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
        }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        public void LoadAd(AdRequest request)
        {
            EngineLoop.RunOnMainThread(() =>
            {
                // As the ad network does, a loaded banner is shown.
                Debug.Log("Banner shown");
                OnAdLoaded?.Invoke(this, EventArgs.Empty);
            });
        }

        /// <summary>Nothing is drawn; it logs.</summary>
        public void Hide()
        {
            Debug.Log("Banner hidden");
        }
    }

    public class NativeExpressAdView
    {
        private bool destroyed;

        public NativeExpressAdView(string adUnitId, AdSize adSize, int x, int y)
        {
        }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        public void LoadAd(AdRequest request)
        {
            EngineLoop.RunOnMainThread(() =>
            {
                if (!destroyed)
                {
                    OnAdLoaded?.Invoke(this, EventArgs.Empty);
                }
            });
        }

        /// <summary>Nothing is drawn.</summary>
        public void Show()
        {
        }

        /// <summary>Nothing is drawn.</summary>
        public void Hide()
        {
        }

        /// <summary>A load still pending raises nothing.</summary>
        public void Destroy()
        {
            destroyed = true;
        }
    }

    /// <summary>A full-screen ad: loads on the next frame (or fails when told to), and is used up when shown.</summary>
    public abstract class FullScreenAd
    {
        private bool loaded;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        protected void Load(bool fail)
        {
            EngineLoop.RunOnMainThread(() =>
            {
                if (fail)
                {
                    OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs("No fill"));
                    return;
                }
                loaded = true;
                OnAdLoaded?.Invoke(this, EventArgs.Empty);
            });
        }

        public bool IsLoaded() => loaded;

        public void Show()
        {
            if (!loaded)
            {
                return;
            }
            loaded = false;
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            Play();
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>What the ad does between opening and closing.</summary>
        protected virtual void Play()
        {
        }
    }

    public class InterstitialAd : FullScreenAd
    {
        /// <summary>For a test: the next LoadAd of an interstitial fails (OnAdFailedToLoad); that load clears it.</summary>
        public static bool failNextLoad;

        static InterstitialAd()
        {
            EngineLoop.onReset += () => failNextLoad = false;
        }

        public InterstitialAd(string adUnitId)
        {
        }

        public void LoadAd(AdRequest request)
        {
            Load(failNextLoad);
            failNextLoad = false;
        }
    }

    /// <summary>One rewarded video for the whole app (Instance); a new app start gets a new one.</summary>
    public class RewardBasedVideoAd : FullScreenAd
    {
        /// <summary>For a test: the next LoadAd of a rewarded video fails (OnAdFailedToLoad); that load clears it.</summary>
        public static bool failNextLoad;

        private static RewardBasedVideoAd instance;

        static RewardBasedVideoAd()
        {
            EngineLoop.onReset += () =>
            {
                instance = null;
                failNextLoad = false;
            };
        }

        private RewardBasedVideoAd()
        {
        }

        public static RewardBasedVideoAd Instance => instance ?? (instance = new RewardBasedVideoAd());

        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            Load(failNextLoad);
            failNextLoad = false;
        }

        /// <summary>Plays the video to its end: started, then rewarded (1 "reward").</summary>
        protected override void Play()
        {
            OnAdStarted?.Invoke(this, EventArgs.Empty);
            OnAdRewarded?.Invoke(this, new Reward("reward", 1));
        }
    }
}
