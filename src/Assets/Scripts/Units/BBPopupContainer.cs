/*
 * Closes a popup in two steps. A close request or the bookmarkUsed notification asks frameCamera
 * to start its unpop. The unpopDidFinish notification then tears this object down and announces
 * the close.
 */
using UnityEngine;

public class BBPopupContainer : MonoBehaviour {
	
	public GameObject frameCamera; 
	public GameObject backingCamera; 
	void Start(){
		BBNotificationServer.instance.addObserver(this.gameObject , "unpopDidFinish");
		BBNotificationServer.instance.addObserver(this.gameObject , "bookmarkUsed");
	}
	
	public void bookmarkUsed(){
		frameCamera.SendMessage("startUnpop" , this.gameObject , SendMessageOptions.DontRequireReceiver);
	}
	
	public void closePopup(){
		frameCamera.SendMessage("startUnpop" , this.gameObject , SendMessageOptions.DontRequireReceiver);
	}
	
	public void unpopDidFinish(){
		// Child sprites receive deleteSprite before the object is deactivated and destroyed; the
		// two close notifications follow.
		this.BroadcastMessage("deleteSprite" , SendMessageOptions.DontRequireReceiver);
		this.gameObject.SetActiveRecursively(false );
		GameObject.Destroy(this.gameObject);
		BBNotificationServer.instance.postNotification("BBPopupDidClose");
		BBNotificationServer.instance.postNotification("BBCloseBackingPanel");

	}
	


}
