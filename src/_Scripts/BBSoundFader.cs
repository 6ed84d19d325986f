using UnityEngine;
using System.Collections;

/*************************************************************************
 There is no additional setup for this script other than adding it to an
 object.
 ************************************************************************/


public class BBSoundFader : MonoBehaviour 
{
	public float fadeTime = 0.75f;
	public float playVolume = 0.65f;
	
	// Called directly, just turn us on and immediately fade.
	public void  fadeIn() {
		// Starts just above silence, so the fade rises from near zero instead of jumping to the
		// previous volume.
		audio.volume = 0.001f;
		audio.Play();
		// Stopping by name works because the coroutine is also started by name. Any running fade
		// is cancelled before the new one begins.
		StopCoroutine("crossfade");
		StartCoroutine("crossfade", playVolume);
	}
	
	// Called directly, start a coroutine and fade.
	public void  fadeOut() {
		StopCoroutine("crossfade");
		StartCoroutine("crossfade", 0f);
	}
	
	// Do NOT call directly.
	IEnumerator crossfade(float finalVolume)
	{
		float fStartTime = Time.time;
		float fLerpLength = fadeTime;
		
		float fCurrLerp = (Time.time - fStartTime) / fLerpLength;
		// The fade starts from the current volume, so reversing mid-fade carries on smoothly.
		float startVolume = audio.volume;
		
		while(fCurrLerp <= 1.0f) 
		{
			fCurrLerp = (Time.time - fStartTime) / fLerpLength;
			audio.volume = Mathf.Lerp(startVolume, finalVolume, fCurrLerp);
			yield return new WaitForSeconds(1.0f/20.0f);
		}
		
		// Playback stops only after a fade to zero.
		if (finalVolume == 0){
			audio.Stop();
		}
	}
} 
