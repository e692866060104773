/*
 * Connects the rewarded video of the CG_MediationHandler singleton to three UnityEvents that can
 * be wired in the Inspector. Enabling the component requests a video and subscribes four handlers
 * to the singleton's rewardBasedVideo events. Disabling removes those same handlers, so they are
 * attached only while the component is enabled. A reward raises OnComplete, a loaded ad raises
 * OnAvailable, and a closed ad or a failed load raises OnNotReady. ShowRewardedAd and IsAvailable
 * go to the singleton directly and treat a missing singleton as not ready.
 */
using GoogleMobileAds.Api;
using System;
using UnityEngine;
using UnityEngine.Events;

public class VideoAdsManager : MonoBehaviour
{

    public UnityEvent OnComplete;
    public UnityEvent OnNotReady;
    public UnityEvent OnAvailable;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnEnable()
    {
        // If the singleton does not exist yet when the component is enabled, nothing is requested
        // or subscribed, and none of these events fire until the component is enabled again.
        if (CG_MediationHandler.Instance != null)
        {
            CG_MediationHandler.Instance.RequestRewardBasedVideo();
            CG_MediationHandler.Instance.rewardBasedVideo.OnAdRewarded += RewardedVideoAdResultComplete;
            CG_MediationHandler.Instance.rewardBasedVideo.OnAdClosed += RewardedVideoAdResultIncomplete;
            CG_MediationHandler.Instance.rewardBasedVideo.OnAdLoaded += RewardedVideoAdAvailable;
            CG_MediationHandler.Instance.rewardBasedVideo.OnAdFailedToLoad += RewardedVideoAdFetchFailed;
        }
    }

    private void OnDisable()
    {
        if (CG_MediationHandler.Instance != null)
        {
            // Each removal matches a subscription in OnEnable, so repeated enable and disable
            // cycles do not stack duplicate handlers.
            CG_MediationHandler.Instance.rewardBasedVideo.OnAdRewarded -= RewardedVideoAdResultComplete;
            CG_MediationHandler.Instance.rewardBasedVideo.OnAdClosed -= RewardedVideoAdResultIncomplete;
            CG_MediationHandler.Instance.rewardBasedVideo.OnAdLoaded -= RewardedVideoAdAvailable;
            CG_MediationHandler.Instance.rewardBasedVideo.OnAdFailedToLoad -= RewardedVideoAdFetchFailed;
        }
    }

    public void ShowRewardedAd()
    {
        Debug.Log("RewardAd - ShowRewardedAd - Begin");
        if (CG_MediationHandler.Instance == null)
        {
            Debug.Log("RewardAd - ShowRewardedAd - CG_MediationHandler Instance = null");
            // Listeners get the same OnNotReady signal as for a failed load, raised at once before
            // returning.
            OnNotReady.Invoke();
            return;
        }
        Debug.Log("RewardAd - ShowRewardedAd - End");
        CG_MediationHandler.Instance.ShowRewardBasedVideo();

    }

    public bool IsAvailable()
    {
        if (CG_MediationHandler.Instance != null)
        {
            return CG_MediationHandler.Instance.rewardBasedVideo.IsLoaded();
        }
        return false;
    }

    void RewardedVideoAdResultComplete(object sender, EventArgs adTag)
    {
        Debug.Log("RewardAd - RewardedVideoAdResultComplete - adTag " + adTag);
        OnComplete.Invoke();
    }

    void RewardedVideoAdResultIncomplete(object sender, EventArgs adTag)
    {
        Debug.Log("RewardAd - RewardedVideoAdResultIncomplete - adTag " + adTag);
        OnNotReady.Invoke();
    }

    void RewardedVideoAdAvailable(object sender, EventArgs adTag)
    {
        Debug.Log("RewardAd - RewardedVideoAdAvailable - adTag " + adTag);
        OnAvailable.Invoke();
    }

    void RewardedVideoAdFetchFailed(object sender, EventArgs adTag)
    {
        Debug.Log("RewardAd - RewardedVideoAdFetchFailed - adTag " + adTag);
        OnNotReady.Invoke();
    }

    void RewardedVideoAdShowFailed(object sender, EventArgs adTag)
    {
        Debug.Log("RewardAd - RewardedVideoAdShowFailed - adTag " + adTag);
        OnNotReady.Invoke();
    }
}
