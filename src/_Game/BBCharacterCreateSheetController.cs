/*
 * Holds the text and sprite nodes of the character creation sheet and drives its slide-in camera.
 * reset hides every child, blanks the values and reloads the stat labels from config. The roll
 * controller then fills in values and dice faces, and calls slideIn and slideOut, which run the
 * BBCameraAnimator; the camera is turned off once the slide out ends.
 */
using UnityEngine;
using System.Collections;

public class BBCharacterCreateSheetController : MonoBehaviour
{
	public BBCameraAnimator cameraAnimator;

	// Nodes we use.
	public BBSpriteController sheetBase;
	
	// Text Nodes
	public BBAutoSizeText characterName;
	public BBAutoSizeText characterNameLabel;

	// Skill Nodes
	public BBAutoSizeText sheetLabel, lifeLabel, lifeValue, talentLabel, talentValue, defLabel, defValue, offLabel, offValue;
	
	public BBAutoSizeText vitBase, fitBase, noviceFitBase;
	public BBAutoSizeText offBase, defBase;
	
	public BBSpriteController[] vitDice;
	public BBSpriteController[] fitDice;
	
	public void reset() {
		
		cameraAnimator.turnCameraOff();
		// Sends hide to this object and all its children. Objects without a hide method are
		// skipped without an error.
		BroadcastMessage("hide", SendMessageOptions.DontRequireReceiver);

		vitBase.setContent("");
		fitBase.setContent("");
		offBase.setContent("");
		defBase.setContent("");
		noviceFitBase.setContent("");

		offValue.setContent("");
		defValue.setContent("");
		talentValue.setContent("");
		lifeValue.setContent("");

		lifeLabel.setContentUppercase(BBConfigManager.instance.stringForKey("default life"));
		talentLabel.setContentUppercase(BBConfigManager.instance.stringForKey("default talent"));
		defLabel.setContentUppercase(BBConfigManager.instance.stringForKey("default defend"));
		offLabel.setContentUppercase(BBConfigManager.instance.stringForKey("default attack"));
		
		int labelScale = BBConfigManager.instance.intForKey("unityCharacterCreateLabelFontScale");
		lifeLabel.setContentScale(labelScale);
		talentLabel.setContentScale(labelScale);
		defLabel.setContentScale(labelScale);
		offLabel.setContentScale(labelScale);

	}

	/// <summary>
	/// Each value picks an atlas key, so a 4 becomes "4dice". vitDice needs at least as many
	/// entries as dice rolled, which is 4 for a classic life roll.
	/// </summary>
	public void setVitDice(ArrayList values) {
		for (int i = 0; i < values.Count ; i++) {
			vitDice[i].setAtlasKey("" + values[i] + "dice");
			vitDice[i].show();
		}
	}

	public void setFitDice(ArrayList values) {
		for (int i = 0; i < values.Count ; i++) {
			fitDice[i].setAtlasKey("" + values[i] + "dice");
			fitDice[i].show();
		}
	}

	public void showBase(){
		sheetBase.show();
	}

	void Start () {
		reset();
	}

	public void slideIn() {
		cameraAnimator.turnCameraOn();
		cameraAnimator.gotoEnd(gameObject, "cameraDidFinishAnimatingIn");
	}
	
	public void slideOut() {
		cameraAnimator.gotoStart(gameObject, "cameraDidFinishAnimatingOut");
	}
	
	public void cameraDidFinishAnimatingIn(){
	}
	
	/// <summary>
	/// The camera must stay on until the slide out finishes, so it is switched off here and not in
	/// slideOut.
	/// </summary>
	public void cameraDidFinishAnimatingOut() {
		cameraAnimator.turnCameraOff();
	}
}
