/*
 * Draws the roll sheet. It shows a base sprite, an icon and a note, then either a skill name with
 * a value box or a plain title, and the dice faces rolled. The camera animator slides the sheet in
 * and out, and the sheet is reset once the slide-out finishes, so each roll starts from a blank
 * sheet.
 */
using System.Collections;
using UnityEngine;

public class BBRollSheetController : MonoBehaviour
{
    public BBSpriteController[] bigDice;
    public BBSpriteController[] smallDice;
    public BBSpriteController sheetIcon;
    public BBSpriteController sheetBase;
    public TextMesh skillName;
    public TextMesh title;
    public TextMesh skillNote;
    public TextMesh value;
    public GameObject boxHolder;
    public BBCameraAnimator cameraAnimator;
    
    private void Start()
    {
        reset();
        value.font.material.color = Color.black;
    }
    
    public void slideIn()
    {
        cameraAnimator.turnCameraOn();
        cameraAnimator.gotoEnd(gameObject, "cameraDidFinishAnimatingIn");
    }

    public void slideOut()
    {
        cameraAnimator.gotoStart(gameObject, "cameraDidFinishAnimatingOut");
    }

    public void cameraDidFinishAnimatingIn()
    {
        
    }

    public void cameraDidFinishAnimatingOut()
    {
        reset();
    }

    public void reset()
    {
        cameraAnimator.turnCameraOff();
        // BroadcastMessage reaches this object and all of its children, so every child sprite with
        // a hide method, dice included, is hidden.
        gameObject.BroadcastMessage("hide", SendMessageOptions.DontRequireReceiver);
        skillName.text = string.Empty;
        skillNote.text = string.Empty;
        title.text = string.Empty;
        value.text = string.Empty;
        boxHolder.SetActiveRecursively(false);
    }
    
    public void showBase(string skillNoteContent, string iconAtlasKey)
    {
        skillNote.text = skillNoteContent;
        sheetBase.show();
        sheetIcon.setAtlasKey(iconAtlasKey);
        sheetIcon.show();
    }

    public void showSkill(string skill, int number)
    {
        skillName.text = skill;
        title.text = string.Empty;
        value.text = string.Empty + number;
        // showSkill and showTitle clear each other's text and toggle boxHolder oppositely, so only
        // one of the two layouts shows at a time.
        boxHolder.SetActiveRecursively(true);
    }

    public void showTitle(string aTitle)
    {
        skillName.text = string.Empty;
        title.text = aTitle;
        value.text = string.Empty;
        boxHolder.SetActiveRecursively(false);
    }

    public void setDiceValues(ArrayList values)
    {
        // Three values or fewer use the big dice, and more use the small ones. The chosen array
        // needs at least as many entries as there are values.
        if (values.Count > 3)
        {
            setSmallDice(values);
            return;
        }

        for (int i = 0; i < values.Count; i++)
        {
            // The atlas key is the value followed by "dice", so a 4 gives "4dice". Dice are only
            // shown here, so slots left from an earlier, larger roll stay visible until reset.
            bigDice[i].setAtlasKey("" + values[i] + "dice");
            bigDice[i].show();
        }
    }

    public void setSmallDice(ArrayList values)
    {
        for (int i = 0; i < values.Count; i++)
        {
            smallDice[i].setAtlasKey("" + values[i] + "dice");
            smallDice[i].show();
        }
    }
}
