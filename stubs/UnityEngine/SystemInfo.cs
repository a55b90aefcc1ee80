// Stand-in for the Unity engine: SystemInfo (plain values of this machine), Screen (a fixed resolution) and QualitySettings (kept values).
using System;
using System.Runtime.InteropServices;

namespace UnityEngine
{
	public static class SystemInfo
	{
		public static string deviceModel => RuntimeInformation.OSArchitecture + " " + Environment.OSVersion.Platform;
		public static string deviceName => Environment.MachineName;
		// no graphics device here
		public static int graphicsMemorySize => 0;
		public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024));
	}

	public static class Screen
	{
		public static int width { get; } = 1920;
		public static int height { get; } = 1080;
	}

	public static class QualitySettings
	{
		public static int particleRaycastBudget { get; set; } = 4096;
	}
}
