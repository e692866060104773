/*
 * Locks a set of objects behind rewarded video ads and remembers which ones were unlocked across
 * sessions. Unlock state is saved in PlayerPrefs under rewardName as a string with one '0' or '1'
 * per slot. Start creates one button per reward object, or uses a single slot when withoutBtn is
 * set. A click records the slot and opens a popup, and closing the popup shows the ad. The ad's
 * rewarded event marks the slot '1', saves the string and re-subscribes the ad events.
 */
using System;
using DG.Tweening;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class RewardManager : MonoBehaviour
{

    public GameObject[] rewardBtns;
    public GameObject[] rewardObjs;
    public GameObject curRewardBtn;

    public GameObject adPop1;
    public GameObject adPop2;
    public GameObject RewardBtnD;
    public ParticleSystem rewardPart;

    public string rewardName;
    public string rewardDefault;
    private int rewardLength;
    /// <summary>
    /// Slot index taken from the clicked button's name; onVideoComplete uses it to decide which
    /// slot to unlock.
    /// </summary>
    private int curRewardId;

    private int sInd;
    /// <summary>
    /// Set true when an ad loads or in testing mode, and false once an ad is shown; it decides
    /// whether a click opens adPop1 or adPop2.
    /// </summary>
    private bool isAvailable;
    /// <summary>
    /// Holds one "0" or "1" entry per slot and mirrors the saved string.
    /// </summary>
    private string[] levelsComplete;

    public Boolean isTesting;
    public Boolean resetAll;
    public Boolean rewardOnStart;
    public Boolean alignWithObj;
    public Boolean withoutBtn;
    public Rect BtnOffset;

    void Start()
    {
        if (!withoutBtn)
        {
            rewardLength = rewardObjs.Length;
            rewardBtns = new GameObject[rewardLength];

            for (int i = 0; i < rewardLength; i++)
            {
                // One button per reward object, built from RewardBtnD's sprite and position and
                // parented under this object; RewardBtnD itself is hidden at the end of Start.
                GameObject newObj = CommonManager.CreateGameObject(RewardBtnD, RewardBtnD.GetSprite(), RewardBtnD.GetPosition(), this.transform, 100);
                rewardBtns[i] = newObj;
            }
        }
        else
        {
            rewardLength = 1;
        }

        rewardDefault = string.Empty;
        if (!withoutBtn)
        {
            for (int i = 0; i < rewardLength; i++)
            {
                // Builds the all-locked default, e.g. three objects give "000".
                rewardDefault = rewardDefault + "0";
                // rewardAdClick parses this "-" suffix to recover the slot, so the name format
                // must stay.
                rewardBtns[i].name = "RewardBtn-" + i;

                if (alignWithObj)
                {
                    // Re-parenting first puts the button in the object's space, so BtnOffset x and
                    // y shift it relative to the object.
                    rewardBtns[i].transform.SetParent(rewardObjs[i].transform.parent);
                    rewardBtns[i].SetPosition(rewardObjs[i]);
                    Vector3 pos = rewardBtns[i].GetPosition();
                    rewardBtns[i].SetPosition(pos.x + BtnOffset.x, pos.y + BtnOffset.y, pos.z);
                }
            }
        }
        levelsComplete = new string[rewardLength];

        if (resetAll)
            PlayerPrefs.DeleteAll();

        if (isTesting)
            isAvailable = true;

        // An empty saved value, as on a first run or after a reset, is replaced by the all-zero
        // default.
        if (PlayerPrefs.GetString(rewardName) == string.Empty)
            PlayerPrefs.SetString(rewardName, rewardDefault);

        if (rewardOnStart)
            checkReward();

        RewardBtnD.SetActive(false);

    }

    void checkReward()
    {
        string levels = PlayerPrefs.GetString(rewardName);
        // Pads shorter saved strings so new slots start locked, e.g. "10" with three slots becomes
        // "100"; extra characters are ignored.
        while (levels.Length < levelsComplete.Length)
            levels += "0";

        if (isTesting)
            print("Start Check: " + levels);

        for (int i = 0; i < levelsComplete.Length; i++)
        {
            levelsComplete[i] = levels[i].ToString();
        }
        for (int k = 0; k < levelsComplete.Length; k++)
        {
            // "1" means unlocked: hide the button and allow dragging; any other value keeps the
            // slot locked.
            if (levelsComplete[k] == "1")
            {
                rewardBtns[k].SetActive(false);
                rewardObjs[k].EnableDrag(true);
            }
            else
            {
                rewardBtns[k].SetActive(true);
                rewardObjs[k].EnableDrag(false);
            }

        }
    }

    public void rewardAdClick(GameObject rew)
    {
        if (isAvailable)
        {
            adPop1.SetActive(true);
            if (!withoutBtn)
            {
                string[] parts = rew.name.Split('-');
                // For example, "RewardBtn-2" splits into "RewardBtn" and "2", giving slot 2.
                curRewardId = int.Parse(parts[1]);
                curRewardBtn = rew;
            }
        }
        else
        {
            adPop2.SetActive(true);
        }
    }

    public void closeAndPlayAd()
    {
        adPop1.SetActive(false);

        // In testing mode no ad is shown and isAvailable stays true.
        if (isTesting)
        {
        }
        else
        {
            // The ad is used up; the next one is ready when a new video loads.
            isAvailable = false;
            ShowRewardedAd();
        }
    }

    public void videoAvailable(EventArgs tag)
    {
        isAvailable = true;
    }

    public void onVideoComplete(EventArgs tag)
    {
        // curRewardBtn is set only by clicks in button mode; when it is set, the particles play at
        // the button's position.
        if (curRewardBtn != null)
        {
            curRewardBtn.VisibleObj(false);
            rewardPart.gameObject.SetPosition(curRewardBtn);
        }
        rewardPart.Play();

        if (!withoutBtn)
        {
            rewardObjs[curRewardId].EnableDrag(true);
            levelsComplete[curRewardId] = "1";
        }
        else
        {
            levelsComplete[0] = "1";
        }

        // Rebuilds the saved string from the slots, e.g. {"1","0","1"} becomes "101".
        string curEnterVal = string.Empty;
        for (int j = 0; j < levelsComplete.Length; j++)
        {
            curEnterVal = curEnterVal + levelsComplete[j];
        }

        PlayerPrefs.SetString(rewardName, curEnterVal);

        if (isTesting)
            print("End Check: " + curEnterVal);

        // Removes and re-adds the handlers; OnEnable also requests the next video, and removing
        // first keeps each handler from being added twice.
        OnDisable();
        OnEnable();
    }

    private void OnEnable()
    {
        if (CG_MediationHandler.Instance != null)
        {
            // Ask the CG_MediationHandler to download a video
            CG_MediationHandler.Instance.RequestRewardBasedVideo();

            // Configure the delegate methods to fire when ad results and ad failures happen.
            CG_MediationHandler.Instance.rewardBasedVideo.OnAdRewarded += RewardedVideoAdResultComplete;
            CG_MediationHandler.Instance.rewardBasedVideo.OnAdClosed += RewardedVideoAdResultIncomplete;

            CG_MediationHandler.Instance.rewardBasedVideo.OnAdLoaded += RewardedVideoAdAvailable;
            CG_MediationHandler.Instance.rewardBasedVideo.OnAdFailedToLoad += RewardedVideoAdFetchFailed;
            // Both handlers are attached to the load-failure event, so both log on each failed
            // load.
            CG_MediationHandler.Instance.rewardBasedVideo.OnAdFailedToLoad += RewardedVideoAdShowFailed;
        }
    }

    /// <summary>
    /// Detaches the same handlers OnEnable attached, so a disabled manager gets no ad events.
    /// </summary>
    private void OnDisable()
    {
        if (CG_MediationHandler.Instance != null)
        {
            CG_MediationHandler.Instance.rewardBasedVideo.OnAdRewarded -= RewardedVideoAdResultComplete;
            CG_MediationHandler.Instance.rewardBasedVideo.OnAdClosed -= RewardedVideoAdResultIncomplete;

            CG_MediationHandler.Instance.rewardBasedVideo.OnAdLoaded -= RewardedVideoAdAvailable;
            CG_MediationHandler.Instance.rewardBasedVideo.OnAdFailedToLoad -= RewardedVideoAdFetchFailed;
            CG_MediationHandler.Instance.rewardBasedVideo.OnAdFailedToLoad -= RewardedVideoAdShowFailed;
        }
    }

    public void ShowRewardedAd()
    {
        Debug.Log("RewardAd - ShowRewardedAd - Begin");
        if (CG_MediationHandler.Instance == null)
        {
            Debug.Log("RewardAd - ShowRewardedAd - CG_MediationHandler Instance = null");
            return;
        }
        Debug.Log("RewardAd - ShowRewardedAd - End");
        // The "End" message is logged before the show call.
        CG_MediationHandler.Instance.ShowRewardBasedVideo();
    }

    private void RewardedVideoAdResultComplete(object sender, EventArgs adTag)
    {
        Debug.Log("RewardAd - RewardedVideoAdResultComplete - adTag " + adTag);
        // Only the rewarded event unlocks a slot; closing the ad alone only logs.
        onVideoComplete(adTag);
    }

    private void RewardedVideoAdResultIncomplete(object sender, EventArgs adTag)
    {
        Debug.Log("RewardAd - RewardedVideoAdResultIncomplete - adTag " + adTag);
    }

    private void RewardedVideoAdAvailable(object sender, EventArgs adTag)
    {
        Debug.Log("RewardAd - RewardedVideoAdAvailable - adTag " + adTag);
        videoAvailable(adTag);
    }

    private void RewardedVideoAdFetchFailed(object sender, EventArgs adTag)
    {
        Debug.Log("RewardAd - RewardedVideoAdFetchFailed - adTag " + adTag);
    }

    private void RewardedVideoAdShowFailed(object sender, EventArgs adTag)
    {
        Debug.Log("RewardAd - RewardedVideoAdShowFailed - adTag " + adTag);
    }

}
