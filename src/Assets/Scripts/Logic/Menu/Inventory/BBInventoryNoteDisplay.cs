/*
 * Multi-line note shown in place of items when a category is empty. reset only hides the text, and
 * textHeight gives the note's height for layout.
 */
using UnityEngine;

public class BBInventoryNoteDisplay : BBInventoryItemDisplay 
{
	public BBMultiLineText multiLineText;
	
	public override void reset()
	{
		multiLineText.gameObject.active=false;
	}
	
	public void setContent(string content)
	{
		multiLineText.gameObject.active=true;
		multiLineText.setContent(content);
	}
	
	public float textHeight()
	{
		return multiLineText.meshHeight();
	}
}
