/*
 * Fits a TextMesh into a fixed width. setContent resets the scale to a stored maximum, then
 * shrinks it by 0.1 per axis until the rendered width fits or the x scale drops below 1. The
 * maximum comes from the x scale in Awake and can be replaced through setContentScale, which
 * refits the current text.
 */
using UnityEngine;

public class BBAutoSizeText : MonoBehaviour
{
	public TextMesh theMesh;
	public int width = 0;
	private float maxScale;

	void Awake()
	{
		if(theMesh == null)
		{
			theMesh = (TextMesh) gameObject.GetComponent(typeof(TextMesh));
		}
		maxScale = transform.localScale.x;
		refresh();
	}
	
	public float textWidth()
	{
		return theMesh.renderer.bounds.size.x;
	}
	
	public void setContentScale(float newScale)
	{
		maxScale = newScale;
		refresh();
	}
	
	void OnDrawGizmos()
	{
		float shift = 0f;
		if(theMesh == null)
		{
			theMesh = (TextMesh) GetComponent(typeof(TextMesh));
		}
		if(theMesh.anchor == TextAnchor.MiddleLeft)
		{
			// With a left anchor the text extends right from the pivot, so the gizmo box moves
			// half the width right; a right anchor mirrors this.
			shift = width/2f;
		}
		if(theMesh.anchor == TextAnchor.MiddleRight)
		{
			shift = -width/2f;
		}

		Gizmos.color = new Color(1.0f,1.0f,0.0f,0.25f);
		Vector3 size = new Vector3(10f,10f,1);
		size.y = 30f;
		size.x = width;
		Vector3 center = transform.position;
		center.x += shift;
		Gizmos.DrawCube(center,size);
		
		Gizmos.color = new Color(1.0f,0.0f,1.0f,0.25f);
		Gizmos.DrawWireCube(center,size);
		size.x -= 5f;
		size.y -= 5f;
		
		Gizmos.DrawWireCube(center,size);
	}
	
	public void setContentUppercase(string newContent)
	{
		setContent(newContent.ToUpper());
	}
	
	public void refresh()
	{
		setContent(theMesh.text);
	}

	public void setContent(string newContent)
	{
		if(theMesh == null)
		{
			theMesh = (TextMesh) GetComponent(typeof(TextMesh));
		}
		theMesh.text = newContent;
		transform.localScale = new Vector3(maxScale,maxScale,maxScale);
		
		// With the default width of 0, any non-empty text keeps shrinking until the x scale falls
		// below 1.
		while(theMesh.renderer.bounds.size.x > width)
		{
			Vector3 resize = transform.localScale;
			resize.x -= 0.1f;
			resize.y -= 0.1f;
			resize.z -= 0.1f;
			transform.localScale = resize;
			if(resize.x < 1)
			{
				break;
			}
		}
	}
}
