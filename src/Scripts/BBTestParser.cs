/*
 * Exercises the game's model classes at start and logs the results. testSet checks BBMutableSet
 * with repeated adds and a remove. testCharacter builds a character from a book, picks up items
 * and applies section 1. It then round-trips the character through a JSON archive, a named save
 * file and the autosave, and checks deep copy, stash and unstash, dumping the inventory after each
 * step.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BBTestParser : MonoBehaviour {

	// Use this for initialization
	void Start () {
		testSet();
		testCharacter();
	}
	
	void testCharacter() {
		Debug.Log("------------------------ TEST CHARACTER");
		BBCharacter character = new BBCharacter();
		BBBook book = new BBBook("GA1_160");
		character.book = book;
		
		Debug.Log("------------------------ PICKUP ITEMS");
		character.pickupItemWithID("vitality", 42, 42);
		character.pickupItemWithID("fitness", 8, 8);
		character.pickupItemWithID("offense", 1, 6);
		character.pickupItemWithID("defense", 1, 6);
		character.pickupItemWithID("ShortSword", 1);
		character.pickupItemWithID("currency", 10);
		character.pickupItemWithID("StilettoDagger", 2);
		character.pickupItemWithID("SilverDagger", 1);
		character.pickupItemWithID("HealingBalm", 2);
		character.pickupItemWithID("YouAreDrunk", 1);
		// Covers pickupItem with an item built by hand, alongside the pickups by ID.
		BBInventoryItem testItem = new BBInventoryItem("this is a test", "gapItem", "this is a test");
		character.pickupItem(testItem);
		
		Debug.Log("------------------------ RAW INVENTORY");		
		character.dumpInventory();
		
		Debug.Log("------------------------ UPDATED INVENTORY");
		character.refreshStats();
		character.dumpInventory();
		
		Debug.Log("------------------------ AFTER SECTION 1");
		BBSection section = book.sectionWithID(1);
		character.modifyWithSection(section);
		character.dumpInventory();
		
		// The character goes to an archive, then a JSON string, then a decoded Hashtable, then a
		// new character. The clone's dump shows what survives serialization.
		Hashtable archive = character.archiveRepresentation();
		Debug.Log("------------------------ RAW SERIALIZED");
		string test = BBJSONParser.JsonEncode(archive);
		Debug.Log("dude: " + test);
		
		Hashtable unArchive = (Hashtable)BBJSONParser.JsonDecode(test);
		BBCharacter clone = new BBCharacter(unArchive);
		
		
		
		Debug.Log("------------------------ CLONE INVENTORY");
		clone.refreshStats();
		clone.dumpInventory();
		
		//	write file
		BBSavedGame game = new BBSavedGame(clone, "ThisIsATest");
		// Logged only so the constructed save is referenced. Loading by the same name below checks
		// the file round trip.
		Debug.Log("print newsave to kill the warning: " + game);
		
		//	read file
		BBSavedGame loaded = new BBSavedGame("ThisIsATest");
		BBCharacter clone2 = loaded.savedCharacter();
		
		Debug.Log("------------------------ NEO INVENTORY");		
		clone2.refreshStats();
		clone2.dumpInventory();
		// The book is attached after loading, just as it was for the first character.
		clone2.book = book;
		
		BBSaveGamesController saveGames = new BBSaveGamesController();
		// Loaded before clone2 is autosaved, so this shows whatever autosave already existed.
		BBCharacter load = saveGames.loadAutosavedCharacter();
		
		Debug.Log("------------------------ NEW INVENTORY");		
		load.refreshStats();
		load.dumpInventory();
		
		//	save autosave
		saveGames.autosaveCharacter(clone2);
		
		Debug.Log("------------------------ DEEP COPY");
		BBCharacter deepCopy = clone2.deepCopy();
		deepCopy.refreshStats();
		deepCopy.dumpInventory();
		// Dropping from clone2 after the copy, then dumping deepCopy again, shows whether the copy
		// shares inventory with its source.
		clone2.dropItemWithID("zorkmid", 5);
		
		Debug.Log("------------------------ DEEP COPY2");
		deepCopy.refreshStats();
		deepCopy.dumpInventory();

		Debug.Log("------------------------ STASH");
		// Dumps after stash and after unstash show what each one moves out of and back into the
		// inventory.
		deepCopy.stash();
		deepCopy.refreshStats();
		deepCopy.dumpInventory();

		Debug.Log("------------------------ UNSTASH");
		deepCopy.unstash();
		deepCopy.refreshStats();
		deepCopy.dumpInventory();
		
		character.dumpInventory();
		
		BBInventoryItem weapon = character.mostRecentItemOfType("melee");
		
		Debug.Log("most recent: " + weapon.name);
		Debug.Log("most recent: " + weapon.gameID);
		
	}
	
	void testSet() {
		Debug.Log("------------------------ TEST SET");
		BBMutableSet set = new BBMutableSet();
		
		set.Add("pat");
		set.Add("is");
		set.Add("funky");
		
		BBSystemHelper.debugArray(set.AllItems());
		
		//	test multis
		set.Add("funky");
		set.Add("pat");
		
		BBSystemHelper.debugArray(set.AllItems());
		
		set.Remove("is");
		
		BBSystemHelper.debugArray(set.AllItems());
	}

}
