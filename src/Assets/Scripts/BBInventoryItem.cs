/*
 * Holds one inventory entry (quantity, slot capacity, stat and bonus pairs, attack, defend and
 * dice values) and converts it to and from a Hashtable archive. The Hashtable constructor reads
 * exactly the keys that archiveRepresentation writes, so the two must change together. deepCopy
 * builds through the five-argument constructor and then copies the remaining fields.
 * updateWithBook overlays values looked up in a BBBook by gameID, and the two description methods
 * build display strings.
 */
using UnityEngine;
using System.Collections;

public class BBInventoryItem {
	
	public string gameID;
	public int quantity;
	public string type;
	public string name;
	public int slots;
	public int pickupOrder;
	
	public string statID;
	public int statValue;
	public bool equipped;
	
	public string bonusID;
	public int bonusValue;
	
	public int attackValue;
	public int defendValue;
	
	/// <summary>
	/// Quantity before any bonus is applied. setNoBonus copies it back into quantity, and
	/// resetQuantity sets both fields together.
	/// </summary>
	public int preBonusQuantity;
	public int damageModifier;

    // Dice values for roll values
    public int diceValue;
    public int baseValue;
	
	/// <summary>
	/// Numbers go through BBSystemHelper.intFromHashObject. Strings are read with `as string`, so a
	/// missing or non-string value leaves null. equipped is never read and stays at its default of
	/// false.
	/// </summary>
	public BBInventoryItem(Hashtable archive) {
		
		quantity = BBSystemHelper.intFromHashObject(archive["quantity"]);
		statValue = BBSystemHelper.intFromHashObject(archive["statValue"]);
		bonusValue = BBSystemHelper.intFromHashObject(archive["bonusValue"]);
		slots = BBSystemHelper.intFromHashObject(archive["slots"]);
		
		damageModifier = BBSystemHelper.intFromHashObject(archive["damageModifier"]);

        diceValue = BBSystemHelper.intFromHashObject(archive["diceValue"]);
        baseValue = BBSystemHelper.intFromHashObject(archive["baseValue"]);
		
		attackValue = BBSystemHelper.intFromHashObject(archive["attackValue"]); 
		defendValue = BBSystemHelper.intFromHashObject(archive["defendValue"]); 	
		pickupOrder = BBSystemHelper.intFromHashObject(archive["pickupOrder"]);	
		preBonusQuantity = BBSystemHelper.intFromHashObject(archive["preBonusQuantity"]);
		
		gameID = archive["gameID"] as string;
		type = archive["type"] as string;
		name = archive["name"] as string;
		
		// statID and bonusID are archived only when non-null, so a missing key leaves the field
		// null.
		if (archive["statID"] != null) {
			statID = archive["statID"] as string;
		}
		if (archive["bonusID"] != null) {
			bonusID = archive["bonusID"] as string;
		}
	}
	
	/// <summary>
	/// Defaults to a quantity of 1 and 0 slots.
	/// </summary>
	public BBInventoryItem(string anID, string aType, string aName) : this (anID, aType, aName, 1, 0){
	}
	
	public BBInventoryItem (string anID, string aType, string aName, int qty, int newSlots) {
		gameID = anID;
		
		type = aType;
		// A null type becomes "hidden" and a null name falls back to gameID, so items built here
		// always have a type, and a name whenever gameID is non-null.
		if (type == null) {
			type = "hidden";
		}
		name = aName;
		if (name == null) {
			name = gameID;
		}
		
		quantity = qty;
		// Starting preBonusQuantity at qty means setNoBonus restores the starting quantity.
		preBonusQuantity = qty;
		slots = newSlots;
		
		statID = null;
		statValue = 0;
		
		bonusID = null;
		bonusValue = 0;
		
		damageModifier = 0;
		equipped = false;
		
		// Attack and defend default to 1, not 0.
		attackValue = 1;
		defendValue = 1; 
		
		baseValue = 0;
        diceValue = 0;
		
		pickupOrder = 0;
	}
	
	/// <summary>
	/// Every field except equipped is written. The ints are stored boxed, and a null statID or
	/// bonusID leaves its key out.
	/// </summary>
	public Hashtable archiveRepresentation() {
		Hashtable archive = new Hashtable();
		
		archive["quantity"] = quantity;
		archive["statValue"] = statValue;
		archive["bonusValue"] = bonusValue;
		archive["slots"] = slots;
		
		archive["diceValue"] = diceValue;
		archive["baseValue"] = baseValue;
		
		archive["attackValue"] = attackValue; 
		archive["defendValue"] = defendValue; 	
		archive["pickupOrder"] = pickupOrder;	

		archive["preBonusQuantity"] = preBonusQuantity;	
		
		archive["damageModifier"] = damageModifier;
		
		
		archive["gameID"] = gameID;
		archive["type"] = type;
		archive["name"] = name;
		
		if (statID != null) {
			archive["statID"] = statID;
		}
		if (bonusID != null) {
			archive["bonusID"] = bonusID;
		}
		
		return archive;
	}
	
	public BBInventoryItem deepCopy() {
		// The constructor resets preBonusQuantity to quantity, so the true value is copied back
		// afterwards. A null type or name on the source becomes "hidden" or gameID in the copy.
		// equipped is not copied, so the copy starts unequipped.
		BBInventoryItem outItem = new BBInventoryItem(gameID, type, name, quantity, slots);
		
		outItem.statValue = statValue;
		outItem.bonusValue = bonusValue;

        outItem.attackValue = attackValue;
		outItem.defendValue = defendValue;
		
		outItem.diceValue = diceValue;
		outItem.baseValue = baseValue;
		
		outItem.pickupOrder = pickupOrder;
		outItem.preBonusQuantity = preBonusQuantity;
		
		outItem.damageModifier = damageModifier;
		outItem.statID = statID;
		outItem.bonusID = bonusID;
		
		return outItem;
	}
	
	public void setNoBonus() {
		quantity = preBonusQuantity;
	}
	
	public void resetQuantity(int aQuantity) {
		quantity = aQuantity;
		preBonusQuantity = aQuantity;
	}
	
	public string damageDescription() {
		// A statValue of 0 means no dice, so the plain inventory text is used instead. Example:
		// name "Sword", statValue 2, damageModifier -1 gives "Sword 2d6-1", and a modifier of +3
		// gives "Sword 2d6+3". "+" is added only for a positive modifier because a negative number
		// prints its own sign.
		if (statValue == 0) {
			return inventoryDescription();
		}
		string output = name + " " + statValue + "d6";
		if (damageModifier != 0) {
			output += (damageModifier > 0 ? "+" : "") + damageModifier;
		}
		return output;
		 
	}
	
	public string inventoryDescription() {
		
		// Checks run in order: "name" and "proxy" types first, then slot capacity. Examples: slots
		// 3, quantity 2 gives "Torch:2/3"; slots 0, quantity 4 gives "Arrow x4"; quantity 1 with
		// no slots gives just the name.
		if (type == "name") {
			return "Name:" + name;
		}
		if (type == "proxy") {
			return name + " VIT:" + quantity;
		}
		if (slots > 0) {
			return name + ":" + quantity + "/" + slots; 
		}
		if (quantity > 1 && slots > 0) {
			return name + ":" + quantity + "/" + slots; 
		}
		if (quantity > 1 && slots == 0) {
			return name + " x" + quantity; 
		}
		return name;
	}
	
	public void updateWithBook(BBBook theBook) {
		// Section and roll items are left alone, as are items with no matching book entry.
		if (type == "section") {
			return;
		}
		if (type == "roll") {
			return;
		}
		
		Hashtable bookItem = theBook.gameObjectWithID(gameID);
		if (bookItem == null) {
			return;
		}
		
		
		// A "roll" value in the book replaces the item's type.
		if (bookItem["roll"] != null) {
			type = bookItem["roll"] as string;
		}
		
		if (bookItem["statID"] != null) {
			statID = bookItem["statID"] as string;
			// The value is turned into a string and passed to int.Parse, so a statID without a
			// numeric statValue (a missing one becomes "") throws FormatException. The same holds
			// for the other parsed values below.
			statValue = int.Parse(""+bookItem["statValue"]);
		}

        if (bookItem["attackValue"] != null)
        {
            attackValue = int.Parse("" + bookItem["attackValue"]);
        }

        if (bookItem["defendValue"] != null)
        {
            defendValue = int.Parse("" + bookItem["defendValue"]);
        }
		
		if (bookItem["bonusID"] != null) {
			bonusID = bookItem["bonusID"] as string;
			bonusValue = int.Parse("" + bookItem["bonusValue"]);
		}

	}

}
