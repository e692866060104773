/*
 * Keeps a set of particle systems inactive across scene loads until PlayFlowerParticle activates
 * and plays them all.
 */
using UnityEngine;

public class FlowerParticle : MonoBehaviour {

	public ParticleSystem[] FlowerP;
	void Start () {
		
	}
	void Awake() {
		for(int i =0;i<FlowerP.Length;i++) {
			FlowerP[i].gameObject.SetActive(false);
		}
		DontDestroyOnLoad(this.gameObject);
		// When more than one object tagged Respawn exists, this object destroys itself.
		GameObject[] count = GameObject.FindGameObjectsWithTag("Respawn");
		if(count.Length > 1)
		{
			for(int i=0;i<count.Length;i++)
			{
				if(i != 0)
				{
					Destroy(this.gameObject);
				}
			}
		}
	}
	public void PlayFlowerParticle() {
		for(int i =0;i<FlowerP.Length;i++) {
			FlowerP[i].gameObject.SetActive(true);
			FlowerP[i].Play();
		}
	}
}
