/*
 * Runs a single dress-up step: a panel pops up and a hand hint points at the target part. A
 * dragged item's proxy (runObj) follows the pointer; dropping it within hitValue of the part swaps
 * the part's sprite for partSprs[curId], plays a reward and shows the done button. FromDone pops
 * the panel out, then DoLevelEnd raises OnComplete and deactivates this object.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SimpleDressup : MonoBehaviour {
    public GameObject arrow, hand, nextBtn, moreBtn, hAd, runObj, doneBtn, panel, part;
    public ParticleSystem rewP;
    public float hitValue;
    public bool isDefaultStart, isSpriteSetMode;
    public string levelMode;
    public Sprite[] partSprs;
    public UnityEvent OnComplete;
    int curId, count;
    float dist;
    Vector3 startPos;
    Sprite curSpr;
    GameObject curObj;
    SettingsManager settingsMngr;

    void Start() {
    // The scene needs an active object named exactly "SettingPanel" with a SettingsManager, or
    // this lookup fails.
    settingsMngr = GameObject.Find("SettingPanel").GetComponent<SettingsManager>();


        panel.SetActive(false);
        if (isDefaultStart) {
            StartPanel();
        }
    }

    void Update() {

    }

    public void StartPanel() {
        panel.SetActive(true);
        panel.popUp(0, 1, .7f);
        hand.arrowhandAnim(panel, part, 1);
    }

    public void BeginDrag(GameObject obj) {
        print("Begin");
        hand.HideHand();
        curObj = obj;
        curObj.setAlpha(0);
        curSpr = obj.GetSprite();
        if (curObj.NameCheck()) {
            curId = int.Parse(obj.name);
        }
        startPos = obj.transform.position;
        runObj.SetRotation(obj);
        runObj.SetScale(obj);
        runObj.SetSprite(curSpr, 100, true);
        runObj.SetActive(true);
    }

    public void Drag() {
        runObj.getMousePosition();
    }

    public void EndDrag() {
        
        // curId must be a valid index into partSprs; it stays from the previous drag when
        // NameCheck rejects the name.
        dist = runObj.getDistance(part);
        if (dist < hitValue) {
            part.SetSprite(partSprs[curId], 100, true);
            if (isSpriteSetMode) {
                // In sprite-set mode the chosen sprite is stored in slot 0 of CommonManager.dress.
                CommonManager.dress[0] = part.GetSprite();
            }
            PlayReveal(part);

            doneBtn.SetActive(true);
        }
        // The item is shown again on a hit as well as a miss, so it can be chosen again and the
        // part can be changed any number of times.
        curObj.setAlpha(1);
        runObj.SetActive(false);
    }

    void PlayReveal(GameObject obj) {
        settingsMngr.RevealSnd();
        rewP.gameObject.SetPosition(obj);
        rewP.Play();
    }

    public void FromDone() {
        doneBtn.SetActive(false);
        // The pop-out tween calls "DoLevelEnd" by name when it ends.
        panel.popUp(1, 0, .7f, gameObject, "DoLevelEnd");
    }

    void DoLevelEnd() {
        OnComplete.Invoke();
        gameObject.SetActive(false);
    }

    public void LevelEnd() {
        nextBtn.SetActive(true);
        settingsMngr.LevelFinishSnd();
        // hAd may be left unassigned; nextBtn and moreBtn must be set.
        if (hAd != null) {
            hAd.SetActive(true);
        }
        moreBtn.SetActive(true);
    }
}
