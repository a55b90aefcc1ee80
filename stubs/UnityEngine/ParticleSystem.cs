// Stand-in for the Unity engine: ParticleSystem as a play state - Play/Stop/Pause/Clear, plays on activation when playOnAwake,
// a non-looping system stops being alive `duration` seconds of game time after Play; no particles are simulated.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		bool playing, paused;
		float startTime;

		public float duration { get; set; } = 5f;
		public bool loop { get; set; } = true;
		public bool playOnAwake { get; set; } = true;

		public bool isPlaying => playing && !paused && (loop || Time.time - startTime < duration);
		public bool isPaused => paused;
		public bool isStopped => !isPlaying && !paused;
		public float time => playing ? Time.time - startTime : 0f;
		public bool IsAlive() => IsAlive(true);
		public bool IsAlive(bool withChildren) => isPlaying || paused;

		internal override void HierarchyActivated() { if (playOnAwake) Play(false); }

		public void Play() { Play(true); }
		public void Play(bool withChildren)
		{
			if (!paused) startTime = Time.time;
			playing = true;
			paused = false;
			if (withChildren) foreach (ParticleSystem p in Children()) p.Play(false);
		}

		public void Stop() { Stop(true); }
		public void Stop(bool withChildren)
		{
			playing = paused = false;
			if (withChildren) foreach (ParticleSystem p in Children()) p.Stop(false);
		}

		public void Pause() { Pause(true); }
		public void Pause(bool withChildren)
		{
			paused = playing;
			if (withChildren) foreach (ParticleSystem p in Children()) p.Pause(false);
		}

		public void Clear() { Clear(true); }
		public void Clear(bool withChildren) { }

		ParticleSystem[] Children()
		{
			ParticleSystem[] all = gameObject != null ? GetComponentsInChildren<ParticleSystem>() : new ParticleSystem[0];
			return System.Array.FindAll(all, p => p != this);
		}
	}
}
