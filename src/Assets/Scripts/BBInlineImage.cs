/*
 * Displays an image on a quad whose scale equals the image's size, shrunk to fit maxWidth and
 * maxHeight. loadTexture sizes the quad first, then loads the image from Resources. If that fails,
 * it shows the placeholder and starts a coroutine that tries a png file on disk instead.
 */
using System.Collections;
using System.IO;
using UnityEngine;

public class BBInlineImage : MonoBehaviour
{
	public string resourceDirectory = string.Empty;
	public string imageName = string.Empty;
	public float imageWidth;
	public float imageHeight;
	public float finalWidth;
	public float finalHeight;
	public float maxWidth = 300f;
	public float maxHeight = 500f;
	public bool showAtStart;
	public bool loadFromConfig;
	public string placeholderName = "placeholder";
	public bool fitVertically = true;

	private void Start()
	{
		// This replaces any resourceDirectory set before Start.
		if (loadFromConfig)
		{
			string prefix = BBConfigManager.instance.stringForKey("gamebookPrefix");
			resourceDirectory = "GAML/" + prefix + "/";
		}
		if (showAtStart)
		{
			loadTexture();
		}
	}

	public void loadTexture()
	{
		setSize();
		Texture mainTexture = Resources.Load(resourceDirectory + imageName) as Texture;
		if (mainTexture == null)
		{
			mainTexture = (Resources.Load(placeholderName) as Texture);
			StartCoroutine("loadAlternateImage");
		}
		transform.localScale = new Vector3(finalWidth, finalHeight, 1f);
		renderer.material.mainTexture = mainTexture;
	}

	private IEnumerator loadAlternateImage()
	{
		// The last two tokens are dropped: "GAML/abc/" splits into "GAML", "abc" and "", so the
		// path becomes "/GAML/name.png".
		string[] tokens = resourceDirectory.Split(new char[]{"/"[0]});
		string url = string.Empty;
		for (int i = 0; i < tokens.Length - 2; i++)
		{
			if (tokens[i].Length!=0)
			{
				url = url + "/" + tokens[i];
			}
		}
		url = url + "/" + imageName + ".png";
		if (!File.Exists(url))
		{
			yield break;
		}
		url = "file://" + url;
		WWW www = new WWW(url);
		yield return www;
		renderer.material.mainTexture = www.texture;
	}

	private void setSize()
	{
		finalWidth = imageWidth;
		finalHeight = imageHeight;
		// An image under both limits keeps its native size.
		if (imageWidth < maxWidth && imageHeight < maxHeight)
		{
			return;
		}
		// Example: 600 by 1000 with limits of 300 by 500 scales by 0.5 to 300 by 500; 800 by 1000
		// would be 400 wide at 0.5, so the scale becomes 300/800 = 0.375, giving 300 by 375.
		float scale = maxHeight / imageHeight;
		if (imageWidth * scale > maxWidth)
		{
			scale = maxWidth / imageWidth;
		}
		finalWidth *= scale;
		finalHeight *= scale;
		if (!fitVertically && finalWidth > Screen.width)
		{
			scale = Screen.width / finalWidth;
			finalWidth *= scale;
			finalHeight *= scale;
		}
	}
}
