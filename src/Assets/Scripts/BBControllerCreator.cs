/*
 * In Awake, instantiates the config and game controller prefabs only when no instance exists,
 * creating the sound effects object together with the game controller.
 */
using UnityEngine;

public class BBControllerCreator : MonoBehaviour {
	
	public GameObject gameControllerPrefab;
	public GameObject configControllerPrefab;
	public GameObject soundFXPrefab;
	
	void Awake()
	{
		if(BBConfigManager.instance == null)
		{
			Instantiate(configControllerPrefab);	
		}
		if(BBGameController.instance == null)
		{
			Instantiate(gameControllerPrefab);
			GameObject fx = (GameObject)Instantiate (soundFXPrefab);
			fx.name = "SoundFX";
		}
	}
}
