/*
 * Holds a riddle read from the link record: question, answers, up to two hints with their guess
 * counts, and a guess limit. It reports the RIDDLE type.
 */
using UnityEngine;
using System.Collections;

public class BBRiddleLink : BBRollLink
{
    public int currentGuess = 0;
    public int maxGuesses = 0;
    public int hintGuessCount = 0;
    public int hint2GuessCount = 0;
    public string riddleQuestion;
    public string riddleAnswers;
    public string hint;
    public string hint2;
    
    public BBRiddleLink(Hashtable aRecord) : base(aRecord)
    {
        // Defaults used when the record omits them: one guess, and 1000 for both hint guess
        // counts.
        this.maxGuesses = 1;
        this.hintGuessCount = 1000;
        this.hint2GuessCount = 1000;
        
        
        if (this.record["maxGuesses"] != null) this.maxGuesses = BBSystemHelper.intFromHashObject(this.record["maxGuesses"]);
        if (this.record["HintGuess#"] != null) this.hintGuessCount =  BBSystemHelper.intFromHashObject(this.record["HintGuess#"]);
        if (this.record["Hint2Guess#"] != null) this.hint2GuessCount =  BBSystemHelper.intFromHashObject(this.record["Hint2Guess#"]);
        if (this.record["riddleQuestion"] != null) this.riddleQuestion = this.record["riddleQuestion"] as string;
        if (this.record["riddleAnswers"] != null) this.riddleAnswers = this.record["riddleAnswers"] as string;
        if (this.record["Hint"] != null) this.hint = this.record["Hint"] as string;
        if (this.record["Hint2"] != null) this.hint2 = this.record["Hint2"] as string;
        
        // The record is expected to supply riddleAnswers, since they are lowercased here
        // unconditionally and stored that way.
        this.riddleAnswers = this.riddleAnswers.ToLower();
    }
    
    //================================================================================================================================ 
    public override BBLinkType activeLinkType()
    {
        return BBLinkType.RIDDLE;
    }
}
