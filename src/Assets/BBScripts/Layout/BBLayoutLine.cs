/*
 * Places words and inline button sprites along one line of text, then aligns them. clearToPoint
 * must run first to set the start point and the right edge maxX from width. addWord and
 * addButtonView position each item at insertionPoint and return false when it would pass maxX or
 * linebreak is set, which tells the caller to start a new line. layout then shifts the items to
 * center them or respaces them to justify; left alignment keeps the positions they were given when
 * added.
 */
using System.Collections;
using UnityEngine;

public class BBLayoutLine
{
	private ArrayList words = new ArrayList();
	public float width;
	public float height;
	public int spaceWidth = 2;
	public int inlineYOffset;
	public Vector3 drawPoint;
	private Vector3 insertionPoint;
	public float totalWordWidth;
	public bool linebreak;
	public BBTextAlignment textAlignment = BBTextAlignment.JUSTIFY;
	private float maxX;

	public void clearToPoint(Vector3 newDrawPoint)
	{
		words.Clear();
		drawPoint = newDrawPoint;
		insertionPoint = newDrawPoint;
		totalWordWidth = 0f;
		linebreak = false;
		maxX = drawPoint.x + width;
	}

	public bool addWord(BBLayoutWord word)
	{
		if (linebreak)
		{
			return false;
		}
		float wordWidth = word.wordWidth();
		// The check covers only the word itself, not its trailing space: with insertion at 100, a
		// 30-wide word and maxX 120, 130 exceeds 120 and the word is rejected.
		if (wordWidth + insertionPoint.x > maxX)
		{
			return false;
		}
		word.gameObject.transform.position = insertionPoint;
		words.Add(word);
		totalWordWidth += wordWidth;
		insertionPoint.x += wordWidth + spaceWidth;
		return true;
	}

	public void layout()
	{
		if (textAlignment == BBTextAlignment.LEFT)
		{
			return;
		}
		switch (textAlignment)
		{
		case BBTextAlignment.CENTER:
			layoutCenterAlign();
			break;
		case BBTextAlignment.JUSTIFY:
			layoutJustify();
			break;
		}
	}

	public void layoutCenterAlign()
	{
		// Centering splits the leftover space after the last item's trailing space: with maxX 200,
		// insertion at 172 and spaceWidth 2, every item moves right by (200 - 172 - 2) / 2 = 13.
		float shift = maxX - insertionPoint.x;
		shift -= spaceWidth;
		shift /= 2f;
		foreach (MonoBehaviour word in words)
		{
			Vector3 position = word.gameObject.transform.position;
			position.x += shift;
			word.gameObject.transform.position = position;
		}
	}

	public void layoutJustify()
	{
		if (linebreak)
		{
			return;
		}
		// Justification spreads the unused width evenly between items, so width 200, total 170 and
		// 4 items give a gap of 10; a line ended by linebreak keeps its placed positions.
		float gap = width - totalWordWidth;
		gap /= words.Count - 1;
		Vector3 drawPoint = this.drawPoint;
		foreach (MonoBehaviour word in words)
		{
			// The type test matches exact types only, so an item of any other type is not
			// repositioned.
			if (word.GetType() == typeof(BBLayoutWord))
			{
				word.gameObject.transform.position = drawPoint;
				Vector3 size = word.gameObject.renderer.bounds.size;
				drawPoint.x += size.x + gap;
			}
			else if (word.GetType() == typeof(BBSpriteController))
			{
				BBSpriteController sprite = word as BBSpriteController;
				float spriteWidth = sprite.pixelWidth * sprite.scaleFactor;
				word.gameObject.transform.position = drawPoint + imageOffset(sprite);
				drawPoint.x += spriteWidth + gap;
				sprite.updateMe();
			}
		}
	}

	/// <summary>
	/// Moves the start right and pulls the right edge left by the same amount; clearToPoint
	/// recomputes drawPoint and maxX, so indenting must follow it.
	/// </summary>
	public void addIndent(int indentWidth)
	{
		drawPoint.x += indentWidth;
		insertionPoint.x += indentWidth;
		maxX -= indentWidth;
		width -= indentWidth;
	}

	public Vector3 imageOffset(BBSpriteController subview)
	{
		float subviewWidth = subview.pixelWidth * subview.scaleFactor;
		float subviewHeight = subview.pixelHeight * subview.scaleFactor;
		Vector3 offset = Vector3.zero;
		offset.x += subviewWidth / 2f;
		// A 40 by 20 sprite gets an offset of (20, -3): half its width to the right, and half its
		// height less 7 downward.
		offset.y -= subviewHeight / 2f - 7f;
		return offset;
	}

	public bool addButtonView(BBSpriteController subview, BBLayoutWord word)
	{
		if (linebreak)
		{
			return false;
		}
		float subviewWidth = subview.pixelWidth * subview.scaleFactor;
		float wordWidth = word.wordWidth();
		// Room is required for the word and the sprite together, so the two are never split across
		// lines.
		if (subviewWidth + wordWidth + insertionPoint.x > maxX)
		{
			return false;
		}
		addWord(word);
		// Removes the space addWord added, so the sprite sits directly after its word.
		insertionPoint.x -= spaceWidth;
		subview.gameObject.transform.position = insertionPoint + imageOffset(subview);
		subview.updateMe();
		words.Add(subview);
		totalWordWidth += subviewWidth;
		insertionPoint.x += subviewWidth + spaceWidth;
		return true;
	}
}
