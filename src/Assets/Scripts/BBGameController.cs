/*
 * Persistent controller holding the current book, character and section. Awake builds the book
 * from bookName or the config "gamebookPrefix", creates the save controller and subscribes to
 * "BBGameSaveNotification". It also posts that notification on quit and on pause, so both lead to
 * autoSave. Loading a save or reset ends in changeSection, which applies the section to the
 * character and autosaves.
 */
using UnityEngine;
using System.Collections;

public class BBGameController : MonoBehaviour {
	
	private static BBGameController sharedInstance = null;
	
	/// <summary>
	/// Unlike BBConfigManager.instance, this getter neither loads anything nor marks the object
	/// persistent; Awake does that. It returns null when no object exists, which
	/// BBControllerCreator relies on.
	/// </summary>
	public static BBGameController instance
	{
		get
		{
			// Instance required for the first time, we look for it
			if( sharedInstance == null )
			{
				sharedInstance = FindObjectOfType( typeof(BBGameController) ) as BBGameController;

				// Object not found
				if( sharedInstance == null )
				{
					Debug.Log("Could not locate a BBGameController object. You have to have exactly one BBGameController in the scene.");
				}
			}

			return sharedInstance;
		}
	}
	
	public string bookName;
	public bool preRollCharacter;
	public bool nonGameBook;

	public BBBook book;
	public BBCharacter character;
	public BBSection section;
	
	public BBSaveGamesController saveGameController;
	
	void OnApplicationQuit()
	{
		BBNotificationServer.instance.postNotification ("BBGameSaveNotification");
   	}

	void OnApplicationPause()
	{
		BBNotificationServer.instance.postNotification ("BBGameSaveNotification");
	}

	void Awake()
	{
		
		DontDestroyOnLoad(transform.gameObject);
		
		if(bookName != null && bookName != string.Empty)
		{
			book = new BBBook(bookName);
		}
		else
		{
			bookName = BBConfigManager.instance.stringForKey("gamebookPrefix");
			book = new BBBook(bookName);
		}
		
		saveGameController = new BBSaveGamesController();
		
		// The public method below has the same name as this notification.
		BBNotificationServer.instance.addObserver(transform.gameObject, "BBGameSaveNotification");
		
	}
	
	public void BBGameSaveNotification()
	{
		autoSave ();
	}		
		
	public void loadCharacter()
	{
		character = saveGameController.loadAutosavedCharacter();
		// Seeding happens only at section 1 with preRollCharacter set and no "vitality" item, so
		// an already rolled character keeps its stats. The book is assigned before items are
		// picked up.
		if(character.currentSectionID == 1 && preRollCharacter && character.carryingItem("vitality") == false)
		{
			character.book = book;
			character.pickupItemWithID("vitality",42,42);
			character.pickupItemWithID("fitness",10,10);
			character.pickupItemWithID("offense",1,6);
			character.pickupItemWithID("defense",1,6);
			BBInventoryItem item = new BBInventoryItem(BBConstants.BBITEM_TYPE_NAME, BBConstants.BBITEM_TYPE_NAME, "The Tin Man", 1, 0);
			character.pickupItem(item);
		}
	}
	public bool hasPlacedBookmarks()
	{
		if(saveGameController.saveGameNames().Count > 0)
		{
			return true;
		}
		return false;
	}
	
	public void loadLastBookmark()
	{
		ArrayList saveNames = saveGameController.saveGameNames();
		// Treats the last name as the latest save and needs at least one entry; hasPlacedBookmarks
		// tells whether any exist.
		loadSavedGame(saveNames[saveNames.Count-1] as string);
	}
	
	public void loadSavedGame(string theName)
	{
		character = saveGameController.loadSavedCharacter(theName);
		loadCurrentCharacterSection();
	}
	
	public void loadCurrentCharacterSection()
	{
		if(character == null)
		{
			loadCharacter ();
		}
		if(nonGameBook)
		{
			// Non-game books always reopen at section 1, ignoring the saved section.
			changeSection(1);
			return;
		}
		changeSection(character.currentSectionID);
	}
	
	public void autoSave()
	{
		if(character == null)
		{
			return;
		}
		saveGameController.autosaveCharacter(character);
		// changeSection calls only autosaveCharacter; this path also calls writeSavesToDisk.
		saveGameController.writeSavesToDisk();
		BBAchievementController.instance.saveItems();
	}
	
	public void resetCharacter()
	{
		character = new BBCharacter();
		// Applies the same pre-roll seeding as loadCharacter to the fresh character.
		if(character.currentSectionID == 1 && preRollCharacter && character.carryingItem("vitality") == false)
		{
			character.book = book;
			character.pickupItemWithID("vitality",42,42);
			character.pickupItemWithID("fitness",10,10);
			character.pickupItemWithID("offense",1,6);
			character.pickupItemWithID("defense",1,6);
			BBInventoryItem item = new BBInventoryItem(BBConstants.BBITEM_TYPE_NAME, BBConstants.BBITEM_TYPE_NAME, "The Tin Man", 1, 0);
			character.pickupItem(item);
		}
		loadCurrentCharacterSection();
	}
	
	public bool deadPlayer()
	{
		return character.isDead();
	}

	public void changeSection(int newSectionNumber)
	{
		changeSection(newSectionNumber, true);
	}

	public void changeSection(int newSectionNumber, bool doModifyCharacter)
	{
		character.book = book;
		if(book == null)
		{
			return;
		}
		// -1 marks death: the character dies and is autosaved, and section keeps its previous
		// value.
		if(newSectionNumber == -1)
		{
            if (doModifyCharacter && !nonGameBook)
            {
                character.die();
                saveGameController.autosaveCharacter(character);
				BBAchievementController.instance.saveItems();
            }
			return;
		}
		section = book.sectionWithID(newSectionNumber);
        // With doModifyCharacter false, the section changes but the character is neither modified
        // nor saved.
        if (doModifyCharacter && !nonGameBook)
        {
            character.modifyWithSection(section);
            saveGameController.autosaveCharacter(character);
			BBAchievementController.instance.saveItems();
        }
	}

}
