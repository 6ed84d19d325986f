/*
 * Runs one turn-based combat encounter. It builds combatants from the roll link's record and hands
 * them to a BBCombatRound, which orders the attack and defend rolls, then shows each step through
 * the combat sheet and multi-button popups. Each popup button carries an action string that
 * matches a public method here (roll, rollFitness, startNextSide, finalTap and others), so control
 * moves from the popup to roll, then the dice callback, then rollDidFinish, then either the next
 * roll's popup or showSideResult and startNextSide. An optional fitness check gives the player a
 * +1 or -1 bonus for one side. The combat options window temporarily writes combat values into the
 * character's stats, and finalTap destroys this object once the encounter ends in a win, loss or
 * draw.
 */
using UnityEngine;
using System;
using System.Collections;

public class BBCombatRollController : BBGenericRollController
{
	// PROPERTIES
	public BBCombatSheetController combatSheet;
	public BBRollSheetController fitnessSheet;
	
	// protected
	protected BBCombatant player;
	protected BBCombatant proxy;
	protected BBCombatant enemy1;
	protected BBCombatant enemy2;
	/// <summary>
	/// Inventory item the proxy was built from; applyResultsToCharacter writes the proxy's
	/// remaining life back into its quantity.
	/// </summary>
	protected BBInventoryItem proxyItem;
	
	protected BBCombatRound round;
	/// <summary>
	/// Starts at 1 and grows by one each time every side of the round has been used up.
	/// </summary>
	protected int roundCount;
	/// <summary>
	/// Defaults to 999 unless the record has a "rounds" entry; once roundCount passes it, the
	/// combat is a draw.
	/// </summary>
	protected int maxRoundCount;
	
	protected int rollCount;
	
	// saving combat options
	protected int playerLifeSave;
	/// <summary>
	/// Holds the fitness stat's pre-bonus quantity from before the options window opened, restored
	/// by optionsDidClose.
	/// </summary>
	protected int playerFitSave;
	
	protected string attackStatID;
	
	/// <summary>
	/// Allows one fitness check per side; startNextSide clears it, and setupNextRoll offers the
	/// fitness button only while it is false.
	/// </summary>
	protected bool didCheckFitness;
	
	// FIT CHEAT
	protected bool fitnessDidPass;
	/// <summary>
	/// Tells reportValuesToSheet to send dice values to the fitness sheet instead of the combat
	/// panels.
	/// </summary>
	protected bool fitnessRoll;
	
	public bool optionsAreOpen;
	
	// dice color
	protected string diceColorKey = BBConstants.BBDICE_COLOR.BBDICE_COLOR_RED.ToString();
	
	// QUICK DICE (true by default):
	public bool quickDice = true;
	
	// popup vars
	protected String popupContent;
	/// <summary>
	/// Parallel to buttonActions: the label at index i goes with the action at index i, so both
	/// lists must always be changed together.
	/// </summary>
	protected ArrayList buttonLabels = new ArrayList();
	protected ArrayList buttonActions = new ArrayList();
	
	// DECEIT!!
	protected ArrayList uncheatResults = new ArrayList();
	
	// METHODS:
	public override void setupRollSheet() {
		// The sheet is reset before the combatants are assigned, and the views are placed only
		// after the assignments, because placement reads those fields.
		combatSheet.reset();
		
		combatSheet.player = player;
		combatSheet.proxy = proxy;
		combatSheet.enemy1 = enemy1;
		combatSheet.enemy2 = enemy2;
		
		combatSheet.showBase();
		combatSheet.placeCombatantViews();
	}
	
	/// <summary>
	/// Notifies the delegate before the sheet slides out and this object is destroyed, so no
	/// further popup callbacks reach it.
	/// </summary>
	public override void finalTap() {
		cleanupDice();
		notifyDelegate();
		
		combatSheet.slideOut();
		UnityEngine.GameObject.Destroy(this.gameObject);
	}
	
	/// <summary>
	/// resetCombat must run first, because setupRollSheet and the intro popup read the combatants
	/// it creates.
	/// </summary>
	public override void startRoll() {
		resetCombat();
		setupRollSheet();
		
		showFirstStatus();
		
		combatSheet.slideIn();
	}
	
	/// <summary>
	/// Looks up a config string and replaces every "&lt;insert&gt;" with the given text, for
	/// example "&lt;insert&gt; attacks!" with "Orc" gives "Orc attacks!".
	/// </summary>
	public String configWithInsert(String configKey, String insertContent) {
		String configText = BBConfigManager.instance.stringForKey(configKey);
		return configText.Replace("<insert>", insertContent);
	}
	
	/// <summary>
	/// The current side's last roll decides the panel: the player or proxy rolling goes to the
	/// player panel, and any other roller goes to the enemy panel.
	/// </summary>
	public override void reportValuesToSheet() {
		if (fitnessRoll)
			fitnessSheet.setDiceValues(diceResults);
		else {
			BBCombatSide cSide = round.currentSide;
			BBCombatRoll cRoll = cSide.lastRoll();
			if ((cRoll.roller==player) || (cRoll.roller==proxy))
				combatSheet.setPlayerDiceResults(diceResults);
			else
				combatSheet.setEnemyDiceResults(diceResults);
		}
	}
	
	/// <summary>
	/// The fitness button is offered only when there is no proxy; the options button is always
	/// offered.
	/// </summary>
	public override void showFirstStatus() {
		popupContent = configWithInsert("combat roll intro", enemy1.combatantName);
		
		resetPopup();
		addButton(BBConfigManager.instance.stringForKey("combat roll attack"), "roll");
		if (proxy==null) {
			addFitnessButton();
		}
		addCombatOptionsButton();
		
		showPopup();
	}
	
	/// <summary>
	/// round.rollNext makes the logical roll first, so the visual dice below can use that roll's
	/// dice count.
	/// </summary>
	public void roll() {
		rollCount++;
		round.rollNext();
		if (player!=null)
			player.attackBonus = 1;
		
		fitnessRoll = false;
		rollTheDice();
	}
	
	public void rollTheDice(){
		BBCombatSide cSide = round.currentSide;
		BBCombatRoll cRoll = cSide.lastRoll();
		rollWithNumberOfDice(cRoll.dice, diceColorKey, "diceDidFinishRolling");
	}
	
	/// <summary>
	/// The animated dice values replace the logical results through forceResults, so what the
	/// player sees is what gets scored.
	/// </summary>
	public void diceDidFinishRolling() {
		BBCombatSide cSide = round.currentSide;
		BBCombatRoll cRoll = cSide.lastRoll();
		cRoll.forceResults(diceResults);
		
		rollDidFinish();
	}
	
	public void fitnessDiceDidFinishRolling() {
		
	}
	
	/// <summary>
	/// Skips the animation: the logical results already held by the roll are reported as if the
	/// dice had landed on them.
	/// </summary>
	public void rollDidFinishQuick() {
		BBCombatSide cSide = round.currentSide;
		BBCombatRoll cRoll = cSide.lastRoll();

		diceRollDidFinishAction = "diceDidFinishRolling";
		rollDidFinishWithValues(cRoll.results);
	}
	
	// called when the dice stop throwing
	public void rollDidFinish() {
		// A side is complete only after both its attack and its defend roll, so the first roll of
		// a side always leads to setupNextRoll.
		BBCombatSide cSide = round.currentSide;
		
		if (cSide.isComplete()) {
			showSideResult();
		} else {
			combatSheet.playerDiceResults.updateDice();
			combatSheet.enemyDiceResults.updateDice();
			setupNextRoll();
		}
	}
	
	/// <summary>
	/// Damage is applied and stats refreshed before the end check, so a combatant knocked below 1
	/// life is seen by checkCombatOver.
	/// </summary>
	public void showSideResult() {
		resetPopup();
		
		BBCombatSide cSide = round.currentSide;
		cSide.applyDamage();
		combatSheet.updateStats();
		
		// Both panels highlight the die the attack roll resolved on.
		combatSheet.playerDiceResults.bigIndex = cSide.attackRoll.resolutionDiceIndex;
		combatSheet.playerDiceResults.updateDice();
		combatSheet.enemyDiceResults.bigIndex = cSide.attackRoll.resolutionDiceIndex;
		combatSheet.enemyDiceResults.updateDice();
		
		//CALL THIS FIRST, BECAUSE POPUP IS SET HERE:
		if (checkCombatOver())
			return;
		
		BBCombatant cDefender = cSide.defender;
		if (cSide.didHit) {
			setPopupContentHitWithCombatant(cDefender, cSide.damage());
		} else {
			setPopupContentMissWithCombatant(cDefender);
		}
		
		addButton(BBConfigManager.instance.stringForKey("roll continue"), "startNextSide");

		showPopup();
	}
	
	/// <summary>
	/// Clears the per-side fitness bonuses. A null side means every side of the round is used up,
	/// so the round is rebuilt and counted; passing maxRoundCount triggers a draw after a short
	/// delay instead of the next roll.
	/// </summary>
	public void startNextSide() {
		if (player!=null) {
			player.attackBonus = 0;
			player.defendBonus = 0;
		}
		didCheckFitness = false;
		combatSheet.hideFitnessBonus();
		
		combatSheet.clearDice();
		
		BBCombatSide cSide = round.sideForNextRoll();
		if (cSide==null) {
			round.resetRound();
			roundCount++;
			if (roundCount>maxRoundCount) {
				Invoke("drawCombat", 0.4f);
				return;
			}
		}
		Invoke("delayedSetupNextRoll", 0.4f);
	}
	
	// POPUP STUFF
	public void showPopup() {
		// The popup is given this gameObject together with the action names, matching the action
		// strings to this controller's methods.
		BBPopupController.instance.popupMultiButton(popupContent, buttonLabels, buttonActions, gameObject, true);
	}
	
	/// <summary>
	/// The defender's own key is chosen: the player always gets "combat player hit", while a proxy
	/// or enemy gets the "defeated" text once its life is below 1. "&lt;insert&gt;" becomes the
	/// damage and "&lt;name&gt;" the defender's name in whichever text was chosen.
	/// </summary>
	public void setPopupContentHitWithCombatant(BBCombatant combatant, int damage) {
		if (combatant==player) {
			popupContent = configWithInsert("combat player hit", ""+damage);
		} else if (combatant==proxy) {
			if (proxy.life<1) {
				popupContent = BBConfigManager.instance.stringForKey("combat proxy defeated");
			} else {
				popupContent = BBConfigManager.instance.stringForKey("combat proxy hit");
			}
		} else {
			if (combatant.life<1) {
				popupContent = BBConfigManager.instance.stringForKey("combat enemy defeated");
			} else {
				popupContent = BBConfigManager.instance.stringForKey("combat enemy hit");
			}
		}
		popupContent = popupContent.Replace("<insert>", ""+damage);
		popupContent = popupContent.Replace("<name>", combatant.combatantName);
	}
	
	/// <summary>
	/// The player's miss text takes no name; proxy and enemy texts take the defender's name.
	/// </summary>
	public void setPopupContentMissWithCombatant(BBCombatant combatant) {
		if (combatant==player) {
			popupContent = BBConfigManager.instance.stringForKey("combat player miss");
		} else if (combatant==proxy) {
			popupContent = configWithInsert("combat proxy miss", combatant.combatantName);
		} else {
			popupContent = configWithInsert("combat enemy miss", combatant.combatantName);
		}
	}
	
	/// <summary>
	/// The player's attack text names the defender, while the proxy and enemy texts name the
	/// attacker; enemy attacks get a plain "combat roll" button instead of the attack label.
	/// </summary>
	public void setPopupContentForAttack(BBCombatSide combatSide) {
		if (combatSide.attacker==player) {
			popupContent = configWithInsert("combat roll player attack", combatSide.defender.combatantName);
			addAttackButton();
		} else if (combatSide.attacker==proxy) {
			popupContent = configWithInsert("combat roll proxy attack", combatSide.attacker.combatantName);
			addAttackButton();
		} else {
			popupContent = configWithInsert("combat roll enemy attack", combatSide.attacker.combatantName);
			addButton(BBConfigManager.instance.stringForKey("combat roll"), "roll");
		}
	}
	
	/// <summary>
	/// Each branch adds exactly one button, so an optional cheat button added afterwards always
	/// sits at index 1.
	/// </summary>
	public void setPopupContentForDefend(BBCombatSide combatSide) {
		if (combatSide.defender==player) {
			popupContent = BBConfigManager.instance.stringForKey("combat roll player defend");
			addButton(BBConfigManager.instance.stringForKey("combat roll defend"), "roll");
		} else if (combatSide.defender==proxy) {
			popupContent=configWithInsert("combat roll proxy defend", combatSide.defender.combatantName);
			addButton(BBConfigManager.instance.stringForKey("combat roll defend"), "roll");
		} else {
			popupContent = configWithInsert("combat roll enemy defend", combatSide.defender.combatantName);
			addButton(BBConfigManager.instance.stringForKey("combat roll"), "roll");
		}
	}
	
	// popupMultiButton stuff
	public void resetPopup() {
		// Called before each new popup is built, so earlier buttons do not carry over.
		buttonLabels.Clear();
		buttonActions.Clear();
	}
	public void addButton(string buttonLabel, string buttonAction) {
		buttonLabels.Add(buttonLabel);
		buttonActions.Add(buttonAction);
	}
	
	public void addAttackButton() {
		addButton(BBConfigManager.instance.stringForKey("combat roll attack"), "roll");
	}
	public void addFitnessButton() {
		addButton(BBConfigManager.instance.stringForKey("combat roll fitness"), "rollFitness");
	}
	public void addCombatOptionsButton() {
		addButton(BBConfigManager.instance.stringForKey("combat roll options"), "showCombatOptions");
	}
	
	// FITNESS ROLL:
	public void rollFitness() {
		// Uses the character's first "talentStat" item for the label and icon, and falls back to
		// the generic "SheetIcon" key when no item-specific icon exists. The check always throws
		// two green dice.
		fitnessSheet.reset();
		
		BBInventoryItem fitnessItem = gameController.character.firstItemOfType("talentStat");
		
		string desc = BBConfigManager.instance.stringForKey("skill roll note");
		
		string atlasKey = BBConfigManager.instance.atlasKeyForKey(fitnessItem.gameID + "SheetIcon");
		
		if (atlasKey == null) {
			atlasKey = BBConfigManager.instance.atlasKeyForKey("SheetIcon");
		}
		
		fitnessSheet.showBase(desc, atlasKey);
		fitnessSheet.showSkill(fitnessItem.name.ToUpper(), player.fitness);
		
		fitnessSheet.slideIn();
		
		fitnessRoll = true;
		
		int numDice = 2;
		rollWithNumberOfDice(numDice, BBConstants.BBDICE_COLOR.BBDICE_COLOR_GREEN.ToString(), "fitnessDidFinish");
	}
	
	/// <summary>
	/// Passes only when the total is strictly below fitness: with fitness 8, a total of 5 gives +1
	/// attack and defend, while a total of 8 gives -1. Fitness then drops by one, so each later
	/// check is harder.
	/// </summary>
	public void fitnessDidFinish() {
		resetPopup();
		
		String result = ""+diceResultsTotal;
		
		if (diceResultsTotal < player.fitness) {
			popupContent = configWithInsert("combat fitness pass", result);
			
			player.attackBonus = 1;
			player.defendBonus = 1;
			fitnessDidPass = true;
		} else {
			popupContent = configWithInsert("combat fitness fail", result);
			
			player.attackBonus = -1;
			player.defendBonus = -1;
			
			fitnessDidPass = false;
		}
		
		didCheckFitness = true;
		
		addButton(BBConfigManager.instance.stringForKey("roll continue"), "clearFitness");
		
		player.fitness--;
		
		showPopup();
	}
	
	/// <summary>
	/// Stats are refreshed so the bonus shows, and the next roll's popup waits until the fitness
	/// sheet has had time to slide out.
	/// </summary>
	public void clearFitness() {
		combatSheet.updateStats();
		
		fitnessSheet.slideOut();
		Invoke("delayedSetupNextRoll", 0.35f);

	}
	
	public void delayedSetupNextRoll() {
		setupNextRoll();
	}
	
	/// <summary>
	/// The attack step colours the dice red for the player or proxy and orange for enemies; the
	/// defend step colours them black, or blue for an enemy defender. In cheat mode the extra
	/// button lands at index 1, which cheatToWin, cheatToLose and uncheat overwrite in place.
	/// </summary>
	public virtual void setupNextRoll() {
		resetPopup();
		
		BBCombatSide cSide = round.sideForNextRoll();
		
		if (cSide.didAttack==false) {
			
			diceColorKey = BBConstants.BBDICE_COLOR.BBDICE_COLOR_RED.ToString();
			if ((cSide.attacker==enemy1)||(cSide.attacker==enemy2))
				diceColorKey = BBConstants.BBDICE_COLOR.BBDICE_COLOR_ORANGE.ToString();
			
			setPopupContentForAttack(cSide);
			
			combatSheet.moveWindowTo(cSide.attacker);
			
			if (!didCheckFitness) {
				if ((cSide.attacker==player)||(cSide.defender==player)) {
					addFitnessButton();
				}
			}
			
			addCombatOptionsButton();
		} else {
			
			diceColorKey = BBConstants.BBDICE_COLOR.BBDICE_COLOR_BLACK.ToString();
			if ((cSide.defender==enemy1)||(cSide.defender==enemy2))
				diceColorKey = BBConstants.BBDICE_COLOR.BBDICE_COLOR_BLUE.ToString();
			
			setPopupContentForDefend(cSide);
			combatSheet.moveWindowTo(cSide.defender);
			// CHEAT CHEATS:
			if ((PlayerPrefs.GetInt("BBCheatModeOn", 0) == 1)||
				(BBConfigManager.instance.boolForKey("unityEditorCheating"))) {
				addButton(BBConfigManager.instance.stringForKey("cheat to win"), "cheatToWin");
			}
		}

		showPopup();
		
		// The bonus sprite stays visible for every roll of a side after a fitness check.
		if (didCheckFitness) {
			combatSheet.showFitnessBonus(fitnessDidPass);
		}

	}
	
	/// <summary>
	/// Checks run in order: round limit, dead player, dead proxy when there is no player, then
	/// enemies. enemy1 dead with enemy2 still alive keeps the fight going, and a dead proxy
	/// alongside a living player does not end it.
	/// </summary>
	public bool checkCombatOver() {
		if (roundCount>maxRoundCount) {
			drawCombat();
			return true;
			
		}
		if ((player!=null)&&
			(player.life<1)) {
			loseCombat();
			return true;
		}
		
		if ((player==null)&&(proxy.life<1)) {
			loseCombat();
			return true;
		}
		
		if ((enemy1.life<1)&&(enemy2==null)) {
			winCombat();
			return true;
		}
		
		if ((enemy1.life<1)&&(enemy2.life<1)) {
			winCombat();
			return true;
		}
		return false;
	}
	
	// win/lose/draw
	public void winCombat() {
		// Relies on showSideResult having already cleared the buttons, and names the current
		// side's defender as the one beaten.
		rollInfo["outcome"] = "WIN";
		
		BBCombatSide cSide = round.currentSide;
		BBCombatant cDefender = cSide.defender;
		
		popupContent = configWithInsert("combat win", cDefender.combatantName);
		
		addButton(BBConfigManager.instance.stringForKey("roll continue"), "finalTap");
		showPopup();
		applyResultsToCharacter();
	}
	
	/// <summary>
	/// The winner shown is the current attacker, unless that is null or the player, in which case
	/// enemy1 is named.
	/// </summary>
	public void loseCombat() {
		rollInfo["outcome"] = "LOSE";
		
		BBCombatSide cSide = round.currentSide;
		
		BBCombatant cWinner = cSide.attacker;
		if ((cWinner==null)||(cWinner==player))
			cWinner = enemy1;
		
		popupContent = configWithInsert("combat lose", cWinner.combatantName);
		
		addButton(BBConfigManager.instance.stringForKey("roll continue"), "finalTap");
		showPopup();
		applyResultsToCharacter();
		
		combatSheet.updateStats();
	}
	
	/// <summary>
	/// Unlike win and lose, this clears the buttons itself, because startNextSide can invoke it
	/// directly without an earlier resetPopup.
	/// </summary>
	public void drawCombat() {
		resetPopup();
		rollInfo["outcome"] = "DRAW";
		
		BBCombatSide cSide = round.currentSide;
		
		BBCombatant cDefender = cSide.defender;
		
		popupContent = configWithInsert("combat draw", cDefender.combatantName);
		
		addButton(BBConfigManager.instance.stringForKey("roll continue"), "finalTap");
		showPopup();
		applyResultsToCharacter();
	}
	
	//apply...
	public void applyResultsToCharacter() {
		// The player's combat life becomes the character's life stat, clamped at 0; a proxy's life
		// goes to its own item.
		BBInventoryItem lifeItem = gameController.character.firstItemOfType("lifeStat");
		if (player!=null)
			lifeItem.resetQuantity(player.life);
		if (lifeItem.quantity<0) lifeItem.resetQuantity(0);
		
		// PROXYAPPLYING
		if (proxy==null) {
			return;
		} else {
			proxyItem.resetQuantity(proxy.life);
			return;
		}
	}
	
	/// <summary>
	/// Rebuilds the player combatant from the character's current stats and redraws the sheet.
	/// </summary>
	public void updatePlayerStandin() {
		if (player!=null)
			player.updateWithCharacter(gameController.character);
		combatSheet.updateStats();
	}
	
	/// <summary>
	/// Reads record keys: "noPlayer" (any value skips creating the player), "attackID" (the stat
	/// used as attack dice), "enemyID" (a list of one or two enemy IDs), "proxies" (the first
	/// listed item with quantity above 0 becomes the proxy) and "rounds". The fields are only
	/// assigned here, never cleared.
	/// </summary>
	public void resetCombat() {
		if (rollLink.record["noPlayer"]==null) {
			player = new BBCombatant(gameController.character);
			if (rollLink.record["attackID"]!=null) {
				attackStatID = rollLink.record["attackID"] as string;
				BBInventoryItem attackItem = gameController.character.inventoryItem(attackStatID);
				player.attack = attackItem.quantity;
			}
		}
		
		BBBook book = gameController.book;
		
		ArrayList enemyStrings = rollLink.record["enemyID"] as ArrayList;
		
		Hashtable enemyObj = book.gameObjectWithID(enemyStrings[0] as string);
		enemy1 = new BBCombatant(enemyObj);
		
		if (enemyStrings.Count > 1) {
			enemyObj = book.gameObjectWithID(enemyStrings[1] as string);
			enemy2 = new BBCombatant(enemyObj);
		}
		
		// PROXIES
		ArrayList cProxies = rollLink.record["proxies"] as ArrayList;
		if (cProxies != null) {
			foreach(string proxyStringID in cProxies) {
				BBInventoryItem pItem = gameController.character.inventoryItem(proxyStringID);
				if ((pItem!=null)&&(pItem.quantity>0)) {
					proxy = new BBCombatant(pItem);
					proxyItem = pItem;
					break;
				}
			}
		}
		
		// ROUND
		
		roundCount = 1;
		maxRoundCount = 999;
		if (rollLink.record["rounds"]!=null){
			maxRoundCount = BBSystemHelper.intFromHashObject(rollLink.record["rounds"]);
		}
		
		round = new BBCombatRound();
		round.proxy = proxy;
		round.player = player;
		round.enemy1 = enemy1;
		round.enemy2 = enemy2;
		round.resetRound();
	}
	
	/// <summary>
	/// Six dice all showing 6.
	/// </summary>
	private ArrayList allSixes() {
		ArrayList sixes = new ArrayList();
		
		for (int i = 0; i < 6; i++) {
			sixes.Add(6);
		}
		
		return sixes;
	}
	
	/// <summary>
	/// A single die showing 1.
	/// </summary>
	private ArrayList oneList() {
		ArrayList one = new ArrayList();
		
		one.Add(1);
		
		return one;
	}
	
	/// <summary>
	/// Saves the real results first, then gives the player's side six sixes or the enemy's side a
	/// single 1.
	/// </summary>
	public void cheatToWin() {
		BBCombatSide cSide = round.currentSide;
		BBCombatRoll cRoll = cSide.lastRoll();
		
		uncheatResults.Clear();
		uncheatResults.AddRange(cRoll.results);
		
		if ((cRoll.roller==player)||(cRoll.roller==proxy)) {
			cRoll.forceResults(allSixes());
			combatSheet.setPlayerDiceResults(cRoll.results);
			combatSheet.playerDiceResults.updateDice();
		} else {
			cRoll.forceResults(oneList());
			combatSheet.setEnemyDiceResults(cRoll.results);
			combatSheet.enemyDiceResults.updateDice();
		}
		
		// Swaps the cheat button at index 1 so that repeated taps cycle through win, lose and the
		// restored real results.
		buttonLabels[1] = BBConfigManager.instance.stringForKey("cheat to lose");
		buttonActions[1] = "cheatToLose";
		
		Invoke("showPopup", 0.35f);
	}
	
	/// <summary>
	/// Does the reverse of cheatToWin: the player's side gets a single 1 and the enemy's side six
	/// sixes, while uncheatResults keeps the real values.
	/// </summary>
	public void cheatToLose() {
		BBCombatSide cSide = round.currentSide;
		BBCombatRoll cRoll = cSide.lastRoll();
		
		if ((cRoll.roller==player)||(cRoll.roller==proxy)) {
			cRoll.forceResults(oneList());
			combatSheet.setPlayerDiceResults(cRoll.results);
			combatSheet.playerDiceResults.updateDice();
		} else {
			cRoll.forceResults(allSixes());
			combatSheet.setEnemyDiceResults(cRoll.results);
			combatSheet.enemyDiceResults.updateDice();
		}
		
		buttonLabels[1] = BBConfigManager.instance.stringForKey("dont cheat");
		buttonActions[1] = "uncheat";
		
		Invoke("showPopup", 0.35f);
	}
	
	/// <summary>
	/// Puts back the results saved by cheatToWin and returns the button to its first state.
	/// </summary>
	public void uncheat() {
		BBCombatSide cSide = round.currentSide;
		BBCombatRoll cRoll = cSide.lastRoll();

		cRoll.forceResults(uncheatResults);
		
		if ((cRoll.roller==player)||(cRoll.roller==proxy)) {
			combatSheet.setPlayerDiceResults(cRoll.results);
			combatSheet.playerDiceResults.updateDice();
		} else {
			combatSheet.setEnemyDiceResults(cRoll.results);
			combatSheet.enemyDiceResults.updateDice();
		}
		
		buttonLabels[1] = BBConfigManager.instance.stringForKey("cheat to win");
		buttonActions[1] = "cheatToWin";
		
		Invoke("showPopup", 0.35f);
	}
	
	/// <summary>
	/// Reentry is ignored while the window is open. The character's life and fitness are saved,
	/// then overwritten with the combat values clamped at 0, so the options window shows them.
	/// </summary>
	public void showCombatOptions() {
		if (optionsAreOpen) {
			return;
		}
		optionsAreOpen = true;

		combatSheet.canPopupMenuNotice = false;

		BBInventoryItem lifeItem = gameController.character.firstItemOfType("lifeStat");		
		playerLifeSave = lifeItem.quantity;
		if (player!=null) {
			lifeItem.resetQuantity(player.life); if (lifeItem.quantity<0) lifeItem.resetQuantity(0);
		}
		
		BBInventoryItem fitItem = gameController.character.firstItemOfType("talentStat");	
		playerFitSave = fitItem.preBonusQuantity;
		if (player!=null) {
			fitItem.resetQuantity(player.fitness); if (fitItem.quantity<0) fitItem.resetQuantity(0);
		}
		
		BBPopupController.instance.popupCombatOptionsWindow(gameObject, "optionsDidClose");
	}
	
	/// <summary>
	/// updatePlayerStandin runs before the saved values are restored, so the combatant reads the
	/// character while it still holds the combat values and any change made in the window.
	/// </summary>
	public void optionsDidClose() {
		optionsAreOpen = false;
		combatSheet.canPopupMenuNotice = true;
		
		// NEW UPDATES
		updatePlayerStandin();
		
		// RESET STATS
		BBInventoryItem lifeItem = gameController.character.firstItemOfType("lifeStat");
		lifeItem.resetQuantity(playerLifeSave);
		
		BBInventoryItem fitItem = gameController.character.firstItemOfType("talentStat");
		fitItem.resetQuantity(playerFitSave);
		
		gameController.character.refreshStats();
		
		showPopup();
	}
}
