// Shared start helpers: the project settings (tags, layers) and the game data, loaded the way the game loads it.
using System;
using System.Collections;
using Ire;
using UnityEngine;

public static class Host
{
	public const string DefaultData = "defaultdata.telrenix";
	public const string GameData = "gamedata.telrenix";

	// a plain component to run the host's coroutines on
	public class Runner : MonoBehaviour
	{
	}

	/// <summary>
	/// Registers the tags and layers, loads both bundles through ResourcesMgr (a coroutine stepped by the
	/// engine loop) and fills the system data from them. Safe to call again: loaded bundles and tables stay.
	/// </summary>
	public static void Setup()
	{
		ProjectSettings.SetTags("Untagged", "Respawn", "Finish", "EditorOnly", "MainCamera", "Player", "GameController",
			"GameManager", "Navigation", "Particle", "Monster", "Weapon");
		ProjectSettings.SetLayers("Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
			"ground", "wall", "trigger", "projectile", "dummy", "breakable", "actor_shadows", "player", "monster");
		Load(DefaultData, GameData);
		SystemDataMgr.Instance.InitializeDefaultData();
		SystemDataMgr.Instance.InitializeGameData();
	}

	/// <summary>
	/// Runs ResourcesMgr.LoadAssetBundle for each key as a coroutine on a host object and steps frames until
	/// all are through (at most 100 frames).
	/// </summary>
	public static void Load(params string[] keys)
	{
		bool done = false;
		GameObject host = new GameObject("BundleLoader");
		host.AddComponent<Runner>().StartCoroutine(LoadAll(keys, () => done = true));
		for (int i = 0; i < 100 && !done; i++)
		{
			EngineLoop.Step(1f / 30f);
		}
		UnityEngine.Object.DestroyImmediate(host);
	}

	static IEnumerator LoadAll(string[] keys, Action done)
	{
		foreach (string key in keys)
		{
			yield return ResourcesMgr.LoadAssetBundle(key);
		}
		done();
	}
}
