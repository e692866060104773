/*
 * Runs a drag-and-drop round in which items from one parent must be dropped near the dustbin for
 * their group, after which an end object may appear and a counter advances. Start gathers the
 * items, the end objects and the Dustbin children, then startSetup writes each item's group and
 * index into its name. The three drag handlers read that name back and compare the group with the
 * dustbin's name. EndDragItems counts a drop, and checkDragItemEnd finishes the round once every
 * item is in.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class DustbinCleanup : MonoBehaviour {
	public GameObject DragObjectParent;
	public GameObject DragEndObjectParent;
	public GameObject[] DragObjects;
	public GameObject[] DragHit;
	public GameObject[] DragEndObjects;
	public GameObject[] dustbinMovePoses;
	public GameObject curObj;
	public GameObject HandArrow;
	public GameObject runObj;
	public GameObject dragPopup;
	public GameObject OuterParent;
	public GameObject InnerParent;
	public GameObject DustbinLid;
	public GameObject DustinAngleObj;
	public static GameObject curEndObj;
	public Text dragCountText;
	public string LevelName;
	public string[] ItemSeparator;
	public ParticleSystem StarParticle;
	public bool CustomEndMode;
	public bool isStartMove = false;
	public bool isEndMove = false;
	public bool isLastHide = false;
	public bool DragOnStart = true;
	public bool EndObjectVisible = true;
	public bool hideEndObjects = true;
	public bool TutorialMode = true;
	public bool CanLidAnimMode = false;
	public int[] tempArr;
	public int[] tempArr2;
	public int TotalDragItems;
	public int CompletedItems;
	public int RemainingItems;
	public int curStep = 0;
	public int prevStep = 0;
	public int handStartObj = 0;
	int curFreezeCount = 0;
	public UnityEvent onCompleteDrag;
	int freezeCount = 1;
	int curDragID;
	int CurEndID;
	public bool isFreeze = false;
	public bool isFreezeMode = false;
	public bool isFirst = true;
	Vector3 DustbinStartPos;
	Vector3 Pos;
	SettingsManager settingsMngr;
	/// <summary>
	/// SettingPanel must exist in the scene and carry a SettingsManager, because EndDragItems calls
	/// its DropSnd on every accepted drop.
	/// </summary>
	void Start() {
		preSetMethods();
		settingsMngr = GameObject.Find("SettingPanel").GetComponent<SettingsManager>();
	}
	void preSetMethods() {
		// DragObjects and DragEndObjects are filled from the children of their parents in child
		// order, sized by Length().
		DragObjects = new GameObject[DragObjectParent.Length()];
		for (int i = 0; i < DragObjectParent.Length(); i++) {
			DragObjects[i] = DragObjectParent.transform.GetChild(i).gameObject;
		}
		DragEndObjects = new GameObject[DragEndObjectParent.Length()];
		for (int i = 0; i < DragEndObjectParent.Length(); i++) {
			DragEndObjects[i] = DragEndObjectParent.transform.GetChild(i).gameObject;
		}
		// Two passes over this object's direct children: the first counts those named Dustbin so
		// DragHit can be sized, and the second fills it in child order and picks up the
		// DustBinOutPos and DustBinInPos markers.
		int count = 0;
		for (int i = 0; i < transform.childCount; i++) {
			string childName = transform.GetChild(i).gameObject.name;
			if (childName == "Dustbin") {
				count++;
			}
		}
		DragHit = new GameObject[count];
		dustbinMovePoses = new GameObject[2];
		int count2 = 0;
		for (int i = 0; i < transform.childCount; i++) {
			string childName = transform.GetChild(i).gameObject.name;
			if (childName == "Dustbin") {
				DragHit[count2] = transform.GetChild(i).gameObject;
				count2++;
			}
			if (childName == "DustBinOutPos") {
				dustbinMovePoses[0] = transform.GetChild(i).gameObject;
			}
			if (childName == "DustBinInPos") {
				dustbinMovePoses[1] = transform.GetChild(i).gameObject;
			}
		}
		// DragHit[0] is read without a check, so at least one Dustbin child is required; its child
		// named Lid becomes DustbinLid.
		for (int i = 0; i < DragHit[0].Length(); i++) {
			string childName = DragHit[0].transform.GetChild(i).gameObject.name;
			if (childName == "Lid") {
				DustbinLid = DragHit[0].transform.GetChild(i).gameObject;
			}
		}
		// With no separator given, all drag objects form one group aimed at dustbin 0.
		if (ItemSeparator.Length <= 0) {
			ItemSeparator = new string[1];
			ItemSeparator[0] = DragObjects.Length.ToString();
		}
		startSetup();
	}
	void startSetup() {
		for (int i = 0; i < DragObjects.Length; i++) {
			checkCanvasGroup(DragObjects[i]);
			DragObjects[i].EnableDrag(false);
		}
		if (hideEndObjects) {
			for (int i = 0; i < DragEndObjects.Length; i++) {
				DragEndObjects[i].SetActive(false);
			}
		}
		// ItemSeparator holds group sizes as strings, and each must parse as an integer.
		tempArr = new int[ItemSeparator.Length];
		for (int i = 0; i < tempArr.Length; i++) {
			tempArr[i] = int.Parse(ItemSeparator[i]);
		}
		// Names each item DragObjects-group-index. With sizes {2,3} and five items, items 0 and 1
		// get group 0. At item 2 the test 2 < 2 fails, so the group becomes 1. From item 3 on
		// prevStep is 2, so 3 < 5 and 4 < 5 keep group 1. The sizes must cover every item, or
		// tempArr[curStep] runs past its end.
		for (int i = 0; i < DragObjects.Length; i++) {
			if (curStep - 1 >= 0) {
				prevStep = 0;
				for (int j = 0; j < curStep; j++) {
					prevStep = prevStep + tempArr[j];
				}
			}
			if (i < tempArr[curStep] + prevStep) {
				DragObjects[i].name = "DragObjects-" + curStep + "-" + i;
			} else {
				curStep++;
				DragObjects[i].name = "DragObjects-" + curStep + "-" + i;
			}
		}
		// Dustbins are renamed to their index so EndDragItems can match a drop by comparing the
		// item's group with the parsed dustbin name.
		for (int i = 0; i < DragHit.Length; i++) {
			DragHit[i].name = i + "";
		}
		if (DragOnStart) {
			InitDragFunction();
		}
	}
	/// <summary>
	/// Enables every item and adds its count to TotalDragItems and RemainingItems; these counters
	/// are added to on each call, not reset.
	/// </summary>
	public void InitDragFunction() {
		for (int i = 0; i < DragObjects.Length; i++) {
			DragObjects[i].EnableDrag(true);
			TotalDragItems++;
			RemainingItems++;
		}
		if (TutorialMode) {
			if (HandArrow != null) {
				// The hand points from item handStartObj to the dustbin whose index is that item's
				// group, parsed from its name.
				HandArrow.arrowhandAnim(DragObjects[handStartObj], DragHit[int.Parse(DragObjects[handStartObj].name.Split('-')[1])], 1f);
			}
			else {
				ErrorThrow("Hand Pointer Missing");
			}
			if (dragPopup != null) {
				dragPopup.SetActive(true);
			}
		}
		if (isStartMove) {
			// Moves the first dustbin from the out marker to the in marker; checkDragItemEnd moves
			// it back when isEndMove is set.
			DragHit[0].moveTo(dustbinMovePoses[0], dustbinMovePoses[1], 1f);
		}
		if (dragCountText != null) {
			dragCountText.text = CompletedItems + " / " + DragObjects.Length;
		}
	}
	public void beginDragItems(GameObject obj) {
		if (!isFreeze) {
			if (TutorialMode) {
				if (HandArrow != null) {
					HandArrow.HideHand();
				}
			}
			if (DragObjects.Length > 0) {
				curObj = obj;
				// This relies on the names set in startSetup: str[1] is the step (target dustbin)
				// and str[2] is the overall index (end object).
				string[] str = obj.name.Split('-');
				curDragID = int.Parse(str[1]);
				CurEndID = int.Parse(str[2]);
				// The start position is kept so EndDragItems can put the item back, whether or not
				// the drop is accepted.
				Pos = curObj.GetPosition();
				if (OuterParent != null) {
					curObj.transform.SetParent(OuterParent.transform);
				}
			} else {
				ErrorThrow("Drag Object Not Set");
			}
		}
	}
	public void onDragItems() {
		if (!isFreeze) {
			if (DragObjects.Length > 0) {
				curObj.getMousePosition();
				// Only DragHit[0] is measured here: within 3 units the lid turns to -40 on z,
				// otherwise back to 0.
				if (CanLidAnimMode) {
					float lidDist = curObj.getDistance(DragHit[0]);
					print(lidDist);
					if (lidDist < 3) {
						DustbinLid.RotateToZ(DustbinLid, -40f, 1f);
					}
					else {
						DustbinLid.RotateToZ(DustbinLid, 0f, 1f);
					}
				}
			}
		}
	}
	public void EndDragItems() {
		if (!isFreeze) {
			if (DragHit.Length > 0) {
				for (int i = 0; i < DragHit.Length; i++) {
					float dist = curObj.getDistance(DragHit[i]);
					print("-------------------dist---------------:" + dist);
					// A drop counts only within 3 units of a dustbin whose index equals the item's
					// group; the first such dustbin wins and the loop stops.
					if (dist < 3 && curDragID == int.Parse(DragHit[i].name)) {
						if (CanLidAnimMode) {
							DustbinLid.RotateToZ(DustbinLid, 0f, 1f);
						}
						if (StarParticle != null) {
							StarParticle.gameObject.SetPosition(curObj);
							StarParticle.Play();
						}
						else {
							ErrorThrow("Star Particle Not Set");
						}
						curObj.SetActive(false);
						// Because freezeCount is 1, the first accepted drop in freeze mode sets
						// isFreeze. All three handlers then ignore input until isFreeze is cleared
						// from outside.
						if (isFreezeMode) {
							curFreezeCount++;
							if (curFreezeCount >= freezeCount) {
								curFreezeCount = 0;
								isFreeze = true;
							}
						}
						if (dragPopup != null) {
							dragPopup.SetActive(false);
						}
						if (EndObjectVisible) {
							// End objects are picked by the item's overall index, not its group.
							// The static curEndObj is shared by every instance and keeps its old
							// value when the index is out of range.
							if (DragEndObjects.Length > CurEndID) {
								DragEndObjects[CurEndID].SetActive(true);
								curEndObj = DragEndObjects[CurEndID];
							} else {
								ErrorThrow("Drag End Item Not Set");
							}
							if (CustomEndMode) {
								if (LevelName == "Fridge") {
									curEndObj.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
								}
							}
						}
						settingsMngr.DropSnd();
						CompletedItems++;
						if (dragCountText != null) {
							dragCountText.text = CompletedItems + " / " + DragObjects.Length;
						}
						RemainingItems--;
						break;
					}
				}
				// Runs after every drop attempt, accepted or not.
				checkDragItemEnd();
			} else {
				ErrorThrow("Drag Hit Object Not Set");
			}
			// The item always returns to InnerParent and its saved position; an accepted item is
			// already hidden, so only a rejected one is seen to snap back.
			if (DragObjects.Length > 0) {
				if (InnerParent != null) {
					curObj.transform.SetParent(InnerParent.transform);
				}
				curObj.SetPosition(Pos);
			}
		}
	}
	/// <summary>
	/// Finishes once CompletedItems reaches the item count. onCompleteDrag fires only when it has
	/// listeners set in the Inspector; with none, dragging on this object stays on and it is not
	/// hidden.
	/// </summary>
	void checkDragItemEnd() {
		if (DragObjects.Length > 0) {
			if (CompletedItems >= DragObjects.Length) {
				ErrorThrow("DRAG AND DROP FINISHED");
				if (isEndMove) {
					DragHit[0].moveTo(dustbinMovePoses[1], dustbinMovePoses[0], 1f);
				}
				if (onCompleteDrag.GetPersistentEventCount() > 0) {
					this.gameObject.EnableDrag(false);
					if (isLastHide) {
						this.gameObject.SetActive(false);
					}
					onCompleteDrag.Invoke();
				}
			}
		}
	}
	/// <summary>
	/// Gives each drag object a CanvasGroup before EnableDrag is first called on it.
	/// </summary>
	void checkCanvasGroup(GameObject obj) {
		if (obj.GetComponent<CanvasGroup>() == null) {
			obj.AddComponent<CanvasGroup>();
		}
	}
	/// <summary>
	/// Only writes to the Unity log; nothing is thrown and the caller carries on.
	/// </summary>
	void ErrorThrow(string str) {
		Debug.Log(str);
	}
}
