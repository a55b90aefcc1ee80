/*
 * Plays the sample quest scene built by QuestCommand and checks GameMgr's flow from start through
 * pause, combat, death, cut scenes and success to the next quest. It also checks the rules of the
 * spawners, key mothers, box drops and BGMMgr. Load resets the engine loop, sets the level and an
 * optional scene change, captures Console.Out into output and loads scene 0, so most checks read
 * the game's console messages through Log. Dispose restores the console and the global GameCore
 * and Player state a quest leaves behind. Gm and S read the scene QuestCommand holds, so they
 * always refer to the latest Load.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ire;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The quest jobs through the sample quest scene of the `quest` command (QuestCommand's builder and play steps),
// then the rules of the spawners, GameMgr and BGMMgr.
[Collection("World")]
public class QuestTests : IDisposable
{
	/// <summary>
	/// The console writer in place when the test object is built, put back by Dispose.
	/// </summary>
	readonly TextWriter console = Console.Out;
	/// <summary>
	/// Collects everything written after Load. Tests clear its builder to check only messages
	/// written later.
	/// </summary>
	StringWriter output = new StringWriter();

	// the quest set the game as started from the title at some difficulty; other tests start without it
	public void Dispose()
	{
		Console.SetOut(console);
		GameCore.IsInitialized = false;
		Player.Instance.PlayRounds = 1;
	}

	static GameMgr Gm
	{
		get { return QuestCommand.Scene.Gm; }
	}

	static QuestCommand.QuestScene S
	{
		get { return QuestCommand.Scene; }
	}

	// a fresh world with the quest scene loaded at the given level; the console is captured
	void Load(int level = 1, Action<QuestCommand.QuestScene> adjust = null)
	{
		EngineLoop.Reset();
		QuestCommand.Setup(level);
		// Adjust is stored before the scene loads, which lets a test change scene objects before
		// GameMgr starts, as the unset spawner case needs.
		QuestCommand.Adjust = adjust;
		Console.SetOut(output);
		SceneManager.LoadScene(0);
		// Two steps let the scene finish starting, which leaves GameMgr in WaitStart.
		QuestCommand.Step(2);
	}

	string Log()
	{
		return output.ToString();
	}

	static int Count(string text, string part)
	{
		// Counts matches by splitting: n matches give n + 1 pieces, so "a x b x" split on "x"
		// gives 3 pieces and a count of 2.
		return text.Split(new[] { part }, StringSplitOptions.None).Length - 1;
	}

	static string State(MoveController mc)
	{
		return Animator.HashToName(mc.CharacterAnimation.animator.GetCurrentAnimatorStateInfo(0).fullPathHash);
	}

	static MonsterController Spawned(Spawner s)
	{
		// Looks through Enemies and then all monster controllers, so monsters outside the enemy
		// list are found too. Returns the first whose Spawner is s, or null.
		return Gm.Enemies.Concat(UnityEngine.Object.FindObjectsOfType<MonsterController>()).FirstOrDefault(mc => mc.Spawner == s);
	}

	static void EnterGoblins()
	{
		// Walking to the goblin group and stepping five frames gives its trigger zone time to
		// start the fight.
		QuestCommand.WalkTo(S.Goblins.transform.position);
		QuestCommand.Step(5);
	}

	[Fact]
	public void Q1_StartQuest_EquipsDefaultGear_ThenReusesEquippedGearAndLevel()
	{
		Load();

		Assert.Equal(GameMgr.GameProcess.WaitStart, Gm.CurProcess);
		Assert.Equal(2, SceneManager.sceneCount);
		// Default gear equips these seven items. Blade 30000 shows up in the player prefab's name
		// and as the Blade_30000 child.
		Assert.Equal(new[] { 30000, 60000, 65000, 55000, 70000, 75000, 25000 }, Player.Instance.InvenMgr.GetEquippedItems().Select(i => i.item_index));
		PlayerController player = Gm.LocalPlayer;
		Assert.Equal("Player_Blade(Clone)", player.name);
		Assert.Equal(0f, player.CachedTransform.position.y, 3);
		Assert.Contains("Blade_30000", player.GetComponentsInChildren<Transform>(true).Select(t => t.name));
		Assert.Equal("Base Layer.Encounter", State(player));
		Assert.Equal(Spawner.State.None, S.GoblinSpawners[0].GetState());
		Assert.Equal("BGM_Map_01", AudioController.GetCurrentMusic().audioID);
		Assert.Contains("Send_StartQuest quest=20001 level=1", Log());

		// EXP 1500 gives level 6 on the retry. ExitQuest(true) keeps quest index 1, and the player
		// spawner takes cape 25000 from the equipped gear.
		Player.Instance.EXP = 1500;
		Gm.ExitQuest(true);
		QuestCommand.Step(2);

		Assert.Equal(6, Gm.playerLevel);
		Assert.Equal(6, Gm.LocalPlayer.Level);
		Assert.Equal(25000, S.PlayerSpawner.cape);
		Assert.Equal(1, GameMgr.curQuestIndex);
	}

	[Fact]
	public void Q1_A_GameMgr_whose_spawner_field_is_unset_finds_the_scene_spawner_in_Awake()
	{
		// Clearing playerSpawner before the scene starts makes GameMgr find the scene's spawner
		// itself in Awake.
		Load(1, s => s.Gm.playerSpawner = null);

		Assert.Same(S.PlayerSpawner, Gm.playerSpawner);
		Assert.Equal(GameMgr.GameProcess.WaitStart, Gm.CurProcess);
		Assert.Equal(7, Player.Instance.InvenMgr.GetEquippedItems().Count());
		Assert.NotNull(S.CutScenes[0].transform.FindRecursively("Player").GetComponent<SetPlayerToActor>());
	}

	[Fact]
	public void A_cut_scene_actor_takes_the_player_even_when_the_weapon_is_not_in_the_item_data()
	{
		Load();
		// Weapon 99999 has no row in the item data. The actor is built inactive with both weapon
		// bones, then activated, and the log must not show a NullReferenceException.
		S.PlayerSpawner.weapon = 99999;
		GameObject actor = new GameObject("Player");
		actor.SetActive(false);
		actor.AddComponent<Animator>();
		new GameObject("Weapon_R").transform.parent = actor.transform;
		new GameObject("Weapon_L").transform.parent = actor.transform;
		actor.AddComponent<SetPlayerToActor>().Init(Gm);

		actor.SetActive(true);
		Assert.DoesNotContain("NullReferenceException", Log());
	}

	[Fact]
	public void Q2_PauseOnlyFromPlay_StopsTime_ResumeGoesBackToPlayOrWaitEnd_TipOnlyInFirstQuest()
	{
		Load();
		// Pause does nothing outside Play, so the process stays in WaitStart.
		Gm.Pause();
		Assert.Equal(GameMgr.GameProcess.WaitStart, Gm.CurProcess);

		// The first quest prints tutorial text 005 when play begins.
		QuestCommand.Begin();
		Assert.Equal(GameMgr.GameProcess.Play, Gm.CurProcess);
		Assert.Contains("Tutorial_Text_005", Log());
		Gm.Pause();
		// While paused, the time scale is 0 and PlayTime does not change over 30 steps. After
		// Resume, the next 30 steps add more than 0.9 s.
		float time = Gm.PlayTime;
		QuestCommand.Step(30);
		Assert.Equal(GameMgr.GameProcess.Pause, Gm.CurProcess);
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(time, Gm.PlayTime);
		Gm.Resume();
		QuestCommand.Step(30);
		Assert.Equal(GameMgr.GameProcess.Play, Gm.CurProcess);
		Assert.True(Gm.PlayTime > time + 0.9f);

		// With both key mothers dead the goal is met. Pause then leaves the time scale at 1, and
		// Resume goes to WaitEnd rather than Play.
		Gm.KeyMotherDie(S.Goblins);
		Gm.KeyMotherDie(S.Boss);
		Gm.Pause();
		Assert.Equal(1f, Time.timeScale);
		Gm.Resume();
		Assert.Equal(GameMgr.GameProcess.WaitEnd, Gm.CurProcess);

		Gm.ExitQuest();
		QuestCommand.Step(2);
		// Output is cleared so the check after OnStartPlay in quest 20002 sees only new messages.
		// No tip there means the tip belongs to the first quest only.
		output.GetStringBuilder().Clear();
		Gm.OnStartPlay();
		Assert.Equal(20002, Gm.questIndex);
		Assert.DoesNotContain("Tutorial_Text_005", Log());
	}

	[Fact]
	public void Q3_ShowTheWay_MovesRaisedAndPadded_ThenClears_SkippedWhileTargeted()
	{
		Load();
		QuestCommand.Begin();
		GameObject indicator = GameObject.Find("Indicator(Clone)");
		// 150 steps let the indicator run its path to the goal.
		QuestCommand.Step(150);

		// start, one corner and the goal give 3 points: the goal is repeated 0.1 higher as the 4th
		Assert.True(Vector3.Distance(S.Destination.position + new Vector3(0f, 3.1f, 0f), indicator.transform.position) < 0.001f);
		Assert.Contains("EndIndicator", Log());
		// A second ShowMeTheWay shows the indicator again. Once a goblin targets the player, the
		// call is ignored with a message, and the count stays at 2.
		Gm.ShowMeTheWay(S.Destination);
		Assert.Equal(2, Count(Log(), "ShowIndicator"));

		QuestCommand.Step(150);
		EnterGoblins();
		QuestCommand.Step(20);
		Gm.ShowMeTheWay(S.Destination);
		Assert.Equal(2, Count(Log(), "ShowIndicator"));
		Assert.Contains("ignore show me the way because player is targeted by Goblin", Log());
	}

	[Fact]
	public void Q4_TriggerZoneStartsTheGroup_LevelMonsters_SummonSpawnsAtTheBoss()
	{
		// At level 3 all four goblins come out as monster 1003.
		Load(3);
		QuestCommand.Begin();
		EnterGoblins();

		Assert.Equal(4, Gm.Enemies.Count);
		Assert.All(Gm.Enemies, mc => Assert.Equal(1003, mc.MonsterIndex));
		// the spawners were started four ways; the group's first fight brings the waiting and patrolling ones in
		Assert.Equal(new[] { Spawner.State.Attack, Spawner.State.Attack, Spawner.State.Encounter, Spawner.State.Attack }, S.GoblinSpawners.Select(s => s.GetState()));
		Assert.Contains("[Mother_Goblins] StartCombat", Log());

		Gm.CurProcess = GameMgr.GameProcess.Play;
		QuestCommand.WalkTo(S.Boss.transform.position);
		QuestCommand.Step(10);
		MonsterController dragon = Spawned(S.BossSpawner);
		MonsterController minion = Spawned(S.Minion);
		Assert.IsType<BossController>(dragon);
		// Reaching the boss makes its mother summon. The minion spawner switches to Encounter, and
		// the minion appears within 3 units of the dragon.
		Assert.Contains("[Mother_Boss] PlaySummon", Log());
		Assert.Equal(Spawner.State.Encounter, S.Minion.GetState());
		Assert.True(Vector3.Distance(minion.CachedTransform.position, dragon.CachedTransform.position) < 3f);
	}

	[Fact]
	public void Q8_EnemiesDieDropAndEnd_BossPartDrops()
	{
		Load();
		QuestCommand.Begin();
		QuestCommand.Goblins();

		// Killing the goblins drops items 30001 and 30002 and ends every goblin spawner and the
		// group, which leaves the boss mother as the only key mother.
		Assert.Equal(new[] { 30001, 30002 }, Gm.Recorder.PickedItems.Select(d => d.index).OrderBy(i => i));
		Assert.All(S.GoblinSpawners, s => Assert.Equal(Spawner.State.None, s.GetState()));
		Assert.True(S.Goblins.IsEnd);
		Assert.Single(Gm.Key_Mothers);

		QuestCommand.WalkTo(S.Boss.transform.position);
		QuestCommand.Step(10);
		MonsterController dragon = Spawned(S.BossSpawner);
		// A head part is hit at (1, 3, 92) to make the boss drop item 55001.
		BreakablePart head = new GameObject("Head").AddComponent<BreakablePart>();
		head.part = BodyParts.Head;
		head.transform.position = new Vector3(1f, 3f, 92f);
		dragon.OnPart_Hit(head);
		// the drop comes out where the part broke
		Assert.Contains("dropped at (1.0, 3.0, 92.0): 55001 x1", Log());
	}

	[Fact]
	public void Q9_AlliesJoinBlueWithBuff_RivalIsRedNightmare_SlotZeroRemovesTheSpawner()
	{
		// At level 2, companion 5002 and the NPC join the blue team, the actor spawner gives an
		// ActorController, and the rival group dies as Nightmare.
		Load(2);
		QuestCommand.Begin();
		QuestCommand.BoxAndAllies();

		ComradeController companion = (ComradeController)UnityEngine.Object.FindObjectsOfType<ComradeController>().First(c => c.Spawner == S.Companion);
		Assert.Equal(5002, companion.MonsterIndex);
		Assert.Equal(TeamType.Blue, companion.TeamType);
		ComradeController npc = UnityEngine.Object.FindObjectsOfType<ComradeController>().First(c => c.Spawner is NPCSpawner);
		Assert.Equal(TeamType.Blue, npc.TeamType);
		// NPC 5102's table buff AddDefense gives DefensePower 50
		Assert.Equal(npc.baseAbility.DefensePower + 50f, npc.GetDefensePower());
		Assert.IsType<ActorController>(UnityEngine.Object.FindObjectsOfType<MonsterController>().First(c => c.Spawner is ActorSpawner));
		Assert.Equal(Tribe.Nightmare, S.Rivals.Tribe);
		Assert.Contains("[Mother_Rivals] all spawners died, tribe Nightmare", Log());

		// Setting slot 0 of the companion list and the NPC list to 0 removes those spawners.
		// ActorSpawner is then the only ally spawner, and no companion picker exists.
		Load(1, s =>
		{
			s.Companion.companion[0] = 0;
			s.Allies.GetComponentInChildren<NPCSpawner>(true).npc[0] = 0;
		});
		Assert.Null(GameObject.Find("Picker_Companion"));
		Assert.Equal(new[] { "ActorSpawner" }, S.Allies.Spawners.Select(s => s.name));
	}

	[Fact]
	public void Q10_LevelObjects_BoxOpensOnce_TipOnce_Door_Tombstone_StonesReport_WaveOnlyInPlay()
	{
		Load();
		// OnAttack before Begin spawns nothing, because the wave spawner acts only in Play.
		S.WaveSpawner.OnAttack();
		QuestCommand.Step(2);
		Assert.Empty(Gm.Enemies);

		QuestCommand.Begin();
		S.WaveSpawner.OnAttack();
		QuestCommand.Step(2);
		Assert.Single(Gm.Enemies);
		Assert.Contains("[Mother_Wave] EndSpawner UnlimitedSpawner", Log());

		// Walking to the tip point twice, with a return to the respawn point in between, prints
		// tutorial text 010 only once.
		QuestCommand.WalkTo(S.RespawnPoint.position);
		QuestCommand.WalkTo(S.TipPoint.position - new Vector3(0f, 0f, 3f));
		QuestCommand.WalkTo(S.RespawnPoint.position);
		Assert.Equal(1, Count(Log(), "Tutorial_Text_010"));

		// Picking the box opens it once and drops at (-8, 0, 34) only once.
		QuestCommand.WalkTo(S.BoxZone.transform.position);
		S.Box.OnPicked();
		QuestCommand.Step(2);
		Assert.Equal(1, Gm.Recorder.OpenBoxCount);
		Assert.Equal(1, Count(Log(), "dropped at (-8.0, 0.0, 34.0)"));

		// OnOpen turns the door's collider off, and Reset turns it back on.
		S.Door.OnOpen();
		Assert.False(S.Door.GetComponent<Collider>().enabled);
		S.Door.Reset();
		Assert.True(S.Door.GetComponent<Collider>().enabled);

		// Attacks up to ten times from 1.2 units in front, stopping once the tombstone is hidden.
		// Useable brings it back at full HP.
		QuestCommand.WalkTo(S.Tombstone.transform.position - new Vector3(0f, 0f, 1.2f));
		for (int i = 0; i < 10 && S.Tombstone.gameObject.activeSelf; i++)
		{
			QuestCommand.Attack();
		}
		QuestCommand.Step(60);
		Assert.False(S.Tombstone.gameObject.activeSelf);
		S.Tombstone.Useable();
		Assert.True(S.Tombstone.gameObject.activeSelf);
		Assert.Equal(1f, S.Tombstone.HP.NormalizedHP);

		// Breaking the seal stone and the barrel ends both spawners of the stones group, logged as
		// 1 of 2 and 2 of 2.
		QuestCommand.WalkTo(S.Barrel.transform.position);
		QuestCommand.Break(GameObject.Find("SealStone(Clone)").GetComponent<SealStoneController>());
		QuestCommand.Break(GameObject.Find("Barrel(Clone)").GetComponent<BreakableController>());
		QuestCommand.Step(40);
		Assert.Contains("[Mother_Stones] EndSpawner SealStoneSpawner (1/2)", Log());
		Assert.Contains("[Mother_Stones] EndSpawner ObjectSpawner (2/2)", Log());
	}

	[Fact]
	public void Wave_monster_reports_to_its_spawner_and_its_attack_events_hit()
	{
		Load();
		QuestCommand.Begin();
		// Entering the wave zone must spawn a monster tied to WaveSpawner, and its attacks must
		// hurt the player within 60 steps.
		QuestCommand.WalkTo(S.WaveZone.transform.position);
		QuestCommand.Step(60);

		Assert.NotNull(Spawned(S.WaveSpawner));
		Assert.True(Gm.LocalPlayer.HP.NormalizedHP < 1f);
	}

	[Fact]
	public void Q11_DeathZoneKills_FailMusic_ReviveAtTheRespawnPointOnTheGround()
	{
		Load();
		QuestCommand.Begin();
		// The route passes the respawn point before the death zone. Dying there suspends the game
		// and switches to the ending music.
		QuestCommand.WalkTo(S.RespawnPoint.position + new Vector3(0f, 0f, 1f));
		QuestCommand.WalkTo(S.DeathPoint.position);
		QuestCommand.Step(20);
		Assert.False(Gm.LocalPlayer.HP.IsAlive);
		Assert.True(Gm.IsSuspend);
		Assert.Equal("BGM_Ending_01", AudioController.GetCurrentMusic().audioID);

		// After 70 steps the revive request comes before Send_PlayerDie, then the revive is sent.
		// The player stands at (0, 0, 10) with full HP, the map music is back, and one death and
		// one revive are recorded.
		QuestCommand.Step(70);
		string log = Log();
		Assert.True(log.IndexOf("revive requested") < log.IndexOf("Send_PlayerDie quest=20001 level=1"));
		Assert.Contains("Send_PlayerRevive quest=20001 level=1", log);
		Assert.Equal(new Vector3(0f, 0f, 10f), Gm.LocalPlayer.CachedTransform.position);
		Assert.Equal(1f, Gm.LocalPlayer.HP.NormalizedHP);
		Assert.Equal("BGM_Map_01", AudioController.GetCurrentMusic().audioID);
		Assert.Equal(1, Gm.Recorder.DieCount);
		Assert.Equal(1, Gm.Recorder.ReviveCount);
	}

	[Fact]
	public void Q12_CutScenes_OneAtATime_SkipEnds_StartAndEndScenesDestroyed_ReceiverOnce()
	{
		Load();
		QuestCommand.Begin();
		GameObject flock = UnityEngine.Object.FindObjectOfType<FlockController>().gameObject;
		int received = 0;

		// Scene 1 pauses the music and hides the flock, and scene 2 is refused while it runs.
		// After 70 steps scene 1 has ended: the receiver ran once, the flock is back and the music
		// unpaused.
		Assert.True(Gm.StartCutScene(1, () => received++));
		Assert.Equal("PauseMusic", AudioController.log.Last());
		Assert.False(flock.activeSelf);
		Assert.False(Gm.StartCutScene(2, null));
		QuestCommand.Step(70);
		Assert.Equal(1, received);
		Assert.True(flock.activeSelf);
		Assert.Equal("UnpauseMusic", AudioController.log.Last());
		Assert.False(S.CutScenes[1].gameObject.activeSelf);

		// Skipping scene 1 does not call the earlier receiver again. Skipping scene 2 destroys it
		// after a step while scene 1 is kept, scene 3 is refused, and the game is no longer
		// suspended.
		Assert.True(Gm.StartCutScene(1, null));
		Gm.SkipCutScene();
		Assert.Equal(1, received);
		Assert.True(Gm.StartCutScene(2, null));
		Gm.SkipCutScene();
		QuestCommand.Step(1);
		Assert.True(S.CutScenes[2] == null);
		Assert.True(S.CutScenes[1] != null);
		Assert.False(Gm.StartCutScene(3, null));
		Assert.False(Gm.IsSuspend);
	}

	[Fact]
	public void Q13_LastKeyEnemyDies_Success_ThenRetryOrNextQuest()
	{
		Load();
		QuestCommand.Begin();
		// Killing the goblins and then the boss meets the goal and leaves the process in WaitEnd.
		QuestCommand.Goblins();
		QuestCommand.Boss();

		string log = Log();
		Assert.Equal(GameMgr.GameProcess.WaitEnd, Gm.CurProcess);
		Assert.Contains("HUD top [Contents] Tutorial_Text_060", log);
		// The success event logs the key enemy's position, whose text ends in 0.0, 89.1).
		Assert.Contains("0.0, 89.1)", log.Substring(log.IndexOf("> success event, key enemy at")));
		Assert.Contains("Send_SuccessQuest quest=20001 level=1 playTime=", log);
		// The boss mother's all-died message must come before GameMgr ends the key mother.
		Assert.True(log.IndexOf("[Mother_Boss] all spawners died") < log.IndexOf("[GameMgr] End key mother"));
		Assert.Equal("BGM_Ending_01", AudioController.GetCurrentMusic().audioID);
		Gm.OnSuccess();
		QuestCommand.Step(1);
		Assert.Equal(GameMgr.GameProcess.End, Gm.CurProcess);
		Assert.Equal("Base Layer.Mission_Success", State(Gm.LocalPlayer));

		// ExitQuest(true) retries quest 1 as 20001. A plain ExitQuest moves on to quest 2, and
		// another one stays at 2 and logs LastQuest.
		Gm.ExitQuest(true);
		QuestCommand.Step(1);
		Assert.Equal(1, GameMgr.curQuestIndex);
		Assert.Equal(20001, Gm.questIndex);
		Gm.ExitQuest();
		QuestCommand.Step(1);
		Assert.Equal(2, GameMgr.curQuestIndex);
		Gm.ExitQuest();
		QuestCommand.Step(1);
		Assert.Equal(2, GameMgr.curQuestIndex);
		Assert.Contains("LastQuest", Log());
	}

	[Fact]
	public void SpawnerStates_RepeatIgnored_EndBlocks_EncounterNotSwitchedToAttack()
	{
		Load();
		QuestCommand.Begin();
		MonsterSpawner attack = S.GoblinSpawners[0], encounter = S.GoblinSpawners[2];

		// A second OnAttack on an attacking spawner is ignored, so only one goblin spawns.
		attack.OnAttack();
		attack.OnAttack();
		QuestCommand.Step(2);
		Assert.Single(Gm.Enemies);

		// Encounter is not switched to Attack or Wait. The refused change to Wait is logged, and
		// the state stays Encounter.
		encounter.OnEncounter();
		encounter.OnAttack();
		encounter.OnWait();
		Assert.Equal(Spawner.State.Encounter, encounter.GetState());
		Assert.Contains("Wrong state change: Encounter -> Wait", Log());

		MonsterSpawner ended = S.GoblinSpawners[3];
		// A spawner in End ignores attack, patrol and summon requests and spawns nothing.
		ended.SetState(Spawner.State.End);
		ended.OnAttack();
		ended.OnPatrol();
		ended.OnSummon(Vector3.one, "OnAttack");
		QuestCommand.Step(2);
		Assert.Equal(Spawner.State.End, ended.GetState());
		Assert.Null(Spawned(ended));
	}

	[Fact]
	public void SpawnQueue_MonsterComesAtTheNextSchedulerStep_NoneAfterTheGoal()
	{
		Load();
		QuestCommand.Begin();

		// OnAttack only queues the spawn, and the monster appears at the next scheduler step.
		S.GoblinSpawners[0].OnAttack();
		Assert.Empty(Gm.Enemies);
		QuestCommand.Step(1);
		Assert.Single(Gm.Enemies);

		// queued in Play, spawned after the goal was met: despawned at registration
		S.GoblinSpawners[1].OnAttack();
		Gm.CurProcess = GameMgr.GameProcess.WaitEnd;
		QuestCommand.Step(1);
		Assert.Single(Gm.Enemies);
		Assert.NotNull(Spawned(S.GoblinSpawners[1]));

		// With the process still in WaitEnd, OnAttack spawns nothing at all.
		S.GoblinSpawners[2].OnAttack();
		QuestCommand.Step(2);
		Assert.Null(Spawned(S.GoblinSpawners[2]));
	}

	[Fact]
	public void KeyMothers_SameTribeLeftKeepsEnemies_LastOneEndsTheQuest()
	{
		Load();
		QuestCommand.Begin();
		EnterGoblins();
		Mother other = new GameObject("Mother_OtherBeasts").AddComponent<Mother>();
		other.Tribe = Tribe.Beast;
		// Registering the same mother twice logs that it is already registered and adds it only
		// once.
		Gm.RegisterKeyMother(other);
		Gm.RegisterKeyMother(other);
		Assert.Contains("already registered mother name Mother_OtherBeasts", Log());

		// Three key mothers are registered: the goblins, the boss and other. With the goblins
		// gone, 2 remain, and KeyMotherEnd neither ends the quest nor puts the enemies into the
		// success pose.
		Gm.KeyMotherDie(S.Goblins);
		Gm.KeyMotherEnd();
		QuestCommand.Step(1);
		Assert.Equal(2, Gm.Key_Mothers.Count);
		Assert.DoesNotContain("End key mother", Log());
		Assert.All(Gm.Enemies, mc => Assert.NotEqual("Base Layer.Mission_Success", State(mc)));

		// Once other dies, the enemies switch to Mission_Success. A second death of other logs
		// that it is not registered.
		Gm.KeyMotherDie(other);
		QuestCommand.Step(1);
		Assert.All(Gm.Enemies, mc => Assert.Equal("Base Layer.Mission_Success", State(mc)));
		Gm.KeyMotherDie(other);
		Assert.Contains("not registered mother name Mother_OtherBeasts", Log());

		// The boss is the last key mother, so its death moves the process to WaitEnd. After
		// KeyMotherEnd and 40 steps, the normal quest success is logged.
		Gm.KeyMotherDie(S.Boss);
		Assert.Equal(GameMgr.GameProcess.WaitEnd, Gm.CurProcess);
		Gm.KeyMotherEnd();
		QuestCommand.Step(40);
		Assert.Contains("OnSuccessNormalQuest", Log());
	}

	[Fact]
	public void Respawn_OverGroundLiftsTheSpawner_WithoutGroundKeepsThePoint()
	{
		Load();
		// Over ground the spawner is placed 0.1 above it, so (2, 5, 40) becomes (2, 0.1, 40). At
		// (30, 5, 20) there is no ground, and the point and rotation are kept as given.
		Gm.SetRespawnPoint(new Vector3(2f, 5f, 40f), Quaternion.identity);
		Gm.MovePlayerSpanwerToRespawnPoint();
		Assert.Equal(new Vector3(2f, 0.1f, 40f), S.PlayerSpawner.transform.position);

		Quaternion turned = Quaternion.Euler(0f, 90f, 0f);
		Gm.SetRespawnPoint(new Vector3(30f, 5f, 20f), turned);
		Gm.MovePlayerSpanwerToRespawnPoint();
		Assert.Equal(new Vector3(30f, 5f, 20f), S.PlayerSpawner.transform.position);
		Assert.Equal(turned, S.PlayerSpawner.transform.rotation);
	}

	[Fact]
	public void BoxDrop_EmptyRollsAreSkipped()
	{
		// Box 501 is rolled 100 times. Rolls that land in no entry drop nothing, so 50 to 99 items
		// come out, each one among 501's rewards.
		Load(1, s => s.Box.dropItemTable[0] = new DropData { index = 501, count = 100 });
		QuestCommand.Begin();
		QuestCommand.WalkTo(S.BoxZone.transform.position);
		QuestCommand.Step(2);

		List<DropData> picked = Gm.Recorder.PickedItems;
		Assert.InRange(picked.Count, 50, 99);
		Assert.All(picked, d => Assert.Contains(d.index, new[] { 30002, 55001, 60001 }));
	}

	[Fact]
	public void Bgm_HighestPriorityPlays_StoppingItBringsBackTheNextHighest()
	{
		EngineLoop.Reset();
		BGMMgr bgm = new BGMMgr();
		GameObject a = new GameObject("a"), b = new GameObject("b"), c = new GameObject("c");

		// Three sources play at priorities 0, 1200 and 500, and Ending at 1200 wins. Source a also
		// requests Ending at 1200, so stopping b's Ending keeps it playing. Stopping a's falls
		// back to Boss at 500, then to Map at 0.
		bgm.PlayBGM(a, "Map", 0);
		bgm.PlayBGM(b, "Ending", 1200);
		bgm.PlayBGM(c, "Boss", 500);
		Assert.Equal("Ending", AudioController.GetCurrentMusic().audioID);

		bgm.PlayBGM(a, "Ending", 1200);
		bgm.StopBGM(b, "Ending");
		Assert.Equal("Ending", AudioController.GetCurrentMusic().audioID);
		bgm.StopBGM(a, "Ending");
		Assert.Equal("Boss", AudioController.GetCurrentMusic().audioID);
		bgm.StopBGM(c, "Boss");
		Assert.Equal("Map", AudioController.GetCurrentMusic().audioID);
	}
}
