// Stand-in for the ad services (not their code): Google Mobile Ads' rewarded video and the
// mediation handler that the game asks for ads. No ad network is reached: a request is answered after
// the caller returns, in the frame's Invoke step as a network answers later (loaded, or failed when
// noFill is set), and showing a loaded ad plays it to its end (rewarded, then closed).
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class Reward : EventArgs
    {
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

        internal void Fail() => OnAdFailedToLoad?.Invoke(this, EventArgs.Empty);

        internal void Show()
        {
            if (!loaded) return;
            loaded = false;
            OnAdRewarded?.Invoke(this, new Reward());
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }
}

public class CG_MediationHandler : MonoBehaviour
{
    public static CG_MediationHandler Instance;
    public GoogleMobileAds.Api.RewardBasedVideoAd rewardBasedVideo = new GoogleMobileAds.Api.RewardBasedVideoAd();
    /// <summary>Stand-in only: the network has no ad to give, so requests fail.</summary>
    public bool noFill;

    void Awake()
    {
        Instance = this;
    }

    public void RequestRewardBasedVideo() => Invoke(nameof(Answer), 0);

    void Answer()
    {
        if (noFill) rewardBasedVideo.Fail();
        else rewardBasedVideo.Load();
    }

    public void ShowRewardBasedVideo() => rewardBasedVideo.Show();
}
