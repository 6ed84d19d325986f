/*
 * Builds a width-by-height frame around this object from edge sprites, corner sprites, two
 * optional decorative corners and a backdrop. updateFrame scales the backdrop and pushes each
 * sprite to its side or corner, stretches the edges along their sides, and nudges them outward by
 * a configured offset. The flags then choose the plain or decorative NE and SW corners and whether
 * the backdrop shows. Finally updateMe is broadcast to the hierarchy.
 */
using UnityEngine;

public class BBFrameMaker : MonoBehaviour
{
	/// <summary>
	/// Frame size in world units; the editor gizmo draws the same box.
	/// </summary>
	public float height = 65f;
	public float width = 120f;
	public bool isNEFancy = true;
	public bool isSWFancy = false;
	public bool showsBackdrop = true;
	
	public BBSpriteController NE_Corner;
	public BBSpriteController SE_Corner;
	public BBSpriteController SW_Corner;
	public BBSpriteController NW_Corner;
	public BBSpriteController N_Edge;
	public BBSpriteController E_Edge;
	public BBSpriteController S_Edge;
	public BBSpriteController W_Edge;
	public GameObject backdrop;
	
	public BBSpriteController NE_Fancy;
	public BBSpriteController SW_Fancy;
	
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
	}
	
	public void showFrame()
	{
		// Only the edges and the NW and SE corners are shown here; updateFrame then settles the NE
		// and SW pairs and the backdrop according to the flags.
		if(N_Edge != null)
		{
			N_Edge.show();
		}
		if(S_Edge != null)
		{
			S_Edge.show();
		}
		if(E_Edge != null)
		{
			E_Edge.show();
		}
		if(W_Edge != null)
		{
			W_Edge.show();
		}
		if(NW_Corner != null)
		{
			NW_Corner.show();
		}
		if(SE_Corner != null)
		{
			SE_Corner.show();
		}
		updateFrame();
	}
	
	public void hideFrame()
	{
		BroadcastMessage("hide",SendMessageOptions.DontRequireReceiver);
		// showFrame does not reactivate the backdrop directly; its updateFrame call does so when
		// showsBackdrop is set.
		backdrop.active = false;
	}
	
	public void updateGizmoFrame()
	{
	}
	
	public void updateFrame()
	{
		backdrop.transform.localPosition = new Vector3(0,0,50);
		backdrop.transform.localScale = new Vector3(width,height,1);
		
		moveSprite(N_Edge,0,1);
		moveSprite(S_Edge,0,-1);
		moveSprite(E_Edge,1,0);
		moveSprite(W_Edge,-1,0);
		
		moveSprite(NE_Corner,1,1);
		moveSprite(NE_Fancy,1,1);
		moveSprite(NW_Corner,-1,1);
		moveSprite(SE_Corner,1,-1);
		moveSprite(SW_Corner,-1,-1);
		moveSprite(SW_Fancy,-1,-1);
		
		adjustSize(N_Edge,true,false);
		adjustSize(S_Edge,true,false);
		adjustSize(E_Edge,false,true);
		adjustSize(W_Edge,false,true);
		
		// A positive offset moves the north edge up, south down, east right and west left. Corners
		// are not moved, and zero skips this pass.
		float offset = BBConfigManager.instance.floatForKey("popupFrameOffset");
		if(offset != 0)
		{
			offsetSprite(N_Edge,0f,offset);
			offsetSprite(S_Edge,0f,-offset);
			offsetSprite(E_Edge,offset,0f);
			offsetSprite(W_Edge,-offset,0f);
		}
		
		if(isNEFancy)
		{
			if(NE_Fancy != null)
			{
				NE_Fancy.show();
			}
			if(NE_Corner != null)
			{
				NE_Corner.hide();
			}
		}
		else
		{
			if(NE_Fancy != null)
			{
				NE_Fancy.hide();
			}
			if(NE_Corner != null)
			{
				NE_Corner.show();
			}
		}
		if(isSWFancy)
		{
			if(SW_Fancy != null)
			{
				SW_Fancy.show();
			}
			if(SW_Corner != null)
			{
				SW_Corner.hide();
			}
		}
		else
		{
			if(SW_Fancy != null)
			{
				SW_Fancy.hide();
			}
			if(SW_Corner != null)
			{
				SW_Corner.show();
			}
		}
		
		if(showsBackdrop)
		{
			backdrop.active = true;
			backdrop.SendMessage("show",SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			backdrop.active = false;
			backdrop.SendMessage("hide",SendMessageOptions.DontRequireReceiver);
		}
		gameObject.BroadcastMessage("updateMe",SendMessageOptions.DontRequireReceiver);
	}
	public void moveSprite(BBSpriteController sprite,float xDirection,float yDirection)
	{
		Vector3 newPosistion = transform.position;
		if(sprite == null)
		{
			return;
		}
		Vector3 currentSize = sprite.gameObject.transform.localScale;
		
		// The sprite is moved inward from the frame edge by half its own scale so its outer side
		// lines up. For example, height 65 and a y scale of 5 give +30 for the top. A direction of
		// 0 keeps that axis at the frame centre.
		newPosistion.y += (height/2f - currentSize.y/2f)*yDirection;
		newPosistion.x += (width/2f - currentSize.x/2f)*xDirection;
		sprite.gameObject.transform.position = newPosistion;
	}
	
	public void offsetSprite(BBSpriteController sprite,float xDirection,float yDirection)
	{
		Vector3 newPosistion = sprite.gameObject.transform.position;
		newPosistion.x += xDirection;
		newPosistion.y += yDirection;
		sprite.gameObject.transform.position = newPosistion;
	}
	
	public void adjustSize(BBSpriteController sprite, bool setX, bool setY)
	{
		if(sprite == null)
		{
			return;
		}
		if(setX)
		{
			// Converts frame size to the sprite's pixel units; for example, width 120 with
			// scaleFactor 2 gives 60. The sprite's own atlasKey is then set again after the
			// change.
			sprite.pixelWidth = width/sprite.scaleFactor;
        }
		if(setY)
		{
			sprite.pixelHeight = height/sprite.scaleFactor;
		}
		sprite.setAtlasKey(sprite.atlasKey);
	}
}
