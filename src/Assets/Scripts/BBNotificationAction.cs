/*
 * Posts a named notification, chosen by notifyOnDown: either on touch press or, by default, 0.1
 * seconds after touch release.
 */
using UnityEngine;

public class BBNotificationAction : MonoBehaviour {
	
	
	public string notification = "BBToggleMute";
	public bool notifyOnDown = false;
	
	void doTouchUp(){
		if(notifyOnDown){
			return;
		}
		Invoke("doNotify" , 0.1f);
	}
	
	void doTouchDown(){
		if(!notifyOnDown){
			return;
		}
		doNotify();
	}
	
	void doNotify(){
		BBNotificationServer.instance.postNotification(notification);
	}
	

}
