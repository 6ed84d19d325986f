/*
 * Runs a difficulty roll. The dice total is added to the character stat named by the link, shown
 * on the roll sheet and stored in rollInfo for the completion delegate.
 */
using UnityEngine;

public class BBDifficultyRollController : BBGenericRollController
{
	private BBInventoryItem statItem;

	public override void startRoll() {
		// Looked up before base.startRoll, because that call runs setupRollSheet, which reads
		// statItem.
		statItem = gameController.character.inventoryItem(((BBDifficultyLink)rollLink).statID);
		base.startRoll();
	}
	
	public override void setupRollSheet() {
		rollSheetController.reset();
		string note = BBConfigManager.instance.stringForKey("difficulty roll note");
		string icon = BBConfigManager.instance.atlasKeyForKey(statItem.gameID+"SheetIcon");
		if (icon == null){
			// Falls back to the generic sheet icon when there is no key for this stat.
			icon = BBConfigManager.instance.atlasKeyForKey("SheetIcon");
		}
		rollSheetController.showBase(note, icon);
		rollSheetController.showSkill(statItem.name.ToUpper(), statItem.quantity);
	}
	
	public override void showFirstStatus() {
		string intro = BBConfigManager.instance.stringForKey("difficulty roll intro");
		string tap = BBConfigManager.instance.stringForKey("tap to roll");
		BBPopupController.instance.popupSingleButton(intro, tap, "firstTap", gameObject, true);
	}
	
	public override void firstTap() {
		rollWithNumberOfDice(diceCount, BBConstants.BBDICE_COLOR.BBDICE_COLOR_BLUE.ToString(), "rollComplete");
	}
	
	public override void rollComplete() {
		string txt, btn;
		// Dice of 3 and 5 with a stat of 4 give an outcome of 12. The rollTotal set later in
		// notifyDelegate stays 8.
		int rollVal = diceResultsTotal + statItem.quantity;
		txt = BBConfigManager.instance.stringForKey("difficulty roll final");
		rollInfo["outcome"] = rollVal;
		btn = BBConfigManager.instance.stringForKey("difficulty roll ok");
		txt = txt.Replace("<insert>", ""+diceResultsTotal);
		txt = txt.Replace("<insert2>", ""+statItem.quantity);
		txt = txt.Replace("<insert3>", ""+rollVal);
		BBPopupController.instance.popupSingleButton(txt, btn, "finalTap", gameObject, true);
	}
}
