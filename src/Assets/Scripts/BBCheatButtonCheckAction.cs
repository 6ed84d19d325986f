/*
 * Gates a cheat-mode button behind an achievement. If the configured win achievement has been
 * gained, it may show an unlocked popup. Otherwise it shows a locked popup whose OK button
 * switches the cheat preference off.
 */
using UnityEngine;

public class BBCheatButtonCheckAction : MonoBehaviour {
	
	public virtual void doTouchUp(){
		
		// The achievement is looked up by a game ID read from config, then turned into the key
		// that hasGainedAchievement expects.
		string gameID = BBConfigManager.instance.stringForKey("classicWinAchievementGameID");
		BBAchievement winAchievement = BBAchievementController.instance.achievementWithGameID(gameID);
		string idKey = BBAchievement.idKeyWithAchievement(winAchievement);
		
		if(BBAchievementController.instance.hasGainedAchievement(idKey)){
			Invoke("showCheatModeYes" , 0.1f);
			return;
		}
		
		//Otherwise, you are locked out
		string msg = BBConfigManager.instance.stringForKey("cheatmode locked");
		string dismiss = BBConfigManager.instance.stringForKey("cheatmode locked ok");
		
		// The popup calls okButtonWasPressed on this object by name, so renaming that method
		// breaks the button.
		BBPopupController.instance.popupSingleButton( msg , dismiss , "okButtonWasPressed" , gameObject);
		
	}
	
	public void showCheatModeYes(){
		
		// Reads 0 when the preference was never set, so in that case no popup appears.
		int cheatMode = PlayerPrefs.GetInt("BBCheatModeOn" , 0);
		
		if(cheatMode != 1){
			return;
		}
		
		string msg = BBConfigManager.instance.stringForKey("cheatmode unlocked");
		string dismiss = BBConfigManager.instance.stringForKey("cheatmode unlocked ok");
		
		BBPopupController.instance.popupSingleButton( msg , dismiss , "nop" , gameObject);
		
	}
	
	
	public void okButtonWasPressed(){
		PlayerPrefs.SetInt("BBCheatModeOn" , 0);
		// Lets any component on this object that has an updateState method, such as
		// BBToggleButton's, refresh its look from the changed preference.
		gameObject.SendMessage("updateState" , SendMessageOptions.DontRequireReceiver);
	}
}
