/*
 * Extends the one-button popup to hold any number of buttons, each paired with an action message.
 * Callers add buttons with addButton, set popupContent and then call popup. popup wraps the text,
 * sizes the frame, stacks the buttons upward from the bottom, places the text, and spawns and
 * positions the popup camera. A press records the button's tag and starts the unpop;
 * notifyDelegate later sends the action stored at that tag to the delegate.
 */
using UnityEngine;
using System.Collections;

public class BBMultiButtonPopupWindow : BBOneButtonPopupWindow {

public GameObject popupWindowButtonPrefab;

/// <summary>
/// These lists run in parallel: entry i of each comes from the same addButton call, and that
/// button's tag was i when it was added.
/// </summary>
ArrayList buttons = new ArrayList();
ArrayList buttonActions = new ArrayList();

bool buttonWasPressed = false;
int pressedButtonTag;
bool alwaysOffset = false;

public string popupContent = string.Empty;

public override void buttonPressed(int buttonTag)
{
	// Further presses are ignored until popup clears the flag, so only the first action is
	// delivered.
	if (buttonWasPressed) return;
	
	pressedButtonTag = buttonTag;
	
	buttonWasPressed = true;
	popupCamera.SendMessage("startUnpop", this.gameObject, SendMessageOptions.DontRequireReceiver);
}

public override void notifyDelegate()
{
	if (notificationDelegate != null)
	{
		notificationDelegate.SendMessage( buttonActions[pressedButtonTag] as string, SendMessageOptions.DontRequireReceiver);
	}
}

public void addButton(string buttonLabel, string buttonAction)
{
	BBPopupWindowButton newButton;
	
	// The first button reuses the one already in the prefab. Later buttons are cloned at its
	// position and parented next to it.
	if (buttons.Count == 0)
	{
		//first one
		newButton = this.button;
	}
	else
	{
		GameObject newButtonObject = (GameObject)Instantiate(popupWindowButtonPrefab,
										button.transform.position,
										button.transform.rotation);
		newButton = (BBPopupWindowButton)newButtonObject.GetComponent(typeof(BBPopupWindowButton));
		newButton.transform.parent = button.transform.parent;
	}

	newButton.setDetail(buttonLabel, (int)windowFrame.width - 40);
	// The tag is the count before Add, so tags run 0, 1, 2 and index buttonActions.
	newButton.setDelegateAndTag(this.gameObject, buttons.Count);

	newButton.name = buttonLabel;
	
	buttons.Add(newButton);
	buttonActions.Add(buttonAction);
	
}

public void popup()
{
	//do offsets
	alwaysOffset = BBConfigManager.instance.boolForKey("alwaysOffsetPopups");

	// Text wraps 40 units narrower than the frame, the same width the buttons' labels use.
	detailLabel.width = (int)windowFrame.width - 40;
	detailLabel.setContent(popupContent);
	
	resizeFrame();
	placeButtons();
	placeText();

	//position camera
	popupCamera = (GameObject)GameObject.Instantiate(popupCameraPrefab);
	
	Vector3 camPos = popupCamera.transform.position;
	camPos.x = this.transform.position.x;
	camPos.y = this.transform.position.y;
	popupCamera.transform.localPosition = camPos;
	
	// The camera is offset when the screen is portrait and this popup asked for it, or whenever
	// config forces it.
	if ((offsetForPortrait && Screen.width < Screen.height) || alwaysOffset)
	{
		camPos = popupCamera.transform.position;
		Vector3 portraitOffset = BBConfigManager.instance.vector3ForKey("unityPopupPortraitOffset");
		camPos += portraitOffset;
		popupCamera.transform.localPosition = camPos;
	}

	popupCamera.SendMessage("startPopup");
	
	// Cleared only after the camera has started, so the popup accepts a press from this point on.
	buttonWasPressed = false;
	
}

public override void resizeFrame()
{
	int textHeight = detailLabel.meshHeight();
	windowFrame.height = textHeight + topMargin + bottomMargin;
	
	for (int i=0; i<buttons.Count; i++)
	{
		// Every button adds the height of the template button's frame.
		windowFrame.height += button.buttonFrame.height;
	}
	
	if (buttons.Count > 1)
	{
		float buttonSeparation = BBConfigManager.instance.floatForKey("popupButtonPixelSpacing");
		// Spacing is added once per button when there is more than one; for example, 3 buttons at
		// spacing 10 add 30.
		windowFrame.height += (int)(buttons.Count * buttonSeparation);
	}
	
	windowFrame.updateFrame();
	
}

public override void placeButtons()
{
	float spaceBetweenButtons = BBConfigManager.instance.floatForKey("popupButtonPixelSpacing");
	
	int buttonWidth = (int)windowFrame.width - buttonSideMargin*2;
	int thisButtonHeight = buttonHeight; 
	
	// The world-space bottom edge, from the frame height resizeFrame just set.
	float bottomOfWindow = this.transform.position.y - windowFrame.height / 2f;
	
	float buttonYPosition = bottomOfWindow + button.buttonFrame.height / 2f + bottomMargin;
	Vector3 thisPosition = button.buttonFrame.gameObject.transform.position;
	thisPosition.y = buttonYPosition;

	//reverse the buttons, so that they go up the popup from the bottom
	buttons.Reverse();
	foreach (BBPopupWindowButton pwb in buttons)
	{
		pwb.updateFrame(buttonWidth, thisButtonHeight, thisPosition);
		// Example: with a height of 55 and spacing of 10, the button centers sit at y0, y0+65 and
		// y0+130.
		thisPosition.y += thisButtonHeight + spaceBetweenButtons;
	}
	

}

}
