using UnityEngine;

// This class inherits from BBGenericRollController and hence
// defines a sequence of states a roll goes through.
//
// Override each function to setup your roll.
// There are a lot of optional methods to override so you can do a lot
// with the class. If you need to make sure some roll conditions are met
// other roll controllers may serve as a better base class.
//

public class BBModRollController : BBGenericRollController
{
    public int baseValue;
    public int multiplier;
    
    public BBInventoryItem stat;

    public override void startRoll()
    {
        // rollLink must be a BBModRollLink here, or the cast throws.
        stat = gameController.character.inventoryItem(((BBModRollLink)rollLink).modID);
        diceCount = ((BBModRollLink) rollLink).diceCount;
        baseValue = ((BBModRollLink) rollLink).baseValue;
        multiplier = ((BBModRollLink) rollLink).multiplier;
        base.startRoll();
    }

    override public void setupRollSheet()
    {
        rollSheetController.reset();
        string rollNote = BBConfigManager.instance.stringForKey("mod roll note");
        string atlasKey = BBConfigManager.instance.atlasKeyForKey("randomSheetIcon");
        rollSheetController.showBase(rollNote, atlasKey);
        rollSheetController.showTitle(BBConfigManager.instance.stringForKey("mod roll title"));
    }

    override public void showFirstStatus()
    {
        string introContent = BBConfigManager.instance.stringForKey("mod roll intro");
        string okContent = BBConfigManager.instance.stringForKey("mod roll ok");
        BBPopupController.instance.popupSingleButton(introContent, okContent,
                                                     "firstTap", gameObject, true);
    }

    override public void firstTap()
    {
        rollWithNumberOfDice(diceCount, BBConstants.BBDICE_COLOR.BBDICE_COLOR_BLUE.ToString(), "rollComplete");
    }

    override public void rollComplete()
    {
        // Each die is taken to count at least 1, so a total below diceCount is raised to diceCount
        // before baseValue is added.
        if(diceResultsTotal < diceCount)
        {
            diceResultsTotal = diceCount;
        }

        diceResultsTotal += baseValue;
        // The popup shows the total before the multiplier. Example: dice 5, baseValue 2,
        // multiplier 3 shows 7 but adds 21 to the stat.
        string bonus = "" + diceResultsTotal;
        diceResultsTotal *= multiplier;
        // A multiplier of zero leaves the stat unchanged, and a negative one lowers it.
        stat.resetQuantity(stat.quantity + diceResultsTotal);

        string content = BBConfigManager.instance.stringForKey("mod roll complete");
        string okContent = BBConfigManager.instance.stringForKey("mod roll complete ok");
        content = content.Replace("<insert>",bonus);
        BBPopupController.instance.popupSingleButton(content, okContent, "finalTap", gameObject, true);
    }
}
