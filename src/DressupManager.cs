/*
 * Runs a drag-and-drop dressup level. The player picks a model part, ShowPanel3Props fills panel 3
 * with that part's prop buttons, and dragging a prop onto the part lets EndDrag swap the part's
 * sprite, play effects and mark the part complete. Once every entry of modelParts has been
 * completed, the done button appears, and LevelFinished and LevelFinished1 close the level. Panel
 * 3 either scrolls one content list (isScrollAvailable) or pages through groups with up and down
 * buttons. Props listed in rewardIds are covered by pooled reward buttons until a rewarded video
 * unlocks them, and the unlocks are kept in PlayerPrefs. StartDressup must run before any panel or
 * drag call, since it builds panel3PropsImg and rewardBtns and finds settingsMngr.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
public class DressupManager : MonoBehaviour
{
    public GameObject nextBtn,moreBtn,doneBtn,hAd;
    public GameObject model;
    public GameObject panel2,panel2S,panel3,panel3S;
    public GameObject p2BtnUp, p2BtnDown,p3BtnUp,p3BtnUpS,p3BtnDown,p3BtnDownS;
    public GameObject panel2G1,panel2G2;
    public GameObject Panel3PropsParent;
    public GameObject extra,rewardBtnsParent;
    public GameObject videoAdObj;
    public GameObject food, backRoof;
    public RectTransform panel2Content,panel3Content;
    
    /// <summary>
    /// Width of each part's block of prop indices in panel3PropsSpr when panel 3 does not scroll.
    /// The first prop of a part is curPartID * panel3PropsCount.
    /// </summary>
    public int panel3PropsCount;
    public int runtimeObjPartId;
    public int eyeChangPartId;
    /// <summary>
    /// Largest world-space distance between a dropped prop and its model part that still counts as
    /// a hit. The comparison is strict, so a drop at exactly this distance misses.
    /// </summary>
    public float hitValue;
    /// <summary>
    /// Hit distance for the runtime-object part, used both by EndDrag and by the duplicate-object
    /// drag.
    /// </summary>
    public float runObjHitVal;
    /// <summary>
    /// Picks the level-specific branches ("Dog", "TreeHouse") and prefixes the PlayerPrefs reward
    /// keys. With mode "Dog", reward slot 2 is stored under "Dog2".
    /// </summary>
    public string levelMode;
    public bool isRewardAvailable,isRewardTestMode,isScrollAvailable;
    public bool defaultStart;
    public bool isSpriteSetMode;
    public bool isSpriteGetMode,isPartsHideMode,AutoButtonPosition;
    public bool isLastHide;
    public bool isRuntimeObjCreateMode;
    public bool isEyeClrChangeMode;
    public bool isruntimePropSprChangeMode;
    public Rect rewardBtnOffset;
    public GameObject[] modelParts;
    public GameObject[] modelPartsDummy;
    public GameObject[] popups;
    public Image[] modelPartImgs;
    /// <summary>
    /// One string per model part. Each character is the item count of one panel 3 group for that
    /// part.
    /// </summary>
    public string[] p3Groups;
    public ParticleSystem[] particles;
    /// <summary>
    /// Vertical gap per part between stacked panel 3 props. It is used both for the total height
    /// and for the spacing between props.
    /// </summary>
    public float[] propsGaps;
    public int[] rewardIds;
    /// <summary>
    /// Parallel to rewardIds: 1 once that reward is unlocked, 0 while locked. RewardSetup rebuilds
    /// it from PlayerPrefs.
    /// </summary>
    public int[] rewardChecks;
    /// <summary>
    /// Prop ids that DragCheck marks as not draggable whenever they are shown.
    /// </summary>
    public int[] nonDragableIds;
    public int[] IndividualPropSize;
    public int[] dressPartIds,fillPartIds;
    /// <summary>
    /// Sprite put on the model part, indexed by the global prop id that EndDrag parses from the
    /// button name.
    /// </summary>
    public Sprite[] modelPropsSpr;
    /// <summary>
    /// Icon shown on the panel 3 button, with the same indexing as modelPropsSpr. LevelInitiate
    /// fills its null slots from modelPropsSpr.
    /// </summary>
    public Sprite[] panel3PropsSpr;
    
    //Sprite Sets
    public Sprite[] NameBoardSpr;
    public Sprite[] DoorSpr;
    public Sprite[] WindowSpr, foodSpr, BackRoofSpr, ExtraSpr;
    public Color[] eyeClrs;

    public UnityEvent OnComplete;

    /// <summary>
    /// Last dog house chosen on part 1. DogHouseSet maps it to a sprite set, where 6 is the first
    /// set.
    /// </summary>
    private int houseId = 24;
    private int noOfPartCompleted, P3PropsCount,p3ContentPropsCount, curP3GID, curPartID, curItemCount,rewardBtnCount,charId;
    private int tempIndx;
    private Vector3 startPos;
    /// <summary>
    /// One flag per model part. Once a part is set, it stays set for the rest of the level.
    /// </summary>
    private bool[] isPartsCompleted;
    /// <summary>
    /// Gates Scroll2 and Scroll3. The jump methods clear it and EnableScroll sets it again 0.2 s
    /// later, so scrollbar changes caused by the jump do not overwrite the buttons the jump just
    /// set.
    /// </summary>
    private bool isVideoAdAvailable,scrollable;
    private GameObject curObj,curRewardBtn;
    /// <summary>
    /// Pool of reward buttons taken from the children of rewardBtnsParent. RewardCheck hands them
    /// out in order on each panel 3 refresh.
    /// </summary>
    public GameObject[] rewardBtns;
    private Image[] panel3PropsImg;
    private VideoAdsManager videoAdsMngr;
    /// <summary>
    /// objMngr is scratch space that many methods overwrite. curObjMngr belongs to the object
    /// currently being dragged or clicked.
    /// </summary>
    private ObjManager objMngr, curObjMngr;
    private SettingsManager settingsMngr;

   

    private void Start()
    {
        // Sized to modelParts so that LevelDoneCheck needs one successful drop per part.
        isPartsCompleted = new bool[modelParts.Length];

        // LevelInitiate sizes panel3PropsImg from these child counts, so they must be read before
        // StartDressup runs.
        P3PropsCount = Panel3PropsParent.transform.childCount;
        p3ContentPropsCount = panel3Content.transform.childCount;

        // All panel 2 and panel 3 variants start hidden. LevelInitiate then shows panel2 or
        // panel2S depending on isScrollAvailable.
        panel2.SetActive(false);
        panel2S.SetActive(false);
        panel3.SetActive(false);
        panel3S.SetActive(false);
        if(defaultStart)
        {
            if (levelMode == "Dog")
            {
                // Index 6 gives set offset 0, so the first six sprites of each house sprite set
                // are loaded before the panels are built.
                DogHouseSet(6);
            }
            StartDressup();
        }
       
        if (!AutoButtonPosition)
            Panel3PropsParent.SetLocalPosition(0,0,0);
        if (isruntimePropSprChangeMode)
            ChangePropSprs(0);

    }
    void ChangePropSprs(int curCharId)
    {
        int startIndx = curCharId * panel3PropsCount;
        int indxCount = 0;
        //skin
        for (int i = startIndx; i < startIndx+6; i++)
        {
            
            indxCount++;
        }
        //hair
        for (int i = startIndx; i < startIndx+6; i++)
        {
            
            indxCount++;

        }
        //eye
        for (int i = startIndx; i < startIndx + 6; i++)
        {
            
            indxCount++;
        }
        //dress
        for (int i = startIndx; i < startIndx + 6; i++)
        {
           
            indxCount++;
        }
        //accessories
        for (int i = startIndx; i < startIndx + 6; i++)
        {
           
            indxCount++;
        }
    }
    public void StartDressup()
    {
        // The ad object is hidden during dressup. LevelFinished1 shows it again if it was found.
        hAd = GameObject.Find("housead300x250");

        if (hAd != null)
            hAd.HAdHideAndSetDefaultPos();
        // GameObject.Find returns null when no active object has this name, and the GetComponent
        // call would then throw.
        settingsMngr = GameObject.Find("SettingPanel").GetComponent<SettingsManager>();
        // Builds the prop and reward button arrays before the reward state is read, since
        // RewardCheck later needs both.
        LevelInitiate();

        if (isRewardAvailable)
        {
            InitiateVideoAds();
            RewardSetup();
        }
    }

    /// <summary>
    /// Turning the object off and on makes Unity run its OnDisable and OnEnable, even if it was
    /// already active.
    /// </summary>
    public void InitiateVideoAds()
    {
        if (videoAdObj != null)
        {
            videoAdsMngr = videoAdObj.GetComponent<VideoAdsManager>();
            videoAdObj.SetActive(false);
            videoAdObj.SetActive(true);
        }
    }
    /// <summary>
    /// Sets the flag that UnlockReward checks to choose between the play-ad popup and the no-ad
    /// popup.
    /// </summary>
    public void VideoAdAvailable()
    {
        isVideoAdAvailable = true;
        print("Video Available");
    }
    void RewardSetup()
    {
        if (isRewardAvailable)
        {
            rewardChecks = new int[rewardIds.Length];

            for (int i = 0; i < rewardChecks.Length; i++)
            {
                // A key that was never saved reads as 0, so any reward with no stored value starts
                // locked.
                rewardChecks[i] = PlayerPrefs.GetInt(levelMode + i, 0);
            }
        }
    }

    /// <summary>
    /// Remembers which reward button was pressed so VideoAdComplete can unlock it later. Test mode
    /// skips the ad entirely. popups[0] offers the ad and popups[1] is shown when no ad is ready.
    /// </summary>
    public void UnlockReward(GameObject obj)
    {
        curRewardBtn = obj;

        if (isRewardTestMode)
            VideoAdComplete();
        else if (isVideoAdAvailable)
            popups[0].SetActive(true);
        else
            popups[1].SetActive(true);
    }
    public void PlayVideoAds()
    {
        popups[0].SetActive(false);
        // The ad is used up; the next one is ready when VideoAdAvailable is called again.
        isVideoAdAvailable = false;

        if (isRewardTestMode)
            VideoAdComplete();
        else if (videoAdsMngr != null)
            videoAdsMngr.ShowRewardedAd();
    }
    /// <summary>
    /// Relies on curRewardBtn set by the last UnlockReward call.
    /// </summary>
    public void VideoAdComplete()
    {
        RewardUnlock(curRewardBtn);
    }
    /// <summary>
    /// Takes the reward button, not the prop. Its ObjManager.myID names the locked prop, and
    /// myParts[0] points to the prop button that RewardCheck linked.
    /// </summary>
    void RewardUnlock(GameObject rewdBtn)
    {
        objMngr = rewdBtn.GetComponent<ObjManager>();
        for (int i = 0; i < rewardIds.Length; i++)
        {
            // Only the first matching reward slot is saved. If no slot matches, nothing is
            // persisted, but the button is still released below.
            if (objMngr.myID == rewardIds[i])
            {
                rewardChecks[i] = 1;
                PlayerPrefs.SetInt(levelMode + i, 1);
                break;
            }
        }
        particles[1].transform.position = objMngr.myParts[0].transform.position; 
        // Switching the particle object off and on before Play restarts the effect even if it is
        // still running.
        particles[1].gameObject.SetActive(false);
        particles[1].gameObject.SetActive(true);
        particles[1].Play();

        // Sends the button back to the pool. Its name becomes "Reward" plus the id -1 it gets
        // below. The prop becomes draggable, and both links from RewardCheck are cleared.
        objMngr.btn.name = "Reward-1";
        objMngr.btn.SetActive(false);
        objMngr.btn.transform.SetParent(rewardBtnsParent.transform);
        objMngr.myParts[0].EnableDrag(true);
        objMngr.myParts[0].GetComponent<ObjManager>().myParts[0] = null;
        objMngr.myParts[0] = null;
        objMngr.myID = -1;
        settingsMngr.RevealSnd();
    }
    /// <summary>
    /// partID 0 or more opens that part at group 0, -1 steps to the next group and -2 to the
    /// previous one. Any other negative value only redraws the current group.
    /// </summary>
    public void ShowPanel3Props(int partID)
    {
        if (partID >= 0)
        {
            // FillUpdate and HideDummy read curPartID, so a fill still running on the part being
            // left is finished first.
            if (modelPartsDummy.Length > 0 && modelPartsDummy[curPartID] != null && modelPartsDummy[curPartID].activeSelf)
            {
                iTween.Stop(modelParts[curPartID]);
                FillUpdate(1);
                HideDummy();
            }
            curP3GID = 0;
            curPartID = partID;
        }
        else if (partID == -1)
        {
            curP3GID++;
        }
        else if (partID == -2)
        {
            curP3GID--;
        }
        // Before refilling, every prop button is hidden and made draggable, and each pooled reward
        // button is parked. RewardCheck and DragCheck can then start from a clean page.
        for (int i = 0; i < panel3PropsImg.Length; i++)
        {
            objMngr = panel3PropsImg[i].gameObject.GetComponent<ObjManager>();
            if (i < rewardBtns.Length)
            {
                rewardBtns[i].SetActive(false);
                rewardBtns[i].transform.SetParent(rewardBtnsParent.transform);
                rewardBtns[i].GetComponent<ObjManager>().myParts[0] = null;
            }
            objMngr.isDragable = true;
            objMngr.btn.EnableDrag(true);

            objMngr.btn.SetActive(false);
        }
        // The order matters: SetPanel3PropsSprites assigns myID, and RewardCheck and DragCheck
        // both look props up by that id.
        SetPanel3PropsSprites(partID);

        RewardCheck();
        DragCheck();

        if (isScrollAvailable)
        {
            panel3S.SetActive(true);
            panel3S.GetComponent<Animator>().Play("Pane3Anim");
        }
        else
        {
            // For p3Groups "453", group 0 shows only the down button, group 2 only the up button,
            // and group 1 both. A one-group part shows neither.
            if (curP3GID == 0)
            {
                p3BtnDown.SetActive(p3Groups[curPartID].Length > 1);
                p3BtnUp.SetActive(false);
            }
            else if (curP3GID == p3Groups[curPartID].Length - 1)
            {
                p3BtnDown.SetActive(false);
                p3BtnUp.SetActive(true);
            }
            else
            {
                p3BtnDown.SetActive(true);
                p3BtnUp.SetActive(true);
            }
            panel3.SetActive(true);
            panel3.GetComponent<Animator>().Play("Pane3Anim");
        }
        settingsMngr.BtnClickSnd();
    }

    void SetPanel3PropsSprites(int partID)
    {
        int startIndex = 0;
        if(isScrollAvailable)
        {
             curItemCount = panel3PropsImg.Length;
             startIndex = curPartID * p3ContentPropsCount;
        }
        else
        {
            // Each character of p3Groups[curPartID] is a one-digit item count for one group, so a
            // group holds at most nine items. For "453" and group 2, curItemCount is 3 and
            // groupOffset is 4+5=9.
            curItemCount = int.Parse(p3Groups[curPartID][curP3GID].ToString());

            int groupOffset=0;
            for (int i = 0; i < curP3GID; i++)
            {
                groupOffset += int.Parse(p3Groups[curPartID][i].ToString());
            }
            // Items are numbered globally: part blocks are panel3PropsCount wide, plus the items
            // of earlier groups. With panel3PropsCount 30, part 2 and groupOffset 9, the first
            // sprite is index 69.
            startIndex = curPartID * panel3PropsCount + groupOffset;
       
        }
        // Only the first curItemCount images take part in automatic layout.
        GameObject[] objs = new GameObject[curItemCount];
        for (int i = 0; i < objs.Length; i++)
        {
            objs[i] = panel3PropsImg[i].gameObject;
        }
        // Starting at minus one gap leaves n-1 gaps for n props. Three props 100 high with gap 10
        // give -10 + 3*110 = 320.
        float totalHeight = -propsGaps[curPartID];
        print("startIndex"+curItemCount);
        for (int i = 0; i < curItemCount; i++)
        {
            // A null sprite leaves that button hidden from the reset in ShowPanel3Props and keeps
            // it out of totalHeight.
            if (panel3PropsSpr[startIndex + i] != null)
            {
                objMngr = panel3PropsImg[tempIndx+i].gameObject.GetComponent<ObjManager>();

                if (AutoButtonPosition)
                {
                    CommonManager.SetSpriteG(objMngr.btn, panel3PropsSpr[startIndex + i],panel3, Panel3PropsParent,objs);
                }
                else
                {
                    print(curPartID);
                    CommonManager.SetSprite(objMngr.btn, panel3PropsSpr[startIndex + i], IndividualPropSize[curPartID]);
                }
                // The global index goes into both myID and the button name. EndDrag parses the
                // name back to choose the sprite.
                objMngr.myID = startIndex + i;
                objMngr.btn.name = "" + (startIndex + i);
                RectTransform rt = objMngr.GetComponent<RectTransform>();

                totalHeight += rt.sizeDelta.y + propsGaps[curPartID];

                objMngr.btn.SetActive(true);
            }
        }

       
        if (AutoButtonPosition)
        {
            CommonManager.checkHeight();
        }
        else if (!isScrollAvailable)
        {
            RectTransform rt = null;
            for (int i = 0; i < curItemCount; i++)
            {
                rt = panel3PropsImg[i].gameObject.GetComponent<RectTransform>();
                // The stack is centred on y 0. With total 320 and height 100, the first prop sits
                // at 110, the second at 110-50-50-10 = 0 and the third at -110.
                if (i == 0)
                {
                    rt.anchoredPosition = Vector2.zero;
                    rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, rt.anchoredPosition.y + (totalHeight - rt.sizeDelta.y) / 2);
                }
                else
                {
                    // Copying the previous prop's position first makes the next offset relative to
                    // the prop above it.
                    panel3PropsImg[i].transform.position = panel3PropsImg[i - 1].transform.position;
                    RectTransform prevRT = panel3PropsImg[i - 1].gameObject.GetComponent<RectTransform>();
                    rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, rt.anchoredPosition.y - (rt.sizeDelta.y + prevRT.sizeDelta.y) / 2 - propsGaps[curPartID]);
                }
            }

        }
    }
    /// <summary>
    /// Each shown prop whose id is a still-locked reward gets the next pooled button. That button
    /// is parented to the visible panel and placed over the prop, shifted by rewardBtnOffset. The
    /// pool must hold at least as many buttons as locked props on one page.
    /// </summary>
    void RewardCheck()
    {
        if (isRewardAvailable)
        {
            rewardBtnCount = 0;

            for (int i = 0; i < curItemCount; i++)
            {
                objMngr = panel3PropsImg[tempIndx+i].gameObject.GetComponent<ObjManager>();

                for (int j = 0; j < rewardIds.Length; j++)
                {
                    if (objMngr.myID == rewardIds[j])
                    {
                        if (rewardChecks[j] == 0)
                        {
                            GameObject curRewardBtn = rewardBtns[rewardBtnCount];
                            if(isScrollAvailable)
                                curRewardBtn.transform.SetParent(panel3Content.transform);
                                else
                             curRewardBtn.transform.SetParent(Panel3PropsParent.transform);
                            curRewardBtn.name = "Reward"+objMngr.myID;
                            curRewardBtn.GetComponent<ObjManager>().myID = objMngr.myID;
                            curRewardBtn.GetComponent<ObjManager>().myParts[0] = objMngr.btn;
                            curRewardBtn.SetActive(true);
                            // Drawn as the last child so the reward button sits above the props it
                            // covers.
                            curRewardBtn.transform.SetAsLastSibling();
                            curRewardBtn.transform.position = objMngr.btn.transform.position;

                            Vector3 _pos = curRewardBtn.transform.GetPosition();
                            curRewardBtn.transform.SetPosition(_pos.x + rewardBtnOffset.x,_pos.y+rewardBtnOffset.y , _pos.z);
                            // The prop cannot be dragged while covered. RewardUnlock turns
                            // dragging back on.
                            objMngr.btn.EnableDrag(false);
                            objMngr.myParts[0] = rewardBtns[rewardBtnCount];
                            rewardBtnCount++;
                           
                        }
                        // Stops at the first rewardIds match, whether that reward is locked or
                        // not.
                        break;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Only the props on the current page are checked. Each listed id clears isDragable on the
    /// first prop that has it, so drag calls ignore that prop and OnClick only logs it.
    /// </summary>
    void DragCheck()
    {
        for (int i = 0; i < nonDragableIds.Length; i++)
        {
            for (int j = 0; j < curItemCount; j++)
            {
                objMngr = panel3PropsImg[j].gameObject.GetComponent<ObjManager>();
                if (objMngr.myID==nonDragableIds[i])
                {
                    objMngr.isDragable = false;
                    break;
                }
            }
        }
    }
    /// <summary>
    /// Values other than 0 and 1 change no group and only play the click sound.
    /// </summary>
    public void ShowPanel2Group(int n)
    {
        if (n == 0)
        {
            panel2G1.SetActive(true);
            panel2G2.SetActive(false);
        }
        else if (n == 1)
        {
            panel2G1.SetActive(false);
            panel2G2.SetActive(true);
        }
        settingsMngr.BtnClickSnd();
    }
    /// <summary>
    /// 0 jumps to the top of the panel 2 list. Any other value jumps 500 units down and swaps which
    /// arrow is shown.
    /// </summary>
    public void ShowPanel2Content(int n)
    {
        scrollable = false;
        if (n == 0)
        {
            panel2Content.anchoredPosition = new Vector2(panel2Content.anchoredPosition.x, 0);
            p2BtnUp.SetActive(false);
            p2BtnDown.SetActive(true);
        }
        else
        {
            panel2Content.anchoredPosition = new Vector2(panel2Content.anchoredPosition.x, 500);
            p2BtnDown.SetActive(false);
            p2BtnUp.SetActive(true);
        }
       
        // Invoke finds EnableScroll by its name, so renaming that method silently stops scrolling
        // updates.
        Invoke("EnableScroll", .2f);
        settingsMngr.BtnClickSnd();
    }
    void EnableScroll()
    {
        scrollable = true;
    }
    public void ShowPanel3Content(int n)
    {
        scrollable = false;
        if (n == 0)
        {
            panel3Content.anchoredPosition = new Vector2(panel3Content.anchoredPosition.x, 0);
            p3BtnUpS.SetActive(false);
            p3BtnDownS.SetActive(true);
        }
        else
        {
            // The jump distance here is 470 units, against 500 for panel 2.
            panel3Content.anchoredPosition = new Vector2(panel3Content.anchoredPosition.x, 470);
            p3BtnDownS.SetActive(false);
            p3BtnUpS.SetActive(true);
        }
        Invoke("EnableScroll", .2f);
        settingsMngr.BtnClickSnd();
    }
    public void Scroll2(Scrollbar scrl)
    {
        if (scrollable)
        {
            if (ValueCheck(scrl.value) == 0)
            {
                p2BtnDown.SetActive(true);
                p2BtnUp.SetActive(false);
            }
            else if (ValueCheck(scrl.value) == 2)
            {
                p2BtnDown.SetActive(false);
                p2BtnUp.SetActive(true);
            }
            else
            {
                p2BtnDown.SetActive(true);
                p2BtnUp.SetActive(true);
            }
        }
    }
    public void Scroll3(Scrollbar scrl)
    {
        if (scrollable)
        {
            if (ValueCheck(scrl.value) == 0)
            {
                p3BtnDownS.SetActive(true);
                p3BtnUpS.SetActive(false);
            }
            else if (ValueCheck(scrl.value) == 2)
            {
                p3BtnDownS.SetActive(false);
                p3BtnUpS.SetActive(true);
            }
            else
            {
                p3BtnDownS.SetActive(true);
                p3BtnUpS.SetActive(true);
            }
        }
    }
    /// <summary>
    /// Scroll2 and Scroll3 read 0 as the list start, showing only the down button, and 2 as the
    /// end, showing only the up button. A value of 0.25 returns 2 and 0.5 returns 1.
    /// </summary>
    int ValueCheck(float ft)
    {
        if (ft < .3f)
        {
            return 2;
        }
        else if (ft > .7f)
        {
            return 0;
        }
        else
        {
            return 1;
        }
    }

    public void BeginDragDublicateObj(GameObject obj)
    {
        curObj = obj;
        startPos = obj.transform.position;
    }
    public void OnDragDublicateObj()
    {
       curObj.getMousePosition();
    }
    /// <summary>
    /// Measures against the runtime-object part, whatever part is selected. A miss snaps back to
    /// the start position and a hit stays where it was dropped.
    /// </summary>
    public void EndDragDublicateObj()
    {
        float dist = Vector3.Distance(modelParts[runtimeObjPartId].transform.position, curObj.transform.position);

        if (dist > runObjHitVal)
        {
            curObj.transform.position = startPos;
        }
        else
        {
            settingsMngr.DropSnd();
        }
    }
    /// <summary>
    /// curObjMngr is refreshed on every drag, but startPos is only stored for draggable props, so
    /// OnDrag and EndDrag do nothing for the rest.
    /// </summary>
    public void BeginDrag(GameObject obj)
    {
        curObj = obj;
        curObjMngr = obj.GetComponent<ObjManager>();
        if (curObjMngr.isDragable)
        {
            
            startPos = obj.transform.position;
        }
    }
    public void OnDrag()
    {
        if (curObjMngr.isDragable)
        {
            curObj.getMousePosition();
        }
    }
    public void EndDrag()
    {
        if (curObjMngr.isDragable)
        {
            // In scrolling mode the dragged prop is put back under the content list.
            if(isScrollAvailable)
            curObj.transform.SetParent(panel3Content.transform);
            settingsMngr.StopSounds();
            // Needs the numeric name given in SetPanel3PropsSprites. int.Parse throws on any other
            // name.
            int ID = int.Parse(curObj.name);
            float dist = Vector3.Distance(modelParts[curPartID].transform.position, curObj.transform.position);

         

            // Dropping on the runtime-object part leaves the part's sprite alone. Instead it
            // creates a copy of the dragged sprite under the part at the drop point.
            if (isRuntimeObjCreateMode && curPartID == runtimeObjPartId)
            {
                if (dist < runObjHitVal)
                {
                    CommonManager.CreateGameObject(extra, curObj.GetSprite(), curObj.transform.position, modelParts[curPartID].transform,50);
                    PlayReveal(curObj);
                    LevelDoneCheck();
                }
            }
            else
            {
                if (dist < hitValue)
                {
                    if (levelMode == "TreeHouse" && extra != null && curPartID == 6)
                    {
                        // The offset maps prop 42 to ExtraSpr[0].
                        extra.SetSprite(ExtraSpr[ID - 42], 100);
                        extra.popUp(0, 1, .7f);
                    }
                  
                    if (levelMode == "Dog")
                    {
                        if (curPartID == 0)
                        {

                            // Part 0 sets the back roof directly from the prop id. Part 4 shifts
                            // by 24, so prop 24 picks foodSpr[0].
                            backRoof.SetSprite(BackRoofSpr[ID], 100);
                        }
                        if (curPartID == 4)
                        {

                            food.SetSprite(foodSpr[ID - 24], 100);
                        }
                        if (curPartID == 1)
                        {
                            // Picking a house reloads the name board, door and window sprites. ID
                            // 8 loads set 2, which is sprites 12 to 17 of each set.
                            houseId = ID;
                            DogHouseSet(houseId);
                        }
                    }
                    if (isEyeClrChangeMode && curPartID == eyeChangPartId)
                    {

                        // eyeClrs is indexed by the global prop id, so it must be long enough for
                        // the eye part's ids.
                        extra.SetColor(eyeClrs[ID]);
                    }
                  
                    bool isDrPart = false;
                    for (int i = 0; i < dressPartIds.Length; i++)
                    {
                        if (curPartID == dressPartIds[i])
                            isDrPart = true;
                    }

                    // With a dummy, the dummy stays visible while ValueUpdate tweens the part's
                    // fill from 0 to 1 over 0.5 s. The tween calls FillUpdate on each step and
                    // HideDummy at the end. Dress parts skip the pop-up animation.
                    if (modelPartsDummy.Length > 0)
                    {
                        if (modelPartsDummy[curPartID] != null)
                        {
                            modelPartsDummy[curPartID].SetActive(true);
                            modelParts[curPartID].ValueUpdate(0, 1, .5f, this.gameObject, "FillUpdate", "HideDummy");
                        }
                        else if (!isDrPart)
                        {
                            modelParts[curPartID].popUp(0,1,.7f);
                        }
                    }
                    else
                    {
                        if (!isDrPart)
                        {
                            modelParts[curPartID].popUp(0, 1, .7f);
                        }
                    }
                    modelParts[curPartID].SetSprite(modelPropsSpr[ID], 100);

                    particles[0].gameObject.SetActive(false);
                    particles[0].gameObject.SetActive(true);

                    PlayReveal(modelParts[curPartID]);
                    if (isSpriteSetMode)
                    {
                        // Keeps the chosen sprite in the shared CommonManager.dress array, which
                        // GetModelSprites copies onto modelPartImgs in sprite-get mode.
                        CommonManager.dress[curPartID] = modelParts[curPartID].GetSprite();
                    }
                    LevelDoneCheck();
                }

            }
            // The prop returns to its start on a hit and on a miss. Only the model part keeps the
            // result.
            curObj.transform.position = startPos;
        }
    }
    /// <summary>
    /// Each sprite set holds six sprites per house, starting at house 6. Index 7 copies sprites 6
    /// to 11 into slots 12-17 (name board), 18-23 (door) and 30-35 (window) of both arrays.
    /// </summary>
    void DogHouseSet(int index)
    {
        int curChrIndx = index - 6;
        int startIndx = curChrIndx * 6;
        int s = 0;
        for (int i = 12; i <12+6; i++)
        {
            modelPropsSpr[i] = NameBoardSpr[s + startIndx];
            panel3PropsSpr[i] =NameBoardSpr[s + startIndx];
            s++;
        }
        s = 0;
        for (int i = 18; i < 18+6; i++)
        {
            modelPropsSpr[i] = DoorSpr[s + startIndx];
            panel3PropsSpr[i] = DoorSpr[s + startIndx];
            s++;
        }
        s = 0;
        for (int i = 30; i < 30 + 6; i++)
        {
            modelPropsSpr[i] = WindowSpr[s + startIndx];
            panel3PropsSpr[i] = WindowSpr[s + startIndx];
            s++;
        }
    }
    /// <summary>
    /// Called by the fill tween with values from 0 to 1. ShowPanel3Props calls it with 1 to finish
    /// a fill that is cut short.
    /// </summary>
    void FillUpdate(float val)
    {
        modelParts[curPartID].FillValue(val);
    }
    void HideDummy()
    {
        // The dummy takes the part's new sprite, so the next fill on this part shows the old look
        // underneath.
        modelPartsDummy[curPartID].SetSprite(modelParts[curPartID].GetSprite(), 100, false);
        modelPartsDummy[curPartID].SetActive(false);
    }
    void PlayReveal(GameObject obj)
    {
        settingsMngr.RevealSnd();
        particles[0].gameObject.SetPosition(obj);
        particles[0].Play();
    }

    public void OnClick(GameObject obj)
    {
        curObj = obj;
        curObjMngr = obj.GetComponent<ObjManager>();
        if (!curObjMngr.isDragable)
        {
            print("On click "+curObjMngr.myID);
        }
    }

    /// <summary>
    /// The count is rebuilt from the flags, so repeated drops on an already finished part do not
    /// add to it. Each later drop after completion shows the done button again.
    /// </summary>
    void LevelDoneCheck()
    {
        noOfPartCompleted = 0;
        isPartsCompleted[curPartID] = true;
        for (int i = 0; i < isPartsCompleted.Length; i++)
        {
            if (isPartsCompleted[i])
            {
                noOfPartCompleted++;
            }
        }
        if (noOfPartCompleted >= isPartsCompleted.Length)
        {
            LevelDone();
        }
    }

    void LevelInitiate()
    {
        if (isScrollAvailable)
        {
            panel3PropsImg = new Image[p3ContentPropsCount];
            for (int i = 0; i < panel3PropsImg.Length; i++)
            {
                panel3PropsImg[i] = panel3Content.transform.GetChild(i).GetComponent<Image>();
            }
            scrollable = true;
            panel2S.SetActive(true);
            panel2.SetActive(false);
            rewardBtnsParent.transform.SetParent(panel3S.transform);
        }
        else
        {
            panel3PropsImg = new Image[P3PropsCount];
            print(panel3PropsImg.Length);
            for (int i = 0; i < panel3PropsImg.Length; i++)
            {
                panel3PropsImg[i] = Panel3PropsParent.transform.GetChild(i).GetComponent<Image>();
            }
            panel2S.SetActive(false);
            panel2.SetActive(true);
            rewardBtnsParent.transform.SetParent(panel3.transform);
        }


        // Reward buttons are collected after rewardBtnsParent has been moved under the active
        // panel 3.
        rewardBtns = new GameObject[rewardBtnsParent.transform.childCount];
        for (int i = 0; i < rewardBtns.Length; i++)
        {
            rewardBtns[i] = rewardBtnsParent.transform.GetChild(i).gameObject;
        }

        // Bounded by modelPropsSpr.Length, so panel3PropsSpr must be at least that long.
        for (int i = 0; i < modelPropsSpr.Length; i++)
        {
            if (panel3PropsSpr[i] == null)
            {
                panel3PropsSpr[i] = modelPropsSpr[i];
            }
        }
       // Shares layout state with CommonManager's static fields for SetSpriteG and checkHeight.
       // Btns takes the first four prop images, so at least four are needed.
       CommonManager.parentStartY = Panel3PropsParent.transform.localPosition.y;
        CommonManager.Btns = new GameObject[4];
        for (int i = 0; i < CommonManager.Btns.Length; i++)
        {
            CommonManager.Btns[i] = panel3PropsImg[i].gameObject;
        }
        CommonManager.panel3 = panel3;
        CommonManager.resize = Panel3PropsParent;

        if (isSpriteGetMode)
        {
            GetModelSprites();
        }
    }
    void GetModelSprites()
    {
        for (int i = 0; i < modelPartImgs.Length; i++)
        {
            if (CommonManager.dress[i] != null)
            {
                modelPartImgs[i].sprite = CommonManager.dress[i];
            }
        }
    }

    void LevelDone()
    {
        doneBtn.SetActive(true);
    }
    /// <summary>
    /// Plays the panels' closing animations and turns off dragging through EnableDrag on this
    /// object. When isLastHide is set, the object is hidden before the OnComplete listeners run.
    /// </summary>
    public void LevelFinished()
    {
        settingsMngr.BtnClickSnd();
        doneBtn.SetActive(false);
        panel2.GetComponent<Animator>().Play("Pane2AnimR");
        panel3.GetComponent<Animator>().Play("Pane3AnimR");
        this.gameObject.EnableDrag(false);
        if (isLastHide)
            this.gameObject.SetActive(false);

        OnComplete.Invoke();
    }
    /// <summary>
    /// Shows the next and more buttons and plays the finish sound. The ad object found in
    /// StartDressup is shown again.
    /// </summary>
    public void LevelFinished1()
    {
        nextBtn.SetActive(true);
        settingsMngr.LevelFinishSnd();
        if(hAd!=null)
        hAd.SetActive(true);
        moreBtn.SetActive(true);
    }
}
