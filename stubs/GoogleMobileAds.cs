// Stand-in for the ad services (not their code): Google Mobile Ads' rewarded video and the
// mediation handler that the game asks for ads. No ad network is reached: a request loads an ad on
// the next frame (a network load never answers within the call), and showing a loaded ad plays it
// to its end (rewarded, then closed).
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class Reward : EventArgs
    {
        public string Type = "";
        public double Amount;
    }

    public class RewardBasedVideoAd
    {
        bool loaded;
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<EventArgs> OnAdFailedToLoad;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;

        public bool IsLoaded() => loaded;

        internal void Load()
        {
            loaded = true;
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        internal void Show()
        {
            if (!loaded) return;
            loaded = false;
            OnAdRewarded?.Invoke(this, new Reward { Type = "coins", Amount = 1 });
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }
}

public class CG_MediationHandler : MonoBehaviour
{
    public static CG_MediationHandler Instance;
    public GoogleMobileAds.Api.RewardBasedVideoAd rewardBasedVideo = new GoogleMobileAds.Api.RewardBasedVideoAd();

    void Awake()
    {
        Instance = this;
    }

    public void RequestRewardBasedVideo() => Invoke("LoadVideo", 0);

    void LoadVideo() => rewardBasedVideo.Load();

    public void ShowRewardBasedVideo() => rewardBasedVideo.Show();
}
