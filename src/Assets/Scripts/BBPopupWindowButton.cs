/*
 * Lays out one popup button, made of its drawn frame, its collider and its detail label, and
 * passes the delegate and tag to the BBPopupButtonAction on the collider. The sized updateFrame
 * stretches the collider to the frame size, then calls the position-only overload. That overload
 * moves the frame and lines up the collider and label vertically.
 */
using UnityEngine;

public class BBPopupWindowButton : MonoBehaviour {
	
	public BBFrameMaker buttonFrame;
	public GameObject buttonCollider;
	public BBAutoSizeText buttonDetailLabel;
	
	
	public void setDelegateAndTag(GameObject buttonDelegate, int tag) {
		BBPopupButtonAction buttonAction = (BBPopupButtonAction)buttonCollider.GetComponent(typeof(BBPopupButtonAction));
		buttonAction.popupDelegate = buttonDelegate;
		buttonAction.buttonTag = tag;
	}
	
	public void setDetail(string content, int width) {
		buttonDetailLabel.width = width;
		buttonDetailLabel.setContent(content);
	}
	
	public void updateFrame(float width, float height, Vector3 pos) {
		buttonFrame.width = width;
		buttonFrame.height = height;
		// The collider's local x and y scale take the frame's width and height, so the hit area
		// matches the drawn frame.
		Vector3 buttonColliderScale = buttonCollider.transform.localScale;
		buttonColliderScale.x = width;
		buttonColliderScale.y = height;
		buttonCollider.transform.localScale = buttonColliderScale;
		
		updateFrame(pos);
	}
	
	public void updateFrame(Vector3 pos) {
		buttonFrame.gameObject.transform.position = pos;
		buttonFrame.updateFrame();
		
		// The collider and label take only pos.y; each keeps its own x.
		Vector3 buttonColliderPos = buttonCollider.transform.position;
		buttonColliderPos.y = pos.y;
		buttonCollider.transform.position = buttonColliderPos;
		
		Vector3 detailLabelPos = buttonDetailLabel.gameObject.transform.position;
		detailLabelPos.y = pos.y;
		buttonDetailLabel.gameObject.transform.position = detailLabelPos;
	}
	
}
