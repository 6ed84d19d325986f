/*
 * Reads an optional stat name from the record, keeping "fitness" when none is given, and reports
 * SKILL.
 */
using UnityEngine;
using System.Collections;

public class BBSkillLink : BBRollLink
{
    public string statID = "fitness";
    
    public BBSkillLink(Hashtable aRecord) : base(aRecord)
    {
        if (this.record["statID"] != null) this.statID = this.record["statID"] as string;        
    }
    
    //================================================================================================================================ 
    public override BBLinkType activeLinkType()
    {
        return BBLinkType.SKILL;
    }
}
