using UnityEngine;
using System.Collections;

// Sits on the overlay camera that shows the snapshot of the old page (BBPageFlipper renders it with its
// renderCamera). A flip slides this camera one page width, so the old page leaves the screen and the page
// camera's new page shows.
public class BBCameraPageFlipper : MonoBehaviour {

	[HideInInspector]
	public float pageWidth;
	public float duration = 0.3f;
	public float animFPS = 30.0f;
	
	private Vector3 restPosition;
	/// <summary>
	/// Every reset or new flip bumps flipNumber, and a running doFlip whose number no longer
	/// matches stops where it is.
	/// </summary>
	private int flipNumber;
	
	public void setup() {
		restPosition = transform.position;
	}
	
	public void reset() {
		flipNumber++;
		transform.position = restPosition;
	}
	
	public void doFlipForward() {
		flipNumber++;
		StartCoroutine(doFlip(pageWidth, flipNumber));
	}
	
	public void doFlipBackward() {
		flipNumber++;
		StartCoroutine(doFlip(-pageWidth, flipNumber));
	}
	
	/// <summary>
	/// This always starts from restPosition, so back-to-back flips restart from rest. Forward moves
	/// +pageWidth and backward moves -pageWidth.
	/// </summary>
	IEnumerator doFlip(float distance, int thisFlip) {
		Vector3 startPosition = restPosition;
		Vector3 endPosition = restPosition;
		endPosition.x += distance;
		
		float fStartTime = Time.time;
		float fCurrLerp = 0;
		while (fCurrLerp < 1.0f && thisFlip == flipNumber) {
			transform.position = Vector3.Lerp(startPosition, endPosition, fCurrLerp);
			yield return new WaitForSeconds(1.0f / animFPS);
			fCurrLerp = (Time.time - fStartTime) / duration;
		}
		if (thisFlip == flipNumber) {
			transform.position = endPosition;
		}
	}
}
