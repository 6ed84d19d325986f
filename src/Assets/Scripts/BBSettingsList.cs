/*
 * Runs the settings popup. Start registers for notifications and stacks the button prefabs
 * downwards from placement. showSettings creates the popup camera once and animates the menu in.
 * Every close path posts BBCloseSettingsWindow, which leads to closePopup and the camera's
 * startUnpop. unpopDidFinish then hides the frame and destroys the parent object.
 */
using UnityEngine;
using System.Collections;

public class BBSettingsList : MonoBehaviour {
	
	public string restartBookScene = "bookCover";
	public string gamePageScene = "gamePage";
	
	public GameObject popupCameraPrefab;
	public GameObject popupCamera;
	public BBFrameMaker theFrame;
	public BBSpriteController theBackdrop;
	public Vector3 placement;
	protected float buttonGutter;
	
	public GameObject[] buttonPrefabs;
	public GameObject[] debugPrefabs;
	
	/// <summary>
	/// Escape and the menu button both post BBCloseSettingsWindow, which this object observes, so
	/// every close runs through closePopup.
	/// </summary>
	public void BBEscButtonPressed() {
		BBMenuButtonPressed();
	}
	
	public virtual void BBMenuButtonPressed() {
		BBNotificationServer.instance.postNotification("BBCloseSettingsWindow");
	}
	
	public void showCredits() {
		BBSceneLoadController flipController = FindObjectOfType(typeof(BBSceneLoadController)) as BBSceneLoadController;
		if (flipController == null) {
			print ("CANNOT FIND SCENE LOADER!!");
			return;
		}
		
		// Credits are shown as a non-game book built from the gamebook prefix, opened at section 0
		// on the game page scene.
		BBBook aBook = new BBBook(BBConfigManager.instance.stringForKey("gamebookPrefix"));
		BBGameController.instance.book = aBook;
		BBGameController.instance.nonGameBook = true;

		BBGameController.instance.loadCharacter();
		BBGameController.instance.changeSection(0);

		flipController.loadLevelInBackground(gamePageScene);
		
		BBNotificationServer.instance.postNotification("BBCloseSettingsWindow");
	}
	
	public void showNews() {
		BBPopupController.instance.popupSingleButton("Show News is not yet implemented", "Bummer", "nop", gameObject);
	}
	
	/// <summary>
	/// The "restartBook" action calls restartBook on this object; the second button does nothing.
	/// </summary>
	public void showRestartBookPopup() {
		string msg = BBConfigManager.instance.stringForKey("restart popup");
		
		ArrayList labels = new ArrayList();
		labels.Add(BBConfigManager.instance.stringForKey("restart yes"));
		labels.Add(BBConfigManager.instance.stringForKey("restart no"));
		
		ArrayList actions = new ArrayList();
		actions.Add("restartBook");
		actions.Add("NOP");

		BBPopupController.instance.popupMultiButton(
			msg, 
			labels, 
			actions,
			gameObject
		);
	}
	
	public void restartBook() {
		BBSceneLoadController flipController = FindObjectOfType(typeof(BBSceneLoadController)) as BBSceneLoadController;
		if (flipController == null) {
			print ("CANNOT FIND SCENE LOADER!!");
			return;
		}
		
		flipController.loadLevelInBackground(restartBookScene);
		BBNotificationServer.instance.postNotification("BBCloseSettingsWindow");
	}
	
	public void BBCloseSettingsWindow() {
		closePopup();
	}
	
	public void closePopup() {
		popupCamera.SendMessage("startUnpop", gameObject, SendMessageOptions.DontRequireReceiver);
		BBNotificationServer.instance.postNotification("BBCloseBackingPanel");
	}
	
	public void unpopDidFinish() {
		theFrame.hideFrame();
		BroadcastMessage("deleteSprite", SendMessageOptions.DontRequireReceiver);
		// The popup camera is parented to the same parent, so destroying the parent removes it as
		// well.
		gameObject.transform.parent.gameObject.SetActiveRecursively(false);
		Destroy(gameObject.transform.parent.gameObject);		
	}
	
	// Use this for initialization
	void Start () {
		BBNotificationServer.instance.addObserver(gameObject, "BBEscButtonPressed");
		BBNotificationServer.instance.addObserver(gameObject, "BBMenuButtonPressed");
		BBNotificationServer.instance.addObserver(gameObject, "BBCloseSettingsWindow");
		
		// Saved so showSettings can put the menu back in its starting place.
		startPlacement = transform.localPosition;
		float defaultButtonGutter = BBConfigManager.instance.floatForKey("unityMenuLabelButtonGutter");

		// place the buttons on the frame
		foreach(GameObject aPrefab in buttonPrefabs) {
			placeButton(aPrefab);
			placement.y -= defaultButtonGutter;
		}
		
		// Debug buttons are stacked below the normal ones only when tester cheats are allowed.
		if (BBConfigManager.instance.boolForKey("allowTesterCheats")) {
			foreach(GameObject aPrefab in debugPrefabs) {
				placeButton(aPrefab);
				placement.y -= defaultButtonGutter;
			}
		}
	}
	
	public virtual void showSettings() {
		

		
		// The camera is created once and reused on later openings.
		if (popupCamera == null) {
			popupCamera = (GameObject) Instantiate(popupCameraPrefab);
			popupCamera.transform.parent = transform.parent;
			popupCamera.transform.localPosition = new Vector3(0, 0, popupCamera.transform.localPosition.z);
		}
		transform.localPosition = startPlacement;
		transform.parent.gameObject.SetActiveRecursively(true);
		theFrame.showFrame();
		BroadcastMessage("show", SendMessageOptions.DontRequireReceiver);
		BroadcastMessage("updateMe", SendMessageOptions.DontRequireReceiver);

		popupCamera.SendMessage("startPopup", gameObject, SendMessageOptions.DontRequireReceiver);
	}
	
	public void placeButton (GameObject prefab) {
		GameObject item = (GameObject) Instantiate(prefab);
		// Each prefab must carry a BBMenuButton, because its buttonHeight is read below.
		BBMenuButton aButton = (BBMenuButton) item.GetComponent(typeof(BBMenuButton));
		
		item.BroadcastMessage("setButtonDelegateObject", gameObject, SendMessageOptions.DontRequireReceiver);
		item.BroadcastMessage("layoutSubviews", SendMessageOptions.DontRequireReceiver);
		
		// Moving half the height before and half after places the button's centre at localPosition
		// and leaves placement at its bottom edge.
		placement.y -= aButton.buttonHeight/2;
		item.transform.parent = transform;
		item.transform.localPosition = placement;
		
		placement.y -= aButton.buttonHeight/2;
		
		item.BroadcastMessage("updateMe", SendMessageOptions.DontRequireReceiver);
	}
	
	protected Vector3 startPlacement;
}
