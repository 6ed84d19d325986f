/*
 * Slides a tab button between its scene position and a parked position above it, in answer to
 * show, hide and toggle notifications. areShowing holds the target state. startShow and startHide
 * flip it, stop the opposite coroutine by name and start their own, so a new request can reverse a
 * slide midway.
 */
using UnityEngine;
using System.Collections;

public class BBTabSlider : MonoBehaviour {

	public GameObject tabButton;
	public float duration = 0.5f;
	public float movementDistance = 150.0f;
	public float animFPS = 30.0f;	
	
	private Vector3 tabShowingPosition;
	private Vector3 tabParkingPosition;

	private bool areShowing;

	/// <summary>
	/// The starting position is taken as the showing position, and the button is moved
	/// movementDistance up to park it, so the tabs begin hidden.
	/// </summary>
	void Start () {
		tabShowingPosition = tabButton.transform.position;
		tabParkingPosition = tabShowingPosition;
		tabParkingPosition.y += movementDistance;
		tabButton.transform.position = tabParkingPosition;
		// updateMe is broadcast to the button and its children after each change of position.
		tabButton.BroadcastMessage("updateMe" , SendMessageOptions.DontRequireReceiver);
		
		BBNotificationServer.instance.addObserver( this.gameObject , "BBHideTabButtons");		
		BBNotificationServer.instance.addObserver( this.gameObject , "BBShowTabButtons");	
		BBNotificationServer.instance.addObserver( this.gameObject , "BBToggleTabButtons");	
	}
	
	public void BBToggleTabButtons(){
		toggle();
	}
	
	public void BBShowTabButtons(){
		startShow();
	}
	
	public void BBHideTabButtons(){
		startHide();
	}
	
	public void startShow(){
		if(areShowing){
			return;
		}
		areShowing = true;
		// Coroutines started by name can only be stopped by name, so both slides are started with
		// strings.
		StopCoroutine("doHide");
		StartCoroutine("doShow");
	}
	
	public void startHide(){
		if(!areShowing){
			return;
		}
		areShowing = false;
		StopCoroutine("doShow");
		StartCoroutine("doHide");
	}
	
	public void toggle(){
		if(areShowing){
		 	startHide();
		}else{
			startShow();
		}		
	}
	
	/// <summary>
	/// Each step lerps from the current position toward the target by the elapsed fraction, giving
	/// an ease-out. Vector3.Lerp clamps that fraction at 1, so the last step lands on the target.
	/// With duration 0.5 and animFPS 30, steps come about every 0.033 seconds, roughly 15 in all.
	/// </summary>
	IEnumerator doShow(){
		
		float fStartTime = Time.time;
        float fLerpLength = duration;
        float fCurrLerp = (Time.time - fStartTime) / fLerpLength;
        while( fCurrLerp <= 1.0f )
        {
            fCurrLerp = (Time.time - fStartTime) / fLerpLength;
			tabButton.transform.position = Vector3.Lerp( tabButton.transform.position , tabShowingPosition , fCurrLerp );
			tabButton.BroadcastMessage("updateMe" , SendMessageOptions.DontRequireReceiver);
			yield return new WaitForSeconds((1.0f / animFPS));
        }
		
		areShowing = true;
	}
	
	IEnumerator doHide(){
		
		float fStartTime = Time.time;
        float fLerpLength = duration;
        float fCurrLerp = (Time.time - fStartTime) / fLerpLength;
        while( fCurrLerp <= 1.0f )
        {
            fCurrLerp = (Time.time - fStartTime) / fLerpLength;
			tabButton.transform.position = Vector3.Lerp( tabButton.transform.position , tabParkingPosition , fCurrLerp );
			tabButton.BroadcastMessage("updateMe" , SendMessageOptions.DontRequireReceiver);
			yield return new WaitForSeconds((1.0f / animFPS));
        }
		
		areShowing = false;
	}

}
