using UnityEngine;
using System.Collections;

/// <summary>
/// The base roll flow is: set up the sheet, show the first popup, throw the dice, show the result
/// popup, then notify the delegate and destroy itself. Subclasses override single steps.
/// </summary>
public class BBGenericRollController : MonoBehaviour
{
	public BBGameController gameController;
	public BBDiceThrower diceThrower;
	public BBRollLink rollLink;
	public BBRollSheetController rollSheetController;
	public string diceRollDidFinishAction;
	public string completionAction;
	public GameObject completionDelegate;

	public int diceCount = 6;
	protected ArrayList diceResults = new ArrayList();
	protected Hashtable rollInfo = new Hashtable();

	protected int quickDiceCount;							// Helper-when quickdice is on we have to store this externally.
	protected int diceResultsTotal;						// Total of the dice value we got.
	protected int diceResultsBiggest;					// Biggest value we got.

	public void setLink(BBRollLink aLink){
		rollLink = aLink;
	}

	public void setDiceThrower(BBDiceThrower thrower){
		diceThrower = thrower;
	}
	
	public void setRollSheetController(BBRollSheetController controller){
		rollSheetController = controller;
	}

	public void setCompletionDelegate(GameObject delegateObject){
		completionDelegate = delegateObject;
	}

	public void setCompletionAction(string action){
		completionAction = action;
	}

	public void setGameController(BBGameController controller){
		gameController = controller;
	}

	public virtual void setupRollSheet() {
		rollSheetController.reset();
		string icon = BBConfigManager.instance.atlasKeyForKey("randomSheetIcon");
		rollSheetController.showBase(BBConfigManager.instance.stringForKey("roll note"), icon); 
		rollSheetController.showTitle(BBConfigManager.instance.stringForKey("roll title"));
	}

	public virtual void startRoll() {
		setupRollSheet();
		// diceCount is set from the link after setupRollSheet, so setupRollSheet still sees the
		// previous value.
		diceCount = rollLink.diceCount;
		showFirstStatus();
		rollSheetController.slideIn();
	}
	
	public virtual void showFirstStatus() {
		string intro = BBConfigManager.instance.stringForKey("roll intro");
		string tap = BBConfigManager.instance.stringForKey("tap to roll");
		BBPopupController.instance.popupSingleButton(intro, tap, "firstTap", gameObject, true);
	}
	
	public virtual void firstTap() {
		rollWithNumberOfDice(diceCount, BBConstants.BBDICE_COLOR.BBDICE_COLOR_GREEN.ToString(), "rollComplete");
	}
	
	public virtual void rollComplete() {
		string txt = BBConfigManager.instance.stringForKey("roll final");
		string btn = BBConfigManager.instance.stringForKey("roll finish");
		txt = txt.Replace("<insert>", ""+diceResultsTotal);
		BBPopupController.instance.popupSingleButton(txt, btn, "finalTap", gameObject, true);
	}
	
	public virtual void finalTap() {
		// The delegate is notified before Destroy. Destroy takes effect at the end of the frame,
		// so the slide-out call still runs.
		cleanupDice();
		notifyDelegate();
		
		rollSheetController.slideOut();
		Destroy(gameObject);
	}

	public void cleanupDice(){
		diceThrower.reset();
	}
	
	public virtual void notifyDelegate(){
		if (completionDelegate == null) {
			return;
		}
		
		// rollTotal goes into the same rollInfo that subclasses may already have filled, for
		// example with outcome.
		rollInfo["rollTotal"] = diceResultsTotal;
		completionDelegate.SendMessage(completionAction, rollInfo);
	}
	
	public ArrayList randomDiceValues(int diceCount) {
		ArrayList result = new ArrayList();
		for (int i = 0; i < diceCount; i++) {
			// This call is exclusive, so the 7 is rejected.
			int dieValue = Random.Range(1,7); 
			result.Add(dieValue);
		}
		return result;
	}

	public virtual void rollWithNumberOfDice(int diceCount, string colorKey, string action) {

		cleanupDice();
		diceRollDidFinishAction = action;

		// For game testing, this will just roll dice values immediately.
		if (PlayerPrefs.GetInt("BBQuickdiceOn",0) == 1){
			quickDiceCount = diceCount;
			// quickdiceRoll is invoked by name, so renaming it breaks quick dice.
			Invoke("quickdiceRoll", 0.25f);
			return;
		}

		// The cap applies only to thrown dice. The quick-dice path above returns first with the
		// count unchanged.
		if (diceCount > 6){
			diceCount = 6;
		}

		diceThrower.setDiceColorKey(colorKey);
		diceThrower.rollDelegate = gameObject;
		diceThrower.delegateMessage = "rollDidFinishWithValues";
		diceThrower.throwDice(diceCount);
	}

	public void quickdiceRoll(){
		rollDidFinishWithValues(randomDiceValues(quickDiceCount));
	}

	public virtual void rollDidFinishWithValues(ArrayList rolledResults) {

		// May be external dice.
		diceResults.Clear();
		diceResultsTotal = 0;

		int countSix = 0;
		int countOne = 0;

		diceResultsBiggest = 0;
		// Each entry must be a boxed int, because the foreach casts it.
		foreach (int val in rolledResults) {
			diceResults.Add(val);
			diceResultsTotal += val;
			if (val == 6){
				countSix++;
			}
			if (val == 1){
				countOne++;
			}
			if (val > diceResultsBiggest){
				diceResultsBiggest = val;
			}
		}

		// Achievements.
		if (countSix > 2){
			string ach = BBConfigManager.instance.stringForKey("luckyRollerAchievementGameID");
			BBAchievementController.instance.gainAchievementWithID(ach, true);
		}
		if (countOne > 2){
			string ach = BBConfigManager.instance.stringForKey("unluckyRollerAchievementGameID");
			BBAchievementController.instance.gainAchievementWithID(ach, true);
		}
		
		// Sort then Reverse gives descending order, so 2, 6, 4 becomes 6, 4, 2.
		diceResults.Sort();
		diceResults.Reverse();

		// Gives us the opportunity to set the dice values to the dice sprites.
		// Does reading from diceResults, does not cause circular reference.
		reportValuesToSheet();

		// If we do have achievements to show, like jailRock, we just show them here.
		// This has the side effect of making i so you don't have to tap twice.
		if (BBAchievementController.instance.hasAchievementsToShow()){
			BBAchievementController.instance.showPopupWithDelegate(gameObject, "completeRoll");
		} else {
			completeRoll();
		}

	}

	// Due to recapping, we need to do this in a method.
	public void completeRoll(){
		if (diceRollDidFinishAction != null) {
			gameObject.SendMessage(diceRollDidFinishAction, SendMessageOptions.DontRequireReceiver);
		}
		// Cleared so that a second completeRoll sends nothing.
		diceRollDidFinishAction = null;
	}

	// Child classes may need to override this to set other information.
	public virtual void reportValuesToSheet(){
		rollSheetController.setDiceValues(diceResults);
	}

}
