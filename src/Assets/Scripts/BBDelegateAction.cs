/*
 * Forwards a touch release to another object by sending it a named message. Both the target and
 * the message name can be replaced by messages unless disallowDelegateChange is set.
 */
using UnityEngine;

public class BBDelegateAction : MonoBehaviour {
	
	public GameObject delegateObject;
	public string delegateAction;
	public bool disallowDelegateChange;
	
	
	void setButtonDelegateObject(GameObject newDelegate){
		if(disallowDelegateChange){
			return;
		}
		delegateObject = newDelegate;
	}
	
	void setButtonDelegateAction(string newAction){
		if(disallowDelegateChange){
			return;
		}
		delegateAction = newAction;
	}
	
	
	/// <summary>
	/// Nothing is sent until both a target object and a message name are set.
	/// </summary>
	void doTouchUp(){
		if(delegateObject == null || delegateAction == null){
			return;
		}
		
		delegateObject.SendMessage(delegateAction , SendMessageOptions.DontRequireReceiver);
	}
	
	
}
