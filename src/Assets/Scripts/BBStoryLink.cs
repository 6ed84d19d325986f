using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Base link: record is kept as given, linkWords are the words of "link", conditions come from
/// "conditions", and type becomes BLOCK while inactive.
/// </summary>
public class BBStoryLink
{
	public Hashtable record;
	public BBLinkType type = BBLinkType.ARROW;
    public int sectionID;
        
	public ArrayList linkWords = new ArrayList();  
	private ArrayList conditions = new ArrayList();  // a set of condition objects (Hashtable objects)
	public bool active;  // is this active for the current character or set of game flags at the current location?
    public string delegateAction = string.Empty; // a custom action this link triggers outside the range of Book.cs such as Resources.cs
    
	//================================================================================================================================ 
	// pass in the source record, which will contain, at the very least, 1.) a list of link words; 2.) a condition
	public BBStoryLink(Hashtable aRecord)
	{
		this.record = aRecord;
		// activeLinkType is virtual, so a subclass override runs here before the subclass
		// constructor body. Its result must not depend on subclass fields.
		this.type = this.activeLinkType();
		if (this.record["link"] != null) 
        {
			// we will do a split on space here ... all linkWords must be delineated by spaces
			string phrase = this.record["link"] as string;
			// Splits on single spaces only: "go  north" gives "go", "", "north".
			string[] words = phrase.Split(' ');
			this.linkWords.AddRange(words);
		}
        // The value must be an ArrayList of Hashtables; any other type makes "as" yield null and
        // AddRange throws.
        if (this.record["conditions"] != null) this.conditions.AddRange(this.record["conditions"] as ArrayList);
        if (this.record["sectionID"] != null)
        {
            // A numeric sectionID is truncated; a text one must parse as an integer.
            if( this.record["sectionID"].GetType() == typeof(double) ) 
            {
                double tempSectionID = (double)this.record["sectionID"];
                this.sectionID = (int)tempSectionID;
            } else {
                this.sectionID = int.Parse(this.record["sectionID"] as string);
            }
        }
	}    

	//================================================================================================================================ 
    public virtual BBLinkType activeLinkType()
    {
        return BBLinkType.ARROW;
    }

	//================================================================================================================================ 
	public bool isBlock()
	{
		if (this.type == BBLinkType.BLOCK) return true;
		return false;
	}
    
    //================================================================================================================================ 
    public void updateStateForCharacter(BBCharacter character)
    {
		bool showAllSections = false;
		// With "BBFreeReadActive" set to 1, every link shows as active whatever its conditions.
		if(PlayerPrefs.GetInt("BBFreeReadActive", 0) == 1) {
			showAllSections = true;
		}
        
        if (this.isActiveFor(character) == true || showAllSections == true)
        {
            // Restores the subclass type, since an earlier update may have set BLOCK.
            this.type = this.activeLinkType();
            this.active = true;
        } else {
            this.type = BBLinkType.BLOCK;
            this.active = false;
        }
    }

	// by default, links are always active.
	//================================================================================================================================ 
    public virtual bool isActiveFor(BBCharacter character)
    {
        // A null character is never active, even with no conditions.
        if (character == null) return false;
        
        if (this.conditions.Count == 0) return true;
        
		ArrayList prohibitedConditions = new ArrayList();
		foreach(Hashtable condition in this.conditions) 
        {
            bool met;
            // Each condition uses only its first present key in the order range, required,
            // prohibited. A failed range or required condition ends the check at once.
            if (condition["range"] != null) {
                met = checkRange(condition["range"] as ArrayList, character);
                if (met == false) return false;
            }
            else if (condition["required"] != null) {
                met = checkRequired(condition["required"] as ArrayList, character);            
                if (met == false) return false;
            }
            else if (condition["prohibited"] != null) {
	            met = checkProhibited(condition["prohibited"] as ArrayList, character);
				// Prohibited results are collected rather than returning early. checkProhibited
				// gives true when nothing listed is held.
				prohibitedConditions.Add(met);
            }
        }
		// The link fails only when every prohibited condition is violated. With two prohibited
		// conditions and only one broken, it stays active.
		if(prohibitedConditions.Count > 0) {
	        bool prohibitionsMet = true;
			foreach(bool aCondition in prohibitedConditions) {
				if(aCondition == true) {
					prohibitionsMet = false;
				}
			}
			if(prohibitionsMet == true) {
				return false;
			}
		}
		return true;
    }
    
    // doesn't matter how many actual items are present, just that at least one in the list is present
    public bool checkRange(ArrayList items, BBCharacter character)
    {
        foreach (var item in items)
        {
            // A plain string entry passes if the item is carried at all.
            if (item.GetType() == typeof(string))
            {
                if (character.carryingItem(item as string) == true) return true;
            }
            else if (item.GetType() == typeof(Hashtable))
            {
                // IF this is a range specification ... 
                Hashtable itemHash = item as Hashtable;
                string gameID = itemHash["gameID"] as string;
                string qtyRange = itemHash["qtyRange"] as string;
                // "qtyRange" is "low..high", e.g. "2..5" passes for 2 to 5 held. The text must
                // have integers on both sides of "..", or this throws.
                string[] parts = qtyRange.Split(new string[] {".."}, System.StringSplitOptions.None);
                
                // both bounds are inclusive.
                int lowerBound = int.Parse(parts[0]);
                int upperBound = int.Parse(parts[1]);
                
                if (character.inventoryItemQuantity(gameID) >= lowerBound && character.inventoryItemQuantity(gameID) <= upperBound) return true;
            }
        }
        return false;
    }
    
    // at least one of the items in the array must be carried in the required quantity.
    public bool checkRequired(ArrayList items, BBCharacter character)
    {
        foreach (var item in items)
        {
            if (item.GetType() == typeof(string))
            {
                if (character.carryingItem(item as string) == true) return true;
            }
            else if (item.GetType() == typeof(Hashtable))
            {
                // Required Hashtable specification ...  becomes minimum(inclusive) from 0 to MAX ($maxInventoryCount)               
                Hashtable itemHash = item as Hashtable;
                string gameID = itemHash["gameID"] as string;
                // "qty" may be a number or a string, and concatenating with "" lets int.Parse take
                // either. A fractional value such as 2.5 fails to parse.
                int qty = int.Parse(""+itemHash["qty"]);
                
                if (character.inventoryItemQuantity(gameID) >= qty) return true;
            }
        }
        return false;
    }
    
    public bool checkProhibited(ArrayList items, BBCharacter character)
    {
        foreach (var item in items)
        {
            if (item.GetType() == typeof(string))
            {
                // Holding a listed string item, or qty or more of a listed Hashtable item, breaks
                // the prohibition; an empty list returns true.
                if (character.carryingItem(item as string) == true) return false;
            }
            else if (item.GetType() == typeof(Hashtable))
            {
                // Prohibited Hashtable specification ...  
				// carrying qty or more of the item breaks the prohibition               
                Hashtable itemHash = item as Hashtable;
                string gameID = itemHash["gameID"] as string;
				int qty = int.Parse(""+itemHash["qty"]);
				
				if (character.inventoryItemQuantity(gameID) >= qty) {
                    return false;
                }
            }
        }
        return true;
    }
    
    //================================================================================================================================ 
    public void setDisplaySectionWithMap(Hashtable sectionMap)
    {
        // Every occurrence of the section number inside each word is replaced. With sectionID 12,
        // both "12" and "112" contain a match.
        string sectionPath = "" + sectionID;
        string sectionContent = sectionMap[sectionPath] as string;
        if (sectionContent == null) return;  // failed to find content for this word? fail silently
        
        for (int i = 0; i < linkWords.Count; i++)
        {
            // Words are overwritten in place, so once the number is replaced a second call finds
            // nothing to change.
            linkWords[i] = (linkWords[i] as string).Replace(sectionPath, sectionContent);
        }
    }
}
