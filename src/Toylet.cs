/*
 * Runs a scene in two stages joined by a tab control. The first TabControl call opens the tab and
 * fades the liquid, and re-enables the tab when the fade ends; the second call closes it and pops
 * up the panel. Items from the panel are dragged through a shared copy object, runObj. Dropping
 * one on the tissue shows the tissue sprite matching that item and turns on the done button, and
 * FromDone then closes the panel and shows the end buttons.
 */
using UnityEngine;

public class Toylet: MonoBehaviour
{
    public GameObject arrow, hand, nextBtn, moreBtn, hAd, runObj, tab, tabParticle, liquid, panel, tissue, doneBtn;
    public ParticleSystem rewP;
    public Sprite[] tissueSprs;
    bool isTabOpen;
    int curId, count;
    float dist;
    Sprite curSpr;
    Vector3 startPos;
    GameObject curObj;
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
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void FromDone()
    {
        doneBtn.SetActive(true);
        panel.popUp(1f, 0f, 0.7f);
        LevelEnd();
    }

    public void BeginDragRunObj(GameObject obj)
    {
        hand.HideHand();
        curObj = obj;
        // The real item is hidden and runObj takes its rotation, scale and sprite, so only the
        // copy follows the pointer.
        curObj.setAlpha(0f);
        curSpr = obj.GetSprite();
        if (curObj.NameCheck())
        {
            // curId changes only for names that pass NameCheck; otherwise the id from the previous
            // drag is kept.
            curId = int.Parse(obj.name);
        }
        startPos = obj.transform.position;
        runObj.SetRotation(obj);
        runObj.SetScale(obj);
        runObj.SetSprite(curSpr, 100f, true);
        runObj.SetActive(true);
    }
    public void DragRunObj()
    {
        runObj.getMousePosition();
    }

    public void EndDragTissue()
    {
        dist = runObj.getDistance(tissue);
        // A drop counts within 1.5 units of the tissue, which then shows tissueSprs[curId], so
        // tissueSprs must cover every item id.
        if (dist < 1.5f)
        {
            tissue.SetSprite(tissueSprs[curId], 100f, true);
            PlayReveal(tissue);
            doneBtn.SetActive(true);
        }
        // On target or not, the real item reappears and the copy is hidden.
        curObj.setAlpha(1f);
        runObj.SetActive(false);
    }

    public void EnableTab()
    {
        tab.EnableDrag(true);
        arrow.SetPositionAndVisible(tab, true);
    }

    public void TabControl()
    {
        if (!isTabOpen)
        {
            tabParticle.SetActive(true);
            // The liquid value tweens from 1 to 0 with 3 as the duration argument. OnUpdate
            // applies it as alpha, and OnComplete re-enables the tab for its second use.
            liquid.ValueUpdate(1f, 0f, 3f, gameObject, "OnUpdate", "OnComplete");
            settingsMngr.PlayParticleSnd(2);
        }
        else
        {
            tabParticle.SetActive(false);
            StartPanel();
            settingsMngr.StopSounds();
        }
        // The toggle makes TabControl alternate between opening and closing, and dragging stays
        // off until the liquid tween turns it back on.
        isTabOpen = !isTabOpen;
        tab.EnableDrag(false);
        arrow.SetActive(false);
    }
    void OnUpdate(float val)
    {
        liquid.setAlpha(val);
    }
    void OnComplete()
    {
        EnableTab();
    }

    void StartPanel()
    {
        panel.SetActive(true);
        panel.popUp(0f, 1f, 1f);
        hand.arrowhandAnim(panel, tissue, 1.3f);
    }

    void PlayReveal(GameObject obj)
    {
        settingsMngr.RevealSnd();
        rewP.gameObject.SetPosition(obj);
        rewP.Play();
    }
    void LevelEnd()
    {
        doneBtn.SetActive(false);
        nextBtn.SetActive(true);
        settingsMngr.LevelFinishSnd();
        if(hAd != null)
        {
            hAd.SetActive(true);
        }
        moreBtn.SetActive(true);
    }
}
