/*
 * A coroutine begun in Start steps the inherited sprite through numbered atlas keys, waiting
 * frameTime on each; when it ends, it deletes only the sprite if spriteID is non-negative,
 * otherwise destroys the whole GameObject.
 */
using UnityEngine;
using System.Collections;

// Plays the sprite frames atlasKeyPrefix01..atlasKeyPrefixNN (there and back if backAndForth), then sends
// notificationMessage to notificationDelegate and removes itself.
public class BBAnimatedSpriteController : BBSpriteController {
	
	public string atlasKeyPrefix;
	public int frames = 1;
	public float frameTime = 0.1f;
	public bool backAndForth;
	
	public GameObject notificationDelegate;
	public string notificationMessage;
	
	void Start() {
		StartCoroutine(playFrames());
	}
	
	IEnumerator playFrames() {
		for (int i = 1; i <= frames; i++) {
			setFrame(i);
			yield return new WaitForSeconds(frameTime);
		}
		if (backAndForth) {
			// Starts at frames - 1 so the last frame isn't shown twice: with frames 5 it shows 1
			// to 5, then 4 to 1.
			for (int i = frames - 1; i >= 1; i--) {
				setFrame(i);
				yield return new WaitForSeconds(frameTime);
			}
		}
		if (notificationDelegate != null) {
			notificationDelegate.SendMessage(notificationMessage, SendMessageOptions.DontRequireReceiver);
		}
		if (spriteID >= 0) {
			deleteSprite();
		}
		else {
			Destroy(gameObject);
		}
	}
	
	void setFrame(int index) {
		resetPixelSize();
		// Pads to two digits: frame 7 uses prefix + "07", frame 12 uses prefix + "12".
		if (index < 10) {
			setAtlasKey(atlasKeyPrefix + "0" + index);
		}
		else {
			setAtlasKey(atlasKeyPrefix + index);
		}
	}
}
