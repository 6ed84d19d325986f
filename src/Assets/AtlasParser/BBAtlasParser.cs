/*
 * Parses a text atlas description into sprites served by key. startup picks the metadata asset,
 * which is the config value named by configKey if one is set and otherwise Atlas/BBAtlas. It gives
 * the renderer a default texture if it has none, then turns each non-blank, non-comment line into
 * a BBSprite owned by this handler. Lookups made before startup has run find nothing.
 */
using UnityEngine;
using System.Collections;

// Reads the atlas metadata (one sprite a line: name=..,atlasWidth=..,atlasHeight=..,width=..,height=..,
// xLocation=..,yLocation=..,xOffset=..,yOffset=..) and hands out BBSprites drawn by this handler's mesh.
public class BBAtlasParser : BBSpriteHandler {
	
	private static BBAtlasParser sharedInstance = null;
	
	public static BBAtlasParser instance
	{
		get
		{
			if (sharedInstance == null)
			{
				sharedInstance = FindObjectOfType(typeof(BBAtlasParser)) as BBAtlasParser;
				if (sharedInstance == null)
				{
					Debug.Log("Could not locate a BBAtlasParser object. You have to have exactly one BBAtlasParser in the scene.");
				}
			}
			return sharedInstance;
		}
	}
	
	Hashtable sprites = new Hashtable();
	
	public override void startup() {
		if (metaData == null) {
			string path = "Atlas/BBAtlas";
			if (configKey != null && configKey.Length > 0 && BBConfigManager.instance.stringForKey(configKey) != null) {
				path = BBConfigManager.instance.stringForKey(configKey);
			}
			metaData = Resources.Load(path) as TextAsset;
		}
		if (renderer.material.mainTexture == null) {
			renderer.material.mainTexture = Resources.Load("Atlas/BBAtlasTexture") as Texture;
		}
		if (metaData == null) {
			Debug.Log("BBAtlasParser: no atlas metadata");
			return;
		}
		
		// Splits on '\n' only; Trim then drops a trailing '\r', so CRLF text parses the same way.
		string[] lines = metaData.text.Split("\n"[0]);
		foreach (string rawLine in lines) {
			string line = rawLine.Trim();
			if (line.Length == 0 || line.StartsWith("#") || line.StartsWith("//")) continue;
			BBSprite aSprite = new BBSprite(line, flopVertexes);
			if (aSprite.textureKey == null) continue;
			aSprite.handler = this;
			// A key that appears on two lines keeps the later line's sprite.
			sprites[aSprite.textureKey] = aSprite;
		}
	}
	
	public BBSprite spriteWithKey(string key) {
		BBSprite source = sprites[key] as BBSprite;
		if (source == null) return null;
		return BBSprite.spriteWithSprite(source);
	}
	
	/// <summary>
	/// An unknown key only logs and leaves aMaterial unchanged; otherwise the material takes this
	/// handler's atlas texture along with the sprite's offset and scale.
	/// </summary>
	public void applyTextureToMaterial(string key, Material aMaterial) {
		BBSprite aSprite = spriteWithKey(key);
		if (aSprite == null) {
			Debug.Log("BBAtlasParser: no sprite " + key);
			return;
		}
		aMaterial.mainTexture = renderer.material.mainTexture;
		aMaterial.mainTextureOffset = aSprite.offset;
		aMaterial.mainTextureScale = aSprite.scale;
	}
}
