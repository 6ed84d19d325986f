// Stand-in for Unity's AudioSource and AudioClip: nothing is heard, Play logs the clip (BookBuddy runs outside Unity; see README)
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length;   // seconds (read from a .wav header when loaded)
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool playOnAwake = true;
		[NotCloned] bool playing;
		[NotCloned] double startedAt;

		// A clip that is not looping stops after its length.
		public bool isPlaying {
			get {
				if (playing && !loop && clip != null && clip.length > 0 && Engine.time >= startedAt + clip.length / System.Math.Max(0.01f, System.Math.Abs(pitch))) playing = false;
				return playing;
			}
		}

		public void Play()
		{
			if (clip == null) return;
			playing = true;
			startedAt = Engine.time;
			Debug.Log("Play " + clip.name);
		}
		public void Stop() { playing = false; }
	}
}
