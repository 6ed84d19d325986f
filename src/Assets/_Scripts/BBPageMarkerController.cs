/*
 * Lays out pageCount page markers in a row centred on this object. Markers are created from
 * markerPrefab only when too few exist and are reused afterwards. Markers beyond pageCount are
 * deactivated, and the one at the 1-based markerIndex is flagged.
 */
using UnityEngine;
using System.Collections.Generic;

public class BBPageMarkerController : MonoBehaviour
{
	public GameObject markerPrefab;
	public int pageCount = 5;
	public int markerIndex = 4;
	public float markerSpacing = 20f;
	
	private List<BBPageMarker> markers = new List<BBPageMarker>();
	
	// Use this for initialization
	void Start ()
	{
		updateMarker();
	}
	
	
	void OnDrawGizmos()
	{
		Gizmos.color = new Color(0.9f,0.7f,0.0f,0.25f);
		Gizmos.DrawCube(transform.position,new Vector3(500,12f,1));
		
		Gizmos.color = new Color(1.0f,0.0f,1.0f,0.25f);
		Gizmos.DrawWireCube(transform.position,new Vector3(500,12f,1));
	}
	
	public void updateMarker()
	{
		while(markers.Count < pageCount)
		{
			GameObject newMarkerObject = Instantiate(markerPrefab) as GameObject;
			newMarkerObject.transform.parent = transform;
			BBPageMarker newMarker = newMarkerObject.GetComponent(typeof(BBPageMarker)) as BBPageMarker;
			markers.Add(newMarker);
		}
		
		Vector3 newMarkerPosition = Vector3.zero;
		float spacing = markerSpacing;
		// If the row would be wider than the screen, the spacing shrinks to fit the screen width
		// minus 10; for example, 800 pixels and 5 pages give 197.5.
		if(spacing*pageCount > Screen.width)
		{
			spacing = (Screen.width-10f)/(pageCount-1);
			print("space "+spacing+" "+(spacing*pageCount)+" "+Screen.width);
		}
		// The row starts left by half its span so it is centred: 5 markers 20 apart begin at -40.
		newMarkerPosition.x -= spacing*((pageCount-1)/2f);
		for(int i = 0; i < pageCount; i++)
		{
			markers[i].gameObject.active = true;
			markers[i].gameObject.transform.localPosition = newMarkerPosition;
			newMarkerPosition.x += spacing;
			
			if(i == markerIndex - 1)
			{
				markers[i].setIsMarker(true);
			}
			else
			{
				markers[i].setIsMarker(false);
			}
		}
		
		for(int i = pageCount; i < markers.Count; i++)
		{
			markers[i].gameObject.active = false;
		}
	}
	
}
