using UnityEngine;
using System.Collections;

// Creates a popup when a sucessful item link has been found.  Allows user
// to accept the link and apply some action to the game.

public class BBItemLinkController : BBGenericRollController
{
	string popupDetails;

	void startTrade(){
		print("link "+rollLink);
		setContent();
		showPopup();
	}
	
	void setContent(){
		popupDetails = ((BBItemLink)rollLink).tradeDescription;
	}

	void showPopup(){
		
		// Labels and methods are paired by index, so the first label triggers the first method.
		ArrayList buttonLabels = new ArrayList();
		ArrayList buttonMethods = new ArrayList();	

		string acceptLabel = BBConfigManager.instance.stringForKey("item accept");
		string cancelLabel = BBConfigManager.instance.stringForKey("item cancel");

		buttonLabels.Add(acceptLabel);
		buttonLabels.Add(cancelLabel);
		buttonMethods.Add("acceptTrade");
		buttonMethods.Add("cancelTrade");
		BBPopupController.instance.popupMultiButton(popupDetails, buttonLabels, buttonMethods, gameObject);
	}
	
	void acceptTrade(){
		((BBItemLink)rollLink).applyTrade(gameController.character);
		gameController.character.refreshStats();
		// Accept and cancel send the same message with the same rollInfo. They differ only in the
		// trade applied before it.
		completionDelegate.SendMessage(completionAction, rollInfo);
	}
	
	void cancelTrade(){
		completionDelegate.SendMessage(completionAction, rollInfo);
	}
}
