using UnityEngine;

public class BBSceneLoadController : MonoBehaviour {
	
	public GameObject backgroundLoader;

	public virtual void loadLevelInBackground(string sceneToLoad) {
		BBTouchController.instance.disableInput();
		GameObject savedView = (GameObject) Instantiate(backgroundLoader);

		// kind of hack-y, but we know that this should send it to the isolated instance
		if (sceneToLoad == "mainMenu" || sceneToLoad == "MainMenu") {
			// Only a main menu request is redirected, switching the loader to scene number 1
			// instead of loading by name.
			BBSceneLoader aSceneLoader = (BBSceneLoader) savedView.GetComponent(typeof(BBSceneLoader));
			if (aSceneLoader != null) {
				aSceneLoader.loadNumberedScene = true;
				aSceneLoader.sceneNumber = 1;
			}
		}
		// DontRequireReceiver keeps a loader prefab without fadeAndloadScene from raising an
		// error.
		savedView.SendMessage("fadeAndloadScene", sceneToLoad, SendMessageOptions.DontRequireReceiver);
	}
}
