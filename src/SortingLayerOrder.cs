/*
 * Puts this particle system's renderer on the Particle sorting layer at start.
 */
using UnityEngine;

public class SortingLayerOrder : MonoBehaviour {

	// Use this for initialization
	void Start () {

        GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingLayerName = "Particle";
    }
	
	
}
