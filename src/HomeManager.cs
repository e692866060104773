/*
 * Animates the home screen: the title pops in after 0.3 s and bobs, and each move object eases to
 * its end pose.
 */
using UnityEngine;
using System.Collections;

public class HomeManager : MonoBehaviour {
	SettingsManager settingMngr;
	public GameObject Title;
	public bool isTitleAnim;
	public GameObject[] moveObjs;
	public GameObject[] endPoses;
	float posY;
	void Start () {
		settingMngr = GameObject.Find("SettingPanel").GetComponent<SettingsManager>();
		if(isTitleAnim) {
			
			if(Title != null) {
				Title.SetScale(0);
			}
			Invoke("AnimateIntro",.3f);
		}
		posY = Title.GetPosition().y;
		if(moveObjs.Length > 0) {
			StartCoroutine(StartMoveObjsMove());
		}
	}
	IEnumerator StartMoveObjsMove() {
		for(int i = 0;i<moveObjs.Length;i++) {
			moveObjs[i].moveToEffect(moveObjs[i],endPoses[i],iTween.EaseType.easeOutBounce,1.2f);
			// A zero wait yields one frame, so each object starts a frame after the one before;
			// endPoses must match moveObjs.
			yield return new WaitForSeconds(0f);
		}
	}
	void AnimateIntro() {
		if(Title != null) {
			Title.popUp(0,1f,1.5f);
		}
	}
	void Update() {
		if(isTitleAnim && Title != null) {
			// Bobs 0.5 units around the starting height; sin(2t) gives one cycle about every 3.14
			// s.
			Title.SetPosition(Title.GetPosition().x,posY + .5f* Mathf.Sin(2*Time.time),Title.GetPosition().z);
		}
	}
}
