// Stand-in for UnityEngine (Unity 4): audio sources, clips and listeners; state only, nothing is heard.
namespace UnityEngine
{
	public enum AudioRolloffMode { Logarithmic = 0, Linear = 1, Custom = 2 }

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool playOnAwake = true;
		public AudioRolloffMode rolloffMode = AudioRolloffMode.Logarithmic;
		public float pan;
		public float panLevel = 1f;
		bool playing;
		AudioClip oneShot;	// the clip that PlayOneShot last played

		public bool isPlaying { get { return playing; } }
		public void Play() { playing = clip != null; }
		public void Stop() { playing = false; }
		public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { oneShot = clip; }

		// Enabling plays a playOnAwake source; disabling stops it.
		internal override void EnableChanged(bool on)
		{
			if (!on) playing = false;
			else if (playOnAwake) Play();
		}
	}

	public class AudioListener : Behaviour
	{
		public static bool pause;
	}
}
