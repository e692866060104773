/*
 * Runs drag-and-drop placement levels: a piece is picked up, a proxy (runObj) or the piece itself
 * follows the pointer, and on release its distance to a target is compared with hitValue.
 * BeginDrag, BeginDragGroup and BeginDragObj each record the current piece and id, and each is
 * paired with its own release method (EndDrag, EndDragGroup, EndDragModel, EndDragFeed or
 * EndDragModelObj). Successful drops play a reward effect and raise a shared counter. When the
 * counter reaches the total number of targets, or in some modes right away, EndLevelActivity
 * optionally hides and moves the panel out before raising OnComplete.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SimpleDragManager : MonoBehaviour {
    public SettingsManager settingMngr;
    public GameObject arrow, hand, runObj, dragObjsParent, dragObjsEndparent, moveObj, model, mouth, animFood;
    public ParticleSystem rewP;
    public int stepId;
    public float hitValue;
    public string levelMode, stepMode;
    public bool isDefaultStart, isMoveStart, isMoveEnd, isEndHide;
    public GameObject[] endObjs, dragObjs, movePoses, group0EndObjs, group1EndObjs, group2EndObjs, group3EndObjs;
    public bool[] isGroup0ObjPlaced, isGroup1ObjPlaced, isGroup2ObjPlaced, isGroup3ObjPlaced;
    int curId, curGId, count, dragObjsCount;
    public int charID, curFoodId;
    bool isEating;
    float dist;
    Vector3 startPos;
    Sprite curSpr;
    GameObject curObj;
    GameObject[] curGroupEndObjs;
    bool[] isCurGroupObjPlaced;
    public UnityEvent OnComplete;

    void Start() {
        // Each group gets one placed flag per target slot, so the flag arrays always match the
        // target arrays in length.
        isGroup0ObjPlaced = new bool[group0EndObjs.Length];
        isGroup1ObjPlaced = new bool[group1EndObjs.Length];
        isGroup2ObjPlaced = new bool[group2EndObjs.Length];
        isGroup3ObjPlaced = new bool[group3EndObjs.Length];
        if (dragObjsParent != null) {
            // dragObjs is rebuilt from the parent's children, and dragObjsCount is only set here;
            // with no parent the count stays 0 and StartDrag1 shows no pieces.
            dragObjsCount = dragObjsParent.transform.childCount;
            dragObjs = new GameObject[dragObjsCount];
            ExtensionMethods.getObjectsFromGroup(dragObjs, dragObjsParent);
        }
        if (isDefaultStart) {
            StartDrag();
        }
    }

    void Update() {
    }

     void DoHandAnim() {
        // This needs at least one element in both dragObjs and group0EndObjs.
        hand.arrowhandAnim(dragObjs[0], group0EndObjs[0], 1);
    }

    public void StartDrag() {
        gameObject.SetActive(true);
        gameObject.VisibleObj(true);
        if (isMoveStart) {
            moveObj.SetActive(true);
            // When the tween finishes it calls "StartDrag1" on this object by name, so renaming
            // StartDrag1 breaks this path.
            moveObj.moveToEffect(movePoses[0], movePoses[1], iTween.EaseType.easeOutBounce, 1f, gameObject, "StartDrag1");
        } else {
            StartDrag1();
        }
    }
     void StartDrag1() {
        DoHandAnim();

        for (int i = 0; i < dragObjsCount; i++) {
            dragObjs[i].VisibleObj(true);
            dragObjs[i].SetActive(true);
        }
        for (int i = 0; i < endObjs.Length; i++) {
        }
        // All group slots are cleared, so calling StartDrag again lets every target be filled
        // anew.
        for (int i = 0; i < group0EndObjs.Length; i++) {
            isGroup0ObjPlaced[i] = false;
        }
        for (int i = 0; i < group1EndObjs.Length; i++) {
            isGroup1ObjPlaced[i] = false;
        }
        for (int i = 0; i < group2EndObjs.Length; i++) {
            isGroup2ObjPlaced[i] = false;
        }
        for (int i = 0; i < group3EndObjs.Length; i++) {
            isGroup3ObjPlaced[i] = false;
        }
    }

    public void BeginDrag(GameObject obj) {
        hand.HideHand();
        curObj = obj;
        curObj.setAlpha(0);
        curSpr = obj.GetSprite();
        if (curObj.NameCheck()) {
            // curId is only updated when NameCheck passes; otherwise the id from the previous drag
            // stays, and EndDrag uses it to index endObjs.
            curId = int.Parse(obj.name);
        }
        startPos = obj.transform.position;
        runObj.SetRotation(obj);
        runObj.SetScale(obj);
        runObj.SetSprite(curSpr, 100, true);
        runObj.SetActive(true);
    }
    public void BeginDragGroup(GameObject obj) {
        hand.HideHand();
        curObj = obj;
        curObj.setAlpha(0);
        curSpr = obj.GetSprite();
        // Group pieces are named "id-group", for example "3-1", which gives curId 3 and curGId 1;
        // a name without '-' makes the second index fail.
        curId = int.Parse(obj.name.Split('-')[0]);
        curGId = int.Parse(obj.name.Split('-')[1]);

        // A group id outside 0..3 leaves curGroupEndObjs and the flags from the previous group
        // drag in place.
        if (curGId == 0) {
            curGroupEndObjs = group0EndObjs;
            // This takes a copy of the group's flags; EndDragGroup writes to both the copy and the
            // group's own array, so the placement persists across drags.
            isCurGroupObjPlaced = new bool[group0EndObjs.Length];
            for (int i = 0; i < isCurGroupObjPlaced.Length; i++) {
                isCurGroupObjPlaced[i] = isGroup0ObjPlaced[i];
            }
        } else if (curGId == 1) {
            curGroupEndObjs = group1EndObjs;
            isCurGroupObjPlaced = new bool[group1EndObjs.Length];
            for (int i = 0; i < isCurGroupObjPlaced.Length; i++) {
                isCurGroupObjPlaced[i] = isGroup1ObjPlaced[i];
            }
        } else if (curGId == 2) {
            curGroupEndObjs = group2EndObjs;
            isCurGroupObjPlaced = new bool[group2EndObjs.Length];
            for (int i = 0; i < isCurGroupObjPlaced.Length; i++) {
                isCurGroupObjPlaced[i] = isGroup2ObjPlaced[i];
            }
        } else if (curGId == 3) {
            curGroupEndObjs = group3EndObjs;
            isCurGroupObjPlaced = new bool[group3EndObjs.Length];
            for (int i = 0; i < isCurGroupObjPlaced.Length; i++) {
                isCurGroupObjPlaced[i] = isGroup3ObjPlaced[i];
            }
        }

        startPos = obj.transform.position;
        runObj.SetRotation(obj);
        runObj.SetScale(obj);
        runObj.SetSprite(curSpr, 100, true);
        runObj.SetActive(true);
    }

    public void BeginDragObj(GameObject obj) {
        hand.HideHand();
        curObj = obj;
        // The piece itself moves in this mode, with no proxy; startPos lets EndDragModelObj put it
        // back on a miss.
        startPos = obj.transform.position;
        if (dragObjsEndparent != null) {
            curObj.transform.SetParent(dragObjsEndparent.transform);
        }
    }

    public void Drag() {
        runObj.getMousePosition();
    }

    public void DragObj() {
        curObj.getMousePosition();
    }

    public void EndDrag() {
        dist = runObj.getDistance(endObjs[curId]);
        // The test is strict, so a distance exactly equal to hitValue counts as a miss.
        if (dist < hitValue) {
            HitActivity();
        } else {
            // On a miss the hidden original becomes visible again at its start position, because
            // only the proxy moved.
            curObj.setAlpha(1);
        }
        runObj.SetActive(false);
    }

    void HitActivity() {
        curObj.SetActive(false);
        endObjs[curId].SetActive(true);
        endObjs[curId].GetComponent<Image>().color = new Color32(255, 255, 255, 255);
        rewP.gameObject.SetPosition(endObjs[curId]);
        EndCheck();
    }
    void EndCheck() {
        rewP.Play();
        settingMngr.RevealSnd();
        count++;
        print(endObjs.Length + group0EndObjs.Length + group1EndObjs.Length + group2EndObjs.Length + group3EndObjs.Length);
        // The goal is the sum of all target arrays; for example 2 endObjs plus 3 group0 targets
        // need 5 hits, then count resets to 0 before the level ends.
        if (count >= (endObjs.Length + group0EndObjs.Length + group1EndObjs.Length + group2EndObjs.Length + group3EndObjs.Length)) {
            count = 0;
            EndLevelActivity();
        }
    }

    public void EndDragGroup() {
        bool isHit = false;
        // The first free slot within range takes the piece; occupied slots are skipped, so a
        // second identical piece can fill another nearby slot.
        for (int i = 0; i < curGroupEndObjs.Length; i++) {
            dist = runObj.getDistance(curGroupEndObjs[i]);
            if (dist < hitValue && isCurGroupObjPlaced[i] == false) {
                isHit = true;
                isCurGroupObjPlaced[i] = true;
                if (curGId == 0) {
                    isGroup0ObjPlaced[i] = true;
                } else if (curGId == 1) {
                    isGroup1ObjPlaced[i] = true;
                } else if (curGId == 2) {
                    isGroup2ObjPlaced[i] = true;
                } else if (curGId == 3) {
                    isGroup3ObjPlaced[i] = true;
                }
                curObj.SetActive(false);
                curGroupEndObjs[i].SetActive(true);
                curGroupEndObjs[i].GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                rewP.gameObject.SetPosition(curGroupEndObjs[i]);
                EndCheck();

                // The loop stops after one slot, so one drop never fills two slots or calls
                // EndCheck twice.
                break;
            }
        }
        if(!isHit) {
            curObj.setAlpha(1);
        }
        runObj.SetActive(false);
    }
    public void EndDragModel() {
        dist = runObj.getDistance(model);
        if (dist < hitValue) {
            // count is raised here, but EndCheck is not called, so this path never finishes the
            // level by itself.
            endObjs[curId].SetActive(true);
            count++;
            curObj.SetActive(false);
            rewP.gameObject.SetPosition(model);
            rewP.Play();
            settingMngr.RevealSnd();
        } else {
            curObj.setAlpha(1);
        }
        runObj.SetActive(false);
    }

    public void EndDragFeed() {
        dist = runObj.getDistance(mouth);
        // Only the food whose id equals curFoodId is accepted, and isEating rejects new drops
        // until FeedEndCheck runs when the shrink tween ends.
        if (dist < hitValue && curId == curFoodId && isEating == false) {
            isEating = true;
            count++;
            curObj.SetActive(false);

            animFood.SetSprite(curSpr, 100, true);
            animFood.SetPosition(mouth);
            animFood.SetScale(1, 1, 1);
            animFood.SetActive(true);
            // The tween calls "FeedEndCheck" by name when it finishes, which clears isEating and
            // raises OnComplete.
            animFood.scaleTo(0, 0, 0, 5, gameObject, "FeedEndCheck");

            rewP.gameObject.SetPosition(mouth);
            rewP.Play();
            settingMngr.RevealSnd();
        } else {
           curObj.setAlpha(1);
        }
        runObj.SetActive(false);
    }

    public void FeedEndCheck() {
        isEating = false;
        animFood.SetActive(false);
        OnComplete.Invoke();   
    }

    public void EndDragModelObj() {
        dist = curObj.getDistance(model);
        if (dist < hitValue) {
            count++;
            curObj.SetPosition(model);
            curObj.SetActive(true);

            rewP.gameObject.SetPosition(model);
            rewP.Play();
            settingMngr.RevealSnd();

            // A single hit finishes the level at once, whatever the count.
            EndLevelActivity();
        } else {
            if (dragObjsParent != null) {
                // On a miss the piece is put back under its original parent and returned to
                // startPos, undoing BeginDragObj.
                curObj.transform.SetParent(dragObjsParent.transform);
            }
            curObj.SetPosition(startPos);
        }
    }

    void EndLevelActivity() {
        if (isEndHide) {
            gameObject.VisibleObj(false);
        }
        if (isMoveEnd) {
            // The tween runs the start movement in reverse, from movePoses[1] to movePoses[0], and
            // then calls "DoInvoke" by name.
            moveObj.moveToEffect(movePoses[1], movePoses[0], iTween.EaseType.easeOutBounce, 1f, gameObject, "DoInvoke");
        } else {
            DoInvoke();
        }
    }

    void DoInvoke() {
        OnComplete.Invoke();
    }
}
