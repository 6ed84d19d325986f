/*
 * Reads an optional base value, given as a double or a numeric string, and a statID, and reports
 * STAT.
 */
using UnityEngine;
using System.Collections;

public class BBStatRollLink : BBRollLink
{
    public int baseValue = 0;
    public string statID;
    
	public BBStatRollLink( Hashtable aRecord ) : base( aRecord )
	{
		if (this.record["base"] != null) {
			// A double is truncated toward zero by the cast, so 4.7 gives 4.
			if( this.record["base"].GetType() == typeof(double) ) {
				double tempBase = (double)this.record["base"];
				this.baseValue = (int)tempBase;					
			} else {
				this.baseValue = int.Parse( this.record["base"] as string );									
			}
		}
		if( this.record["statID"] != null ) this.statID = this.record["statID"] as string;
	}
    
    //================================================================================================================================ 
    public override BBLinkType activeLinkType()
    {
        return BBLinkType.STAT;
    }
}
