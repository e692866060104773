/*
 * Runs a step-by-step cleaning mini-game. StartClean turns the digit string cleaningOrder into a
 * list of tool ids and enables the first tool, either directly or through its icon button. The
 * drag callbacks (BeginDrag, onDrag and EndDrag, plus the shampoo and zoom variants) move the
 * current tool with the pointer and fade the dust, liquid, bug or paste pieces that are within
 * range. Progress goes into the bar's x scale through the shared scaleVal. ProgressEndCheck closes
 * a step once scaleVal reaches .98, and checkCleaningEnd then enables the next tool or, after the
 * last one, hides this object and raises OnComplete.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;

public class CleanControl : MonoBehaviour
{
    public GameObject arrow, hand, loader, bar, curObjHit, runObj, cleanObjPanel, nextBtn, moreBtn, hAd, shamppastParent, animShamp;
    public GameObject[] dust, liquid, liquid1, bugs, cleanObjs, cleanObjHit, cleanIconBtn, popups, shampPastes;
    public ParticleSystem[] cleanParticles;
    public ParticleSystem rewP;
    /// <summary>
    /// curStep indexes cleanOrderAry and advances only when a step completes. curID is the tool
    /// being dragged, parsed from that object's name.
    /// </summary>
    private int curID, curStep, count, charID, showerMode;
    public string cleaningOrder, levelMode;
    /// <summary>
    /// Holds one flag per entry of cleanObjs and is rebuilt by StartClean. A flag is true only
    /// while that tool's step is running, and every rubbing handler checks it first.
    /// </summary>
    public bool[] rub;
    /// <summary>
    /// scaleVal carries the bar's fill between calls and is reset to 0 when a step completes. This
    /// matters for EndDragZoom, which adds to it instead of recomputing it.
    /// </summary>
    private float dist, scaleVal;
    public int soundStartIndex;
    private Vector3 Pos;
    private GameObject curObj;
    private int[] cleanOrderAry;
    public bool isIconClean, isPopupAvailable, isDefaultStart;
    private SettingsManager settingMngr;
    /// <summary>
    /// Indexed by tool id. When an entry is true, onDrag does not emit from that tool's particle
    /// system each frame, and the system is only switched on by BeginDrag.
    /// </summary>
    public bool[] isParticleOnTypes;
    /// <summary>
    /// Selects the game mode: onDrag does work only when this is 0, and EndDragZoom only when it is
    /// 5.
    /// </summary>
    public int cleanId;
    public UnityEvent OnComplete;

    // Start is called before the first frame update
    void Start()
    {
        // Needs an active object named SettingPanel that carries a SettingsManager, because every
        // sound call below goes through it.
        settingMngr = GameObject.Find("SettingPanel").GetComponent<SettingsManager>();
        // All tool objects start hidden, and EnableObj reveals them one step at a time.
        cleanObjs.Active(false);
        if(isDefaultStart)
        {
            StartClean();
        }
    }

    // Update is called once per frame
    void Update() { }

    public void StartClean()
    {
        // cleaningOrder is read one character per tool, so ids run from 0 to 9. For "201" the
        // steps are tool 2, then tool 0, then tool 1. Both branches below read cleanOrderAry, so
        // the string must be non-empty before StartClean is called.
        if(cleaningOrder.Length > 0)
        {
            cleanOrderAry = new int[cleaningOrder.Length];
            for (int i = 0; i < cleaningOrder.Length; i++)
            {
                cleanOrderAry[i] = int.Parse(cleaningOrder[i].ToString());
            }
            // rub is recreated with every flag false. The current step's flag becomes true only in
            // EnableObj.
            rub = new bool[cleanObjs.Length];
            curID = cleanOrderAry[curStep];
        }

        if(isIconClean)
        {
            EnableBtn();
            cleanObjPanel.SetActive(true);
            for (int i = 0; i < cleanIconBtn.Length; i++)
            {
                cleanIconBtn[i].popUp(0, 1, 1);
            }
        }
        else
        {
            // Without icons the first tool appears at once. In icon mode EnableBtn only makes the
            // matching icon draggable.
            EnableObj(cleanOrderAry[curStep]);
        }
    }

    /// <summary>
    /// Leaves only the icon for the current step draggable, so the player can pick tools only in
    /// cleaningOrder.
    /// </summary>
    void EnableBtn()
    {
        int val = cleanOrderAry[curStep];
        for (int i = 0; i < cleanIconBtn.Length; i++)
        {
            cleanIconBtn[i].EnableDrag(false);
        }
        cleanIconBtn[val].EnableDrag();
    }

    public void BeginDrag(GameObject obj)
    {
        hand.HideHand();
        // The dragged object's name must be its tool id as a number, such as "1", or int.Parse
        // throws.
        curID = int.Parse(obj.name);
        curObj = obj;
        // Pos is the point that EndDrag and ProgressEndCheck return the tool to.
        Pos = curObj.transform.position;
        loader.SetActive(true);
        setSounds(curID);

        if (cleanParticles.Length > 0 && cleanParticles[curID] != null)
        {
            cleanParticles[curID].gameObject.SetActive(true);
        }

        if (curID == 0)
            curObj.SetRotation(0, 0, 0);

        // Distances are measured from curObjHit. That is the tool's own hit object from
        // cleanObjHit when one is set, and the dragged object itself otherwise.
        if (cleanObjHit.Length > 0)
        {
            if (cleanObjHit[curID] != null)
            {
                curObjHit = cleanObjHit[curID];
            }
            else
            {
                curObjHit = curObj;
            }
        }
        else
        {
            curObjHit = curObj;
        }
    }

    public void BeginDragShamp(GameObject obj)
    {
        hand.HideHand();
        curID = int.Parse(obj.name);
        curObj = obj;
        Pos = curObj.transform.position;
    }

    public void onDrag()
    {
        // Nothing happens until EnableObj has set this tool's flag, and the loops stop as soon as
        // ProgressEndCheck clears it.
        if (rub[curID])
        {
            curObj.getMousePosition();
            if (cleanId == 0)
            {
                if (curID == 0)
                {
                    // Tool 0 fades dust away. On each frame, every visible piece within 2 units
                    // loses .01 alpha, so a piece held in range takes about 100 frames. The bar
                    // shows 1 minus the array's getAlpha value over the piece count, so it grows
                    // as the dust fades.
                    for (int i = 0; i < dust.Length && rub[curID]; i++)
                    {
                        if (dust[i].getAlpha() > 0)
                        {
                            dist = curObjHit.getDistance(dust[i]);
                            if (dist < 2)
                            {
                                if (cleanParticles.Length > 0 && cleanParticles[curID] != null && !isParticleOnTypes[curID])
                                    cleanParticles[curID].Emit(3);

                                dust[i].setAlpha(dust[i].getAlpha() - .01f);
                                scaleVal = dust.getAlpha() / dust.Length;
                                scaleVal = 1 - scaleVal;
                                bar.transform.localScale = new Vector3(scaleVal, 1, 1);
                            }
                            ProgressEndCheck();
                        }
                    }
                }

                // Tool 1 works the other way and raises each liquid piece toward full alpha, so
                // the bar uses the ratio directly without inverting it.
                if (curID == 1)
                {
                    for (int i = 0; i < liquid.Length && rub[curID]; i++)
                    {
                        if (liquid[i].getAlpha() < 1)
                        {
                            dist = curObjHit.getDistance(liquid[i]);
                            if (dist < 2)
                            {
                                if (cleanParticles.Length > 0 && cleanParticles[curID] != null && !isParticleOnTypes[curID])
                                    cleanParticles[curID].Emit(3);

                                liquid[i].setAlpha(liquid[i].getAlpha() + .01f);
                                scaleVal = liquid.getAlpha() / liquid.Length;
                                bar.transform.localScale = new Vector3(scaleVal, 1, 1);
                            }
                            ProgressEndCheck();
                        }
                    }
                }

                // Tool 2 fades liquid back out while fading the matching bug piece and raising the
                // matching liquid1 piece. Both arrays are read at the liquid index, so when
                // non-empty they need at least as many entries as liquid.
                if (curID == 2)
                {
                    for (int i = 0; i < liquid.Length && rub[curID]; i++)
                    {
                        if (liquid[i].getAlpha() > 0)
                        {
                            dist = curObjHit.getDistance(liquid[i]);
                            if (dist < 2)
                            {
                                if (cleanParticles.Length > 0 && cleanParticles[curID] != null && !isParticleOnTypes[curID])
                                    cleanParticles[curID].Emit(3);

                                liquid[i].setAlpha(liquid[i].getAlpha() - .01f);
                                if (bugs.Length > 0)
                                {
                                    bugs[i].setAlpha(bugs[i].getAlpha() - .01f);
                                }

                                if (liquid1.Length > 0)
                                {
                                    liquid1[i].setAlpha(liquid1[i].getAlpha() + .01f);
                                }
                                scaleVal = liquid.getAlpha() / liquid.Length;
                                scaleVal = 1 - scaleVal;
                                bar.transform.localScale = new Vector3(scaleVal, 1, 1);
                            }
                            ProgressEndCheck();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Rubs the paste with a finger: runObj follows the pointer, and each paste within 1 unit fades
    /// by .01 per frame, with the bar inverted as for dust. It relies on curID from BeginDragShamp
    /// naming a tool whose rub flag is set.
    /// </summary>
    public void onDragFinger()
    {
        runObj.getMousePosition();
        for (int i = 0; i < shampPastes.Length && rub[curID]; i++)
        {
            if (shampPastes[i].getAlpha() > 0)
            {
                dist = runObj.getDistance(shampPastes[i]);
                if (dist < 1)
                {
                    shampPastes[i].setAlpha(shampPastes[i].getAlpha() - .01f);
                    scaleVal = shampPastes.getAlpha() / shampPastes.Length;
                    scaleVal = 1 - scaleVal;
                    bar.transform.localScale = new Vector3(scaleVal, 1, 1);
                }
                ProgressEndCheck();
            }
        }
    }

    public void onDragShamp()
    {
        if (rub[curID])
        {
            curObj.getMousePosition();
        }
    }

    /// <summary>
    /// Ends a drag without completing the step: the particle and sounds stop and the tool goes back
    /// to Pos. A partly cleaned step resumes on the next drag.
    /// </summary>
    public void EndDrag()
    {
        StopParticle();
        settingMngr.StopSounds();
        curObj.transform.position = Pos;
    }

    public void EndDragShamp()
    {
        // A drop within 7 units of shamppastParent counts as a hit, so the bottle is hidden and
        // locked and the paste animation starts. Any other drop sends it back to Pos.
        dist = curObj.getDistance(shamppastParent);
        print(dist);
        if (dist < 7)
        {
            curObj.EnableDrag(false);
            curObj.SetActive(false);
            StartCoroutine(AnimShamp());
        }
        else
        {
            curObj.SetPosition(Pos);
        }
        settingMngr.StopSounds();
        curObj.transform.position = Pos;
        settingMngr.DropSnd();
    }

    public void EndDragZoom() 
    {
        // In zoom mode dust is found by dropping instead of rubbing. Each still-active piece
        // within 1.5 units is hidden and adds 1 / dust.Length to the bar, so with four pieces each
        // find adds .25 and the fourth brings it to 1.
        if (cleanId == 5 && curID == 0) 
        {
            for (int i = 0; i < dust.Length; i++)
            {
                dist = curObj.getDistance(dust[i]);
                print(dist);
                if (dist < 1.5f && dust[i].activeSelf)
                {
                    dust[i].SetActive(false);
                    rewP.gameObject.SetPosition(dust[i]);
                    rewP.Play();
                    settingMngr.RevealSnd();

                    scaleVal = scaleVal + (1f / dust.Length);
                    bar.transform.localScale = new Vector3(scaleVal, 1, 1);
                    loader.SetActive(true);
                }
                // This is called for every piece on every drop, so the step closes on the drop
                // that pushes the bar to .98 or more.
                ProgressEndCheck();
            }
        }
    }

    /// <summary>
    /// Lays out the paste. The helper object starts at paste 0, and each paste is scaled to full
    /// size in turn while the helper moves on to the next, with every move and scale given .7
    /// seconds. Six pastes mean eleven waits, about 7.7 seconds, before the pastes become
    /// draggable. Indices 0 to 5 are read, so shampPastes needs six entries.
    /// </summary>
    IEnumerator AnimShamp()
    {
        animShamp.SetActive(true);
        animShamp.SetPosition(shampPastes[0]);
        shampPastes[0].scaleTo(1, 1, 1, .7f);
        yield return new WaitForSeconds(.7f);
        animShamp.moveTo(animShamp, shampPastes[1], .7f);
        yield return new WaitForSeconds(.7f);
        shampPastes[1].scaleTo(1, 1, 1, .7f);
        yield return new WaitForSeconds(.7f);
        animShamp.moveTo(animShamp, shampPastes[2], .7f);
        yield return new WaitForSeconds(.7f);
        shampPastes[2].scaleTo(1, 1, 1, .7f);
        yield return new WaitForSeconds(.7f);
        animShamp.moveTo(animShamp, shampPastes[3], .7f);
        yield return new WaitForSeconds(.7f);
        shampPastes[3].scaleTo(1, 1, 1, .7f);
        yield return new WaitForSeconds(.7f);
        animShamp.moveTo(animShamp, shampPastes[4], .7f);
        yield return new WaitForSeconds(.7f);
        shampPastes[4].scaleTo(1, 1, 1, .7f);
        yield return new WaitForSeconds(.7f);
        animShamp.moveTo(animShamp, shampPastes[5], .7f);
        yield return new WaitForSeconds(.7f);
        shampPastes[5].scaleTo(1, 1, 1, .7f);
        yield return new WaitForSeconds(.7f);
        animShamp.SetActive(false);
        shampPastes.EnableDrag();
    }

    /// <summary>
    /// Guards the same optional per-tool particle slots as BeginDrag.
    /// </summary>
    void StopParticle()
    {
        if (cleanParticles.Length > 0 && cleanParticles[curID] != null)
        {
            cleanParticles[curID].gameObject.SetActive(false);
        }
    }

    void setSounds(int n)
    {
        // Each tool has its own sound at soundStartIndex plus its id, so tool 2 with a start index
        // of 4 plays sound 6.
        settingMngr.PlayParticleSnd(soundStartIndex + n);
    }

    /// <summary>
    /// Called once per visible piece on every drag frame until the step ends, whether or not that
    /// frame touched it. A bar at 98% or more counts as full, so float sums that stop just short of
    /// 1 still finish the step. For example, three pieces at 1/3 each add up to about 0.99999.
    /// </summary>
    void ProgressEndCheck()
    {
        // curStep advances here before checkCleaningEnd reads it. showerMode counts completions of
        // tool 0.
        if (scaleVal >= .98f && rub[curID])
        {
            if (curID == 0)
                showerMode++;

            curStep++;
            // Resetting scaleVal and shrinking the bar to .01 makes the next step start from
            // empty.
            scaleVal = 0;
            rub[curID] = false;
            loader.SetActive(false);
            StopParticle();
            settingMngr.StopSounds();
            curObj.transform.position = Pos;
            bar.transform.localScale = new Vector3(.01f, 1, 1);
            curObj.SetActive(false);

            checkCleaningEnd();
        }
    }

    void checkCleaningEnd()
    {
        // curStep has already moved past the finished step. With the order "01", finishing tool 1
        // leaves it at 2 and the level ends, after curStep is reset to 0.
        if (curStep >= cleaningOrder.Length)
        {
            curStep = 0;
            LevelEndCheck();
        }
        else
        {
            if(isIconClean)
            {
                EnableBtn();
            }
            else
                EnableObj(cleanOrderAry[curStep]);
        }
    }

    /// <summary>
    /// Starts the step for tool n: shows its object, makes it draggable, sets rub[n] and shows its
    /// popup when popups are on. In icon mode it also locks that icon so the tool cannot be taken a
    /// second time.
    /// </summary>
    public void EnableObj(int n)
    {
        cleanObjs[n].SetActive(true);
        cleanObjs[n].EnableDrag();
        cleanObjs[n].popUp(0, 1, .7f);
        rub[n] = true;
        if (isIconClean)
        {
            cleanIconBtn[n].EnableDrag(false);
        }
        settingMngr.BtnClickSnd();

        if (isPopupAvailable && popups.Length > 0 && popups[n] != null)
        {
            popups[n].SetActive(true);
        }
    }

    void LevelEndCheck()
    {
        DoInvoke();
    }

    void DoInvoke()
    {
        // VisibleObj(false) is called on this object before OnComplete is raised, so listeners run
        // after it.
        this.gameObject.VisibleObj(false);
        OnComplete.Invoke();
    }

    /// <summary>
    /// Shows the end-of-level buttons and plays the finish sound. hAd is optional and skipped when
    /// unset.
    /// </summary>
    public void LevelFinished()
    {
        nextBtn.SetActive(true);
        settingMngr.LevelFinishSnd();
        if (hAd != null)
            hAd.SetActive(true);
        moreBtn.SetActive(true);
    }


}
