// Stand-in for Unity's engine (UnityEngine): AudioClip and AudioSource, silent but keeping what plays and for how long.
namespace UnityEngine
{
	public enum AudioRolloffMode { Linear = 1 }

	public sealed class AudioClip : Object
	{
		public float length { get; private set; }

		// host-facing: a clip of the given length in seconds (Unity's Create takes samples)
		public static AudioClip Create(string name, float length)
		{
			return new AudioClip { name = name, length = length };
		}
	}

	public class AudioSource : Behaviour
	{
		float m_Volume = 1f, m_PlayedAt;
		bool m_Playing;

		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;
		public AudioRolloffMode rolloffMode { get; set; }
		public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }

		// playing until the clip's length of real time has passed, unless looping
		public bool isPlaying
		{
			get
			{
				if (m_Playing && !loop && (clip == null || Time.unscaledTime - m_PlayedAt >= clip.length)) m_Playing = false;
				return m_Playing;
			}
		}

		public void Play()
		{
			if (clip == null || !enabled || !gameObject.activeInHierarchy) return;
			m_Playing = true;
			m_PlayedAt = Time.unscaledTime;
		}

		public void Stop() { m_Playing = false; }

		void OnEnable()
		{
			if (playOnAwake) Play();
		}

		void OnDisable() { Stop(); }
	}
}
