/*
 * One inventory section: a header made of left and right sprites and a label, with its items
 * listed below it. resetCategory hides everything and rewinds the display pool. setItems then
 * places the header at a position, lists items or an empty-note, and adds up buttonHeight, the
 * total height used, which the owning list subtracts from its cursor. Item displays are pooled in
 * displayMeshes, and meshIndex points at the next free one.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class BBInventoryCategoryDisplay : BBMenuHeaderLayoutController 
{
	public string categoryKey = "equipped";
	public GameObject displayPrefab;
	private int meshIndex;
	public string emptyKey = "inventory no equipped";
	public GameObject notePrefab;
	public BBInventoryNoteDisplay note;
	public bool showsWhenEmpty;
	public bool useableItems;
	public Vector3 firstLineOffset;
	
	List<BBInventoryItemDisplay> displayMeshes = new List<BBInventoryItemDisplay>();
	
	private float fontSize=8;
	public void Awake()
	{
		leftOffsetKey = "unityInventoryHeaderLeftOffset";
		// fontSize is read here so that displays created later in nextDisplayMesh get the
		// configured scale. Reused displays keep the scale they were created with.
		fontSize = BBConfigManager.instance.floatForKey("unityInventoryItemFontSize");
	}
	
	public override void layoutSubviews ()
	{
		leftOffsetKey = "unityInventoryHeaderLeftOffset";
		base.layoutSubviews ();
	}
	
	public void resetCategory()
	{
		buttonHeight=0;
		meshIndex=0;
		
		leftHand.hide();
		rightHand.hide();
		labelMesh.gameObject.active=false;
		
		foreach (BBInventoryItemDisplay display in displayMeshes)
		{
			display.reset();
		}
		
		if (note != null)
		{
			note.reset();
		}
	}
	
	public void showNote(Vector3 position)
	{
		if (note == null)
		{
			GameObject noteObject = (GameObject)GameObject.Instantiate(notePrefab);
			noteObject.transform.parent=transform;
			note = (BBInventoryNoteDisplay)noteObject.GetComponent(typeof(BBInventoryNoteDisplay));
		}
		note.transform.localPosition=position;
		note.setContent(BBConfigManager.instance.stringForKey(emptyKey));
		buttonHeight += note.textHeight();
	}
	
	public void setItems(ArrayList items,Vector3 position)
	{
		// An empty category without showsWhenEmpty returns with buttonHeight still 0 after
		// resetCategory, so it takes no space.
		if (items.Count == 0 && !showsWhenEmpty)
		{
			return ;
		}
		
		buttonHeight += 10;
		
		leftHand.show();
		rightHand.show();
		labelMesh.gameObject.active=true;
		transform.localPosition=position;
		layoutSubviews();
		cropHeader();
		
		float lineHeight = BBConfigManager.instance.floatForKey("unityInventoryItemSpacing");
		if (useableItems)
		{
			lineHeight += 5;
			buttonHeight += 5;
		}
		
		
		Vector3 placement = labelMesh.gameObject.transform.localPosition;
		placement.y -= (lineHeight * 0.6f);
		// Height adds up as 10, plus 5 for usable items, plus 0.6 of a line, plus half a line for
		// each item. With lineHeight 20 and 3 items that are not usable, this gives 10 + 12 + 30 =
		// 52.
		buttonHeight += (lineHeight * 0.6f);
		
		if (items.Count == 0)
		{
			placement.y -= (lineHeight * 0.23f);
			showNote(placement);
			return ;
		}
		
		foreach (BBInventoryItem item in items)
		{
			BBInventoryItemDisplay display = nextDisplayMesh(item);
			display.transform.localPosition=placement;
			placement.y -= (lineHeight/2);
			buttonHeight += ((lineHeight) * 0.5f);
		}
		
		gameObject.BroadcastMessage("updateMe",SendMessageOptions.DontRequireReceiver);
	}
	
	public BBInventoryItemDisplay nextDisplayMesh(BBInventoryItem item)
	{
		// The pool grows by one only when meshIndex reaches its end. Displays past meshIndex stay
		// hidden from resetCategory.
		if (displayMeshes.Count <= meshIndex)
		{
			GameObject meshObject = (GameObject)GameObject.Instantiate(displayPrefab);
			meshObject.transform.parent=transform;
			BBInventoryItemDisplay display = (BBInventoryItemDisplay)meshObject.GetComponent(typeof(BBInventoryItemDisplay));
			display.setLabelScale(fontSize);
			displayMeshes.Add(display);
		}
		
		BBInventoryItemDisplay returnDisplay = displayMeshes[meshIndex];
		// hasButton is set again each time, because updateDisplay turns it off for items whose
		// quantity is 0 or less.
		returnDisplay.hasButton = useableItems;
		
		returnDisplay.setItem(item);
		
		meshIndex++;
		
		return returnDisplay;
	}
	
	public override void cropHeader()
	{
		float leftHandLeft = leftHand.transform.position.x - ((leftHand.pixelWidth * leftHand.scaleFactor) / 2);
		float rightHandLeft = rightHand.transform.position.x - ((rightHand.pixelWidth * rightHand.scaleFactor) / 2);
		float columnWidth = BBConfigManager.instance.floatForKey("unityInventoryColumnWidth");
		// Same overlap calculation as BBCombatOptionsCategory, but the column width and the left
		// crop come from config.
		float extraSize = leftHandLeft + columnWidth - rightHandLeft;
		
		float percent = extraSize / (rightHand.pixelWidth * rightHand.scaleFactor);
		rightHand.sprite.cropSprite(1,percent,1,1);
		rightHand.updateMe();
		
		float cropPercent = BBConfigManager.instance.floatForKey("unityInventoryHeaderRightCropPercent");
		leftHand.sprite.cropSprite(1,cropPercent,1,1);
		leftHand.updateMe();
	}
}
