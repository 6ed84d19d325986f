/*
 * Start saves the buttons' placed position, moves them movementDistance below it, and subscribes
 * to two notifications, so the buttons begin hidden with areShowing false. startShow and startHide
 * flip areShowing and start a doSlide coroutine toward the matching position. A slide stops as
 * soon as areShowing changes again, so a later call takes over from an earlier one mid-move.
 */
using UnityEngine;
using System.Collections;

// Slides the page buttons off the bottom of the screen and back, as BBTabSlider does for the tabs.
public class BBButtonSlider : MonoBehaviour {

	public GameObject pageButtons;
	public GameObject[] gameBookButtons;//buttons that need a character (inventory, bookmark): left out in a non-game book
	public float duration = 0.5f;
	public float movementDistance = 150.0f;
	public float animFPS = 30.0f;
	
	[HideInInspector]
	public bool nonGameBook;
	
	private Vector3 buttonShowingPosition;
	private Vector3 buttonParkingPosition;

	private bool areShowing;

	void Start () {
		buttonShowingPosition = pageButtons.transform.position;
		buttonParkingPosition = buttonShowingPosition;
		buttonParkingPosition.y -= movementDistance;
		pageButtons.transform.position = buttonParkingPosition;
		// Children are told to refresh after every move of the parent, here and in each step of
		// the slide.
		pageButtons.BroadcastMessage("updateMe" , SendMessageOptions.DontRequireReceiver);
		
		BBNotificationServer.instance.addObserver( this.gameObject , "BBHidePageButtons");
		BBNotificationServer.instance.addObserver( this.gameObject , "BBTogglePageButtons");
	}
	
	public void BBHidePageButtons(){
		startHide();
	}
	
	public void BBTogglePageButtons(){
		if(areShowing){
			startHide();
		}else{
			startShow();
		}
	}
	
	public void startShow(){
		if(areShowing){
			return;
		}
		areShowing = true;
		// In a non-game book the character-only buttons are hidden and deactivated again on every
		// show.
		if(nonGameBook){
			foreach(GameObject aButton in gameBookButtons){
				aButton.BroadcastMessage("hide" , SendMessageOptions.DontRequireReceiver);
				aButton.SetActiveRecursively(false);
			}
		}
		StartCoroutine(doSlide(buttonShowingPosition));
	}
	
	public void startHide(){
		if(!areShowing){
			return;
		}
		areShowing = false;
		StartCoroutine(doSlide(buttonParkingPosition));
	}
	
	IEnumerator doSlide(Vector3 destination){
		// The direction is saved at the start, so a later startShow or startHide ends this loop on
		// its next step.
		bool showing = areShowing;
		float fStartTime = Time.time;
		float fLerpLength = duration;
		float fCurrLerp = 0;
		while( fCurrLerp < 1.0f && showing == areShowing )
		{
			// Lerping from the current position by a growing fraction eases the move rather than
			// making it linear; the exact end is set only after the loop.
			pageButtons.transform.position = Vector3.Lerp( pageButtons.transform.position , destination , fCurrLerp );
			pageButtons.BroadcastMessage("updateMe" , SendMessageOptions.DontRequireReceiver);
			// Steps come every 1/animFPS seconds, so 30 fps over a duration of 0.5 s is about 15
			// steps.
			yield return new WaitForSeconds((1.0f / animFPS));
			fCurrLerp = (Time.time - fStartTime) / fLerpLength;
		}
		// Only a slide that is still current places the buttons exactly, so an interrupted slide
		// does not override the newer one.
		if(showing == areShowing){
			pageButtons.transform.position = destination;
			pageButtons.BroadcastMessage("updateMe" , SendMessageOptions.DontRequireReceiver);
		}
	}

}
