using UnityEngine;
using System.Collections;

/// <summary>
/// A class used for enabling flexible, gesture based zooming of a world object or instance in general.
/// </summary>
public class BBZoomToucher : MonoBehaviour
{
	/// <summary>
	/// Used in calculating movements or zoom which is performed through two fingers.
	/// </summary>
	public float touchScaleFactor = 0.01f;
	/// <summary>
	/// Used in part to calculate the translations performed while scaling.
	/// </summary>
	public float scaleMoveFactor = 0.1f;
	/// <summary>
	/// Anything below this scale is made to snap back out to the current minimum view.
	/// </summary>
	public float minViewScale = 1.5f;
	/// <summary>
	/// Minimum zoom level.
	/// </summary>
	public float minScale = 2f;
	/// <summary>
	/// Maximum zoom level.
	/// </summary>
	public float maxScale = 102f;
	/// <summary>
	/// Determines if the first click has been made yet.
	/// </summary>
	public bool touchDown = true;
	/// <summary>
	/// Checks if the zoom manager is active at all.
	/// </summary>
	private bool doZoom = true;
	/// <summary>
	/// Specifices if there is a current touch action.
	/// </summary>
	public bool singleTouch;
	/// <summary>
	/// Specifices if there is a current multitouch action
	/// </summary>
	public bool multiTouch;
	/// <summary>
	/// Denotes that a pinch zoom has been performed and the view may need to snap back.
	/// </summary>
	public bool zoomDone;

	private Vector2 touchDown1;
	private Vector2 touchDown2;
	private Vector2 offsetFactor=new Vector2(.8339844f,.867f);
	private Vector3 mouseDown;

	/// <summary>
	/// Registers for the zoomer notifications and derives the map offset factor from the configured map resolution.
	/// </summary>
	void Start()
	{
		BBNotificationServer.instance.addObserver(gameObject,"BBDisableZoomer");
		BBNotificationServer.instance.addObserver(gameObject,"BBEnableZoomer");
		if(BBConfigManager.instance!=null) {
			Vector2 resolution=(Vector2)BBConfigManager.instance.vector2ForKey("BBMAP_RESOLUTION");
			int tileSize=256;
			while(true) {
				// Finds the smallest power of two, at least 256, that is strictly larger than both
				// map sides. offsetFactor is the share of that square the map fills. For example,
				// 1000x600 gives 1024 and a factor of about (0.977, 0.586).
				if(tileSize>resolution.x && tileSize>resolution.y) break;
				tileSize*=2;
			}
			offsetFactor=new Vector2(resolution.x/tileSize,resolution.y/tileSize);
		}
	}
	public void BBDisableZoomer()
	{
		doZoom=false;
	}
	public void BBEnableZoomer()
	{
		doZoom=true;
	}
			
	void Update()
	{
		if(!doZoom) return;
		// Recentering starts on release, before this frame's movement is handled.
		if(Input.GetMouseButtonUp(0) || (Input.touchCount>=1 && Input.touches[0].phase==TouchPhase.Ended)) {
			needToRecenter();
		}
		// Two or more fingers pinch and one finger drags. The mouse is used only when there are no
		// touches at all.
		if(Input.touchCount>1)
		{
			handleMultiTouch();
			return;
		}
		if(Input.touchCount>0) 
		{
			handleSingleTouch();
			return;
		}
		// handles input when centering/vertical justification
		if(Input.touchCount==0 && zoomDone)
		{
			// After a pinch, the first frame with no fingers snaps back to minViewScale if the map
			// is zoomed out too far.
			needToRezoom();
			return;
		}
		if(Input.GetMouseButton(0)) {
			handleSingleMouse();
			return;
		}
		// With nothing pressed, the next press starts from a fresh baseline instead of jumping
		// from the old position.
		touchDown=true;
		singleTouch=false;
		multiTouch=false;
	}
	
	//checks to make sure the current map is zoomed enough
	//if not then it zooms appropriately
	public void needToRezoom()
	{
		zoomDone=false;
		if(transform.localScale.x<minViewScale) {
			StartCoroutine(tweenZoom(minViewScale,.25f));
		}
	}
	
	private IEnumerator tweenZoom(float endScale,float duration)
	{
		float fStartTime=Time.time;
		float fLerpLength=duration;
		float fCurrLerp=((Time.time-fStartTime)/fLerpLength);
		float startScale=transform.localScale.x;
		while(fCurrLerp<=1) {
			fCurrLerp=((Time.time-fStartTime)/fLerpLength);
			Vector3 localScale=new Vector3(Mathf.Lerp(startScale,endScale,fCurrLerp),Mathf.Lerp(startScale,endScale,fCurrLerp));
			transform.localScale=localScale;
			// Waiting zero seconds resumes the loop on the next frame. Lerp clamps at 1, so the
			// last step lands on endScale even if the frame overshoots.
			yield return new WaitForSeconds(0.0f);
		}
		needToRecenter();
	}
	
	private IEnumerator tweenClickZoom(float endScale,float duration)
	{
		float fStartTime=Time.time;
		float fLerpLength=duration;
		float fCurrLerp=((Time.time-fStartTime)/fLerpLength);
		float startScale=transform.localScale.x;
		while(fCurrLerp<=1) {
			fCurrLerp=((Time.time-fStartTime)/fLerpLength);
			Vector3 localScale=new Vector3(Mathf.Lerp(startScale,endScale,fCurrLerp),Mathf.Lerp(startScale,endScale,fCurrLerp));
			transform.localScale=localScale;
			yield return new WaitForSeconds(0.0f);
		}
		// A click zoom ending below minViewScale snaps back, which then recenters. Otherwise it
		// recenters at once.
		if(transform.localScale.x<minViewScale) {
			StartCoroutine(tweenZoom(minViewScale,.25f));
		} else {
			needToRecenter();
		}
	}
	
	//checks to make sure we are centered
	//if not then it centers appropriately
	public void needToRecenter()
	{
		BBZoomSimple zoomManager=GetComponent<BBZoomSimple>();
		if(zoomManager==null) return;
		// Each check below moves endPos so one map edge reaches the viewport: left to x=0, right
		// to x=1, top to y=1, bottom to y=0. The right and bottom edges are tile 0's corner offset
		// by the collider size times offsetFactor.
		GameObject firstTile=zoomManager.getZoomTile(0);
		Vector3 endPos=transform.position;
		Vector3 viewCoord=Camera.main.WorldToViewportPoint(firstTile.renderer.bounds.min);
		if(viewCoord.x>0) {                           
			viewCoord.x=0;
			endPos+=Camera.main.ViewportToWorldPoint(viewCoord)-firstTile.renderer.bounds.min;
		}
		viewCoord=Camera.main.WorldToViewportPoint(firstTile.renderer.bounds.min+(zoomManager.collider.bounds.size*offsetFactor.x));
		if(viewCoord.x<1) {
			viewCoord.x=1;
			endPos+=Camera.main.ViewportToWorldPoint(viewCoord)-(firstTile.renderer.bounds.min+(zoomManager.collider.bounds.size*offsetFactor.x));
		}
		viewCoord=Camera.main.WorldToViewportPoint(firstTile.renderer.bounds.max);
		if(viewCoord.y<1) {                          
			viewCoord.y=1;
			endPos+=Camera.main.ViewportToWorldPoint(viewCoord)-firstTile.renderer.bounds.max;
		}
		viewCoord=Camera.main.WorldToViewportPoint(firstTile.renderer.bounds.max-(zoomManager.collider.bounds.size*offsetFactor.y));
		if(viewCoord.y>0) {                           
			viewCoord.y=0;
			endPos+=Camera.main.ViewportToWorldPoint(viewCoord)-(firstTile.renderer.bounds.max-(zoomManager.collider.bounds.size*offsetFactor.y));
		}
		// Rotation is passed unchanged, so only the position moves.
		StartCoroutine(tween(endPos,transform.eulerAngles,.25f)); 
	}

	private IEnumerator tween(Vector3 endPos,Vector3 endRot,float duration)
	{
		float fStartTime=Time.time;
		float fLerpLength=duration;
		float fCurrLerp=((Time.time-fStartTime)/fLerpLength);
		Vector3 startPos=transform.localPosition;
		Vector3 startRot=transform.eulerAngles;
		while(fCurrLerp<=1) {
			fCurrLerp=((Time.time-fStartTime)/fLerpLength);
			transform.localPosition=Vector3.Lerp(startPos,endPos,fCurrLerp);
			transform.eulerAngles=Vector3.Lerp(startRot,endRot,fCurrLerp);
			yield return new WaitForSeconds(0.0f);
		}
	}
			
	public void handleSingleMouse()
	{
		if(touchDown)
		{
			mouseDown=Input.mousePosition;
			touchDown=false;
			return;
		}
		Vector3 currMouse=Input.mousePosition;
		// The map moves by the world distance the mouse covered since the last frame, so it
		// follows the cursor.
		Vector3 start=Camera.main.ScreenToWorldPoint(mouseDown);
		Vector3 end=Camera.main.ScreenToWorldPoint(currMouse);
		Vector3 screenXform=end-start;
		transform.Translate(screenXform.x,screenXform.y,0);
		mouseDown=currMouse;
	}
			
	public void handleSingleTouch()
	{
		if(multiTouch) return;
		singleTouch=true;
		Touch touch0=Input.GetTouch(0);
		if(touchDown)
		{
			touchDown1=touch0.position;
			touchDown=false;
			return;
		}
		Vector2 currTouch1=touch0.position;
		Vector2 prevTouch1=touchDown1;
		Vector3 start=Camera.main.ScreenToWorldPoint(new Vector3(currTouch1.x,currTouch1.y,0));
		Vector3 end=Camera.main.ScreenToWorldPoint(new Vector3(prevTouch1.x,prevTouch1.y,0));
		Vector3 screenXform=start-end;
		transform.Translate(screenXform.x ,screenXform.y,0);
		touchDown1=touch0.position;
	}
			
	public void handleMultiTouch() {
		multiTouch=true;
		Touch touch0=Input.GetTouch(0);
		Touch touch1=Input.GetTouch(1);
		// A newly added finger resets the baseline so the pinch does not jump.
		if(touchDown || touch0.phase==TouchPhase.Began || touch1.phase==TouchPhase.Began)
		{
			touchDown1=touch0.position;
			touchDown2=touch1.position;
			touchDown=false;
			return;
		}
		float lastTouchDistance=(touchDown1-touchDown2).magnitude;
		float curTouchDistance=(touch0.position-touch1.position).magnitude;
		// Coincident fingers give no usable ratio, so the frame is skipped.
		if(lastTouchDistance==0) return;
		float scale=curTouchDistance/lastTouchDistance;
		Vector3 currScale=transform.localScale;
		// At scale 100, a ratio of 1.1 would reach 110, so the ratio becomes 1.02 to stop at
		// maxScale 102.
		if(transform.localScale.x*scale<minScale) {
			scale=minScale/currScale.x;
		}
		if(transform.localScale.x*scale>maxScale) {
			scale=maxScale/currScale.x;
		}
		currScale.x*=scale;
		currScale.y*=scale;
		transform.localScale=currScale;
		// When already at a limit the clamped ratio is 1, so only the baseline is updated.
		if(scale == 1) {
			touchDown1=touch0.position;
			touchDown2=touch1.position;
			return;
		}
		// Keeps the point between the fingers fixed by stretching the object's offset from it by
		// the same ratio. An object 2 units away with ratio 1.5 ends 3 units away.
		Vector3 touchA=Camera.main.ScreenToWorldPoint(touchDown1);
		Vector3 touchB=Camera.main.ScreenToWorldPoint(touchDown2);
		touchA.z=transform.position.z;
		touchB.z=transform.position.z;
		Vector3 midPoint=Vector3.Lerp(touchA,touchB,.5f);
		Vector3 oldScaleCenter=transform.position-midPoint;
		float newLength=oldScaleCenter.magnitude*scale;
		transform.Translate((oldScaleCenter.normalized*newLength)-oldScaleCenter);
		zoomDone=true;
		touchDown1=touch0.position;
		touchDown2=touch1.position;
	}
					
	public void zoomIn()
	{
		// Each click scales by a factor of 1.5, clamped to minScale..maxScale in handleClickZoom.
		handleClickZoom(transform.localScale.x*1.5f);
	}
	
	public void zoomOut()
	{
		handleClickZoom(transform.localScale.x/1.5f);
	}
	
	public void handleClickZoom(float scale)
	{
		if(scale<minScale)
			scale=minScale;
		
		if(scale>maxScale)
			scale=maxScale;

		StartCoroutine(tweenClickZoom(scale,.25f));
	}
}
