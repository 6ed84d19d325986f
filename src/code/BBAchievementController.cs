/*
 * Keeps the set of every game ID the player has collected and unlocks achievements from it.
 * Pickups and image views add IDs; checkItemAchievements grants each item achievement whose
 * requirements are met. A gained achievement is stored under its "ACH" key and its gameID, and the
 * set is saved to a file at once. Achievements come from the book's "achievement" and
 * "imageAchievement" objects. Popups for new achievements are queued and shown one at a time, each
 * popup's button calling showPopup again until the queue is empty, after which the optional
 * delegate action is sent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//Single object to control the process of collecting achievements
public class BBAchievementController : MonoBehaviour
{
    private static BBAchievementController sharedInstance = null;

    bool didLoad = false;
    bool didLoadItems = false;
    GameObject popupWindowDelegate;
    string popupWindowAction;
    List<BBAchievement> itemAchievements = new List<BBAchievement>();
    List<BBAchievement> imageAchievements = new List<BBAchievement>();
    List<BBAchievement> achievementsToPopup = new List<BBAchievement>();
    BBMutableSet allItemsCollected = new BBMutableSet();
    public BBBook theBook;

    /// <summary>
    /// Finds the scene's controller on first use and loads items and achievements there, so callers
    /// can use it before its Start runs. The didLoad flags stop Start from loading a second time.
    /// </summary>
    public static BBAchievementController instance
    {
        get
        {
            if (sharedInstance == null)
            {
                sharedInstance = FindObjectOfType(typeof(BBAchievementController)) as BBAchievementController;

                if (sharedInstance == null)
                {
                    print("Could not locate a BBAchievementController object. You have to have exactly one BBAchievementController in the scene.");
                    return null;
                }
                
                sharedInstance.loadItems();
                sharedInstance.loadAchievements();
            }

            return sharedInstance;
        }
    }

    public void Start()
    {
        loadItems();
        loadAchievements();
        // Registers under the same name as the BBGameSaveNotification method, which saves the set.
        BBNotificationServer.instance.addObserver(gameObject, "BBGameSaveNotification");
    }

	public void loadAchievements()
	{
        if (didLoad)
        {
            return;
        }
        didLoad = true;
        // Without an assigned book, one is built from the configured gamebookPrefix.
        if (theBook == null)
        {
            String bookPrefix = BBConfigManager.instance.stringForKey("gamebookPrefix");
            Debug.Log("cannot find BOOK, loading default book from config: "+bookPrefix);
            theBook = new BBBook(bookPrefix);
        }

        ArrayList itemAchievementRecords = theBook.gameObjectsOfType("achievement");
        foreach (Hashtable record in itemAchievementRecords)
        {
            BBAchievement newAchievement = new BBAchievement(record);
            itemAchievements.Add(newAchievement);
        }
        
        ArrayList imageAchievementRecords = theBook.gameObjectsOfType("imageAchievement");
        foreach (Hashtable record in imageAchievementRecords)
        {
            BBAchievement newAchievement = new BBAchievement(record);
            imageAchievements.Add(newAchievement);
        }
	}

    public void didPickup(String pickupGameID, BBCharacter character)
    {
        allItemsCollected.Add(pickupGameID);
        checkItemAchievements(character);
    }

    public void saveItems()
    {
        ArrayList list = allItemsCollected.AllItems();
        BBSystemHelper.saveStringToFile(BBJSONParser.JsonEncode(list), filepath());
    }

    public void loadItems()
    {
        if (didLoadItems)
        {
            return;
        }
        didLoadItems = true;
        // The flag is set before reading, so a missing file leaves the set empty and the read is
        // not tried again.
        string json = BBSystemHelper.stringWithContentsOfFile(filepath());

        if (json == null)
        {
            return;
        }

        ArrayList collectedIDs = (ArrayList)BBJSONParser.JsonDecode(json);
        
        allItemsCollected.AddItemsFromArrayList(collectedIDs);

    }

    private static int compareAchievementIDs(BBAchievement a, BBAchievement b)
    {
        if (a.achievementID > b.achievementID)
        {
            return 1;
        }
        if (a.achievementID < b.achievementID)
        {
            return -1;
        }
        return 0;
    }

	/// <summary>
	/// Sorts the stored list in place and returns it, so callers share that same list.
	/// </summary>
	public List <BBAchievement> imageAchievementList()
	{
        imageAchievements.Sort(compareAchievementIDs);
		return imageAchievements;
	}

    public List<BBAchievement> itemAchievementList()
    {
        // With autoSortAchievements set, the list is sorted by achievementID. Otherwise
        // achievementOrder lists gameIDs separated by commas: "b,a" gives b then a. IDs with no
        // achievement are skipped, and achievements missing from the order are left out.
        if (BBConfigManager.instance.boolForKey("autoSortAchievements"))
        {
            itemAchievements.Sort(compareAchievementIDs);
            return itemAchievements;
        }
        //generate sorted list
        List<BBAchievement> returnList = new List<BBAchievement>();
        
        string achievementOrder = BBConfigManager.instance.stringForKey("achievementOrder");
        string[] splitOrder = achievementOrder.Split(new char[] { ","[0] });
        foreach(string gameID in splitOrder) {
            BBAchievement achievement = achievementWithGameID(gameID);
            if (achievement != null)
            {
                returnList.Add(achievement);
            }
        }

        return returnList;
    }

	/// <summary>
	/// The documents path and "allItems" are joined directly, with no separator added.
	/// </summary>
	public string filepath()
	{
        String slotName = "allItems";		
        string pathToDoc = BBSystemHelper.documentsDirectory();
		
		return pathToDoc + slotName;
	}

    public void checkItemAchievements(BBCharacter character)
    {
        foreach(BBAchievement anAchievement in itemAchievements)
        {
            if (anAchievement.didGainAchievement(allItemsCollected))
            {
                gainAchievement(anAchievement, true, character);
            }
        }

        if (achievementsToPopup.Count > 0)
        {
            // Clearing the delegate means the popup chain started here ends without sending an
            // earlier caller's action.
            popupWindowDelegate = null;
            showPopup();
        }
    }

    /// <summary>
    /// Grants the achievement named by artLoverAchievementGameID once every image achievement is
    /// gained, then rechecks item achievements in case the new one satisfies any. Nothing happens
    /// if it is already held or if any image achievement is still missing.
    /// </summary>
    public void checkAllImageAchievements()
    {
        String achievementForArtist = BBConfigManager.instance.stringForKey("artLoverAchievementGameID");
        
        if (hasGainedAchievement(achievementForArtist) == true)
        {
            return;
        }

        foreach(BBAchievement anAchievement in imageAchievements)
        {
            if (hasGainedAchievement(anAchievement) == false)
            {
                return;
            }
        }

        gainAchievementWithID(achievementForArtist, true);
        checkItemAchievements(null);
    }

    public void gainAchievement(BBAchievement achievementToGain, bool doShowPopup, BBCharacter character)
    {
        if (hasGainedAchievement(BBAchievement.idKeyWithAchievement(achievementToGain)))
        {
            return;
        }
        
        // The classic-win achievement needs a character holding DifficultyLevelClassic, so calls
        // made without a character, such as the image paths, cannot grant it.
        if (achievementToGain.gameID == BBConfigManager.instance.stringForKey("classicWinAchievementGameID"))
        {
            if (character == null)
            {
                return;
            }
            if (character.inventoryItemQuantity("DifficultyLevelClassic") == 0)
            {
                return;
            }
        }

        //see if we have not gained it yet.  If not, then show popup window with achievement
        allItemsCollected.Add(BBAchievement.idKeyWithAchievement(achievementToGain));
        // Both the key and the gameID go into the set, so the achievement can meet other
        // achievements' requirements and is found by either ID.
        allItemsCollected.Add(achievementToGain.gameID);

        if (doShowPopup)
        {
            achievementsToPopup.Add(achievementToGain);
        }
        // Saving straight away keeps the gained state even if no later save happens.
        BBGameSaveNotification();
    }

    /// <summary>
    /// Image achievements are granted without a popup; any item achievements they unlock are
    /// checked afterwards and can still show one.
    /// </summary>
    public void gainAchievementWithImage(String imageName)
    {
        foreach (BBAchievement anAchievement in imageAchievements)
        {
            if (anAchievement.imageRequired == imageName)
            {
                gainAchievement(anAchievement, false, null);
                checkAllImageAchievements();
                checkItemAchievements(null);
                return;
            }
        }
        checkItemAchievements(null);
    }
	
	public void gainImageAchievementWithID(String imageID)
	{
		foreach (BBAchievement anAchievement in imageAchievements)
		{
			if (anAchievement.gameID == imageID)
			{
				gainAchievement(anAchievement, false, null);
				checkItemAchievements(null);
				return;
			}
		}
		checkItemAchievements(null);
	}

    public void BBGameSaveNotification()
    {
        saveItems();
    }

    public bool hasGainedAchievement(BBAchievement achievement)
    {
        return hasGainedAchievement(BBAchievement.idKeyWithAchievement(achievement));
    }

    public bool hasGainedAchievement(string gameID)
    {
        if (allItemsCollected.Contains(gameID))
        {
            return true;
        }
        return false;
    }

    public bool hasAchievementsToShow()
    {
        if (achievementsToPopup.Count == 0)
        {
            return false;
        }
        return true;
    }

    public void showPopupWithDelegate(GameObject popupDelegate, string popupAction)
    {
        popupWindowDelegate = popupDelegate;
        popupWindowAction = popupAction;
        showPopup();
    }
    
    public void showPopup()
    {
        if (achievementsToPopup.Count == 0)
        {
            if (popupWindowDelegate != null)
            {
                popupWindowDelegate.SendMessage(popupWindowAction, SendMessageOptions.DontRequireReceiver);
            }
            return;
        }

        // The most recently queued achievement is shown first. The popup's button calls showPopup
        // on this object again, so popups chain until the queue empties and the delegate action is
        // sent.
        int lastAchievementIndex = achievementsToPopup.Count -1;
        BBAchievement theAchievement = achievementsToPopup[lastAchievementIndex];
        achievementsToPopup.RemoveAt(lastAchievementIndex);

        string popupMessage = BBConfigManager.instance.stringForKey("achievement gained");
        popupMessage = popupMessage.Replace("<insert>", theAchievement.description);
        string okLabel = BBConfigManager.instance.stringForKey("achievement gained ok");
        BBPopupController.instance.popupSingleButton(popupMessage, okLabel, "showPopup", gameObject, true);
    }

    /// <summary>
    /// Only item achievements are searched, so an unknown ID does nothing.
    /// </summary>
    public void gainAchievementWithID(string achievementID, bool doShowPopup)
    {
        foreach (BBAchievement anAchievement in itemAchievements)
        {
            if (anAchievement.gameID == achievementID)
            {
                gainAchievement(anAchievement, doShowPopup, null);
                return;
            }
        }
    }

    /// <summary>
    /// Item achievements are searched before image ones, so a gameID present in both returns the
    /// item achievement.
    /// </summary>
    public BBAchievement achievementWithGameID(string gameID)
    {
        foreach (BBAchievement anAchievement in itemAchievements)
        {
            if (anAchievement.gameID == gameID)
            {
                return anAchievement;
            }
        }
        foreach (BBAchievement anAchievement in imageAchievements)
        {
            if (anAchievement.gameID == gameID)
            {
                return anAchievement;
            }
        }

        return null;
    }
}
