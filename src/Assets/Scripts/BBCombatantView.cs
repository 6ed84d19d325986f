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

	private float characterSize = 1f;
	public bool ffStyle;

	private void Init()
	{
		reset();
		if ((Object)defendLabel!=(Object)null)
		{
			characterSize = defendLabel.characterSize;
		}
	}

	public void resetLabels()
	{
		lifeLabel.text = BBConfigManager.instance.stringForKey("combat life title");
		if ((Object)skillLabel!=(Object)null)
		{
			skillLabel.text = BBConfigManager.instance.stringForKey("combat skill title");
		}
		if ((Object)attackLabel!=(Object)null)
		{
			attackLabel.text = BBConfigManager.instance.stringForKey("combat attack title");
		}
		if ((Object)defendLabel!=(Object)null)
		{
			defendLabel.text = BBConfigManager.instance.stringForKey("combat defend title");
		}
	}

	public void changeToFF()
	{
		defendLabel.gameObject.SetActiveRecursively(false);
		defendValue.gameObject.SetActiveRecursively(false);
		defendScratchout.gameObject.SetActiveRecursively(false);
	}

	public void reset()
	{
		resetLabels();
		nameScratchout.hide();
		lifeScratchout.hide();
		attackScratchout.hide();
		defendScratchout.hide();
		if ((Object)talentScratchout!=(Object)null)
		{
			talentScratchout.hide();
		}
		lifeValue.text = string.Empty;
		if ((Object)skillValue!=(Object)null)
		{
			skillValue.text = string.Empty;
		}
		if ((Object)attackValue!=(Object)null)
		{
			attackValue.text = string.Empty;
		}
		if ((Object)defendValue!=(Object)null)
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
		combatant.defend = 0;
		if ((Object)defendValue!=(Object)null)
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
			if ((Object)attackValue!=(Object)null)
			{
				attackValue.text = combatant.attack.ToString();
			}
			if ((Object)defendValue!=(Object)null)
			{
				defendValue.text = combatant.defend.ToString();
			}
			if ((Object)skillValue!=(Object)null)
			{
				skillValue.text = combatant.fitness.ToString();
			}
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
		if ((Object)attackScratchout!=(Object)null)
		{
			attackScratchout.hide();
		}
		if ((Object)defendScratchout!=(Object)null)
		{
			defendScratchout.hide();
		}
		if ((Object)talentScratchout!=(Object)null)
		{
			talentScratchout.hide();
		}
	}

	public void scratchout()
	{
		nameScratchout.show();
		lifeScratchout.show();
		if ((Object)attackScratchout!=(Object)null)
		{
			attackScratchout.show();
		}
		if ((Object)defendScratchout!=(Object)null)
		{
			defendScratchout.show();
		}
		if ((Object)talentScratchout!=(Object)null)
		{
			talentScratchout.show();
		}
	}
}
