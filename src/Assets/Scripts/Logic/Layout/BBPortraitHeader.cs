/*
 * Only in portrait, shows either the book title or the section number in the same place. Each
 * BBToggleHeader notification, posted after every page turn, swaps the two after invokeDelay
 * seconds. In landscape the object destroys itself.
 */
using UnityEngine;

public class BBPortraitHeader : MonoBehaviour 
{
	public BBConfigTextMesh titleHeader;
	public TextMesh sectionHeader;
	
	public float invokeDelay = 0.17f;
	
	void Start()
	{
		if(Screen.height < Screen.width)
		{
			Destroy(gameObject);
			return ;
		}
		
		// The section header is moved onto the title's position, and the section number is shown
		// first.
		sectionHeader.transform.position = titleHeader.transform.position;
		titleHeader.gameObject.active = false;
		BBNotificationServer.instance.addObserver(gameObject,"BBToggleHeader");
	}
	
	void toggle()
	{
		if(titleHeader.gameObject.active)
		{
			titleHeader.gameObject.active=false;
			sectionHeader.gameObject.active=true;
		}
		else
		{
			titleHeader.gameObject.active=true;
			sectionHeader.gameObject.active=false;
		}
	}
	
	void BBToggleHeader()
	{
		Invoke("toggle",invokeDelay);
	}
}
