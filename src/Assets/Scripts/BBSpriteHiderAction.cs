/*
 * Hides every listed sprite on touch release and shows them all again after timeToHide seconds.
 */
using UnityEngine;

public class BBSpriteHiderAction : MonoBehaviour {

	public BBSpriteController[] spritesToHide;
	public float timeToHide = 0.5f;
	
	void doTouchUp(){
		foreach(BBSpriteController sprite in spritesToHide){
			sprite.hide();
		}
		
		// Each release schedules its own show call.
		Invoke("showSprites" , timeToHide);
	}
	
	public void showSprites(){
		foreach(BBSpriteController sprite in spritesToHide){
			sprite.show();
		}
	}
}
