// Stand-in for the Unity engine (UnityEngine): AudioSource, AudioClip, AudioListener.
// Plain: plays nothing; sources remember their clip and settings, and record play/stop/pause: a source plays its
// clip from Play (or once PlayDelayed's delay has passed) until Stop or Pause; clips have no length, so one that does
// not loop ends at once and waits on it end.
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		[SerializeField] AudioClip m_Clip;
		[SerializeField] float m_Volume = 1f;
		[SerializeField] float m_Pitch = 1f;
		[SerializeField] bool m_Loop;
		[SerializeField] float m_SpatialBlend;
		[SerializeField] float m_MaxDistance = 500f;
		[SerializeField] int m_Priority = 128;
		float m_PlayAt = -1f;
		bool m_Paused;

		public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
		public float volume { get { return m_Volume; } set { m_Volume = value; } }
		public float pitch { get { return m_Pitch; } set { m_Pitch = value; } }
		public bool loop { get { return m_Loop; } set { m_Loop = value; } }
		public float spatialBlend { get { return m_SpatialBlend; } set { m_SpatialBlend = value; } }
		public float maxDistance { get { return m_MaxDistance; } set { m_MaxDistance = value; } }
		public int priority { get { return m_Priority; } set { m_Priority = value; } }
		public float time { get; set; }
		public bool isPlaying { get { return m_Clip != null && m_Loop && m_PlayAt >= 0f && !m_Paused && Time.unscaledTime >= m_PlayAt; } }

		public void Play() { PlayDelayed(0f); }
		public void PlayDelayed(float delay) { m_PlayAt = Time.unscaledTime + delay; m_Paused = false; }
		public void PlayOneShot(AudioClip clip) { }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
		public void Stop() { m_PlayAt = -1f; m_Paused = false; }
		public void Pause() { m_Paused = true; }
		public void UnPause() { m_Paused = false; }
	}

	public class AudioClip : Object
	{
		public float length { get { return 0f; } }
	}

	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
	}
}
