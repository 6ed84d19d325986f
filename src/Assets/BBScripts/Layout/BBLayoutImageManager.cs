/*
 * Pools inline image objects and caches one per image key for a layout pass. imageForRecord
 * returns the cached image for a record's "value" key. Otherwise it takes size data from imageMeta
 * or a default, gets an object from nextImage, then configures it and loads its texture. nextImage
 * hands out pooled objects in order and instantiates a masked or unmasked prefab only when the
 * pool runs out. clearCache deactivates every pooled object, empties the map and rewinds the
 * index, so the next pass reuses the same objects.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BBLayoutImageManager : MonoBehaviour
{
	public string resourceDirectory = string.Empty;
	public GameObject maskedImagePrefab;
	public GameObject nonMaskedImagePrefab;
	/// <summary>
	/// Keyed by image key, each value a Hashtable with width, height and imageName; it is indexed
	/// without a null check, so it must be assigned before imageForRecord runs.
	/// </summary>
	public Hashtable imageMeta;

	private Hashtable imageMap = new Hashtable();
	private List<BBInlineImage> allImages = new List<BBInlineImage>();
	private bool doMaskImages;

	public float maxImageWidth;
	public float maxImageHeight;

	/// <summary>
	/// Next pool slot to hand out, equal to the number of images handed out since the last
	/// clearCache.
	/// </summary>
	private int imageIndex;

	private void Start()
	{
		maxImageWidth = BBConfigManager.instance.floatForKey("unityInlineImageMaxWidth");
		maxImageHeight = BBConfigManager.instance.floatForKey("unityInlineImageMaxHeight");
		doMaskImages = BBConfigManager.instance.boolForKey("maskImages");
	}

	public void placeSpacerImage(Vector3 position)
	{
	}

	public BBInlineImage imageForRecord(Hashtable record)
	{
		string imageKey = record["value"] as string;
		BBInlineImage image = imageMap[imageKey] as BBInlineImage;
		if (image!=null)
		{
			return image;
		}
		Hashtable meta = imageMeta[imageKey] as Hashtable;
		if (meta==null)
		{
			// Without metadata the image is assumed to be 640 by 960, and its resource name comes
			// from stripping ".png", so "map.png" becomes "map".
			meta = new Hashtable();
			meta["width"] = 640;
			meta["height"] = 960;
			string name = imageKey.Replace(".png", string.Empty);
			meta["imageName"] = name;
		}
		image = nextImage();
		image.maxWidth = maxImageWidth;
		image.maxHeight = maxImageHeight;
		image.imageWidth = BBSystemHelper.intFromHashObject(meta["width"]);
		image.imageHeight = BBSystemHelper.intFromHashObject(meta["height"]);
		image.imageName = meta["imageName"] as string;
		image.resourceDirectory = resourceDirectory;
		image.loadTexture();
		imageMap[imageKey] = image;
		if (BBGameController.instance.nonGameBook)
		{
			image.gameObject.collider.enabled = false;
		}
		else
		{
			image.gameObject.collider.enabled = true;
		}
		return image;
	}

	public BBInlineImage nextImage()
	{
		// The pool grows by one only when every existing object is already in use.
		if (allImages.Count <= imageIndex)
		{
			GameObject imageObject;
			if (doMaskImages)
			{
				imageObject = (GameObject)Object.Instantiate(maskedImagePrefab);
			}
			else
			{
				imageObject = (GameObject)Object.Instantiate(nonMaskedImagePrefab);
			}
			BBInlineImage newImage = (BBInlineImage)imageObject.GetComponent(typeof(BBInlineImage));
			allImages.Add(newImage);
		}
		BBInlineImage image = allImages[imageIndex];
		image.gameObject.active = true;
		imageIndex++;
		return image;
	}

	public void clearCache()
	{
		foreach (BBInlineImage cachedImage in allImages)
		{
			cachedImage.gameObject.active = false;
		}
		imageMap.Clear();
		imageIndex = 0;
	}
}
