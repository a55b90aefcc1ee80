// `data [item N] [monster N] [level N] [exp N] [box N]`: loads the game data through the bundles and through a
// ComSDataPrefabList, prints the tables, a bundle unloaded and loaded again, the lookups asked for, the resource reference counts and the time since launch.
using System;
using System.Collections.Generic;
using Ire;
using UnityEngine;

/// <summary>
/// Every step reads or changes the shared state of SystemDataMgr.Instance and ResourcesMgr, so the
/// order of the steps inside Run decides what each printed line shows.
/// </summary>
public static class DataCommand
{
	/// <summary>
	/// Host.Setup runs before any table or bundle is read. BuildPrefabList runs only after the game
	/// data bundle has been loaded again, because it takes half of its assets from that bundle.
	/// </summary>
	public static void Run(string[] args)
	{
		// This is read before Host.Setup, so it gives the time before any setup work.
		Console.WriteLine("time since launch: " + SystemTime.timeSinceLaunch.ToString("F4") + " s");
		Host.Setup();
		SystemDataMgr data = SystemDataMgr.Instance;
		Console.WriteLine("== tables from the bundles (default init " + data.IsDefaultInit + ", game init " + data.IsInitialized + ")");
		PrintCounts(data);
		Console.WriteLine("assets in " + Host.DefaultData + ": " + ResourcesMgr.GetAllAssetBundle(Host.DefaultData).Length
			+ ", in " + Host.GameData + ": " + ResourcesMgr.GetAllAssetBundle(Host.GameData).Length);
		// This is true when GetAssetBundle returns the same item table object after the default
		// data bundle has been loaded a second time.
		Console.WriteLine("loading " + Host.DefaultData + " again (kept once): same object " + ReloadKeepsBundle());

		Console.WriteLine("== unloading " + Host.GameData + ", then loading it again");
		// The same asset is printed before the unload, after it and after the reload, and the
		// instance IDs show whether the reload gave a new object.
		PrintAsset(Host.GameData, "SystemData_NPC");
		ResourcesMgr.UnloadAssetBundle(Host.GameData);
		PrintAsset(Host.GameData, "SystemData_NPC");
		Host.Load(Host.GameData);
		PrintAsset(Host.GameData, "SystemData_NPC");

		Console.WriteLine("== missing bundle");
		// No file stands behind this bundle name, so the output shows what Load and GetAssetBundle
		// do when nothing can be found.
		Host.Load("missing.telrenix");
		PrintAsset("missing.telrenix", "SystemData_Item");

		Console.WriteLine("== tables from a ComSDataPrefabList");
		GameObject prefabs = BuildPrefabList();
		data.ClearGameData();
		// The operands are evaluated left to right, so the item count is read after ClearGameData
		// and before Initialize(prefabs) runs.
		Console.WriteLine("after ClearGameData (items kept: " + data.ItemMgr.dataList.Count + "), Initialize(GameObject) -> " + data.Initialize(prefabs));
		// This repeats the same sequence after ClearAllData, so the two lines can be compared to
		// see which tables each clear empties.
		data.ClearAllData();
		Console.WriteLine("after ClearAllData (items " + data.ItemMgr.dataList.Count + "), Initialize(GameObject) -> " + data.Initialize(prefabs));
		PrintCounts(data);

		// Arguments come in (kind, number) pairs, and with no arguments the six default pairs are
		// looked up.
		Lookups(args.Length > 0 ? args : new[] { "item", "30000", "monster", "1001", "monster", "999", "level", "3", "exp", "650", "box", "501" });
		RefCounts();

		Console.WriteLine("== time");
		Console.WriteLine("before 60 frames: " + SystemTime.timeSinceLaunch.ToString("F4") + " s");
		// Sixty frames of 1/30 s each add up to 2 s of engine frame time, which is printed next to
		// the launch clock for comparison.
		EngineLoop.Run(60, 1f / 30f);
		Console.WriteLine("after 60 frames: " + SystemTime.timeSinceLaunch.ToString("F4") + " s (engine time " + Time.time.ToString("F2") + " s)");
	}

	/// <summary>
	/// The comparison uses UnityEngine.Object's == operator, so it tells whether the reference
	/// stayed the same across the second Load.
	/// </summary>
	static bool ReloadKeepsBundle()
	{
		UnityEngine.Object before = ResourcesMgr.GetAssetBundle(Host.DefaultData, "SystemData_Item");
		Host.Load(Host.DefaultData);
		return before == ResourcesMgr.GetAssetBundle(Host.DefaultData, "SystemData_Item");
	}

	/// <summary>
	/// A missing asset prints "null"; otherwise the line shows the name and the instance ID, so
	/// that consecutive calls can be matched.
	/// </summary>
	static void PrintAsset(string bundle, string name)
	{
		UnityEngine.Object asset = ResourcesMgr.GetAssetBundle(bundle, name);
		Console.WriteLine("GetAssetBundle(" + bundle + ", " + name + ") -> " + (asset == null ? "null" : asset.name + " (instance " + asset.GetInstanceID() + ")"));
	}

	/// <summary>
	/// Every manager and its dataList must be non-null when this runs, or a NullReferenceException
	/// ends the command.
	/// </summary>
	static void PrintCounts(SystemDataMgr d)
	{
		Console.WriteLine("items " + d.ItemMgr.dataList.Count + ", monsters " + d.MonsterMgr.dataList.Count + ", player levels " + d.PlayerMgr.dataList.Count
			+ ", skill types " + d.PlayerSkillMgr.dataList.Count + ", random skills " + d.RandomSkillMgr.dataList.Count + ", popups " + d.PopupMgr.dataList.Count
			+ ", quests " + d.QuestMgr.dataList.Count + ", boxes " + d.BoxDropMgr.dataList.Count);
		Console.WriteLine("player action keys " + d.PlayerActionMgr.dataList.Count + ", monster action keys " + d.MonsterActionMgr.dataList.Count
			+ ", player affects " + d.PlayerAffectMgr.dataList.Count + ", monster affects " + d.MonsterAffectMgr.dataList.Count
			+ ", NPCs " + d.NPCMgr.dataList.Count + ", combo attacks " + d.ComboAttackMgr.dataList.Count + ", localize keys " + d.LocalizeMgr.dataList.Count);
	}

	/// <summary>
	/// The scene object that holds the table assets, here the same assets the bundles gave plus the two
	/// tables that come only this way (localize, item lookup).
	/// </summary>
	public static GameObject BuildPrefabList()
	{
		GameObject go = new GameObject("SDataPrefabList");
		ComSDataPrefabList list = go.AddComponent<ComSDataPrefabList>();
		// The first seven tables come from the default data bundle and the next six from the game
		// data bundle.
		list.item = Asset<SystemData_Item>(Host.DefaultData, "SystemData_Item");
		list.monster = Asset<SystemData_Monster>(Host.DefaultData, "SystemData_Monster");
		list.player = Asset<SystemData_Player>(Host.DefaultData, "SystemData_Player");
		list.playerSkill = Asset<SystemData_Skill>(Host.DefaultData, "SystemData_PlayerSkill");
		list.popup = Asset<SystemData_Popup>(Host.DefaultData, "SystemData_Popup");
		list.quest = Asset<SystemData_Quest>(Host.DefaultData, "SystemData_Quest");
		list.boxdrop = Asset<SystemData_BoxDrop>(Host.DefaultData, "SystemData_BoxDrop");
		list.monsterAction = Asset<SystemData_MonsterAction>(Host.GameData, "SystemData_MonsterAction");
		list.monsterAffect = Asset<SystemData_MonsterAffect>(Host.GameData, "SystemData_MonsterAffect");
		list.npc = Asset<SystemData_NPC>(Host.GameData, "SystemData_NPC");
		list.playerAction = Asset<SystemData_PlayerAction>(Host.GameData, "SystemData_PlayerAction");
		list.playerAffect = Asset<SystemData_PlayerAffect>(Host.GameData, "SystemData_PlayerAffect");
		list.comboattack = Asset<SystemData_ComboAttack>(Host.GameData, "SystemData_ComboAttack");
		// The item lookup table is an empty new instance; only the localize table is filled by
		// hand below.
		list.lookup = ScriptableObject.CreateInstance<SystemData_ItemLookup>();
		list.localize = ScriptableObject.CreateInstance<SystemData_Localize>();
		// These are two entries with only Key set.
		list.localize.data = new[] { new SDataLocalize { Key = "Tutorial_Text_005" }, new SDataLocalize { Key = "Tutorial_Text_060" } };
		// The holder GameObject is returned, because Initialize takes the GameObject and not the
		// component.
		return go;
	}

	/// <summary>
	/// Because of `as`, an asset that is missing or of another type gives a null field instead of
	/// an exception.
	/// </summary>
	static T Asset<T>(string bundle, string name) where T : UnityEngine.Object
	{
		return ResourcesMgr.GetAssetBundle(bundle, name) as T;
	}

	static void Lookups(string[] args)
	{
		Console.WriteLine("== lookups");
		SystemDataMgr d = SystemDataMgr.Instance;
		// The condition i + 1 < args.Length stops before a trailing word that has no number, so
		// ["item", "30000", "monster"] runs one lookup.
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			long n;
			// A pair whose second word is not a whole number is reported and skipped, and the
			// remaining pairs still run.
			if (!long.TryParse(args[i + 1], out n))
			{
				Console.WriteLine("not a number: " + args[i + 1]);
				continue;
			}
			switch (args[i])
			{
			case "item":
				// Every lookup except exp casts the parsed long to int, so a number outside the
				// int range does not reach Find unchanged.
				SDataItem item = d.ItemMgr.Find((int)n, true);
				Console.WriteLine("item " + n + ": " + (item == null ? "none" : item.Type.ToString()));
				break;
			case "monster":
				SDataMonster monster = d.MonsterMgr.Find((int)n);
				Console.WriteLine("monster " + n + ": " + (monster == null ? "none" : monster.Resource + " level " + monster.Level + " tribe " + monster.Tribe));
				break;
			case "level":
				SDataPlayer player = d.PlayerMgr.Find((int)n);
				Console.WriteLine("level " + n + ": " + (player == null ? "none" : "starts at exp " + player.Start_Exp));
				break;
			case "exp":
				// Only exp passes the full long to its lookup.
				SDataPlayer level = d.PlayerMgr.FindByExp(n);
				Console.WriteLine("exp " + n + ": " + (level == null ? "none" : "level " + level.Level));
				break;
			case "box":
				List<SDataBoxDrop> box = d.BoxDropMgr.Find((int)n);
				// This break leaves the switch and not the loop, so later pairs still run.
				if (box == null)
				{
					Console.WriteLine("box " + n + ": none");
					break;
				}
				foreach (SDataBoxDrop e in box)
				{
					Console.WriteLine("box " + n + " roll " + e.ProbabilityStart + ".." + e.ProbabilityEnd + " -> item " + e.RewardIndex + " x" + e.RewardAmount);
				}
				// Drop is called five separate times and each result is printed, so the results
				// can be set against the roll ranges listed above.
				for (int r = 0; r < 5; r++)
				{
					SDataBoxDrop drop = d.BoxDropMgr.Drop((int)n);
					Console.WriteLine("box " + n + " drop " + (r + 1) + ": " + (drop == null ? "none" : "item " + drop.RewardIndex + " x" + drop.RewardAmount));
				}
				break;
			default:
				Console.WriteLine("unknown lookup " + args[i]);
				break;
			}
		}
	}

	static void RefCounts()
	{
		Console.WriteLine("== resource reference counts");
		// Both paths are registered before any LoadResource call, so the loads below have
		// something to resolve.
		Resources.Register("Texture/Cover", new Texture2D(4, 4));
		Resources.Register("Monster/Sample", new GameObject("Sample"));
		// Three loads and then three unloads are made, and the count is printed after every call.
		for (int i = 0; i < 3; i++)
		{
			ResourcesMgr.LoadResource("Texture/Cover");
			Console.WriteLine("load Texture/Cover -> " + ResourcesMgr.GetRefCount("Texture/Cover"));
		}
		for (int i = 0; i < 3; i++)
		{
			ResourcesMgr.UnLoadResource("Texture/Cover");
			Console.WriteLine("unload Texture/Cover -> " + ResourcesMgr.GetRefCount("Texture/Cover"));
		}
		ResourcesMgr.LoadResource("Monster/Sample");
		Console.WriteLine("load Monster/Sample (a GameObject, not counted) -> " + ResourcesMgr.GetRefCount("Monster/Sample"));
		// Two more loads come just before UnLoadAll, so the last line shows the texture's count
		// when UnLoadAll follows fresh loads.
		ResourcesMgr.LoadResource("Texture/Cover");
		ResourcesMgr.LoadResource("Texture/Cover");
		ResourcesMgr.UnLoadAll();
		Console.WriteLine("after UnLoadAll -> " + ResourcesMgr.GetRefCount("Texture/Cover"));
	}
}
