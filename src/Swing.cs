/*
 * Controls a swing scene. Start hides the house ad and lets swing1 be dragged, with an arrow hint.
 * ShowPopup opens the popup and locks the swing. LevelEnd closes the popup, changes the base
 * sprite and swaps swing1 for swing2, then shows the end buttons.
 */
using UnityEngine;

public class Swing: MonoBehaviour
{
    public GameObject arrow, hand, nextBtn, moreBtn, hAd;
    public GameObject swing1, swing2, swingBase, popup;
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
        EnablSwing1();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void LevelEnd()
    {
        popup.popUp(1f, 0f, 0.7f);
        // The base takes the first sprite in CommonManager.dress.
        swingBase.SetSprite(CommonManager.dress[0], 100f, true);
        swing1.SetActive(false);
        swing2.SetActive(true);
        nextBtn.SetActive(true);
        settingsMngr.LevelFinishSnd();
        if (hAd != null)
        {
            hAd.SetActive(true);
        }
        moreBtn.SetActive(true);
    }

    public void ShowPopup()
    {
        popup.SetActive(true);
        popup.popUp(0f, 1f, 0.7f);
        swing1.EnableDrag(false);
        arrow.SetActive(false);
    }
    void EnablSwing1()
    {
        swing1.EnableDrag(true);
        arrow.SetPositionAndVisible(swing1, true);
    }
}
