/*
 * On Start, scales a menu item's label by the configured font scale and shifts the label, the
 * optional button and the optional toggle switch by offsets read from config. Each offset is added
 * to the object's current world position rather than replacing it, and the moved object is then
 * sent "updateMe" so it can refresh.
 */
using UnityEngine;

public class BBMenuButtonLayoutController : BBMenuButton {

public GameObject label;
public GameObject button;
public GameObject toggleSwitch;

void Start()
{
	//position menu button and label
	float labelScale = BBConfigManager.instance.floatForKey("unityMenuLabelFontScale");
	// The scale is sent as a message first, for any receiver that sizes its content, and is then
	// applied to the transform.
	label.SendMessage("setContentScale",labelScale,SendMessageOptions.DontRequireReceiver);
	label.transform.localScale = new Vector3(labelScale, labelScale, labelScale);
	
	Vector3 offset = BBConfigManager.instance.vector3ForKey("unityMenuLabelOffset");
	offsetObject(label, offset);

	if (button != null)
	{
    offset = BBConfigManager.instance.vector3ForKey("unityMenuButtonOffset");
	offsetObject(button, offset);
	}
	
	if (toggleSwitch != null)
	{
    offset = BBConfigManager.instance.vector3ForKey("unityMenuSwitchOffset");
	offsetObject(toggleSwitch, offset);
	}
	
}

void offsetObject(GameObject theObject, Vector3 offset)
{
	Vector3 theLoc = theObject.transform.position;
	// Adding instead of assigning means each run of Start shifts the object again from wherever it
	// is.
	theLoc += offset;
	theObject.transform.position = theLoc;
	theObject.SendMessage("updateMe",SendMessageOptions.DontRequireReceiver);
}

}
