/*
 * Runs a round-based combat loop on top of BBCombatRollController. Each attack throws four dice,
 * two for the player and two for the enemy. Each pair is added to that side's attack, and the side
 * with the lower total takes a fixed, configured damage. After a hit, a player with fitness left
 * may make a two-dice luck roll that adjusts the enemy's or the player's life and then spends one
 * fitness point. Control moves through method names passed as strings to popup buttons, Invoke and
 * the dice thrower, so renaming rollPlayerAttack, ffRollDidFinish, the finish methods or
 * ffClearFitness breaks the flow.
 */
using System.Collections;
using UnityEngine;

public class BBFFCombatRollController : BBCombatRollController
{
	private int playerAttackPower;
	private int enemyAttackPower;
	private ArrayList playerDice = new ArrayList();
	private ArrayList enemyDice = new ArrayList();
	/// <summary>
	/// A value of -1 means no escape round; canEscape becomes true once the config gives a round of
	/// 0 or more.
	/// </summary>
	private int escapeRound = -1;
	private bool canEscape;

	protected string redColorKey = BBConstants.BBDICE_COLOR.BBDICE_COLOR_RED.ToString();
	protected string blueColorKey = BBConstants.BBDICE_COLOR.BBDICE_COLOR_BLUE.ToString();
	protected string greenColorKey = BBConstants.BBDICE_COLOR.BBDICE_COLOR_GREEN.ToString();

	public override void setupRollSheet()
	{
		base.setupRollSheet();
		combatSheet.hideViewer();
		
		Color playerColor = new Color(1f, 0.5f, 0.5f, 1f);
		Color enemyColor = new Color(0.8f, 0.8f, 1f, 1f);
		combatSheet.setDiceColors(playerColor, enemyColor);

		combatSheet.playerView.resetPower();
		combatSheet.enemy1View.resetPower();
	}

	public override void showFirstStatus()
	{
		escapeRound = BBConfigManager.instance.intForKey("ffescape round");
		if (escapeRound >= 0)
		{
			canEscape = true;
		}
		maxRoundCount = BBConfigManager.instance.intForKey("ffmax round count");
		popupContent = configWithInsert("combat roll intro", enemy1.combatantName);
		resetPopup();
		addButton(BBConfigManager.instance.stringForKey("combat roll attack"), "rollPlayerAttack");
		addCombatOptionsButton();
		showPopup();
	}

	public void rollPlayerAttack()
	{
		// fightOver also resets the popup, so the popup is cleared even when the fight goes on.
		if (fightOver())
		{
			return;
		}
		rollCount++;
		roundCount++;
		rollForAttacks();
	}

	public void rollForAttacks()
	{
		cleanupDice();
		combatSheet.clearDice();
		combatSheet.resetPower();
		// Defend is zeroed so the sheet shows no power while the dice are in flight;
		// ffRollDidFinish fills it in again.
		player.defend = 0;
		enemy1.defend = 0;
		combatSheet.updateStats();
		diceRollDidFinishAction = "attackRollDidFinish";
		// Quick dice skip the physical throw and, after 0.25 seconds, feed random values to the
		// same result handler.
		if (PlayerPrefs.GetInt("BBQuickdiceOn", 0) == 1)
		{
			quickDiceCount = 4;
			Invoke("ffQuickdiceRoll", 0.25f);
		}
		else
		{
			// Dice 0 and 1 (red) are the player's and dice 2 and 3 (blue) the enemy's;
			// ffRollDidFinish reads the results in this order.
			diceThrower.setDiceColorKey(redColorKey, 0);
			diceThrower.setDiceColorKey(redColorKey, 1);
			diceThrower.setDiceColorKey(blueColorKey, 2);
			diceThrower.setDiceColorKey(blueColorKey, 3);
			diceThrower.rollDelegate = gameObject;
			diceThrower.delegateMessage = "ffRollDidFinish";
			diceThrower.throwDice(4);
		}
	}

	public void ffQuickdiceRoll()
	{
		ffRollDidFinish(randomDiceValues(quickDiceCount));
	}

	public void ffRollDidFinish(ArrayList rolledResults)
	{
		playerDice.Clear();
		enemyDice.Clear();
		// Example: player attack 8 rolling 3 and 5 gives 16, enemy attack 7 rolling 6 and 4 gives
		// 17, so the enemy wins and the player loses the "ffenemy damage" amount.
		playerAttackPower = player.attack;
		enemyAttackPower = enemy1.attack;
		playerDice.Add(rolledResults[0]);
		playerDice.Add(rolledResults[1]);
		playerAttackPower += (int)rolledResults[0];
		playerAttackPower += (int)rolledResults[1];
		BBSystemHelper.debugArray(playerDice);
		enemyDice.Add(rolledResults[2]);
		enemyDice.Add(rolledResults[3]);
		enemyAttackPower += (int)rolledResults[2];
		enemyAttackPower += (int)rolledResults[3];
		BBSystemHelper.debugArray(enemyDice);
		// The defend fields are reused to carry each side's attack power to the sheet display.
		player.defend = playerAttackPower;
		enemy1.defend = enemyAttackPower;
		
		combatSheet.setPlayerDiceResults(playerDice);
		combatSheet.setEnemyDiceResults(enemyDice);
		combatSheet.playerDiceResults.updateDice();
		combatSheet.enemyDiceResults.updateDice();
		combatSheet.updateStats();
		if (playerAttackPower > enemyAttackPower)
		{
			combatSheet.setPlayerWinPower();
			ffPlayerDidHit();
		}
		else if (playerAttackPower < enemyAttackPower)
		{
			combatSheet.setEnemyWinPower();
			ffPlayerWasHit();
		}
		else
		{
			// On a tie neither side takes damage.
			ffNoHit();
		}
	}

	public void ffPlayerWasHit()
	{
		player.life -= BBConfigManager.instance.intForKey("ffenemy damage");
		combatSheet.updateStats();
		resetPopup();
		string damageText = string.Empty + BBConfigManager.instance.intForKey("ffenemy damage");
		popupContent = BBConfigManager.instance.stringForKey("ffcombat roll was hit");
		popupContent = popupContent.Replace("<insert>", enemy1.combatantName);
		popupContent = popupContent.Replace("<damage>", damageText);
		addButton(BBConfigManager.instance.stringForKey("ffcombat roll continue"), "rollPlayerAttack");
		// Luck is offered only while fitness remains; the point is spent later in ffClearFitness.
		if (player.fitness > 0)
		{
			popupContent += BBConfigManager.instance.stringForKey("ffcombat roll lucky defend");
			addButton(BBConfigManager.instance.stringForKey("ffcombat roll luck"), "rollLuckyDefend");
		}
		addCombatOptionsButton();
		showPopup();
	}

	public void ffPlayerDidHit()
	{
		enemy1.life -= BBConfigManager.instance.intForKey("ffplayer damage");
		combatSheet.updateStats();
		resetPopup();
		string damageText = string.Empty + BBConfigManager.instance.intForKey("ffplayer damage");
		popupContent = BBConfigManager.instance.stringForKey("ffcombat roll did hit");
		popupContent = popupContent.Replace("<insert>", enemy1.combatantName);
		popupContent = popupContent.Replace("<damage>", damageText);
		addButton(BBConfigManager.instance.stringForKey("ffcombat roll continue"), "rollPlayerAttack");
		if (player.fitness > 0)
		{
			popupContent += BBConfigManager.instance.stringForKey("ffcombat roll lucky attack");
			addButton(BBConfigManager.instance.stringForKey("ffcombat roll luck"), "rollLuckyAttack");
		}
		addCombatOptionsButton();
		showPopup();
	}

	public void ffNoHit()
	{
		popupContent = BBConfigManager.instance.stringForKey("ffcombat roll no hit");
		popupContent = popupContent.Replace("<insert>", enemy1.combatantName);
		resetPopup();
		addButton(BBConfigManager.instance.stringForKey("ffcombat roll continue"), "rollPlayerAttack");
		addCombatOptionsButton();
		showPopup();
	}

	public void rollLuckyAttack()
	{
		rollLuck("finishLuckyAttack");
	}

	public void rollLuckyDefend()
	{
		rollLuck("finishLuckyDefend");
	}

	public void ffClearFitness()
	{
		player.fitness--;
		combatSheet.updateStats();
		fitnessSheet.slideOut();
		// After a luck roll the next attack round starts on its own unless the fight has ended.
		if (!fightOver())
		{
			rollPlayerAttack();
		}
	}

	public bool fightOver()
	{
		resetPopup();
		return checkCombatOver();
	}

	public void finishLuckyAttack(ArrayList rolledResults)
	{
		int rollTotal = (int)rolledResults[0] + (int)rolledResults[1];
		int offset = 0;
		// Luck succeeds when the two-dice total is at most fitness: with fitness 7, a roll of 4
		// and 3 costs the enemy the lucky offset, while 8 gives the enemy the unlucky offset back.
		if (player.fitness < rollTotal)
		{
			offset = BBConfigManager.instance.intForKey("ffunlucky attack offset");
			popupContent = BBConfigManager.instance.stringForKey("ffcombat unlucky attack");
			enemy1.life += offset;
		}
		else
		{
			offset = BBConfigManager.instance.intForKey("fflucky attack offset");
			popupContent = BBConfigManager.instance.stringForKey("ffcombat lucky attack");
			enemy1.life -= offset;
		}
		combatSheet.updateStats();
		fitnessSheet.setDiceValues(rolledResults);
		string damageText = string.Empty + offset;
		Debug.Log("dam " + offset + " " + damageText);
		popupContent = popupContent.Replace("<damage>", damageText);
		resetPopup();
		addButton(BBConfigManager.instance.stringForKey("ffcombat roll continue"), "ffClearFitness");
		addCombatOptionsButton();
		showPopup();
	}

	public void finishLuckyDefend(ArrayList rolledResults)
	{
		int rollTotal = (int)rolledResults[0] + (int)rolledResults[1];
		int offset = 0;
		// The rule matches the lucky attack: success heals the player by the offset, and failure
		// costs the player that amount in life.
		if (player.fitness < rollTotal)
		{
			offset = BBConfigManager.instance.intForKey("ffunlucky defend offset");
			popupContent = BBConfigManager.instance.stringForKey("ffcombat unlucky defend");
			player.life -= offset;
		}
		else
		{
			offset = BBConfigManager.instance.intForKey("fflucky defend offset");
			popupContent = BBConfigManager.instance.stringForKey("ffcombat lucky defend");
			player.life += offset;
		}
		combatSheet.updateStats();
		fitnessSheet.setDiceValues(rolledResults);
		string damageText = string.Empty + offset;
		popupContent = popupContent.Replace("<damage>", damageText);
		resetPopup();
		addButton(BBConfigManager.instance.stringForKey("ffcombat roll continue"), "ffClearFitness");
		addCombatOptionsButton();
		showPopup();
	}

	public void rollLuck(string finishAction)
	{
		fitnessSheet.reset();
		BBInventoryItem talentItem = gameController.character.firstItemOfType("talentStat");
		string note = BBConfigManager.instance.stringForKey("ffluck roll note");
		string iconKey = BBConfigManager.instance.atlasKeyForKey(talentItem.gameID + "SheetIcon");
		if (iconKey==null)
		{
			iconKey = BBConfigManager.instance.atlasKeyForKey("SheetIcon");
		}
		fitnessSheet.showBase(note, iconKey);
		// Shows the combatant's fitness count, which ffClearFitness decrements, rather than the
		// talent item's quantity.
		fitnessSheet.showSkill(talentItem.name.ToUpper(), player.fitness);
		fitnessSheet.slideIn();
		cleanupDice();
		diceThrower.setDiceColorKey(greenColorKey, 0);
		diceThrower.setDiceColorKey(greenColorKey, 1);
		diceThrower.rollDelegate = gameObject;
		diceThrower.delegateMessage = finishAction;
		diceThrower.throwDice(2);
	}
}
