/*
 * Scene singleton that asks the player to confirm spending a bookmark and spends it through the
 * save game controller. popupAddBookmarkWindow shows a single-button notice when none remain, or
 * otherwise a yes/no popup whose buttons name methods on this gameObject. Choosing yes calls
 * addBookmark, which spends one bookmark and, 0.2 seconds later, posts the settings-close
 * notification and spawns placeBookmarkPrefab.
 */
using UnityEngine;
using System.Collections;

public class BBBookmarkController : MonoBehaviour {
		
	private static BBBookmarkController sharedInstance = null;
	/// <summary>
	/// Found lazily with FindObjectOfType; if none exists it logs and returns null, and the search
	/// runs again on the next access.
	/// </summary>
	public static BBBookmarkController instance { // singleton
		get { 
			if (sharedInstance == null) {
				sharedInstance = FindObjectOfType(typeof(BBBookmarkController)) as BBBookmarkController;
				if (sharedInstance == null) 
					Debug.Log ("Could not locate a BBBookmarkController object. You have to have exactly one BBBookmarkController in the scene.");
			}
			
			return sharedInstance;
		}
	}
	
	public GameObject placeBookmarkPrefab;
	public GameObject removeBookmarkPrefab;
	
	
	public void popupAddBookmarkWindow () {
		// check if any bookmarks are left
		int numberLeft = BBGameController.instance.saveGameController.availableBookmarkCount();			
				
		if (numberLeft < 1) {
			string title = BBConfigManager.instance.stringForKey("bookmark none");
			string okButton = BBConfigManager.instance.stringForKey("bookmark none ok");
			
			BBPopupController.instance.popupSingleButton(title, okButton, "NOP", gameObject);
			return;
		}
		
		string theTitle = BBConfigManager.instance.stringForKey("bookmark ingame use");
		// For example, with 3 bookmarks left, "<insert>" in the configured text becomes "3".
		theTitle = theTitle.Replace("<insert>", (numberLeft.ToString()));
		
		ArrayList buttonTitles = new ArrayList();
		buttonTitles.Add(BBConfigManager.instance.stringForKey("bookmark ingame yes"));
		buttonTitles.Add(BBConfigManager.instance.stringForKey("bookmark ingame no"));
		
		// Paired with buttonTitles by index, so "yes" calls addBookmark and "no" calls NOP.
		ArrayList buttonFunctions = new ArrayList();
		buttonFunctions.Add("addBookmark");
		buttonFunctions.Add("NOP");
		
		BBPopupController.instance.popupMultiButton(theTitle, buttonTitles, buttonFunctions, gameObject);
	}
	
	public void addBookmark () {
		BBGameController.instance.saveGameController.useNextBookmarkForCharacter(BBGameController.instance.character);
		// Invoked by name, so renaming closeAnyOpenPopups would leave this call doing nothing.
		Invoke ("closeAnyOpenPopups", 0.2f);
	}
	
	public void closeAnyOpenPopups () {
		BBNotificationServer.instance.postNotification("BBCloseSettingsWindow");
		Instantiate(placeBookmarkPrefab);
	}
}
