/*
 * Lays out a menu header: a text label set between two sprite pieces, in local coordinates
 * measured from a left edge at -fullWidth/2. layoutSubviews scales the label, measures its
 * rendered width, and places the left piece, the label, and then the right piece just past the
 * label. After that, cropHeader trims both sprites and each piece is refreshed. Both steps are
 * virtual so subclasses can replace them.
 */
using UnityEngine;

public class BBMenuHeaderLayoutController : BBMenuButton {

public float fullWidth = 320;

public string fontSizeKey = "unityMenuHeaderFontSize";
public string leftOffsetKey = "unityMenuHeaderLeftOffset";

public TextMesh labelMesh;
public BBSpriteController leftHand;
public BBSpriteController rightHand;

private Vector3 leftSide;

public virtual void layoutSubviews()
{
	//position menu header components
	float labelScale = BBConfigManager.instance.floatForKey(fontSizeKey);
	labelMesh.gameObject.SendMessage("updateLocalContent", labelScale,SendMessageOptions.DontRequireReceiver);
	labelMesh.gameObject.SendMessage("setContentScale",labelScale,SendMessageOptions.DontRequireReceiver);
	labelMesh.gameObject.transform.localScale = new Vector3(labelScale, labelScale, labelScale);
	
	// The width is read after scaling so that the right piece lands after the text at its final
	// size.
	float labelMeshWidth = labelMesh.renderer.bounds.size.x;
	
	leftSide = Vector3.zero;
	leftSide.x -= fullWidth / 2;
	Vector3 newPos;
	
	newPos = leftSide;
	// Pieces are positioned by their center, so half their scaled pixel width is added to put the
	// left edge at leftSide.
	newPos.x += (leftHand.pixelWidth * leftHand.scaleFactor)/2;
	newPos += BBConfigManager.instance.vector3ForKey(leftOffsetKey);
	leftHand.transform.localPosition = newPos;
	
	newPos = leftSide;
	newPos.x += BBConfigManager.instance.floatForKey("unityMenuHeaderTextLeftMargin");
	newPos += BBConfigManager.instance.vector3ForKey("unityMenuHeaderTextOffset");
	labelMesh.gameObject.transform.localPosition = newPos;
	
	newPos = leftSide;
	newPos.x += (rightHand.pixelWidth * rightHand.scaleFactor) / 2;
	// Example: with fullWidth 320, a left margin of 10, a label 100 wide and a right piece 40 wide
	// at scale 1, x = -160 + 20 + 10 + 100, before the right margin and offset are added.
	newPos.x += BBConfigManager.instance.floatForKey("unityMenuHeaderTextLeftMargin") + labelMeshWidth;
	newPos.x += BBConfigManager.instance.floatForKey("unityMenuHeaderTextRightMargin");
	newPos += BBConfigManager.instance.vector3ForKey("unityMenuHeaderRightOffset");
	rightHand.transform.localPosition = newPos;
	
	cropHeader();
	
	leftHand.updateMe();
	rightHand.updateMe();
	
}

public virtual void cropHeader()
{
	// These are world-space left edges, so they depend on layoutSubviews having set the positions
	// first.
	float leftHandLeft = leftHand.transform.position.x - (leftHand.pixelWidth * leftHand.scaleFactor)/2;
	float rightHandLeft = rightHand.transform.position.x - (rightHand.pixelWidth * rightHand.scaleFactor)/2;
	float columnWidth = BBConfigManager.instance.floatForKey("unitySettingsColumnWidth");
	
	// This is the part of the right piece that lies inside a column starting at the left piece's
	// left edge, as a fraction of its width. Example: (-160 + 300 - 40) / 200 = 0.5.
	float rightCropWidth = (leftHandLeft + columnWidth) - rightHandLeft;
	rightCropWidth = rightCropWidth / (rightHand.pixelWidth * rightHand.scaleFactor);
	
	rightHand.sprite.cropSprite(1.0f,rightCropWidth,1.0f,1.0f);
	rightHand.updateMe();
	
	// The left piece gets a fixed fraction from config instead of a measured one.
	float leftCropWidth = BBConfigManager.instance.floatForKey("unityMenuHeaderRightCropPercent");
	leftHand.sprite.cropSprite(1.0f,leftCropWidth,1.0f,1.0f);
	leftHand.updateMe();
	
}

}
