/*
 * Base for links that carry a gameID and a dice count read from the record, reporting ROLL.
 */
using UnityEngine;
using System.Collections;

public class BBRollLink : BBStoryLink
{
    public string gameID;
    public int diceCount = 2;
    
    public BBRollLink(Hashtable aRecord) : base(aRecord)
    {
        // The dice value may arrive as a double, truncated by the cast (2.9 becomes 2), or as a
        // string parsed with int.Parse. A string that is not an integer throws.
        if (this.record["dice"] != null) 
        {
            if (this.record["dice"].GetType() == typeof(double)) 
            {
                double tempCount = (double)this.record["dice"];
                this.diceCount = (int)tempCount;
            } else 
            {
                this.diceCount = int.Parse(this.record["dice"] as string);
            }
        }
        if (this.record["gameID"] != null) this.gameID = this.record["gameID"] as string;
    }
    
    //================================================================================================================================ 
    public override BBLinkType activeLinkType()
    {
        return BBLinkType.ROLL;
    }
    
    //================================================================================================================================ 
    // This is used if a link is a one-time only link ... once the character carries the gameID item, this is not active.
    public override bool isActiveFor(BBCharacter character)
    {
        // Replaces the base condition check entirely: the record's conditions are not consulted,
        // and the link turns inactive once the gameID item is carried.
        if (character.carryingItem(gameID) == true) return false;
        return true;
    }    
}
