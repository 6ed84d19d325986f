/*
 * Tests coverage of a gamebook by automated play. Start loads the settings and the book, builds a
 * tracker of forward and back links for every section ID, marks unreachable islands, and then runs
 * three coroutines that share the hasFinished flag. updateSearch advances a GAPSmart search one
 * step per frame. updateTracker rotates the current test character on a weighted timer.
 * checkVisits recounts coverage and, once every section is covered, writes the dead links as JSON.
 * GAPLink, GAPQueue, GAPSection and GAPCharacter hold the tracker and search data.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class GAPController : MonoBehaviour 
{
	
	public BBGameController theGame;
	public string bookName;
	public int maxVisitCount = 10;
	
	public bool recordNormalEndings = false;
	public string endingFileName = "GAPEndings.txt";
	public string deadFileName = "GAPDeadLink.txt";
	
	public string gapConfig = "GAPConfig.txt";
	public string charConfig = "CharacterConfig.txt";
	public bool recordGapItems = true;
	public bool recordInventory = true;
	
	public GAPSection[] visitedSections;
	public bool ignoreDeadLinks = true;
	
	/// <summary>
	/// Per-character time slice in seconds, multiplied by the character's weight in updateTracker.
	/// </summary>
	public float testCycleDelay = 120f; //This is seconds
	
	public GAPRollTest testRoll;
	public GAPRollTest testStatRolls;
	
	public bool testCombatWin = true;
	public bool testCombatLose = true;
	public bool testCombatDraw = true;
	
	public bool testSkillPass = true;
	public bool testSkillFail = true;
	
	public GAPTradeTest testTradeLink = GAPTradeTest.BuyAllOrNothing;
	
	private GAPSmart gapProcess;
	private List<GAPCharacter> gapChars;
	/// <summary>
	/// Index into gapChars of the character used when the search is reseeded. updateTracker
	/// advances it in a cycle.
	/// </summary>
	private int currChar;
	
	/// <summary>
	/// Set by the Space key in updateSearch or by full coverage in checkVisits. Every coroutine
	/// leaves its loop once it is set.
	/// </summary>
	private bool hasFinished;
	
	//some counters
	private int endCount;
	private int sectionsDone;
	
	private int sectionsFound;
	private int linksFound;
	/// <summary>
	/// Counts every story link found while building the tracker, endings included.
	/// </summary>
	private int linksTotal;
	
	//this will set the initial configs
	//currently runs through all sections to check if all links are reached
	void Start()
	{
		// The config is read first because it may change bookName. Characters are parsed after the
		// book exists because each one is given theGame.book.
		parseGAPConfig();	
		theGame.bookName = bookName;
		theGame.book = new BBBook(bookName, true);
		
		theGame.book.cacheSections = true; //hopefully this helps
		theGame.book.preloadAllSections();
		parseCharConfig();
		
		initSectionTracker();
		// initSearch reads gapChars[currChar], so the character config must exist and list at
		// least one character.
		initSearch();
		StartCoroutine("updateSearch");
		StartCoroutine("updateTracker");
		StartCoroutine("checkVisits");
	}
	
	static int CompareSectionOrder(int sectionX, int sectionY)
	{
		if (sectionX > sectionY)
		{
			return 1;
		}
		if (sectionX < sectionY)
		{
			return -1;
		}
		return 0;
	}
	
	//this might cause problems in the future since we are not using
	//zero indexes for sections
	private void initSectionTracker()
	{
		// Section keys are strings and must all parse as integers.
		List<int> keysList = new List<int>();
		foreach (string sectionKey in theGame.book.sectionMap.Keys)
		{
			keysList.Add(int.Parse(sectionKey));
		}
		keysList.Sort(CompareSectionOrder);
		UnityEngine.Debug.Log(keysList[keysList.Count-1]);
		
		// Projected Hack:
		// theGame.book.sectionMap.Keys.Count does not ALWAYS represent the 
		// highest number! Sorting numbers is a workaround to overcome this.
		if (keysList.Count <= keysList[keysList.Count-1])
		{
			// The array is indexed by section ID, so it needs max ID + 1 slots. For keys {1, 2, 5}
			// the count is 3 ≤ 5, giving length 6 for IDs 0 to 5.
			visitedSections = new GAPSection[keysList[keysList.Count-1]+1];
		}
		else
		{
			visitedSections = new GAPSection[theGame.book.sectionMap.Keys.Count];
		}
		
		//first pass, sort forward and backlinks w/tracker
		for (int i=0; i<visitedSections.Length; i++)
		{
			// Every index from 0 up to the top ID is visited, including IDs that have no entry in
			// the section map.
			BBSection tempSect = theGame.book.sectionWithID(i);
			if (visitedSections[i] == null)
			{
				visitedSections[i] = new GAPSection();
			}
			if (i == 614)
			{
				UnityEngine.Debug.Log("This Section");
			}
			int linkCount = 0;
			for (int j=0; j<tempSect.tokenList.Count; j++)
			{
				if (tempSect.tokenList[j] is BBStoryLink)
				{
					visitedSections[i].forwardLinks.Add(
					new GAPLink(((tempSect.tokenList[j]) as BBStoryLink).sectionID, 
													((tempSect.tokenList[j]) as BBStoryLink).type));
					linksTotal++;
					
					// A link ID below 1 marks an ending. Only arrow links to a positive ID add a
					// back link on the target, so that ID must fall inside the array.
					if (visitedSections[i].forwardLinks[linkCount].linkID < 1)
					{
						visitedSections[i].isEnding = true;
					}
					else if ((visitedSections[i].forwardLinks[linkCount].linkType ==  BBLinkType.ARROW)&&
							(visitedSections[i].forwardLinks[linkCount].linkID > 0))
					{
						if (visitedSections[visitedSections[i].forwardLinks[linkCount].linkID] == null)
						{
							visitedSections[visitedSections[i].forwardLinks[linkCount].linkID] = new GAPSection();
						}
						visitedSections[visitedSections[i].forwardLinks[linkCount].linkID].backLinks.Add(new GAPLink(i,BBLinkType.ARROW));
					}
					linkCount++;
				}
			}
		}
		
		//set mark forward for achieved links and initialize padding sections
		//or islands (hints for disconnects)
		for (int i=2; i<visitedSections.Length; i++)
		{
			if (visitedSections[i] == null)
			{
				visitedSections[i] = new GAPSection();
				visitedSections[i].sectionState = SectionState.PADDING;
				visitedSections[i].sectionTaken = 1;
			}
			else if (visitedSections[i].backLinks.Count == 0)
			{
				// From ID 2 up, a section with no incoming arrow link is marked ISLAND and counted
				// as taken, so it does not block coverage.
				visitedSections[i].sectionState = SectionState.ISLAND;

				visitedSections[i].sectionTaken = 1;
			}
		}
		
		//decrement backlinks from islands and check if empty
		for (int i=2; i<visitedSections.Length; i++)
		{
			if (visitedSections[i].sectionState == SectionState.ISLAND)
			{
				checkIslands(i);
			}
		}
		
		
		
		// Section 0 is marked covered and done up front, so it never counts as missing.
		visitedSections[0].sectionTaken++;
		visitedSections[0].sectionState = SectionState.DONE;
	}
	
	//for each section, check if all backlinks are visited
	private void checkIslands(int sectionID)
	{
		// Stops the recursion at ending links, whose IDs are below 1.
		if (sectionID < 1)
		{
			return;
		}
		// A section becomes an island only when none of its back-link sources is still UNVISITED.
		for (int i=0; i<visitedSections[sectionID].backLinks.Count; i++)
		{
			if (visitedSections[visitedSections[sectionID].backLinks[i].linkID].sectionState==SectionState.UNVISITED)
			{
				return;
			}
		}
		// wasChecked prevents repeated work and endless recursion around cycles.
		if (visitedSections[sectionID].wasChecked)
		{
			return;
		}
		visitedSections[sectionID].wasChecked = true;
		UnityEngine.Debug.Log("Found ISLAND at Section:"+sectionID);
		
		visitedSections[sectionID].sectionState = SectionState.ISLAND;
		
		visitedSections[sectionID].sectionTaken = 1;
		// Every forward link of an island counts as taken and each target is tested in turn, so
		// sections reachable only from islands become islands too.
		for (int i=0; i<visitedSections[sectionID].forwardLinks.Count; i++)
		{
			visitedSections[sectionID].forwardLinks[i].linkTaken = 1;
			checkIslands(visitedSections[sectionID].forwardLinks[i].linkID);
		}
	}
	
	private void initSearch()
	{
		// CreateText creates or truncates the endings file, so each run starts with it empty.
		TextWriter tw = File.CreateText(endingFileName); 
		tw.Close();
		gapProcess = new GAPSmart(this);
		gapProcess.gapNext = new GAPQueue(1, gapChars[currChar].character.deepCopy(),0);
	}

	
	IEnumerator updateSearch()
	{
		while (!hasFinished)
		{
			//if GAP finished 
			if (gapProcess.gapNext == null)
			{
				//reset the process with the initial section
				gapProcess.gapNext = new GAPQueue(1,gapChars[currChar].character.deepCopy(),0);
			}
			// When the queue runs out, it is reseeded from section 1 with a deep copy of whichever
			// character is current, at step 0.
			gapProcess.processNext();
			//check if user wants to end with displaying dead links
			if ((Input.GetKey(KeyCode.Space))&&(!hasFinished))
			{
				// Holding Space ends the whole test early and writes the dead-link file with the
				// coverage so far.
				hasFinished = true;
				displayDead();
				break;
			}
			yield return null;
		}
	}
	
	IEnumerator updateTracker()
	{
		//while we are not done
		while (!hasFinished)
		{
			//wait for a bit before switching to next character
			yield return new WaitForSeconds(testCycleDelay*gapChars[currChar].weight);
			// With the default 120 s delay, a character of weight 0.5 stays current for 60 s
			// before the index moves on, wrapping to 0.
			currChar++;
			if (currChar >= gapChars.Count)
			{
				currChar = 0;
			}
			
			if (hasFinished)
			{
				break;
			}
		}
	}
	
	public void displayDead()
	{
		// Open the file we are going to write to.
		TextWriter tw = File.CreateText(deadFileName); 
		
		// Write the Start of the JSON Array
		tw.Write("[");
		// Loop thru each of the sections in the book.
		for (int i=0; i<visitedSections.Length; i++)
		{
			if (i==0)
			{
				// Writes a JSON array with one object per section. Every object after the first is
				// preceded by a comma, and all values are quoted strings.
				tw.Write("\n{\"Section\":\""+i+"\",");
			}
			else
			{
				tw.Write(",\n{\"Section\":\""+i+"\",");	
			}
			tw.Write("\"State\":\""+visitedSections[i].sectionState+"\"");
			bool hasDead = false;
			for (int j=0; j<visitedSections[i].forwardLinks.Count; j++)
			{
				// A link with linkTaken 0 was never followed. It is listed under DeadLinks by its
				// 1-based position, for example {"Link":"2","toSection":"7","linkType":"ARROW"}.
				if (visitedSections[i].forwardLinks[j].linkTaken == 0)
				{
					if (!hasDead)
					{
						tw.Write(",\"DeadLinks\":\n\t[\n\t{\"Link\":\""+(j+1)+"\",");
					}
					else
					{
						tw.Write(",\n\t{\"Link\":\""+(j+1)+"\",");
					}
					hasDead = true;
					tw.Write("\"toSection\":\""+visitedSections[i].forwardLinks[j].linkID+"\",");
					tw.Write("\"linkType\":\""+visitedSections[i].forwardLinks[j].linkType+"\"}");
				}
			}

			
			if (hasDead)
			{
				tw.Write("\n\t]\n}");
			}
			else
			{
				tw.Write("}");
			}	
		}
		tw.Write("]");
		tw.Close();
	}
	
	
	//let them know there are dead links
	//actually, we are checking if all sections are visited
	IEnumerator checkVisits()
	{
		while (!hasFinished)
		{
			bool allSectionsCovered = true;
			
			//display the counters
			int sectFind = 0;
			int lFound = 0;
			for (int i=0; i<visitedSections.Length; i++)
			{
				// sectionTaken 0 means the section is not yet covered. Islands and section 0 are
				// set nonzero during setup.
				if (visitedSections[i].sectionTaken == 0)
				{
					allSectionsCovered = false;
				}
				else
				{
					sectFind++;
					for (int j=0; j<visitedSections[i].forwardLinks.Count; j++)
					{
						// Untaken links only count against coverage
						// when dead links are not ignored.
						if (visitedSections[i].forwardLinks[j].linkTaken == 0)
						{
							// With ignoreDeadLinks set, only untaken sections block completion.
							if (!ignoreDeadLinks)
							{
								allSectionsCovered = false;
							}
						}
						else
						{
							lFound++;
						}
					}
				}
			} 
			linksFound = lFound;
			sectionsFound = sectFind;
			
						
			//if all sections were visited then we are done
			if (!allSectionsCovered)
			{	
				//if GAP fails then give other Characters a chance.
				yield return new WaitForSeconds(30f);
				
				//just a counter variable at the moment
				sectionsDone = 0;
				// sectionsDone counts DONE states and is refreshed only after the 30-second wait,
				// so it lags the found counters.
				for (int i=0; i<visitedSections.Length; i++)
				{
					if (visitedSections[i].sectionState == SectionState.DONE)
					{
						sectionsDone++;
					}
				}
				
				UnityEngine.Debug.Log("DoneCount:"+sectionsDone+" with Current Character: "+gapChars[currChar].character.name()+" for next: "+(testCycleDelay*gapChars[currChar].weight)+" secs");
				
			}
			else
			{
				//after it is done, display the dead links
				hasFinished = true;
				// Reached on full coverage. Setting hasFinished also ends updateSearch and
				// updateTracker at their next loop check.
				displayDead();
			}
		}	
	}
	
	public void incrementEndCount()
	{
		endCount++;
	}
	
	public int getEndCount()
	{
		return endCount;
	}
	
	/// <summary>
	/// Refreshed on each checkVisits pass, which can be up to 30 seconds apart.
	/// </summary>
	public int getSectionFound()
	{
		return sectionsFound;
	}
	
	public int getSectionDone()
	{
		return sectionsDone;
	}

	public int getLinkFound()
	{
		return linksFound;
	}
	
	public int getLinkTotal()
	{
		return linksTotal;
	}
	
	public string getCurrCharacter()
	{
		return gapChars[currChar].character.name();
	}
	
	public bool isDone()
	{
		return hasFinished;
	}
	
	/// <summary>
	/// Returns deepCopy() of the current character rather than the stored one.
	/// </summary>
	public BBCharacter getCharCopy()
	{
		return gapChars[currChar].character.deepCopy();
	}
	
	public void parseCharConfig()
	{
		string fileName = charConfig; 
		if (!File.Exists(fileName))
		{
			UnityEngine.Debug.Log ("NO Character Config");
			return;
		}

		// Expects a JSON array of objects, one per test character. The list is rebuilt, and a
		// missing file leaves gapChars as it was.
		string fileContents = System.IO.File.ReadAllText(fileName);
		UnityEngine.Debug.Log (fileContents);
		ArrayList result = (ArrayList)BBJSONParser.JsonDecode(fileContents);
		UnityEngine.Debug.Log (result);
		gapChars = new List<GAPCharacter>();
			
		foreach(Hashtable charConfig in result)
		{
			gapChars.Add(new GAPCharacter(charConfig, theGame));
		}
	}
	
	public void parseGAPConfig()
	{
		string fileName = gapConfig; 
		if (!File.Exists(fileName))
		{
			UnityEngine.Debug.Log ("No Config!");
			return;
		}

		string fileContents = System.IO.File.ReadAllText(fileName);
		// Expects a JSON array of objects. Each key is optional, and a later object overrides an
		// earlier one.
		ArrayList result = (ArrayList)BBJSONParser.JsonDecode(fileContents);
		
		foreach(Hashtable item in result)
		{
			if (item["BookName"] != null)
			{
				bookName = item["BookName"] as string;
			}
			if (item["MaxVisitCount"] != null)
			{
				// Values must be JSON strings: "as string" turns any other type into null, and the
				// Parse calls then throw.
				maxVisitCount = int.Parse(item["MaxVisitCount"] as string);
			}
			if (item["EndFileName"] != null)
			{
				endingFileName = item["EndFileName"] as string;
			}
			if (item["CharFileName"] != null)
			{
				charConfig = item["CharFileName"] as string;
			}
			if (item["DeadFileName"] != null)
			{
				deadFileName = item["DeadFileName"] as string;
			}
			if (item["RecordNormalEndings"] != null)
			{
				recordNormalEndings = bool.Parse(item["RecordNormalEndings"] as string);
			}
			if (item["RecordGapItems"] != null)
			{
				recordGapItems = bool.Parse(item["RecordGapItems"] as string);
			}
			if (item["RecordInventory"] != null)
			{
				recordInventory = bool.Parse(item["RecordInventory"] as string);
			}
			if (item["TestCycleDelay"] != null)
			{
				testCycleDelay = float.Parse(item["TestCycleDelay"] as string);
			}
			if (item["TestCombatWin"] != null)
			{
				testCombatWin = bool.Parse(item["TestCombatWin"] as string);
			}
			if (item["TestCombatLose"] != null)
			{
				testCombatLose = bool.Parse(item["TestCombatLose"] as string);
			}
			if (item["TestCombatDraw"] != null)
			{
				testCombatDraw = bool.Parse(item["TestCombatDraw"] as string);
			}
			if (item["TestSkillPass"] != null)
			{
				testSkillPass = bool.Parse(item["TestSkillPass"] as string);
			}
			if (item["TestSkillFail"] != null)
			{
				testSkillFail = bool.Parse(item["TestSkillFail"] as string);
			}
			
			if (item["TestRoll"] != null)
			{
				// Options are matched by exact enum member name. An unmatched name keeps the
				// current value.
				foreach (GAPRollTest rollType in Enum.GetValues(typeof(GAPRollTest)))
				{
					if (rollType.ToString() == item["TestRoll"] as string)
					{
						testRoll = rollType;
						break;
					}
				}
			}
			
			if (item["TestRollStat"] != null)
			{
				foreach (GAPRollTest rollType in Enum.GetValues(typeof(GAPRollTest)))
				{
					if (rollType.ToString() == item["TestRollStat"] as string)
					{
						testStatRolls = rollType;
						break;
					}
				}
			}
			
			if (item["TestTradeLink"] != null)
			{
				foreach (GAPTradeTest tradeType in Enum.GetValues(typeof(GAPTradeTest)))
				{
					if (tradeType.ToString() == item["TestTradeLink"] as string)
					{
						testTradeLink = tradeType;
						break;
					}
				}
			}
		}
	}
}

/// <summary>
/// One outgoing link in the tracker. linkTaken 0 means never followed, which displayDead reports as
/// dead.
/// </summary>
public class GAPLink
{
	public int linkID;
	public int linkTaken;
	public BBLinkType linkType;
	
	public GAPLink(int link, BBLinkType type)
	{
		linkID = link;
		linkTaken = 0;
		linkType = type;
	}
}

/// <summary>
/// One pending search state: the section to process, the character state carried there and the
/// steps taken so far.
/// </summary>
public class GAPQueue
{
	public int sectionNumber;
	public BBCharacter character;
	public int stepCount;
	
	public GAPQueue(int sectNum, BBCharacter charact, int sCount)
	{
		sectionNumber = sectNum;
		character = charact;
		stepCount = sCount;
	}
}

/// <summary>
/// Tracker entry for one section ID. sectionTaken is a coverage count, and wasChecked guards the
/// island walk.
/// </summary>
public class GAPSection
{
	public List<GAPLink> forwardLinks;
	public List<GAPLink> backLinks;
	public int sectionTaken;
	public bool isEnding;
	public SectionState sectionState;
	public bool wasChecked;
	
	public GAPSection()
	{
		forwardLinks = new List<GAPLink>();
		backLinks = new List<GAPLink>();
		sectionTaken = 0;
		isEnding = false;
		sectionState = SectionState.UNVISITED;
		wasChecked = false;
	}
}

/// <summary>
/// A test character built from one character-config entry. Its weight scales its time slice.
/// </summary>
public class GAPCharacter
{
	public BBCharacter character;
	public float weight = 1f;
	
	public GAPCharacter(Hashtable charData, BBGameController theGame)
	{
		UnityEngine.Debug.Log(charData["CharName"] as string);
		character = new BBCharacter();
		character.book = theGame.book;
		
		BBInventoryItem pcName;
		// The player name is stored as an inventory item, falling back to "NoName".
		if (charData["CharName"] != null)
		{
			pcName = new BBInventoryItem("playerName", "playerName", 
																charData["CharName"] as string, 1, 0);
		}
		else
		{
			pcName = new BBInventoryItem("playerName", "playerName", "NoName", 1, 0);
		}
		
		character.pickupItem(pcName);
		if (charData["weight"] != null)
		{
			this.weight = float.Parse(charData["weight"] as string);
		}
		if (charData["itemList"] != null)
		{
			//this is a list of Item Hashes
			ArrayList itemList = charData["itemList"] as ArrayList;
			foreach (Hashtable itemData in itemList)
			{
				// Each item needs gameID and quantity as strings. slots is optional.
				if (itemData["slots"] != null)
				{				
					character.pickupItemWithID(itemData["gameID"] as string, int.Parse(itemData["quantity"] as string), 
															int.Parse(itemData["slots"] as string));	
				}
				else
				{
					character.pickupItemWithID(itemData["gameID"] as string, 
													int.Parse(itemData["quantity"] as string));
				}
			}
		}
	}
}
