/*
 * Holds a button sprite beside a label. notifyDelegate sends buttonAction with buttonKey to
 * buttonDelegate, and does nothing when no delegate is set.
 */
using UnityEngine;

public class BBListItemButton : MonoBehaviour
{
	public BBSpriteController button;
	public GameObject buttonDelegate;
	
	public string buttonAction;
	public string buttonKey;
	
	public BBAutoSizeText buttonLabel;
	
	public void setButtonLabel(string content)
	{
		buttonLabel.setContent(content);
		Vector3 pos = buttonLabel.gameObject.transform.position;
		// After the label is refitted, the button goes right of the label's pivot by the text
		// width, half the button width and a 2-unit gap.
		pos.x += buttonLabel.textWidth() + button.pixelWidth/2f + 2f;
		button.gameObject.transform.position = pos;
		button.updateMe();
	}
	
	public void setButtonDelegate(GameObject obj)
	{
		buttonDelegate = obj;
	}
	public void setButtonAction(string action)
	{
		buttonAction = action;
	}
	public void setButtonKey(string key)
	{
		buttonKey = key;
	}
	
	public void notifyDelegate()
	{
		if(buttonDelegate != null)
		{
			buttonDelegate.SendMessage(buttonAction,buttonKey,SendMessageOptions.DontRequireReceiver);
		}
	}
}
