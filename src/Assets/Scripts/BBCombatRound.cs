/*
 * Orders the rolls of one combat round across four fixed sides: the proxy and the player attack
 * enemies at indexes 0 and 1, and enemy1 and enemy2 attack at indexes 2 and 3. Each side's
 * defender is chosen when that side is reached. sideIndex moves forward, skipping sides whose
 * attacker is missing or dead, and the round yields null once no side remains so the caller can
 * rebuild it.
 */
using UnityEngine;
using System;
using System.Collections;

public class BBCombatRound
{
	public BBCombatant player;
	public BBCombatant proxy;
	public BBCombatant enemy1;
	public BBCombatant enemy2;
	
	public ArrayList sides;
	private int sideIndex;
	
	public BBCombatSide currentSide;
	
	public BBCombatRound()
	{
		sides = new ArrayList();
		
		sides.Add(new BBCombatSide());
		sides.Add(new BBCombatSide());
		
		sides.Add(new BBCombatSide());
		sides.Add(new BBCombatSide());
	}
	
	/// <summary>
	/// Rebuilding clears each side's flags before the first usable side is picked again.
	/// </summary>
	public void resetRound() {
		prebuildSides();
		
		sideIndex = 0;
		currentSide = nextSide();
	}
	
	/// <summary>
	/// Sides whose attacker is missing or dead count as finished.
	/// </summary>
	public bool isComplete() {
		foreach(BBCombatSide cSide in sides) {
			if ((cSide.attacker!=null)&&(cSide.attacker.life>0)&&(!cSide.isComplete())) {
				return false;
			}
		}
		return true;
	}
	
	/// <summary>
	/// Moves on only when the current side has both rolls; otherwise it returns the same side.
	/// </summary>
	public BBCombatSide sideForNextRoll() {
		if (currentSide.isComplete()) {
			sideIndex++;
			currentSide = nextSide();
		}
		
		return currentSide;
	}
	
	//public
	public void rollNext() {
		if (currentSide.isComplete()) {
			sideIndex++;
			currentSide = nextSide();
		}
		
		currentSide.rollNext();
	}
	
	/// <summary>
	/// Recursively skips sides without a living attacker. Sides 0 and 1 target enemy1, or enemy2 if
	/// enemy1 is dead, while sides 2 and 3 target the proxy first and then the player. With a
	/// player, a proxy and one enemy, the order is proxy vs enemy1, player vs enemy1, enemy1 vs
	/// proxy.
	/// </summary>
	public BBCombatSide nextSide() {
		if (sideIndex >= sides.Count) {
			return null;
		}
		
		BBCombatSide cSide = sides[sideIndex] as BBCombatSide;
		
		if ((cSide.attacker==null)||(cSide.attacker.life<1)) {
			sideIndex++;
			return nextSide();
		}
		
		if (sideIndex<2) {
			if (enemy1.life>0) {
				cSide.defender = enemy1;
				return cSide;
			}
			
			if ((enemy2!=null)&&(enemy2.life>0)) {
				cSide.defender = enemy2;
				return cSide;
			}
			
		} else {
			if ((proxy!=null)&&(proxy.life>0)) {
				cSide.defender = proxy;
				return cSide;
			}
			
			if (player.life>0) {
				cSide.defender = player;
				return cSide;
			}
		}
		
		return null;
	}
	
	public void prebuildSides() {
		foreach(BBCombatSide cSide in sides) {
			cSide.reset();
		}
		
		setAttackerAtIndex(proxy, 0);
		setAttackerAtIndex(player, 1);
		setAttackerAtIndex(enemy1, 2);
		setAttackerAtIndex(enemy2, 3);
	}
	
	private void setAttackerAtIndex(BBCombatant attacker, int index) {
		BBCombatSide cSide = sides[index] as BBCombatSide;
		
		cSide.attacker = attacker;
		cSide.defender = null;
	}
	
	public String summary() {
		return currentSide.summary()+"------\n";
	}
}
