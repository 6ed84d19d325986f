/*
 * Loads a book whose content is described by JSON files, either from Unity Resources under
 * "GAML/<name>/" or, in raw mode, from disk files ending in ".txt" or ".json". Each constructor
 * chooses the source, then calls parseMeta to fill itemHash (items keyed by gameID), sectionMap
 * and imageMeta. It then calls updateConfig, which passes every "bookLevelConfig" item to
 * BBConfigManager. Sections are read on demand as token lists wrapped in BBSection, and are kept
 * in sectionCache only once cacheSections is set.
 */
using System.Collections;
using System.IO;
using UnityEngine;

public class BBBook {
	public bool cacheSections;
	public string bookName;	
	public Hashtable sectionMap;
	public Hashtable imageMeta;
	
	public ArrayList allItems = new ArrayList();
	private Hashtable sectionCache = new Hashtable();
	private Hashtable itemHash = new Hashtable();
	/// <summary>
	/// When true, every load checks File.Exists on a suffixed path instead of calling
	/// Resources.Load.
	/// </summary>
	private bool _isRaw;

	
	public BBBook(string theBookName, bool raw) {
		_isRaw = raw;
		bookName = theBookName;
		
		parseMeta();	
		
		updateConfig();
	}
	
	/// <summary>
	/// With "UseExternalFiles" on, bookName becomes a full path prefix, so "intro" becomes
	/// persistentDataPath + "/GAML/intro/intro" and names such as "_meta" resolve inside that
	/// folder; otherwise _isRaw keeps its default of false.
	/// </summary>
	public BBBook(string theBookName) {
		if(BBConfigManager.instance.boolForKey("UseExternalFiles") == true)
		{
			_isRaw = true;
			bookName = Application.persistentDataPath + "/GAML/" + theBookName + "/" + theBookName;
		}
		else
		{
			bookName = theBookName;
		}
		
		parseMeta();	

		updateConfig();
	}
	
	// have to update config because this book might have specific configuration
	public void updateConfig () {
		// Book config is reset before each bookLevelConfig item's "value" table is added; items
		// arrive in Hashtable enumeration order, which is not defined.
		BBConfigManager.instance.resetBookConfig();
		foreach(Hashtable configObject in gameObjectsOfType("bookLevelConfig")) {
			Hashtable bookConfig = configObject["value"] as Hashtable;
			
			BBConfigManager.instance.addBookConfigEntries(bookConfig);
		}
	}
	
	/// <summary>
	/// Linear scan comparing each item's "type" string; returns an empty list when nothing matches,
	/// in no defined order.
	/// </summary>
	public ArrayList gameObjectsOfType(string type) {
		ArrayList objectsOfType = new ArrayList();
		
		foreach (Hashtable o in itemHash.Values) {
			if (o["type"] as string == type) {
				objectsOfType.Add(o);
			}
		}
		
		return objectsOfType;
	}
	
	/// <summary>
	/// Only entries with a gameID were stored, so the list has no nulls; the IDs are strings and
	/// sort as text, so "10" comes before "9".
	/// </summary>
	public ArrayList allGameIDs() {
		ArrayList ids = new ArrayList();
		
		foreach (Hashtable o in itemHash.Values) {
			ids.Add(o["gameID"]);
		}
		
		ids.Sort();
		
		return ids;
	}
	
	/// <summary>
	/// Needs sectionMap loaded by parseMeta and keys that parse as integers, since int.Parse throws
	/// on any other key.
	/// </summary>
	public void preloadAllSections() {
		cacheSections = true;
		foreach (string key in sectionMap.Keys) {
			cacheSectionWithID(int.Parse(key));
		}		
	}
	
	public void parseMeta() {
		string metaFilename = metaFileNameJSON();
		
		// In raw mode ".txt" is tried before ".json", and a missing meta or map file returns
		// early, leaving the later tables unloaded; the Resources branch aborts only on missing
		// meta.
		if (_isRaw) {
			ArrayList meta = null;
			if(File.Exists(metaFilename + ".txt")){
				meta = (ArrayList)BBJSONParser.JsonDecode(BBSystemHelper.stringWithContentsOfFile (metaFilename + ".txt"));
			}
			else if (File.Exists(metaFilename + ".json")){
				meta = (ArrayList)BBJSONParser.JsonDecode(BBSystemHelper.stringWithContentsOfFile (metaFilename + ".json"));
			}
			else {
				Debug.Log ("CANNOT FIND (\".txt\" or \".json\") META FILE: " + metaFilename);
				return;
			}
			
			foreach (Hashtable metaEntry in meta) {
				if (metaEntry["gameID"] != null) {
					// A duplicate gameID overwrites the earlier entry; entries without a gameID
					// are skipped.
					itemHash[(metaEntry["gameID"] as string)] = metaEntry;
				}
			}
			
			string mapFilename = mapFileNameJSON();
			if(File.Exists(mapFilename + ".txt")){
				sectionMap = (Hashtable)BBJSONParser.JsonDecode(BBSystemHelper.stringWithContentsOfFile (mapFilename + ".txt"));
			}
			else if (File.Exists(mapFilename + ".json")){
				sectionMap = (Hashtable)BBJSONParser.JsonDecode(BBSystemHelper.stringWithContentsOfFile (mapFilename + ".json"));
			}
			else {
				Debug.Log ("CANNOT FIND (\".txt\" or \".json\") MAP FILE: " + mapFilename);
				return;
			}
			
			string imageMetaFilename = imageMetaFileNameJSON();
			if(File.Exists(imageMetaFilename + ".txt")){
				imageMeta = (Hashtable)BBJSONParser.JsonDecode(BBSystemHelper.stringWithContentsOfFile (imageMetaFilename + ".txt"));
			}
			else if (File.Exists(imageMetaFilename + ".json")){
				imageMeta = (Hashtable)BBJSONParser.JsonDecode(BBSystemHelper.stringWithContentsOfFile (imageMetaFilename + ".json"));
			}
			else {
				Debug.Log ("CANNOT FIND (\".txt\" or \".json\") IMAGE META FILE: " + imageMetaFilename);
				return;
			}
		} else {
			// Resources paths omit the extension, giving for example "GAML/intro/intro_meta".
			string jsonFilename = "GAML/" + bookName + "/" + metaFilename;

			TextAsset jsonMeta = Resources.Load(jsonFilename) as TextAsset;

			if (jsonMeta == null) {
				Debug.Log ("CANNOT FIND META FILE: " + jsonFilename);
				return;
			}

			ArrayList meta = (ArrayList)BBJSONParser.JsonDecode(jsonMeta.text);

			foreach (Hashtable metaEntry in meta) {
				if (metaEntry["gameID"] != null) {
					itemHash[(metaEntry["gameID"] as string)] = metaEntry;
				}
			}

			string mapFilename = mapFileNameJSON();
			jsonFilename = "GAML/" + bookName + "/" + mapFilename;

			jsonMeta = Resources.Load(jsonFilename) as TextAsset;

			// A missing map or image meta asset leaves that table null instead of aborting.
			if (jsonMeta != null) {
				sectionMap = (Hashtable)BBJSONParser.JsonDecode(jsonMeta.text);
			}

			string imageMetaFilename = imageMetaFileNameJSON();
			jsonFilename = "GAML/" + bookName + "/" + imageMetaFilename;
						
			jsonMeta = Resources.Load(jsonFilename) as TextAsset;
			
			if (jsonMeta != null) {
				imageMeta = (Hashtable)BBJSONParser.JsonDecode(jsonMeta.text);
			}
		}
	}
	
	public string resourceDirectory() {
		if(_isRaw)
			return bookName + "/";
		else
			return "GAML/" + bookName + "/";
	}
	
	/// <summary>
	/// Hashtable throws on a null key, hence the guard; an unknown ID returns null.
	/// </summary>
	public Hashtable gameObjectWithID(string theID) {
		if (theID == null) {
			return null;
		}
		
		return (itemHash[theID] as Hashtable);
	}
	
	/// <summary>
	/// With caching on, a miss loads the section and stores it under "section" + ID; without
	/// caching, every call reads the file again and builds a new BBSection.
	/// </summary>
	public BBSection sectionWithID(int sectionID) {
		if (cacheSections) {
			BBSection section = sectionCache["section" + sectionID] as BBSection;
			if (section != null) {
				return section;
			}
			cacheSectionWithID(sectionID);
			return sectionCache["section" + sectionID] as BBSection;
		}
		return loadSectionFromDiskWithID(sectionID);
	}
	
	public void cacheSectionWithID(int sectionID) {	
		BBSection newSection = loadSectionFromDiskWithID(sectionID);
				
		sectionCache["section" + sectionID] = newSection;
	}
	
	public BBSection loadSectionFromDiskWithID(int sectionID) {
		ArrayList tokens = loadSectionTokens(bookName, sectionID);
		
		return new BBSection(sectionID, tokens, sectionMap);
	}
	
	/// <summary>
	/// A missing section file yields an empty token list rather than null.
	/// </summary>
	public ArrayList loadSectionTokens(string bookPrefix, int sectionID) {
		if (_isRaw) {			
			// For bookName "intro" and section 3 this is "intro_3", tried with ".txt" and then
			// ".json"; in raw mode the prefix is already a full path.
			string sectionFilename = bookPrefix + "_" + sectionID;

			if(File.Exists (sectionFilename + ".txt")){
				return (ArrayList)BBJSONParser.JsonDecode(BBSystemHelper.stringWithContentsOfFile (sectionFilename + ".txt"));
			}
			else if (File.Exists (sectionFilename + ".json")){
				return (ArrayList)BBJSONParser.JsonDecode(BBSystemHelper.stringWithContentsOfFile (sectionFilename + ".json"));
			}
			else
				return new ArrayList();
		} else {
			string sectionFilename = bookPrefix + "_" + sectionID;
			// For example "GAML/intro/intro_3".
			string jsonFilename = "GAML/" + bookPrefix + "/" + sectionFilename;
			
			TextAsset jsonTokens = Resources.Load(jsonFilename) as TextAsset;
	
			if (jsonTokens == null) {
				return new ArrayList();
			}

			return (ArrayList)BBJSONParser.JsonDecode(jsonTokens.text);
		}
	}
	
	public string metaFileNameJSON() {
		return bookName + "_meta";
	}

	public string mapFileNameJSON() {
		return bookName + "_sectionMap";
	}
	
	public string imageMetaFileNameJSON() {
		return bookName + "_imageMeta";
	}
	
	/// <summary>
	/// Builds the same "&lt;book&gt;_&lt;id&gt;" name that loadSectionTokens uses.
	/// </summary>
	public string sectionFileNameJSON(int sectionID) {
		return bookName + "_" + sectionID;
	}
	
}
