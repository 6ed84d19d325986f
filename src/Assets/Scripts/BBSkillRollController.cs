using UnityEngine;

// This class inherits from BBGenericRollController and hence
// defines a sequence of states a roll goes through.
//
// Override each function to setup your roll.
// There are a lot of optional methods to override so you can do a lot
// with the class. If you need to make sure some roll conditions are met
// other roll controllers may serve as a better base class.
//
public class BBSkillRollController : BBGenericRollController
{
    BBInventoryItem statItem;

    public override void startRoll()
    {
        // statItem is set before base.startRoll. setupRollSheet and rollComplete read it.
        statItem = gameController.character.inventoryItem(((BBSkillLink) rollLink).statID);
        base.startRoll();
    }

    override public void setupRollSheet()
    {
        rollSheetController.reset();
        string rollNote = BBConfigManager.instance.stringForKey("skill roll note");
        string atlasKey = BBConfigManager.instance.atlasKeyForKey(statItem.gameID + "SheetIcon");

        // A null key means there is no stat-specific icon, so the generic "SheetIcon" key is used
        // instead.
        if (atlasKey == null)
        {
            atlasKey = BBConfigManager.instance.atlasKeyForKey("SheetIcon");
        }

        rollSheetController.showBase(rollNote, atlasKey);
        Debug.Log("stat item " + statItem.inventoryDescription());
        rollSheetController.showSkill(statItem.name.ToUpper(), statItem.quantity);
    }

    override public void showFirstStatus()
    {
        string introContent = BBConfigManager.instance.stringForKey("skill roll intro");
        string okContent = BBConfigManager.instance.stringForKey("tap to roll");
        BBPopupController.instance.popupSingleButton(introContent, okContent,
                                                     "firstTap", gameObject, true);
    }

    override public void firstTap()
    {
        rollWithNumberOfDice(diceCount, BBConstants.BBDICE_COLOR.BBDICE_COLOR_BLUE.ToString(), "rollComplete");
    }

    override public void rollComplete()
    {
        string content;
        string okContent;
        
        // A roll passes when its total is strictly below the stat, or when it equals diceCount
        // whatever the stat. Example: stat 7 with two dice: 5 passes, 7 fails, 2 passes.
        if (diceResultsTotal < statItem.quantity || diceResultsTotal == diceCount)
        {
            content = BBConfigManager.instance.stringForKey("skill roll pass");
            // The outcome goes into rollInfo as "PASS" or "FAIL".
            rollInfo["outcome"] = "PASS";
            okContent = BBConfigManager.instance.stringForKey("skill roll pass finish");
        }
        else
        {
            content = BBConfigManager.instance.stringForKey("skill roll fail");
            rollInfo["outcome"] = "FAIL";
            okContent = BBConfigManager.instance.stringForKey("skill roll fail finish");
        }

        content = content.Replace("<insert>", "" + diceResultsTotal);
        BBPopupController.instance.popupSingleButton(content, okContent, "finalTap", gameObject, true);

    }
}
