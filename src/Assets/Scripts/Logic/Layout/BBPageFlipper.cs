/*
 * Turns pages by moving pageCamera sideways by cameraPageDistance, while an overlay camera and
 * flipAnimator animate the change. Page turns come in as BBFlipForward and BBFlipBackward
 * notifications and are ignored when they arrive within pageFlipRepeatDelay of the last one.
 * pageIndex is kept between 0 and masterLayout.pageCount-1 and shown, counting from 1, on the page
 * marker. BBMasterLayout calls prepareFlip before a reflow and doSectionChangeFlip after it.
 */
using UnityEngine;

public class BBPageFlipper : MonoBehaviour 
{
	
	public float cameraPageDistance;
	public Camera overlayCamera;
	public Camera pageCamera;
	public Camera renderCamera;
	public BBCameraPageFlipper flipAnimator;
	public BBButtonSlider buttonSlider;
	public BBMasterLayout masterLayout;
	public BBPageMarkerController markerController;
	public bool portraitMode;
    public float pageFlipRepeatDelay = 0.35f;

	public int pageIndex;
	Vector3 pageZeroPosition;
	float flipTime;
	float fullPageWidth;
	
	void Start()
	{
		// Find the pixel width of the camera
		float size = Camera.mainCamera.orthographicSize;
		
		// The screen width in world units is worked out the same way as in
		// BBMasterLayout.fullWidth.
		float height = Screen.height;
		height = height / 2.0f;
		
		// Cameras are centered around zero
		float ratio = size / height;
		float width = Screen.width;
		width = width * ratio;
		fullPageWidth=width;
		flipAnimator.pageWidth=width;
		
		float scale = 1024/width;
		
		// The overlay and render camera sizes change only in landscape. A width of 1024 gives a
		// scale of 1, an overlay size of 384 and a render size of 512.
		if(Screen.height < Screen.width)
		{
			overlayCamera.orthographicSize=384*scale;
			renderCamera.orthographicSize=512/scale;
		}
		
		
		
		BBNotificationServer.instance.addObserver(gameObject,"BBFlipForward");
		BBNotificationServer.instance.addObserver(gameObject,"BBFlipBackward");
		// Remembered as the camera position of the first page, and restored on each section
		// change.
		pageZeroPosition = pageCamera.transform.position;
		overlayCamera.enabled=false;
		flipAnimator.setup();
		updatePageMarker();
	}
	
	public void BBFlipForward()
	{
        // flipTime is updated even when no flip happens, so repeated presses on the last page keep
        // restarting the delay.
        if ((Time.timeSinceLevelLoad - flipTime) < pageFlipRepeatDelay)
        {
            return;
        }
        flipTime = Time.timeSinceLevelLoad;
        if (pageIndex < masterLayout.pageCount-1 )
        {
            doPageFlip(true);
            pageIndex += 1;
            BBNotificationServer.instance.postNotification("BBToggleHeader");
        }
        updatePageMarker();
	} 
	
	public void BBFlipBackward()
	{	
        if ((Time.timeSinceLevelLoad - flipTime) < pageFlipRepeatDelay)
        {
            return;
        }
        flipTime = Time.timeSinceLevelLoad;
        if (pageIndex  > 0)
		{
			doPageFlip(false);
			pageIndex -= 1;
			BBNotificationServer.instance.postNotification("BBToggleHeader");
		}
		updatePageMarker();
	}
	
	public void updatePageMarker()
	{
		if (markerController == null)
		{
			return;
		}
		
		// If a reflow leaves fewer pages than the current index, for example after a font change,
		// the view animates back one page distance and the index is clamped to the last page.
		if (pageIndex >= masterLayout.pageCount)
		{
			buttonSlider.startHide();
			activateOverlay();
			updatePage(false);
			doAnimation(false);
			pageIndex = masterLayout.pageCount-1;
		}
		
		markerController.markerIndex=pageIndex+1;
		markerController.pageCount=masterLayout.pageCount;
		markerController.updateMarker();
	}
	
	public void prepareFlip()
	{
		buttonSlider.startHide();
		// reset renders renderCamera once and turns the overlay off before it is turned back on,
		// so the overlay starts from a fresh render.
		reset();
		activateOverlay();
	}
	
	public void doSectionChangeFlip(bool flipForward)
	{
		pageCamera.transform.position = pageZeroPosition;
		doAnimation(flipForward);
		pageIndex=0;
		updatePageMarker();
	}
	
	private void doPageFlip(bool flipForward)
	{
		prepareFlip();
		updatePage(flipForward);
		doAnimation(flipForward);
	}
	
	private void activateOverlay()
	{
		overlayCamera.enabled = true;
	}
	
	private void updatePage(bool flipForward)
	{
		Vector3 newPos = pageCamera.transform.position;
		if (flipForward)
		{
			newPos.x += cameraPageDistance;
		}
		else
		{
			newPos.x -= cameraPageDistance;
		}
		pageCamera.transform.position = newPos;
	}
	
	private void doAnimation(bool forward)
	{
		if (forward)
		{
			flipAnimator.doFlipForward();
		}
		else
		{
			flipAnimator.doFlipBackward();
		}
		
		BBNotificationServer.instance.postNotification("BBPlayPageFlip");
	}
	
	private void reset()
	{
		renderCamera.Render();
		overlayCamera.enabled = false;
		
		Vector3 pos = transform.position;
		pos.x=pageCamera.transform.position.x;
		flipAnimator.reset();
		updatePageMarker();
	}
}
