/*
 * Each LateUpdate this merges device touches, or a mouse-simulated touch when there are none, into
 * a persistent list of BBTouchEvent records keyed by touch ID. Records that ended or were canceled
 * on the previous frame are dropped first. Once input is enabled, the records go to the
 * raycast-hit object and to every registered BBTouchable. The keyboard is polled too: Escape and
 * Menu post notifications, registered key handlers receive an accumulated text string, and
 * otherwise axes and number keys drive page flips and links unless a popup or frame camera is
 * registered.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A singleton mono behavior used to aggregate touch input from the iPad, and distribute to all other GameObjects.
/// </summary>
public class BBTouchController : MonoBehaviour
{
	/// <summary>
	/// Configure the cameras that should receive touches. The camera sensed touches correspond to Unity based raycasting.
	/// </summary>
	public Camera[] cameras;
	/// <summary>
	/// Configures the camera culling mask. Basically only tiles internal to the game should register the camera.
	/// </summary>
	public LayerMask cullingMask;
	
	/// <summary>
	/// Filled lazily by the instance getter through a scene search.
	/// </summary>
	private static BBTouchController sharedInstance;
	public BBLayoutLinkManager linkManager;
	/// <summary>
	/// Serial number given to each new BBTouchEvent and then incremented, so every event created in
	/// the session gets a larger index than the one before.
	/// </summary>
	public int touchIndex;
	public bool hasPopup;
	public bool hasFrame;
	/// <summary>
	/// True only while reportKeyEventFinish messages are being sent; deregistrations in that window
	/// are queued in handlersToDeregister so allKeyHandlers is not changed while it is being
	/// iterated.
	/// </summary>
	public bool reportingKeyEvents;
	
	private bool acceptInput = true;
	/// <summary>
	/// Events persist across frames so a finger's record is updated in place; swapSpace is scratch
	/// space for culling.
	/// </summary>
	private ArrayList touchPoints = new ArrayList();
	private ArrayList swapSpace = new ArrayList();
	private bool checkForKeyboardInput = true;

	/// <summary>
	/// ID of the simulated mouse touch; it is bumped on release so the next press creates a fresh
	/// event instead of finding the ended one.
	/// </summary>
	private int touchID = 0;
	private bool fakeIsDown;
	private BBTouchEvent fakeEvent;
	private RaycastHit hit=new RaycastHit();

	private ArrayList allTouchHandlers=new ArrayList();
	private ArrayList allKeyHandlers=new ArrayList();
	private ArrayList handlersToDeregister=new ArrayList();
	/// <summary>
	/// Text typed since the last resetInputString or return.
	/// </summary>
	private string currentInputString=string.Empty;

	/// <summary>
	/// Index 0 is the only popup camera used for hit raycasts.
	/// </summary>
	public ArrayList popupCameras=new ArrayList();
	public ArrayList frameCameras=new ArrayList();
	
	/// <summary>
	/// The shared instance.
	/// </summary>
	public static BBTouchController instance {
		get {
			// When nothing is found the getter logs and returns null on every call, so callers
			// must cope with a missing controller.
			if (sharedInstance == null) {
				sharedInstance = FindObjectOfType(typeof(BBTouchController)) as BBTouchController;
				if (sharedInstance == null) {
					Debug.Log("Could not locate a BBTouchController object. You have to have exactly one BBTouchController in the scene.");
				}
			}
			return sharedInstance;
		}
	}
	void Start()
	{
		// Input stays off for half a second after start, and enableInput clears touchPoints so
		// touches gathered during the delay are not delivered late.
		acceptInput=false;
		Invoke("enableInput",0.5f);
	}
	void LateUpdate()
	{
		// Touches are loaded even while input is disabled so IDs and phases stay current; only
		// distribution is gated.
		loadTouches();
		if(checkForKeyboardInput) {
			checkKeyboardInput();
		}
		if(!acceptInput) {
			return;
		}
		if(touchPoints.Count>0) {
			distributeTouches();
		}
	}
	void openKeyboard()
	{
	}
	public void checkKeyboardInput()
	{
		if(Input.GetKeyUp(KeyCode.Escape)) {
			BBNotificationServer.instance.postNotification("BBEscButtonPressed");
		}
		if(Input.GetKeyUp(KeyCode.Menu)) {
			BBNotificationServer.instance.postNotification("BBMenuButtonPressed");
		}
		// While any key handler is registered, keystrokes go only to text entry and the navigation
		// keys below are skipped; Escape and Menu are still posted.
		if(allKeyHandlers.Count>0) {
			reportKeyEvents();
			return;
		}
		if(popupCameras.Count>0) {
			return;
		}
		if(frameCameras.Count>0) {
			return;
		}
		float horizontalInput=Input.GetAxis("Horizontal");
		if(horizontalInput>0) {
			BBNotificationServer.instance.postNotification("BBFlipForward");
		}
		if(horizontalInput<0) {
			BBNotificationServer.instance.postNotification("BBFlipBackward");
		}
		if(Input.GetAxis("Jump")>0) {
			BBNotificationServer.instance.postNotification("BBFlipForward");
		}

		if(linkManager==null) {
			return;
		}
		// Keys 1 to 5 map to link indices 0 to 4.
		if(Input.GetKeyUp(KeyCode.Alpha1)) {
			linkManager.activateLink(0);
		}
		if(Input.GetKeyUp(KeyCode.Alpha2)) {
			linkManager.activateLink(1);
		}
		if(Input.GetKeyUp(KeyCode.Alpha3)) {
			linkManager.activateLink(2);
		}
		if(Input.GetKeyUp(KeyCode.Alpha4)) {
			linkManager.activateLink(3);
		}
		if(Input.GetKeyUp(KeyCode.Alpha5)) {
			linkManager.activateLink(4);
		}
	}
	public void resetInputString(string newString)
	{
		currentInputString=newString;
	}

	public void reportTouchKeyEvents()
	{
	}

	public bool inPopup()
	{
		if(popupCameras.Count>0) {
			return true;
		}
		return false;
	}

	public bool inFrame()
	{
		if(frameCameras.Count>0) {
			return true;
		}
		return false;
	}

	public void reportKeyEvents()
	{
		string pressedKeys=Input.inputString;
		foreach (char c in pressedKeys) {
			//the unicode for backspace
			if(c=="\b"[0]) {
				if(currentInputString.Length!=0) {
					currentInputString=currentInputString.Substring(0,currentInputString.Length-1);
				}
				continue;
			}
			//check for return 
			if(c=="\n"[0] || c=="\r"[0]) {
				reportingKeyEvents=true;
				foreach(GameObject go in allKeyHandlers) {
					go.SendMessage("reportKeyEventFinish",currentInputString,SendMessageOptions.DontRequireReceiver);
				}
				deregisterQueuedKeyListeners();
				reportingKeyEvents=false;
				return;
			}
			currentInputString+=c;
		}
		// Every handler receives the whole accumulated string each frame, even when nothing was
		// typed.
		foreach(GameObject go in allKeyHandlers) {
			go.SendMessage("reportKeyEvent",currentInputString,SendMessageOptions.DontRequireReceiver);
		}
	}

	public void disableInput()
	{
		acceptInput=false;
	}

	public void enableInput()
	{
		touchPoints.Clear();
		acceptInput=true;
	}

	public void registerForAllTouches(BBTouchable touchable)
	{
		allTouchHandlers.Add(touchable);
	}

	public void registerForKeyEvents(GameObject eventHandler)
	{
		allKeyHandlers.Add(eventHandler);
	}

	public void deregisterForKeyEvents(GameObject eventHandler)
	{
		// A handler deregistering from inside its reportKeyEventFinish callback lands here and is
		// removed after the loop finishes.
		if(reportingKeyEvents) {
			handlersToDeregister.Add(eventHandler);
		} else {
			allKeyHandlers.Remove(eventHandler);
			deregisterQueuedKeyListeners();
		}
	}

	public void deregisterQueuedKeyListeners()
	{
		foreach(GameObject go in handlersToDeregister) {
			allKeyHandlers.Remove(go);
		}
		handlersToDeregister.Clear();
	}

	/// <summary>
	/// An ended or canceled event is delivered once with that phase and removed at the start of the
	/// next frame's load.
	/// </summary>
	public void cullTouches()
	{
		swapSpace.Clear();
		foreach(BBTouchEvent touchEvent in touchPoints) {
			if(touchEvent.phase!=TouchPhase.Ended && touchEvent.phase!=TouchPhase.Canceled) {
				swapSpace.Add(touchEvent);
			}
		}
		touchPoints.Clear();
		touchPoints.AddRange(swapSpace);
	}
	
	public void loadTouches()
	{
		cullTouches();
		// Real touches take priority; mouse emulation runs only when the device reports none.
		if(Input.touchCount>0) {
			for(int i=0 ; i<Input.touchCount ; i++) {
				loadEventWithTouch(Input.GetTouch(i));
			}
			return;
		}
		BBTouchEvent mouseTouch=fakeMouse0Touch(touchID,Input.mousePosition);
		if(mouseTouch==null) {
			return;
		}
		// Holding Command at press adds a second simulated touch 160 pixels to the left with the
		// next ID, copying the mouse touch's phase each frame; a press at x=500 puts it at x=340.
		if(mouseTouch.phase==TouchPhase.Began) {
			if(Input.GetKey(KeyCode.LeftCommand) || Input.GetKey(KeyCode.RightCommand)) {
				fakeIsDown=true;
				Vector3 mPos=Input.mousePosition;
				mPos.x-=160;
				fakeEvent=fakeMouse0Touch(touchID+1,mPos);
			}
		}
		if(fakeIsDown) {
			fakeEvent.phase=mouseTouch.phase;
		}
		if(mouseTouch.phase==TouchPhase.Ended) {
			touchID++;
			fakeIsDown=false;
		}
		// Draws the main camera's ray through the mouse for debugging; it does not affect touches.
		Ray ray=Camera.main.ScreenPointToRay(Input.mousePosition);
		Debug.DrawRay(ray.origin,ray.direction*10000,Color.red);
	}

	public void distributeTouches()
	{
		// Each event with a hit object is sent singleTouch, whatever the touch count.
		foreach(BBTouchEvent touchCollision in touchPoints) {
			// scene targeting
			if(touchCollision.touchedObject!=null) {
				touchCollision.touchedObject.SendMessage("singleTouch",touchCollision,SendMessageOptions.DontRequireReceiver);
			}
		}
		// BBTouchable targeting
		if(touchPoints.Count>1) {
			foreach(BBTouchable touchCollider in allTouchHandlers) {
				touchCollider.multiTouch(touchPoints);
			}
		}
		if(touchPoints.Count==1) {
			foreach(BBTouchable touchCollider in allTouchHandlers) {
				touchCollider.singleTouch(touchPoints[0] as BBTouchEvent);
			}
		}
	}

	private void loadEventWithTouch(Touch touch)
	{
		// Events are matched by fingerId; the hit object is resolved once at creation and later
		// frames only update the event.
		BBTouchEvent currentTouchEvent=touchWithID(touch.fingerId);
		if(currentTouchEvent==null) {
			BBTouchEvent newTouchEvent=new BBTouchEvent(touch,hitObjectFromScreenPosition(touch.position),touchIndex++);
			touchPoints.Add(newTouchEvent);
			return;
		}
		currentTouchEvent.updateWithTouch(touch);
	}

	private BBTouchEvent touchWithID(int touchID)
	{
		foreach(BBTouchEvent touchEvent in touchPoints) {
			if(touchEvent.touchID==touchID) {
				return touchEvent;
			}
		}
		return null;
	}

	/// <summary>
	/// Returns null when the button is neither held nor released this frame. Press gives Began,
	/// held gives Moved, release gives Ended, turned into Canceled when the pointer's hit object
	/// differs from the one found at press.
	/// </summary>
	private BBTouchEvent fakeMouse0Touch(int touchID,Vector2 inputPosition)
	{
		if(!Input.GetMouseButton(0) && !Input.GetMouseButtonUp(0)) {
			return null;
		}
		BBTouchEvent mouseTouch=touchWithID(touchID);
		if(mouseTouch==null) {
			mouseTouch=new BBTouchEvent(touchID,inputPosition,hitObjectFromScreenPosition(inputPosition),TouchPhase.Began,touchIndex++);
			touchPoints.Add(mouseTouch);
		}
		if(Input.GetMouseButtonDown(0)) {
			mouseTouch.phase=TouchPhase.Began;
			mouseTouch.updateWithPosition(inputPosition);
			return mouseTouch;
		}
		if(Input.GetMouseButtonUp(0)) {
			mouseTouch.phase=TouchPhase.Ended;
			mouseTouch.updateWithPosition(inputPosition);
			if(mouseTouch.touchedObject!=hitObjectFromScreenPosition(inputPosition)) mouseTouch.phase=TouchPhase.Canceled;
			return mouseTouch;
		}
		if(Input.GetMouseButton(0)&&!Input.GetMouseButtonDown(0)) {
			mouseTouch.phase=TouchPhase.Moved;
			mouseTouch.updateWithPosition(inputPosition);
			return mouseTouch;
		}
		mouseTouch.phase=TouchPhase.Stationary;
		return mouseTouch;
	}

	public void registerSlideInCamera(Camera cam)
	{
		popupCameras.Add(cam);
		hasPopup=true;
	}
	public void registerPopupCamera(Camera cam)
	{
		// The newest popup goes to the front, so it receives raycasts; slide-in cameras are
		// appended behind existing ones.
		popupCameras.Insert(0,cam);
		hasPopup=true;
	}
	public void deregisterPopupCamera(Camera cam)
	{
		// hasPopup is cleared only when the last popup camera is removed.
		popupCameras.Remove(cam);
		if(popupCameras.Count==0) {
			hasPopup=false;
		}
	}

	/// <summary>
	/// Only hits tagged "touchable" count, and a nearer hit with another tag ends that camera's
	/// raycast. With a popup, the front popup camera and then the first frame camera are tried;
	/// otherwise each configured camera in order, first qualifying hit winning.
	/// </summary>
	private GameObject hitObjectFromScreenPosition(Vector2 screenPosition)
	{
		if(popupCameras.Count>0) {
			Camera curCamera=popupCameras[0] as Camera;
			if(Physics.Raycast(curCamera.ScreenPointToRay(screenPosition),out hit,float.PositiveInfinity,cullingMask.value)) {
				if(hit.transform.gameObject.tag=="touchable") {
					return hit.transform.gameObject;
				}
			}
			if(frameCameras.Count>0) {
				Camera curframeCamera=frameCameras[0] as Camera;
				if(Physics.Raycast(curframeCamera.ScreenPointToRay(screenPosition),out hit,float.PositiveInfinity,cullingMask.value)) {
					if(hit.transform.gameObject.tag=="touchable") {
						return hit.transform.gameObject;
					}
				}
			}
		} else {
			foreach(Camera camera in cameras) {
				if(Physics.Raycast(camera.ScreenPointToRay(screenPosition),out hit,float.PositiveInfinity,cullingMask.value)) {
					if(hit.transform.gameObject.tag=="touchable") {
						return hit.transform.gameObject;
					}
				}
			}
		}
		return null;
	}
	
}
