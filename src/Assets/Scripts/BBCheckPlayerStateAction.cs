using UnityEngine;
using System.Collections;

/// <summary>
/// Continue/restart entry point: it picks the book and scene from the player's saved state.
/// </summary>
public class BBCheckPlayerStateAction : BBLoadBookAction {
	
	public BBGameController gameController;
	public bool forceRestart = false;
	public string restartBookKey = "difficultyPrefix";
	public string restartScene = "bookCover";
	
	public void Start () {
	
		if(forceRestart){
			// Names the object after its mode, so the restart and continue variants can be told
			// apart.
			gameObject.name = "AutoPlay_Restart";
		}else{
			gameObject.name = "AutoPlay_Continue";
		}
		
	}
	
	
	/// <summary>
	/// Checks run in order: a new player or forced restart comes first, then a dead player, and
	/// otherwise the game continues.
	/// </summary>
	public override void setBookToLoad(){
		
		gameController = BBGameController.instance;
		gameController.loadCharacter();
		
		// Fades out menu music when config says music belongs only to the menu.
		if(BBConfigManager.instance.boolForKey("backgroundMusicOnlyInMenu")){
			BBNotificationServer.instance.postNotification("BBCrossfadeToNothing");
		}
		
		//First of all -- if the player is new then send the player to the difficulty screen.
		if(gameController.character.isNewPlayer() || forceRestart){
			restartBook();
			return;
		}
		
		//Otherwise, if the player is dead, then offer the chance to go to a bookmark or restart.
		if(gameController.deadPlayer()){
			
			// A dead player with no bookmarks has nothing to return to, so restarting is the only
			// option.
			if(gameController.hasPlacedBookmarks()){
				showBookmarkPopup();
			}else{
				restartBook();
			}
			return;
		}
		
		//Otherwise, load up the current character and move the book along thus:
		BBBook book = new BBBook( BBConfigManager.instance.stringForKey(bookPrefixKey) );
		BBGameController.instance.book = book;
		BBGameController.instance.nonGameBook = false;
		
		gameController.loadCurrentCharacterSection();
		loadLevelInBackground();
		
	}
	
	
	
	public void restartBook(){
		
		print("RESTART");
		// Overwrites the inherited fields, then runs the plain load-book flow with the restart
		// book and scene. This instance keeps these values afterwards.
		bookPrefixKey = restartBookKey;
		isGameBook = false;
		sceneToLoad = restartScene;
		base.setBookToLoad();
		
	}
	
	
	public void showBookmarkPopup(){
		
		string msg = BBConfigManager.instance.stringForKey("bookmark endgame");
		
		// Labels and keys pair up by index. Each key names a method of this class that the popup
		// calls back.
		ArrayList labels = new ArrayList();
		ArrayList keys = new ArrayList();
		
		string goToLastLabel = BBConfigManager.instance.stringForKey("bookmark endgame goto last"); 
		string restartLabel = BBConfigManager.instance.stringForKey("bookmark endgame restart");
		
		labels.Add(goToLastLabel);
		labels.Add(restartLabel);
		
		keys.Add("gotoLastBookmark");
		keys.Add("restartBook");
		
		
		BBPopupController.instance.popupMultiButton(msg , labels , keys , gameObject);	
	
	}
	
	
	public void gotoLastBookmark(){
		
		gameController = BBGameController.instance;
		// Restores the last bookmark first, so the section loaded below is the bookmarked one.
		gameController.loadLastBookmark();
		//Otherwise, load up the current character and move the book along thus:
		BBBook book = new BBBook( BBConfigManager.instance.stringForKey(bookPrefixKey) );
		BBGameController.instance.book = book;
		BBGameController.instance.nonGameBook = false;
		
		gameController.loadCurrentCharacterSection();
		loadLevelInBackground();
	}
		
	
}
