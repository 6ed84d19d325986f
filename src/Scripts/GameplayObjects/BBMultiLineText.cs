/*
 * Wraps a string into a TextMesh so that each line fits a given width. It shrinks the character
 * size until the rendered height fits maxHeight, and draws an editor gizmo that shows the wrap
 * width. setContent caches the TextMesh, calls the static word-wrapper, then lowers characterSize
 * and wraps again while the bounds are too tall, and finally applies the alignment from config.
 * meshHeight reads the resulting bounds, so it gives the wrapped height only after setContent has
 * run.
 */
using UnityEngine;

public class BBMultiLineText : MonoBehaviour {
    TextMesh theMesh;

    public int width;
    /// <summary>
    /// A default of 5000 leaves the font size alone in practice, unless a caller lowers it through
    /// setMaxContentHeight.
    /// </summary>
    public int maxHeight = 5000;

    void OnDrawGizmos()
    {
        float gizmoOffset = 0f;

        if (theMesh == null)
        {
            theMesh = (TextMesh)GetComponent(typeof(TextMesh));
        }

        // With a middle-left anchor the text grows to the right of the transform, so the box is
        // shifted by half the width; for example, width 200 moves its center by +100.
        if (theMesh.anchor == TextAnchor.MiddleLeft)
        {
            gizmoOffset = width / 2f;
        }

        if (theMesh.anchor == TextAnchor.MiddleRight)
        {
            gizmoOffset = -width / 2f;
        }

        Gizmos.color = new Color(1, 1, 0, .25f);
        Vector3 size = new Vector3(10, 10, 1);
        size.y = 30;
        size.x = width;

        Vector3 gizmoLoc = this.transform.position;
        gizmoLoc.x += gizmoOffset;

        Gizmos.DrawCube(gizmoLoc, size);

        Gizmos.color = new Color(1, 0, 1, .25f);
        Gizmos.DrawWireCube(gizmoLoc, size);

        // An inner outline 5 units smaller on both axes gives the box a double border.
        size.x -= 5;
        size.y -= 5;

        Gizmos.DrawWireCube(gizmoLoc, size);
    }

public void setMaxContentHeight(int h)
{
   maxHeight = h;
}

public void setContent(string newContent)
{
    if (theMesh == null)
    {
        theMesh = (TextMesh)GetComponent(typeof(TextMesh));
    }

    setWrappedText(newContent, theMesh, width);
    // Each pass wraps again because line breaks move as the glyphs shrink: 1.0 becomes 0.95, then
    // 0.90, and so on until the height fits. The reduced size stays on the mesh, so later calls
    // start from it.
    while (theMesh.renderer.bounds.size.y > maxHeight)
    {
        print("character size "+theMesh.characterSize);
        theMesh.characterSize = theMesh.characterSize - 0.05f;
        setWrappedText(newContent, theMesh, width);
    }
    // The text is centered unless the config string is exactly "left".
    theMesh.alignment = TextAlignment.Center;
    string alignment = BBConfigManager.instance.stringForKey("popupTextAlignment");
    if (alignment == "left")    
        theMesh.alignment = TextAlignment.Left;
    
}

public int meshHeight()
{
    return (int)this.theMesh.renderer.bounds.size.y;
}

/// <summary>
/// Greedy wrap: each word is appended and the mesh's rendered width is measured. If "aa bb" fits
/// but "aa bb cc" does not, the result is "aa bb\ncc". A single word wider than textWidth still
/// sits alone on an overflowing line.
/// </summary>
public static void setWrappedText(string details, TextMesh textMesh, int textWidth)
{
    //separate text into array based on space delimiters
    string[] splitString = details.Split(' ');
    // The first word is placed without a width test. Empty input splits to one empty entry, so the
    // text becomes empty.
    textMesh.text = splitString[0];

    string lastValidString = textMesh.text;

    for (int i = 1; i < splitString.Length; i++)
    {
        textMesh.text = textMesh.text + " " + splitString[i];

        //need to begin a new line if we've gone over the max width
        if (textMesh.renderer.bounds.size.x > textWidth)
        {
            textMesh.text = lastValidString + "\n" + splitString[i];
        }

        lastValidString = textMesh.text;

    }
}

}
