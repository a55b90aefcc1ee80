// Stand-in for the Unity engine: SceneManager - scenes are builders the start registers (Register(name, buildIndex,
// build)). LoadScene asked for during a frame happens at the end of that frame (like Unity); asked for outside a frame
// it happens at once. Single first destroys every object except DontDestroyOnLoad ones; Additive keeps them.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public static class SceneManager
	{
		class Entry
		{
			public string name;
			public int buildIndex;
			public Action build;
		}

		static readonly List<Entry> registered = new List<Entry>();
		static readonly List<KeyValuePair<Entry, LoadSceneMode>> pending = new List<KeyValuePair<Entry, LoadSceneMode>>();

		static SceneManager() => Clear();

		/// <summary>Stand-in only: the builder run when the scene is loaded (by name or build index; index &lt; 0 = not in the build).</summary>
		public static void Register(string name, int buildIndex, Action build)
		{
			registered.RemoveAll(e => e.name == name);
			registered.Add(new Entry { name = name, buildIndex = buildIndex, build = build });
		}

		public static int sceneCount { get; private set; }
		public static int sceneCountInBuildSettings => registered.FindAll(e => e.buildIndex >= 0).Count;

		public static void LoadScene(string sceneName, LoadSceneMode mode) => Load(registered.Find(e => e.name == sceneName), sceneName, mode);
		public static void LoadScene(int sceneBuildIndex) => Load(registered.Find(e => e.buildIndex == sceneBuildIndex && sceneBuildIndex >= 0), "#" + sceneBuildIndex, LoadSceneMode.Single);

		static void Load(Entry e, string what, LoadSceneMode mode)
		{
			if (e == null)
			{
				Console.WriteLine("Scene '" + what + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
				return;
			}
			pending.Add(new KeyValuePair<Entry, LoadSceneMode>(e, mode));
			if (!EngineLoop.InFrame) RunPendingLoads();
		}

		internal static void RunPendingLoads()
		{
			while (pending.Count > 0)
			{
				var p = pending[0];
				pending.RemoveAt(0);
				if (p.Value == LoadSceneMode.Single)
				{
					foreach (GameObject go in GameObject.all.ToArray())
						if (!go.destroyed && go.transform.parentT == null && !go.dontDestroyOnLoad) Object.DestroyImmediate(go);
					sceneCount = 0;
				}
				sceneCount++;
				try
				{
					p.Key.build();
				}
				catch (Exception ex)
				{
					Console.WriteLine(ex);
				}
			}
		}

		internal static void Clear()
		{
			registered.Clear();
			pending.Clear();
			sceneCount = 1;	// the untitled scene
		}
	}
}
