/*
 * Shows one combatant's name and stats on the combat sheet as text meshes, with scratch-out
 * sprites over them once the combatant's life drops below 1. Skill, attack, defend and talent
 * elements are null-checked in most places, so views without them still work. The defend value
 * doubles as the round's power readout: setBigPower and setSmallPower scale it from the size
 * captured in Init, and resetPower restores it. The text changes only when updateCombatStats is
 * called after the combatant changes.
 */
using UnityEngine;

public class BBCombatantView : MonoBehaviour
{
	public BBCombatant combatant;
	public TextMesh lifeLabel;
	public TextMesh skillLabel;
	public TextMesh attackLabel;
	public TextMesh defendLabel;
	public BBAutoSizeText combatantName;
	public TextMesh lifeValue;
	public TextMesh skillValue;
	public TextMesh attackValue;
	public TextMesh defendValue;
	public BBSpriteController nameScratchout;
	public BBSpriteController lifeScratchout;
	public BBSpriteController attackScratchout;
	public BBSpriteController defendScratchout;
	public BBSpriteController talentScratchout;

	/// <summary>
	/// Base size for the power readout; it stays 1 unless Init finds a defend label.
	/// </summary>
	private float characterSize = 1f;
	public bool ffStyle;

	private void Init()
	{
		reset();
		if (defendLabel!=null)
		{
			// The size is taken from the defend label, so power scaling is relative to the label
			// and not to the value's own size.
			characterSize = defendLabel.characterSize;
		}
	}

	public void resetLabels()
	{
		lifeLabel.text = BBConfigManager.instance.stringForKey("combat life title");
		if (skillLabel!=null)
		{
			skillLabel.text = BBConfigManager.instance.stringForKey("combat skill title");
		}
		if (attackLabel!=null)
		{
			attackLabel.text = BBConfigManager.instance.stringForKey("combat attack title");
		}
		if (defendLabel!=null)
		{
			defendLabel.text = BBConfigManager.instance.stringForKey("combat defend title");
		}
	}

	public void changeToFF()
	{
		// Unlike the rest of the class, this requires the defend label, value and scratch-out all
		// to be assigned.
		defendLabel.gameObject.SetActiveRecursively(false);
		defendValue.gameObject.SetActiveRecursively(false);
		defendScratchout.gameObject.SetActiveRecursively(false);
	}

	public void reset()
	{
		resetLabels();
		// reset requires the name, life, attack and defend scratch-outs to be assigned; only the
		// talent scratch-out is optional here.
		nameScratchout.hide();
		lifeScratchout.hide();
		attackScratchout.hide();
		defendScratchout.hide();
		if (talentScratchout!=null)
		{
			talentScratchout.hide();
		}
		lifeValue.text = string.Empty;
		if (skillValue!=null)
		{
			skillValue.text = string.Empty;
		}
		if (attackValue!=null)
		{
			attackValue.text = string.Empty;
		}
		if (defendValue!=null)
		{
			defendValue.text = string.Empty;
		}
		combatantName.setContent(string.Empty);
	}

	public void setBigPower()
	{
		defendValue.characterSize = characterSize * 1.2f;
	}

	public void setSmallPower()
	{
		defendValue.characterSize = characterSize * 0.8f;
	}

	public void resetPower()
	{
		// Needs an assigned combatant, and clears the model's defend value as well as the text.
		combatant.defend = 0;
		if (defendValue!=null)
		{
			defendValue.characterSize = characterSize;
			defendValue.text = string.Empty;
		}
	}
	
	public void updateCombatStats()
	{
		if (combatant!=null)
		{
			combatantName.setContent(combatant.combatantName);
			lifeValue.text = combatant.life.ToString();
			if (attackValue!=null)
			{
				attackValue.text = combatant.attack.ToString();
			}
			if (defendValue!=null)
			{
				defendValue.text = combatant.defend.ToString();
			}
			if (skillValue!=null)
			{
				skillValue.text = combatant.fitness.ToString();
			}
			// The two checks are exclusive: life of 0 or below scratches out, and 1 or more clears
			// it, so a healed combatant is restored.
			if (combatant.life < 1)
			{
				scratchout();
			}
			if (combatant.life > 0)
			{
				unscratchout();
			}
		}
	}

	public void unscratchout()
	{
		nameScratchout.hide();
		lifeScratchout.hide();
		if (attackScratchout!=null)
		{
			attackScratchout.hide();
		}
		if (defendScratchout!=null)
		{
			defendScratchout.hide();
		}
		if (talentScratchout!=null)
		{
			talentScratchout.hide();
		}
	}

	public void scratchout()
	{
		nameScratchout.show();
		lifeScratchout.show();
		if (attackScratchout!=null)
		{
			attackScratchout.show();
		}
		if (defendScratchout!=null)
		{
			defendScratchout.show();
		}
		if (talentScratchout!=null)
		{
			talentScratchout.show();
		}
	}
}
