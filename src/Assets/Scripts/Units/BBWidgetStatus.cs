/*
 * Fills a TextMesh with the character's life and talent counts each time updateMe is received.
 */
using UnityEngine;

public class BBWidgetStatus : MonoBehaviour {
	
	private TextMesh theMesh;
	private string lifeLabel;
	private string skillLabel;
	
	/// <summary>
	/// Private, so it is reached only by Unity messages sent by name. It does nothing until a game
	/// controller, a character and a life item all exist; a missing talent item shows as 0.
	/// </summary>
	private void updateMe(){
		
		if(BBGameController.instance == null){
			return;
		}
		
		if(BBGameController.instance.character == null){
			return;
		}
		
		BBInventoryItem lifeItem = BBGameController.instance.character.firstItemOfType("lifeStat");
		
		if(lifeItem == null){
			return;
		}
		
		int lifeValue = lifeItem.quantity;
		BBInventoryItem talentItem = BBGameController.instance.character.firstItemOfType("talentStat");
		int talentValue = talentItem == null ? 0 : talentItem.quantity;
		
		if(theMesh == null){
			theMesh = (TextMesh) GetComponent(typeof(TextMesh));
			lifeLabel = BBConfigManager.instance.stringForKey("default life") + ": ";
			skillLabel = BBConfigManager.instance.stringForKey("default talent") + ": ";
		}
		
		// For example, life 12 with no talent item gives two lines: the life label followed by 12,
		// then the talent label followed by 0.
		theMesh.text = lifeLabel + lifeValue + "\n" + skillLabel + talentValue;
		
	}
	
}
