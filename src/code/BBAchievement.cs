/*
 * Describes one achievement read from a book record: an optional numeric ID, a list of required
 * game IDs, and, for image achievements, the image that unlocks it. didGainAchievement tests a set
 * of collected IDs. The static helpers build the "ACH" key under which a gained achievement is
 * stored in that set.
 */
using System;
using System.Collections;
using System.Collections.Generic;

//each achievement is associated with an image
//we do need to make sure that all images are within each image achievement set
public class BBAchievement
{
    /// <summary>
    /// Stays -1 when the record has no gameCenterID, which gives the key "ACH-1".
    /// </summary>
    public int achievementID = -1;
    public string wallImage;		//thumbnail for the achievement wall
    public string description;
    public string gameID;
    public string imageRequired;
    public bool gainedAchievement;

    List<string> gameIDsRequired = new List<string>();
	
	//Constructor looks at properties of record to determine type
	public BBAchievement (Hashtable record)
	{
        if (record["gameCenterID"] != null)
        {
            achievementID = BBSystemHelper.intFromHashObject(record["gameCenterID"]);
        }

        ArrayList allRequired = record["required"] as ArrayList;

        if (allRequired != null)
        {
            foreach (string aString in allRequired)
            {
                gameIDsRequired.Add(aString);
            }
        }

        //can be a link to an image from popup
        if (record["type"] as string == "imageAchievement")
        {
            // Only records typed imageAchievement get an imageRequired, taken from "file" or,
            // failing that, from "image".
            imageRequired = record["file"] as string;

            if (imageRequired == null && record["image"] != null)
            {
                imageRequired = record["image"] as string;
            }
        }
        wallImage = record["thumbnail"] as string;
        description = record["name"] as string;
		gainedAchievement = false;
        
        gameID = record["gameID"] as string;
    }

    public void dump()
    {
        UnityEngine.MonoBehaviour.print("id:" + achievementID + " desc:" + description + " required:"
                                       + imageRequired + " thumb:" + wallImage);
    }

    public string shortName()
    {
        // Returns the text before the first colon: "Explorer: find all maps" gives "Explorer", and
        // a description without a colon comes back whole.
        string[] splitName = description.Split(new char[] { ":"[0] });
        return splitName[0];
    }

    public static string idKeyWithAchievement(BBAchievement anAchievement)
    {
        return "ACH" + anAchievement.achievementID; 
    }

    public static string idKeyWithID(int anInt)
    {
        return "ACH" + anInt;
    }
    
    public bool didGainAchievement(BBMutableSet allItemSet)
    {
        if (allItemSet.Contains(idKeyWithAchievement(this)))
        {
            return true;
        }

        // Holding the key already counts as gained. Otherwise every required ID must be present,
        // so an achievement with no requirements is never gained this way.
        if (gameIDsRequired.Count == 0)
            return false;
        foreach (string aString in gameIDsRequired)
        {
            if (allItemSet.Contains(aString) == false)
            {
                return false;
            }
        }

        return true;
    }

}
