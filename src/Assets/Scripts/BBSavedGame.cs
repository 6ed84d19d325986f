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
		BBSavedGame aGameObject = new BBSavedGame(saveGameName);
		aGameObject.character = aCharacter;
		aGameObject.cacheCharacterToDisk();
	}
	
	public void cacheCharacterToDisk() {
		if (character == null) {
			return;
		}
		Hashtable aCharacter = character.archiveRepresentation();
		string path = filepath();
		string jsonString = BBJSONParser.JsonEncode(aCharacter);
		BBSystemHelper.saveStringToFile(jsonString, path);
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

		Hashtable archivedCharacter = (Hashtable) BBJSONParser.JsonDecode(rawString);
		BBCharacter characterObject = new BBCharacter(archivedCharacter);
		character = characterObject;

		return character;

	}
	
}
