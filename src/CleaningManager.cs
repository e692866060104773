/*
 * Runs a level in two phases: an optional drag-and-drop phase that drops grouped items onto
 * matching targets, then a cleaning phase that follows cleaningOrder one tool at a time. Start
 * names each drag item "DragObjects-group-index" from the counts in dragItemsSeperator, and
 * beginDragItems and EndDragItems use that name to match groups to DragHit targets by index. Once
 * every item is placed, checkDragItemEnd raises onCompleteDragItem and can start cleaning. Dragged
 * tools then fade dust, bubble, water and dummy pieces, and ProgressEndCheck with checkCleaningEnd
 * moves to the next tool until onCompleteCleaning is raised. curBtn advances when a step is
 * enabled, not when it ends.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;

public class CleaningManager : MonoBehaviour
{
    /// <summary>
    /// Piece arrays are read at the same index across tools, so water, bubble and dust2 must line
    /// up one for one.
    /// </summary>
    public GameObject[] CleanObjects, CleanHit, DragObjects, DragHit, DragEndObjs, Arrows, CleanPopup, cleanIconBtn, dust1, dust2, dust3, water, bubble, dummy;
    public GameObject loader, bar, handArrow, dragItemPopup, cleanObjPanel, eye, cleanIconBtnParent;
    public GameObject curObj, curarrow, curCleanHit, popup;
    public float DragHitValue = 1, CleanHitValue = 2, fadeSpeed = 0.005f;
    public ParticleSystem StarParticle;
    public ParticleSystem[] CleanParticle;
    private Vector3 Pos;
    private float[] time;
    /// <summary>
    /// curDragID and curEndID come from the dragged item's name. curBtn is the index into
    /// cleanOrderAry of the next step to enable.
    /// </summary>
    private int curID, curItem, dragCount, curDragID, curBtn, curEndID;
    public Text dragCountText;
    private int mins, secs, hours;
    private float scaleVal;
    public bool[] rub;
    /// <summary>
    /// Holds one item count per drop target, as strings. "2","3" sends items 0 and 1 to DragHit[0]
    /// and items 2 to 4 to DragHit[1].
    /// </summary>
    public string[] dragItemsSeperator;
    private int[] tempArr, cleanOrderAry;
    private int curStep, prevStep;
    public int showerMode;
    public int soundStartIndex;
    private SettingsManager settingMngr;
    public bool isDragObjAtStart = true, isEyeMode, isSelfStart = true, isPopupAvailable, TestingMode,
        isIconClean, proceedToClean = true;
    public float dist;
    public UnityEvent onCompleteDragItem, onCompleteCleaning;
    public string cleaningOrder;

    // Start is called before the first frame update
    void Start()
    {
        settingMngr = GameObject.Find("SettingPanel").GetComponent<SettingsManager>();

        // Each drag item gets a CanvasGroup before EnableDrag is first called on it, and stays
        // locked until InitGame.
        for (int i = 0; i < DragObjects.Length; i++)
        {
            checkCanvasGroup(DragObjects[i]);
            DragObjects[i].EnableDrag(false);
        }

        // A missing reference here or below is only logged through ErrorThrow, not raised.
        if (cleanObjPanel != null)
            cleanObjPanel.SetActive(false);
        else
            ErrorThrow("Cleaning Object Panel not set");

        for (int i = 0; i < CleanObjects.Length; i++)
        {
            checkCanvasGroup(CleanObjects[i]);
            CleanObjects[i].EnableDrag(false);
            CleanObjects[i].SetActive(false);
        }

        for (int i = 0; i < DragEndObjs.Length; i++)
        {
            DragEndObjs[i].SetActive(false);
        }

        for (int i = 0; i < CleanPopup.Length; i++)
        {
            CleanPopup[i].SetActive(false);
        }

        // tempArr has one entry per DragHit, so dragItemsSeperator needs at least that many
        // numbers.
        tempArr = new int[DragHit.Length];
        for (int i = 0; i < tempArr.Length; i++)
        {
            tempArr[i] = int.Parse(dragItemsSeperator[i]);
        }

        // Walks the items in order and moves to the next group when the sum of the earlier group
        // sizes plus the current size is reached. With counts 2 and 3, items 0 and 1 stay in group
        // 0 and item 2 bumps curStep to 1. prevStep then becomes 2, so items 3 and 4 pass 3 < 5
        // and 4 < 5.
        for (int i = 0; i < DragObjects.Length; i++)
        {
            if (curStep - 1 >= 0)
            {
                prevStep = 0;
                for (int j = 0; j < curStep; j++)
                {
                    prevStep = prevStep + tempArr[j];
                }
            }

            if (i < tempArr[curStep] + prevStep)
            {
                DragObjects[i].name = "DragObjects-" + curStep + "-" + i;
            }
            else
            {
                curStep = curStep + 1;
                DragObjects[i].name = "DragObjects-" + curStep + "-" + i;
            }
        }
        // Targets are named by index, so a drop matches when the item's group equals the target's
        // name.
        for (int i = 0; i < DragHit.Length; i++)
        {
            DragHit[i].name = i.ToString();
        }
        
        // With isSelfStart off, Start leaves the game idle.
        if(isSelfStart)
            InitGame();
    }

    void GetDate()
    {
    }

    void InitGame()
    {

        // Drag and Drop Initiated
        if (isDragObjAtStart)
        {
            ErrorThrow("DRAG AND DROP STARTED");

            // Pop up at start if available
            if (isPopupAvailable)
            {
                if (dragItemPopup != null)
                {
                    dragItemPopup.SetActive(true);
                }
                else
                {
                    ErrorThrow("Drag Item Popup Not Set");
                }
            }

            // Dragging if object not empty
            if (DragObjects.Length > 0)
            {
                for (int i = 0; i < DragObjects.Length; i++)
                {
                    DragObjects[i].EnableDrag();
                }
            }
            else
            {
                ErrorThrow("Drag Objects Not Set");
            }

            if (handArrow != null)
            {
                if (DragObjects[0] != null)
                {
                    // The hint hand points from the first item to the first end object.
                    handArrow.arrowhandAnim(DragObjects[0], DragEndObjs[0], 1.5f);
                }
                else
                {
                    ErrorThrow("Drag Objects Not Set");
                }
            }
            else
            {
                ErrorThrow("Arrow Hand Item Not Set");
            }
        }
        else
        {
            startCleaningProcess();
        }

    }
    public void beginDragItems(GameObject obj)
    {
        handArrow.HideHand();
        if (DragObjects.Length > 0)
        {
            curObj = obj;
            // The name has the format set in Start. Part 1 is the group, matched to a DragHit
            // index, and part 2 is the item's own index, which picks its DragEndObjs entry.
            string[] str = obj.name.Split('-');
            curDragID = int.Parse(str[1]);
            curEndID = int.Parse(str[2]);
            Pos = curObj.GetPosition();            
        }
        else
        {
            ErrorThrow("Drag Object Not Set");
        }
    }

    public void onDragItems()
    {
        if (DragObjects.Length > 0)
        {
            curObj.getMousePosition();
        }
    }

    public void EndDragItems()
    {
        if (DragHit.Length > 0)
        {
            // The first target within 2 units whose index equals the item's group takes the item.
            // The break stops an item from counting twice.
            for (int i = 0; i < DragHit.Length; i++)
            {
                float dist = curObj.getDistance(DragHit[i]);
                print(dist);
                if (dist < 2 && curDragID == int.Parse(DragHit[i].name))
                {
                    if (StarParticle != null)
                    {
                        StarParticle.gameObject.SetPosition(curObj);
                        StarParticle.Play();
                    }
                    else
                        ErrorThrow("Star Particle Not Set");

                    // The dragged item is hidden and its placed copy, DragEndObjs[curEndID], is
                    // shown in its place.
                    curObj.SetActive(false);
                    if (DragEndObjs.Length > i)
                    {
                        DragEndObjs[curEndID].SetActive(true);
                    }
                    else
                    {
                        ErrorThrow("Drag End Item Not Set");
                    }
                    dragCount++;
                    // The counter text reads placed over total, such as 3/5.
                    dragCountText.text = dragCount + "/" + DragObjects.Length;
                    settingMngr.RevealSnd();
                    break;
                }
            }
            checkDragItemEnd();
        }
        else
        {
            ErrorThrow("Drag Hit Object Not Set");
        }
        // The item is moved back to Pos on every drop, and after a match it is already hidden.
        if (DragObjects.Length > 0)
        {
            curObj.SetPosition(Pos);
        }
    }

    void checkDragItemEnd()
    {
        if (DragObjects.Length > 0 && dragCount >= DragObjects.Length)
        {
            popup.popUp(1, 0, 2);
            ErrorThrow("DRAG AND DROP FINISHED");
            // GetPersistentEventCount counts only listeners set in the Inspector, so listeners
            // added only in code do not make this fire.
            if (onCompleteDragItem.GetPersistentEventCount() > 0)
            {
                onCompleteDragItem.Invoke();
            }
            // With proceedToClean off, the cleaning phase waits for a separate call to
            // startCleaningProcess.
            if (proceedToClean)
                startCleaningProcess();
        }
    }

    public void startCleaningProcess()
    {
        ErrorThrow("CLEANING PROCESS STARTED");

        for (int i = 0; i < cleanIconBtn.Length; i++)
        {
            checkCanvasGroup(cleanIconBtn[i]);
        }

        // BeginClean parses these names back into tool ids, so they must be set before any tool is
        // shown.
        for (int i = 0; i < CleanObjects.Length; i++)
        {
            CleanObjects[i].name = i.ToString();
        }

        // Each character is one tool id, so "0213" runs tools 0, 2, 1 and then 3.
        if (cleaningOrder.Length > 0)
        {
            cleanOrderAry = new int[cleaningOrder.Length];
            for (int i = 0; i < cleaningOrder.Length; i++)
            {
                cleanOrderAry[i] = int.Parse(cleaningOrder[i].ToString());
            }
            // rub is indexed by tool id, so it is sized to CleanObjects.
            rub = new bool[CleanObjects.Length];
            curID = cleanOrderAry[curBtn];
        }

        if (isIconClean)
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
            // curBtn moves past the step as soon as it is enabled, so it points at the next step
            // to enable.
            EnableObj(cleanOrderAry[curBtn]);
            curBtn++;
        }
    }

    /// <summary>
    /// Locks every icon except the one for the next step, then advances curBtn.
    /// </summary>
    void EnableBtn()
    {
        int val = cleanOrderAry[curBtn];
        for (int i = 0; i < cleanIconBtn.Length; i++)
        {
            cleanIconBtn[i].EnableDrag(false);
        }
        cleanIconBtn[val].EnableDrag();
        curBtn++;
    }

    public void EnableObj(int n)
    {
        // cleanIconBtn is read even when icons are off, so it needs an entry for each tool id
        // used.
        cleanIconBtn[n].EnableDrag(false);
        settingMngr.BtnClickSnd();
        CleanObjects[n].SetActive(true);
        CleanObjects[n].EnableDrag();
        CleanObjects[n].popUp(0, 1, .7f);

        if (isPopupAvailable)
        {
            if (CleanPopup.Length > 0)
            {
                if (CleanPopup[n] != null)
                {
                    CleanPopup[n].SetActive(true);
                }
                else
                {
                    ErrorThrow("Clean Popup Not Set");
                }
            }
            else
            {
                ErrorThrow("Clean Popup Not Set");
            }
        }
        // From this point onDrag responds to tool n.
        rub[n] = true;
    }

    /// <summary>
    /// Picks up a tool. curID comes from the name set in startCleaningProcess, and Pos is stored so
    /// EndClean and ProgressEndCheck can put the tool back.
    /// </summary>
    public void BeginClean(GameObject obj)
    {
        curID = int.Parse(obj.name);
        curObj = obj;
        Pos = curObj.transform.position;
        if (loader != null)
            loader.SetActive(true);
        else
            ErrorThrow("Progress Loader Not Set");

        if (CleanParticle.Length > 0 && CleanParticle[curID] != null)
        {
            CleanParticle[curID].gameObject.SetActive(true);
        }

        setSounds(curID);

        // CleanHit needs one slot per tool, and an empty slot measures from the dragged object
        // itself.
        if (CleanHit[curID] == null)
        {
            curCleanHit = curObj;
        }
        else
        {
            curCleanHit = CleanHit[curID];
        }
    }

    public void onDrag()
    {
        if (rub[curID])
        {
            curObj.getMousePosition();
            // On each frame, every visible dust1 piece within 4.5 units loses .005 alpha, about
            // 200 frames of rubbing per piece. The bar shows 1 minus the array's getAlpha value
            // over the piece count.
            if (curID == 0)
            {
                for (int i = 0; i < dust1.Length && rub[curID]; i++)
                {
                    if (dust1[i].getAlpha() > 0)
                    {
                        dist = curCleanHit.getDistance(dust1[i]);
                        if (dist < 4.5f)
                        {
                            // Tools 2 and 3 emit nothing.
                            if (CleanParticle.Length > 0 && CleanParticle[curID] != null)
                                CleanParticle[curID].Emit(2);
                            dust1[i].setAlpha(dust1[i].getAlpha() - .005f);
                            scaleVal = dust1.getAlpha() / dust1.Length;
                            scaleVal = 1 - scaleVal;
                            bar.transform.localScale = new Vector3(scaleVal, 1, 1);
                        }
                        ProgressEndCheck();
                    }
                }
            }

            // Tool 1 builds bubbles up toward full alpha, so the bar uses the ratio without
            // inverting it.
            if (curID == 1)
            {
                for (int i = 0; i < bubble.Length && rub[curID]; i++)
                {
                    if (bubble[i].getAlpha() < 1)
                    {
                        dist = curCleanHit.getDistance(bubble[i]);
                        if (dist < 4.5)
                        {
                            if (CleanParticle.Length > 0 && CleanParticle[curID] != null)
                                CleanParticle[curID].Emit(2);
                            bubble[i].setAlpha(bubble[i].getAlpha() + .005f);
                            scaleVal = bubble.getAlpha() / bubble.Length;
                            bar.transform.localScale = new Vector3(scaleVal, 1, 1);
                        }
                        ProgressEndCheck();
                    }
                }
            }

            // Tool 2 raises water while fading the bubble and dust2 pieces at the same index, and
            // the bar follows water alone.
            if (curID == 2)
            {
                for (int i = 0; i < water.Length && rub[curID]; i++)
                {
                    if (water[i].getAlpha() < 1)
                    {
                        dist = curCleanHit.getDistance(water[i]);
                        if (dist < 4.5)
                        {
                            water[i].setAlpha(water[i].getAlpha() + .005f);
                            bubble[i].setAlpha(bubble[i].getAlpha() - .005f);
                            dust2[i].setAlpha(dust2[i].getAlpha() - .005f);
                            scaleVal = water.getAlpha() / water.Length;
                            bar.transform.localScale = new Vector3(scaleVal, 1, 1);
                        }
                        ProgressEndCheck();
                    }
                }
            }

            // Tool 3 fades the water back out, so the bar is inverted again.
            if (curID == 3)
            {
                for (int i = 0; i < water.Length && rub[curID]; i++)
                {
                    if (water[i].getAlpha() > 0)
                    {
                        dist = curCleanHit.getDistance(water[i]);
                        if (dist < 4.5)
                        {
                            water[i].setAlpha(water[i].getAlpha() - .005f);
                            scaleVal = water.getAlpha() / water.Length;
                            scaleVal = 1 - scaleVal;
                            bar.transform.localScale = new Vector3(scaleVal, 1, 1);
                        }
                        ProgressEndCheck();
                    }
                }
            }

            // Tool 4 fades dust3 and reaches further, to 7.5 units.
            if (curID == 4)
            {
                for (int i = 0; i < dust3.Length && rub[curID]; i++)
                {
                    if (dust3[i].getAlpha() > 0)
                    {
                        dist = curCleanHit.getDistance(dust3[i]);
                        if (dist < 7.5)
                        {
                            if (CleanParticle.Length > 0 && CleanParticle[curID] != null)
                                CleanParticle[curID].Emit(2);
                            dust3[i].setAlpha(dust3[i].getAlpha() - .005f);
                            scaleVal = dust3.getAlpha() / dust3.Length;
                            scaleVal = 1 - scaleVal;
                            bar.transform.localScale = new Vector3(scaleVal, 1, 1);
                        }
                        ProgressEndCheck();
                    }
                }
            }

            // Tool 5 raises dummy pieces, and the bar tracks their ratio directly.
            if (curID == 5)
            {
                for (int i = 0; i < dummy.Length && rub[curID]; i++)
                {
                    if (dummy[i].getAlpha() < 1)
                    {
                        dist = curCleanHit.getDistance(dummy[i]);
                        if (dist < 4.5)
                        {
                            if (CleanParticle.Length > 0 && CleanParticle[curID] != null)
                                CleanParticle[curID].Emit(2);
                            dummy[i].setAlpha(dummy[i].getAlpha() + .005f);
                            scaleVal = dummy.getAlpha() / dummy.Length;
                            bar.transform.localScale = new Vector3(scaleVal, 1, 1);
                        }
                        ProgressEndCheck();
                    }
                }
            }

        }
    }

    /// <summary>
    /// Ends a drag without finishing the step. Progress stays in the pieces' alpha, so the next
    /// drag resumes it.
    /// </summary>
    public void EndClean()
    {
        settingMngr.StopSounds();
        curObj.transform.position = Pos;
        if (CleanParticle.Length > 0 && CleanParticle[curID] != null)
        {
            CleanParticle[curID].gameObject.SetActive(false);
        }
    }

    void ProgressEndCheck()
    {
        // showerMode counts completions of tool 0.
        if (scaleVal >= .98f && rub[curID])
        {
            if (curID == 0)
                showerMode++;

            if (CleanParticle.Length > 0 && CleanParticle[curID] != null)
            {
                CleanParticle[curID].gameObject.SetActive(false);
            }
            // The bar is reset for the next tool. curBtn is not advanced here because enabling the
            // step already did that.
            scaleVal = 0;
            rub[curID] = false;
            loader.SetActive(false);
            settingMngr.StopSounds();
            bar.transform.localScale = new Vector3(.01f, 1, 1);
            curObj.transform.position = Pos;

            curObj.SetActive(false);
            checkCleaningEnd();
        }
    }

    void checkCleaningEnd()
    {
        // With the order "01", the start enables tool 0 and sets curBtn to 1, and finishing it
        // enables tool 1 and sets curBtn to 2. Finishing tool 1 then meets 2 >= 2 and ends
        // cleaning.
        if (curBtn >= cleaningOrder.Length)
        {
            ErrorThrow("CLEANING LEVEL FINSIHED");
            // The panel is hidden only when there are Inspector listeners to raise.
            if (onCompleteCleaning.GetPersistentEventCount() > 0)
            {
                cleanObjPanel.popUp(1, 0, .7f);
                onCompleteCleaning.Invoke();
            }
        }
        else
        {
            if (isIconClean)
            {
                EnableBtn();
            }
            else
            {
                print(cleanOrderAry[curBtn]);
                EnableObj(cleanOrderAry[curBtn]);
                curBtn++;
            }
        }
    }

    void setSounds(int n)
    {
        settingMngr.PlayParticleSnd(soundStartIndex + n);
    }

    /// <summary>
    /// Adds a CanvasGroup only when the object lacks one, so repeated calls add no duplicates.
    /// </summary>
    void checkCanvasGroup(GameObject obj)
    {
        if (obj.GetComponent<CanvasGroup>() == null)
        {
            obj.AddComponent<CanvasGroup>();
        }
    }

    /// <summary>
    /// Only logs through Debug.Log, and is used for progress messages as well as missing
    /// references.
    /// </summary>
    void ErrorThrow(string str)
    {
        Debug.Log(str);
    }

    public void StartTire()
    {
    }
}
