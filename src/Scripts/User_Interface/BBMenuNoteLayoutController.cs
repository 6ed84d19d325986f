/*
 * Replaces the header layout for a note. It scales the label by the general menu label scale and
 * sets buttonHeight to the label's rendered height plus 10, without positioning or cropping any
 * sprites.
 */
using UnityEngine;

public class BBMenuNoteLayoutController : BBMenuHeaderLayoutController {

public override void layoutSubviews()
{
	//position menu header components
	float labelScale = BBConfigManager.instance.floatForKey("unityMenuLabelFontScale");
	labelMesh.gameObject.SendMessage("setContentScale", labelScale, SendMessageOptions.DontRequireReceiver);

	labelMesh.gameObject.transform.localScale = new Vector3(labelScale, labelScale, labelScale);
	buttonHeight = labelMesh.renderer.bounds.size.y + 10;
}

}
