/*
 * Swaps the sprite to downStateKey while pressed, and on release restores whichever atlas key it
 * showed at the moment of the press.
 */
using UnityEngine;

public class BBPressDownState : MonoBehaviour {
	
	public string downStateKey;
	
	private BBSpriteController sprite;
	public string upStateKey;
	
	void Start () {
		sprite = (BBSpriteController) gameObject.GetComponent(typeof(BBSpriteController));
	}
	
	void doTouchDown(){
		upStateKey = sprite.atlasKey;
		sprite.setAtlasKey(downStateKey);
	}
	
	void doTouchUp(){
		sprite.setAtlasKey(upStateKey);
	}

}
