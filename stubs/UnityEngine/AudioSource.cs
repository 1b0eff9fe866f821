// Stand-in for UnityEngine.AudioSource (engine host): plays silently; isPlaying lasts the clip's length, or until stopped when looping.
namespace UnityEngine {
	public class AudioSource : Behaviour {
		public AudioClip clip;
		public bool loop, playOnAwake = true;
		float time;
		bool playing, paused;
		public bool isPlaying { get { return playing && !paused; } }

		void OnEnable() { if (playOnAwake) Play(); }
		public void Play() { playing = clip != null; paused = false; time = 0f; }
		public void Stop() { playing = paused = false; time = 0f; }
		public void Pause() { paused = true; }
		void Update() {
			if (!isPlaying) return;
			if (clip == null) { Stop(); return; }
			time += Time.deltaTime;
			if (time < clip.length) return;
			if (loop) time = clip.length > 0f ? time % clip.length : 0f;
			else Stop();
		}
	}
}
