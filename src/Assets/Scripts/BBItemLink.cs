using UnityEngine;
using System.Collections;

/// <summary>
/// Grants gameID on trade; quantity is 1 unless "qty" is given, and maximumAllowed caps how many
/// the character may hold.
/// </summary>
public class BBItemLink : BBRollLink
{
    public int quantity = 0;
    
    public string tradeDescription;
    
    public BBItemLink(Hashtable aRecord) : base(aRecord)
    {
        this.quantity = 1;
        if (this.record["qty"] != null) this.quantity = BBSystemHelper.intFromHashObject(this.record["qty"]);
        if (this.record["description"] != null) this.tradeDescription = this.record["description"] as string;
    }

	//================================================================================================================================ 
	public int maximumAllowed = 1;

	//================================================================================================================================ 
    public override BBLinkType activeLinkType()
    {
        return BBLinkType.ITEM;
    }
    
    //================================================================================================================================ 
    // Once the character carries the maximum allowed quantity of the gameID item, this link is not active.
    public override bool isActiveFor(BBCharacter character)
    {
        // A maximumAllowed of 0 or less disables the cap; with the default 1, holding one gameID
        // already deactivates the link. This override skips the record conditions.
        if (maximumAllowed > 0 && character.inventoryItemQuantity(gameID) >= maximumAllowed) {
            return false;
        }
        return true;
    }
	
    //================================================================================================================================ 
    public void applyTrade(BBCharacter character)
	{
        // Does nothing when inactive, so calls past the cap grant nothing.
        if (isActiveFor(character) == false) return;
        
        // pick up the link by its gameID key
        character.pickupItemWithID(this.gameID, quantity);
        
        // then add an identifier item for this specific trade, so that we know if it was tripped already:
        string tradeID = "traded" + this.gameID;
        
        // The marker's ID is "traded" plus gameID, e.g. "tradedsword1" for gameID "sword1", with
        // type "roll".
        BBInventoryItem tradeItem = new BBInventoryItem(tradeID, "roll", this.gameID);
        character.pickupItem(tradeItem);
    }
}
