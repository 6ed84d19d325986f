/*
 * Plays one of two impact clips for collisions faster than 1 unit per second, when sound effects
 * are on.
 */
using UnityEngine;

public class BBDie : MonoBehaviour
{
	public AudioClip sound1;
	public AudioClip sound2;
	
	void OnCollisionEnter(Collision collision) 
	{
		if (PlayerPrefs.GetInt("BBSoundEffectsOn") == 0)
		{
			return;
		}
		
		foreach (ContactPoint contact in collision.contacts) 
		{
        	Debug.DrawRay(contact.point, contact.normal, Color.white);
    	}
		
		if (collision.relativeVelocity.magnitude > 1f)
		{
			float rVal = Random.value;
			if (Random.value > 0.5)
			{
				audio.clip = sound1;
			}
			else
			{
				audio.clip = sound2;	
			}
			// Maps rVal from [0,1) to [-0.25,0), so the pitch lies from 0.75 up to just under 1.
			rVal -= 1f;
			rVal *= .25f;
			audio.pitch = 1f+rVal;
			audio.Play();
		}
	}
}
