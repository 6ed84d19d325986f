using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
/// <summary>
/// Keeps the ordered list of save names, stored as a JSON array in the "savegameNames" file, and
/// the unused bookmark count, stored in PlayerPrefs under "BBUnusedBookmarkCount".
/// </summary>
public class BBSaveGamesController {
	
	public ArrayList saveGames = new ArrayList();
	public ArrayList unusedBookmarks = new ArrayList();
	
	public BBSaveGamesController() {
		loadSavesFromDisk();
		loadUnusedBookmarks();
	}
	
	/// <summary>
	/// Only the in-memory name list and the bookmark count are reset. The names file keeps its
	/// contents until writeSavesToDisk runs.
	/// </summary>
	public void clearSaves() {
		saveGames.Clear();
		PlayerPrefs.SetInt("BBUnusedBookmarkCount", 0);
	}
	
	public void loadUnusedBookmarks() {
	}
	
	public void loadSavesFromDisk() {
		string path = BBSystemHelper.documentsDirectory() + "savegameNames";
		string rawString = BBSystemHelper.stringWithContentsOfFile(path);
		// No names file yet means there are no saves, so the list stays empty.
		if (rawString == null) {
			return;
		}
		// The file must hold a JSON array of strings. Any other element type makes the foreach
		// cast throw.
		ArrayList saveGameNames = (ArrayList) BBJSONParser.JsonDecode(rawString);
		foreach(string saveGameName in saveGameNames) {
			saveGames.Add(saveGameName);
		}
	}
 	
	public void writeSavesToDisk() {
		string path = BBSystemHelper.documentsDirectory() + "savegameNames";
		BBSystemHelper.saveStringToFile(BBJSONParser.JsonEncode(saveGames), path);
	}
	
	public void writeBookmarksToDisk() {
		
		// The stored count is the starting point, so each call adds on top of it rather than
		// replacing it.
		int intCount = availableBookmarkCount();
		
		foreach (BBInventoryItem anItem in unusedBookmarks) {
			intCount += anItem.quantity;
		}
		
		PlayerPrefs.SetInt("BBUnusedBookmarkCount", intCount);
	}
	
	public void autosaveCharacter(BBCharacter theCharacter) {
		saveCharacterWithName(theCharacter, "BBAutosaveBookmarkNameKey");
		writeSavesToDisk();
	} 
	
	public void saveBookmarks(BBCharacter theCharacter) {
		ArrayList bookmarks = theCharacter.bookmarks();
		
		// update count of available bookmarks
		int intBookmarkCount = availableBookmarkCount();
		
		foreach (BBInventoryItem anItem in bookmarks) {
			intBookmarkCount += anItem.quantity;
		}
		
		PlayerPrefs.SetInt("BBUnusedBookmarkCount", intBookmarkCount);
	}
	
	public void saveCharacterWithName(BBCharacter theCharacter, string saveName) {		
		// The character's bookmarks are counted into the stored total before clearBookmarks
		// removes them from the character.
		saveBookmarks(theCharacter);
		
		// clear bookmarks before saving.
		theCharacter.clearBookmarks();
		
		// serialize character and save character data JSON
		BBSavedGame.saveGame(theCharacter, saveName);
		
		// add save location reference to array, then write array to disk
		saveGames.Remove(saveName);
		// Together with the Remove above, this moves an existing name to the end. Each name
		// appears once, with the most recently saved last.
		saveGames.Add(saveName);
		writeSavesToDisk();
	} 
	
	public BBCharacter loadAutosavedCharacter() {
		
		// load, hydrate and return autosave character, if available
		BBCharacter autosaveCharacter = loadSavedCharacter("BBAutosaveBookmarkNameKey");
		if (autosaveCharacter != null) {
			return autosaveCharacter;
		}
		
		// suitably dismayed, make a new character to start a brand new adventure
		return brandNewCharacter();
		
	}
	
	public BBCharacter brandNewCharacter() {
		// Starting a new character drops the in-memory save list and resets the bookmark count to
		// zero.
		clearSaves();
		return new BBCharacter();
	}
	
	public BBCharacter loadSavedCharacter(string saveName) {
		BBSavedGame savedGame = new BBSavedGame(saveName);
		BBCharacter aCharacter = savedGame.savedCharacter();
		if (aCharacter == null) {
			return null;
		}
		return aCharacter;
	}
	
	public ArrayList saveGameNames() {
		ArrayList outList = new ArrayList();
		foreach (string saveName in saveGames) {
			// The autosave lives in the same list but is never offered as a named save.
			if (saveName == "BBAutosaveBookmarkNameKey") {
				continue;
			}
			outList.Add(saveName);
		}
		return outList;
	}
	
	public int availableBookmarkCount() {
		// With unlimited bookmarks this always reports 10 and ignores the stored count.
		if (BBConfigManager.instance.boolForKey("unlimitedBookmarks")) {
			return 10;
		}
		return PlayerPrefs.GetInt("BBUnusedBookmarkCount", 0);
	}
	
	public void useNextBookmarkForCharacter(BBCharacter theCharacter) {
		useBookmark(theCharacter);
	}
	
	public void useBookmark(BBCharacter theCharacter) {
		
		int intCount = availableBookmarkCount();
		
		// there are no bookmarks to be had
		if (intCount < 1) {
			return;
		}
		
		// The count is lowered before saving. saveCharacterWithName then adds the character's held
		// bookmarks back onto it.
		intCount -= 1;
		
		// save new number
		PlayerPrefs.SetInt("BBUnusedBookmarkCount", intCount);
		
		string bookmarkName = bookmarkNameForCharacter(theCharacter);
		
		// save the current character to the bookmark
		saveCharacterWithName(theCharacter, bookmarkName);
	}
	
	string bookmarkNameForCharacter(BBCharacter theCharacter) {
		
		string baseName = BBConfigManager.instance.stringForKey("bookmark name");
		
		// Replace <insert> with the current section ID
		baseName = baseName.Replace("<insert>", "" + theCharacter.currentSectionID);
		
		string nameAttempt = baseName;
		int suffix = 2;
		
		// If base "Section 12" is taken, this tries "Section 12 #2", then "Section 12 #3" and so
		// on. Past 1000 tries the base name is returned even though it is taken, so that save
		// replaces the existing one.
		while (saveGames.Contains(nameAttempt)) {
			nameAttempt = baseName + " #" + suffix;
			suffix += 1;
			// prevents scanning all the way to the end of a broken int counter
			if (suffix > 1000) {
				return baseName;
			}
		}
		
		return nameAttempt;
	}

}
