/*
 * A text-only popup that closes itself. popupWithContent wraps the content 60 units narrower than
 * the frame, sizes the frame to the text plus margins, places the text, shows the camera, and
 * schedules closePopup after unpopDelay seconds. closePopup takes the same path as a button press,
 * so the base unpop and delegate notification follow.
 */
using UnityEngine;

public class BBNoButtonPopup : BBOneButtonPopupWindow {

public float unpopDelay = 3.0f;

public virtual void popupWithContent(string content)
{
	//do offsets
	bool alwaysOffset = BBConfigManager.instance.boolForKey("alwaysOffsetPopups");

	detailLabel.width = (int)windowFrame.width - 60;

	detailLabel.setContent(content);
	
	resizeFrame();
	placeText();

	//position camera
	popupCamera = (GameObject)GameObject.Instantiate(popupCameraPrefab);
	
	Vector3 camPos = popupCamera.transform.position;
	camPos.x = this.transform.position.x;
	camPos.y = this.transform.position.y;
	popupCamera.transform.localPosition = camPos;
	
	if ((offsetForPortrait && Screen.width < Screen.height) || alwaysOffset)
	{
		Vector3 portraitOffset = BBConfigManager.instance.vector3ForKey("unityPopupPortraitOffset");
		camPos += portraitOffset;
		popupCamera.transform.localPosition = camPos;
	}

	popupCamera.SendMessage("startPopup");    
   
   // Invoke calls closePopup by name after the delay, in seconds.
   Invoke("closePopup",unpopDelay);
}

void closePopup()
{
    buttonPressed(0);
}

public override void resizeFrame()
{
	int textHeight = detailLabel.meshHeight();
	// There is no button, so the height is only text plus the top and bottom margins.
	windowFrame.height = textHeight + topMargin + bottomMargin;
	windowFrame.updateFrame();
	
}

}
