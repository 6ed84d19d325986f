/*
 * Reads an optional multiplier, base value and modID from the link record. With no activeLinkType
 * override, it reports the ROLL type inherited from BBRollLink.
 */
using UnityEngine;
using System.Collections;

public class BBModRollLink : BBRollLink
{
    public int multiplier = 0;
    public int baseValue = 0;
    public string modID;
    
    public BBModRollLink(Hashtable aRecord) : base(aRecord)
    {
        // Missing numbers stay 0 and a missing modID stays null.
        if (this.record["multiplier"] != null) multiplier = BBSystemHelper.intFromHashObject(this.record["multiplier"]);
        if (this.record["base"] != null) baseValue = BBSystemHelper.intFromHashObject(this.record["base"]);
        if (this.record["modID"] != null) this.modID = this.record["modID"] as string;        
    }
}
