/*
 * Fades a coloured quad in and out by animating its material's alpha. startFade keeps the fader,
 * its parent and its camera across scene loads and fades to opaque, and OnLevelWasLoaded fades
 * back to clear. doFade keeps isAnimating set for the length of a fade so loaders can wait on it.
 * When destroyAfterFade is set, it removes the camera, itself and its parent at the end.
 */
using UnityEngine;
using System.Collections;

public class BBFader : MonoBehaviour {
	public Color color = Color.black;
	
	public float fadeOutTime = .6f;
	public float fadeInTime = .6f;
	public float animFPS = 30f;
	public bool isAnimating;
	
	public Camera myCamera;
	public bool destroyAfterFade;
	public bool startFadeOnStart;

	// Use this for initialization
	void Start () {
		Color clearColor = color;
		clearColor.a = 0f;
		// Starts fully transparent, so the quad hides nothing until a fade runs.
		this.renderer.material.color = clearColor;
		
		if (startFadeOnStart) {
			startFade();
		}
	}
	
	
	
	public void startFade() {
		if (this.transform.parent != null) {
			GameObject.DontDestroyOnLoad(this.transform.parent.gameObject);
		}
		GameObject.DontDestroyOnLoad(this.gameObject);
		if (myCamera != null) {
			GameObject.DontDestroyOnLoad(myCamera);
		}
		
		StartCoroutine(doFade(fadeOutTime, 0, 1));
	}
	
	void OnLevelWasLoaded(int level) {
		startFadeIn(true);
	}
		
	public void startFadeIn(bool destroy) {
		destroyAfterFade = destroy;
		StartCoroutine(doFade(fadeInTime, 1, 0));
	}
	
	
	IEnumerator doFade(float duration, float start, float finish) {
		isAnimating = true;
		float fStartTime = Time.time;
		float fLerpLength = duration;
		// With fadeOutTime 0.6 and animFPS 30, a fade takes about 18 steps. Mathf.Lerp clamps the
		// last fraction, which is above 1, to the finish value.
		float fCurrLerp = (Time.time - fStartTime) / fLerpLength;
		
		Color currentColor = color;
	
		currentColor.a = start;
		this.renderer.material.color = currentColor;
		
		while (fCurrLerp <= 1f) {
			fCurrLerp = (Time.time - fStartTime) / fLerpLength;
			currentColor.a = Mathf.Lerp(start, finish, fCurrLerp);
			this.renderer.material.color = currentColor;
			yield return new WaitForSeconds(1 / animFPS);
		}
		
		isAnimating = false;
		// Read only after the loop ends, so the flag as it stands when the fade finishes decides
		// what is destroyed.
		if (destroyAfterFade) {
			Destroy (this.myCamera);
			Destroy(this.gameObject);
			if (this.transform.parent != null) {
				Destroy(this.transform.parent.gameObject);
			}
		}
	}

}
