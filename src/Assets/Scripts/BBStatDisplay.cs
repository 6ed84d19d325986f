using UnityEngine;

//================================================================================================================================ 
//	DESCRIPTION:
//	This class is responsible for displaying a single stat as part of the BBInventory elements.
//	BBInventoryCategoryDisplay will handle a category of selectable items, it will have lines that respond to touch.
//	This class will not have touch-selectable stuff, just the stat display.
//================================================================================================================================ 
public class BBStatDisplay : MonoBehaviour {
    public BBAutoSizeText statValue;
    public BBAutoSizeText statName;
    public BBInventoryItem statItem;
    
	// Use this for initialization
	//================================================================================================================================ 
	public void  Start ()
	{
        // Subscribes this object to "BBUpdateCharacterStats"; the method of the same name redraws
        // the stat.
        BBNotificationServer.instance.addObserver(this.gameObject, "BBUpdateCharacterStats");
	}
	
	//================================================================================================================================ 
	public void BBUpdateCharacterStats ()
	{
		updateDisplay();
	}

	//================================================================================================================================ 
    public void setStat(BBInventoryItem anItem) {
        this.statItem = anItem;
        updateDisplay();
    }

	//================================================================================================================================ 
    public void updateDisplay() {
        // Shows quantity over slots, e.g. 3 of 5 reads "3/5", with the name upper-cased. setStat
        // must run first, because a null statItem throws here.
        this.statValue.setContent("" + this.statItem.quantity + "/" + this.statItem.slots);
        this.statName.setContent(this.statItem.name.ToUpper());
    }
}
