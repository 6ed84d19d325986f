/*
 * Shows textures at given points using a reusable pool of spacer objects, cycling through a list
 * of textures. clearSpacers hides every spacer and rewinds the pool. Each later showTextureAtPoint
 * call takes the next spacer, creating a new one only when every pooled spacer is already in use.
 */
using UnityEngine;
using System.Collections.Generic;

public class BBSpacerController : MonoBehaviour {

	public GameObject spacerPrefab;
	public Texture2D[] spacerTextures;
	public float spacerSizeX = 400.0f;
	public float spacerSizeY = 156.0f;
	
	/// <summary>
	/// Spacers are never removed; clearSpacers only hides them for reuse.
	/// </summary>
	private List<GameObject> spacers = new List<GameObject>();
	private int textureIndex;
	private int spacerIndex;
	
	//singleton
	private static BBSpacerController sharedInstance = null;
    /// <summary>
    /// Finds the scene's BBSpacerController on first use and caches it; if none exists, it logs a
    /// message and returns null.
    /// </summary>
    public static BBSpacerController instance
    {
      get {
        if (BBSpacerController.sharedInstance == null) {
          BBSpacerController.sharedInstance = FindObjectOfType(typeof(BBSpacerController)) as BBSpacerController;
          if (BBSpacerController.sharedInstance == null) {
            Debug.Log("Could not locate a BBSpacerController object. You have to have exactly one BBSpacerController in the scene.");
            return null;
          }
        }

        return BBSpacerController.sharedInstance;
      }
    }
	
	public void clearSpacers(){
		foreach(GameObject go in spacers){
			go.active = false;
		}
		spacerIndex = 0;
	}
	
	public void showTextureAtPoint(Vector3 position){
		
		GameObject spacer = nextSpacer();
		spacer.active = true;
		spacer.renderer.material.mainTexture = nextTexture();		
		spacer.transform.position = position;
		
	}
	
	
	
	/// <summary>
	/// The index advances before it is read, so the first texture returned is index 1; with three
	/// textures the order is 1, 2, 0, 1.
	/// </summary>
	public Texture2D nextTexture(){
		textureIndex++;
		if(textureIndex >= spacerTextures.Length){
			textureIndex = 0;
		}
		
		return(spacerTextures[textureIndex]);
	}
	
	public GameObject nextSpacer(){
		
		if(spacerIndex >= spacers.Count){
			
			// Config sizes override the inspector values, and they are read only when a new spacer
			// is made.
			if(BBConfigManager.instance.containsKey("spacerSizeX")){
				spacerSizeX = BBConfigManager.instance.floatForKey("spacerSizeX");
			}
			
			if(BBConfigManager.instance.containsKey("spacerSizeY")){
				spacerSizeY = BBConfigManager.instance.floatForKey("spacerSizeY");
			}
			

			GameObject go = (GameObject) Instantiate(spacerPrefab);
			// Each new spacer is parented here and scaled to the spacer sizes, 400 by 156 by
			// default.
			go.transform.parent = this.transform;
			Vector3 localScale = go.transform.localScale;
			localScale.x = spacerSizeX;
			localScale.y = spacerSizeY;
			go.transform.localScale = localScale;
			spacers.Add(go);
			spacerIndex++;
			return(go);
		}
		
		
		// Returns the next pooled spacer and moves the index past it.
		return(spacers[spacerIndex++]);
	}

}
