/*
 * Explores a gamebook automatically, one step per call. processNext takes the pending section and
 * character in gapNext, records a visit marker on the character, and passes the section to
 * handleSection. handleSection chooses a combat, roll, stat-roll, skill, trade or plain link
 * chooser according to what the section contains. Each chooser picks an outgoing link that has
 * been taken few or no times so far, using the linkTaken counters in theGAP.visitedSections, and
 * returns the next GAPQueue, or null when the walk stops. Endings, loops and dead ends are
 * appended to theGAP.endingFileName by foundEnding. prevSection and prevLink carry the previous
 * step across calls, so a branch that runs dry can penalize the link that led into it.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// One instance drives one walk at a time, because prevSection and prevLink hold state between
/// successive processNext calls.
/// </summary>
public class GAPSmart
{
	/// <summary>
	/// The pending step: processNext reads it and replaces it with the chooser's result, and null
	/// means the walk has ended. It must be set before processNext runs, since the first thing read
	/// is its sectionNumber.
	/// </summary>
	public GAPQueue gapNext;
	public bool threadDone;
	GAPController theGAP;
	/// <summary>
	/// Section handled on the previous step, with 0 meaning none. handleSection runs before this is
	/// updated, so inside a chooser it still names the section that led here.
	/// </summary>
	int prevSection;
	/// <summary>
	/// Index into prevSection's forwardLinks of the link just followed. A chooser that finds
	/// nothing to do adds 10 to that link's linkTaken.
	/// </summary>
	int prevLink;

    /// <summary>
    /// gapNext starts null, so the caller has to assign a GAPQueue before the first processNext.
    /// </summary>
    public GAPSmart(GAPController gap)
    {
        gapNext = null;
        theGAP = gap;
    }

    public void processNext()
    {
        // A section number below 1 is what a link out of the book leads to, so it is logged as a
        // NORMAL ending rather than looked up in the book.
        if (gapNext.sectionNumber < 1)
        {
            foundEnding(gapNext.character, GAPEndType.NORMAL, gapNext.sectionNumber, gapNext.stepCount);
            // Marking the linking section DONE makes choosers in other sections count links into
            // it as finished.
            theGAP.visitedSections[prevSection].sectionState = SectionState.DONE;
            gapNext = null;
            return;
        }

        //check to see if already visited this point
        string tempCheckID = "_GAP_visited_" + gapNext.sectionNumber + "_step_" + gapNext.stepCount;
        // The marker joins section and step, and adds the visit count once the character has been
        // here before. For example, section 12 at step 3 with a count of 2 gives
        // "_GAP_visited_12_step_3_return_2". The count is read from the character's own inventory,
        // so it is kept per character copy.
        int visitCount = gapNext.character.inventoryItemQuantity(
            gapNext.character.visitedSectionKey(gapNext.sectionNumber));
        if (visitCount > 0)
        {
            tempCheckID = tempCheckID + "_return_" + visitCount;
        }

        //see if maxt visits has been reached
        if (visitCount > theGAP.maxVisitCount)
        {
            // Only a count strictly above maxVisitCount stops the walk. With a maximum of 2, a
            // count of 3 ends it as a LOOP, and unlike the NORMAL case no section is marked DONE.
            foundEnding(gapNext.character, GAPEndType.LOOP, gapNext.sectionNumber, gapNext.stepCount);
            gapNext = null;
            return;
        }

        // The marker is stored with type "gapItem" so that foundEnding can list the visited path
        // in pickup order.
        BBInventoryItem temp = new BBInventoryItem(tempCheckID, "gapItem", tempCheckID);
        gapNext.character.pickupItem(temp);

        // The step count is raised before handling, so the successor that gets queued carries the
        // new value.
        gapNext.stepCount++;
        int sectionNumber = gapNext.sectionNumber;
        gapNext = handleSection(gapNext);
        // prevSection is updated only after handleSection, so the chooser could still penalize the
        // link from the section before.
        prevSection = sectionNumber;
        // A null result ends the walk. Clearing both fields keeps the next walk's first dead end
        // from penalizing a link left over from this walk.
        if (gapNext == null)
        {
            prevSection = 0;
            prevLink = 0;
        }
    }

    /// <summary>
    /// Packs the target, character and step count into the next GAPQueue. Only splitLinkUnique and
    /// the roll handlers pass in a deep copy of the character.
    /// </summary>
    public GAPQueue queueNextSection(int sectionNumber, BBCharacter character, int stepCount)
	{
        return new GAPQueue(sectionNumber, character, stepCount);
	}

    //special case for findLinkType
    public BBStoryLink findLinkType(BBSection currSection, BBLinkType findType, BBCharacter character)
	{
		// linkCount counts only BBStoryLink tokens, so linkCount - 1 is the link's position in
		// forwardLinks. That indexing relies on forwardLinks listing the links in token order.
		int linkCount = 0;
		for (int lIndex = 0; lIndex < currSection.tokenList.Count; lIndex++)
		{
			if (currSection.tokenList[lIndex] is BBStoryLink)
			{
				linkCount++;
                if((currSection.tokenList[lIndex] as BBStoryLink).type == findType &&
                   (currSection.tokenList[lIndex] as BBStoryLink).isActiveFor(character))
				{
                    // Finding the link also counts as taking it, so this special link's counter
                    // rises on every visit. Only the first active link of the requested type is
                    // returned.
                    theGAP.visitedSections[currSection.sectionID].forwardLinks[linkCount - 1].linkTaken += 1;
                    return currSection.tokenList[lIndex] as BBStoryLink;
				}
            }
		}
        // When no active link of the type exists, the handlers also return null, and the walk ends
        // without writing an ending.
        Debug.Log("No Link of Type: " + findType.ToString() + " in Section: " + currSection.sectionID);
		return null;
	}
	
	/// <summary>
	/// Picks the active ARROW link with the smallest linkTaken among links whose target is not
	/// DONE. Ties go to the earliest link because the comparison is strict, so counts 3, 1, 1
	/// select the second link.
	/// </summary>
	public GAPQueue splitLink(BBSection currSection, BBCharacter character, int stepCount)
	{
		// doneAmount counts ARROW links into DONE sections, and currLinkCount counts all ARROW
		// links. Comparing the two separates a dead end from a fully explored section.
		int doneAmount=0;
	   	int linkCount = 0;
        int currLinkCount = 0;

        int currLinkIndex = -1;
        int currTokenIndex = -1;
        int minCount = -1;

		for (int lIndex = 0; lIndex < currSection.tokenList.Count; lIndex++)
		{
			if (currSection.tokenList[lIndex] is BBStoryLink)
			{		
				linkCount++;
				// Targets numbered 0 or less are never counted as done, so an active link out of
				// the book stays a candidate and leads processNext to a NORMAL ending.
				if((currSection.tokenList[lIndex] as BBStoryLink).sectionID > 0 && 
					(currSection.tokenList[lIndex] as BBStoryLink).type == BBLinkType.ARROW &&
					theGAP.visitedSections[(currSection.tokenList[lIndex] as BBStoryLink).sectionID].sectionState == SectionState.DONE)
				{
					doneAmount++;
				}
				else if ((currSection.tokenList[lIndex] as BBStoryLink).isActiveFor(character)  &&
                         ((currSection.tokenList[lIndex] as BBStoryLink).type == BBLinkType.ARROW))
				{
                    // minCount -1 means no candidate has been seen yet, so the first active ARROW
                    // link is always accepted.
                    if (minCount == -1 ||
                        theGAP.visitedSections[currSection.sectionID].forwardLinks[linkCount - 1].linkTaken < minCount)
                    {
                        currLinkIndex = linkCount - 1;
                        currTokenIndex = lIndex;
                        minCount = theGAP.visitedSections[currSection.sectionID].forwardLinks[linkCount - 1].linkTaken;
                    }
				}
				
				if ((currSection.tokenList[lIndex] as BBStoryLink).type == BBLinkType.ARROW)
				{
					currLinkCount++;
				}
			}
		}
		
		// With no candidate and no done links, the section is a real DEADEND and is logged. If
		// every ARROW link is done, the section itself becomes DONE. In between, for example 2 of
		// 3 links done and the third inactive, nothing is marked.
		if (currLinkIndex == -1)
		{
            if (doneAmount == 0)
            {
                foundEnding(character, GAPEndType.DEADEND, currSection.sectionID, stepCount);
            }
            else if (doneAmount == currLinkCount)
            {
                theGAP.visitedSections[currSection.sectionID].sectionState = SectionState.DONE;
            }
			if (prevSection > 0)
			{
				// Adding 10 to the link that led here steers the previous section toward its other
				// links on later visits. For example, a link taken 2 times jumps to 12.
				theGAP.visitedSections[prevSection].forwardLinks[prevLink].linkTaken += 10;
			}
			return null;
		}

        // The chosen link's counter rises, and prevLink records it so the next step can penalize
        // it if that step finds nothing.
        theGAP.visitedSections[currSection.sectionID].forwardLinks[currLinkIndex].linkTaken += 1;
        prevLink = currLinkIndex;
        return queueNextSection((currSection.tokenList[currTokenIndex] as BBStoryLink).sectionID, character, stepCount);
    }
    
    /// <summary>
    /// Returns one queue entry for each active, not-done ARROW link not yet marked in linksTaken,
    /// each carrying its own deep copy of the character. The roll handlers share a single
    /// linksTaken across all roll values, so a link reachable at several values is queued only for
    /// the first of them.
    /// </summary>
    public List<GAPQueue> splitLinkUnique(BBSection currSection,
                                          BBCharacter character, int stepCount, List<bool> linksTaken)
    {
        int doneAmount = 0;
        int currLinkCount = 0;
        int linkCount = 0;

        List<GAPQueue> linkQueue = new List<GAPQueue>();
        BBCharacter copyChar;

        for (int lIndex = 0; lIndex < currSection.tokenList.Count; lIndex++)
        {
            if (currSection.tokenList[lIndex] is BBStoryLink)
            {
                linkCount++;
                // linksTaken grows lazily up to the link count, so callers may pass an empty list.
                if (linksTaken.Count < linkCount)
                {
                    linksTaken.Add(false);
                }
                if ((currSection.tokenList[lIndex] as BBStoryLink).sectionID > 0 &&
                    (currSection.tokenList[lIndex] as BBStoryLink).type == BBLinkType.ARROW &&
                    theGAP.visitedSections[(currSection.tokenList[lIndex] as BBStoryLink).sectionID].sectionState == SectionState.DONE)
                {
                    doneAmount++;
                }
                else if ((currSection.tokenList[lIndex] as BBStoryLink).isActiveFor(character) &&
                         (currSection.tokenList[lIndex] as BBStoryLink).type == BBLinkType.ARROW &&
                         linksTaken[linkCount - 1]==false)
                {
                    linksTaken[linkCount - 1] = true;
                    // Every branch gets its own copy so that changes made along one branch do not
                    // reach the others.
                    copyChar = character.deepCopy();
                    linkQueue.Add(queueNextSection((currSection.tokenList[lIndex] as BBStoryLink).sectionID, copyChar, stepCount));
                }

                if ((currSection.tokenList[lIndex] as BBStoryLink).type == BBLinkType.ARROW)
                {
                   currLinkCount++;
                }
            }
        }

        // An empty result writes no ending here, because the roll handlers decide that. The DONE
        // test also passes for a section with no ARROW links, since both counts are then 0.
        if (linkQueue.Count == 0)
        {
            if (doneAmount == currLinkCount)
            {
                theGAP.visitedSections[currSection.sectionID].sectionState = SectionState.DONE;
            }
            if (prevSection > 0)
            {
                theGAP.visitedSections[prevSection].forwardLinks[prevLink].linkTaken += 10;
            }
        }

        return linkQueue;
    }

    /// <summary>
    /// Makes the same choice as splitLink, but also tracks the least-taken active trade link and
    /// may apply that trade to the character before moving on.
    /// </summary>
    public GAPQueue splitTrade(BBSection currSection, BBCharacter character, int stepCount)
	{
		int doneAmount=0;
	   	int linkCount = 0;
        int currLinkCount = 0;

        int currLinkIndex = -1;
        int currTokenIndex = -1;
        int minCount = -1;

		//Trade Only Logic
		int tradeLinkIndex = -1;
		// These mirror currLinkIndex, currTokenIndex and minCount, but for trade links.
		int tradeTokenIndex = -1;
		int minTradeCount = -1;
		
		for (int lIndex = 0; lIndex < currSection.tokenList.Count; lIndex++)
		{
			if (currSection.tokenList[lIndex] is BBStoryLink)
			{		
				linkCount++;
				//Trade Only Logic
				if (currSection.tokenList[lIndex] as BBTradeLink != null &&   //Trade Only Logic
					(currSection.tokenList[lIndex] as BBStoryLink).isActiveFor(character))
				{
					if (minTradeCount == -1 ||
					    theGAP.visitedSections[currSection.sectionID].forwardLinks[linkCount - 1].linkTaken < minTradeCount)
	               {
	                   tradeLinkIndex = linkCount - 1;
	                   tradeTokenIndex = lIndex;
	                   minTradeCount = theGAP.visitedSections[currSection.sectionID].forwardLinks[linkCount - 1].linkTaken;
	                   // When a trade link becomes the new minimum, continue skips the normal
	                   // checks for that token, so it is counted neither as done nor as an ARROW
	                   // link. A trade link that is not a new minimum falls through to those
	                   // checks.
	                   continue;
	                }
				}
				
				//Normal Logic - Tracks Done Count
				if((currSection.tokenList[lIndex] as BBStoryLink).sectionID > 0 && 
					(currSection.tokenList[lIndex] as BBStoryLink).type == BBLinkType.ARROW &&
					theGAP.visitedSections[(currSection.tokenList[lIndex] as BBStoryLink).sectionID].sectionState == SectionState.DONE)
				{
					doneAmount++;
				}
				//Normal Logic - Tracks Best Link and Index
				else if ((currSection.tokenList[lIndex] as BBStoryLink).isActiveFor(character)  &&
                         ((currSection.tokenList[lIndex] as BBStoryLink).type == BBLinkType.ARROW))
				{
                    if (minCount == -1 ||
                        theGAP.visitedSections[currSection.sectionID].forwardLinks[linkCount - 1].linkTaken < minCount)
                    {
                        currLinkIndex = linkCount - 1;
                        currTokenIndex = lIndex;
                        minCount = theGAP.visitedSections[currSection.sectionID].forwardLinks[linkCount - 1].linkTaken;
                    }
				}
				//Normal Logic - Tracks Total Count
				
				if ((currSection.tokenList[lIndex] as BBStoryLink).type == BBLinkType.ARROW)
				{
					currLinkCount++;
				}
			}
		}
		
		if (currLinkIndex == -1)
		{
            if (doneAmount == 0)
            {
                foundEnding(character, GAPEndType.DEADEND, currSection.sectionID, stepCount);
            }
            else if (doneAmount == currLinkCount)
            {
                theGAP.visitedSections[currSection.sectionID].sectionState = SectionState.DONE;
            }
			if (prevSection > 0)
			{
				theGAP.visitedSections[prevSection].forwardLinks[prevLink].linkTaken += 10;
			}
			return null;
		}
		
		//Trade Only Logic
		if (minCount > 0 && tradeLinkIndex >= 0)
		{
			// The trade is applied only when the chosen ARROW link has been taken before, that is
			// when minCount is above 0. On a first pass with count 0 the walk moves on untouched;
			// with count 2 the trade changes this same character, which is then queued.
			theGAP.visitedSections[currSection.sectionID].forwardLinks[tradeLinkIndex].linkTaken += 1;
            (currSection.tokenList[tradeTokenIndex] as BBTradeLink).applyTrade(character);
		}
		
        theGAP.visitedSections[currSection.sectionID].forwardLinks[currLinkIndex].linkTaken += 1;
        prevLink = currLinkIndex;
        return queueNextSection((currSection.tokenList[currTokenIndex] as BBStoryLink).sectionID, character, stepCount);
    }
    
    /// <summary>
    /// Applies the section to the character, then raises its visit counters. Only the first visit
    /// sets VISITED, so a later DONE state survives return visits.
    /// </summary>
    public GAPQueue handleSection(GAPQueue currGap)
    {
        BBSection currSection = theGAP.theGame.book.sectionWithID(currGap.sectionNumber);
        currGap.character.modifyWithSection(currSection);
        if (theGAP.visitedSections[currSection.sectionID].sectionTaken == 0)
        {
            theGAP.visitedSections[currSection.sectionID].sectionState = SectionState.VISITED;
        }
        theGAP.visitedSections[currSection.sectionID].sectionTaken += 1;
        // Exactly one handler runs, chosen in this order, so a section with both a fight and a
        // roll is handled as a fight.
        if (currSection.hasFight)
        {
            return handleCombatLink(currSection, currGap.character, currGap.stepCount);
        }
        else if (currSection.hasRoll)
        {
            return handleRollLink(currSection, currGap.character, currGap.stepCount);
        }
        else if (currSection.hasStatRoll)
        {
            return handleStatRollLink(currSection, currGap.character, currGap.stepCount);
        }
        else if (currSection.hasSkillCheck)
        {
            return handleSkillLink(currSection, currGap.character, currGap.stepCount);
        }
		else if (currSection.hasTrade)
		{
			return splitTrade(currSection, currGap.character, currGap.stepCount);
        }
        else
        {
            return splitLink(currSection, currGap.character, currGap.stepCount);
        }
    }
    
    /// <summary>
    /// Adds PASS and/or FAIL result items named from the link's gameID according to theGAP's test
    /// flags, then picks one link with splitLink. With both flags on, the character carries both
    /// results at once.
    /// </summary>
    public GAPQueue handleSkillLink(BBSection currSection, BBCharacter character, int stepCount)
    {
        BBSkillLink skillLink = findLinkType(currSection, BBLinkType.SKILL, character) as BBSkillLink;
        if (skillLink == null)
        {
            return null;
        }

        //GAPTest
        if (theGAP.testSkillPass)
        {
            string checkID = skillLink.gameID + "PASS";
            BBInventoryItem temp = new BBInventoryItem(checkID, "roll", skillLink.gameID);
            character.pickupItem(temp);
        }
        if (theGAP.testSkillFail)
        {
            string checkID = skillLink.gameID + "FAIL";
            BBInventoryItem temp = new BBInventoryItem(checkID, "roll", skillLink.gameID);
            character.pickupItem(temp);
        }
        return splitLink(currSection, character, stepCount);
    }

    /// <summary>
    /// Adds WIN, LOSE and possibly DRAW result items according to theGAP's test flags, then picks
    /// one link with splitLink.
    /// </summary>
    public GAPQueue handleCombatLink(BBSection currSection, BBCharacter character, int stepCount)
    {
        BBCombatLink combatLink = findLinkType(currSection, BBLinkType.COMBAT, character) as BBCombatLink;
        if (combatLink == null)
        {
            return null;
        }
        if (theGAP.testCombatWin)
        {
            string checkID = combatLink.gameID + "WIN";
            BBInventoryItem temp = new BBInventoryItem(checkID, "roll", combatLink.gameID);
            character.pickupItem(temp);
        }
        if (theGAP.testCombatLose)
        {
            string checkID = combatLink.gameID + "LOSE";
            BBInventoryItem temp = new BBInventoryItem(checkID, "roll", combatLink.gameID);
            character.pickupItem(temp);
        }
        // A DRAW result is added only for fights whose record has a "rounds" entry.
        if (combatLink.record["rounds"] != null)
        {
            if (theGAP.testCombatDraw)
            {
                string checkID = combatLink.gameID + "DRAW";
                BBInventoryItem temp = new BBInventoryItem(checkID, "roll", combatLink.gameID);
                character.pickupItem(temp);
            }
        }

        return splitLink(currSection, character, stepCount);
    }

    public GAPQueue handleRollLink(BBSection currSection, BBCharacter character, int stepCount)
    {
        BBRollLink rollLink = findLinkType(currSection, BBLinkType.ROLL, character) as BBRollLink;
        List<GAPQueue> linkQueue = new List<GAPQueue>();
        if (rollLink == null)
        {
            return null;
        }
        
        // These are the possible totals for diceCount six-sided dice; for example, 2 dice give 2
        // to 12.
        int tempStart = rollLink.diceCount * 1;
        int tempEnd = rollLink.diceCount * 6;
        int tempIncrement = 1;
        // For 2 dice: AverageRoll starts at 2 + 10/2 = 7 and runs to 12, HighAndLow steps by 10
        // and so tests 2 and 12, HighestRoll tests only 12, and LowestRoll only 2. None returns
        // null without logging anything.
        switch (theGAP.testRoll)
        {
            case GAPRollTest.AllRolls:
                break;
            case GAPRollTest.AverageRoll:
                tempStart = tempStart + (tempEnd - tempStart)/2;
                break;
            case GAPRollTest.HighAndLow:
                tempIncrement = tempEnd - tempStart;
                break;
            case GAPRollTest.HighestRoll:
                tempStart = tempEnd;
                break;
            case GAPRollTest.LowestRoll:
                tempEnd = tempStart;
                break;
            case GAPRollTest.None:
                return null;
            default:
                return null;
        }

        List<bool> linksTaken = new List<bool>();

        // Each roll value gets a deep copy holding a roll item built with that value, and
        // splitLinkUnique adds a branch for each link that becomes newly reachable.
        for (int rollValue = tempStart; rollValue <= tempEnd; rollValue += tempIncrement)
        {
            BBCharacter copyChar = character.deepCopy();
            BBInventoryItem temp = new BBInventoryItem(rollLink.gameID, "roll", rollLink.gameID, rollValue, 0);
            copyChar.pickupItem(temp);
            
            linkQueue.AddRange(splitLinkUnique(currSection, copyChar, stepCount, linksTaken));
        }
        // A DEADEND is logged only when the section is not DONE, for instance when splitLinkUnique
        // has not just found all its ARROW links done.
        if (linkQueue.Count == 0)
        {
            if (theGAP.visitedSections[currSection.sectionID].sectionState != SectionState.DONE)
            {
                foundEnding(character, GAPEndType.DEADEND, currSection.sectionID, stepCount);
            }
            return null;
        }

        // Among the queued branches, the winner is the one whose target matches, by linkID, the
        // forward link with the lowest linkTaken. Branches to 14 (taken 3) and 20 (taken 0) pick
        // 20. All other branches are dropped, so only one roll outcome is followed per visit.
        int minCount = -1;
        int minIndex = -1;
        int nextIndex = -1;
        for (int lIndex = 0; lIndex < linkQueue.Count; lIndex++)
        {
            for (int tIndex = 0; tIndex < theGAP.visitedSections[currSection.sectionID].forwardLinks.Count; tIndex++)
            {
                if (linkQueue[lIndex].sectionNumber == 
                    theGAP.visitedSections[currSection.sectionID].forwardLinks[tIndex].linkID)
                {
                    if (minCount == -1 ||
                        minCount > theGAP.visitedSections[currSection.sectionID].forwardLinks[tIndex].linkTaken)
                    {
                        nextIndex = lIndex;
                        minIndex = tIndex;
                        minCount = theGAP.visitedSections[currSection.sectionID].forwardLinks[tIndex].linkTaken;
                    }
                }
            }
        }

       	// minIndex and nextIndex are used directly, so at least one queued target must match a
       	// linkID in forwardLinks.
       	theGAP.visitedSections[currSection.sectionID].forwardLinks[minIndex].linkTaken += 1;
        prevLink = minIndex;
        return linkQueue[nextIndex];
    }
    
    /// <summary>
    /// Explores rolls exactly as handleRollLink does, but uses testStatRolls. Each copy picks up
    /// statID at baseValue plus the roll, so a base of 5 and a roll of 7 give 12.
    /// </summary>
    public GAPQueue handleStatRollLink(BBSection currSection, BBCharacter character, int stepCount)
    {
        BBStatRollLink rollLink = findLinkType(currSection, BBLinkType.STAT, character) as BBStatRollLink;
        List<GAPQueue> linkQueue = new List<GAPQueue>();
        if (rollLink == null)
        {
            return null;
        }
        
        int tempStart = rollLink.diceCount * 1;
        int tempEnd = rollLink.diceCount * 6;
        int tempIncrement = 1;
        switch (theGAP.testStatRolls)
        {
            case GAPRollTest.AllRolls:
                break;
            case GAPRollTest.AverageRoll:
                tempStart = tempStart + (tempEnd - tempStart)/2;
                break;
            case GAPRollTest.HighAndLow:
                tempIncrement = tempEnd - tempStart ;
                break;
            case GAPRollTest.HighestRoll:
                tempStart = tempEnd;
                break;
            case GAPRollTest.LowestRoll:
                tempEnd = tempStart;
                break;
            case GAPRollTest.None:
                return null;
            default:
                return null;
        }
        
        List<bool> linksTaken = new List<bool>();

        for (int rollValue = tempStart; rollValue <= tempEnd; rollValue += tempIncrement)
        {
            BBCharacter copyChar = character.deepCopy();
            copyChar.pickupItemWithID(rollLink.statID, rollLink.baseValue + rollValue, 0);
            
            linkQueue.AddRange(splitLinkUnique(currSection, copyChar, stepCount, linksTaken));
        }
        if (linkQueue.Count == 0)
        {
            if (theGAP.visitedSections[currSection.sectionID].sectionState != SectionState.DONE)
            {
                foundEnding(character, GAPEndType.DEADEND, currSection.sectionID, stepCount);
            }
            return null;
        }

        int minCount = -1;
        int minIndex = -1;
        int nextIndex = -1;
        for (int lIndex = 0; lIndex < linkQueue.Count; lIndex++)
        {
            for (int tIndex = 0; tIndex < theGAP.visitedSections[currSection.sectionID].forwardLinks.Count; tIndex++)
            {
                if (linkQueue[lIndex].sectionNumber == 
                    theGAP.visitedSections[currSection.sectionID].forwardLinks[tIndex].linkID)
                {
                    if (minCount == -1 ||
                        minCount > theGAP.visitedSections[currSection.sectionID].forwardLinks[tIndex].linkTaken)
                    {
                        nextIndex = lIndex;
                        minIndex = tIndex;
                        minCount = theGAP.visitedSections[currSection.sectionID].forwardLinks[tIndex].linkTaken;
                    }
                }
            }
        }
        
        theGAP.visitedSections[currSection.sectionID].forwardLinks[minIndex].linkTaken += 1;
        prevLink = minIndex;
        return linkQueue[nextIndex];
    }

    /// <summary>
    /// Applies, in list order, every trade link active for the character. Each entry is cast to
    /// BBTradeLink before applyTrade is called.
    /// </summary>
    public void buyItems(List<BBStoryLink> tradeLinks, BBCharacter character)
    {
        for (int i=0; i < tradeLinks.Count; i++)
        {
            if (tradeLinks[i].isActiveFor(character))
            {
                (tradeLinks[i] as BBTradeLink).applyTrade(character);
            }
        }
    }
    
    public void foundEnding(BBCharacter character, GAPEndType endType, int sectionNumber, int stepCount)
    {
        // NORMAL endings are skipped unless recordNormalEndings is set; every other ending type is
        // always written.
        if (!theGAP.recordNormalEndings)
        {
            if (endType == GAPEndType.NORMAL)
            {
                return;
            }
        }
        // Each call opens the file, appends one record and closes it, so records pile up across
        // walks and across runs.
        TextWriter fileOut;
        if (File.Exists(theGAP.endingFileName))
        {
            fileOut = File.AppendText(theGAP.endingFileName);
        }
        else
        {
            fileOut = File.CreateText(theGAP.endingFileName);
        }
        // The end count rises for every record written, whatever its ending type.
        theGAP.incrementEndCount();
        // Each record is an object holding End, section, prevSection and steps, all written as
        // strings. prevSection is the section handled on the previous step. Every record closes
        // with "},", so the file is a run of comma-terminated objects rather than a single JSON
        // value.
        fileOut.Write("\n{ \"End\":\"" + endType.ToString() + "\", \"section\":\""
                      + sectionNumber + "\", \"prevSection\":\"" 
                      + prevSection + "\", \"steps\":\"" + stepCount + "\"");
        if (theGAP.recordGapItems || theGAP.recordInventory)
        {
            fileOut.Write(",\n");
            List<BBInventoryItem> sortList = new List<BBInventoryItem>();

            foreach (string temp in character.inventory.Keys)
            {
                sortList.Add(character.inventory[temp] as BBInventoryItem);
            }

            // Sorting by pickupOrder lists the visit markers and items in the order the character
            // gained them.
            sortList.Sort(CompareItemPickupOrder);
            
            if (theGAP.recordGapItems)
            {
                // The visit markers share one object, with a "sectionData" key repeated for each
                // marker. The separator after the object depends on whether the inventory follows.
                fileOut.Write("\"sectionList\":{");

                int j = 0;
                for (int i = 0; i < sortList.Count; i++)
                {
                    if (sortList[i] == null)
                    {
                        continue;
                    }
                    if (sortList[i].type == "gapItem")
                    {
                        if (j > 0)
                        {
                            fileOut.Write(",");
                        }
                        j++;
                        fileOut.Write("\n\"sectionData\":{\"sectionID\":\"" + sortList[i].inventoryDescription() + "\",");
                        fileOut.Write("\"qty\":\"" + sortList[i].quantity + "\", ");
                        fileOut.Write("\"pickOrder\":\"" + sortList[i].pickupOrder + "\"}");
                    }
                }
                if (theGAP.recordInventory)
                {
                    fileOut.Write("},\n");
                } else {
                    fileOut.Write("}\n");
                }
            }
            
            if (theGAP.recordInventory)
            {
                fileOut.Write("\"inventory\":{");
                
                int j = 0;
                for (int i = 0; i < sortList.Count; i++)
                {
                    if (sortList[i] == null)
                    {
                        continue;
                    }
                    // The inventory excludes visit markers and items of type "section".
                    if (sortList[i].type != "gapItem" && sortList[i].type != "section")
                    {
                        if (j > 0)
                        {
                            fileOut.Write(",");
                        }
                        j++;
                        fileOut.Write("\n\"itemData\":{\"itemID\":\"" + sortList[i].gameID + "\",");
                        fileOut.Write("\"qty\":\"" + sortList[i].quantity + "\",");
                        fileOut.Write("\"pickOrder\":\"" + sortList[i].pickupOrder + "\"}");
                    }
                }
                fileOut.Write("}\n");
            }
        }
        fileOut.Write("},");
        fileOut.Close();
    }

    /// <summary>
    /// Orders items by ascending pickupOrder; equal orders compare as 0.
    /// </summary>
    private static int CompareItemPickupOrder(BBInventoryItem itemX, BBInventoryItem itemY)
    {
        if (itemX.pickupOrder > itemY.pickupOrder)
        {
            return 1;
        }
        else if (itemX.pickupOrder < itemY.pickupOrder)
        {
            return -1;
        }
        return 0;
    }

}
