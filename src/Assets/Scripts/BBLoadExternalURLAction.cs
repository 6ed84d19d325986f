/*
 * Opens a web address on touch release, taking it from config under urlKey when no address has
 * been set.
 */
using UnityEngine;

public class BBLoadExternalURLAction : MonoBehaviour {
	
	public string url;
	public string urlKey;
	
	public void setExternalURL(string newUrl){
		url = newUrl;
	}
	
	void doTouchUp(){
		
		if(url == null || url == string.Empty){
			url = BBConfigManager.instance.stringForKey(urlKey);
		}
		
		
		// In full screen, the window first drops to 1024 by 768 windowed, and the address opens
		// 0.5 seconds later.
		if(Screen.fullScreen){
		   	Screen.SetResolution(1024, 768, false , 0);
			Invoke("delayOpen" , 0.5f );
		}else{
			Application.OpenURL(url);
		}
		
	}
	
	public void delayOpen(){
		Application.OpenURL(url);		
	}
	
}
