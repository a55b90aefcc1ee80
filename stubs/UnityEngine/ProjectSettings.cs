// Stand-in for the Unity engine (stand-in only): the tag and layer tables a Unity project keeps in its settings.
// Starts with Unity's built-in tags and layers; the start sets the project's own. EngineLoop.Reset keeps them.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class ProjectSettings
	{
		static readonly string[] builtinTags = { "Untagged", "Respawn", "Finish", "EditorOnly", "MainCamera", "Player", "GameController" };
		internal static string[] layers = new string[32];
		internal static readonly List<string> tags = new List<string>(builtinTags);

		static ProjectSettings() => SetLayers("Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI");

		/// <summary>Layer names by layer number (index 0 = "Default"; null or "" leaves a number unnamed).</summary>
		public static void SetLayers(params string[] namesByIndex)
		{
			layers = new string[32];
			for (int i = 0; i < namesByIndex.Length && i < 32; i++)
				layers[i] = string.IsNullOrEmpty(namesByIndex[i]) ? null : namesByIndex[i];
		}

		/// <summary>The project's tags, in addition to Unity's built-in ones.</summary>
		public static void SetTags(params string[] tags)
		{
			ProjectSettings.tags.Clear();
			ProjectSettings.tags.AddRange(builtinTags);
			foreach (string t in tags)
				if (!ProjectSettings.tags.Contains(t)) ProjectSettings.tags.Add(t);
		}

		public static bool IsTag(string tag) => tags.Contains(tag);
	}
}
