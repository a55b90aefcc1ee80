// Stand-in for the Unity engine: Resources - Load returns what the start registered under that path (Register, stand-in only), else null.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> registry = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

		// stand-in only
		public static void Register(string path, Object asset) { registry[path] = asset; }
		public static void ClearRegistry() { registry.Clear(); }

		public static Object Load(string path) => registry.TryGetValue(path, out Object o) ? o : null;

		// The registered asset stays available: the stand-in cannot read it back from disk.
		public static void UnloadAsset(Object assetToUnload) { }
		public static void UnloadUnusedAssets() { }
	}
}
