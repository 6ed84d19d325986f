/*
 * At start, passes atlasKey and this object's material to
 * BBAtlasParser.instance.applyTextureToMaterial.
 */
using UnityEngine;


public class BBStandaloneSprite : MonoBehaviour {
	public string atlasKey;
	// Use this for initialization
	void Start () {
		BBAtlasParser.instance.applyTextureToMaterial(atlasKey, renderer.material);
	}
	

}
