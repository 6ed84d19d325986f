/*
 * Turns a section's list of instruction Hashtables into tokenList, which holds words, font
 * markers, link objects and layout records for display, and metaList, which holds inventory and
 * stat effects. It also sets the has* flags and chooses the displayed section number. The
 * constructor picks displayID and calls reparseContent, which calls unrollContent. unrollContent
 * dispatches each instruction to handleText, handleName, handleTurnto, handleRoll or handleImage,
 * all of which append to the shared tokenList. playerNameLastLoop carries state between handleName
 * and the next handleText. Per-section config entries are pushed into BBConfigManager's temporary
 * config.
 */
using System.Text.RegularExpressions; 
using UnityEngine;
using System.Collections;

public class BBSection {
	
	public int displayID;
	public int sectionID;
	public ArrayList contentChunks = new ArrayList();
	
	public ArrayList tokenList = new ArrayList();
	public ArrayList metaList = new ArrayList();

	public bool randomizeSections = true;
	/// <summary>
	/// Maps a sectionID string to the display number string.
	/// </summary>
	Hashtable sectionMap;
	
	public bool hasFight;
	public bool hasRoll;
	public bool hasImage;
	public bool hasSkillCheck;
	public bool hasStatRoll;
	public bool hasTrade;
	public bool hasSpecial;
	BBStoryLink rollingLink;
	
	/// <summary>
	/// Set right after a player name is written so the next text's leading punctuation joins the
	/// name.
	/// </summary>
	bool playerNameLastLoop;
	public bool reportUnknownTags;
	
	// sectionMap should be an array of sectionNumbers(strings), indexed by sectionID
	public BBSection(int anID, ArrayList chunks, Hashtable aMap) {
		
		sectionMap = aMap;
		
		sectionID = anID;
		randomizeSections = true;
		// The key defaults to 1, so numbers are randomized unless 0 has been stored.
		if(PlayerPrefs.GetInt("BBRandomizeSectionNumbersKey", 1) == 0){
			randomizeSections = false;
		}

		// Example: sectionID 12 and map["12"] = "87" give displayID 87. A missing key keeps 12,
		// and a non-numeric value makes int.Parse throw.
		if (randomizeSections && sectionMap != null) {
			string keyString = "" + sectionID;
			string displayIDString = sectionMap[keyString] as string;
			if (displayIDString == null) {
				displayID = sectionID;
			} else {
				displayID = int.Parse(displayIDString);
			}
		} else {
			displayID = sectionID;
		}
		
		reparseContent(chunks);
	}
	
	public void dumpRollingLink() {
		Debug.Log ("rolling link" + rollingLink);
	}

	public void reparseContent(ArrayList newChunks) {
		// Null or empty input keeps the current chunks and simply re-parses them.
		if (newChunks != null && newChunks.Count > 0) {
			contentChunks.Clear();
			contentChunks.AddRange(newChunks);
		}
		unrollContent(contentChunks);
	}
	
	public void unrollContent(ArrayList contentArray) {
		
		tokenList.Clear();
		metaList.Clear();
		
		// The previous section's temporary config is dropped first. This section's entries are
		// added only after the loop.
		BBConfigManager.instance.resetTempConfig();
		bool hasPerSectionConfig = false;
		Hashtable tempConfigEntries = new Hashtable();
		
		// Stays true until the first instruction that is not a comment, displayID, pagebreak or
		// parabreak. Every parabreak before that point becomes an indent token instead.
		bool firstTokenIsParaBreak = true;
		bool firstDirectionalParaBreakAvailable =true;
		bool shouldInsertPageBreakBeforeFirstLink = BBConfigManager.instance.boolForKey("insertPagebreakBeforeFirstLink");
		bool pageBreakInjected = false;
		
		foreach(Hashtable anInstruction in contentArray) {
			
			
			if(anInstruction["type"].Equals("comment")){
				//do nothing
			
			}else if(anInstruction["type"].Equals("displayID")){
				displayID = BBSystemHelper.intFromHashObject(anInstruction["value"]);
			
			}else if(anInstruction["type"].Equals("pagebreak")){
				// Only the first page break is kept. After one is injected before the first link,
				// later pagebreak instructions are dropped too.
				if(!pageBreakInjected){
					tokenList.Add(anInstruction);
				}
				pageBreakInjected = true;
			
			}else if(anInstruction["type"].Equals("parabreak")){
				if (!firstTokenIsParaBreak) {
					tokenList.Add(anInstruction);
					
				}
				else{
					Hashtable indentInstruction = new Hashtable();
					indentInstruction["type"] = "indent";
					tokenList.Add(indentInstruction);
				}
				
			} else {
				firstTokenIsParaBreak = false;
			
				if(anInstruction["type"].Equals("text")){
					//we need this one-offs for line and page breaking
					handleText(anInstruction["value"] as string);
					playerNameLastLoop = false;	
				}else{
					playerNameLastLoop = false;	
					// When back buttons are off (the PlayerPrefs value is not 1), an entrance
					// instruction matches no branch and is added raw by the final else.
					if(anInstruction["type"].Equals("entrance") && PlayerPrefs.GetInt("BBShowBackButtons", 1) == 1){
						// convert it into a turnto
						Hashtable turntoInstruction = new Hashtable();
						// Example: value 42 gives the link text "<--- Back To 42", followed by a
						// clearline token.
						string rawLink = "<--- Back To " + anInstruction["value"];
						turntoInstruction["link"] = rawLink;
						turntoInstruction["sectionID"] = anInstruction["value"];
						handleTurnto(turntoInstruction);
						
						Hashtable clearLineInstruction = new Hashtable();
						clearLineInstruction["type"] = "clearline";
						tokenList.Add(clearLineInstruction);
						
					} else if (anInstruction["type"].Equals("turnto")) {
						
						// Moves the page break to the last parabreak before the first turn-to
						// link, and only once per section.
						if (firstDirectionalParaBreakAvailable && shouldInsertPageBreakBeforeFirstLink && !pageBreakInjected) {
							insertPageBreakAtLastParabreak();
							pageBreakInjected = true;
						}	
						handleTurnto(anInstruction["value"] as Hashtable);
					
					} else if(anInstruction["type"].Equals("roll")){
						hasRoll = true;
						handleRoll(new BBRollLink(anInstruction["value"] as Hashtable), "startRoll");
						
					} else if (anInstruction["type"].Equals("config")){
						// Config entries are gathered here and applied together after the loop.
						tempConfigEntries[anInstruction["configKey"]] = anInstruction["configValue"];
						hasPerSectionConfig = true;
						
					} else if (anInstruction["type"].Equals("statRoll")){
						hasStatRoll = true;
						// Each special link is tagged with the action name it should trigger;
						// rollingLink ends up holding the last one.
						handleRoll(
							new BBStatRollLink(anInstruction["value"] as Hashtable), 
							"startStatRoll"
						);
					} else if (anInstruction["type"].Equals("modRoll")){
						hasStatRoll = true;
						handleRoll(
							new BBModRollLink(anInstruction["value"] as Hashtable), 
							"startModRoll"
						);
					} else if (anInstruction["type"].Equals("itemLink")){
						hasSpecial = true;
						handleRoll(
							new BBItemLink(anInstruction["value"] as Hashtable), 
							"startItemLink"
						);
					} else if (anInstruction["type"].Equals("riddle")){
						hasSpecial = true;
						handleRoll(
							new BBRiddleLink(anInstruction["value"] as Hashtable), 
							"startRiddleLink"
						);
					} else if (anInstruction["type"].Equals("inputLink")){
						hasSpecial = true;
						handleRoll(
							new BBInputLink(anInstruction["value"] as Hashtable), 
							"startInputLink"
						);
					} else if (anInstruction["type"].Equals("combat")){
						hasFight = true;
						handleRoll(
							new BBCombatLink(anInstruction["value"] as Hashtable), 
							"startCombatRoll"
						);
					} else if (anInstruction["type"].Equals("ffcombat")) {
						hasFight = true;
						handleRoll(
							new BBCombatLink(anInstruction["value"] as Hashtable), 
							"startFFCombatRoll"
						);
					} else if (anInstruction["type"].Equals("zombat")){
						hasFight = true;
						handleRoll(
							new BBCombatLink(anInstruction["value"] as Hashtable), 
							"startZombieCombatRoll"
						);
					} else if (anInstruction["type"].Equals("skill")){
						hasSkillCheck = true;
						handleRoll(
							new BBSkillLink(anInstruction["value"] as Hashtable), 
							"startSkillRoll"
						);
					} else if (anInstruction["type"].Equals("difficultyCheck")){
						handleRoll(
							new BBDifficultyLink(anInstruction["value"] as Hashtable), 
							"startDifficultyCheck"
						);
					} else if (anInstruction["type"].Equals("trade")){
						hasTrade = true;
						handleRoll(
							new BBTradeLink(anInstruction["value"] as Hashtable), 
							"startTrade"
						);
					} else if (anInstruction["type"].Equals("image")) {
						handleImage(anInstruction);
						
					} else if (anInstruction["type"].Equals("drop") || anInstruction["type"].Equals("pickup")) {
						// Meta instructions produce no display tokens and are only collected in
						// metaList.
						metaList.Add(anInstruction);
						
					} else if (anInstruction["type"].Equals("minus") || anInstruction["type"].Equals("plus")) {
						metaList.Add(anInstruction);
						
					} else if (anInstruction["type"].Equals("stash") || anInstruction["type"].Equals("unstash")) {
						metaList.Add(anInstruction);
						
					} else if (anInstruction["type"].Equals("gameEngineCommand")) {
						metaList.Add(anInstruction);
						
					} else if (anInstruction["type"].Equals("playerName")) {
						string nameString = BBGameController.instance.character.name();
						handleName(nameString);
						playerNameLastLoop = true;
						
					} else if (anInstruction["type"].Equals("version")) {
						
						string gamebookPrefix = BBConfigManager.instance.stringForKey("gamebookPrefix");
						string rulesPrefix = BBConfigManager.instance.stringForKey("rulesPrefix");
						string OUPrefix = BBConfigManager.instance.stringForKey("OUPrefix");
						string MoreBooksPrefix = BBConfigManager.instance.stringForKey("MoreBooksPrefix");
						
						handleText("vers: " + gamebookPrefix + ", " + rulesPrefix + ", " + OUPrefix + ", " + MoreBooksPrefix);
					
					} else {
					
						// With reporting on, known layout types are added silently and anything
						// else is logged. Either way the instruction is added to tokenList.
						if (reportUnknownTags) {
							string tagType = anInstruction["type"] as string;
							if (tagType == "parabreak" || tagType == "pagebreak" || tagType == "indent" || tagType == "font" || tagType == "align" || tagType == "section" || tagType == "clearline") {
								tokenList.Add(anInstruction);
								continue;
							} else {
								Debug.Log("unknown tag: " + tagType + " section:" + sectionID);
							}
						}
						tokenList.Add(anInstruction);
					}

				}
				
			}
		}
		
		// if we encountered any timebook style, per section configuration entries, these topline the file cache
		if (hasPerSectionConfig) {
			BBConfigManager.instance.addTempConfigEntries(tempConfigEntries);
		}
	}
	
	public void handleName(string rawText) {
		// Splitting on single spaces leaves empty pieces where spaces are doubled, and these are
		// skipped.
		string[] words = Regex.Split(rawText, " ");
		bool nameCheckFirstTimeThroughLoop = true;
		foreach (string aWord in words) {
			if (aWord.Length < 1) {
				continue;
			}
			// Only the name's first word may join the previous string token, and only when that
			// token ends in ' or ". Example: last token "\"" and name "Ann Lee" give "\"Ann" and
			// then "Lee".
			if (nameCheckFirstTimeThroughLoop && tokenList.Count > 0 && tokenList[tokenList.Count - 1].GetType() == typeof(string)) {
				// might we be after an apostrophe at the end of word -- only at this point, fixes the "good time to visit singapore'."
				string lastWord = tokenList[tokenList.Count - 1] as string;
				string possibleApostrophe = lastWord.Substring(lastWord.Length - 1, 1);
				if (possibleApostrophe == "'" && appendToLastWord(aWord)) {
					continue;
				}
				
				if (possibleApostrophe == "\"" && appendToLastWord(aWord)) {
					continue;
				}
			}
			nameCheckFirstTimeThroughLoop = false;
			tokenList.Add(aWord);
			
		}
	}
	
	public void handleText(string rawText) {
		string[] words = Regex.Split(rawText, " ");
		
		foreach(string aWord in words) {
			if (aWord.Length < 1) {
				continue;
			}

			// fix messing apostrophes after player names
			if (playerNameLastLoop) {
				playerNameLastLoop = false;
				
				
				
				string possibleApostrophe = aWord.Substring(0, 1);
				if (possibleApostrophe == "," && appendToLastWord(aWord)) {
					continue;
				}

				if (possibleApostrophe == "'" && appendToLastWord(aWord)) {
					continue;
				}

				if (possibleApostrophe == "." && appendToLastWord(aWord)) {
					continue;
				}
				if (possibleApostrophe == "?" && appendToLastWord(aWord)) {
					continue;
				}
				if (possibleApostrophe == "!" && appendToLastWord(aWord)) {
					continue;
				}
				if (possibleApostrophe == "\"" && appendToLastWord(aWord)) {
					continue;
				}
			}
			
			tokenList.Add(aWord);
			
		}
	}
	
	public bool appendToLastWord(string suffix) {
		// Returns false when the last token is a Hashtable or link, so the caller adds the word as
		// a new token. Expects tokenList to be non-empty.
		if (tokenList[tokenList.Count - 1].GetType() != typeof(string)) {
			return false;
		}
		string lastToken = tokenList[tokenList.Count - 1] as string;
		tokenList.RemoveAt(tokenList.Count - 1);
		lastToken += suffix;
		tokenList.Add(lastToken);
		return true;
	}
	
	public void handleImage(Hashtable record) {
		hasImage = true;
		tokenList.Add(record);
	}

	public void handleTurnto(Hashtable record){
		// Plain turn-to links get an empty delegateAction. When randomizing, the map sets the
		// displayed section.
		BBStoryLink link = new BBStoryLink(record);
		if (randomizeSections) {
			link.setDisplaySectionWithMap(sectionMap);
		}
		link.delegateAction = "";
		handleLink (link);
	}

	public void handleRoll(BBStoryLink link, string action) {
		link.delegateAction = action;
		handleLink(link);
		// Holds the most recent special link; in this class it is read only by dumpRollingLink.
		rollingLink = link;
	}

	public Hashtable fontRecord(string style) {
		Hashtable styleFlag = new Hashtable();
		styleFlag["type"] = "font";
		styleFlag["value"] = style;
		return styleFlag;
	}
	
	public void handleLink(BBStoryLink link) {
		// Example: link words "Turn", "to", "87" give bold, "Turn", "to", the link object, normal.
		// The last word is never added as a string; the link object takes its place.
		tokenList.Add(fontRecord("bold"));
		
		for (int i = 0; i < link.linkWords.Count - 1; i++){
			tokenList.Add (link.linkWords[i]);
		}
		tokenList.Add(link);
		tokenList.Add(fontRecord("normal"));
	}
	
	public void insertPageBreakAtLastParabreak() {
		// Scans backwards for the most recent parabreak record and inserts a pagebreak just before
		// it. Strings and link objects are skipped, and if no parabreak exists nothing is
		// inserted.
		for (int index = tokenList.Count - 1; index >= 0; index--) {
			if (tokenList[index].GetType() != typeof(Hashtable)) {
				continue;
			}
			
			Hashtable token = tokenList[index] as Hashtable;
			if (token["type"] != null && token["type"].Equals("parabreak")) {
				Hashtable newToken = new Hashtable();
				newToken["type"] = "pagebreak";
				tokenList.Insert(index, newToken);
				return;
			}
		}
	}
	
}
