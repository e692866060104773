/*
 * Drives a drag-and-drop dressing or decorating level in Unity UI. The player picks a model part,
 * panel 3 fills with that part's prop buttons, and dropping a prop close enough to the part
 * applies its sprite, plays effects and marks the part done. StartDressup must run first, either
 * from Start when defaultStart is set or from elsewhere, because LevelInitiate builds the
 * prop-button and reward-button arrays that every later call indexes. Locked reward props are
 * covered by pooled reward buttons. Watching a rewarded video unlocks them, and so does an
 * immediate unlock when no VideoAdsManager was found. Static fields in CommonManager receive
 * layout targets and the chosen sprite per part.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;


public class DressupManagerjijo5 : MonoBehaviour
{
    [Space (10)]
	public GameObject RoofTopD;
    public GameObject model;
    public GameObject panel2;
    public GameObject panel2S;
    public GameObject panel3;
    public GameObject panel3S;
    public GameObject p2BtnUp;
    public GameObject p2BtnDown;
    public GameObject p3BtnUp;
    public GameObject p3BtnUpS;
    public GameObject p3BtnDown;
    public GameObject p3BtnDownS;
    public GameObject panel2G1;        //  front side Panel 2 props
    public GameObject panel2G2;        // back side Panel 2 props
    [Space(10,order = 1)]
    public GameObject[] modelParts;
	/// <summary>
	/// In HouseDecor modes, parts 0 to 3 use the matching entry here as an overlay. The overlay
	/// receives the new sprite while the base part takes the overlay's previous one.
	/// </summary>
	public GameObject[] ModelPartsD;
    [Space(10, order = 1)]
    public Image[] modelPartImgs;
    [Space(10, order = 1)]
    public GameObject[] popups;
    [Space(10, order = 1)]
    public GameObject[] extraParicles;
    [Space(10, order = 1)]
    public GameObject Panel3PropsParent;
    public RectTransform panel2Content;
    public RectTransform panel3Content;
    [Space(10, order = 1)]
    public int panel3PropsCount;    // Total props count per parts 
    [HideInInspector]
    public int tempIndx;
    [Space(10, order = 1)]
    public GameObject doneBtn;
    public GameObject nextBtn;
    public GameObject rewardBtnsParent;
    public GameObject videoAdObj;
    public GameObject hAd;
    public GameObject moreBtn;
    public GameObject extra;
    public GameObject myLight;
    public GameObject lightBtn;          // for light on / light off
    [Space(10, order = 1)]
    public string levelMode;
    public bool isRewardAvailable;        // For Rewarded Ads
    public bool isScrollAvailable;        // if props number increases it automatically shows a scrollbar
    public bool defaultStart;
    public bool isSpriteSetMode;         // for Saving user input in final scene
    public bool isSpriteGetMode;
    public bool isPartsHideMode;            // for hiding model part when propa was set/ removed
	public float propsGap;                 // space between each props in panel 3
    /// <summary>
    /// EndDrag compares this with the world-space distance between the dropped prop and the current
    /// part.
    /// </summary>
    public float hitValue;                // props distance to model part
    [Header ("For Panel 3's props ")]
    public string[] p3Groups;        // panel 3 props group within each parts { ex --> /"4","3","2","1"/ }
    [Space(10, order = 1)]
	public ParticleSystem[] particles;
    [Space(10, order = 1)]
    public float[] propsGaps;
    [Space(10, order = 1)]
    public int[] rewardIds;
    /// <summary>
    /// Parallel to rewardIds: rewardChecks[i] is 1 once prop rewardIds[i] is unlocked and 0 while
    /// it is locked. RewardSetup replaces the Inspector values with saved ones.
    /// </summary>
    public int[] rewardChecks;
    /// <summary>
    /// Only the first shown prop with each of these IDs is made non-draggable.
    /// </summary>
    public int[] nonDragableIds;
    public int[] IndividualPropSize;     // size of props while the button position is manual (only for dressup)
    public int[] dressPartIds;
    public Sprite[] modelPropsSpr;
    public Sprite[] panel3PropsSpr;
    public Sprite[] extraSprs;
    public Sprite[] lightBtnSprs;
    [Space(10,order = 1)]
    public bool AutoButtonPosition = true;
    [Space(10, order = 1)]
    public UnityEvent OnComplete;
    private int noOfPartCompleted;
    private int P3PropsCount;
    private int p3ContentPropsCount;
    private int curP3GID;             // for showing different props group in panel 3 (retaled to "p3Groups")
    private int curPartID;
    private int curItemCount;          // current amount of props shows in panel 3
    [Space(10)]
    public GameObject[] rewardBtns;
    private int rewardBtnCount;
    private Vector3 startPos;
    private bool isVideoAdAvailable;
    private bool scrollable;
    private bool isOn;
    [Space(10)]
    private GameObject curObj;
    private GameObject curRewardBtn;
    /// <summary>
    /// One flag per model part, set when a prop lands on it and never cleared in this class.
    /// </summary>
    private bool[] isPartsCompleted;
	private Image[] panel3PropsImg;
    private VideoAdsManager videoAdsMngr;
    private ObjManager objMngr;
    private ObjManager curObjMngr;
    private SettingsManager settingsMngr;

    private void Start ()
	{
        // hAd stays null when no object of that name exists, and LevelFinished1 checks for that
        // before showing it.
        hAd = GameObject.Find ("housead300x250");
        if (hAd != null) {
            hAd.HAdHideAndSetDefaultPos ();
        }
        settingsMngr = GameObject.Find ("SettingPanel").GetComponent <SettingsManager> ();
        isPartsCompleted = new bool[modelParts.Length];
        // Child counts are read before StartDressup, because LevelInitiate sizes panel3PropsImg
        // from them.
        P3PropsCount = Panel3PropsParent.transform.childCount;
        p3ContentPropsCount = panel3Content.transform.childCount;
        panel2.SetActive (false);
        panel2S.SetActive (false);
        panel3.SetActive (false);
        panel3S.SetActive (false);
        if (defaultStart) {
            StartDressup ();
        }
        // With defaultStart set, LevelInitiate has already stored this parent's y in
        // CommonManager.parentStartY before this reset.
        if (AutoButtonPosition == false) {
            Panel3PropsParent.SetLocalPosition (0f, 0f, 0f);
        }
    }

    public void StartDressup ()
    {
        LevelInitiate ();
        // Without isRewardAvailable, no ad manager is looked up and rewardChecks is not loaded,
        // and RewardCheck then covers no props.
        if (isRewardAvailable) {
            InitiateVideoAds ();
            RewardSetup ();
        }
    }

    public void SwitchControl () {          // Light On-Off for HouseDecor1 --> "house panting"
        // lightBtnSprs[1] is shown while on and lightBtnSprs[0] while off. The light and extra
        // objects follow the same flag.
        isOn = !isOn;
        if (isOn) {
            myLight.SetActive (true);
            extra.SetActive (true);
            lightBtn.SetSprite (lightBtnSprs [1], 100f, true);
        }
        else {
            myLight.SetActive (false);
            extra.SetActive (false);
            lightBtn.SetSprite (lightBtnSprs [0], 100f, true);
        }
        settingsMngr.BtnClickSnd ();
    }

    public void InitiateVideoAds ()
    {
        if (videoAdObj != null) {
            videoAdsMngr = videoAdObj.GetComponent <VideoAdsManager> ();
            // Turning the ad object off and on reruns its OnDisable and OnEnable handlers even if
            // it was already active.
            videoAdObj.SetActive (false);
            videoAdObj.SetActive (true);
        }
    }

    public void VideoAdAvailable()
    {
        // UnlockReward reads this flag to choose between the watch-ad popup (popups[0]) and the
        // no-ad popup (popups[1]).
        isVideoAdAvailable = true;
        print ("Video Available");
    }

    void RewardSetup ()
    {
        if (isRewardAvailable) {
            rewardChecks = new int[rewardIds.Length];
            for (int i = 0; i < rewardChecks.Length; i++) {
                // Keys are levelMode followed by the index, so levelMode "Dress" and index 3 give
                // "Dress3". A missing key reads as 0, meaning locked.
                rewardChecks [i] = PlayerPrefs.GetInt (levelMode + i, 0);
            }
        }
    }

    public void UnlockReward (GameObject obj)
    {
        // Stored so that VideoAdComplete, which takes no argument, knows which reward button to
        // unlock after the ad.
        curRewardBtn = obj;
        if (isVideoAdAvailable) {
            popups [0].SetActive (true);
        }
        else {
            popups [1].SetActive (true);
        }
    }

    public void PlayVideoAds ()
    {
        popups [0].SetActive (false);
        // The ad is used up; the next one is ready when VideoAdAvailable is called again.
        isVideoAdAvailable = false;
        if (videoAdsMngr != null) {
            videoAdsMngr.ShowRewardedAd ();
        }
        else {          // Just for demo propose here
            // With no VideoAdsManager, the reward is granted at once without showing an ad.
            VideoAdComplete ();
        }

    }

    public void VideoAdComplete ()
    {
        RewardUnlock (curRewardBtn);
    }

    void RewardUnlock (GameObject rewdBtn)
    {
        // The reward button's myParts[0] holds the covered prop's btn, linked in RewardCheck.
        objMngr = rewdBtn.GetComponent <ObjManager>();                         // reference to current pressed Reward button 
        // Marks only the first matching ID and saves it under the key RewardSetup reads, so the
        // prop stays unlocked on later loads.
        for (int i = 0; i < rewardIds.Length; i++) {
            if (objMngr.myID == rewardIds [i]) {
                rewardChecks [i] = 1;
                PlayerPrefs.SetInt (levelMode + i, 1);
                break;
            }
        }
        particles [1].transform.position = objMngr.myParts [0].transform.position;
        // Turning the particle object off and on before Play restarts the effect even while it is
        // still running.
        particles [1].gameObject.SetActive (false);
        particles [1].gameObject.SetActive (true);
        particles [1].Play ();
        // The button returns hidden to the pool under rewardBtnsParent, the prop becomes
        // draggable, and both links between them are cleared so ShowPanel3Props can reuse the
        // button.
        objMngr.btn.name = "Reward-1";
        objMngr.btn.SetActive (false);
        objMngr.btn.transform.SetParent (rewardBtnsParent.transform);
        objMngr.myParts [0].EnableDrag (true);
        objMngr.myParts [0].GetComponent<ObjManager> ().myParts [0] = null;
        objMngr.myParts [0] = null;
        objMngr.myID = -1;
        settingsMngr.RevealSnd ();
    }

    public void ShowPanel3Props(int partID)
    {
        // A partID of 0 or more selects that part and starts at group 0. -1 and -2 step to the
        // next or previous group, and any other negative value redraws the current group. curP3GID
        // has no bounds check here; the arrows shown below are what keep it within
        // p3Groups[curPartID].
        if (partID >= 0) {
            curP3GID = 0;
            curPartID = partID;
        }
        else if (partID == -1) {
            curP3GID += 1;
        }
        else if (partID == -2) {
            curP3GID -= 1;
        }
        // Every prop button is reset first: reward buttons go back hidden to the pool, and props
        // become draggable and hidden. This way nothing from the previous part or group remains.
        for (int i = 0; i < panel3PropsImg.Length; i++) {
            objMngr = panel3PropsImg[i].gameObject.GetComponent<ObjManager>();
            if (i < rewardBtns.Length) {
                rewardBtns[i].SetActive(false);
                rewardBtns[i].transform.SetParent(rewardBtnsParent.transform);           // setting reward button's parent
                rewardBtns[i].GetComponent<ObjManager>().myParts[0] = null;
            }
            objMngr.isDragable = true;
            objMngr.btn.EnableDrag(true);
            objMngr.btn.SetActive(false);
        }
        // The order matters, because RewardCheck and DragCheck match on the myID values that
        // SetPanel3PropsSprites has just assigned.
        SetPanel3PropsSprites (partID);
        RewardCheck();
        DragCheck();
        if (isScrollAvailable) {
            panel3S.SetActive(true);
            panel3S.GetComponent<Animator>().Play ("Pane3Anim");
        }
        else {
            // With p3Groups[curPartID] "432", group 0 shows only the down arrow, group 2 only the
            // up arrow and group 1 both. A one-group string such as "5" shows neither.
            if (curP3GID == 0) {
                p3BtnDown.SetActive(p3Groups[curPartID].Length > 1);
                p3BtnUp.SetActive(false);
            }
            else if (curP3GID == p3Groups[curPartID].Length - 1) {
                p3BtnDown.SetActive(false);
                p3BtnUp.SetActive(true);
            }
            else {
                p3BtnDown.SetActive(true);
                p3BtnUp.SetActive(true);
            }
            panel3.SetActive(true);
            panel3.GetComponent<Animator>().Play ("Pane3Anim");
        }
        settingsMngr.BtnClickSnd();
    }

    void SetPanel3PropsSprites (int partID)
    {
        int spriteID = 0;
        if (isScrollAvailable) {
            curItemCount = panel3PropsImg.Length;
            // In scroll mode every content button is used, and each part owns a block of
            // p3ContentPropsCount sprites.
            spriteID = curPartID * p3ContentPropsCount;
        }
        else {
            // Example: p3Groups[2] "432", curP3GID 1 and panel3PropsCount 9 give curItemCount 3
            // and groupOffset 4. spriteID is then 2*9+4 = 22, so sprites 22 to 24 are shown.
            curItemCount = int.Parse(p3Groups[curPartID][curP3GID].ToString());       // number of buttons retaled to current panel 3's Parts & Group
            int groupOffset = 0;

            for (int i = 0; i < curP3GID; i++) {
                groupOffset += int.Parse(p3Groups[curPartID][i].ToString());
            }
            spriteID = curPartID * panel3PropsCount + groupOffset;

        }

        GameObject[] Btns = new GameObject[curItemCount];
        for (int i = 0; i < Btns.Length; i++) {
            Btns [i] = panel3PropsImg [i].gameObject;
        }
        // Starting at minus one gap means that after n props this equals their heights plus n-1
        // gaps. Three 100-high props with a gap of 20 give 340.
        float totalHeight = -propsGaps [curPartID];
        for (int i = 0; i < curItemCount; i++) {

            // A slot whose sprite is null stays hidden and adds nothing to totalHeight.
            if (panel3PropsSpr [spriteID + i] != null) {                           // Apply Sprites & ResetPositions
                objMngr = panel3PropsImg[tempIndx + i].gameObject.GetComponent<ObjManager>();
                if (AutoButtonPosition) {                                      // Auto Resize & Reset Position    
                    CommonManager.SetSpriteG(objMngr.btn, panel3PropsSpr[spriteID + i], panel3, Panel3PropsParent, Btns);
                }
                else {                                                     // Manual Size and position
                    CommonManager.SetSprite(objMngr.btn, panel3PropsSpr[spriteID + i], IndividualPropSize[curPartID]);
                }

                // The sprite index becomes both myID and the button name. EndDrag parses the name
                // back to index modelPropsSpr.
                objMngr.myID = spriteID + i;
                objMngr.btn.name = (spriteID + i).ToString();

                RectTransform rect = objMngr.GetComponent<RectTransform> ();
                totalHeight = totalHeight + rect.sizeDelta.y + propsGaps [curPartID];                 // Adjusting Panle3 props position 

                objMngr.btn.SetActive(true);
            }
        }
        if (AutoButtonPosition) {
            CommonManager.checkHeight ();
        }
        else if (!isScrollAvailable){ 
            // Manual layout centres the column on zero. With totalHeight 340 and 100-high props,
            // the first prop sits at y 120, and each next one is lower by half of both heights
            // plus the gap, giving 0 and then -120.
            RectTransform rt = null;
            for (int i = 0; i < curItemCount; i++) {
                rt = panel3PropsImg [i].gameObject.GetComponent<RectTransform> ();
                if (i == 0) {
                    rt.anchoredPosition = Vector2.zero;
                    rt.anchoredPosition = new Vector2 (rt.anchoredPosition.x, rt.anchoredPosition.y + (totalHeight - rt.sizeDelta.y) / 2f);
                }
                else {
                    // Each button starts from the one above, so the offset below is relative to
                    // its predecessor.
                    panel3PropsImg [i].transform.position = panel3PropsImg [i - 1].transform.position;
                    RectTransform prevRT = panel3PropsImg [i - 1].gameObject.GetComponent<RectTransform> ();
                    rt.anchoredPosition = new Vector2 (rt.anchoredPosition.x, rt.anchoredPosition.y - ((rt.sizeDelta.y + prevRT.sizeDelta.y) / 2f) - propsGaps[curPartID]);
                }
            }
        }

    }
    void RewardCheck ()
    {                                // For setting & unlocking Reward Props
        if (isRewardAvailable) {
            // Reward buttons are handed out from the pool in order, so the pool must hold at least
            // as many buttons as locked rewards shown at once.
            rewardBtnCount = 0;
            for (int i = 0; i < curItemCount; i++) {
                objMngr = panel3PropsImg [tempIndx + i].gameObject.GetComponent <ObjManager> ();
                for (int j = 0; j < rewardIds.Length; j++) {
                    if (objMngr.myID == rewardIds [j]) {

                        // An unlocked reward still matches and ends the search, but gets no cover.
                        if (rewardChecks [j] == 0) {
                            GameObject rewardBtn = rewardBtns [rewardBtnCount];                  // assigning each reward button to the props 
                            if (isScrollAvailable) {
                                rewardBtn.transform.SetParent (panel3Content.transform);            // setting reward button's parent
                            }
                            else {
                                rewardBtn.transform.SetParent (Panel3PropsParent.transform);            // setting reward button's parent
                            }
                            rewardBtn.name = "Reward" + objMngr.myID;
                            rewardBtn.GetComponent<ObjManager>().myID = objMngr.myID;
                            // These two links let RewardUnlock reach the prop from its cover. The
                            // prop cannot be dragged until the cover is unlocked.
                            rewardBtn.GetComponent<ObjManager>().myParts[0] = objMngr.btn;
                            rewardBtn.SetActive(true);
                            rewardBtn.transform.SetAsLastSibling();                                            // setting reward button's hierarchy 
                            rewardBtn.transform.position = objMngr.btn.transform.position;
                            objMngr.btn.EnableDrag(false);                                                     // disable prop's drag ability 
                            objMngr.myParts[0] = rewardBtns[rewardBtnCount];
                            rewardBtnCount++;
                        }
                        break;
                    }
                }
            }
        }
    }

    void DragCheck ()
    {
        // ShowPanel3Props has already reset all props to draggable, so only IDs listed here end up
        // non-draggable.
        for (int i = 0; i < nonDragableIds.Length; i++) {
            for (int j = 0; j < curItemCount; j++) {
                objMngr = panel3PropsImg [j].gameObject.GetComponent <ObjManager> ();                     // It loops through the content of Panel3 & disables the drag ability
                if (objMngr.myID == nonDragableIds [i]) {
                    objMngr.isDragable = false;
                    break;
                }
            }
        }
    }

    public void ShowPanel2Group (int n)
    {
        // Any other value changes neither group but still plays the click sound.
        if (n == 0) {
            panel2G1.SetActive (true);
            panel2G2.SetActive (false);
        }
        else if (n == 1) {
            panel2G1.SetActive (false);
            panel2G2.SetActive (true);
        }
        settingsMngr.BtnClickSnd ();
    }
    
    public void ShowPanel2Content (int n)
    {
        // Clearing scrollable stops Scroll2 and Scroll3 from changing the arrows while this jump
        // moves the scrollbar. EnableScroll restores it 0.2 seconds later, and both panels share
        // the flag.
        scrollable = false;
        if (n == 0) {
            panel2Content.anchoredPosition = new Vector2 (panel2Content.anchoredPosition.x, 0f);
            p2BtnUp.SetActive (false);
            p2BtnDown.SetActive (true);
        }
        else {
            // 500 here and 470 in ShowPanel3Content are the content offsets of the second page.
            panel2Content.anchoredPosition = new Vector2 (panel2Content.anchoredPosition.x, 500f);
            p2BtnDown.SetActive (false);
            p2BtnUp.SetActive (true);
        }
        Invoke ("EnableScroll", 0.2f);
        settingsMngr.BtnClickSnd ();
    }

	void EnableScroll() {
		scrollable = true;
	}

	public void ShowPanel3Content (int n)
	{
        scrollable = false;
        if (n == 0) {
            panel3Content.anchoredPosition = new Vector2 (panel3Content.anchoredPosition.x, 0f);
            p3BtnUpS.SetActive (false);
            p3BtnDownS.SetActive (true);
        }
        else {
            panel3Content.anchoredPosition = new Vector2 (panel3Content.anchoredPosition.x, 470f);
            p3BtnDownS.SetActive (false);
            p3BtnUpS.SetActive (true);
        }
		Invoke ("EnableScroll", 0.2f);
        settingsMngr.BtnClickSnd ();
    }

	public void Scroll2 (Scrollbar scrl)
	{
		if (scrollable) {
			if (ValueCheck (scrl.value) == 0) {
				p2BtnDown.SetActive (true);
				p2BtnUp.SetActive (false);
			}
			else if (ValueCheck (scrl.value) == 2) {
				p2BtnDown.SetActive (false);
				p2BtnUp.SetActive (true);
			}
			else {
				p2BtnDown.SetActive (true);
				p2BtnUp.SetActive (true);
			}
		}
	}

	public void Scroll3 (Scrollbar scrl)
	{
		if (scrollable) {
			if (ValueCheck (scrl.value) == 0) {
				p3BtnDownS.SetActive (true);
				p3BtnUpS.SetActive (false);
			}
			else if (ValueCheck (scrl.value) == 2) {
				p3BtnDownS.SetActive (false);
				p3BtnUpS.SetActive (true);
			}
			else {
				p3BtnDownS.SetActive (true);
				p3BtnUpS.SetActive (true);
			}
		}
	}

	int ValueCheck (float ft)
	{
		// Maps a scrollbar value to a band: below 0.3 gives 2, above 0.7 gives 0, otherwise 1. For
		// example, 0.85 gives 0, so Scroll2 shows only the down arrow.
		if (ft < 0.3f) {
			return 2;
		}
		else if (ft > 0.7f) {
			return 0;
		}
		return 1;
	}

	public void BeginDrag (GameObject obj)
	{
		// OnDrag and EndDrag act on the object and ObjManager stored here, and OnClick also
		// overwrites them.
		curObj = obj;
        curObjMngr = obj.GetComponent<ObjManager>();
		if(curObjMngr.isDragable)
        {
            startPos = obj.transform.position;
            // While dragged, the prop is a child of the model. EndDrag returns it to the props
            // container.
            curObj.transform.SetParent(model.transform);
		}
	}
	public void OnDrag ()
	{
		if(curObjMngr.isDragable)
        {
            curObj.getMousePosition();
		}
	}
	public void EndDrag()
	{
		if(curObjMngr.isDragable)
        {
			if (isScrollAvailable) {
				curObj.transform.SetParent (panel3Content.transform);
			}
			else {
				curObj.transform.SetParent (Panel3PropsParent.transform);
			}
			settingsMngr.StopSounds();
			int ID = int.Parse(curObj.name);
			// Only the currently selected part can receive the drop.
			float distance = Vector3.Distance(modelParts [curPartID].transform.position, curObj.transform.position);
			print (distance);
			if (distance < hitValue)
            {
                // Parts listed in dressPartIds skip both sprite-changing branches but still get
                // the reveal effect and count as completed.
                bool isDrPart = false;
                for (int i = 0; i < dressPartIds.Length; i++) {
                    if (curPartID == dressPartIds [i]) {
                        isDrPart = true;
                    }
                }
                if (levelMode == "Dress" && !isDrPart) {
                    // In Dress mode, parts 0 and 1 change sprite without the pop animation.
                    if (curPartID == 0 || curPartID == 1)                                        // To prevent popUp effects for hats & upper cloth
                    {
                        modelParts [curPartID].SetSprite (modelPropsSpr [ID], 100f, true);
                    }
                    else
                    {
                        modelParts [curPartID].popUp (0f, 1f, 0.7f);
                        modelParts [curPartID].SetSprite (modelPropsSpr [ID], 100f, true);
                    }
                }
                if ((levelMode == "HouseDecor" || levelMode == "HouseDecor1") && !isDrPart) {
                    // Parts 0 to 3 use a two-layer fill: the base part takes the overlay's current
                    // sprite, and the overlay gets the new one and plays fillColor over it.
                    if (curPartID == 0 || curPartID == 1 || curPartID == 2 || curPartID == 3) {            // To prevent popUp effects for roof, wall, door & window
                        print(curPartID);
                        modelParts [curPartID].SetSprite (ModelPartsD [curPartID].GetSprite (), 100f, true);
                        ModelPartsD [curPartID].SetSprite (modelPropsSpr [ID], 100f, true);
                        ModelPartsD [curPartID].SetActive (true);
                        ModelPartsD [curPartID].Play ("fillColor", true);
                    }
                    else {
                        modelParts [curPartID].popUp (0f, 1f, 0.7f);
                        modelParts [curPartID].SetSprite (modelPropsSpr [ID], 100f, true);
                        if (levelMode == "HouseDecor1" && curPartID == 10 && extra != null) {              // To set extra floating Elements after props was set
                            extra.SetSprite (extraSprs [ID-70], 100f, true);
                        }
                    }

                }
                if (levelMode == "HouseDecor1")
                {   // It triggers the extra reveal effect as a response for some props

                    // In HouseDecor1, parts 5, 7, 11 and 12 each play their own extraParicles
                    // entry (indices 0 to 3) with a "cut" animation on its first child. They do
                    // this instead of the shared reveal particle.
                    if (curPartID == 5)
                    {
                        extraParicles[0].SetActive(true);
                        extraParicles[0].transform.GetChild(0).gameObject.Play("cut", true);
                        extraParicles[0].transform.GetChild(0).GetComponent<ParticleSystem>().Play();
                        settingsMngr.RevealSnd();
                    }
                    else if (curPartID == 7)
                    {
                        extraParicles[1].SetActive(true);
                        extraParicles[1].transform.GetChild(0).gameObject.Play("cut", true);
                        extraParicles[1].transform.GetChild(0).GetComponent<ParticleSystem>().Play();
                        settingsMngr.RevealSnd();
                    }
                    else if (curPartID == 11)
                    {
                        extraParicles[2].SetActive(true);
                        extraParicles[2].transform.GetChild(0).gameObject.Play("cut", true);
                        extraParicles[2].transform.GetChild(0).GetComponent<ParticleSystem>().Play();
                        settingsMngr.RevealSnd();
                    }
                    else if (curPartID == 12)
                    {
                        extraParicles[3].SetActive(true);
                        extraParicles[3].transform.GetChild(0).gameObject.Play("cut", true);
                        extraParicles[3].transform.GetChild(0).GetComponent<ParticleSystem>().Play();
                        settingsMngr.RevealSnd();
                    }
                    else
                    {
                        particles[0].gameObject.SetActive(false);
                        particles[0].gameObject.SetActive(true);
                        PlayReveal(modelParts[curPartID]);
                    }

                }
                else
                {
                    // A levelMode not matched above applies no sprite but still plays this reveal
                    // and reaches LevelDoneCheck.
                    particles[0].gameObject.SetActive(false);
                    particles[0].gameObject.SetActive(true);
                    PlayReveal(modelParts[curPartID]);
                }

                if (isSpriteSetMode) {
					// The sprite this drop applied: for roof, wall, door and window it is on the
					// ModelPartsD overlay, and the base part keeps the old one.
					CommonManager.dress [curPartID] = isDrPart ? modelParts [curPartID].GetComponent <Image> ().sprite : modelPropsSpr [ID];
				}
				// Runs for every drop in range, including repeat drops on a part already done.
				LevelDoneCheck ();
            }
			// The prop returns to where the drag began whether or not it hit, so the panel keeps
			// its layout.
			curObj.transform.position = startPos;
		}
	}

    void PlayReveal (GameObject obj)
    {
        // Moves the shared reveal particle onto the given part and plays it. Callers toggle the
        // object first to restart it.
        settingsMngr.RevealSnd();
        particles[0].gameObject.SetPosition(obj);
        particles[0].Play();
    }

    public void OnClick(GameObject obj)
    {
        curObj = obj;
        curObjMngr = obj.GetComponent<ObjManager>();
        // Tapping a draggable prop only stores it as the current object.
        if(!curObjMngr.isDragable)
        {
            print("On click " + curObjMngr.myID) ;
        }
    }

    void LevelDoneCheck ()
    {
		// Completed parts are recounted from the flags each time, so repeated drops on one part
		// never raise the count twice. The level ends once every part is flagged.
		noOfPartCompleted = 0;
		isPartsCompleted [curPartID] = true;
        for (int i = 0; i < isPartsCompleted.Length; i++) {
			if (isPartsCompleted [i]) {
				noOfPartCompleted += 1;
			}
		}
        if (noOfPartCompleted >= isPartsCompleted.Length) {
			LevelDone ();
		}
	}

	void LevelInitiate ()
	{
        if (isScrollAvailable) {
            // Scroll mode takes prop buttons from panel3Content and shows panel2S. Otherwise they
            // come from Panel3PropsParent with panel2, and the reward pool moves under the
            // matching panel 3.
            panel3PropsImg = new Image[p3ContentPropsCount];
            for (int i = 0; i < panel3PropsImg.Length; i++) {
                panel3PropsImg [i] = panel3Content.transform.GetChild (i).GetComponent<Image>();
            }
            scrollable = true;
            panel2S.SetActive(true);
            panel2.SetActive(false);
            rewardBtnsParent.transform.SetParent(panel3S.transform);

        }
		else {
			panel3PropsImg = new Image[P3PropsCount];
			for (int i = 0; i < panel3PropsImg.Length; i++) {
				panel3PropsImg [i] = Panel3PropsParent.transform.GetChild (i).GetComponent <Image> ();
			}
			panel2S.SetActive(false);
			panel2.SetActive(true);
			rewardBtnsParent.transform.SetParent(panel3.transform);
		}

        // The pool is every child of rewardBtnsParent at this moment.
        rewardBtns = new GameObject[rewardBtnsParent.transform.childCount];
        for (int i = 0; i < rewardBtns.Length; i++) {
            rewardBtns [i] = rewardBtnsParent.transform.GetChild (i). gameObject;
        }
        // An empty panel 3 slot falls back to the model sprite at the same index. panel3PropsSpr
        // must be at least as long as modelPropsSpr.
        for (int i = 0; i < modelPropsSpr.Length; i++) {                              // copy sprites from Panel2 if empty prop selected in Panel3
            if (panel3PropsSpr [i] == null) {
                panel3PropsSpr [i] = modelPropsSpr [i];
            }
        }

        CommonManager.parentStartY = Panel3PropsParent.transform.localPosition.y;
        // CommonManager receives the first four prop buttons, so panel3PropsImg needs at least
        // four entries.
        CommonManager.Btns = new GameObject[4];
        for (int i = 0; i < CommonManager.Btns.Length; i++) {
            CommonManager.Btns[i] = panel3PropsImg[i].gameObject;
        }
        CommonManager.panel3 = panel3;
        CommonManager.resize = Panel3PropsParent;                                     
        if (isSpriteGetMode) {
			GetModelSprites ();
		}
	}

	void GetModelSprites ()
	{
		// Copies each non-null sprite stored in CommonManager.dress, which EndDrag fills in
		// isSpriteSetMode, onto the part image at the same index. dress must be at least as long
		// as modelPartImgs.
		for (int i = 0; i < modelPartImgs.Length; i++) {
			if (CommonManager.dress [i] != null) {
				modelPartImgs [i].sprite = CommonManager.dress [i];
			}
		}
	}

	void LevelDone ()
	{
		print ("Level Done");
		// Only reveals the done button, and LevelFinished hides it again.
		doneBtn.SetActive (true);
	}

    public void LevelFinished()
    {
        settingsMngr.BtnClickSnd();
        doneBtn.SetActive(false);
        // The reverse panel animations and OnComplete start together; nothing here waits for the
        // animations to finish.
        panel2.GetComponent<Animator>().Play("Pane2AnimR");
        panel3.GetComponent<Animator>().Play("Pane3AnimR");
        OnComplete.Invoke();
    }

    public void LevelFinished1()
    {
        nextBtn.SetActive(true);
        settingsMngr.LevelFinishSnd();
        if (hAd != null)
        {
            // hAd was found in Start, and HAdHideAndSetDefaultPos hid it there.
            hAd.SetActive(true);                                 // showing House Add for level "HouseDecor"
        }
        moreBtn.SetActive(true);
    }

}
