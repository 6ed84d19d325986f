using UnityEngine;

// One dot of BBPageMarkerController's row: the current page's marker or a plain dot.
public class BBPageMarker : BBSpriteController
{
	public string markerKey = "pageMarker";
	public string dotKey = "pageDot";
	
	public void setIsMarker(bool isMarker)
	{
		resetPixelSize();
		if(isMarker)
		{
			setAtlasKey(markerKey);
		}
		else
		{
			setAtlasKey(dotKey);
		}
	}
}
