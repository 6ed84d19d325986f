using System.Collections;
using UnityEngine;

public class BBLayoutLine
{
	private ArrayList words = new ArrayList();
	public float width;
	public float height;
	public int spaceWidth = 2;
	public int inlineYOffset;
	public Vector3 drawPoint = default(Vector3);
	private Vector3 insertionPoint = default(Vector3);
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
		float num = word.wordWidth();
		if (num + insertionPoint.x > maxX)
		{
			return false;
		}
		word.gameObject.transform.position = insertionPoint;
		words.Add(word);
		totalWordWidth += num;
		insertionPoint.x += num + (float)spaceWidth;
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
		float num = maxX - insertionPoint.x;
		num -= (float)spaceWidth;
		num /= 2f;
		foreach (MonoBehaviour word in words)
		{
			Vector3 position = word.gameObject.transform.position;
			position.x += num;
			word.gameObject.transform.position = position;
		}
	}

	public void layoutJustify()
	{
		if (linebreak)
		{
			return;
		}
		float num = width - totalWordWidth;
		num /= (float)(words.Count - 1);
		Vector3 drawPoint = this.drawPoint;
		foreach (MonoBehaviour word in words)
		{
			if (word.GetType() == typeof(BBLayoutWord))
			{
				word.gameObject.transform.position = drawPoint;
				float num2 = drawPoint.x;
				Vector3 size = word.gameObject.renderer.bounds.size;
				drawPoint.x = num2 + (size.x + num);
			}
			else if (word.GetType() == typeof(BBSpriteController))
			{
				BBSpriteController sprite = word as BBSpriteController;
				float num3 = (float)sprite.pixelWidth * sprite.scaleFactor;
				word.gameObject.transform.position = drawPoint + imageOffset(sprite);
				drawPoint.x += num3 + num;
				sprite.updateMe();
			}
		}
	}

	public void addIndent(int indentWidth)
	{
		drawPoint.x += indentWidth;
		insertionPoint.x += indentWidth;
		maxX -= indentWidth;
		width -= indentWidth;
	}

	public Vector3 imageOffset(BBSpriteController subview)
	{
		float num = (float)subview.pixelWidth * subview.scaleFactor;
		float num2 = (float)subview.pixelHeight * subview.scaleFactor;
		Vector3 zero = Vector3.zero;
		zero.x += num / 2f;
		zero.y -= num2 / 2f - 7f;
		return zero;
	}

	public bool addButtonView(BBSpriteController subview, BBLayoutWord word)
	{
		if (linebreak)
		{
			return false;
		}
		float num = (float)subview.pixelWidth * subview.scaleFactor;
		float num2 = word.wordWidth();
		if (num + num2 + insertionPoint.x > maxX)
		{
			return false;
		}
		addWord(word);
		insertionPoint.x -= spaceWidth;
		subview.gameObject.transform.position = insertionPoint + imageOffset(subview);
		subview.updateMe();
		words.Add(subview);
		totalWordWidth += num;
		insertionPoint.x += num + (float)spaceWidth;
		return true;
	}
}
