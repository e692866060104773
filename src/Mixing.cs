/*
 * Runs a recipe round in which table items must be dragged into the bowl one at a time, in index
 * order. Each accepted drop plays a timed bowl animation before the next item is offered. Items
 * come in groups sized by ItemSeperator, and checkLevelEnd swaps a finished group for the next,
 * then shows the end buttons. Each item's name holds its index, which BeginDragItems reads back,
 * and curCount marks the one item the bowl accepts.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class Mixing : MonoBehaviour {
	SettingsManager settingMngr;
	public GameObject[] TableItems;
	public GameObject[] BowlItems;
	public GameObject[] BowlItemsAnim;
	public GameObject[] DragItems;
	public GameObject[] Arrow;
	public GameObject AD;
	public GameObject nextBtn;
	public GameObject moreBtn;
	public GameObject MixPart;
	public GameObject Bowl;
	public GameObject HandArrow;
	public GameObject curObj;
	public GameObject Panel;
	public int MixingToolID = 5;
	public string skipObjects;
	public int[] ItemSeperator;
	public int curDragID;
	public int askID;
	public int endIndx;
	public int setCount;
	public int startIndx;
	public float[] AnimTime;
	public bool isWorking;
	public bool isOnStart = true;
	public bool isSkipped;
	public bool isCustomMode;
	public Sprite[] whiskSpr;
	float popSpeed = 1;
	float dist;
	public UnityEvent CustomEvent;
	int curCount;
	Vector3 Pos;
	void Start () {
		settingMngr = GameObject.Find("SettingPanel").GetComponent<SettingsManager>();
		// BowlItems and BowlItemsAnim must be at least as long as TableItems; names are set to the
		// index so BeginDragItems can parse them.
		for (int i = 0; i < TableItems.Length;i++) {
			TableItems[i].name = i+"";
			TableItems[i].SetScale(0);
			TableItems[i].EnableDrag(false);
			BowlItems[i].SetActive(false);
			BowlItemsAnim[i].SetActive(false);
		}
		if (isOnStart) {
			Invoke("InitLevel", 1f);
		}
	}
	void InitLevel() {
		endIndx = TableItems.Length;
		if (ItemSeperator.Length > 0) {
			endIndx = ItemSeperator[setCount];
		}
		for (int i = 0; i < endIndx; i++) {
			TableItems[i].popUp(0,1,popSpeed);
		}
		ShowNextItem();
	}
	void ShowNextItem() {
		isSkipped = false;
		if (curCount < endIndx) {
			TableItems[curCount].EnableDrag(true);
			HandArrow.arrowhandAnim(TableItems[curCount], Bowl,1f);
			askID = curCount;
			// Each character of skipObjects is read as one digit, so only items 0 to 9 can be
			// listed; with "35", items 3 and 5 skip the bowl fade-in.
			for (int i = 0; i < skipObjects.Length;i++) {
				if (askID == int.Parse(skipObjects[i] + "")) {
					isSkipped = true;
				}
			}
		}
		else {
			checkLevelEnd();
		}
	}
	public void BeginDragItems(GameObject obj) {
		HandArrow.HideHand();
		curDragID = int.Parse(obj.name);
		// DragItems must reach curDragID; a non-null entry is dragged in place of the table item.
		if (DragItems[curDragID] != null) {
			curObj = DragItems[curDragID];
		}
		else {
			curObj = obj;
		}
		curObj.transform.SetAsLastSibling();
		Pos = curObj.GetPosition();
	}
	public void onDragItems() {
		curObj.getMousePosition();
	}
	public void DropItems() {
		
		dist = curObj.getDistance(Bowl);
		// A drop is accepted only within 2 units of the bowl and only for the item currently asked
		// for; the item returns to its start either way.
		if (dist < 2 && askID == curDragID) {
			
			curCount++;
			curObj.EnableDrag(false);
			curObj.SetActive(false);
			DoRequiredAnim(curDragID);
		}
		curObj.SetPosition(Pos);
	}
	void DoRequiredAnim(int n) {

		if (!isSkipped) {
			BowlItems[n].SetActive(true);
			BowlItems[n].FadeTo(0f, 1f, AnimTime[n]);
		}
		BowlItemsAnim[n].SetActive(true);
		// After AnimTime[n] seconds the tool is reset and the next item offered; resetTool reads
		// curDragID as it is at that time.
		Invoke("resetTool", AnimTime[n]);
		Invoke("ShowNextItem", AnimTime[n]);
		if (MixingToolID == n) {
			StartMixing();
		}
		if (n == 0) {
			settingMngr.PlayParticleSnd(3);
		}
		else if (n == 1 || n == 4) {
			settingMngr.PlayParticleSnd(10);
		}
		else if (n == 3) {
			settingMngr.PlayParticleSnd(0);
		}

	}
	void resetTool() {
		settingMngr.StopSounds();
		BowlItems[curDragID].SetActive(true);
		TableItems[curDragID].SetActive(true);
		BowlItemsAnim[curDragID].SetActive(false);
	}
	void checkLevelEnd() {
		setCount++;
		if (setCount < ItemSeperator.Length) {
			if (isCustomMode) {
				CustomEvent.Invoke();
			}

			// With sizes {3,3}, InitLevel sets endIndx to 3. After item 2, setCount becomes 1,
			// items 0 to 2 pop out, items 3 to 5 pop in, startIndx becomes 3 and endIndx 6. With
			// no sizes, setCount 1 is not below 0, so the level ends.
			for (int i = endIndx - ItemSeperator[setCount - 1]; i < endIndx; i++) {
				print("For" + i);
				TableItems[i].popUp(1, 0, popSpeed);
			}
			for (int i = endIndx; i < endIndx + ItemSeperator[setCount]; i++) {
				if (isCustomMode) {
					TableItems[i].SetActive(false);
				}
				TableItems[i].popUp(0, 1, popSpeed);
			}
			startIndx = endIndx;
			endIndx += ItemSeperator[setCount];
			// In custom mode the next item waits for selectWhisk.
			if (!isCustomMode) {
				ShowNextItem();
			}
		}
		else {
			for (int i = startIndx; i < endIndx; i++) {
				TableItems[i].popUp(1, 0, popSpeed);
			}
			LevelEnd();
		}
	}
	/// <summary>
	/// Only activates Panel.
	/// </summary>
	public void hideObjAndShowPanel() {
		print("hi");
		Panel.SetActive(true);
	}
	public void selectWhisk(int n) {
		// Index 5 is fixed here, matching the default MixingToolID.
		TableItems[5].SetSprite(whiskSpr[n],100,true);
		BowlItemsAnim[5].SetSprite(whiskSpr[n],100,false);

		Panel.Play("PanelOut",true);
		ShowNextItem();
	}
	void StartMixing() {
		settingMngr.PlayParticleSnd(11);
		for (int i = 0; i < MixingToolID; i++) {
			BowlItems[i].FadeTo(1, 0f, 3f);
		}
		MixPart.SetActive(true);
	}
	/// <summary>
	/// AD and moreBtn are optional, but nextBtn must be set.
	/// </summary>
	void LevelEnd() {
		if (AD != null) {
			AD.SetActive(true);
		}
		if(moreBtn != null) {
			moreBtn.SetActive(true);
		}
		nextBtn.SetActive(true);
		settingMngr.LevelFinishSnd();

	}
}
