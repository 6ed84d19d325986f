/*
 * On touch release, finds the scene loader, sets up the game controller's book and character, and
 * loads a scene in the background. Subclasses override setBookToLoad to choose a different route.
 */
using UnityEngine;

public class BBLoadBookAction : MonoBehaviour {
	
	
	public string sceneToLoad;
	public string bookPrefixKey;
	public bool isGameBook;
	public bool resetCharacter;
	
	/// <summary>
	/// Cached after the first successful lookup; each method searches again while it is still null.
	/// </summary>
	private BBSceneLoadController loader;
	
	void doTouchUp(){
		
		loader = (BBSceneLoadController) FindObjectOfType(typeof(BBSceneLoadController));
		
		if(loader == null){
			print("CANNOT FIND SCENE LOADER!!");
			return;
		}
		
		// Without a book key, a touch only caches the loader and loads nothing.
		if(bookPrefixKey != null){
			setBookToLoad();
		}
		
	}
	
	
	
	
	public virtual void setBookToLoad(){
		
		
		if(loader == null){
			loader = (BBSceneLoadController) FindObjectOfType(typeof(BBSceneLoadController));
		}
		if(loader == null){
			print("CANNOT FIND SCENE LOADER!!");
			return;
		}
		
		// With no game controller, only the scene is loaded and no book or character is set up.
		if(BBGameController.instance == null){
			loader.loadLevelInBackground(sceneToLoad);
			return;
		}
		
		BBBook book = new BBBook( BBConfigManager.instance.stringForKey(bookPrefixKey) );
				
		BBGameController.instance.book = book;
		// nonGameBook is always the inverse of isGameBook.
		BBGameController.instance.nonGameBook = !isGameBook;

		if(resetCharacter){
			BBGameController.instance.resetCharacter();
			// A reset character is given the CharacterFullyCreated item, quantity 1, straight
			// away.
			BBGameController.instance.character.pickupItemWithID("CharacterFullyCreated" , 1);
		}else{
			BBGameController.instance.loadCharacter();
		}
		
		if(!isGameBook){
			// Books that are not game books always open at section 1.
			BBGameController.instance.changeSection(1);
		}
		
		loader.loadLevelInBackground(sceneToLoad);
		
	}
	
	
	
	public void loadLevelInBackground(){
		
		if(loader == null){
			loader = (BBSceneLoadController) FindObjectOfType(typeof(BBSceneLoadController));
		}
		
		if(loader == null){
			print("CANNOT FIND SCENE LOADER!!");
			return;
		}
		loader.loadLevelInBackground(sceneToLoad);
	}
	
	
}
