/*
 * Scene-wide entry point for popups, reached through a lazily cached static instance. It builds
 * one-button, multi-button, text-input and self-closing popups from prefabs at set placements,
 * wiring the delegate object and message before each is shown. It keeps one reusable instance each
 * of the settings, achievements, combat options and bookmarks windows, and finds the
 * BBPopupBacking child of each when the window is first created. It also turns Esc and menu-button
 * notifications into play-box and page-button notifications unless a popup is showing.
 */
using UnityEngine;
using System.Collections;

public class BBPopupController : MonoBehaviour {

public GameObject oneButtonPopupPrefab;
public GameObject multiButtonPopupPrefab;
public GameObject settingsPopupPrefab;
public GameObject textInputPopupPrefab;
public GameObject bookmarksPopupPrefab;
public GameObject achievementPopupPrefab;
public GameObject combatOptionsPopupPrefab;
public GameObject noButtonPopupPrefab;

/// <summary>
/// Each root-and-backing pair is filled when the window is first requested and reused after that.
/// </summary>
[HideInInspector]
public GameObject settingsPopup;
[HideInInspector]
public BBPopupBacking settingsList;

[HideInInspector]
public GameObject bookmarksPopup;
[HideInInspector]
public BBPopupBacking bookmarksList;

[HideInInspector]
public GameObject achievementPopup;
[HideInInspector]
public BBPopupBacking achievementList;

[HideInInspector]
public GameObject combatOptionsPopup;
[HideInInspector]
public BBPopupBacking combatOptionsList;

public GameObject backingDesktopPrefab;
public GameObject backingMobilePrefab;

/// <summary>
/// Placement 1 is used for the list windows, placement 2 for the multi-button and text-input
/// popups, and placement 3 for the one-button and no-button popups.
/// </summary>
public Vector3 popupPlacement1;
public Vector3 popupPlacement2;
public Vector3 popupPlacement3;
    
void Start()
{
    // Observers are called by message name, so these notification names match the public methods
    // below.
    BBNotificationServer.instance.addObserver(this.gameObject, "BBEscButtonPressed");
	BBNotificationServer.instance.addObserver(this.gameObject, "BBMenuButtonPressed");
}

public void BBEscButtonPressed()
{
	 // Esc is handled exactly like the menu button.
	 BBMenuButtonPressed();
}
	
public void popupQuit()
{
	Application.Quit();
}
	
public void BBMenuButtonPressed()
{
	// Nothing is posted while the touch controller reports an open popup.
	if (BBTouchController.instance.inPopup()) return;
	BBNotificationServer.instance.postNotification("BBPlayBoxCheck");
	BBNotificationServer.instance.postNotification("BBTogglePageButtons");
}

public void addBackingPanel()
{
	// A new desktop backing instance is created every time a list window is shown.
	Instantiate(backingDesktopPrefab);
}

private static BBPopupController sharedInstance = null;
public static BBPopupController instance
{
  get
  {
    if (sharedInstance == null) 
    {
      // FindObjectOfType searches the scene and the result is cached. If nothing is found it logs
      // and returns null, and the next access searches again.
      sharedInstance = FindObjectOfType(typeof(BBPopupController)) as BBPopupController;
      if (sharedInstance == null)
           Debug.Log("Could not locate a BBPopupController object. You have to have exactly one BBPopupController in the scene.");
    }
    return sharedInstance;
  }
}


public virtual void pupupSettingsWindow()
{
	// Once settingsList has been found, this call posts BBCloseSettingsWindow and returns instead
	// of showing the window.
	if (settingsList != null)
	{
		BBNotificationServer.instance.postNotification("BBCloseSettingsWindow");
		return;
	}
	
	if (settingsPopup == null)
	{
		settingsPopup = (GameObject)Instantiate(settingsPopupPrefab, popupPlacement1, Quaternion.identity);
		
		// Only direct children are searched, and the first one with a BBPopupBacking wins; if none
		// has one, the list field stays null.
		foreach (Transform child in settingsPopup.transform)
		{
			BBPopupBacking pb = (BBPopupBacking)child.gameObject.GetComponent(typeof(BBPopupBacking));
			if (pb != null)
			{
				settingsList = pb;
				break;
			}
		}
	}
	
	// showSettings runs on every call, including for a window created earlier.
	settingsList.showSettings();
	addBackingPanel();
   
}

public virtual void popupAchievementsWindow()
{
   if (achievementPopup == null)
	{
		achievementPopup = (GameObject)Instantiate(achievementPopupPrefab, popupPlacement1, Quaternion.identity);
    
		foreach (Transform child in achievementPopup.transform)
		{
			BBPopupBacking pb = (BBPopupBacking)child.gameObject.GetComponent(typeof(BBPopupBacking));
			if (pb != null)
			{
				achievementList = pb;
				break;
			}
		}
	}
	
	achievementList.showSettings();
	addBackingPanel();
}

public virtual void popupCombatOptionsWindow(GameObject delegateObject, string delegateAction)
{
   if (combatOptionsPopup == null)
	{
		combatOptionsPopup = (GameObject)Instantiate(combatOptionsPopupPrefab, popupPlacement1, Quaternion.identity);
		
		foreach (Transform child in combatOptionsPopup.transform)
		{
			BBPopupBacking pb = (BBPopupBacking)child.gameObject.GetComponent(typeof(BBPopupBacking));
			if (pb != null)
			{
				combatOptionsList = pb;
				break;
			}
		}
	}
	
	combatOptionsList.showSettings();
	
	// Broadcast reaches every object in the window's hierarchy, so each button that handles these
	// messages gets the caller's delegate and action.
	combatOptionsPopup.BroadcastMessage("setButtonDelegateObject", delegateObject, SendMessageOptions.DontRequireReceiver);
	combatOptionsPopup.BroadcastMessage("setButtonDelegateAction", delegateAction, SendMessageOptions.DontRequireReceiver);

	addBackingPanel();
}

public virtual void popupBookmarksWindow()
{
	if (bookmarksPopup == null)
	{
		bookmarksPopup = (GameObject)Instantiate(bookmarksPopupPrefab, popupPlacement1, Quaternion.identity);
		
		foreach (Transform child in bookmarksPopup.transform)
		{
			BBPopupBacking pb = (BBPopupBacking)child.gameObject.GetComponent(typeof(BBPopupBacking));
			if (pb != null)
			{
				bookmarksList = pb;
				break;
			}
		}
	}
	
	bookmarksList.showSettings();
	
	addBackingPanel();
}

public void popupTextInput(string content, string buttonLabel, string delegateAction, GameObject delegateObject)
{
	GameObject popupObject = Instantiate(textInputPopupPrefab, popupPlacement2, Quaternion.identity) as GameObject;
	
	BBTextInputPopup textInputPopup = (BBTextInputPopup)popupObject.GetComponent(typeof(BBTextInputPopup));
	
	textInputPopup.notificationDelegate = delegateObject;
	// Text input popups are always offset when the screen is portrait.
	textInputPopup.offsetForPortrait = true;
	textInputPopup.delegateMessage = delegateAction;
	
	textInputPopup.popupWithContent(content, buttonLabel);
}
	
public void popupMultiButton(string content, ArrayList buttonLabels, ArrayList buttonActions, GameObject delegateObject, bool offsetForPortrait)
{
 
	//we're taking content, a list of buttons, and a delegate

	GameObject popupObject = Instantiate(multiButtonPopupPrefab, popupPlacement2, Quaternion.identity) as GameObject;
	
	BBMultiButtonPopupWindow theBox = (BBMultiButtonPopupWindow)popupObject.GetComponent(typeof(BBMultiButtonPopupWindow));
	
	theBox.notificationDelegate = delegateObject;
	theBox.popupContent = content;
	theBox.offsetForPortrait = offsetForPortrait;
	
	// Labels and actions are paired by index, so buttonActions needs at least as many entries as
	// buttonLabels. Every button is added before popup so the layout counts all of them.
	for (int i=0; i<buttonLabels.Count; i++)
	{
		theBox.addButton(buttonLabels[i] as string, buttonActions[i] as string);
	}
	
	theBox.popup();
}
/// <summary>
/// This overload never offsets for portrait.
/// </summary>
public void popupMultiButton(string content, ArrayList buttonLabels, ArrayList buttonActions, GameObject delegateObject)
{
	popupMultiButton(content, buttonLabels, buttonActions, delegateObject, false);
}

public void popupSingleButton(string content, string buttonLabel, string delegateAction, GameObject delegateObject, bool offsetForPortrait)
{
		//we're taking the content, which will go in the main part of the thing, 
		//we're taking the button, and the delegate object it belongs to

		GameObject popupObject = Instantiate(oneButtonPopupPrefab, popupPlacement3, Quaternion.identity) as GameObject;
		
		BBOneButtonPopupWindow theBox = (BBOneButtonPopupWindow)popupObject.GetComponent(typeof(BBOneButtonPopupWindow));
		
		theBox.notificationDelegate = delegateObject;
		theBox.offsetForPortrait = offsetForPortrait;
		theBox.delegateMessage = delegateAction;
		theBox.popupWithContent(content, buttonLabel);
}

public void popupSingleButton(string content, string buttonLabel, string delegateAction, GameObject delegateObject)
{
   popupSingleButton(content, buttonLabel, delegateAction, delegateObject, false);
}

public void popupNoButton(string content, GameObject delegateObject, string delegateAction, bool offsetForPortrait, float delay)
{
		GameObject popupObject = Instantiate(noButtonPopupPrefab, popupPlacement3, Quaternion.identity) as GameObject;
		
		BBNoButtonPopup theBox = (BBNoButtonPopup)popupObject.GetComponent(typeof(BBNoButtonPopup));
		
		theBox.notificationDelegate = delegateObject;
		theBox.offsetForPortrait = offsetForPortrait;
		// The delay is in seconds before the popup closes itself and notifies delegateAction.
		theBox.unpopDelay = delay;
		theBox.delegateMessage = delegateAction;
		
		theBox.popupWithContent(content);
}

}
