/*
 * Shows one inventory row: the item's description text, a use button placed just to the right of
 * the text, and a strike-through for items with quantity 0 or less. setItem stores the item and
 * redraws it. The button opens a yes/no popup whose "useItem" action spends the item and redraws
 * the row. reset hides the row and removes any strike-through, so the display can be reused for
 * another item.
 */
using UnityEngine;
using System.Collections;

public class BBInventoryItemDisplay : MonoBehaviour 
{
	public BBAutoSizeText theText;
	
	BBInventoryItem theItem;
	
	public BBSpriteController button;
	public bool hasButton;
	public GameObject strikeThroughPrefab;
	GameObject strikeThroughObject;
	
	public virtual void reset()
	{
		if (theText != null)
		{
			theText.gameObject.active = false;
		}
		button.hide();
		if (strikeThroughObject != null)
		{
			Destroy(strikeThroughObject);
		}
	}
	
	public void setLabelScale(float fontSize)
	{
		theText.gameObject.transform.localScale=new Vector3(fontSize,fontSize,fontSize);
	}
	
	public void setItem(BBInventoryItem item)
	{
		theItem = item;
		updateDisplay();
	}
	
	public void updateDisplay()
	{
		// Items with none left never show the use button, whatever hasButton was set to.
		if (theItem.quantity <= 0)
		{
			hasButton=false;
		}
		
		if (hasButton)
		{
			button.show();
		}
		else
		{
			button.hide();
		}
		
		if (theText == null)
		{
			return ;
		}
		
		theText.gameObject.active=true;
		theText.setContent(theItem.inventoryDescription());
		if (theItem.quantity <= 0)
		{
			strikeThrough();
		}
		
		Vector3 placement = theText.gameObject.transform.position;
		// The button is placed past the text's right edge by 0.6 of the button's width.
		placement.x = theText.renderer.bounds.max.x + (button.pixelWidth*button.scaleFactor*.6f);
		button.gameObject.transform.position = placement;
		button.updateMe();
	}
	
	public void showUseItemPopup()
	{
		string body = BBConfigManager.instance.stringForKey("use item");
		// The name of the item replaces "<insert>" in the configured question. The popup calls
		// "useItem" or "NOP" on this object.
		body=body.Replace("<insert>",""+theItem.name);
		
		ArrayList buttonOptions = new ArrayList();
		buttonOptions.Add(BBConfigManager.instance.stringForKey("use item yes"));
		buttonOptions.Add(BBConfigManager.instance.stringForKey("use item no"));
		
		ArrayList actionList = new ArrayList();
		actionList.Add("useItem");
		actionList.Add("NOP");
		
		BBPopupController.instance.popupMultiButton(body,buttonOptions,actionList,gameObject);
	}
	
	public void useItem()
	{
		BBGameController.instance.character.useItem(theItem);
		BBNotificationServer.instance.postNotification("BBUpdateCharacterStats");
		// After use, a quantity of 0 or less hides the button and adds the strike-through.
		updateDisplay();
	}
	
	public void strikeThrough()
	{
		strikeThroughObject = (GameObject)GameObject.Instantiate(strikeThroughPrefab);
		strikeThroughObject.transform.parent = transform;
		BBSpriteController strikeThroughController = (BBSpriteController)strikeThroughObject.GetComponent(typeof(BBSpriteController));
		// The bar is 10 wider than the text and is centred 5 to the left. For a text width of 100
		// the bar is 110 wide and centred at x 50, so it runs from -5 to 105.
		strikeThroughController.pixelWidth=theText.textWidth()+10;
		strikeThroughController.pixelHeight=7;
		strikeThroughController.setScaleFactor(1);
		
		Vector3 centering = Vector3.zero;
		centering.x+=(strikeThroughController.pixelWidth/2)-5;
		strikeThroughController.transform.localPosition=centering;
		strikeThroughController.updateMe();
	}
}
