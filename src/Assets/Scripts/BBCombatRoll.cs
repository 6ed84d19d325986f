using UnityEngine;
using System;
using System.Collections;

// One roll of a combat side: the roller throws `dice` six-sided dice and the highest die counts
// (rollTotal; resolutionDiceIndex is where it lies in results). An attack hits when its highest
// die plus bonus beats the defence's highest die plus bonus; a tie is a miss.
public class BBCombatRoll
{
	public int dice;
	public BBCombatant roller;
	public string diceColorKey;
	public int bonus;
	
	public ArrayList results = new ArrayList();
	public int rollTotal;
	public int resolutionDiceIndex = -1;
	
	public BBCombatRoll()
	{
	}
	
	public void roll() {
		ArrayList rolled = new ArrayList();
		for (int i = 0; i < dice; i++) {
			rolled.Add(UnityEngine.Random.Range(1, 7));
		}
		rolled.Sort();
		rolled.Reverse();
		forceResults(rolled);
	}
	
	// results come from thrown dice (or cheats): they replace the rolled ones
	public void forceResults(ArrayList newResults) {
		ArrayList copy = new ArrayList();
		if (newResults != null) {
			copy.AddRange(newResults);
		}
		results = copy;
		
		rollTotal = 0;
		resolutionDiceIndex = -1;
		for (int i = 0; i < results.Count; i++) {
			int value = BBSystemHelper.intFromHashObject(results[i]);
			if (resolutionDiceIndex < 0 || value > rollTotal) {
				rollTotal = value;
				resolutionDiceIndex = i;
			}
		}
	}
	
	public bool doesHitVs(BBCombatRoll defendRoll) {
		if (results.Count == 0) {
			return false;
		}
		if (defendRoll == null) {
			return true;
		}
		return rollTotal + bonus > defendRoll.rollTotal + defendRoll.bonus;
	}
	
	public string summary() {
		string output = "" + rollTotal;
		if (bonus > 0) {
			output += "+" + bonus;
		} else if (bonus < 0) {
			output += bonus;
		}
		output += " (";
		for (int i = 0; i < results.Count; i++) {
			if (i > 0) {
				output += ",";
			}
			output += results[i];
		}
		return output + ")";
	}
}
