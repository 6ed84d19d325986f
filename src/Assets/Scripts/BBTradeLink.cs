using UnityEngine;
using System.Collections;

/// <summary>
/// Swaps requiredQuantity of requiredID for purchasedQuantity of purchasedID. Both default to 1,
/// and a maximumAllowed of 0 means no cap.
/// </summary>
public class BBTradeLink : BBRollLink
{
    public string requiredID;
    public int requiredQuantity = 0;
    public string purchasedID;
    public int purchasedQuantity = 0;
    
    public string tradeDescription;
    
    public int maximumAllowed = 0;
    
    public BBTradeLink(Hashtable aRecord) : base(aRecord)
    {
        this.requiredQuantity = 1;
        this.purchasedQuantity = 1;     
        if (this.record["requiredID"] != null) this.requiredID = this.record["requiredID"] as string;        
        if (this.record["requiredQty"] != null)
        {
            // A numeric value is truncated; text must parse as an integer or this throws. The same
            // holds for purchasedQty and maxAllowed.
            if (this.record["requiredQty"].GetType() == typeof(double)) 
            {
                double tempRequired = (double)this.record["requiredQty"];
                this.requiredQuantity =(int)tempRequired;
            } else {
                this.requiredQuantity = int.Parse(this.record["requiredQty"] as string);
            }
        }
        if (this.record["purchasedID"] != null) this.purchasedID = this.record["purchasedID"] as string;        
        if (this.record["purchasedQty"] != null)
        {
            if (this.record["purchasedQty"].GetType() == typeof(double)) 
            {
                double tempPurchased = (double)this.record["purchasedQty"];
                this.purchasedQuantity = (int)tempPurchased;
            } else {
                this.purchasedQuantity = int.Parse(this.record["purchasedQty"] as string);
            }
        }
        if (this.record["description"] != null) this.tradeDescription = this.record["description"] as string;
        if (this.record["maxAllowed"] != null)
        {
            if (this.record["maxAllowed"].GetType() == typeof(double)) 
            {
                double tempMaxAllowed = (double)this.record["maxAllowed"];
                this.maximumAllowed = (int)tempMaxAllowed;
            } else {
                this.maximumAllowed = int.Parse(this.record["maxAllowed"] as string);
            }
        }
    }
    
    //================================================================================================================================ 
    public override BBLinkType activeLinkType()
    {
        return BBLinkType.TRADE;
    }
    
    //================================================================================================================================ 
    // Once the character carries the maximum allowed quantity of the purchased item, this is not active.
    public override bool isActiveFor(BBCharacter character)
    {
        // The cap counts purchasedID held, not trades made: with maxAllowed 3 and 3 already held,
        // the trade is off. This override skips the record conditions and the one-time gameID
        // check of BBRollLink.
        if (maximumAllowed > 0 && character.inventoryItemQuantity(purchasedID) >= maximumAllowed) {
            return false;
        }
                
        // The maximum number of trades is set by the trade item being required to process the trade.
        if (character.inventoryItemQuantity(requiredID) >= requiredQuantity) {
            return true;
        }
        return false;
    }
    
    //================================================================================================================================ 
    public void applyTrade(BBCharacter character)
	{
        if (isActiveFor(character) == false) return;
        
        /**
        if sufficient requiredID items in inventory (based on requiredQty) {
            remove requiredQty requiredID items from inventory
            add purchasedQty purchasedID items to the inventory
            add 1 tradeID item to the inventory
        } */  
        
        character.dropItemWithID(requiredID, requiredQuantity);
        // Reached only after isActiveFor confirmed that at least requiredQuantity of requiredID is
        // held.
        character.pickupItemWithID(purchasedID, purchasedQuantity);
        
        // then add an identifier item for this specific trade, so that we know if it was tripped already:
        string tradeID = "traded" + this.gameID;
        // The marker has type "roll" and ID "traded" plus gameID, e.g. gameID "t7" gives
        // "tradedt7".
        BBInventoryItem tradeItem = new BBInventoryItem(tradeID, "roll", this.gameID);
        character.pickupItem(tradeItem);
    }
}
