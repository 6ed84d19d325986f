/*
 * Inventory category header for the combat options list, cropped to a fixed column width and crop
 * percent instead of the configured ones.
 */
using UnityEngine;

public class BBCombatOptionsCategory : BBInventoryCategoryDisplay 
{	
	public float optionsColumnWidth=320;
	public float rightCropPercent=0.97f;

	public override void cropHeader()
	{
		float leftHandLeft = leftHand.transform.position.x - ((leftHand.pixelWidth * leftHand.scaleFactor) / 2);
		float rightHandLeft = rightHand.transform.position.x - ((rightHand.pixelWidth * rightHand.scaleFactor) / 2);
		// The overlap is found from left edges. With leftHandLeft 0, a width of 320, rightHandLeft
		// 200 and a right-hand width of 240, the overlap is 120 and the crop is 0.5.
		float extraSize = leftHandLeft + optionsColumnWidth - rightHandLeft;
		
		float percent = extraSize / (rightHand.pixelWidth * rightHand.scaleFactor);
		rightHand.sprite.cropSprite(1,percent,1,1);
		rightHand.updateMe();
		
		leftHand.sprite.cropSprite(1,rightCropPercent,1,1);
		leftHand.updateMe();
	}
}
