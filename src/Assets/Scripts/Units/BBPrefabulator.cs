/*
 * Spawns prefabToFabulate after fabulationDelay seconds, then destroys its own object, so it
 * spawns only once.
 */
using UnityEngine;

public class BBPrefabulator : MonoBehaviour {
	
	public GameObject prefabToFabulate;
	public float fabulationDelay = 1.0f;
	
	void Start () {
		Invoke("fabulate" , fabulationDelay);
	}
	
	private void fabulate(){
		Instantiate(prefabToFabulate);
		Destroy(this.gameObject);
	}

}
