/*
 * Drives the level menu: it loads a level by index, unlocks a reward item from saved prefs, and
 * scrolls the menu while an arrow button is held.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.EventSystems;

public class MenuManager : MonoBehaviour {
	public string rewardName;
	public string[] levelNames;
	public GameObject myLock;
	public GameObject rewardObj;
	public GameObject arrowR;
	public GameObject arrowL;
	public GameObject MenuObj;
	public GameObject RightBtn;
	public GameObject LeftBtn;
	public ScrollRect ScrollMenu;
	bool RightArrow;
	bool LeftArrow;
	SettingsManager settingsMngr;
	void Start () {
		settingsMngr = GameObject.Find("SettingPanel").GetComponent<SettingsManager>();
		checkReward();
	}
	void Update() {
		// While held, the menu moves 1 unit per frame until x reaches 47 on the right or -42 on
		// the left; reaching a limit hides that button and stops the move.
		if (RightArrow) {
			if (MenuObj.transform.position.x < 47) {
				MenuObj.transform.position = new Vector3(MenuObj.transform.position.x + 1, MenuObj.transform.position.y, MenuObj.transform.position.z);
			}
			else {
				RightBtn.SetActive(false);
				RightArrow = false;
			}
		}
		if (LeftArrow) {
			if (MenuObj.transform.position.x > -42) {
				MenuObj.transform.position = new Vector3(MenuObj.transform.position.x - 1, MenuObj.transform.position.y, MenuObj.transform.position.z);
			}
			else {
				LeftBtn.SetActive(false);
				LeftArrow = false;
			}
		}
	}
	public void LoadLevel(int n) {
		settingsMngr.BtnClickSnd();
		StartCoroutine (Load(n));
	}
	IEnumerator Load(int n) {
		// Loading starts 0.3 s after the click sound, and n must index levelNames.
		yield return new WaitForSeconds(.3f);
		SceneManager.LoadScene(levelNames[n]);
	}
	void checkReward() {
		// Only the stored string "1" unlocks the reward; a missing key reads as an empty string,
		// so it starts locked.
		if (PlayerPrefs.GetString(rewardName) == "1") {
			myLock.SetActive(false);
			rewardObj.EnableDrag(true);
		}
		else {
			myLock.SetActive(true);
			rewardObj.EnableDrag(false);
		}
	}
	public void FromScrollChange() {
		if (arrowL.activeSelf) {
			print("From Scroll");
			arrowL.SetActive(false);
		}
		if (arrowR.activeSelf) {
			arrowR.SetActive(false);
		}
	}
	/// <summary>
	/// 0 scrolls right and 1 scrolls left, each showing the opposite button again; other values
	/// change nothing.
	/// </summary>
	public void ArrowDownClickFun(int n) {
		if (n == 0) {
			RightArrow = true;
			LeftArrow = false;
			LeftBtn.SetActive(true);
		}
		else if(n == 1){
			RightArrow = false;
			LeftArrow = true;
			RightBtn.SetActive(true);
		}
		
	}
	/// <summary>
	/// Releasing stops both directions whatever n is.
	/// </summary>
	public void ArrowUpClickFun(int n) {
		RightArrow = false;
		LeftArrow = false;
	}
}
