/*
 * Darkens a button while it is pressed and restores its colour on release or cancel. It uses a
 * BBSpriteController when one is found and the renderer's material colour otherwise.
 */
using UnityEngine;

public class BBMakeDarkOnPress : MonoBehaviour {
	
	public float greyAdjust = 0.35f;
	private Color upColor;
	public BBSpriteController sprite;
	
	void Start(){
		if(sprite == null){
			sprite = (BBSpriteController) gameObject.GetComponent(typeof(BBSpriteController));
		}
	}
	
	
	void doTouchDown(){
		if(sprite == null){
			doTouchDownWithRenderer();
			return;
		}
		
		// The colour from before the press is saved so release can restore it exactly. Each
		// channel drops by greyAdjust; with 0.35, white's 1.0 becomes 0.65.
		upColor = sprite.spriteColor;
		Color newColor = upColor;
		newColor.r -= greyAdjust;
		newColor.g -= greyAdjust;
		newColor.b -= greyAdjust;
		sprite.updateSpriteColor( newColor );
		sprite.updateMe();
	}
	
	void doTouchUp(){
		if(sprite == null){
			doTouchUpWithRenderer();
			return;
		}
		sprite.updateSpriteColor( upColor );
		sprite.updateMe();
	}
	
	
	void doTouchCancel(){
		doTouchUp();
	}
	
	/// <summary>
	/// Routes back to doTouchDown when a sprite exists, so both entry points take the same path.
	/// </summary>
	void doTouchDownWithRenderer(){
		if(sprite != null){
			doTouchDown();
			return;
		}
		
		upColor = renderer.material.color;
		Color newColor = upColor;
		newColor.r -= greyAdjust;
		newColor.g -= greyAdjust;
		newColor.b -= greyAdjust;
		renderer.material.color = newColor;
	}
	
	void doTouchUpWithRenderer(){
		if(sprite != null){
			doTouchUp();
			return;
		}
		renderer.material.color = upColor;
	}
	
	
	
	
}
