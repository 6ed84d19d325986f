/*
 * Scrolls an object vertically from mouse drags and the scroll wheel, clamped between minY and
 * maxY. While the button is held, Update turns the previous and current mouse positions into world
 * points and passes their y difference to scrollByDelta. scrollByDelta clamps the local position,
 * broadcasts "updateMe" through the scrolled hierarchy and sends delegateAction to the delegate. A
 * mostly rightward drag fires swipeAction once per press. Update acts only when requireMouseOver
 * is false, while doTouchDown records positions only when it is true.
 */
using UnityEngine;

public class BBScrollController : MonoBehaviour {
	
	public GameObject objectToScroll;
	public float acceleration = 20;
	public float direction = 1.0f;
	
	public float maxY = 9000;
	public float minY = -9000;
	
	public GameObject delegateObject;
	public string delegateAction;
	public string swipeAction;
	public bool requireMouseOver;
	
	/// <summary>
	/// Screen position from the previous drag frame. It is reset every frame, so each scroll step
	/// covers only that frame's movement.
	/// </summary>
	Vector3 mouseDown;
	/// <summary>
	/// Screen position where the press began, used for swipe detection.
	/// </summary>
	Vector3 swipeDown;
	BBSettingsList listScript;
	public bool clickedOn;
	bool swiped;

	// Use this for initialization
	void Start () {
		listScript = objectToScroll.GetComponent(typeof(BBSettingsList)) as BBSettingsList;
	}
	
	// Update is called once per frame
	void Update () {
		
		//	record mouse down position
		if (Input.GetMouseButtonDown(0) && !requireMouseOver) {
			mouseDown = Input.mousePosition;
			swipeDown = mouseDown;
			swiped = false;
		} else if (Input.GetMouseButton(0) && !requireMouseOver) {
			// Picks a camera in this order: the settings list's popup camera, then the scrolled
			// object's own camera, then the main camera.
			Camera usefulCamera = null;
			if (listScript != null && listScript.popupCamera != null) {
				usefulCamera = listScript.popupCamera.camera;
			}
			
			if (usefulCamera == null && objectToScroll.camera != null) {
				usefulCamera = objectToScroll.camera;
			}
			
			if (usefulCamera == null) {
				usefulCamera = Camera.main;
			}
			
			Vector3 downWorld = usefulCamera.ScreenToWorldPoint(mouseDown);
			Vector3 thisFrameWorld = usefulCamera.ScreenToWorldPoint(Input.mousePosition);
			
			scrollByDelta(thisFrameWorld.y - downWorld.y);
			
			//	record new mouse down
			mouseDown = Input.mousePosition;
			
			//	do "swipe" detection
			if (!swiped && Mathf.Abs(mouseDown.y - swipeDown.y) < 20 && mouseDown.x - swipeDown.x > 50 && delegateObject != null && swipeAction != null) {
				swiped = true;
				delegateObject.SendMessage(swipeAction, SendMessageOptions.DontRequireReceiver);
			}
			
		} else if (Input.GetAxis("Mouse ScrollWheel") != 0 && !requireMouseOver) {
			scrollByDelta(Input.GetAxis("Mouse ScrollWheel") * acceleration);
		}
	}
	
	public void scrollByDelta(float delta) {
		
		if (listScript != null) {
			// When a settings list is present, the upper limit is recomputed from its placement on
			// every call, replacing any maxY set in the inspector.
			maxY = -listScript.placement.y;
		}
		
		Vector3 thisPos = objectToScroll.transform.localPosition;
		thisPos.y += delta * direction;
		
		// The upper limit is applied first, so if maxY were below minY, minY would win.
		if (thisPos.y > maxY) {
			thisPos.y = maxY;
		} if (thisPos.y < minY) {
			thisPos.y = minY;
		}
		
		objectToScroll.transform.localPosition = thisPos;
	
		objectToScroll.BroadcastMessage("updateMe", SendMessageOptions.DontRequireReceiver);
		
		if (delegateObject != null) {
			delegateObject.SendMessage(delegateAction, SendMessageOptions.DontRequireReceiver);
		}
		
	}
	
	public void setScrollPoint(float scrollPoint) {
		
		Vector3 thisPos = objectToScroll.transform.localPosition;
		// Maps 0 to minY and 1 to maxY linearly; with the defaults, 0.5 gives 0. Values outside 0
		// to 1 are not clamped, and maxY is not refreshed from the list here.
		thisPos.y = minY + (maxY - minY) * scrollPoint;
	
		objectToScroll.transform.localPosition = thisPos;

		objectToScroll.BroadcastMessage("updateMe", SendMessageOptions.DontRequireReceiver);
		
		if (delegateObject != null) {
			delegateObject.SendMessage(delegateAction, SendMessageOptions.DontRequireReceiver);
		}
		
	}
	
	public void doTouchDown() {
		if (requireMouseOver) {
			clickedOn = true;
			mouseDown = Input.mousePosition;
			swipeDown = mouseDown;
		}
	}
	public void doTouchUp() {
		clickedOn = false;
	}
	public void doTouchCancel() {
		clickedOn = false;
	}
	
}
