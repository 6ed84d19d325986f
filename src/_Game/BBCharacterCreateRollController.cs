/*
 * Walks a new player through character creation as a chain of popups. Each popup button names the
 * next method to run on this GameObject: name entry, a life roll, then either a talent roll or a
 * fixed novice talent, and finally a rebuilt character and a scene load. Dice go through the
 * inherited rollWithNumberOfDice, which sends the named completion method once diceResults and
 * diceResultsTotal are filled. The difficulty stored in PlayerPrefs sets the dice counts, base
 * values and bookmark count. createSheet shows each result as it arrives.
 */
using UnityEngine;
using System.Collections;

public class BBCharacterCreateRollController : BBGenericRollController
{
	public BBCharacterCreateSheetController createSheet;
	public string sceneToLoad = "GamePage";
	
	int lifeTotal;
	int talentTotal;
	string nameValue;	// player name.
	
	/// <summary>
	/// The sheet is cleared and slid in alongside the first popup, so values from any earlier run
	/// are blanked before it appears.
	/// </summary>
	public override void startRoll(){
		showFirstPopup();
		createSheet.reset();
		createSheet.showBase();
		createSheet.slideIn();
	}

	public void showFirstPopup(){
		string txt = BBConfigManager.instance.stringForKey("character create intro");
		string btn = BBConfigManager.instance.stringForKey("character create name");
		BBPopupController.instance.popupSingleButton(txt, btn, "createName", gameObject, true);
	}

	public void createName() {
		string topText = "Type in your name:";
		string btnText = "all done!";
		string action = "setCharacterName";
		BBPopupController.instance.popupTextInput(topText, btnText, action, gameObject);
	}
	
	public void setCharacterName(string inputString) {

		// An empty entry gets a random name from the comma-separated config list. The int form of
		// Random.Range excludes its upper bound, so three names give index 0, 1 or 2. The fallback
		// string has no comma, so it splits into a list of one name.
		if (inputString.Length == 0){
			string nameString = BBConfigManager.instance.stringForKey("unity default names");
			if (nameString == null || nameString.Length == 0){
				nameString = "The Wanderer";
				Debug.Log("Cannot find config setting: unity default names");
			}
			string[] names = nameString.Split(","[0]);
			int roll = Random.Range(0, names.Length);
			inputString = names[roll];
		}

		nameValue = inputString;
		createSheet.characterName.setContent(inputString);
		setupLifeRoll();
	}
	
	public void setupLifeRoll() {
		string txt = BBConfigManager.instance.stringForKey("character create life");
		string btn = BBConfigManager.instance.stringForKey("tap to roll");
		BBPopupController.instance.popupSingleButton(txt, btn, "rollForLife", gameObject, true);
	}
	
	/// <summary>
	/// Classic life is 4 dice plus 24, giving 28 to 48. Novice life is 2 dice plus 36, giving 38 to
	/// 48. The base is added in lifeRollComplete.
	/// </summary>
	public void rollForLife() {
		int diceCount = 4;
		if (PlayerPrefs.GetString("BBCharacterCreateDifficulty", "DifficultyLevelClassic") == "DifficultyLevelNovice"){
			diceCount = 2;
		}
		rollWithNumberOfDice(diceCount, BBConstants.BBDICE_COLOR.BBDICE_COLOR_BLACK.ToString(), "lifeRollComplete");
	}
	
	/// <summary>
	/// Left empty so the base dice handler does not push values to rollSheetController. This sheet
	/// gets its dice faces from setVitDice and setFitDice in the completion methods instead.
	/// </summary>
	public override void reportValuesToSheet(){
	}
	
	public void lifeRollComplete() {
		int baseLife = 24;
		if (PlayerPrefs.GetString("BBCharacterCreateDifficulty", "DifficultyLevelClassic") == "DifficultyLevelNovice"){
			baseLife = 36;
		}
		lifeTotal = diceResultsTotal + baseLife;
		createSheet.lifeValue.setContent("" + lifeTotal);
		createSheet.vitBase.setContent("" + baseLife + "+");
		createSheet.setVitDice(diceResults);
		
		// Novice skips the talent roll and goes straight to finishing.
		if (PlayerPrefs.GetString("BBCharacterCreateDifficulty", "DifficultyLevelClassic") == "DifficultyLevelNovice"){
			applyNoviceFitness();
		} else {
			setupTalentRoll();
		}
	}
	
	public void applyNoviceFitness(){
		createSheet.noviceFitBase.setContent(BBConfigManager.instance.stringForKey("novice fitness note"));
		// The fixed 12 equals the best classic talent result, 6 plus a single die showing 6.
		createSheet.talentValue.setContent("12");
		talentTotal = 12;
		finishCharacterCreate();
	}
	
	public void setupTalentRoll() {
		string txt = BBConfigManager.instance.stringForKey("character create talent");
		string btn = BBConfigManager.instance.stringForKey("tap to roll");
		BBPopupController.instance.popupSingleButton(txt, btn, "rollForTalent", gameObject, true);
	}
	
	public void rollForTalent() {
		int diceCount = 1;
		rollWithNumberOfDice(diceCount, BBConstants.BBDICE_COLOR.BBDICE_COLOR_BLACK.ToString(), "talentRollComplete");
	}
	
	public void talentRollComplete() {
		int talentBase = 6;
		// One die plus 6 gives a talent between 7 and 12.
		talentTotal = diceResultsTotal + talentBase;
		createSheet.talentValue.setContent("" + talentTotal);
		createSheet.fitBase.setContent("" + talentBase + "+");
		createSheet.setFitDice(diceResults);
		
		finishCharacterCreate();
	}
	
	public void finishCharacterCreate() {
		
		// A fresh book replaces the current one, and the character and saves are cleared before
		// any stat is added, so the IDs looked up below come from the new book.
		string gameBookPrefix = BBConfigManager.instance.stringForKey("gamebookPrefix");
		BBBook newBook = new BBBook(gameBookPrefix);
		gameController.book = newBook;
		gameController.resetCharacter();
		gameController.saveGameController.clearSaves();
		
		string lifeID = gameIDforType("lifeStat", newBook);
		string talentID = gameIDforType("talentStat", newBook);
		// Life and talent go in at their rolled totals. gameIDforType returns null when the book
		// has no object of that type.
		gameController.character.pickupItemWithID(lifeID, lifeTotal, lifeTotal);
		gameController.character.pickupItemWithID(talentID, talentTotal, talentTotal);
		gameController.character.pickupItemWithID("CharacterFullyCreated", 1, 0);
		
		string attackID = gameIDforType("attackStat", newBook);
		string defendID = gameIDforType("defendStat", newBook);
		
		// get cheater game ID.
		string cheaterName = BBConfigManager.instance.stringForKey("cheaterName");
		// A match with the configured name sets a PlayerPrefs flag that persists. Nothing here
		// clears it.
		if (nameValue == cheaterName){
			PlayerPrefs.SetInt("BBCheaterCheater",1);
		}
		
		BBInventoryItem newItem = new BBInventoryItem("playerName", "playerName", nameValue, 1, 0);
		gameController.character.pickupItem(newItem);
		
		gameController.character.pickupItemWithID(defendID, 1, 6);
		gameController.character.pickupItemWithID(attackID, 1, 6);
		
		// The classic count is the default, and bookworm or novice replaces it. The difficulty
		// string itself is then stored as an item ID.
		int bookMarkCount = BBConfigManager.instance.intForKey("classicBookmarkCount");
		if (PlayerPrefs.GetString("BBCharacterCreateDifficulty", "DifficultyLevelClassic") == "DifficultyLevelBookworm"){
			bookMarkCount = BBConfigManager.instance.intForKey("bookwormBookmarkCount");
		}
		if (PlayerPrefs.GetString("BBCharacterCreateDifficulty", "DifficultyLevelClassic") == "DifficultyLevelNovice"){
			bookMarkCount = BBConfigManager.instance.intForKey("noviceBookmarkCount");
		}
		BBInventoryItem bookmarkItem = new BBInventoryItem("bookmark", "bookmark", BBConfigManager.instance.stringForKey("bookmark item name"), bookMarkCount, 0);
		gameController.character.pickupItem(bookmarkItem);
		gameController.character.pickupItemWithID(PlayerPrefs.GetString("BBCharacterCreateDifficulty", "DifficultyLevelClassic"), 1, 0);
		
		BBMetricsController.logEvent("Character_Difficulty", "difficulty", PlayerPrefs.GetString("BBCharacterCreateDifficulty", "DifficultyLevelClassic"));
		
		gameController.nonGameBook = false;
		
		// These values aren't set until character has been created once.
		gameController.changeSection(1);
		
		// Attack and defend are read back from the inventory after changeSection(1) rather than
		// reusing the quantities passed above. The same goes for the names of the equipped melee
		// and armour items.
		BBInventoryItem attackItem = gameController.character.inventoryItem(attackID);
		BBInventoryItem defendItem = gameController.character.inventoryItem(defendID);
		createSheet.offValue.setContent("" + attackItem.quantity);
		createSheet.defValue.setContent("" + defendItem.quantity);
		
		BBInventoryItem meleeItem = gameController.character.equippedItemOfType("melee");
		BBInventoryItem armourItem = gameController.character.equippedItemOfType("armour");
		createSheet.offBase.setContent(meleeItem.name);
		createSheet.defBase.setContent(armourItem.name);
		
		string welcomeString = BBConfigManager.instance.stringForKey("character create welcome");
		// The welcome text's <insert> placeholder becomes the player's name.
		welcomeString = welcomeString.Replace("<insert>", nameValue);
		string buttonString = BBConfigManager.instance.stringForKey("character create start");
		BBPopupController.instance.popupSingleButton(welcomeString, buttonString, "loadGame", gameObject, true);
		
	}
	
	public void loadGame(){
		// BBSoundFX listens for this notification: it fades the combat music out and the
		// background music in.
		BBNotificationServer.instance.postNotification("BBCrossfadeToBackground");
		
		// Turn off our alternative game boko setting.
		BBGameController.instance.nonGameBook = false;
		
		BBSceneLoadController sceneController = FindObjectOfType(typeof(BBSceneLoadController)) as BBSceneLoadController;
		sceneController.loadLevelInBackground(sceneToLoad);
	}
	
	/// <summary>
	/// Returns the gameID of the first book object of the given type, or null when there is none.
	/// </summary>
	string gameIDforType(string itemType, BBBook book){
		ArrayList items = book.gameObjectsOfType(itemType);
		if (items.Count == 0) {
			Debug.Log("CANNOT FIND ITEMS OF TYPE "+itemType);
			return null;
		}
		
		Hashtable item = items[0] as Hashtable;
		return item["gameID"] as string;
	}
}
