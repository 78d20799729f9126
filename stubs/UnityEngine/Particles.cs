// Stand-in for the Unity engine (UnityEngine): ParticleSystem.
// Plain: emits nothing and never reports playing.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public bool isPlaying { get { return false; } }

		public void Play(bool withChildren = true) { }
		public void Stop(bool withChildren = true) { }
		public void Clear(bool withChildren = true) { }
	}
}
