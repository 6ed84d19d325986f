/*
 * Logs a marker line when Unity sends an application focus message; Start and doTest do nothing.
 */
using UnityEngine;

public class BBTestExternalAppOpen : MonoBehaviour {
	
	public string applicationPath = "/Users/devuser/Desktop/deployment/mercury mouse/Mercury Mouse";
	
	void Start () {
	
	}
	
	void doTest(){
		
	}
	
	
	
	void OnApplicationFocus(){
		Debug.Log("<------------------------------- WOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOO");
	}

}
