/*
 * Toggles an on/off preference saved under prefKey. It shows one of four atlas keys depending on
 * whether the state is on or off and whether the button is pressed or released.
 */
using UnityEngine;

public class BBToggleButton : MonoBehaviour {
	
	public string prefKey = "BBSoundOn";
	public string downStateKeyOn;
	public string upStateKeyOn;
	public string downStateKeyOff;
	public string upStateKeyOff;
	protected BBSpriteController sprite;
	public bool isOn;
	
	void Start () {
		sprite = (BBSpriteController) gameObject.GetComponent(typeof(BBSpriteController));
		updateState();
	}
	
	public virtual void updateState(){
		// updateState does nothing for inactive objects or when no sprite was found.
		if(!gameObject.active){
			return;
		}
		if(sprite == null){
			return;
		}
		
		// A missing preference reads as 1, so the toggle starts in the on state.
		int soundPref = PlayerPrefs.GetInt(prefKey , 1);
		if(soundPref == 1){
			isOn = true;
			sprite.setAtlasKey( upStateKeyOn );
		}else{
			isOn = false;
			sprite.setAtlasKey( upStateKeyOff );
		}
		
	}
	
	
	void doTouchDown(){
		if(isOn){
			sprite.setAtlasKey(downStateKeyOn);
		}else{
			sprite.setAtlasKey(downStateKeyOff);
		}
	}
	
	public virtual void doTouchUp(){
		// Release flips the state, shows the matching released key, and saves the new state at
		// once as 1 or 0.
		isOn = !isOn;
		
		if(isOn){
			sprite.setAtlasKey(upStateKeyOn);
			PlayerPrefs.SetInt(prefKey , 1);
		}else{
			sprite.setAtlasKey(upStateKeyOff);
			PlayerPrefs.SetInt(prefKey , 0);
		}

	}
	
	
}
