/*
 * Drives a short fridge scene. Start hides the house ad and lets the fridge button be dragged,
 * with an arrow hint. FridgeControl makes the fridge fully opaque and shows the bug spray.
 * MoveFoodObjs slides the food group to its end position and raises StartFoods when the move ends,
 * and LevelEnd shows the next button, the ad and the more button.
 */
using UnityEngine;
using UnityEngine.Events;

public class Fridge: MonoBehaviour
{
    public GameObject arrow, hand, nextBtn, moreBtn, hAd;
    public GameObject fridge, fridgeBtn, bugSpray, foodObjs, foodEndPos;

    public UnityEvent StartFoods;
    SettingsManager settingsMngr;
    // Start is called before the first frame update
    void Start()
    {
        hAd = GameObject.Find("housead300x250");
        if (hAd != null)
        {
            hAd.HAdHideAndSetDefaultPos();
        }
        settingsMngr = GameObject.Find("SettingPanel").GetComponent<SettingsManager>();
        EnableFridge();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void MoveFoodObjs()
    {
        // The callback name "DoInvoke" must match the method below, which raises StartFoods for
        // its listeners.
        foodObjs.moveTo(foodObjs, foodEndPos, 1f, gameObject, "DoInvoke");
    }
    void DoInvoke()
    {
        StartFoods.Invoke();
    }

    void EnableFridge()
    {
        fridgeBtn.EnableDrag(true);
        arrow.SetPositionAndVisible(fridgeBtn, true);
    }
    public void FridgeControl()
    {
        fridge.setAlpha(1f);
        fridgeBtn.EnableDrag(false);
        bugSpray.SetActive(true);
        arrow.SetActive(false);
    }

    public void LevelEnd()
    {
        fridge.SetActive(false);
        nextBtn.SetActive(true);
        settingsMngr.LevelFinishSnd();
        if (hAd != null)
        {
            hAd.SetActive(true);
        }
        moreBtn.SetActive(true);
    }
}
