using UnityEngine;
using System;
using GoogleMobileAds.Api;

/// <summary>
/// Static wrapper around the mediation handler's rewarded video; one set of callbacks is held at a
/// time in static fields.
/// </summary>
public class VideoAdHandlerExample : MonoBehaviour
{
    private static System.Action callBack;
    private static System.Action failedCallback;
    private static System.Action startCallback;


    public static void ShowRewardVideo(System.Action cb)
    {
        // With no ad loaded, a new request is made (if the mediation handler exists) and cb is
        // dropped; the caller has to try again later.
        if (IsRewardedVideoAvailable())
        {
            ShowRewardVideo(cb, null, null);
        }
        else if (CG_MediationHandler.Instance != null)
        {
            CG_MediationHandler.Instance.RequestRewardBasedVideo();
        }
    }

    public static void ShowRewardVideo(System.Action onComplete, System.Action onFail, System.Action onStart = null)
    {
        callBack = onComplete;
        failedCallback = onFail;
        // Handlers are removed before they are added on each show, and again in OnVideoClosed, so
        // they do not pile up across shows, even when a show finds no ad and nothing closes.
        CG_MediationHandler.Instance.rewardBasedVideo.OnAdRewarded -= OnVideoCompleted;
        CG_MediationHandler.Instance.rewardBasedVideo.OnAdClosed -= OnVideoClosed;
        CG_MediationHandler.Instance.rewardBasedVideo.OnAdFailedToLoad -= OnVideoFailed;
        CG_MediationHandler.Instance.rewardBasedVideo.OnAdRewarded += OnVideoCompleted;
        CG_MediationHandler.Instance.rewardBasedVideo.OnAdClosed += OnVideoClosed;
        CG_MediationHandler.Instance.rewardBasedVideo.OnAdFailedToLoad += OnVideoFailed;

        CG_MediationHandler.Instance.ShowRewardBasedVideo();

        if (onStart != null)
        {
            startCallback = onStart;
        }
    }

    private static void OnVideoClosed(object sender, EventArgs args)
    {
        CG_MediationHandler.Instance.rewardBasedVideo.OnAdRewarded -= OnVideoCompleted;
        CG_MediationHandler.Instance.rewardBasedVideo.OnAdClosed -= OnVideoClosed;
        CG_MediationHandler.Instance.rewardBasedVideo.OnAdFailedToLoad -= OnVideoFailed;
        print("VideAdhandler: -OnVideoCompleted");
        
    }
    static void OnStartCallback(string value)
    {
        if (startCallback != null)
            startCallback();
        startCallback = null;
    }


    private static void OnVideoCompleted(object sender, Reward args)
    {
        // Callbacks are cleared after use so a later reward cannot run an earlier caller's action.
        if ( callBack != null )
        { 
            callBack();
        }
        callBack = null;
        failedCallback = null;
        startCallback = null;
    }


    private static void OnVideoFailed(object sender, EventArgs args)
    {
        if ( failedCallback != null )
        { 
            failedCallback();
        }
        callBack = null;
        failedCallback = null;
        startCallback = null;
    }


    public static bool IsRewardedVideoAvailable()
    {
        bool rewardedVideoAvailable = false;
        // Returns false while the mediation singleton does not exist yet.
        if (CG_MediationHandler.Instance != null)
        {
            rewardedVideoAvailable = CG_MediationHandler.Instance.rewardBasedVideo.IsLoaded();
        }
        return rewardedVideoAvailable;
    }
}
