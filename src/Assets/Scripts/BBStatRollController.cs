/*
 * Rolls dice for a stat whose display name is looked up in the book by the link's statID. It fills
 * the sheet and intro popup with that name. When the roll ends, it shows the raw dice total in a
 * popup and the total plus the link's baseValue on the sheet.
 */
using System.Collections;
using UnityEngine;

public class BBStatRollController : BBGenericRollController
{
    private string statName;

    public override void startRoll()
    {
        // The name is resolved before base.startRoll, so the sheet and popup overrides below have
        // it ready.
        Hashtable objectDesc = gameController.book.gameObjectWithID(((BBStatRollLink) rollLink).statID);
        statName = objectDesc["name"] as string;
        base.startRoll();
    }

    override public void setupRollSheet()
    {
        rollSheetController.reset();
        string rollNote = BBConfigManager.instance.stringForKey("stat roll note");
        // The note template's "<insert>" is replaced by the stat's display name.
        rollNote = rollNote.Replace("<insert>", statName);
        string atlasKey = BBConfigManager.instance.atlasKeyForKey("randomSheetIcon");
        rollSheetController.showBase(rollNote, atlasKey);
        rollSheetController.showTitle(statName.ToUpper());
    }

    override public void showFirstStatus()
    {
        string introContent = BBConfigManager.instance.stringForKey("stat roll intro");
        string okContent = BBConfigManager.instance.stringForKey("tap to roll");
        introContent = introContent.Replace("<insert>", statName);
        BBPopupController.instance.popupSingleButton(introContent, okContent,
                                                     "firstTap", gameObject, true);
    }

    override public void firstTap()
    {
        rollWithNumberOfDice(diceCount, BBConstants.BBDICE_COLOR.BBDICE_COLOR_BLUE.ToString(), "rollComplete");
    }

    override public void rollComplete()
    {
        string content = BBConfigManager.instance.stringForKey("stat roll final");
        string okContent = BBConfigManager.instance.stringForKey("roll finish");
        content = content.Replace("<insert>", "" + diceResultsTotal);
        BBPopupController.instance.popupSingleButton(content, okContent, "finalTap", gameObject, true);
        // The popup shows the raw total while the sheet adds baseValue: a roll of 9 with baseValue
        // 2 shows "9" in the popup and 11 on the sheet. The dispatcher later adds that same 11 to
        // the stat.
        rollSheetController.showSkill(statName.ToUpper(), diceResultsTotal + ((BBStatRollLink) rollLink).baseValue);
    }
}
