// `quest [questLevel]`: the sample quest scene built in code and played from start to end the way a player would.
// Lines starting with "> " are the player's input; every other line is printed by the game's code.
using System;
using System.Collections.Generic;
using Ire;
using UnityEngine;
using UnityEngine.SceneManagement;
using WellFired;

/// <summary>
/// Static fields carry the run's state between steps: BuildQuest fills Scene and roots, the
/// handlers in Watch set reviveIn and partShown, and Step reads them. Run calls Setup, whose scene
/// registration makes LoadScene(0) call BuildQuest. PlayAll then plays fixed phases, and each phase
/// starts where the previous one left the player.
/// </summary>
public static class QuestCommand
{
	/// <summary>
	/// Frame counts convert at 30 per second, so Step(30) is one second.
	/// </summary>
	public const float Frame = 1f / 30f;

	// what the quest scene builder made (rebuilt on every load of scene 0)
	public class QuestScene
	{
		public GameMgr Gm;
		public PlayerSpawner PlayerSpawner;
		public Mother Goblins, Boss, Allies, Rivals, Wave, Stones;
		public Trigger GoblinWatchZone, GoblinZone, BossZone, BoxZone, PickerZone, AllyZone, RivalZone, WaveZone, DoorZone;
		public MonsterSpawner[] GoblinSpawners;
		public BossSpawner BossSpawner;
		public MonsterSpawner Minion;
		public ItemSpawner Box;
		public QuestCompanionSpawner Companion;
		public CorruptSpawner Rival;
		public UnlimitedMonsterSpawner WaveSpawner;
		public ObjectSpawner Barrel;
		public DoorController Door;
		public CrackTombstoneController Tombstone;
		public Transform TipPoint, RespawnPoint, DeathPoint, Destination;
		public USSequencer[] CutScenes;
	}

	/// <summary>
	/// Scene is replaced on every BuildQuest, so code that keeps an older QuestScene holds objects
	/// from an earlier load.
	/// </summary>
	public static QuestScene Scene;
	// called by the builder before the scene wakes up (tests change inspector values here)
	public static Action<QuestScene> Adjust;
	/// <summary>
	/// Holds every top-level object BuildQuest makes, in creation order, and the last loop of
	/// BuildQuest activates them in that order.
	/// </summary>
	static List<GameObject> roots = new List<GameObject>();
	/// <summary>
	/// This is the parent of the templates and the one root that is never activated, so objects
	/// under it never wake up.
	/// </summary>
	static GameObject prefabs;

	public static void Run(string[] args)
	{
		// int.Parse throws on a non-number. The range 1-4 matches the four-entry arrays given to
		// every spawner below.
		int level = args.Length > 0 ? int.Parse(args[0]) : 1;
		if (level < 1 || level > 4)
		{
			Console.WriteLine("questLevel must be 1-4");
			return;
		}
		// the training ground first (combat up close), then a fresh world for the quest
		UnityEngine.Random.InitState(7);
		Host.Setup();
		Prefabs.Register();
		// Arena draws from the seed set above, and Setup seeds again, so the quest draws the same
		// numbers however many Arena used.
		Arena.Run();
		// Setup registers the scenes, so it must come before LoadScene(0).
		Setup(level);
		Say("load scene 0 (quest level " + level + ")");
		SceneManager.LoadScene(0);
		PlayAll();
	}

	// A fresh world: settings and data, placeholder prefabs, the chosen difficulty, the scenes registered
	// (the quest as build index 0, the HUD as 1).
	public static void Setup(int level)
	{
		// This clears what an earlier run left behind: frames, pools, the Adjust hook and a
		// pending revive.
		EngineLoop.Reset();
		Pools.Destroy();
		Adjust = null;
		reviveIn = -1;
		UnityEngine.Random.InitState(7);
		Host.Setup();
		Prefabs.Register();
		// The parry particle comes from Prefabs.Register above, and the cast needs it to be a
		// GameObject.
		Transform parry = ((GameObject)Resources.Load("Particle/Parry_Success_01")).transform;
		Resources.Register("Monster/Knight", Prefabs.Character<ActorController>("Knight", "Knight", TeamType.Blue, "Untagged", new Transform[] { parry }));
		// inspector values of the prefabs: each monster's tribe, a hero stronger than one goblin, a dragon that
		// calls for help as it enters, goes groggy before it dies and has a breakable head
		foreach (SDataMonster m in SystemDataMgr.Instance.MonsterMgr.dataList.Values)
		{
			// Only prefabs that have a MonsterController get the tribe; the others are skipped.
			MonsterController mc = ((GameObject)Resources.Load("Monster/" + m.Resource)).GetComponent<MonsterController>();
			if (mc != null)
			{
				mc.tribe = m.Tribe;
			}
		}
		// Every weapon's player prefab gets the same health, attack and defense values.
		foreach (ItemType w in Prefabs.Weapons)
		{
			GameObject hero = (GameObject)Resources.Load("Player/" + w + "/Player");
			hero.GetComponent<HP>().maxHealth = 5000f;
			hero.GetComponent<PlayerController>().baseAbility.AttackPower = 400f;
			hero.GetComponent<PlayerController>().baseAbility.DefensePower = 300f;
		}
		BossController dragon = ((GameObject)Resources.Load("Monster/Dragon")).GetComponent<BossController>();
		// GetComponentInChildren(true) also finds an Animator on an inactive child.
		dragon.mecanimEventData.Add(dragon.GetComponentInChildren<Animator>(true).runtimeAnimatorController, "Base Layer.Encounter", 0.5f, "Summon", "");
		dragon.GetComponent<HP>().maxHealth = 3000f;
		dragon.maxGroggy = 800f;
		// The head is a child placed 2 up and 1 forward of the dragon's origin, so it moves with
		// the dragon.
		GameObject head = new GameObject("Head");
		head.transform.parent = dragon.transform;
		head.transform.localPosition = new Vector3(0f, 2f, 1f);
		head.AddComponent<BreakablePart>().part = BodyParts.Head;
		// This runs after all prefab changes and before any scene load, so the edited prefabs are
		// the ones that are kept.
		KeepPrefabs();
		GameCore.IsInitialized = true;
		// Quest index 1 here gives questIndex 20001 in BuildQuest.
		GameMgr.curQuestIndex = 1;
		// PlayRounds carries the level into BuildQuest, which copies it into questLevel.
		Player.Instance.PlayRounds = level;
		Player.Instance.InvenMgr.InitInventory();
		// From here on, loading build index 0 calls BuildQuest, and that includes the reloads in
		// Exit.
		SceneManager.Register("Quest", 0, BuildQuest);
		SceneManager.Register("HUD_TypeDefault", 1, () => Say("(HUD_TypeDefault scene loaded)"));
	}

	// The placeholder prefabs stand for assets, which a scene load does not remove: kept over scene loads, with
	// the event data objects they point at.
	static void KeepPrefabs()
	{
		// The paths to keep are three per weapon, one per monster row and one per particle name.
		List<string> paths = new List<string>();
		foreach (ItemType w in Prefabs.Weapons)
		{
			paths.Add("Player/" + w + "/Player");
			paths.Add("Player/" + w + "/Comrade");
			paths.Add("Player/" + w + "/Dummy");
		}
		foreach (SDataMonster m in SystemDataMgr.Instance.MonsterMgr.dataList.Values)
		{
			paths.Add("Monster/" + m.Resource);
		}
		foreach (string p in Prefabs.ParticleNames)
		{
			paths.Add("Particle/" + p);
		}
		foreach (string path in paths)
		{
			// `as GameObject` gives null for a path with nothing registered, and such paths are
			// skipped.
			GameObject go = Resources.Load(path) as GameObject;
			if (go == null)
			{
				continue;
			}
			UnityEngine.Object.DontDestroyOnLoad(go);
			MonsterController mc = go.GetComponent<MonsterController>();
			PlayerController pc = go.GetComponent<PlayerController>();
			// A MonsterController's event data takes precedence, and a PlayerController's is used
			// only when there is no MonsterController.
			MecanimEventData events = mc != null ? mc.mecanimEventData : (pc != null ? pc.mecanimEventData : null);
			if (events != null)
			{
				UnityEngine.Object.DontDestroyOnLoad(events.gameObject);
			}
		}
	}

	public static void Say(string text)
	{
		Console.WriteLine("> " + text);
	}

	// ---------------------------------------------------------------- the scene

	static GameObject Root(string name, Vector3 pos)
	{
		// The root is created inactive, so the Awake and OnEnable of components added later wait
		// until BuildQuest activates it.
		GameObject go = new GameObject(name);
		go.SetActive(false);
		go.transform.position = pos;
		roots.Add(go);
		return go;
	}

	static GameObject Child(GameObject parent, string name, Vector3 local)
	{
		// A child of an inactive root stays inactive with it, so it needs no SetActive call of its
		// own.
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		go.transform.localPosition = local;
		return go;
	}

	static Trigger Zone(GameObject go, float size)
	{
		// The box measures size by 4 by size around the object, so size 6 reaches 3 units each way
		// in x and z.
		go.AddComponent<BoxCollider>().size = new Vector3(size, 4f, size);
		return go.AddComponent<Trigger>();
	}

	static ComponentBinding Bind(Component c, string method)
	{
		// Pairs a component with the name of the method the trigger is to call on it.
		return new ComponentBinding { component = c, method = method };
	}

	static T Spawner<T>(GameObject parent, string name, Vector3 local) where T : Spawner
	{
		return Child(parent, name, local).AddComponent<T>();
	}

	// The quest scene (build index 0), laid out along +z: start, tip, respawn point, goblin group (key), treasure
	// box, tombstone picker, allies, rival picker, seal stone, wave spawner, door, boss group (key) and the goal;
	// a death zone off the east edge. Objects are made inactive, wired like the inspector would, then woken in
	// order with GameMgr last.
	public static void BuildQuest()
	{
		// BuildQuest runs on every load of scene 0, so the lists from the previous load are
		// dropped first.
		roots.Clear();
		Scene = new QuestScene();
		// the game data is cleared when a quest ends (GameMgr.OnDestroy); the host loads it for every quest
		SystemDataMgr.Instance.InitializeGameData();
		prefabs = Root("Prefabs", Vector3.zero);

		// A GameCore is made only when no instance exists, so a reload does not add a second one.
		if (GameCore.Instance == null)
		{
			Root("GameCore", Vector3.zero).AddComponent<GameCore>();
		}
		GameObject ground = Root("Ground", Vector3.zero);
		ground.layer = LayerMask.NameToLayer("ground");
		ground.tag = "Navigation";
		BoxCollider gc = ground.AddComponent<BoxCollider>();
		// Centered at z 60 and 160 long, the ground spans z -20 to 140 and x -20 to 20, which
		// covers the start through the goal at z 100.
		gc.center = new Vector3(0f, -0.5f, 60f);
		gc.size = new Vector3(40f, 1f, 160f);

		GameObject cam = Root("Main Camera", new Vector3(0f, 8f, -10f));
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.AddComponent<CameraMan>();
		Root("Flock", new Vector3(0f, 20f, 50f)).AddComponent<FlockController>();

		Scene.PlayerSpawner = Root("PlayerSpawner", Vector3.zero).AddComponent<PlayerSpawner>();
		// There is one start animation per quest level.
		Scene.PlayerSpawner.start_animation = new string[] { "Encounter", "Encounter", "Encounter", "Encounter" };

		GameObject tip = Root("TipTrigger", new Vector3(0f, 0f, 5f));
		tip.AddComponent<MeshRenderer>();
		BoxCollider tipBox = tip.AddComponent<BoxCollider>();
		// This is a 6 by 2 trigger across the path at z 5, so walking up the z axis passes through
		// it.
		tipBox.size = new Vector3(6f, 4f, 2f);
		tipBox.isTrigger = true;
		tip.AddComponent<TipTrigger>().localKey = "Tutorial_Text_010";
		Scene.TipPoint = tip.transform;

		GameObject respawn = Root("RespawnTrigger", new Vector3(0f, 0f, 10f));
		respawn.AddComponent<MeshRenderer>();
		BoxCollider respawnBox = respawn.AddComponent<BoxCollider>();
		respawnBox.size = new Vector3(6f, 4f, 2f);
		respawnBox.isTrigger = true;
		respawn.AddComponent<RespawnTrigger>();
		Scene.RespawnPoint = respawn.transform;

		// goblins: four spawners started four ways (waiting and patrolling ones by a zone before the fight), two drop loot
		GameObject goblins = Root("Mother_Goblins", new Vector3(0f, 0f, 25f));
		Scene.Goblins = goblins.AddComponent<Mother>();
		Scene.Goblins.is_key = true;
		// Spawner i is bound to the method ways[i]. The even ones (OnAttack, OnEncounter) go on
		// the goblin zone and the odd ones (OnWait, OnPatrol) go on the watch zone.
		string[] ways = { "OnAttack", "OnWait", "OnEncounter", "OnPatrol" };
		Scene.GoblinSpawners = new MonsterSpawner[4];
		List<ComponentBinding> goblinBindings = new List<ComponentBinding>(), watchBindings = new List<ComponentBinding>();
		for (int i = 0; i < 4; i++)
		{
			// The formula x = -4.5 + 3i puts the four spawners at -4.5, -1.5, 1.5 and 4.5, at
			// local z 4, which is world z 29.
			MonsterSpawner ms = Spawner<MonsterSpawner>(goblins, "Goblin_" + ways[i], new Vector3(-4.5f + 3f * i, 0f, 4f));
			ms.monster_index = new int[] { 1001, 1002, 1003, 1004 };
			// Spawners 0 and 1 drop items 30001 and 30002, and spawners 2 and 3 drop nothing.
			ms.SetDropItems(i < 2 ? new DropData[] { new DropData { index = 30001 + i, count = 1 } } : null);
			(i % 2 == 0 ? goblinBindings : watchBindings).Add(Bind(ms, ways[i]));
			Scene.GoblinSpawners[i] = ms;
		}
		// Only the patrolling spawner, index 3, gets patrol points.
		Scene.GoblinSpawners[3].patrolPoints = new GameObject[] { Child(goblins, "Patrol_A", new Vector3(6f, 0f, 6f)), Child(goblins, "Patrol_B", new Vector3(6f, 0f, 0f)) };
		Scene.GoblinZone = Zone(Child(goblins, "Zone", Vector3.zero), 6f);
		// The zone's own End is bound last, after the spawner calls.
		goblinBindings.Add(Bind(Scene.GoblinZone, "End"));
		Scene.GoblinZone.InTrigger = goblinBindings.ToArray();
		// Local z -11 puts the watch zone at world z 14, spanning z 12 to 16, before the goblins'
		// zone at z 25.
		Scene.GoblinWatchZone = Zone(Child(goblins, "WatchZone", new Vector3(0f, 0f, -11f)), 4f);
		watchBindings.Add(Bind(Scene.GoblinWatchZone, "End"));
		Scene.GoblinWatchZone.InTrigger = watchBindings.ToArray();

		// treasure box: rolls box 501 per level, opened by walking up to it
		GameObject boxZone = Root("BoxTrigger", new Vector3(-8f, 0f, 34f));
		Scene.BoxZone = Zone(boxZone, 3f);
		Scene.Box = Spawner<ItemSpawner>(boxZone, "ItemSpawner", Vector3.zero);
		Scene.Box.box = Child(prefabs, "TreasureBox", Vector3.zero);
		Scene.Box.box.AddComponent<Animation>();
		for (int i = 0; i < 4; i++)
		{
			// There is one entry per level, and each uses table 501 with count 0.
			Scene.Box.dropItemTable[i] = new DropData { index = 501, count = 0 };
		}
		Scene.Box.onPickedAudio = "Box_Open";
		Scene.BoxZone.InTrigger = new ComponentBinding[] { Bind(Scene.Box, "OnPicked") };

		// tombstone picker: a companion who joins when picked
		GameObject picker = Root("Picker_Companion", new Vector3(8f, 0f, 34f));
		picker.AddComponent<Picker>();
		Scene.Companion = Spawner<QuestCompanionSpawner>(picker, "CompanionSpawner", Vector3.zero);
		Scene.Companion.companion = new int[] { 5001, 5002, 5003, 5004 };
		Child(Scene.Companion.gameObject, "Tombstone", Vector3.zero).AddComponent<PickerSpawnedController>();
		Scene.PickerZone = Zone(Child(picker, "Zone", Vector3.zero), 3f);
		// The companion is called first, then End on the zone.
		Scene.PickerZone.InTrigger = new ComponentBinding[] { Bind(Scene.Companion, "OnPicked"), Bind(Scene.PickerZone, "End") };

		// allies: an NPC warrior and an actor join when the player passes
		GameObject allies = Root("Mother_Allies", new Vector3(0f, 0f, 40f));
		Scene.Allies = allies.AddComponent<Mother>();
		NPCSpawner npc = Spawner<NPCSpawner>(allies, "NPCSpawner", new Vector3(-3f, 0f, 0f));
		npc.npc = new int[] { 5101, 5102, 5103, 5104 };
		ActorSpawner actor = Spawner<ActorSpawner>(allies, "ActorSpawner", new Vector3(3f, 0f, 0f));
		actor.actor_index = new int[] { 3001, 3002, 3003, 3004 };
		Scene.AllyZone = Zone(Child(allies, "Zone", Vector3.zero), 6f);
		Scene.AllyZone.InTrigger = new ComponentBinding[] { Bind(npc, "OnPicked"), Bind(actor, "OnPicked"), Bind(Scene.AllyZone, "End") };

		// rival: a corrupt warrior of the Nightmare behind a picker
		GameObject rivals = Root("Mother_Rivals", new Vector3(12f, 0f, 48f));
		Scene.Rivals = rivals.AddComponent<Mother>();
		GameObject rivalPicker = Child(rivals, "Picker_Rival", Vector3.zero);
		rivalPicker.AddComponent<Picker>();
		Scene.Rival = Spawner<CorruptSpawner>(rivalPicker, "CorruptSpawner", Vector3.zero);
		Scene.Rival.corrupt = new int[] { 5201, 5202, 5203, 5204 };
		Scene.RivalZone = Zone(Child(rivalPicker, "Zone", Vector3.zero), 3f);
		// The rival zone calls OnAttack on the corrupt spawner and then End.
		Scene.RivalZone.InTrigger = new ComponentBinding[] { Bind(Scene.Rival, "OnAttack"), Bind(Scene.RivalZone, "End") };

		// seal stone and a breakable object
		GameObject stones = Root("Mother_Stones", new Vector3(-12f, 0f, 48f));
		Scene.Stones = stones.AddComponent<Mother>();
		SealStoneSpawner seal = Spawner<SealStoneSpawner>(stones, "SealStoneSpawner", Vector3.zero);
		seal.index = 4001;
		seal.prefab = (GameObject)Resources.Load("Monster/SealStone");
		ObjectSpawner barrel = Spawner<ObjectSpawner>(stones, "ObjectSpawner", new Vector3(0f, 0f, 3f));
		barrel.prefab = Prefabs.Breakable<BreakableController>("Barrel");
		// The barrel is moved under the inactive prefabs root, so the template itself never wakes,
		// and it gets the two explosion components below.
		barrel.prefab.transform.parent = prefabs.transform;
		barrel.prefab.AddComponent<Exploder.ExploderObject>();
		barrel.prefab.AddComponent<Explosive>();
		Scene.Barrel = barrel;
		// The zone sits at local z 3, which is world (-12, 0, 51), on the barrel spawner's point.
		Trigger stoneZone = Zone(Child(stones, "Zone", new Vector3(0f, 0f, 3f)), 4f);
		stoneZone.InTrigger = new ComponentBinding[] { Bind(seal, "OnSpawn"), Bind(barrel, "Spawn"), Bind(stoneZone, "End") };

		// a skeleton each time the player enters the zone, for as long as the quest plays
		GameObject wave = Root("Mother_Wave", new Vector3(0f, 0f, 56f));
		Scene.Wave = wave.AddComponent<Mother>();
		Scene.WaveSpawner = Spawner<UnlimitedMonsterSpawner>(wave, "UnlimitedSpawner", new Vector3(0f, 0f, 6f));
		Scene.WaveSpawner.monster_index = new int[] { 1101, 1102, 1103, 1104 };
		Scene.WaveZone = Zone(Child(wave, "Zone", Vector3.zero), 4f);
		// Unlike the other zones, this one has no End binding.
		Scene.WaveZone.InTrigger = new ComponentBinding[] { Bind(Scene.WaveSpawner, "OnAttack") };

		// door: opens as the player comes near, closes behind
		GameObject door = Root("Door", new Vector3(0f, 0f, 66f));
		door.AddComponent<BoxCollider>().size = new Vector3(6f, 4f, 1f);
		Scene.Door = door.AddComponent<DoorController>();
		Scene.Door.start_state = DoorController.State.Close;
		// The trigger is at z 64, two units in front of the door at z 66.
		Scene.DoorZone = Zone(Root("DoorTrigger", new Vector3(0f, 0f, 64f)).gameObject, 4f);
		// a dragon of another group waits beside the boss's zone from when the player reaches the door
		GameObject guard = Root("Mother_Guard", new Vector3(14f, 0f, 92f));
		guard.AddComponent<Mother>();
		MonsterSpawner guardSpawner = Spawner<MonsterSpawner>(guard, "GuardSpawner", Vector3.zero);
		guardSpawner.monster_index = new int[] { 2001, 2002, 2003, 2004 };
		// Entering the zone opens the door and starts the guard spawner's OnWait, and leaving it
		// closes the door.
		Scene.DoorZone.InTrigger = new ComponentBinding[] { Bind(Scene.Door, "OnOpen"), Bind(guardSpawner, "OnWait") };
		Scene.DoorZone.OutTrigger = new ComponentBinding[] { Bind(Scene.Door, "OnClose") };

		GameObject tomb = Prefabs.Breakable<CrackTombstoneController>("CrackTombstone");
		// The tombstone is added to roots by hand, so the final loop activates it with the rest.
		roots.Add(tomb);
		tomb.transform.position = new Vector3(6f, 0f, 70f);
		Scene.Tombstone = tomb.GetComponent<CrackTombstoneController>();

		// boss group: a goblin minion answers the dragon's summons
		GameObject boss = Root("Mother_Boss", new Vector3(0f, 0f, 85f));
		Scene.Boss = boss.AddComponent<Mother>();
		Scene.Boss.is_key = true;
		Scene.Minion = Spawner<MonsterSpawner>(boss, "MinionSpawner", new Vector3(-5f, 0f, 4f));
		Scene.Minion.monster_index = new int[] { 1001, 1002, 1003, 1004 };
		Scene.BossSpawner = Spawner<BossSpawner>(boss, "BossSpawner", new Vector3(0f, 0f, 5f));
		Scene.BossSpawner.monster_index = new int[] { 2001, 2002, 2003, 2004 };
		// Only the first drop array is given, and the other two are null.
		Scene.BossSpawner.SetBossDropData(new DropData[] { new DropData { index = 55001, count = 1 } }, null, null);
		Scene.BossZone = Zone(Child(boss, "Zone", Vector3.zero), 6f);
		Scene.BossZone.InTrigger = new ComponentBinding[] { Bind(Scene.BossSpawner, "OnEncounter"), Bind(Scene.BossZone, "End") };

		Scene.Destination = Root("Goal", new Vector3(0f, 0f, 100f)).transform;
		// At x 26 and 10 wide, the zone spans x 21 to 31, just past the ground's edge at x 20, and
		// z 15 to 25.
		GameObject death = Root("DeathZone", new Vector3(26f, 0f, 20f));
		death.layer = LayerMask.NameToLayer("projectile");
		death.AddComponent<BoxCollider>().size = new Vector3(10f, 6f, 10f);
		death.AddComponent<DeathController>();
		Scene.DeathPoint = death.transform;

		// cut scenes: the opening (with the player's actor), one in the middle, the ending
		Scene.CutScenes = new USSequencer[3];
		string[] names = { "Cut_Start", "Cut_Middle", "Cut_End" };
		for (int i = 0; i < 3; i++)
		{
			GameObject sc = Root(names[i], Vector3.zero);
			Scene.CutScenes[i] = sc.AddComponent<USSequencer>();
			// Each cut scene lasts 2 s, and GameMgr is told below to use index 0 as the start
			// scene and index 2 as the end scene.
			Scene.CutScenes[i].Duration = 2f;
		}
		// Only the opening scene has a Player child with an Animator.
		Child(Scene.CutScenes[0].gameObject, "Player", Vector3.zero).AddComponent<Animator>();

		GameObject explosive = Child(prefabs, "Explosive", Vector3.zero);
		explosive.AddComponent<Exploder.ExploderObject>();
		explosive.AddComponent<Explosive>();

		GameObject gmo = Root("GameMgr", Vector3.zero);
		gmo.tag = "GameManager";
		// GameMgr is added to roots last, so it is activated after every object it refers to.
		Scene.Gm = gmo.AddComponent<GameMgr>();
		GameMgr gm = Scene.Gm;
		gm.questLevel = Player.Instance.PlayRounds;
		// For example, curQuestIndex 1 gives questIndex 20001, which is also the key used to look
		// up QuestData.
		gm.questIndex = 20000 + GameMgr.curQuestIndex;
		gm.QuestData = SystemDataMgr.Instance.QuestMgr.Find(gm.questIndex);
		gm.playerSpawner = Scene.PlayerSpawner;
		gm.explosivePrefab = explosive.transform;
		gm.indicatorPrefab = Child(prefabs, "Indicator", Vector3.zero);
		gm.destination = Scene.Destination;
		gm.playerMaterial = new GameMgr.SkinMaterial();
		gm.monsterMaterial = new GameMgr.SkinMaterial();
		gm.cutScenes = Scene.CutScenes;
		gm.startCutSceneIndex = 0;
		gm.endCutSceneIndex = 2;

		// Adjust runs after all the wiring and before anything is active, so its changes are in
		// place when the objects wake up.
		if (Adjust != null)
		{
			Adjust(Scene);
		}
		foreach (GameObject go in roots)
		{
			// Every root except the template root is activated.
			if (go != prefabs)
			{
				go.SetActive(true);
			}
		}
	}

	// ---------------------------------------------------------------- the player's input

	static int reviveIn = -1;
	/// <summary>
	/// reviveIn is -1 when no revive is pending, and Watch sets it to 30, one second of frames.
	/// partShown is set by the show-breakable-part event and consumed on the next frame of Step.
	/// </summary>
	static MoveController partShown;

	// Runs frames; a revive the game asked for is pressed one second later, a part attack on a shown part at once.
	public static void Step(int frames)
	{
		for (int i = 0; i < frames; i++)
		{
			EngineLoop.Step(Frame);
			// The counter only ticks while it is above 0. A value of 30 set by a request fires on
			// the 30th frame and then stays at 0.
			if (reviveIn > 0 && --reviveIn == 0)
			{
				Say("press revive");
				Scene.Gm.MovePlayerSpanwerToRespawnPoint();
				Scene.Gm.RevivePlayer();
			}
			if (partShown != null)
			{
				// partShown is cleared after the attack, so one event gives one part attack.
				PartAttack(partShown);
				partShown = null;
			}
		}
	}

	// The part attack button: the player attacks the shown part, and the part action is fired as the part attack
	// state's event would.
	static void PartAttack(MoveController owner)
	{
		foreach (BreakablePart part in owner.GetComponentsInChildren<BreakablePart>())
		{
			// Only parts that are on get attacked, and the part attack, the action and its end are
			// all called within the same frame.
			if (part.IsOn)
			{
				Say("press part attack on " + owner.name + "'s " + part.part);
				LocalPlayer.PartAttack(part);
				LocalPlayer.PlayAction("Part_Attack");
				LocalPlayer.EndPart_Attack();
				Say("part " + part.part + " shown " + part.IsOn + ", boss drop " + (Scene.BossSpawner.Items == null ? "none" : Scene.BossSpawner.Items[0].index + " x" + Scene.BossSpawner.Items[0].count));
			}
		}
	}

	public static PlayerController LocalPlayer
	{
		// The value is read through Scene.Gm each time, so it follows the GameMgr of the latest
		// load.
		get { return Scene.Gm.LocalPlayer; }
	}

	// Walks the player to the point at 6 units a second (one frame at a time).
	public static void WalkTo(Vector3 target)
	{
		Transform t = LocalPlayer.CachedTransform;
		// The walk lasts at most 600 frames (20 s), and each frame moves the player at most 6 *
		// Frame = 0.2 units, so 10 units take 50 frames. It stops within 0.2 units of the target
		// or when the player dies, and height differences are ignored.
		for (int i = 0; i < 600; i++)
		{
			Vector3 to = target - t.position;
			to.y = 0f;
			if (to.magnitude < 0.2f || !LocalPlayer.HP.IsAlive)
			{
				break;
			}
			t.forward = to.normalized;
			t.position += Vector3.ClampMagnitude(to, 6f * Frame);
			Step(1);
		}
	}

	// Plays the attack state on the player's animator and lets it run, so its events fire the action.
	public static void Attack()
	{
		// The attack runs for 40 frames, about 1.33 s, so the state can fire its events.
		LocalPlayer.CharacterAnimation.animator.Play("Base Layer.Attack", 0);
		Step(40);
	}

	// Fights the living enemies in the list: walks up to each and attacks until it is dead.
	public static void Fight(Func<MonsterController, bool> which)
	{
		// Fight runs at most 200 rounds, and each round picks the first living enemy in Enemies
		// that the filter accepts. If the rounds run out, the method returns without saying so.
		for (int round = 0; round < 200; round++)
		{
			MonsterController target = null;
			foreach (MonsterController mc in Scene.Gm.Enemies)
			{
				if (which(mc) && mc.HP.IsAlive)
				{
					target = mc;
					break;
				}
			}
			if (target == null)
			{
				return;
			}
			Vector3 to = target.CachedTransform.position - LocalPlayer.CachedTransform.position;
			to.y = 0f;
			// When the target is farther than 1.5 units, the player walks to a point 1.2 units
			// short of it on the line between them.
			if (to.magnitude > 1.5f)
			{
				WalkTo(target.CachedTransform.position - to.normalized * 1.2f);
			}
			// The player is turned again after the walk, because the target may have moved.
			LocalPlayer.CachedTransform.forward = (target.CachedTransform.position - LocalPlayer.CachedTransform.position).normalized;
			Attack();
		}
	}

	// Walks up to a breakable object from the south and attacks it until it breaks.
	public static void Break(MoveController target)
	{
		// The player stops 1.2 units south of the target, at lower z, and faces +z. Up to 10
		// attacks follow, fewer if the target dies first.
		WalkTo(target.CachedTransform.position - new Vector3(0f, 0f, 1.2f));
		LocalPlayer.CachedTransform.forward = Vector3.forward;
		for (int i = 0; i < 10 && target.HP.IsAlive; i++)
		{
			Attack();
		}
	}

	/// <summary>
	/// Prints one status line with the process, the play time, the enemy count and the key mother
	/// count.
	/// </summary>
	static void Show(string what)
	{
		GameMgr gm = Scene.Gm;
		Say(what + ": process " + gm.CurProcess + ", play time " + gm.PlayTime.ToString("0.00") + "s, enemies " + gm.Enemies.Count + ", key mothers " + gm.Key_Mothers.Count);
	}

	static void PickUpDrops()
	{
		// The drops are found once at the start, and the player walks to each one in turn.
		foreach (DropItem di in UnityEngine.Object.FindObjectsOfType<DropItem>())
		{
			WalkTo(di.transform.position);
		}
	}

	static bool Of(MonsterController mc, Mother mother)
	{
		// The mother is the nearest Mother on the spawner or above it, and an enemy with no
		// spawner belongs to none.
		return mc.Spawner != null && mc.Spawner.GetComponentInParent<Mother>() == mother;
	}

	// The game's events a HUD would show, printed; a revive request is answered by pressing revive.
	public static void Watch()
	{
		GameMgr gm = Scene.Gm;
		gm.OnEventSuccessQuest += pos => Say("success event, key enemy at " + pos);
		// The event passes an object that must be a DropData[].
		gm.OnEventPickupItem += items => Say("pickup event, " + ((DropData[])items).Length + " item(s)");
		gm.OnEventReviveRequest += () =>
		{
			Say("revive requested");
			reviveIn = 30;
		};
		gm.OnEventReviveComplete += () => Say("revived at " + LocalPlayer.CachedTransform.position);
		gm.OnEventShowBreakablePart += (from, picker) =>
		{
			Say(from.name + " groggy, breakable part shown");
			// The part is remembered for Step, which presses the part attack on the next frame.
			partShown = from;
		};
		gm.OnEventReleaseGroggy += from => Say(from.name + " groggy released");
	}

	public static void Begin()
	{
		Watch();
		// Two frames run before LocalPlayer is read.
		Step(2);
		Show("quest started");
		Say("player " + LocalPlayer.name + " level " + LocalPlayer.Level + " at " + LocalPlayer.CachedTransform.position + ", " + Player.Instance.InvenMgr.GetEquippedItems().Count + " items equipped, music " + AudioController.GetCurrentMusic().audioID);
		Say("press start");
		Scene.Gm.OnStartPlay();
		// Thirty frames, one second, pass after the start.
		Step(30);
		Show("after 1 s");
	}

	public static void PauseAndResume()
	{
		Say("pause");
		Scene.Gm.Pause();
		Step(30);
		// timeScale is read while the game is paused.
		Show("paused 1 s (timeScale " + Time.timeScale + ")");
		Say("resume");
		Scene.Gm.Resume();
		Step(1);
		Show("resumed");
	}

	public static void Goblins()
	{
		Say("walk past the tip and the respawn point");
		WalkTo(Scene.RespawnPoint.position + new Vector3(0f, 0f, 1f));
		Say("walk into the zone before the goblins");
		WalkTo(Scene.GoblinWatchZone.transform.position);
		Step(30);
		foreach (MonsterSpawner ms in Scene.GoblinSpawners)
		{
			MonsterController mc = Scene.Gm.Enemies.Find(e => e.Spawner == ms);
			Say(ms.name + ": " + ms.GetState() + (mc == null ? "" : ", " + mc.name + " " + Arena.State(mc) + " at " + mc.CachedTransform.position));
		}
		Say("walk into the goblins' zone");
		// The walk ends at about z 21.5, and twelve 0.2-unit steps then carry the player to about
		// z 23.9, inside the zone that spans z 22 to 28. Each change in the enemy count is printed
		// with its frame.
		WalkTo(Scene.Goblins.transform.position + new Vector3(0f, 0f, -3.5f));
		int seen = 0;
		for (int i = 0; i < 12; i++)
		{
			LocalPlayer.CachedTransform.position += new Vector3(0f, 0f, 0.2f);
			Step(1);
			if (Scene.Gm.Enemies.Count != seen)
			{
				seen = Scene.Gm.Enemies.Count;
				Say("frame " + Time.frameCount + ": " + seen + " goblin(s) out");
			}
		}
		Step(20);
		Say("ask for the way while the goblins target the player");
		// The way is asked for while the goblins are out.
		Scene.Gm.ShowMeTheWay(Scene.Destination);
		Say("fight the goblins");
		Fight(mc => Of(mc, Scene.Goblins));
		// One second passes before the status line is printed.
		Step(60);
		Show("goblins cleared");
		Say("pick up the goblins' drops");
		PickUpDrops();
	}

	public static void BoxAndAllies()
	{
		Say("open the treasure box");
		WalkTo(Scene.BoxZone.transform.position);
		Step(2);
		// This picks up whatever the opened box dropped.
		PickUpDrops();
		Say("pick the companion at the tombstone");
		WalkTo(Scene.PickerZone.transform.position);
		Step(5);
		Say("walk past the allies");
		WalkTo(Scene.AllyZone.transform.position);
		Step(5);
		// Every MonsterController on the blue team is listed as an ally, whichever spawner made
		// it.
		foreach (MonsterController mc in UnityEngine.Object.FindObjectsOfType<MonsterController>())
		{
			if (mc.TeamType == TeamType.Blue)
			{
				Say("ally " + mc.name + " (" + mc.GetType().Name + ", spawned by " + mc.Spawner.GetType().Name + "), team " + mc.TeamType);
			}
		}
		Say("meet the rival behind the picker");
		WalkTo(Scene.RivalZone.transform.position);
		Step(5);
		foreach (MonsterController mc in Scene.Gm.Enemies)
		{
			if (mc.Spawner == Scene.Rival)
			{
				Say("rival " + mc.name + " team " + mc.TeamType + ", mother tribe " + Scene.Rivals.Tribe);
			}
		}
		Fight(mc => mc.Spawner == Scene.Rival);
		Step(60);
		Say("walk by the stones");
		WalkTo(Scene.Barrel.transform.position);
		Step(2);
		// The spawned copies are found by their instantiated names.
		GameObject stone = GameObject.Find("SealStone(Clone)");
		GameObject barrel = GameObject.Find("Barrel(Clone)");
		Say("seal stone out: " + (stone != null) + ", barrel out: " + (barrel != null));
		Say("break the seal stone and the barrel");
		Break(stone.GetComponent<MoveController>());
		Break(barrel.GetComponent<MoveController>());
		Step(40);
		// IsEnd tells whether the stones' mother finished after both objects broke.
		Say("stones' mother ended: " + Scene.Stones.IsEnd);
	}

	public static void CutScenes()
	{
		GameMgr gm = Scene.Gm;
		GameObject flock = UnityEngine.Object.FindObjectOfType<FlockController>().gameObject;
		Say("watch the middle cut scene");
		// Only this call passes a receiver callback.
		gm.StartCutScene(1, () => Say("cut scene receiver called"));
		Say("during the cut scene: suspended " + gm.IsSuspend + ", flock active " + flock.activeSelf);
		// This is asked while the middle scene plays, and the return value is printed.
		Say("ask for another cut scene while it plays: " + gm.StartCutScene(2, null));
		// Seventy frames is 2.33 s, which is longer than the scene's 2 s.
		Step(70);
		Say("after it: flock active " + flock.activeSelf + ", middle scene kept " + (Scene.CutScenes[1] != null));
		Say("start the opening cut scene and skip it");
		gm.StartCutScene(0, null);
		Step(5);
		gm.SkipCutScene();
		Step(2);
		// Index 3 is one past the three scenes that were built.
		Say("opening scene destroyed " + (Scene.CutScenes[0] == null) + "; cut scene index 3 accepted: " + gm.StartCutScene(3, null));
	}

	public static void DeathAndRevive()
	{
		Say("fall into the death zone");
		WalkTo(Scene.DeathPoint.position);
		// Ninety frames, three seconds, cover the 30-frame delay before revive is pressed.
		Step(90);
		Show("after the revive");
	}

	public static void DoorAndWave()
	{
		Say("walk through the skeletons' zone twice");
		WalkTo(Scene.WaveZone.transform.position);
		// The zone is 4 wide, so stepping back 4 units leaves it and walking back in enters it a
		// second time.
		WalkTo(Scene.WaveZone.transform.position + new Vector3(0f, 0f, -4f));
		WalkTo(Scene.WaveZone.transform.position);
		Step(5);
		List<MonsterController> skeletons = Scene.Gm.Enemies.FindAll(mc => Of(mc, Scene.Wave));
		Say(skeletons.Count + " skeleton(s) out, player HP " + LocalPlayer.HP.health);
		Step(60);
		Say("after 2 s among them: player HP " + LocalPlayer.HP.health);
		Fight(mc => Of(mc, Scene.Wave));
		foreach (MonsterController mc in skeletons)
		{
			Say(mc.name + " alive " + mc.HP.IsAlive + ", state " + Arena.State(mc) + ", spawner " + mc.Spawner.name + " of " + mc.Spawner.GetComponentInParent<Mother>().name);
		}
		Say("walk up to the door");
		WalkTo(Scene.DoorZone.transform.position);
		Step(2);
		// The door counts as open when its collider is disabled.
		Say("door open: " + !Scene.Door.GetComponent<Collider>().enabled);
		WalkTo(Scene.Boss.transform.position + new Vector3(0f, 0f, -6f));
		Step(2);
		Say("door open behind the player: " + !Scene.Door.GetComponent<Collider>().enabled);
		// The door is reset after the check.
		Scene.Door.Reset();
	}

	public static void Boss()
	{
		Say("walk into the boss's zone");
		WalkTo(Scene.Boss.transform.position);
		Step(10);
		Show("boss out");
		Say("fight the boss group");
		// Up to 10 fights run, stopping once the boss mother has ended, and minions summoned
		// during a fight are caught by the next round.
		for (int i = 0; i < 10 && Scene.Boss.IsEnd == false; i++)
		{
			Fight(mc => Of(mc, Scene.Boss));
			Step(10);
		}
		Show("boss group done");
		Step(60);
		Show("1 s later");
		foreach (MonsterController mc in Scene.Gm.Enemies)
		{
			Say("enemy " + mc.name + " of tribe " + mc.Tribe + ": alive " + mc.HP.IsAlive + ", state " + Arena.State(mc));
		}
		QuestRecorder r = Scene.Gm.Recorder;
		// The recorder's totals are printed: time, deaths, revives, picked items and opened boxes.
		Say("record: " + r.PlaySecond.ToString("0.00") + " s, deaths " + r.DieCount + ", revives " + r.ReviveCount + ", items picked " + r.PickedItems.Count + ", boxes opened " + r.OpenBoxCount);
	}

	public static void Exit()
	{
		Say("confirm the result");
		// OnSuccess confirms the result before either exit.
		Scene.Gm.OnSuccess();
		Step(1);
		Say("player " + Arena.State(LocalPlayer) + ", process " + Scene.Gm.CurProcess);
		Say("exit the quest (retry)");
		// true asks for a retry, and the later call with no argument takes the other exit.
		// Scene.Gm is read after each exit, so the prints show the GameMgr that BuildQuest made
		// last.
		Scene.Gm.ExitQuest(true);
		Step(1);
		Say("quest " + Scene.Gm.questIndex + " loaded again, process " + Scene.Gm.CurProcess);
		Say("exit the quest (next quest)");
		Scene.Gm.ExitQuest();
		Step(1);
		Say("next quest index " + GameMgr.curQuestIndex + ", quest " + Scene.Gm.questIndex + " loaded, process " + Scene.Gm.CurProcess);
	}

	public static void PlayAll()
	{
		// The phases run in a fixed order, and each one walks on from where the one before left
		// the player, so reordering them changes the routes.
		Begin();
		PauseAndResume();
		Goblins();
		BoxAndAllies();
		CutScenes();
		DeathAndRevive();
		DoorAndWave();
		Boss();
		Exit();
	}
}
