/*
 * One-button popup with a single-line text field. While it is open it is registered with the touch
 * controller for key events. reportKeyEvent shows each new input string and moves the cursor after
 * it, and reportKeyEventFinish acts as if the button were pressed. notifyDelegate sends the
 * field's text with delegateMessage, and the layout overrides make room for the field between the
 * label and the button.
 */
using UnityEngine;

public class BBTextInputPopup : BBOneButtonPopupWindow {
	
	public BBAutoSizeText inputField;
	public float inputFieldHeight = 50f;
	public float inputFieldGutter = 10f;
	public GameObject blinkingCursor;
	public GameObject inputBox;
	
	public override void popupWithContent(string content, string buttonLabel) {
		BBTouchController.instance.registerForKeyEvents(this.gameObject);
		BBTouchController.instance.resetInputString(string.Empty);
		base.popupWithContent(content, buttonLabel);
	}
	
	public override void notifyDelegate () {
		if (this.notificationDelegate != null) {
			notificationDelegate.SendMessage(delegateMessage, inputField.theMesh.text, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	public override void unpopDidFinish() {
		BBTouchController.instance.deregisterForKeyEvents(this.gameObject);
		
		base.unpopDidFinish();
	}
	
	public override void resizeFrame() {
		int contentHeight = detailLabel.meshHeight();
		// Adds the field height plus a gutter above and below it; with the defaults that is 50 +
		// 10 + 10 = 70 extra units.
		windowFrame.height = contentHeight + topMargin + this.button.buttonFrame.height + bottomMargin + inputFieldHeight + inputFieldGutter + inputFieldGutter;
		windowFrame.updateFrame();
	}
	
	public override void placeButtons() {

		//	place the one button
		float buttonPosY = this.transform.position.y - (windowFrame.height / 2) + (button.buttonFrame.height / 2) + bottomMargin;
		Vector3 buttonPos = button.buttonFrame.gameObject.transform.position;
		buttonPos.y = buttonPosY;
		button.updateFrame(((int)windowFrame.width - (buttonSideMargin * 2)), buttonHeight, buttonPos);
		
		//	place the text field above this
		buttonPos = inputField.transform.position;
		// The field's centre goes half the field height, half the button height and one gutter
		// above the button's centre, which is 25 + buttonHeight / 2 + 10 with the defaults.
		buttonPos.y = buttonPosY + (inputFieldHeight / 2) + (buttonHeight / 2f) + inputFieldGutter;
		inputField.transform.position = buttonPos;

		//	place the blinking cursor
		buttonPos.x = inputField.theMesh.renderer.bounds.max.x + 3;
		blinkingCursor.transform.position = buttonPos;

		//	place the textfield border
		buttonPos = inputBox.transform.position;
		buttonPos.y = inputField.transform.position.y;
		inputBox.transform.position = buttonPos;
	}
	
	public void reportKeyEvent(string inputString) {
		inputField.setContent(inputString);
		
		//	move the cursor
		Vector3 cursorPos = inputField.transform.position;
		cursorPos.x = inputField.theMesh.renderer.bounds.max.x + 3;
		blinkingCursor.transform.position = cursorPos;
	}
	
	public void reportKeyEventFinish(string inputString) {
		print("report key event finish");
		BBTouchController.instance.deregisterForKeyEvents(this.gameObject);
		reportKeyEvent(inputString);
		// Index 0 is the single button, so finishing input takes the same path as tapping it.
		buttonPressed(0);
	}

	
	public override void placeText() {

		//	place the text
		float contentHeightPos = this.transform.position.y + (windowFrame.height / 2) - topMargin;
		
		Vector3 contentHeightScreenPos = detailLabel.gameObject.transform.position;
		contentHeightScreenPos.y = contentHeightPos;
		
		detailLabel.gameObject.transform.position = contentHeightScreenPos;
	}
}
