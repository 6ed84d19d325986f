/*
 * Slides a camera between a start pose and an end pose with a timed coroutine, then sends a named
 * message to the caller's GameObject when the slide finishes. Start picks the portrait end pose or
 * shifts the landscape one for screen width, then snaps the camera to the start pose, so the goto
 * methods expect Start to have run. turnCameraOn and turnCameraOff enable the camera and register
 * it with the touch controller, or deregister it.
 */
using UnityEngine;
using System.Collections;

public class BBCameraAnimator : MonoBehaviour 
{
	public Vector3 startPosition;
	public Vector3 endPosition;
	public Vector3 endPositionPortrait;
	public Vector3 startRotation;
	public Vector3 endRotation;
	public Vector3 endRotationPortrait;
	public Camera cameraToAnimate;
	public bool showOnStart;
	public bool positionsInWorldSpace = true;

	public float animFPS = 15.0f;
	public float forwardDuration = 0.50f;
	public float reverseDuration = 0.35f;
	
	void Start () 
	{
		// Portrait takes the portrait end pose unchanged; only landscape gets the width shift.
		if (Screen.height > Screen.width) {
			endPosition = endPositionPortrait;
			endRotation = endRotationPortrait;
		} else {
			adjustForScreenWidth();
		}

		if (positionsInWorldSpace){
			cameraToAnimate.transform.position = startPosition;
		} else {
			cameraToAnimate.transform.localPosition = startPosition;
		}
		cameraToAnimate.transform.eulerAngles = startRotation;

		if (showOnStart) {
			showAndAnimate();
		}
	}

	public void adjustForScreenWidth(){
		float worldWidth = BBSystemHelper.worldScreenWidth(Camera.main);
		if (worldWidth == 1024f){
			return;
		}
		
		// Keeps the end pose at the same distance from the left edge as on a 1024-wide layout.
		// With x = -200 and a world width of 1200: end = 312, half width is 600, and x becomes
		// -(600 - 312) = -288. At 1024 the same math gives back -200, which is why that case
		// returns early.
		float end = endPosition.x + (1024 / 2);
		worldWidth /= 2;
		worldWidth -= end;
		
		endPosition.x = - worldWidth;
	}

	public void turnCameraOn() {
		BBTouchController.instance.registerSlideInCamera(cameraToAnimate);
		cameraToAnimate.enabled = true;
	}

	public void turnCameraOff() {
		BBTouchController.instance.deregisterPopupCamera(cameraToAnimate);
		cameraToAnimate.enabled = false;
	}

	public void showAndAnimate() {
		turnCameraOn();
		// Uses a fixed one-second slide, not forwardDuration.
		gotoEnd(1.0f, gameObject, "animationDidEnd");
	}

	public void animationDidEnd() {

	}

	public void gotoStart(GameObject notificationDelegate, string delegateMessage) {
		gotoStart(reverseDuration, notificationDelegate, delegateMessage);
	}

	public void gotoEnd(GameObject notificationDelegate, string delegateMessage) {
		gotoEnd(forwardDuration, notificationDelegate, delegateMessage);
	}
	
	public void gotoStartFromCurrent(GameObject notificationDelegate, string delegateMessage) {
		Vector3 currPos;
		if (positionsInWorldSpace){
			currPos = cameraToAnimate.transform.position;
		}else{
			currPos = cameraToAnimate.transform.localPosition;
		}
		Vector3 currRot = cameraToAnimate.transform.eulerAngles;
		// eulerAngles reads back in the range 0 to 360, so a tilt of -10 arrives as 350. Mapping
		// it back to -10 makes the lerp toward a start angle near zero take the short way.
		if (currRot.z > 180){
			currRot.z -= 360;
		}
		StartCoroutine(tween(currPos, currRot, startPosition, startRotation, reverseDuration, notificationDelegate, delegateMessage));
	}

	public void gotoStart(float time, GameObject notificationDelegate, string delegateMessage) {
		StartCoroutine(tween(endPosition, endRotation, startPosition, startRotation, time, notificationDelegate, delegateMessage));
	}

	public void gotoEnd(float time, GameObject notificationDelegate, string delegateMessage) {
		StartCoroutine(tween(startPosition, startRotation, endPosition, endRotation, time, notificationDelegate, delegateMessage));
	}
	
	IEnumerator tween(Vector3 startPos, Vector3 startRot, Vector3 endPos, Vector3 endRot, float duration, GameObject notificationDelegate, string delegateMessage)
	{
		float fStartTime = Time.time;
		float fLerpLength = duration;
		
		float fCurrLerp = (Time.time - fStartTime) / fLerpLength;
		
		if (positionsInWorldSpace){
			cameraToAnimate.transform.position = startPos;
		}else{
			cameraToAnimate.transform.localPosition = startPos;
		}
		cameraToAnimate.transform.eulerAngles = startRot;
		
		// Vector3.Lerp clamps t at 1, so the pass where fCurrLerp first passes 1 lands exactly on
		// the end pose before the loop exits. Steps are 1/animFPS seconds apart, about 0.067 s at
		// 15.
		while(fCurrLerp <= 1.0f) {
			fCurrLerp = (Time.time - fStartTime) / fLerpLength;
			if (positionsInWorldSpace){
				cameraToAnimate.transform.position = Vector3.Lerp(startPos, endPos, fCurrLerp);
			}else{
				cameraToAnimate.transform.localPosition = Vector3.Lerp(startPos, endPos, fCurrLerp);
			}
			cameraToAnimate.transform.eulerAngles = Vector3.Lerp(startRot, endRot, fCurrLerp);
			
			yield return new WaitForSeconds(1/animFPS);
		}
		
		// This SendMessage requires a receiver, so the delegate must have a method with this name.
		notificationDelegate.SendMessage(delegateMessage);
	}
}
