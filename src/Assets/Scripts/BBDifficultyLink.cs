/*
 * Reads an optional stat name from the record, keeping "fitness" when none is given, and reports
 * itself as a SKILL link while active.
 */
using UnityEngine;
using System.Collections;

public class BBDifficultyLink : BBRollLink
{
    public string statID = "fitness";
    
    public BBDifficultyLink(Hashtable aRecord) : base(aRecord)
    {
        // A non-string value here becomes null through the as cast, not the default.
        if (this.record["statID"] != null) this.statID = this.record["statID"] as string;        
    }
    
    //================================================================================================================================ 
    public override BBLinkType activeLinkType()
    {
        return BBLinkType.SKILL;
    }
}
