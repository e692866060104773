/*
 * Plays a blink on a UI Image by stepping through one of five sprite sets, then hiding the image
 * and rescheduling itself after 2 to 3 seconds. SetSprite picks the set and SetPosition moves the
 * object to a marker; Start applies set 0 and marker 0. With isScriptControl set, enabling starts
 * the loop and disabling hides the image and stops it.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;
using System;

public class EyeBlinkControl : MonoBehaviour {
	public bool isScriptControl;
	public int myId;
	public GameObject[] myPos;
	public Sprite[] sprs0,sprs1,sprs2,sprs3,sprs4;
	Image myImg;
	Sprite[] curSprs;
	void Start() {
		myImg = GetComponent<Image>();
		InitEyeSetup();
		myImg.enabled = false;
	}
	public void InitEyeSetup() {
		SetSprite(0);
		SetPosition(0);
	}
	/// <summary>
	/// Ids outside 0 to 4 still change myId but keep the previous sprite set.
	/// </summary>
	public void SetSprite(int n) {
			myId = n;
			if(myId == 0) {
				curSprs = sprs0;
			}
			else if(myId == 1) {
				curSprs = sprs1;
			}
			else if(myId == 2) {
				curSprs = sprs2;
			}
			else if(myId == 3) {
				curSprs = sprs3;
			}
			else if(myId == 4) {
				curSprs = sprs4;
			}
	}
	public void SetPosition(int n) {
		// n must index myPos; an empty myPos leaves the object unchanged.
		if(myPos.Length >0) {
			myId = n;
			this.gameObject.SetPosition(myPos[myId]);
			this.gameObject.SetScale(myPos[myId]);
		}
	}
	/// <summary>
	/// Frames 0, 1, 2, 1, 0 show for 0.1, 0.1, 0.2, 0.1 and 0.05 s, about 0.55 s per blink; each
	/// set needs at least three sprites.
	/// </summary>
	IEnumerator StartEyeBlink(float delay) {
		yield return new WaitForSeconds(delay);
		myImg.enabled = true;
		this.gameObject.SetSprite(curSprs[0],100f,true);
		yield return new WaitForSeconds(0.1f);
		this.gameObject.SetSprite(curSprs[1],100f,true);
		yield return new WaitForSeconds(0.1f);
		this.gameObject.SetSprite(curSprs[2],100f,true);
		yield return new WaitForSeconds(0.2f);
		this.gameObject.SetSprite(curSprs[1],100f,true);
		yield return new WaitForSeconds(0.1f);
		this.gameObject.SetSprite(curSprs[0],100f,true);
		yield return new WaitForSeconds(0.05f);
		myImg.enabled = false;
		StartCoroutine (StartEyeBlink(UnityEngine.Random.Range(2f,3f)));
	}
	void OnEnable() {
		if(isScriptControl) {
			CancelInvoke("StartEyeBlink");
			StartCoroutine (StartEyeBlink(UnityEngine.Random.Range(2f,3f)));
		}
	}
	void OnDisable() {
		if(isScriptControl) {
			myImg.enabled = false;
			CancelInvoke("StartEyeBlink");
			// The blink is a coroutine, which CancelInvoke does not stop.
			StopAllCoroutines();
		}
	}
}
