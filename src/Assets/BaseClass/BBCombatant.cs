/*
 * Holds one fighter's combat stats, which combat controllers read and change directly. The
 * constructors fill the stats from fixed test values, the player character's stat items, an enemy
 * data record or an inventory item. Only updateWithCharacter sets isPlayer, and only the default
 * and character constructors set fitness.
 */
using System.Collections;

public class BBCombatant
{
	public int life;
	public int attack;
	public int defend;
	public int fitness;

	public string combatantName = string.Empty;
	public string gameID = string.Empty;

	public string defendDiceColorKey = string.Empty;
	public string attackDiceColorKey = string.Empty;

	public bool isPlayer;
	public int attackBonus;
	public int defendBonus;
	public int damageModifier;

	public BBCombatant()
	{
		life = 42;
		attack = 4;
		defend = 5;
		fitness = 9;

		combatantName = "Test Fighter";
	}

	public BBCombatant(BBCharacter character)
	{
		updateWithCharacter(character);
		// Fitness is read from the talent item only here; updateWithCharacter leaves it unchanged.
		fitness = character.firstItemOfType("talentStat").quantity;
	}

	public BBCombatant(Hashtable enemyRecord)
	{
		life = BBSystemHelper.intFromHashObject(enemyRecord["lifeValue"]);
		attack = BBSystemHelper.intFromHashObject(enemyRecord["attackValue"]);
		defend = BBSystemHelper.intFromHashObject(enemyRecord["defendValue"]);
		combatantName = enemyRecord["name"] as string;
		gameID = enemyRecord["gameID"] as string;
	}

	public BBCombatant(BBInventoryItem proxy)
	{
		life = proxy.quantity;
		attack = proxy.attackValue;
		defend = proxy.defendValue;
		combatantName = proxy.name;
		gameID = proxy.gameID;
	}

	public void updateWithCharacter(BBCharacter character)
	{
		life = character.firstItemOfType("lifeStat").quantity;
		attack = character.firstItemOfType("attackStat").quantity;
		defend = character.firstItemOfType("defendStat").quantity;
		combatantName = character.name();
		isPlayer = true;
		if (combatantName == null)
		{
			combatantName = "Player X";
		}
	}

	public void takeDamage(int damageAmount)
	{
		// There is no lower bound, so life can go negative.
		life -= damageAmount;
	}
}
