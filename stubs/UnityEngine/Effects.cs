// Stand-in for UnityEngine's AudioSource, AudioListener, ParticleSystem and Animation (plain: hold their state, play nothing).
namespace UnityEngine {
	public class AudioSource : Behaviour {
		public float volume = 1f;
		bool playing;

		public bool isPlaying { get { return playing; } }
		public void Play () { playing = true; }
		public void Stop () { playing = false; }
	}

	public static class AudioListener {
		public static float volume = 1f;
	}

	public class ParticleSystem : Component {
		public float emissionRate = 10f;
		public bool enableEmission = true;
		bool playing;

		public bool isPlaying { get { return playing; } }
		public bool isStopped { get { return !playing; } }
		public void Play () { playing = true; }
		public void Stop () { playing = false; }
	}

	public class Animation : Behaviour {
		// Name of the playing clip, null when none plays.
		string playing;

		public bool IsPlaying (string name) { return playing == name; }
		public void CrossFade (string name, float fadeLength) { playing = name; }
	}
}
