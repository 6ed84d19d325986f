/*
 * Runs a riddle as a loop of text-entry popups. startRiddle loads the question and guess limit
 * from the riddle link. showGuess asks for an answer, which comes back to guessRiddle, and each
 * wrong answer either offers another try or ends in failure once the limit is reached. Each step
 * is chained through popup callbacks named as strings on this GameObject. On pass or fail the
 * character receives result items, and the completion delegate is messaged with rollInfo.
 */
using UnityEngine;
using System.Collections;

public class BBRiddleLinkController : BBGenericRollController
{
    public int guessCount;
    public int maxGuessCount;
    private string question;
    private string hint;
    private string hint2;

    /// <summary>
    /// Sent by name from the dispatcher after its setter messages. Resetting guessCount here makes
    /// the hint thresholds and the remaining-guess count start from the first guess.
    /// </summary>
    void startRiddle()
    {
        question = ((BBRiddleLink)rollLink).riddleQuestion;
        maxGuessCount = ((BBRiddleLink)rollLink).maxGuesses;
        guessCount = 0;
        showGuess();
    }

    void showGuess()
    {
        string okContent = BBConfigManager.instance.stringForKey("riddle guess");
        string shownQuestion = question;

        string hintStr = BBConfigManager.instance.stringForKey("riddle hint");
        // guessCount + 1 is the number of the guess about to be made, so with hintGuessCount 2 the
        // hint first appears on the second guess.
        if (guessCount + 1 >= ((BBRiddleLink)rollLink).hintGuessCount)
        {
            shownQuestion = question + "\n" + hintStr + ((BBRiddleLink)rollLink).hint;
        }

        // shownQuestion is rebuilt from question rather than appended to, so hint2 replaces the
        // first hint instead of following it. With thresholds 2 and 3, guess one shows no hint,
        // guess two shows hint, and guess three onward shows only hint2.
        if (guessCount + 1 >= ((BBRiddleLink)rollLink).hint2GuessCount)
        {
            shownQuestion = question + "\n" + hintStr + ((BBRiddleLink)rollLink).hint2;
        }

        BBPopupController.instance.popupTextInput(shownQuestion, okContent, "guessRiddle", gameObject);
    }

    void guessRiddle(string inputString)
    {
        // The guess is counted before the answer is checked, so showWrong compares against a count
        // that includes this guess, and a pass on the third try records 3.
        guessCount++;
        string answers = ((BBRiddleLink)rollLink).riddleAnswers;

        // Only the input is lowered and the split entries are not trimmed, so a guess matches only
        // when it equals a stored entry exactly. For example, answers "key,door" accept "Key",
        // while answers "key, door" cannot accept "door". The character literal taken from ","[0]
        // is the separator.
        string input = inputString.ToLower();
        string[] possibleAnswers = answers.Split(","[0]);

        foreach (string possibleAnswer in possibleAnswers)
        {
            if (input == possibleAnswer)
            {
                showCorrect();
                return;
            }
        }

        showWrong();
    }

    void showCorrect()
    {
        print("YAY");
        string content = BBConfigManager.instance.stringForKey("riddle correct");
        string answerContent = BBConfigManager.instance.stringForKey("riddle continue pass");
        BBPopupController.instance.popupSingleButton(content,
                                                     answerContent,
                                                     "passRiddle",
                                                     gameObject,
                                                     false);
    }

    void showFail()
    {
        print("YAY");
        string content = BBConfigManager.instance.stringForKey("riddle wrong final");
        string answerContent = BBConfigManager.instance.stringForKey("riddle continue fail");
        BBPopupController.instance.popupSingleButton(content,
                                                     answerContent,
                                                     "failRiddle",
                                                     gameObject,
                                                     false);
    }

    void showWrong()
    {
        // Once guesses reach maxGuessCount the riddle fails without another try. With
        // maxGuessCount 1, the first wrong answer ends it.
        if (guessCount >= maxGuessCount)
        {
            showFail();
            return;
        }

        string content = BBConfigManager.instance.stringForKey("riddle wrong");
        // Remaining tries after this guess: maxGuessCount 3 and guessCount 1 gives "2".
        string countStr = "" + (maxGuessCount - guessCount);

        content = content.Replace("<insert>", countStr);

        ArrayList options = new ArrayList();
        options.Add(BBConfigManager.instance.stringForKey("riddle try again"));
        options.Add(BBConfigManager.instance.stringForKey("riddle give up"));

        // Actions pair with options by index: the first button reopens the question and the second
        // gives up.
        ArrayList actions = new ArrayList();
        actions.Add("showGuess");
        actions.Add("showFail");

        BBPopupController.instance.popupMultiButton(content, options, actions, gameObject);
    }

    void passRiddle()
    {
        string riddleID = rollLink.gameID;
        // Stores the number of guesses used as the quantity of an item named gameID plus "PASS",
        // then separately marks the link itself with quantity 1.
        string passItemID = riddleID + "PASS";
        BBInventoryItem item = new BBInventoryItem(passItemID, "roll", passItemID, guessCount, 0);
        gameController.character.pickupItem(item);

        string resultID = rollLink.gameID;
        BBInventoryItem resultItem = new BBInventoryItem(resultID, "roll", riddleID, 1, 0);
        gameController.character.pickupItem(resultItem);
        // The dispatcher sets completionAction to tradeDidComplete, which only finishes the roll,
        // so these pickups are the riddle's whole recorded result.
        completionDelegate.SendMessage(completionAction, rollInfo);
    }

    void failRiddle()
    {
        string riddleID = rollLink.gameID;
        // Mirrors passRiddle under a "FAIL" suffix, so story logic can tell the outcomes apart
        // while the link item is granted either way.
        string failItemID = riddleID + "FAIL";
        BBInventoryItem item = new BBInventoryItem(failItemID, "roll", failItemID, guessCount, 0);
        gameController.character.pickupItem(item);

        string resultID = rollLink.gameID;
        BBInventoryItem resultItem = new BBInventoryItem(resultID, "roll", riddleID, 1, 0);
        gameController.character.pickupItem(resultItem);
        completionDelegate.SendMessage(completionAction, rollInfo);
    }
}
