/*
 * Runs a drag-and-drop level, where each draggable item must be dropped near the target whose
 * index matches the item's group. One second after Start, startSetup splits DragObjects into
 * groups using the counts in ItemSeparator and encodes group and index in each object's name, then
 * calls InitDragFunction if DragOnStart is set. A successful drop hides the item, can show a
 * matching end object, and updates the counters; when every item is placed, onCompleteDrag fires.
 * beginDragItems, onDragItems and EndDragItems share curObj, curDragID, CurEndID and Pos, and are
 * blocked while isFreeze is true.
 */
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;
using UnityEngine.UI;

public class DragAndDropManager : MonoBehaviour
{
    SettingsManager settingMngr;

    public GameObject[] DragObjects;
    public GameObject[] DragHit;
    public GameObject[] DragEndObjects;
    public GameObject[] Clips;
    public GameObject[] dustbinMovePoses;
    public GameObject curObj;
    public GameObject HandArrow;
    public GameObject runObj;
    public GameObject dragPopup;
    public GameObject OuterParent;
    public GameObject InnerParent;
    public Text countTxt;
    public static GameObject curEndObj;
    public string LevelName;
    public string[] ItemSeparator;
    public ParticleSystem StarParticle;
    public bool DragOnStart = true;
    public bool EndObjectVisible = true;
    public bool hideEndObjects = true;
    public bool TutorialMode = true;
    public bool CustomEndMode = false;
    public bool isStartMove;
    public bool isEndMove;

    public int[] tempArr;
    public int[] tempArr2;
    public int TotalDragItems;
    public int CompletedItems;
    public int RemainingItems;
    public int curStep;
    public int prevStep;
    public int handStartObj;
    int curFreezeCount;
    /// <summary>
    /// In freeze mode, every freezeCount successful drops set isFreeze, which blocks all drag
    /// handlers until isFreeze is cleared.
    /// </summary>
    int freezeCount = 1;
    public UnityEvent onCompleteDrag;
    private int curDragID, CurEndID;
    public bool isFreeze;
    public bool isFreezeMode;
    public bool isFirst;

    Vector3 Pos;

    private void Start()
    {
        settingMngr = GameObject.Find("SettingPanel").GetComponent<SettingsManager>();
        // Setup is delayed one second through Invoke, by method name.
        Invoke("startSetup", 1f);
    }
    void startSetup()
    {
        for (int i = 0; i < DragObjects.Length; i++)
        {
            checkCanvasGroup(DragObjects[i]);
            DragObjects[i].EnableDrag(false);
        }
        if (hideEndObjects)
            for (int i = 0; i < DragEndObjects.Length; i++)
            {
                DragEndObjects[i].SetActive(false);
            }
        // Each ItemSeparator entry must parse as an integer count of items in one group.
        tempArr = new int[ItemSeparator.Length];
        for (int i = 0; i < tempArr.Length; i++)
        {
            tempArr[i] = int.Parse(ItemSeparator[i]);
        }
        // Items move to the next group once their index passes the running total. With counts
        // {2,3}, indices 0 to 1 are named group 0 and indices 2 to 4 group 1, for example
        // "DragObjects-1-3". The group only advances by one per item, so a count of 0 is not
        // skipped.
        for (int j = 0; j < DragObjects.Length; j++)
        {
            if (curStep - 1 >= 0)
            {
                prevStep = 0;
                for (int i = 0; i < curStep; i++)
                {
                    prevStep += tempArr[i];
                }
            }
            if (j < tempArr[curStep] + prevStep)
            {
                DragObjects[j].name = "DragObjects" + "-" + curStep + "-" + j;
            }
            else
            {
                curStep++;
                DragObjects[j].name = "DragObjects" + "-" + curStep + "-" + j;
            }
        }
        for (int i = 0; i < DragHit.Length; i++)
        {
            // Targets are named by index, so target i accepts only items of group i.
            DragHit[i].name = i.ToString();
        }
        if (DragOnStart)
            InitDragFunction();
    }
    public void InitDragFunction()
    {
        gameObject.SetActive(true);
        for (int i = 0; i < DragObjects.Length; i++)
        {
            DragObjects[i].EnableDrag(true);
            // Each call adds the full item count to TotalDragItems and RemainingItems again.
            TotalDragItems++;
            RemainingItems = RemainingItems + 1;
        }
        if (TutorialMode)
        {
            if (HandArrow != null)
            {
                HandArrow.arrowhandAnim(DragObjects[handStartObj], DragHit[handStartObj]);
            }
            else
                ErrorThrow("Hand Pointer Missing");
            if (dragPopup != null)
            {
                dragPopup.SetActive(true);
            }
        }
        if (isStartMove)
        {
            DragHit[0].SetActive(true);
            DragHit[0].moveTo(dustbinMovePoses[0], dustbinMovePoses[1]);
        }
    }
    public void beginDragItems(GameObject obj)
    {
        if (!isFreeze)
        {

            if (TutorialMode)
                if (HandArrow != null)
                    HandArrow.HideHand();
            if (DragObjects.Length > 0)
            {
                curObj = obj;

                // Reads the group and the overall index back from the "DragObjects-group-index"
                // name that startSetup set.
                string[] str = obj.name.Split('-');
                curDragID = int.Parse(str[1]);
                CurEndID = int.Parse(str[2]);
                Pos = curObj.GetPosition();

                // The item sits under OuterParent during the drag; EndDragItems moves it under
                // InnerParent afterward.
                if (OuterParent != null)
                    curObj.transform.SetParent(OuterParent.transform);
            }
            else
                ErrorThrow("Drag Object Not Set");
        }
    }
    public void onDragItems()
    {
        if (!isFreeze)
        {
            if (DragObjects.Length > 0)
            {
                curObj.getMousePosition();
            }
        }
    }
    public void EndDragItems()
    {
        if (!isFreeze)
        {
            if (DragHit.Length > 0)
            {
                for (int i = 0; i < DragHit.Length; i++)
                {
                    float dist = curObj.getDistance(DragHit[i]);
                    // A drop counts when it is within 3 units of a target whose name equals the
                    // item's group; the loop stops at the first match.
                    if (dist < 3f && curDragID == int.Parse(DragHit[i].name))
                    {
                        if (StarParticle != null)
                        {
                            StarParticle.gameObject.SetPosition(curObj);
                            StarParticle.Play();
                        }
                        else
                            ErrorThrow("Star Particle Not Set");

                        curObj.SetActive(false);
                        if (isFreezeMode)
                        {
                            curFreezeCount++;
                            if (curFreezeCount >= freezeCount)
                            {
                                curFreezeCount = 0;
                                isFreeze = true;
                            }
                        }
                        if (dragPopup != null)
                            dragPopup.SetActive(false);
                        if (EndObjectVisible)
                        {
                            // The end object is picked by the item's overall index, so
                            // DragEndObjects lines up with DragObjects.
                            if (DragEndObjects.Length > CurEndID)
                            {
                                DragEndObjects[CurEndID].SetActive(true);
                                curEndObj = DragEndObjects[CurEndID];
                            }
                            else
                                ErrorThrow("Drag End Item Not Set");
                            // Only the Fridge level in custom end mode sets the end object's Image
                            // colour to opaque white.
                            if (CustomEndMode && LevelName == "Fridge")
                            {
                                curEndObj.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                            }
                        }
                        CompletedItems++;
                        RemainingItems--;
                        settingMngr.RevealSnd();
                        if (countTxt != null)
                            countTxt.text = CompletedItems + "/" + DragObjects.Length;
                        break;
                    }

                }
                checkDragItemEnd();
            }
            else
                ErrorThrow("Drag Hit Object Not Set");
            // The dragged object always goes back to its start position and InnerParent, including
            // after a match, where it is already hidden.
            if (DragObjects.Length > 0)
            {
                if (InnerParent != null)
                    curObj.transform.SetParent(InnerParent.transform);
                curObj.SetPosition(Pos);
            }
        }
    }
    void checkDragItemEnd()
    {
        if (DragObjects.Length > 0)
        {
            if (CompletedItems >= DragObjects.Length)
            {
                ErrorThrow("DRAG AND DROP FINISHED");
                // Completion only acts when onCompleteDrag has listeners set in the Inspector;
                // listeners added in code are not counted. The Fridge level stays active
                // afterward.
                if (onCompleteDrag.GetPersistentEventCount() > 0)
                {
                    if (LevelName != "Fridge")
                        gameObject.SetActive(false);
                    onCompleteDrag.Invoke();
                    // With isEndMove set, the first target moves back from the second move point
                    // to the first, the reverse of its move in InitDragFunction.
                    if (isEndMove)
                        DragHit[0].moveTo(dustbinMovePoses[1], dustbinMovePoses[0]);
                }
            }
        }
    }
    void checkCanvasGroup(GameObject obj)
    {
        // Each draggable gets a CanvasGroup if it lacks one.
        if (obj.GetComponent<CanvasGroup>() == null)
            obj.AddComponent<CanvasGroup>();
    }
    void ErrorThrow(string str)
    {
        Debug.Log(str);
    }

}
