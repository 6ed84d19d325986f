/*
 * Writes a fixed string to TestSave.txt in the documents directory, reads it back and shows each
 * stage in the GUIText. Start shows the path and schedules doSave after 5 seconds. doSave writes
 * the file and schedules doLoad 1 second later, which shows the loaded text.
 */
using UnityEngine;

public class BBTestSaveFile : MonoBehaviour {


	// Use this for initialization
	void Start () {
		this.guiText.text = "TRYING TO SAVE!...\n" + BBSystemHelper.documentsDirectory() + "TestSave.txt";
		Invoke("doSave", 5);
		
	}
	
	void doSave() {
		this.guiText.text = "SAVING!...";
		
		string saveString = "Bacon ipsum dolor sit amet magna aliquip quis bacon, in veniam culpa. Pork belly tongue tempor ad venison strip steak sausage.";
		
		string filePath = BBSystemHelper.documentsDirectory() + "TestSave.txt";
		
		BBSystemHelper.writeStringToFile(filePath, saveString, false);
		Invoke("doLoad", 1);
	}
	
	void doLoad() {
		this.guiText.text = "LOADING!...";
		
		string filePath = BBSystemHelper.documentsDirectory() + "TestSave.txt";
		
		string loadString = BBSystemHelper.stringWithContentsOfFile(filePath);
		
		this.guiText.text = loadString;
	}

}
