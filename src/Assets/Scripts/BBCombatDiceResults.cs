using UnityEngine;
using System.Collections;

// Shows one combatant's dice on the combat sheet: die i shows sprite "<value>dice" on dice[i],
// the die at bigIndex (the one that decided the roll) drawn bigScale times larger.
public class BBCombatDiceResults : MonoBehaviour
{
	public BBSpriteController[] dice;
	public float bigScale = 1.5f;
	public int bigIndex = -1;
	
	private ArrayList results = new ArrayList();
	private Color diceColor = Color.white;
	private float[] baseScales;
	
	public void setResults(ArrayList newResults, int newBigIndex) {
		results = new ArrayList();
		if (newResults != null) {
			results.AddRange(newResults);
		}
		bigIndex = newBigIndex;
	}
	
	public void setDiceColor(Color aColor) {
		diceColor = aColor;
	}
	
	public void reset() {
		results.Clear();
		bigIndex = -1;
		foreach (BBSpriteController die in dice) {
			die.hide();
		}
	}
	
	public void updateDice() {
		if (baseScales == null) {
			baseScales = new float[dice.Length];
			for (int i = 0; i < dice.Length; i++) {
				baseScales[i] = dice[i].scaleFactor;
			}
		}
		
		for (int i = 0; i < dice.Length; i++) {
			BBSpriteController die = dice[i];
			if (i >= results.Count) {
				die.hide();
				continue;
			}
			die.scaleFactor = baseScales[i];
			if (i == bigIndex) {
				die.scaleFactor = baseScales[i] * bigScale;
			}
			die.spriteColor = diceColor;
			die.setAtlasKey("" + results[i] + "dice");
			die.show();
		}
	}
}
