/*
 * Presents a trade offer. setContent builds the title from the purchased item and the cost from
 * the required item, and showPopup offers accept and cancel buttons. The buttons call acceptTrade
 * or cancelTrade by name. Accepting applies the trade to the character and refreshes stats. Both
 * buttons report to the completion delegate with rollInfo.
 */
using UnityEngine;
using System.Collections;

public class BBTradeController : BBGenericRollController
{
    string popupTitle;
    string popupCost;
    string popupDetails;
    
    void startTrade()
    {
        print("link " + rollLink);
        setContent();
        showPopup();
    }

    BBInventoryItem itemWithID(string gameID, int quantity)
    {
        Hashtable dict = gameController.book.gameObjectWithID(gameID);

        if (dict == null)
        {
            Debug.Log("CANNOT FIND GAME ID: " + gameID + ", creating AdHoc Item");
            // An ID missing from the book still yields an item, with null type and name, so the
            // popup can be built.
            return new BBInventoryItem(gameID, null, null, quantity, 0);
        }

        string type = dict["type"] as string;
        string name = dict["name"] as string;
        return new BBInventoryItem(gameID, type, name, quantity, 0);
    }

    void setContent()
    {
        popupTitle = BBConfigManager.instance.stringForKey("trade title");
        popupCost = BBConfigManager.instance.stringForKey("trade cost");

        BBInventoryItem needed = itemWithID(((BBTradeLink)rollLink).requiredID, ((BBTradeLink)rollLink).requiredQuantity);
        BBInventoryItem bought = itemWithID(((BBTradeLink)rollLink).purchasedID, ((BBTradeLink)rollLink).purchasedQuantity);

        popupTitle = popupTitle.Replace("<insert>", bought.inventoryDescription());
        popupCost = popupCost.Replace("<insert>", needed.inventoryDescription());

        popupDetails = ((BBTradeLink)rollLink).tradeDescription;
    }

    void showPopup()
    {
        ArrayList options = new ArrayList();
        ArrayList actions = new ArrayList();

        string acceptContent = BBConfigManager.instance.stringForKey("trade accept");
        string cancelContent = BBConfigManager.instance.stringForKey("trade cancel");

        options.Add(acceptContent);
        options.Add(cancelContent);
        actions.Add("acceptTrade");
        actions.Add("cancelTrade");

        string finalString = popupTitle + "\n" + popupCost + "\n" + popupDetails;

        // The current alignment is saved before the override so it can be restored after the popup
        // opens.
        Hashtable origTemp = new Hashtable();
        origTemp["popupTextAlignment"] = BBConfigManager.instance.stringForKey("popupTextAlignment");
        
        Hashtable temp = new Hashtable();
        temp["popupTextAlignment"] = "left";

        BBConfigManager.instance.addTempConfigEntries(temp);
        
        // The left alignment is in effect only during this call, so it applies only if the popup
        // reads the setting while popupMultiButton runs.
        BBPopupController.instance.popupMultiButton(finalString, options, actions, gameObject);

        BBConfigManager.instance.addTempConfigEntries(origTemp);
    }

    void acceptTrade()
    {
        ((BBTradeLink)rollLink).applyTrade(gameController.character);
        // Called after applyTrade so it sees the traded inventory.
        gameController.character.refreshStats();
        completionDelegate.SendMessage(completionAction, rollInfo);
    }

    void cancelTrade()
    {
        // Cancel reports through the same completion action, so the dispatcher finishes the roll
        // with no inventory change.
        completionDelegate.SendMessage(completionAction, rollInfo);
    }
}
