// Stand-in for the Unity engine: Application paths (streamingAssetsPath = the repo's StreamingAssets/, persistentDataPath under the temp dir), platform, frame rate; OpenURL opens no browser, it logs the URL.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXPlayer = 1, WindowsPlayer = 2, Android = 11, LinuxPlayer = 13,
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

		public static RuntimePlatform platform { get; } =
			RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? RuntimePlatform.WindowsPlayer :
			RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;

		public static int targetFrameRate { get; set; } = -1;

		public static void OpenURL(string url)
		{
			Debug.Log("Application.OpenURL: " + url);
		}
	}
}
