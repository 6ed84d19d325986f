/*
 * Animates a camera's viewport rect so a popup view springs open and later collapses. startPopup
 * saves the camera's current rect as the resting size, registers the camera with the touch
 * controller and runs doPopup. doPopup grows the rect from a tiny point at screen centre to 120%
 * of the resting size, then settles it back. startUnpop deregisters the camera and runs doUnpop,
 * which plays the same path in reverse, sends "unpopDidFinish" to the given object and destroys
 * this object. Both animations read viewRect, so startPopup must run before any unpop.
 */
using UnityEngine;
using System.Collections;

public class BBPopupPopper : MonoBehaviour {
	
	//	CALLER
	public Camera cameraToPop;
	public bool popupAtStart;
	
	public float duration1 = .75f;
	public float duration2 = .25f;
	public float animFPS = 30f;
	
	
	//	INTERNAL
	Rect viewRect;
	
	// Use this for initialization
	void Start () {
		if (popupAtStart) {
			startPopup();
		}
	}
	
	
	public void startPopup() {
		// Read before the coroutine starts, because doPopup overwrites the camera rect on its
		// first step.
		viewRect = cameraToPop.rect;
		StartCoroutine(doPopup());
		BBTouchController.instance.registerPopupCamera(cameraToPop);
	}
	
	public void startUnpopSelf() {
		// Passing this object makes it the receiver of "unpopDidFinish", so its own components are
		// told just before it is destroyed.
		startUnpop(this.gameObject);
	}

	public void startUnpop(GameObject notificationDelegate) {
		StartCoroutine(doUnpop(notificationDelegate));
		BBTouchController.instance.deregisterPopupCamera(cameraToPop);
	}
	
	IEnumerator doPopup() {
		float startLeft = .5f;
		float startTop = .5f;
		float startWidth = .001f;
		float startHeight = .001f;

		// The overshoot is 1.2 times the resting size and is centred on the screen, not on
		// viewRect: a width of 0.5 gives bigWidth 0.6 and bigLeft (1 - 0.6) / 2 = 0.2.
		float bigWidth = viewRect.width * 1.2f;
		float bigHeight = viewRect.height * 1.2f;
		float bigLeft = (1.0f - bigWidth) / 2f;
		float bigTop = (1.0f - bigHeight) / 2f;
		
		
		float left=startLeft, top=startTop, width=startWidth, height=startHeight;
		
		float fStartTime = Time.time;
		float fLerpLength = duration1;
		float fCurrLerp = (Time.time - fStartTime) / fLerpLength;
	
		// The loop runs once more after the time fraction passes 1. Mathf.Lerp clamps that
		// fraction, so the last pass lands exactly on the target rect. With duration1 0.75 and
		// animFPS 30, this takes about 23 steps.
		while (fCurrLerp <= 1f) {
			fCurrLerp = (Time.time - fStartTime) / fLerpLength;
			left = Mathf.Lerp(startLeft, bigLeft, fCurrLerp);
			top = Mathf.Lerp(startTop, bigTop, fCurrLerp);
			height = Mathf.Lerp(startHeight, bigHeight, fCurrLerp);
			width = Mathf.Lerp(startWidth, bigWidth, fCurrLerp);
			
			cameraToPop.rect = new Rect(left, top, width, height);
			
			yield return new WaitForSeconds(1 / animFPS);
		}
		
		//	1st -> 2nd
		fStartTime = Time.time;
		fLerpLength = duration2;
		fCurrLerp = (Time.time - fStartTime) / fLerpLength;
	
		while (fCurrLerp <= 1f) {
			fCurrLerp = (Time.time - fStartTime) / fLerpLength;
			// The second phase also moves the position from the centred overshoot to viewRect.x
			// and viewRect.y.
			left = Mathf.Lerp(bigLeft, viewRect.x, fCurrLerp);
			top = Mathf.Lerp(bigTop, viewRect.y, fCurrLerp);
			height = Mathf.Lerp(bigHeight, viewRect.height, fCurrLerp);
			width = Mathf.Lerp(bigWidth, viewRect.width, fCurrLerp);
			
			cameraToPop.rect = new Rect(left, top, width, height);
			
			yield return new WaitForSeconds(1 / animFPS);
		}
	}
	
	
	/*
	*	UNPOP
	*/

	
	IEnumerator doUnpop(GameObject notificationDelegate) {

		//	GROW
		float startLeft = .5f;
		float startTop = .5f;
		float startWidth = .001f;
		float startHeight = .001f;

		float bigWidth = viewRect.width * 1.2f;
		float bigHeight = viewRect.height * 1.2f;
		float bigLeft = (1.0f - bigWidth) / 2f;
		float bigTop = (1.0f - bigHeight) / 2f;
		
		
		float left=startLeft, top=startTop, width=startWidth, height=startHeight;
		
		float fStartTime = Time.time;
		// Unpop swaps the durations: duration2 for the grow and duration1 for the shrink.
		float fLerpLength = duration2;
		float fCurrLerp = (Time.time - fStartTime) / fLerpLength;
	
		while (fCurrLerp <= 1f) {
			fCurrLerp = (Time.time - fStartTime) / fLerpLength;
			left = Mathf.Lerp(viewRect.x, bigLeft, fCurrLerp);
			top = Mathf.Lerp(viewRect.y, bigTop, fCurrLerp);
			height = Mathf.Lerp(viewRect.height, bigHeight, fCurrLerp);
			width = Mathf.Lerp(viewRect.width, bigWidth, fCurrLerp);
			
			cameraToPop.rect = new Rect(left, top, width, height);
			
			yield return new WaitForSeconds(1 / animFPS);
		}
		
		
		//	SHRINK
		fStartTime = Time.time;
		fLerpLength = duration1;
		fCurrLerp = (Time.time - fStartTime) / fLerpLength;
	
		while (fCurrLerp <= 1f) {
			fCurrLerp = (Time.time - fStartTime) / fLerpLength;

			left = Mathf.Lerp(bigLeft, startLeft, fCurrLerp);
			top = Mathf.Lerp(bigTop, startTop, fCurrLerp);
			height = Mathf.Lerp(bigHeight, startHeight, fCurrLerp);
			width = Mathf.Lerp(bigWidth, startWidth, fCurrLerp);
			
			cameraToPop.rect = new Rect(left, top, width, height);
			
			yield return new WaitForSeconds(1 / animFPS);
		}
		
		//	tell the delegate
		notificationDelegate.SendMessage("unpopDidFinish", SendMessageOptions.DontRequireReceiver);
		
		Destroy(this.gameObject);
	
	}
}
