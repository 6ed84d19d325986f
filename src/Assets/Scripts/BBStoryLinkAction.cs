using UnityEngine;


/// <summary>
/// Hands this button's story link to its linkDelegate layout on release; pressing does nothing.
/// </summary>
public class BBStoryLinkAction : MonoBehaviour {
	
	public BBMasterLayout linkDelegate;
	public BBStoryLink storyLink;
	
	void doTouchUp(){
		if(linkDelegate != null){
			linkDelegate.linkPressed(storyLink);
		}
	}
	
	void doTouchDown(){
	}
	
}
