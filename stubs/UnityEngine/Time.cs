// Stand-in for the Unity engine: Time - the clocks that EngineLoop advances (scaled frame time, fixed step)
// and the real clock since start.
using System.Diagnostics;

namespace UnityEngine
{
	public static class Time
	{
		static readonly Stopwatch clock = Stopwatch.StartNew();
		static float scale = 1f;

		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static int frameCount { get; internal set; }
		public static float timeScale { get => scale; set => scale = value < 0f ? 0f : value; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float maximumDeltaTime { get; set; } = 1f / 3f;
		public static float realtimeSinceStartup => (float)clock.Elapsed.TotalSeconds;

		internal static void Reset()
		{
			deltaTime = time = 0f;
			frameCount = 0;
			scale = 1f;
			fixedDeltaTime = 0.02f;
			maximumDeltaTime = 1f / 3f;
		}
	}
}
