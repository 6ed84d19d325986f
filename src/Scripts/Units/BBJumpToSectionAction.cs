/*
 * Within the gamePage scene, asks for a section number in a text-input popup and sends it to the
 * object tagged masterLayout. In any other scene, it shows a one-button message instead.
 */
using UnityEngine;

public class BBJumpToSectionAction : MonoBehaviour {
	
	void doTouchUp(){
		
		if(Application.loadedLevelName != "gamePage"){
			BBPopupController.instance.popupSingleButton("Jump to section only works within the book" , "Bummer" , "nop" , gameObject);
			return;
		}
		
		string question = "Jump To Section:";
		string submitLabel = "Jump!";
		string targetMethod = "jumpToSection";
		
		BBPopupController.instance.popupTextInput(question , submitLabel , targetMethod , gameObject);
		
	}
	
	
	
	/// <summary>
	/// Called by the popup with the typed text. Empty or non-integer input is ignored: "42" sends
	/// 42, while "4a" sends nothing.
	/// </summary>
	public void jumpToSection(string inputString){
		
		if(inputString.Length < 1){
			return;
		}
		
		
		int sectionNum;
		if(!int.TryParse(inputString , out sectionNum)){
			return;
		}
		
		GameObject masterLayoutObj = GameObject.FindWithTag("masterLayout");
		masterLayoutObj.SendMessage("jumpToSection" , sectionNum , SendMessageOptions.DontRequireReceiver);
		
	}

}
