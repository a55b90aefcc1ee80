/*
 * Checks the tables SystemDataMgr fills and the resource helpers around them. The tables are
 * loaded through the bundles and through a prefab list, and resources and bundles are reference
 * counted. Lookups of missing keys write to the console, duplicate actions are refused, and a box
 * drop is chosen by a seeded roll. Fresh resets the engine loop and empties every table before
 * Host.Setup reloads them, so each test starts from the same loaded state. Log swaps Console.Out
 * to capture what the code prints there. Tests in the World collection run one at a time over the
 * shared singleton.
 */
using System;
using System.IO;
using System.Threading;
using Ire;
using UnityEngine;
using Xunit;
using Random = UnityEngine.Random;

[Collection("World")]
public class DataTests
{
	// A clean world with both bundles loaded and every table filled from them.
	static SystemDataMgr Fresh()
	{
		// The loop is reset and the tables, localization list and IsDefaultInit flag are cleared
		// before Host.Setup, so rows left by an earlier test cannot hide a load that did nothing.
		EngineLoop.Reset();
		SystemDataMgr data = SystemDataMgr.Instance;
		data.ClearAllData();
		data.LocalizeMgr.dataList.Clear();
		data.IsDefaultInit = false;
		Host.Setup();
		return data;
	}

	internal static string Log(Action action)
	{
		// Console.Out is restored in finally, so an assertion thrown inside action does not leave
		// later tests writing into this StringWriter.
		TextWriter old = Console.Out;
		StringWriter text = new StringWriter();
		Console.SetOut(text);
		try
		{
			action();
		}
		finally
		{
			Console.SetOut(old);
		}
		return text.ToString();
	}

	[Fact]
	public void D1_tables_load_through_the_bundles_and_through_the_prefab_list()
	{
		SystemDataMgr data = Fresh();
		Assert.True(data.IsDefaultInit && data.IsInitialized);
		// Each lookup reads one known row from a different table, so one failing table shows up on
		// its own.
		Assert.Equal(ItemType.Blade, data.ItemMgr.Find(30000, false).Type);
		Assert.Equal("Goblin", data.MonsterMgr.Find(1001).Resource);
		Assert.Contains(data.PlayerActionMgr.Find("Blade"), a => a.Name == "Bomb" && a.Type == ActionType.Throw && a.NextAction == "Bomb_Floor");
		Assert.Equal(AffectType.Damage, data.MonsterAffectMgr.Find("Bite").Type);
		Assert.Equal(SkillType.AddAttack, data.PlayerSkillMgr.FindBuff(SkillType.AddAttack).Type);
		Assert.Equal(6, data.NPCMgr.GetNPCItems(5001).Count);
		// The row count from the bundle load is kept, so the prefab-list load below can be
		// compared with it.
		int items = data.ItemMgr.dataList.Count;

		data.ClearAllData();
		Assert.Empty(data.ItemMgr.dataList);
		// Initialize returns true when loading from the prefab list succeeds. The same item count
		// as before shows that both paths fill the table alike.
		Assert.True(data.Initialize(DataCommand.BuildPrefabList()));
		Assert.Equal(items, data.ItemMgr.dataList.Count);
		Assert.Equal(2, data.LocalizeMgr.dataList.Count);
		Assert.NotNull(data.PlayerAffectMgr.Find("Parry"));
	}

	[Fact]
	public void D2_resources_are_counted_and_a_bundle_is_loaded_once()
	{
		Fresh();
		// Register puts the objects under these paths so LoadResource can find them.
		Resources.Register("Texture/Cover", new Texture2D(1, 1));
		Resources.Register("Monster/Sample", new GameObject("Sample"));
		ResourcesMgr.LoadResource("Texture/Cover");
		ResourcesMgr.LoadResource("Texture/Cover");
		// Each load of Texture/Cover adds one reference, so two loads give 2 and one unload gives
		// 1. After the second unload it reads -1, the same value Monster/Sample shows, which is
		// loaded but never counted.
		Assert.Equal(2, ResourcesMgr.GetRefCount("Texture/Cover"));
		ResourcesMgr.UnLoadResource("Texture/Cover");
		Assert.Equal(1, ResourcesMgr.GetRefCount("Texture/Cover"));
		ResourcesMgr.UnLoadResource("Texture/Cover");
		Assert.Equal(-1, ResourcesMgr.GetRefCount("Texture/Cover"));
		Assert.NotNull(ResourcesMgr.LoadResource("Monster/Sample"));
		Assert.Equal(-1, ResourcesMgr.GetRefCount("Monster/Sample"));

		// The second Host.Load must hand back the very same asset, which shows the bundle is
		// loaded only once. After UnloadAssetBundle the lookup gives null.
		UnityEngine.Object asset = ResourcesMgr.GetAssetBundle(Host.GameData, "SystemData_NPC");
		Host.Load(Host.GameData);
		Assert.Same(asset, ResourcesMgr.GetAssetBundle(Host.GameData, "SystemData_NPC"));
		ResourcesMgr.UnloadAssetBundle(Host.GameData);
		Assert.Null(ResourcesMgr.GetAssetBundle(Host.GameData, "SystemData_NPC"));

		// A bundle that cannot be loaded only writes a download error to the console and leaves
		// nothing to look up.
		string log = Log(() => Host.Load("missing.telrenix"));
		Assert.Contains("missing.telrenix bundle download error", log);
		Assert.Null(ResourcesMgr.GetAssetBundle("missing.telrenix", "SystemData_Item"));
	}

	[Fact]
	public void D9_time_since_launch_grows()
	{
		double before = SystemTime.timeSinceLaunch;
		Assert.True(before >= 0);
		// Sleeping 20 ms must move timeSinceLaunch, counted in seconds, on by at least 0.015,
		// which leaves 5 ms of slack for timer resolution.
		Thread.Sleep(20);
		Assert.True(SystemTime.timeSinceLaunch >= before + 0.015);
	}

	[Fact]
	public void A_repeated_action_is_refused_keeping_the_rows_before_it()
	{
		EngineLoop.Reset();
		SDataActionMgr actions = new SDataMonsterActionMgr();
		// Rows are added in order. The second batch adds Goblin/Attack02, then meets
		// Goblin/Attack01 again and returns false. Knight, which comes after the duplicate, is
		// never added, while the Goblin row before it stays, so Goblin has 2 actions.
		Assert.True(actions.Initialize(new[] { new SDataAction { Key = "Goblin", Name = "Attack01" }, new SDataAction { Key = "Dragon", Name = "Attack01" } }));
		Assert.False(actions.Initialize(new[] { new SDataAction { Key = "Goblin", Name = "Attack02" }, new SDataAction { Key = "Goblin", Name = "Attack01" }, new SDataAction { Key = "Knight", Name = "Attack01" } }));
		Assert.Equal(2, actions.Find("Goblin").Count);
		Assert.False(actions.dataList.ContainsKey("Knight"));
	}

	[Fact]
	public void Find_of_a_missing_key_logs_and_returns_null()
	{
		SystemDataMgr data = Fresh();
		// Each Find of an absent key returns null and prints a message naming the row type and
		// key. ItemMgr.Find called with false returns null without printing.
		Assert.Contains("Cant find SDataMonster 999", Log(() => Assert.Null(data.MonsterMgr.Find(999))));
		Assert.Contains("Cant find List SDataAction Nobody", Log(() => Assert.Null(data.PlayerActionMgr.Find("Nobody"))));
		Assert.Contains("Cant find List SDataAffect Nothing", Log(() => Assert.Null(data.MonsterAffectMgr.Find("Nothing"))));
		Assert.Contains("Cant find SDataNPC 1", Log(() => Assert.Null(data.NPCMgr.GetNPCItems(1))));
		Assert.DoesNotContain("Cant find", Log(() => Assert.Null(data.ItemMgr.Find(999, false))));
	}

	[Fact]
	public void A_box_groups_its_entries_and_drops_the_one_whose_inclusive_range_holds_the_roll()
	{
		SDataBoxDropMgr boxes = Fresh().BoxDropMgr;
		Assert.Equal(4, boxes.Find(501).Count);
		Assert.Equal(2, boxes.Find(502).Count);
		// Random.Range(1, 10000) rolls 1 to 9999. Reseeding with 7 before Drop replays the same
		// roll dice, so the entry chosen must be the one whose inclusive start..end range holds
		// it.
		Random.InitState(7);
		int dice = Random.Range(1, 10000);
		Random.InitState(7);
		SDataBoxDrop drop = boxes.Drop(501);
		Assert.True(drop.BoxIndex == 501 && drop.ProbabilityStart <= dice && dice <= drop.ProbabilityEnd);

		SDataBoxDropMgr edges = new SDataBoxDropMgr();
		// Box 1 puts dice exactly at both bounds of its second entry, so both ends must count as
		// inside. Box 2 leaves dice alone in the gap between its entries, so its Drop returns
		// null.
		edges.Initialize(new[]
		{
			new SDataBoxDrop { BoxIndex = 1, ProbabilityStart = 1, ProbabilityEnd = dice - 1, RewardIndex = 10 },
			new SDataBoxDrop { BoxIndex = 1, ProbabilityStart = dice, ProbabilityEnd = dice, RewardIndex = 11 },
			new SDataBoxDrop { BoxIndex = 2, ProbabilityStart = 1, ProbabilityEnd = dice - 1, RewardIndex = 20 },
			new SDataBoxDrop { BoxIndex = 2, ProbabilityStart = dice + 1, ProbabilityEnd = 9999, RewardIndex = 21 },
		});
		Random.InitState(7);
		Assert.Equal(11, edges.Drop(1).RewardIndex);
		Random.InitState(7);
		Assert.Null(edges.Drop(2));
	}
}
