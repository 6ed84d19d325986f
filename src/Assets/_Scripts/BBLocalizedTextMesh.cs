/*
 * Shows the configured string for key, preferring BBAutoSizeText, then BBMultiLineText, then the
 * bare TextMesh, and refreshes it whenever BBConfigDidUpdate is posted.
 */
using UnityEngine;

public class BBLocalizedTextMesh : MonoBehaviour
{
	
	public string key;
	private bool notUpdated = true;
	
	// Use this for initialization
	void Start ()
	{
		// This is skipped if updateLocalContent already ran before Start; the observer is added
		// only when the notification server exists.
		if(notUpdated)
		{
			updateLocalContent();
		}
		if(BBNotificationServer.instance != null)
		{
			BBNotificationServer.instance.addObserver(gameObject,"BBConfigDidUpdate");
		}
		
	}
	
	public void BBConfigDidUpdate()
	{
		updateLocalContent();
	}
	
	public void updateLocalContent()
	{
		notUpdated = false;
		string localized = BBConfigManager.instance.stringForKey(key);
		
		BBAutoSizeText autoSize = (BBAutoSizeText) GetComponent(typeof(BBAutoSizeText));
		
		if(autoSize != null)
		{
			autoSize.setContent(localized);
		}
		else
		{
			BBMultiLineText multiLine = (BBMultiLineText) GetComponent(typeof(BBMultiLineText));
			if(multiLine != null)
			{
				multiLine.setContent(localized);
			}
			else
			{
				TextMesh theMesh = (TextMesh) GetComponent(typeof(TextMesh));
				theMesh.text = localized;
			}
		}
	}
}
