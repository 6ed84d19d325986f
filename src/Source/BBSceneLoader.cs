/*
 * Changes scene behind a fade. The requested name is looked up in the config under name + "Scene",
 * and the name is used as is when there is no entry. The fader fades out, and once it stops
 * animating the scene loads asynchronously. The fader survives the load and fades back in.
 */
using UnityEngine;
using System.Collections;

public class BBSceneLoader : MonoBehaviour {
	
	public BBFader fader;
	public bool loadOnStart;
	public string sceneToLoad;
	public int sceneNumber = -1;
	public bool loadNumberedScene;
	
	
	// Use this for initialization
	void Start () {
		if (loadOnStart) {
			fadeAndloadScene(sceneToLoad);
		}
	}
	
	public void fadeAndloadScene(string scene) {
		if ((BBConfigManager.instance != null) && (BBConfigManager.instance.stringForKey(scene + "Scene") != null)) {
			sceneToLoad = BBConfigManager.instance.stringForKey(scene + "Scene");
		} else {
			sceneToLoad = scene;
		}
		
		fader.startFade();
		StartCoroutine(backgroundLoad());
	}
	
	public void loadComplete() {
	}
	
	IEnumerator backgroundLoad() {		
		while (fader.isAnimating) {
			yield return new WaitForSeconds(.1f);
		}
		
		if (loadNumberedScene) {
			// When loadNumberedScene is set, sceneNumber is used and the resolved name is ignored.
			Application.LoadLevelAsync(sceneNumber);
		} else {
			Application.LoadLevelAsync(sceneToLoad);
		}
	}
}
