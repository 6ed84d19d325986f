/*
 * Starts each kind of story-link interaction and records its result. Most start methods store the
 * link, hide the page buttons, instantiate a prefab and wire its controller, either by direct
 * field assignment or by setter messages, before starting it. The controller later calls back one
 * of the ...DidComplete methods by name, which turns rollInfo into inventory items on the
 * character and calls completeRoll. completeRoll notifies rollDelegate and crossfades the music
 * back. The storyLink field carries the current link from start to completion, so only one roll
 * can be in progress at a time.
 */
using UnityEngine;
using System.Collections;

public class BBRollDispatch : MonoBehaviour
{
    /// <summary>
    /// Method name sent to rollDelegate, with no argument, whenever completeRoll runs.
    /// </summary>
    public string delegateAction;
    public GameObject rollDelegate;
    public BBDiceThrower diceThrower;
    public BBGameController gameController;
    
    /// <summary>
    /// Set by the start methods and read back by the completion handlers to build result item IDs.
    /// </summary>
    public BBStoryLink storyLink;

    public GameObject genericRollPrefab;
    public GameObject skillRollPrefab;
    public GameObject difficultyCheckPrefab;
    public GameObject statRollPrefab;
    public GameObject combatRollPrefab;
    public GameObject createRollPrefab;
    public GameObject modRollPrefab;
    public GameObject tradePrefab;
    public GameObject itemLinkPrefab;
    public GameObject riddleLinkPrefab;
    public GameObject FFCombatRollPrefab;
    public GameObject zombieCombatPrefab;

    public BBRollSheetController rollSheetController;
    public BBCombatSheetController combatSheetController;
    public BBCombatSheetController ffCombatSheetController;
    public BBCharacterCreateSheetController createSheetController;
    
    public void startZombieCombatRoll(BBCombatLink link)
    {
        storyLink = link;
        startRollWithAction("zombieCombatDidComplete", zombieCombatPrefab);
    }

    public void zombieCombatDidComplete(Hashtable rollInfo)
    {
        stopCombatMusic();
        string resultID = ((BBRollLink) storyLink).gameID;
        // The result item ID is the link's gameID followed by the outcome from rollInfo, granted
        // once. pickupLinkItem then also grants the plain gameID item.
        string outcomeItemID = resultID + rollInfo["outcome"];
        BBInventoryItem item = new BBInventoryItem(outcomeItemID, "roll", outcomeItemID, 1, 0);
        gameController.character.pickupItem(item);
        pickupLinkItem(1);
        completeRoll();
    }


    /// <summary>
    /// Character creation has no story link, and its controller is wired by field assignment rather
    /// than messages.
    /// </summary>
    public void startCreateRoll()
    {
        startCombatMusic();
        BBNotificationServer.instance.postNotification("BBHidePageButtons");
        GameObject rollObject = (GameObject) Instantiate(createRollPrefab);
        // The prefab must carry this component; otherwise GetComponent returns null and the
        // assignments below throw.
        BBCharacterCreateRollController rollController = (BBCharacterCreateRollController) rollObject.GetComponent(typeof(BBCharacterCreateRollController));
        rollController.gameController = gameController;
        rollController.completionAction = "createRollDidComplete";
        rollController.completionDelegate = gameObject;
        rollController.diceThrower = diceThrower;
        rollController.createSheet = createSheetController;
        rollController.startRoll();
    }

    public void createRollDidComplete(Hashtable rollInfo)
    {
        // Only the music is restored here. No items are added and completeRoll is not called, so
        // rollDelegate is not notified.
        stopCombatMusic();
    }

    public void startCombatRoll(BBCombatLink link)
    {
        startCombatMusic();
        storyLink = link;
        BBNotificationServer.instance.postNotification("BBHidePageButtons");
        GameObject rollObject = (GameObject) Instantiate(combatRollPrefab);
        BBCombatRollController rollController = (BBCombatRollController) rollObject.GetComponent(typeof(BBCombatRollController));
        rollController.gameController = gameController;
        rollController.rollLink = link;
        rollController.completionAction = "combatRollDidComplete";
        rollController.completionDelegate = gameObject;
        rollController.diceThrower = diceThrower;
        rollController.combatSheet = combatSheetController;
        // Combat rolls receive both a combat sheet and the plain roll sheet, the latter as the
        // fitness sheet.
        rollController.fitnessSheet = rollSheetController;
        rollController.startRoll();
    }

    public void combatRollDidComplete(Hashtable rollInfo)
    {
        string resultID = ((BBRollLink) storyLink).gameID;
        string outcomeItemID = resultID + rollInfo["outcome"];
        BBInventoryItem item = new BBInventoryItem(outcomeItemID, "roll", outcomeItemID, 1, 0);
        gameController.character.pickupItem(item);
        pickupLinkItem(1);
        completeRoll();
    }

    public void startFFCombatRoll(BBCombatLink link)
    {
        startCombatMusic();
        storyLink = link;
        BBNotificationServer.instance.postNotification("BBHidePageButtons");
        GameObject rollObject = (GameObject) Instantiate(FFCombatRollPrefab);
        BBCombatRollController rollController = (BBCombatRollController) rollObject.GetComponent(typeof(BBCombatRollController));
        rollController.gameController = gameController;
        rollController.rollLink = link;
        rollController.completionAction = "ffCombatRollDidComplete";
        rollController.completionDelegate = gameObject;
        rollController.diceThrower = diceThrower;
        // Same wiring as startCombatRoll, but with its own prefab, completion method and combat
        // sheet.
        rollController.combatSheet = ffCombatSheetController;
        rollController.fitnessSheet = rollSheetController;
        rollController.startRoll();
    }

    public void ffCombatRollDidComplete(Hashtable rollInfo)
    {
        string resultID = ((BBRollLink) storyLink).gameID;
        string outcomeItemID = resultID + rollInfo["outcome"];
        BBInventoryItem item = new BBInventoryItem(outcomeItemID, "roll", outcomeItemID, 1, 0);
        gameController.character.pickupItem(item);
        pickupLinkItem(1);
        completeRoll();
    }

    public void startGenericRoll(BBRollLink link)
    {
        storyLink = link;
        startRollWithAction("genericRollDidComplete", genericRollPrefab);
    }

    /// <summary>
    /// Shared launcher for rolls whose controllers accept setter messages. storyLink must be
    /// assigned before the call, because setLink passes the field's current value.
    /// </summary>
    public void startRollWithAction(string action, GameObject prefab)
    {
        startCombatMusic();
        BBNotificationServer.instance.postNotification("BBHidePageButtons");
        GameObject rollObject = (GameObject) Instantiate(prefab);
        // DontRequireReceiver lets a prefab skip any setter it does not implement instead of
        // logging an error.
        rollObject.SendMessage("setRollSheetController", rollSheetController, SendMessageOptions.DontRequireReceiver);
        rollObject.SendMessage("setGameController", gameController, SendMessageOptions.DontRequireReceiver);
        rollObject.SendMessage("setLink", storyLink, SendMessageOptions.DontRequireReceiver);
        rollObject.SendMessage("setCompletionAction", action, SendMessageOptions.DontRequireReceiver);
        rollObject.SendMessage("setCompletionDelegate", gameObject, SendMessageOptions.DontRequireReceiver);
        rollObject.SendMessage("setDiceThrower", diceThrower, SendMessageOptions.DontRequireReceiver);
        // SendMessage runs synchronously, so every setter has finished before startRoll arrives.
        // Sending it earlier would start the roll without its references.
        rollObject.SendMessage("startRoll", SendMessageOptions.DontRequireReceiver);
    }

    public void genericRollDidComplete(Hashtable rollInfo)
    {
        // The dice total becomes the link item's quantity, so a total of 7 stores 7 of the gameID
        // item. The cast requires rollTotal to be a boxed int.
        pickupLinkItem((int)rollInfo["rollTotal"]);
        completeRoll();
    }

    public void startInputLink(BBInputLink link)
    {
        // Name entry opens a popup directly instead of a roll prefab. The typed text returns
        // through finishInput.
        storyLink = link;
        BBNotificationServer.instance.postNotification("BBHidePageButtons");
        string content = BBConfigManager.instance.stringForKey("input link content");
        string acceptContent = BBConfigManager.instance.stringForKey("input accept");
        string action = "finishInput";
        BBPopupController.instance.popupTextInput(content, acceptContent, action, gameObject);
    }

    public void finishInput(string inputString)
    {
        // An empty entry is replaced by the configured default before setName is called.
        if (inputString.Length == 0)
        {
            inputString = BBConfigManager.instance.stringForKey("input link default");
        }

        gameController.character.setName(inputString);
        // pickupLinkItem casts storyLink to BBRollLink, so the input link must be one.
        pickupLinkItem(1);
        completeRoll();
    }

    public void startRiddleLink(BBRiddleLink link)
    {
        storyLink = link;
        BBNotificationServer.instance.postNotification("BBHidePageButtons");
        GameObject rollObject = (GameObject)Instantiate(riddleLinkPrefab);
        rollObject.SendMessage("setRollSheetController", rollSheetController, SendMessageOptions.DontRequireReceiver);
        rollObject.SendMessage("setGameController", gameController, SendMessageOptions.DontRequireReceiver);
        rollObject.SendMessage("setLink", storyLink, SendMessageOptions.DontRequireReceiver);
        // Riddles report through tradeDidComplete because the riddle controller grants its own
        // items. No combat music is started here, but completeRoll still posts the crossfade back
        // to background.
        rollObject.SendMessage("setCompletionAction", "tradeDidComplete", SendMessageOptions.DontRequireReceiver);
        rollObject.SendMessage("setCompletionDelegate", gameObject, SendMessageOptions.DontRequireReceiver);
        rollObject.SendMessage("startRiddle", SendMessageOptions.DontRequireReceiver);
    }

    public void startItemLink(BBItemLink link)
    {
        storyLink = link;
        BBNotificationServer.instance.postNotification("BBHidePageButtons");
        GameObject rollObject = (GameObject) Instantiate(itemLinkPrefab);
        rollObject.SendMessage("setRollSheetController", rollSheetController, SendMessageOptions.DontRequireReceiver);
        rollObject.SendMessage("setGameController", gameController, SendMessageOptions.DontRequireReceiver);
        rollObject.SendMessage("setLink", storyLink, SendMessageOptions.DontRequireReceiver);
        rollObject.SendMessage("setCompletionAction", "tradeDidComplete", SendMessageOptions.DontRequireReceiver);
        rollObject.SendMessage("setCompletionDelegate", gameObject, SendMessageOptions.DontRequireReceiver);
        // Item links are started with the same "startTrade" message as trades.
        rollObject.SendMessage("startTrade", SendMessageOptions.DontRequireReceiver);
    }

    public void startTrade(BBTradeLink link)
    {
        storyLink = link;
        BBNotificationServer.instance.postNotification("BBHidePageButtons");
        GameObject rollObject = (GameObject) Instantiate(tradePrefab);
        rollObject.SendMessage("setRollSheetController", rollSheetController, SendMessageOptions.DontRequireReceiver);
        rollObject.SendMessage("setGameController", gameController, SendMessageOptions.DontRequireReceiver);
        rollObject.SendMessage("setLink", storyLink, SendMessageOptions.DontRequireReceiver);
        rollObject.SendMessage("setCompletionAction", "tradeDidComplete", SendMessageOptions.DontRequireReceiver);
        rollObject.SendMessage("setCompletionDelegate", gameObject, SendMessageOptions.DontRequireReceiver);
        rollObject.SendMessage("startTrade", SendMessageOptions.DontRequireReceiver);
    }

    public void tradeDidComplete(Hashtable rollInfo)
    {
        // Shared by trades, item links and riddles, whose controllers make their own inventory
        // changes, so nothing is picked up here.
        completeRoll();
    }

    public void startDifficultyCheck(BBDifficultyLink link)
    {
        storyLink = link;
        startRollWithAction("difficultyCheckDidComplete", difficultyCheckPrefab);
    }

    public void difficultyCheckDidComplete(Hashtable rollInfo)
    {
        string resultID = ((BBRollLink) storyLink).gameID;
        // The outcome is converted to an int and used as the quantity of the gameID item itself.
        // pickupLinkItem is not called, so this is the only item added.
        int quantity = BBSystemHelper.intFromHashObject(rollInfo["outcome"]);
        BBInventoryItem item = new BBInventoryItem(resultID, "roll", resultID, quantity, 0);
        gameController.character.pickupItem(item);
        completeRoll();
    }

    public void startSkillRoll(BBSkillLink link)
    {
        storyLink = link;
        startRollWithAction("skillRollDidComplete", skillRollPrefab);
    }

    public void skillRollDidComplete(Hashtable rollInfo)
    {
        string resultID = ((BBRollLink) storyLink).gameID;
        // For example, gameID "lock" with the skill controller's outcome "PASS" adds one
        // "lockPASS", and pickupLinkItem adds one "lock".
        string outcomeItemID = resultID + rollInfo["outcome"];
        BBInventoryItem item = new BBInventoryItem(outcomeItemID, "roll", outcomeItemID, 1, 0);
        gameController.character.pickupItem(item);
        pickupLinkItem(1);
        completeRoll();
    }
    
    
    public void startModRoll(BBModRollLink link)
    {
        storyLink = link;
        startRollWithAction("modRollDidComplete", modRollPrefab);
    }

    public void modRollDidComplete(Hashtable rollInfo)
    {
        // The mod controller has already changed the stat itself, so only the link item is granted
        // here.
        pickupLinkItem(1);
        completeRoll();
    }

    public void startStatRoll(BBStatRollLink link)
    {
        storyLink = link;
        startRollWithAction("statRollDidComplete", statRollPrefab);
    }

    public void statRollDidComplete(Hashtable rollInfo)
    {
        string statID = ((BBStatRollLink) storyLink).statID;
        // A rollTotal of 8 with baseValue 3 adds 11 to the stat, the same value
        // BBStatRollController shows on the sheet.
        int quantity = (int) rollInfo["rollTotal"] + ((BBStatRollLink) storyLink).baseValue;
        gameController.character.pickupItemWithID(statID, quantity);
        pickupLinkItem(1);
        completeRoll();
    }

    public void pickupLinkItem(int quantity)
    {
        // The cast requires storyLink to be a BBRollLink and throws InvalidCastException for any
        // other link type.
        string resultID = ((BBRollLink) storyLink).gameID;
        BBInventoryItem item = new BBInventoryItem(resultID, "roll", resultID, quantity, 0);
        gameController.character.pickupItem(item);
    }

    public void completeRoll()
    {
        // rollDelegate is optional; without it only the music changes.
        if (rollDelegate != null)
        {
            rollDelegate.SendMessage(delegateAction);
        }

        stopCombatMusic();
    }

    private void startCombatMusic()
    {
        BBNotificationServer.instance.postNotification("BBCrossfadeToCombat");
    }

    private void stopCombatMusic()
    {
        BBNotificationServer.instance.postNotification("BBCrossfadeToBackground");
    }
}
