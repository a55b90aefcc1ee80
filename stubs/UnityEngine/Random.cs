// Stand-in for the Unity engine: Random on one System.Random (Range int max exclusive, float min and max inclusive; value in [0,1]; InitState reseeds).
namespace UnityEngine
{
	public static class Random
	{
		static System.Random rng = new System.Random();

		public static void InitState(int seed) { rng = new System.Random(seed); }

		// 0..1 with both ends reachable, like Unity
		public static float value => rng.Next(0, 16777217) / 16777216f;

		public static float Range(float min, float max) => min + (max - min) * value;
		public static int Range(int min, int max) => min < max ? rng.Next(min, max) : min;
	}
}
