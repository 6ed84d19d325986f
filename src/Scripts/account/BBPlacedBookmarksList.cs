/*
 * Builds a vertical list of buttons, one per saved-game name, and asks for confirmation before
 * loading the chosen save. layoutSubviews creates the buttons and routes their presses back here
 * with the save name as key. buttonWasPressed remembers that key and opens a yes/no popup whose
 * yes action calls useBookmark. useBookmark spawns a loader for the remembered name and posts
 * "bookmarkUsed".
 */
using UnityEngine;
using System.Collections;

public class BBPlacedBookmarksList : BBMenuButton {

public GameObject listItemButtonPrefab;
public float listItemHeight = 45f;

public GameObject bookmarkLoaderPrefab;

string bookmarkToLoad;

public virtual void layoutSubviews()
{
	//create list items
	ArrayList items = BBGameController.instance.saveGameController.saveGameNames();
   if (items.Count == 0)
   {
      // With no saves the list keeps a small height of 5 and creates no buttons.
      buttonHeight = 5;
      return;
   }
	
	Vector3 pos = Vector3.zero;
	buttonHeight = listItemHeight * items.Count;
	// Centers the list on this transform. Example: 3 items of 45 give a height of 135, so the
	// first item sits at 67.5 - 22.5 = 45, then 0, then -45.
	pos.y += buttonHeight*.5f - listItemHeight/2;
	int i=1;

   foreach (string saveName in items)
   {
      GameObject button = (GameObject)Instantiate(listItemButtonPrefab);
      button.transform.parent = this.transform;
      button.transform.localPosition = pos;
      button.SendMessage("setButtonDelegate", this.gameObject, SendMessageOptions.DontRequireReceiver);
      button.SendMessage("setButtonAction", "buttonWasPressed", SendMessageOptions.DontRequireReceiver);
		// Labels are numbered from 1 in list order, while the key stays the bare save name.
		button.SendMessage("setButtonLabel", i + ". " + saveName, SendMessageOptions.DontRequireReceiver);
      button.SendMessage("setButtonKey", saveName, SendMessageOptions.DontRequireReceiver);
      pos.y -= listItemHeight;
		i++;
   }
}

public void buttonWasPressed(string buttonKey)
{
	// Stored because the popup's "useBookmark" action arrives with no argument.
	bookmarkToLoad = buttonKey;	
	string popupString = BBConfigManager.instance.stringForKey("use item");
	// The "<insert>" placeholder in the configured text is replaced with the save name.
	popupString = popupString.Replace("<insert>", buttonKey);

	ArrayList buttonLabels = new ArrayList();
	buttonLabels.Add(BBConfigManager.instance.stringForKey("use item yes"));
	buttonLabels.Add(BBConfigManager.instance.stringForKey("use item no"));
	
	ArrayList buttonActions = new ArrayList();
	buttonActions.Add("useBookmark");
	// The no action is sent with DontRequireReceiver, so having no "NOP" handler is harmless.
	buttonActions.Add("NOP");
	
	BBPopupController.instance.popupMultiButton(popupString, buttonLabels, buttonActions, this.gameObject);
}

public void useBookmark()
{
	GameObject bookmarkLoaderObject = (GameObject)Instantiate(bookmarkLoaderPrefab);
	bookmarkLoaderObject.SendMessage("fadeAndloadBookmark",bookmarkToLoad, SendMessageOptions.DontRequireReceiver);
	BBNotificationServer.instance.postNotification("bookmarkUsed");
}

}
