/*
 * Shows a framed popup with wrapped text and one button, animated through a separately spawned
 * popup camera object. popupWithContent fills the label and the button, then runs resizeFrame,
 * placeButtons and placeText in that order, because placement reads the height that resizeFrame
 * sets. A press sends "startUnpop" to the camera along with this object. unpopDidFinish, when
 * called, deletes the sprites, sends delegateMessage to notificationDelegate and destroys the
 * popup.
 */
using UnityEngine;

public class BBOneButtonPopupWindow : MonoBehaviour {
public BBFrameMaker windowFrame;
public BBPopupWindowButton button;
public BBMultiLineText detailLabel;

public GameObject popupCameraPrefab;
/// <summary>
/// Set by the popup methods; buttonPressed sends its message through it.
/// </summary>
protected GameObject popupCamera;

public GameObject notificationDelegate;

public bool offsetForPortrait;

public int buttonHeight = 55;
public int bottomMargin = 10;
public int topMargin = 30;
public int buttonSideMargin = 15;
public int textSideMargin = 20;

public string delegateMessage = "popupDidFinish";

public virtual void buttonPressed(int buttonTag)
{
	//this should start the unpopping animation
	popupCamera.SendMessage("startUnpop", this.gameObject, SendMessageOptions.DontRequireReceiver);
}

public virtual void unpopDidFinish()
{
	//close the pane
	gameObject.BroadcastMessage("deleteSprite",SendMessageOptions.DontRequireReceiver);
   notifyDelegate();
	Object.Destroy(this.gameObject);
}
    
public virtual void notifyDelegate()
{
   if (notificationDelegate != null)
	{
		notificationDelegate.SendMessage( delegateMessage, SendMessageOptions.DontRequireReceiver);
	}
}

public virtual void popupWithContent(string content, string buttonLabel)
{
	//do offsets
	bool alwaysOffset = BBConfigManager.instance.boolForKey("alwaysOffsetPopups");

	detailLabel.width = (int)windowFrame.width - 60;

	detailLabel.setContent(content);
	// The button label wraps to the same width as the text.
	button.setDetail(buttonLabel, detailLabel.width);
	button.setDelegateAndTag(this.gameObject, 0);
	
	resizeFrame();
	placeButtons();
	placeText();

	//position camera
	popupCamera = (GameObject)GameObject.Instantiate(popupCameraPrefab);

	Vector3 camPos = popupCamera.transform.position;
	camPos.x = this.transform.position.x;
	camPos.y = this.transform.position.y;
	// The camera takes only the popup's x and y; z stays as the prefab has it.
	popupCamera.transform.localPosition = camPos;

	if (alwaysOffset || (offsetForPortrait && Screen.width < Screen.height))
	{
		Vector3 portraitOffset = BBConfigManager.instance.vector3ForKey("unityPopupPortraitOffset");
		camPos += portraitOffset;
		popupCamera.transform.localPosition = camPos;
	}
	
	popupCamera.SendMessage("startPopup");

}

public virtual void resizeFrame()
{
	int textHeight = detailLabel.meshHeight();
	// Example: text 120 + top 30 + button 55 + bottom 10 gives a frame 215 high.
	windowFrame.height = textHeight + topMargin + button.buttonFrame.height + bottomMargin;
	windowFrame.updateFrame();
	
}

public virtual void placeButtons()
{
	// The button center is the bottom edge plus half a button plus the margin. With a frame 215
	// high at y 0: -107.5 + 27.5 + 10 = -70.
	float buttonYPosition = this.transform.position.y - windowFrame.height / 2f  + button.buttonFrame.height / 2f + bottomMargin;
	Vector3 thisPosition = button.buttonFrame.gameObject.transform.position;
	thisPosition.y = buttonYPosition;
	button.updateFrame((int)windowFrame.width - buttonSideMargin*2, buttonHeight, thisPosition);
	
}

public virtual void placeText()
{
	// The text's y is set topMargin below the frame's top edge.
	float theYPosition = this.transform.position.y + windowFrame.height / 2f - topMargin;
	Vector3 thisPosition = detailLabel.gameObject.transform.position;

	thisPosition.y = theYPosition;
	
	detailLabel.gameObject.transform.position = thisPosition;
	
}

}
