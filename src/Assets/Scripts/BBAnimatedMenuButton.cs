/*
 * On touch release, spawns a copy of an animation prefab, hides the chosen sprite a moment later,
 * and shows that sprite again when the animation's controller messages back that it has finished.
 */
using UnityEngine;

public class BBAnimatedMenuButton : MonoBehaviour {
	
	
	public BBSpriteController spriteToHide;
	public GameObject animationPrefab;
	
	void doTouchUp(){
		
		if(animationPrefab == null){
			return;
		}
		
		GameObject newSprite = (GameObject) Instantiate(animationPrefab);
		BBAnimatedSpriteController animController = (BBAnimatedSpriteController) newSprite.GetComponent(typeof(BBAnimatedSpriteController));
		float totalTime = animController.frames * animController.frameTime;
		if(animController.backAndForth){
			totalTime *= 2.0f;
		}
		Invoke("hideSprite" , 0.02f);
		
		// The animation controller is told to send spriteDidFinish to this object, and that
		// message is what makes spriteToHide visible again.
		animController.notificationDelegate = gameObject;
		animController.notificationMessage = "spriteDidFinish";
		
	}
	
	public void hideSprite(){
		spriteToHide.hide();
	}

	public void spriteDidFinish(){
		spriteToHide.show();
	}
}
