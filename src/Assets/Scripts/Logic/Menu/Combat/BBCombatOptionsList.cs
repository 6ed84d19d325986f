/*
 * Builds a combat options popup that lists buttons, then the character's main stats, then
 * inventory categories sorted by sorter. Start places everything by moving the inherited placement
 * cursor downward: first buttons with a gutter between them, then a gap of three gutters, then the
 * stats and the categories. Stat displays are pooled in statDisplays by statIndex. The menu button
 * closes the window and forwards buttonDelegateAction to buttonDelegate.
 */
using UnityEngine;
using System.Collections.Generic;


public class BBCombatOptionsList : BBPopupBacking 
{
	public GameObject[] categoryPrefabs;
	private int statIndex;
	
	public GameObject statDisplayPrefab;
	
	public GameObject buttonDelegate;
	public string buttonDelegateAction;
	
	private BBInventorySorter sorter = new BBInventorySorter();
	private List<BBInventoryCategoryDisplay> categories = new List<BBInventoryCategoryDisplay>();
	private List<GameObject> statDisplays = new List<GameObject>();
	
	public float statsXOffset=-25; 
	
	private void setButtonDelegateObject(GameObject newDelegate)
	{
		buttonDelegate=newDelegate;
	}
	
	private void setButtonDelegateAction(string newAction)
	{
		buttonDelegateAction=newAction;
	}
	
	private void Start()
	{
		BBNotificationServer.instance.addObserver(gameObject,"BBEscButtonPressed");
		BBNotificationServer.instance.addObserver(gameObject,"BBMenuButtonPressed");
		sorter.sortWithCharacter(BBGameController.instance.character);
		BBNotificationServer.instance.addObserver(gameObject,"BBCloseSettingsWindow");
		
		float buttonGutter=BBConfigManager.instance.floatForKey("unityMenuLabelButtonGutter");
		
		foreach (GameObject button in buttonPrefabs)
		{
			placeButton(button);
			placement.y -= buttonGutter;
		}
		
		placement.y -= (buttonGutter*3);
		
		foreach(GameObject categoryPrefab in categoryPrefabs)
		{
			categories.Add(newScriptFromPrefab(categoryPrefab));
		}
		
		placeMainStats();
		placeCategories();
	}
	
	public override void BBMenuButtonPressed()
	{
		// The close notification is posted before the delegate action is sent. DontRequireReceiver
		// means a delegate without that method raises no error.
		BBNotificationServer.instance.postNotification("BBCloseSettingsWindow");
		if(buttonDelegate!= null)
		{
			buttonDelegate.SendMessage(buttonDelegateAction,SendMessageOptions.DontRequireReceiver);
		}
	}
	
	/// <summary>
	/// Returns the prefab's BBCombatOptionsCategory component, which is null if the prefab has
	/// none, after the new object has been parented under itemList.
	/// </summary>
	public BBInventoryCategoryDisplay newScriptFromPrefab(GameObject prefab)
	{
		GameObject newCategory = (GameObject)GameObject.Instantiate(prefab);
		newCategory.transform.parent=itemList.transform;
		newCategory.transform.localPosition=Vector3.zero;
		newCategory.SendMessage("updateMe",SendMessageOptions.DontRequireReceiver);
		BBCombatOptionsCategory script = (BBCombatOptionsCategory)newCategory.GetComponent(typeof(BBCombatOptionsCategory));
		return script;
	}
	
	private void placeCategories()
	{
		foreach(BBInventoryCategoryDisplay category in categories)
		{
			category.resetCategory();
			// Each category reports in buttonHeight how much height it used, and the cursor moves
			// down by that much. An empty category that is hidden reports 0.
			category.setItems(sorter.itemsInCategory(category.categoryKey),placement);
			category.transform.parent=itemList.transform;
		 	placement.y -= category.buttonHeight;
		}
	}
	
	private void placeMainStats()
	{
		// Stats are shifted sideways by statsXOffset, and the shift is undone afterwards so the
		// categories start at the original x.
		placement.x += statsXOffset;
		
		float statHeight = BBConfigManager.instance.floatForKey("unityInventoryMainStatSpacing");
		
		foreach (BBInventoryItem stat in sorter.itemsInCategory("stats"))
		{
			GameObject display = nextStat(stat);
			display.transform.localPosition=placement;
			display.transform.parent = itemList.transform;
			placement.y -= statHeight;
		}
		
		placement.x -= statsXOffset;
	}
	
	private GameObject nextStat(BBInventoryItem item)
	{
		GameObject display;
		// A new display is created only when the pool has none at statIndex; otherwise an existing
		// one is reused.
		if (statDisplays.Count <= statIndex)
		{
			display = (GameObject)GameObject.Instantiate(statDisplayPrefab);
			display.transform.parent=itemList.transform;
			statDisplays.Add(display);
		}
		else
		{
			display = statDisplays[statIndex];
		}
		
		display.SendMessage("setStat",item);
		
		statIndex ++;
		
		return display;
	}	
}
