// Stand-in for UnityEngine.AudioClip (engine host): a named sound of a length, no samples.
namespace UnityEngine {
	public class AudioClip : Object {
		public float length { get; private set; }
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) {
			return new AudioClip { name = name, length = frequency > 0 ? (float)lengthSamples / frequency : 0f };
		}
	}
}
