/*
 * Writes one character as JSON to "savegames_" plus the save name in the documents directory, and
 * reads it back into a BBCharacter on demand. Objects built from a name load lazily and then cache
 * the character.
 */
using UnityEngine;
using System.Collections;

public class BBSavedGame {
	public string saveName;
	BBCharacter character;
	
	public BBSavedGame(string saveGameName) {
		saveName = saveGameName;
		character = null;
	}
	
	public BBSavedGame(BBCharacter aCharacter, string saveGameName) {
		saveName = saveGameName;
		character = aCharacter;
		cacheCharacterToDisk ();
	}
	
	public static void saveGame(BBCharacter aCharacter, string saveGameName) {
		BBSavedGame savedGame = new BBSavedGame(saveGameName);
		savedGame.character = aCharacter;
		savedGame.cacheCharacterToDisk();
	}
	
	public void cacheCharacterToDisk() {
		if (character == null) {
			return;
		}
		Hashtable archive = character.archiveRepresentation();
		string path = filepath();
		string jsonString = BBJSONParser.JsonEncode(archive);
		BBSystemHelper.saveStringToFile(jsonString, path);
		// The reference is dropped after writing, so savedCharacter on this object re-reads the
		// file.
		character = null;

	}
	
	public string filepath() {
		
		string prefix = "savegames_";
		string fileName = prefix + saveName;
		
		string savePath = BBSystemHelper.documentsDirectory();
		
		return savePath + fileName;
	}
	
	public BBCharacter savedCharacter() {
		
		if (character != null) {
			return character;
		}

		string rawString = BBSystemHelper.stringWithContentsOfFile(filepath());
		if (rawString == null) {
			return null;
		}

		// The file is expected to decode to a Hashtable; any other JSON root makes this cast
		// throw.
		Hashtable archivedCharacter = (Hashtable) BBJSONParser.JsonDecode(rawString);
		character = new BBCharacter(archivedCharacter);

		return character;

	}
	
}
