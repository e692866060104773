/*
 * Runs one drag-to-clean step of a scene: the tool is shown, a hand hint points at the first
 * target, and dragging changes the alpha of target objects within hitValue of the hit point. Each
 * drag call recomputes a 0..1 fill value, draws it as the bar's x scale, and passes it to
 * ProgressEndCheck, which ends the step at 0.98 and fires OnComplete. cleanId picks the mode: 0
 * raises dust alpha, 1 to 3 lower it, and 5 removes dust one piece per drop. A separate shampoo
 * path drops an object near shamppastParent and then plays the paste-reveal coroutine.
 * isCleanStart gates every drag handler, and curObj and Pos hold the dragged object and its start
 * position between begin and end calls.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class CleanToolControl : MonoBehaviour
{
    public GameObject arrow, hand, loader, bar, runObj, toolHit, shamppastParent, animShamp;
    public int soundIndex;
    public int cleanId;
    public float hitValue, fadeValue;
    public bool defaultStart, isParticleOnType, isCleanStart;
    public ParticleSystem rewP;
    public ParticleSystem cleanParticle;
    public Sprite dragSpr;
    public GameObject[] dust, dust1, bubble, past, shampPastes;

    private int curID, curStep, count, charID,showerMode;
    private float dist, scaleVal;
    private Vector3 Pos;
    private Sprite mySpr;
    private GameObject curObj, curHitObj, endObj;
    public UnityEvent OnComplete;
    SettingsManager settingMngr;
    void Start()
    {
        // A GameObject named exactly "SettingPanel" with a SettingsManager must exist in the
        // scene, because every sound call goes through settingMngr.
        settingMngr = GameObject.Find("SettingPanel").GetComponent<SettingsManager>();
        if (defaultStart)
            StartCleanTool();
    }

    public void StartCleanTool()
    {
        gameObject.SetActive(true);
        gameObject.popUp(0f,1f,1f);
        gameObject.VisibleObj(true);
        isCleanStart = true;
        // The hand hint targets the first element of the first non-empty array, in the order dust,
        // dust1, bubble, past, shampPastes; if all are empty, endObj stays null and no hint plays.
        if (dust.Length > 0)
            endObj = dust[0];
        else if (dust1.Length > 0)
            endObj = dust1[0];
        else if (bubble.Length > 0)
            endObj = bubble[0];
        else if (past.Length > 0)
            endObj = past[0];
        else if (shampPastes.Length > 0)
            endObj = shampPastes[0];
        if (endObj != null)
            hand.arrowhandAnim(gameObject, endObj);
    }


    // Update is called once per frame
    void Update()
    {

    }
    public void BeginDrag()
    {
        if (isCleanStart)
        {
            hand.HideHand();
            curObj = gameObject;
            // Pos is the start position that EndDrag and ProgressEndCheck move the tool back to.
            Pos = curObj.transform.position;
            loader.SetActive(true);
            setSounds();
            if (cleanParticle != null)
                cleanParticle.gameObject.SetActive(true);
            // mySpr keeps the normal sprite so that EndDrag or ProgressEndCheck can put it back
            // after the drag sprite is shown.
            if (dragSpr != null)
            {
                mySpr = curObj.GetSprite();
                curObj.SetSprite(dragSpr);
            }
            if (cleanId == 0)
                curObj.SetRotation(0f, 0f, 0f);
            // Distances are measured from toolHit when one is assigned, such as a tip child
            // object, and otherwise from the tool itself.
            if (toolHit != null)
            {
                curHitObj = toolHit;
            }
            else
            {
                curHitObj = curObj;
            }
        }
    }
    public void BeginDragShamp(GameObject obj)
    {
        if (isCleanStart)
        {
            hand.HideHand();
            // Shampoo objects must have integer names, or int.Parse throws; EndDragZoom only acts
            // when this parsed id is 0.
            curID = int.Parse(obj.name);
            curObj = obj;
            Pos = curObj.transform.position;
        }
    }
    public void onDrag()
    {
        if (isCleanStart)
        {
            curObj.getMousePosition();
            if (cleanId == 0)
            {
                // Mode 0 raises each dust alpha toward 1. The loop tests isCleanStart so it stops
                // as soon as ProgressEndCheck completes the step partway through.
                for (int i = 0; i < dust.Length && isCleanStart; i++)
                {
                    if (dust[i].getAlpha() < 1f)
                    {
                        dist = curHitObj.getDistance(dust[i]);
                        if (dist < hitValue)
                        {
                            if (cleanParticle != null && cleanId == 0 && !isParticleOnType)
                                cleanParticle.Emit(2);

                            dust[i].setAlpha(dust[i].getAlpha() + fadeValue);
                            // The array-level alpha divided by the count gives the fill; with 4
                            // dust objects and a value of 3, the bar is at 0.75.
                            scaleVal = dust.getAlpha() / dust.Length;
                            bar.transform.localScale = new Vector3(scaleVal, 1f, 1f);
                        }
                        // The end check runs for every dust still below full alpha, whether or not
                        // it was in range this frame.
                        ProgressEndCheck();
                    }

                }
            }
            if (cleanId == 1)
            {
                for (int i = 0; i < dust.Length && isCleanStart; i++)
                {
                    if (dust[i].getAlpha() > 0f)
                    {
                        dist = curHitObj.getDistance(dust[i]);
                        if (dist < hitValue)
                        {
                            if (cleanParticle != null && cleanId == 1 && !isParticleOnType)
                                cleanParticle.Emit(2);

                            dust[i].setAlpha(dust[i].getAlpha() - fadeValue);
                            // When dust1 is used, it is read with the same index as dust, so it
                            // must be at least as long as dust.
                            if (dust1.Length > 0)
                                dust1[i].setAlpha(dust1[i].getAlpha() - fadeValue);
                            scaleVal = dust.getAlpha() / dust.Length;
                            // The fill is inverted because these modes fade dust out; a value of 1
                            // out of 4 remaining gives a fill of 0.75.
                            scaleVal = 1f - scaleVal;
                            bar.transform.localScale = new Vector3(scaleVal, 1f, 1f);
                        }
                        ProgressEndCheck();
                    }

                }
            }
            if (cleanId == 2 || cleanId == 3)
            {
                for (int i = 0; i < dust.Length && isCleanStart; i++)
                {
                    if (dust[i].getAlpha() > 0f)
                    {
                        dist = curHitObj.getDistance(dust[i]);
                        if (dist < hitValue)
                        {
                            if (cleanParticle != null && !isParticleOnType)
                                cleanParticle.Emit(2);

                            dust[i].setAlpha(dust[i].getAlpha() - fadeValue);
                            // Mode 2 also fades in bubble[i] and fades out past[i] at the same
                            // index, so both arrays need at least dust.Length elements.
                            if (cleanId == 2)
                            {
                                bubble[i].setAlpha(bubble[i].getAlpha() + fadeValue);
                                past[i].setAlpha(past[i].getAlpha() - fadeValue);
                            }

                            scaleVal = dust.getAlpha() / dust.Length;
                            scaleVal = 1f - scaleVal;
                            bar.transform.localScale = new Vector3(scaleVal, 1f, 1f);
                        }
                        ProgressEndCheck();
                    }

                }
            }


        }
    }
    public void onDragFinger()
    {
        if (isCleanStart)
        {
            runObj.getMousePosition();
            // Finger rubbing uses a fixed radius of 1 and a step of 0.01 per call, so a paste at
            // alpha 1 needs 100 in-range calls to clear.
            for (int i = 0; i < shampPastes.Length && isCleanStart; i++)
            {
                if (shampPastes[i].getAlpha() > 0)
                {
                    dist = runObj.getDistance(shampPastes[i]);
                    if (dist < 1f)
                    {
                        shampPastes[i].setAlpha(shampPastes[i].getAlpha() - 0.01f);
                        scaleVal = shampPastes.getAlpha() / shampPastes.Length;
                        scaleVal = 1f - scaleVal;
                        bar.transform.localScale = new Vector3(scaleVal, 1f, 1f);
                    }
                    ProgressEndCheck();
                }
            }
        }

    }
    public void onDragShamp()
    {
        curObj.getMousePosition();
    }
    public void EndDrag()
    {
        if (isCleanStart)
        {
            if (cleanParticle != null)
                cleanParticle.gameObject.SetActive(false);
            if (dragSpr != null)
                curObj.SetSprite(mySpr);
            settingMngr.StopSounds();
            curObj.transform.position = Pos;
        }
    }

    public void EndDragShamp()
    {
        // A drop within 2 units of shamppastParent counts as applied: the object is hidden and
        // locked, and the paste animation starts. Otherwise the object snaps back.
        dist = curObj.getDistance(shamppastParent);
        print(dist);
        if (dist < 2f)
        {
            curObj.EnableDrag(false);
            curObj.VisibleObj(false);
            settingMngr.DropSnd();
            StartCoroutine(AnimShamp());
        }
        else
        {
            curObj.SetPosition(Pos);
        }
        settingMngr.StopSounds();
        // The object goes back to Pos in both branches; when the drop succeeds it is already
        // hidden at that point.
        curObj.transform.position = Pos;
    }

    public void EndDragZoom()
    {
        if (cleanId == 5 && curID == 0)
        {
            for (int i = 0; i < dust.Length; i++)
            {
                dist = curObj.getDistance(dust[i]);
                // Only active dust counts, so each piece is removed and scored once. scaleVal
                // rises by 1/Length per piece; with 4 pieces, the fourth drop reaches 1.0 and
                // passes the 0.98 check.
                if (dist < hitValue && dust[i].activeSelf)
                {
                    dust[i].SetActive(false);
                    rewP.gameObject.SetPosition(dust[i]);
                    rewP.Play();
                    settingMngr.RevealSnd();

                    scaleVal += 1f / dust.Length;
                    bar.transform.localScale = new Vector3(scaleVal, 1f, 1f);
                    loader.SetActive(true);
                }
                ProgressEndCheck();
            }
        }
    }

    /// <summary>
    /// Walks the active pastes in order: it scales each one to full size over 0.7 s, then moves
    /// animShamp to the next paste if that one is active. At the end it shows the dropped object
    /// again, still locked, and fires OnComplete. Unlike DoInvoke, it leaves this object active.
    /// </summary>
    IEnumerator AnimShamp()
    {
        animShamp.SetActive(true);
        animShamp.SetPosition(shampPastes[0]);
        for (int i = 0; i < shampPastes.Length; i++)
        {
            if (shampPastes[i].activeSelf)
            {
                shampPastes[i].scaleTo(1f, 1f, 1f,0.7f);
                yield return new WaitForSeconds(0.7f);
                if ((i + 1) != shampPastes.Length)
                {
                    if (shampPastes[i + 1].activeSelf)
                    {
                        animShamp.moveTo(animShamp, shampPastes[i + 1],0.7f);
                        yield return new WaitForSeconds(0.7f);
                    }            
                }
            }
        }
        curObj.VisibleObj(true);
        curObj.EnableDrag(false);
        animShamp.SetActive(false);
        OnComplete.Invoke();
    }
    void setSounds()
    {
        settingMngr.PlayParticleSnd(soundIndex);
    }
    void ProgressEndCheck()
    {
        // The 0.98 threshold lets float steps that land just under 1 still finish the step.
        if (scaleVal >= 0.98f && isCleanStart)
        {
            if (cleanId == 0)
            { showerMode++; }
            // Mode 1 sets every dust alpha to zero here, so any faint leftovers vanish at
            // completion.
            if (cleanId == 1 && dust.Length > 0)
                dust.setAlpha(0f);
            // isCleanStart is cleared first, which ends this drag loop and keeps later drag calls
            // from completing the step again.
            isCleanStart = false;
            curStep++;
            scaleVal = 0f;
            loader.SetActive(false);
            if (cleanParticle != null)
                cleanParticle.gameObject.SetActive(false);
            if (dragSpr != null)
                curObj.SetSprite(mySpr);
            settingMngr.StopSounds();
            curObj.transform.position = Pos;
            // The bar is reset to a 0.01 x scale rather than 0 for the next use.
            bar.transform.localScale = new Vector3(0.01f, 1f, 1f);
            curObj.EnableDrag(false);
            LevelEnd();
        }
    }
    void LevelEnd()
    {
        DoInvoke();
    }
    /// <summary>
    /// Listeners run before this object is deactivated, so they can still read its state.
    /// </summary>
    void DoInvoke()
    {
        OnComplete.Invoke();
        gameObject.SetActive(false);
    }
}
