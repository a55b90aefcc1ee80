// Stand-in for the Unity engine: ParticleSystem keeps its duration and loop settings; Play/Stop have nothing to run (no particles are simulated).
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public float duration { get; set; } = 5f;
		public bool loop { get; set; } = true;

		public void Play() { }
		public void Play(bool withChildren) { }
		public void Stop() { }
		public void Stop(bool withChildren) { }
	}
}
