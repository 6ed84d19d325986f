/*
 * Draws a vertical scroll bar from start, middle and end pieces over a background, and moves a nub
 * along it. Start measures the nub's travel range and finds the BBScrollController on the
 * background sprite. Update then moves the nub from a drag or the mouse wheel.
 * updateScrollController clamps the nub and passes the scroller a fraction that is 0 at the top
 * and 1 at the bottom.
 */
using UnityEngine;

public class BBFrameScroll : MonoBehaviour
{
	public float height = 65f;
	public float width = 120f;
	
	public BBSpriteController ScrollStart;
	public BBSpriteController ScrollMid;
	public BBSpriteController ScrollEnd;
	public BBSpriteController ScrollNub;
	public BBSpriteController ScrollBG;
	
	
	public float acceleration = 20f;
	
	private float minY;
	private float maxY;
	
	private BBScrollController theScroller;
	
	void OnDrawGizmos()
	{
		Gizmos.color = new Color(0.0f,0.0f,1.0f,0.25f);
		updateGizmoFrame();
		Gizmos.DrawCube(transform.position,new Vector3(width,height,1));
		Gizmos.DrawWireCube(transform.position,new Vector3(width,height,1));
		Gizmos.DrawWireCube(transform.position,new Vector3(width-3,height-3,1));
	}
	
	// Use this for initialization
	void Start ()
	{
		updateFrame();
		moveSprite(ScrollNub,0,1);
		// The range is half the height minus twice each cap's pixel height; for example, with the
		// frame at y 0, height 200 and caps 10 high, minY is -80 and maxY is 80.
		minY = gameObject.transform.position.y - ((height/2f)-(ScrollStart.pixelHeight*2));
		maxY = gameObject.transform.position.y + ((height/2f)-(ScrollEnd.pixelHeight*2));
		
		theScroller = (ScrollBG.GetComponent(typeof(BBScrollController))) as BBScrollController;
		
		ScrollNub.gameObject.transform.Translate(1,0,0);
		// The nub starts at maxY, the top, so the scroller begins at point 0.
		updateScrollController(maxY);
	}
	
	public void OnDestroy()
	{
		// Each present sprite is released through deleteSprite when the scroll bar is destroyed.
		if(ScrollStart != null){ ScrollStart.deleteSprite();}
		if(ScrollMid != null){ ScrollMid.deleteSprite();}
		if(ScrollEnd != null){ ScrollEnd.deleteSprite();}
		if(ScrollBG != null){ ScrollBG.deleteSprite();}
		if(ScrollNub != null){ ScrollNub.deleteSprite();}
	}
	
	public void showFrame()
	{
		ScrollStart.show();
		ScrollMid.show();
		ScrollEnd.show();
		ScrollNub.show();
		ScrollBG.show();
		updateFrame();
	}
	
	public void hideFrame()
	{
		BroadcastMessage("hide",SendMessageOptions.DontRequireReceiver);
	}
	
	public void Update()
	{
		// Dragging wins while the button is held and theScroller reports clickedOn; otherwise each
		// wheel unit moves the nub by acceleration.
		if(Input.GetMouseButton(0) && theScroller.clickedOn)
		{
			updateScrollController(Camera.main.ScreenToWorldPoint(Input.mousePosition).y);
		}
		else if(Input.GetAxis("Mouse ScrollWheel") != 0f)
		{
			updateScrollController(ScrollNub.gameObject.transform.position.y+Input.GetAxis("Mouse ScrollWheel")*acceleration);
		}
	}
	
	public void updateScrollController(float nubY)
	{
		if(nubY < minY) // clamp to max and min.
		{
			nubY = minY;
		}
		else if(nubY > maxY)
		{
			nubY = maxY;
		}
		// The fraction is inverted so the top maps to 0. For example, with minY -80, maxY 80 and
		// nubY 40, the point is 1 - 120/160 = 0.25.
		theScroller.setScrollPoint(1f-(nubY-minY)/(maxY-minY));
		ScrollNub.gameObject.transform.position = new Vector3(ScrollNub.gameObject.transform.position.x,nubY,ScrollNub.gameObject.transform.position.z);
		ScrollNub.BroadcastMessage("updateMe",SendMessageOptions.DontRequireReceiver);
	}
	
	public void updateGizmoFrame()
	{
		moveSprite(ScrollStart,0,1);
		moveSprite(ScrollEnd,0,-1);
		moveSprite(ScrollMid,0,0);
		moveSprite(ScrollBG,0,0);
	}
	
	public void updateFrame()
	{
		moveSprite(ScrollStart,0,1);
		moveSprite(ScrollEnd,0,-1);
		moveSprite(ScrollMid,0,0);
		moveSprite(ScrollBG,0,0);
		
		adjustSize(ScrollStart,true,false,0,0);
		adjustSize(ScrollEnd,true,false,0,0);
		// The middle piece spans the full height minus both caps' pixel heights, plus 8 pixels;
		// the background is narrowed by 4 pixels.
		adjustSize(ScrollMid,true,true,0,-(ScrollStart.pixelHeight+ScrollEnd.pixelHeight-8));
		adjustSize(ScrollBG,true,true,-4,0);
		
	}
	public void moveSprite(BBSpriteController sprite,float xDirection,float yDirection)
	{
		Vector3 newPosistion = transform.position;
		
		Vector3 currentSize = sprite.gameObject.transform.localScale;
		
		newPosistion.y += (height/2f - currentSize.y/2f)*yDirection;
		newPosistion.x += (width/2f - currentSize.x/2f)*xDirection;
		sprite.gameObject.transform.position = newPosistion;
	}
	
	public void adjustSize(BBSpriteController sprite, bool setX, bool setY,float offsetX, float offsetY)
	{
		if(setX)
		{
			// Offsets are in sprite pixels and are added after dividing by scaleFactor.
			sprite.pixelWidth = width/sprite.scaleFactor+offsetX;
		}
		if(setY)
		{
			sprite.pixelHeight = height/sprite.scaleFactor+offsetY;
		}
		sprite.setAtlasKey(sprite.atlasKey);
	}
}
