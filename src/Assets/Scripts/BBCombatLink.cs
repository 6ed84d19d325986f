/*
 * Reads an optional zombieCount number from the link record on top of the roll-link fields, and
 * reports itself as a COMBAT link while active.
 */
using UnityEngine;
using System.Collections;

public class BBCombatLink : BBRollLink
{
    public int zombieCount = 0;
    
    public BBCombatLink(Hashtable aRecord) : base(aRecord)
    {
        if (this.record["zombieCount"] != null)
        {
            // zombieCount stays 0 when the record has no zombieCount entry.
            zombieCount = BBSystemHelper.intFromHashObject(this.record["zombieCount"]);
        }
    }
    
    //================================================================================================================================ 
    public override BBLinkType activeLinkType()
    {
        return BBLinkType.COMBAT;
    }
}
