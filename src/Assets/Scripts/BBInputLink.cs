using UnityEngine;
using System.Collections;

/// <summary>
/// Roll link reported as a plain ARROW; inputID falls back to "playerName" when the record gives
/// none.
/// </summary>
public class BBInputLink : BBRollLink
{
    // bind text or other fields to this field using an input type of ... defaults to playerName.
    public string inputID = "playerName";
    
    public BBInputLink(Hashtable aRecord) : base(aRecord)
    {
        if (this.record["inputID"] != null) this.inputID = this.record["inputID"] as string;        
    }
    
    //================================================================================================================================ 
    public override BBLinkType activeLinkType()
    {
        return BBLinkType.ARROW;
    }
}
