/*
 * Shows a full-screen image over a black backdrop, routing touches to popupCamera while it is
 * shown. On touch-up it deregisters the camera, runs both faders again and destroys itself one
 * second later so the fades can play.
 */
using UnityEngine;

public class BBFullScreenImage : MonoBehaviour
{
	public BBFader blackBackdrop;
	public BBFader imageFader;
	public BBInlineImage image;
	public Camera popupCamera;
	public bool showOnStart;

	public string resourceDirectory = string.Empty;
	public string imageName = string.Empty;

	private void Start()
	{
		if (showOnStart)
		{
			showImage();
		}
	}

	public void showImage()
	{
		image.resourceDirectory = resourceDirectory;
		image.imageName = imageName;
		image.loadTexture();
		BBTouchController.instance.registerPopupCamera(popupCamera);
		blackBackdrop.startFade();
		imageFader.startFade();
	}

	private void doTouchUp()
	{
		BBTouchController.instance.deregisterPopupCamera(popupCamera);
		blackBackdrop.startFadeIn(false);
		imageFader.startFadeIn(false);
		Invoke("delayedDestroy", 1f);
	}

	private void delayedDestroy()
	{
		Object.Destroy(gameObject);
	}
}
