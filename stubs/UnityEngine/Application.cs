// Stand-in for the Unity engine: Application paths (streamingAssetsPath = the repo's StreamingAssets/, persistentDataPath under the temp dir), platform, frame rate, OpenURL (prints), Quit.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
		LinuxPlayer = 13, LinuxEditor = 16,
	}

	public static class Application
	{
		static string streaming, persistent;

		// IRE_STREAMING_ASSETS overrides; else the first folder up from the program holding StreamingAssets/ and Ire.sln.
		public static string streamingAssetsPath
		{
			get
			{
				if (streaming != null) return streaming;
				string env = Environment.GetEnvironmentVariable("IRE_STREAMING_ASSETS");
				if (!string.IsNullOrEmpty(env)) return streaming = env.TrimEnd('/', '\\');
				for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
				{
					if (Directory.Exists(Path.Combine(d.FullName, "StreamingAssets")) && File.Exists(Path.Combine(d.FullName, "Ire.sln")))
						return streaming = Path.Combine(d.FullName, "StreamingAssets");
				}
				return streaming = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
			}
		}

		// IRE_PERSISTENT_DATA overrides; tests may set it (stand-in setter). The folder is created.
		public static string persistentDataPath
		{
			get
			{
				if (persistent == null)
				{
					string env = Environment.GetEnvironmentVariable("IRE_PERSISTENT_DATA");
					persistent = !string.IsNullOrEmpty(env) ? env : Path.Combine(Path.GetTempPath(), "ire-persistent");
				}
				Directory.CreateDirectory(persistent);
				return persistent;
			}
			set { persistent = value; }
		}

		public static RuntimePlatform platform { get; set; } =
			RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? RuntimePlatform.WindowsPlayer :
			RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;

		public static int targetFrameRate { get; set; } = -1;
		public static bool isPlaying => true;
		public static bool isEditor => false;
		public static string version => "1.0";
		public static string unityVersion => "5.4.0f3";

		public static void OpenURL(string url) { Console.WriteLine("[OpenURL] " + url); }
		public static void Quit() { Console.WriteLine("[Application] Quit"); }
	}
}
