/*
 * Holds one attacker-versus-defender exchange: an attack roll followed by a defend roll, tracked
 * by didAttack and didDefend, after which damage is worked out and applied to the defender.
 * BBCombatRound reuses the same side objects every round, calling reset and assigning the attacker
 * and defender.
 */
using UnityEngine;
using System;

public class BBCombatSide
{
	public bool didAttack;
	public bool didDefend;
	
	public BBCombatant attacker;
	public BBCombatant defender;
	
	public BBCombatRoll attackRoll;
	public BBCombatRoll defendRoll;
	
	public bool didHit;
	
	public BBCombatSide()
	{
		attackRoll = new BBCombatRoll();
		defendRoll = new BBCombatRoll();
	}
	
	// the process methods
	public string description() { return attacker.combatantName+" vs "+defender.combatantName; }
	
	public void reset() {
		didAttack = false;
		didDefend = false;
		
		didHit = false;
	}
	
	/// <summary>
	/// Returns the attack roll after the attack, the defend roll once the defence is done, and null
	/// before any roll.
	/// </summary>
	public BBCombatRoll lastRoll() {
		if ((didAttack)&&(!didDefend)) {
			return attackRoll;
		} else if (didDefend) {
			return defendRoll;
		}
		
		return null;
	}
	
	public bool isComplete() {
		if ((didAttack)&&(didDefend)) {
			return true;
		} else {
			return false;
		}
	}
	
	// param method
	public BBCombatant combatantForNextRoll() {
		if (!didAttack)
			return attacker;
		if (!didDefend)
			return defender;
		return null;
	}
	
	// second param method...
	public void rollNext() {
		// Rolls the attack first and the defence second; a complete side ignores further calls.
		if (!didAttack) {
			rollAttack();
			return;
		} else if (!didDefend) {
			rollDefend();
			return;
		} else {
			return;
		}
	}
	
	public void rollAttack() {
		// The dice count, colour and bonus are copied from the combatant at the moment of rolling.
		attackRoll.dice = attacker.attack;
		attackRoll.roller = attacker;
		attackRoll.diceColorKey = attacker.attackDiceColorKey;
		
		attackRoll.bonus = attacker.attackBonus;
		
		attackRoll.roll();
		
		didAttack = true;
	}
	
	public void rollDefend() {
		defendRoll.dice = defender.defend;
		defendRoll.roller = defender;
		defendRoll.diceColorKey = defender.defendDiceColorKey;
		
		defendRoll.bonus = defender.defendBonus;
		
		defendRoll.roll();
		
		didDefend = true;
	}
	
	/// <summary>
	/// For example, a roll total of 7 with a bonus of -1 gives 6.
	/// </summary>
	public int damage() {
		return attackRoll.rollTotal + attackRoll.bonus;
	}
	
	public int damageDone() {
		if (attackRoll.doesHitVs(defendRoll)) {
			return damage();
		} else {
			return 0;
		}
	}
	
	/// <summary>
	/// didHit is true only when the damage is above 0, so a hit worth 0 or less is reported as a
	/// miss.
	/// </summary>
	public void applyDamage() {
		int damage = damageDone();
		
		if (damage>0)
			didHit = true;
		else
			didHit = false;
		
		defender.takeDamage(damage);
	}
	
	public string summary() {
		if ((!didAttack)&&(!didDefend)) {
			return "----------\n";
		}
		
		string summaryString = String.Empty;
		
		if (!didDefend) {
			summaryString += attacker.combatantName+" attacks "+defender.combatantName+"\n";
			summaryString += attacker.combatantName+" rolls "+attackRoll.summary()+" to hit\n";
		} else {
			summaryString += defender.combatantName+" rolls "+defendRoll.summary()+" to dodge\n";
			
			int damage = damageDone();
			
			if (damage>0) {
				summaryString += "!!! HIT! "+defender.combatantName+" takes "+damage+" damage\n";
			} else {
				summaryString += "*** MISS! "+defender.combatantName+" dodges!\n";
			}
		}
		
		return summaryString;
	}
}
