/*
 * Drives the game's combat code frame by frame and checks health, animation states, gauges and
 * spawner callbacks against numbers worked out from the goblin's stats. Every test first calls
 * Fresh, which resets the engine loop, the pools and the host and registers the prefabs, because
 * all tests share one static world; the World collection keeps xUnit from running them in
 * parallel. Hit applies a single affect tick at once, while AddAffect and CreateAction leave the
 * work to the characters, which act only when EngineLoop.Step or Run advances frames. Damage wraps
 * Hit and restores health, so most expected values are the goblin's 1000 starting health minus
 * multiples of the base 180-point hit.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Ire;
using UnityEngine;
using Xunit;

// Combat through the game's own code: characters built from the placeholder prefabs, actions fired by animation
// events or created from action records, affects applied by the characters every frame.
[Collection("World")]
public class CombatTests
{
	/// <summary>
	/// One engine step at 30 frames a second; Run(n, Frame) covers n/30 s, so Run(30) is one second
	/// and Run(295) is about 9.83 s.
	/// </summary>
	const float Frame = 1f / 30f;

	// counts how often the character is told that rage stopped
	public class CountingAnimation : DefaultCharacterAnimation
	{
		public int stopRage;

		/// <summary>
		/// The base StopRage is not called, so the only effect is the count, which lets the rage
		/// test see whether a second stop ever arrives.
		/// </summary>
		public override void StopRage()
		{
			stopRage++;
		}
	}

	// records what a spawner hears from its character
	public class SpySpawner : Spawner
	{
		public List<string> heard = new List<string>();

		/// <summary>
		/// Never spawns anything; the test hands the spawner to a goblin that already exists.
		/// </summary>
		public override GameObject Spawn()
		{
			return null;
		}

		public override void OnSpawnedDie()
		{
			heard.Add("die");
		}

		public override void OnSpawnedEnd()
		{
			heard.Add("end");
		}

		/// <summary>
		/// Records the health left after the hit, so a killing blow shows up as "damage 0".
		/// </summary>
		public override void OnDamage(float remain_hp)
		{
			heard.Add("damage " + remain_hp);
		}
	}

	internal static void Fresh()
	{
		EngineLoop.Reset();
		Pools.Destroy();
		Host.Setup();
		Prefabs.Register();
	}

	// a goblin (attack 200, defence 100, level 10, stability 100, groggy 1000) of the given team
	internal static MonsterController Goblin(Vector3 pos, float yaw, TeamType team)
	{
		// Yaw 180 turns a goblin placed further along z to face one at the origin; guard, parry
		// and back-attack checks depend on this facing.
		GameObject go = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Monster/Goblin"), pos, Quaternion.Euler(0f, yaw, 0f));
		go.SetActive(true);
		MonsterController mc = go.GetComponent<MonsterController>();
		mc.TeamType = team;
		return mc;
	}

	static SDataAffect DamageData(int attackRate)
	{
		// Rates are scaled so that 10000 is 100% (see the element case), and with NumDot 1 the
		// affect makes a single tick.
		return new SDataAffect { Name = "Test", Type = AffectType.Damage, AttackRate = attackRate, NumDot = 1 };
	}

	// one tick of a damage affect, pushing from the attacker toward the target
	static Affect_Damage Hit(MoveController from, MoveController to, SDataAffect data)
	{
		Affect_Damage affect = new Affect_Damage();
		// The push direction runs from attacker to target and is not normalised. Apply runs the
		// tick at once instead of waiting for the target's per-frame affect update, so results can
		// be asserted on the next line.
		affect.Init(from, to, ActionType.Body, data, to.CachedTransform.position - from.CachedTransform.position);
		affect.Apply();
		return affect;
	}

	static float Damage(MoveController from, MoveController to, SDataAffect data)
	{
		float before = to.HP.health;
		Hit(from, to, data);
		float taken = before - to.HP.health;
		// Restores the target after measuring, so consecutive Damage calls each start from full
		// health: 1000 before and 820 after returns 180.
		to.HP.Reset();
		return taken;
	}

	static string State(MoveController mc)
	{
		return MecanimStates.GetStateName(mc.CharacterAnimation.GetCurrentStateNameHash());
	}

	static SDataAction ActionData(ActionType type, Target target, int numDot, float holdTime)
	{
		// The action applies the goblin's Bite affect, which takes 180 from a goblin (see Q6), so
		// each hit in the action tests lowers health by 180.
		return new SDataAction { Key = "Goblin", Name = "Test" + type, Type = type, Target = target, AffectName = "Bite", NumDot = numDot, HoldTime = holdTime };
	}

	[Fact]
	public void Q5_attack_state_event_fires_an_action_that_hits_the_victim_once()
	{
		Fresh();
		MonsterController attacker = Goblin(Vector3.zero, 0f, TeamType.Red);
		MonsterController victim = Goblin(new Vector3(0f, 0f, 1.5f), 180f, TeamType.Blue);
		MonsterController ally = Goblin(new Vector3(0.5f, 0f, 1f), 0f, TeamType.Red);
		// Points the event manager at the attacker's event data, so the Attack state's event can
		// fire and create the action.
		MecanimEventManager.SetEventDataSource(attacker.mecanimEventData);

		attacker.CharacterAnimation.PlayAnimation("Attack");
		// After 8 frames (about 0.27 s) the event has not fired yet; by frame 14 (about 0.47 s) it
		// has fired and hit once.
		EngineLoop.Run(8, Frame);
		Assert.Equal(1000f, victim.HP.health);
		EngineLoop.Run(6, Frame);
		// Attack01 -> Bite: 200 attack, the defence rate clamped up to 0.1
		Assert.Equal(820f, victim.HP.health);
		Assert.Single(UnityEngine.Object.FindObjectsOfType<OneAction>());
		// Twenty more frames bring no second hit, and the ally standing near the victim is
		// untouched because it is on the attacker's Red team.
		EngineLoop.Run(20, Frame);
		Assert.Equal(820f, victim.HP.health);
		Assert.Equal(1000f, ally.HP.health);
		Assert.Equal(1000f, attacker.HP.health);
		// the state ends, the animation goes back to Idle and the One action goes with it
		EngineLoop.Run(10, Frame);
		Assert.Equal("Base Layer.Idle", State(attacker));
		Assert.Empty(UnityEngine.Object.FindObjectsOfType<OneAction>());
	}

	[Fact]
	public void Q6_damage_lowers_hp_and_a_buff_is_added_then_taken_back()
	{
		Fresh();
		MonsterController a = Goblin(Vector3.zero, 0f, TeamType.Red);
		MonsterController b = Goblin(new Vector3(0f, 0f, 1.5f), 180f, TeamType.Blue);
		// Bite taken from the monster affect data: 1000 - 180 = 820.
		Hit(a, b, SystemDataMgr.Instance.MonsterAffectMgr.Find("Bite"));
		Assert.Equal(820f, b.HP.health);

		Affect_PowerUp up = new Affect_PowerUp();
		up.Init(b, b, ActionType.Sticky, SystemDataMgr.Instance.PlayerAffectMgr.Find("PowerUp"), Vector3.zero);
		// Added to the target rather than applied, so the buff starts on the next frame step; 240
		// is 20% above the goblin's 200.
		b.AddAffect(up);
		EngineLoop.Step(Frame);
		Assert.Equal(240f, b.GetAttackPower(), 3);
		EngineLoop.Run(295, Frame);
		Assert.Equal(240f, b.GetAttackPower(), 3);
		// After 296 frames (about 9.87 s) the buff still holds; by frame 306 (about 10.2 s) attack
		// power is back to 200.
		EngineLoop.Run(10, Frame);
		Assert.Equal(200f, b.GetAttackPower(), 3);
	}

	[Fact]
	public void Q7_groggy_only_past_the_maximum_shows_parts_and_ends_after_its_hold_time()
	{
		Fresh();
		MonsterController a = Goblin(Vector3.zero, 0f, TeamType.Red);
		MonsterController b = Goblin(new Vector3(0f, 0f, 1.5f), 180f, TeamType.Red);
		GameObject horn = new GameObject("Horn");
		horn.transform.parent = b.transform;
		horn.AddComponent<BoxCollider>();
		BreakablePart part = horn.AddComponent<BreakablePart>();
		part.part = BodyParts.Head;
		b.maxGroggy = 180f;
		// Called again after maxGroggy changes, so the status is set up with the new maximum of
		// 180; the stability test does the same.
		b.OnSpawned();

		Hit(a, b, DamageData(10000));
		Assert.False(b.Status.IsGroggy);
		// The first hit does not take the groggy gauge past 180; the second one does, so the
		// goblin turns groggy.
		Hit(a, b, DamageData(10000));
		Assert.True(b.Status.IsGroggy);
		// The breakable part is switched on in the next frame, not during the hit.
		EngineLoop.Step(Frame);
		Assert.True(part.IsOn);
		Assert.True(part.IsHostile);
		// groggy targets take no groggy damage and no hit step
		Hit(a, b, new SDataAffect { Name = "Strong", Type = AffectType.Damage, AttackRate = 10000, NumDot = 1, Force = 500, Hitanistep = 3 });
		Assert.Equal("Base Layer.Idle", State(b));
		// 96 frames in all (3.2 s) are enough for groggy to end, and the part is switched off with
		// it.
		EngineLoop.Run(95, Frame);
		Assert.False(b.Status.IsGroggy);
		Assert.False(part.IsOn);
	}

	[Fact]
	public void A_dying_monster_tells_its_spawner_die_then_end_after_the_death_animation()
	{
		Fresh();
		MonsterController a = Goblin(Vector3.zero, 0f, TeamType.Red);
		MonsterController b = Goblin(new Vector3(0f, 0f, 1.5f), 180f, TeamType.Blue);
		SpySpawner spy = new GameObject("Spawner").AddComponent<SpySpawner>();
		b.Spawner = spy;

		// Rate 100000 is ten times the base hit, 1800 against 1000 health, so the goblin dies from
		// a single tick.
		Hit(a, b, DamageData(100000));
		Assert.False(b.HP.IsAlive);
		Assert.Equal(new[] { "damage 0", "die" }, spy.heard);
		Assert.Equal("Base Layer.Die", State(b));
		// A hit on the dead goblin adds nothing: after 20 more frames the spawner has still heard
		// only two calls.
		Hit(a, b, DamageData(100000));
		EngineLoop.Run(20, Frame);
		Assert.Equal(2, spy.heard.Count);
		// "end" arrives between about 0.67 s and 1.33 s after death, when the death animation
		// finishes.
		EngineLoop.Run(20, Frame);
		Assert.Equal(new[] { "damage 0", "die", "end" }, spy.heard);
	}

	[Fact]
	public void A_dying_object_with_an_Explosive_explodes_the_way_it_was_destroyed()
	{
		Fresh();
		MonsterController attacker = Goblin(Vector3.zero, 0f, TeamType.Red);
		Func<Explosive> barrel = () =>
		{
			GameObject go = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Monster/Goblin"));
			// Both components are added to a fresh goblin copy before it is activated.
			go.AddComponent<Exploder.ExploderObject>();
			Explosive explosive = go.AddComponent<Explosive>();
			go.SetActive(true);
			return explosive;
		};

		Explosive cut = barrel();
		SDataAffect data = DamageData(100000);
		data.DestructionType = DestructionType.Cut;
		Hit(attacker, cut.GetComponent<MoveController>(), data);
		// The fragment count the exploder is given shows which way the object was destroyed:
		// cutFragments after a cut hit, blastFragments after a fall.
		Assert.Equal(cut.cutFragments, cut.GetComponent<Exploder.ExploderObject>().TargetFragments);

		Explosive fallen = barrel();
		Affect_Fall fall = new Affect_Fall();
		fall.Init(attacker, fallen.GetComponent<MoveController>(), ActionType.None, new SDataAffect { Type = AffectType.Fall, NumDot = 1 }, Vector3.zero);
		fall.Apply();
		Assert.Equal(fallen.blastFragments, fallen.GetComponent<Exploder.ExploderObject>().TargetFragments);
	}

	[Fact]
	public void Damage_formula_level_bands_defence_clamps_and_element()
	{
		Fresh();
		MonsterController a = Goblin(Vector3.zero, 0f, TeamType.Red);
		MonsterController b = Goblin(new Vector3(0f, 0f, 1.5f), 180f, TeamType.Blue);
		// level 10, defence 100: rate 0.066 clamped up to 0.1
		Assert.Equal(180f, Damage(a, b, DamageData(10000)));
		// huge defence: clamped down to 0.95
		b.Ability.DefensePower = 100000f;
		// 200 × (1 - 0.95) = 10.
		Assert.Equal(10f, Damage(a, b, DamageData(10000)));
		// level 400 uses the other formula: 10000 * 0.75 / (25 * 400 + 10000) = 0.375
		a.level = 400;
		b.Ability.DefensePower = 10000f;
		// 200 × (1 - 0.375) = 125.
		Assert.Equal(125f, Damage(a, b, DamageData(10000)));
		// element: power 100 at rate 100%, fire resist 0 clamped to 0.1, added to the physical part
		a.elementType = ElementType.Fire;
		a.Ability.ElementPower = 100f;
		SDataAffect element = DamageData(10000);
		element.ElementRate = 10000;
		// 125 physical + 100 × (1 - 0.1) = 90 element, giving 215.
		Assert.Equal(215f, Damage(a, b, element));
		// from level 400 the resist rate tops out below 0.75: 1e6 * 0.75 / (10000 + 1e6) = 0.7426
		b.Ability.FireResist = 1000000f;
		// 125 + 100 × (1 - 0.7426) ≈ 150.7, asserted as 150, so the fraction is dropped.
		Assert.Equal(150f, Damage(a, b, element));
	}

	[Fact]
	public void Damage_critical_super_combo_and_weak_multiply()
	{
		Fresh();
		MonsterController a = Goblin(Vector3.zero, 0f, TeamType.Red);
		MonsterController b = Goblin(new Vector3(0f, 0f, 1.5f), 180f, TeamType.Blue);
		// Rate 10000 makes every hit critical; 234 is 180 × 1.3.
		a.Ability.CriticalRate = 10000f;
		Affect_Damage crit = Hit(a, b, DamageData(10000));
		Assert.True(crit.IsCritical());
		Assert.Equal(234f, 1000f - b.HP.health);
		b.HP.Reset();
		a.Ability.CriticalRate = 0f;

		a.Status.SetSuperComboGauge(1f);
		Assert.True(a.StartSuperCombo());
		SDataAffect forced = DamageData(10000);
		forced.Force = 10;
		Affect_Damage super = Hit(a, b, forced);
		Assert.True(super.IsSuperCombo());
		// 270 is 180 × 1.5, and stability damage 90 is three times the 30 this hit gives outside a
		// super combo (attacker force 20 + affect force 10).
		Assert.Equal(270f, 1000f - b.HP.health);
		Assert.Equal(90f, super.GetStabilityDamage());
		b.HP.Reset();
		// After 305 frames (about 10.2 s) the super combo is over and its gauge is drained to
		// about zero.
		EngineLoop.Run(305, Frame);
		Assert.False(a.IsSuperCombo());
		Assert.InRange(a.SuperComboGauge, 0f, 0.01f);

		// weak: abnormal damage fills b's Weak gauge (500 of 1000 a hit); the second hit activates the
		// attacker's "Weak" affect: b loses 20% attack and takes 20% more damage until it ends
		a.abnormalType = AbnormalType.Weak;
		a.Ability.AbnormalPower = 500f;
		SDataAffect abnormal = DamageData(10000);
		abnormal.AbnormalRate = 10000;
		Hit(a, b, abnormal);
		Assert.False(b.Status.IsAbnormalActivate(AbnormalType.Weak));
		Hit(a, b, abnormal);
		Assert.True(b.Status.IsAbnormalActivate(AbnormalType.Weak));
		EngineLoop.Step(Frame);
		Assert.Equal(160f, b.GetAttackPower(), 3);
		// With no abnormal type set, the next hit adds nothing to the Weak gauge and only measures
		// damage under Weak: 180 × 1.2 = 216.
		a.abnormalType = AbnormalType.None;
		Assert.Equal(216f, Damage(a, b, DamageData(10000)));
		// About 5.2 s later Weak has ended, and both attack power and damage are back to normal.
		EngineLoop.Run(155, Frame);
		Assert.False(b.Status.IsAbnormalActivate(AbnormalType.Weak));
		Assert.Equal(200f, b.GetAttackPower(), 3);
		Assert.Equal(180f, Damage(a, b, DamageData(10000)));
	}

	[Fact]
	public void Damage_guard_levels_set_intensity_and_super_combo_gauge_gain()
	{
		Fresh();
		MonsterController a = Goblin(Vector3.zero, 0f, TeamType.Red);
		MonsterController b = Goblin(new Vector3(0f, 0f, 1.5f), 180f, TeamType.Blue);
		b.guardLevel = 1;
		// b faces a and holds the Guard command, so defensible hits from the front are guarded.
		b.CharacterAnimation.SetCommand(Vector3.zero, Command.Guard);
		// guard level = GuardAttackLevel - 1: damage share and gauge gain per level
		int[] attackLevels = { 1, 2, 3, 5, 12 };
		// Shares of the unguarded 180: 0%, 5%, 10%, 20% and 50%.
		float[] damage = { 0f, 9f, 18f, 36f, 90f };
		float[] gauge = { 3f, 5f, 7f, 10f, 15f };
		for (int i = 0; i < attackLevels.Length; i++)
		{
			// Cleared each round so that the gauge measures the gain from this one hit only.
			b.Status.ClearSuperComboGauge();
			SDataAffect data = DamageData(10000);
			data.Defensible = true;
			data.GuardAttackLevel = attackLevels[i];
			Affect_Damage affect = Hit(a, b, data);
			Assert.True(affect.IsGuarded());
			Assert.Equal(damage[i], 1000f - b.HP.health);
			// The gauge is a 0–1 fraction, so 3 in the table means 0.03.
			Assert.Equal(gauge[i] / 100f, b.SuperComboGauge, 4);
			b.HP.Reset();
		}
		// an attack from behind is not guarded; neither is one that is not defensible
		SDataAffect strong = DamageData(10000);
		strong.Defensible = true;
		strong.GuardAttackLevel = 1;
		// Identity rotation turns b toward +z, away from a at the origin, so the hit comes from
		// behind and does the full 180.
		b.CachedTransform.rotation = Quaternion.identity;
		Assert.False(Hit(a, b, strong).IsGuarded());
		Assert.Equal(180f, 1000f - b.HP.health);
	}

	[Fact]
	public void Damage_optimal_distance_bands()
	{
		Fresh();
		MonsterController a = Goblin(Vector3.zero, 0f, TeamType.Red);
		MonsterController b = Goblin(new Vector3(0f, 0f, 4f), 180f, TeamType.Blue);
		SDataAffect data = DamageData(10000);
		data.OptimalDistance = 3f;
		// distance between the bodies = centre distance - both radii (0.5 each)
		float[] z = { 4f, 4.7f, 5.2f, 5.7f, 6.2f, 7.5f, 1f };
		float[] expected = { 180f, 162f, 144f, 126f, 108f, 90f, 90f };
		for (int i = 0; i < z.Length; i++)
		{
			b.CachedTransform.position = new Vector3(0f, 0f, z[i]);
			Assert.Equal(expected[i], Damage(a, b, data));
		}
	}

	[Fact]
	public void Parry_and_invincibility_evade_single_hits_but_not_dots()
	{
		Fresh();
		MonsterController a = Goblin(Vector3.zero, 0f, TeamType.Red);
		MonsterController b = Goblin(new Vector3(0f, 0f, 1.5f), 180f, TeamType.Blue);
		SDataAffect parryable = DamageData(10000);
		parryable.Parryable = true;
		// With parry at 1, a parryable hit from the front does no damage and puts b in the
		// Parry_Attack state.
		b.Ability.Parry = 1f;
		Assert.Equal(0f, Damage(a, b, parryable));
		Assert.Equal("Base Layer.Parry_Attack", State(b));
		// from behind the parry does not work
		b.CachedTransform.rotation = Quaternion.identity;
		Assert.Equal(180f, Damage(a, b, parryable));

		// During invincibility a single hit is evaded, but a dot tick (NumDot 2) still does its
		// 180.
		b.Invincible(1f);
		Affect_Damage evaded = Hit(a, b, DamageData(10000));
		Assert.True(evaded.IsEvaded());
		Assert.Equal(1000f, b.HP.health);
		SDataAffect dot = DamageData(10000);
		dot.NumDot = 2;
		dot.HoldTime = 1f;
		Assert.Equal(180f, Damage(a, b, dot));
		// 35 frames (about 1.17 s) outlast the 1 s of invincibility, so an ordinary hit lands
		// again.
		EngineLoop.Run(35, Frame);
		Assert.Equal(180f, Damage(a, b, DamageData(10000)));
	}

	[Fact]
	public void Dot_affect_ticks_spread_over_its_hold_time_then_stops()
	{
		Fresh();
		MonsterController a = Goblin(Vector3.zero, 0f, TeamType.Red);
		MonsterController b = Goblin(new Vector3(0f, 0f, 1.5f), 180f, TeamType.Blue);
		SDataAffect dot = DamageData(10000);
		dot.NumDot = 3;
		dot.HoldTime = 1.5f;
		Affect_Damage affect = new Affect_Damage();
		// Three ticks over 1.5 s: one on the first frame, one between frames 15 and 18, one by
		// frame 38, for 3 × 180 = 540 in all; 60 more frames add none.
		affect.Init(a, b, ActionType.Dot, dot, Vector3.forward);
		b.AddAffect(affect);
		EngineLoop.Step(Frame);
		Assert.Equal(820f, b.HP.health);
		EngineLoop.Run(14, Frame);
		Assert.Equal(820f, b.HP.health);
		EngineLoop.Run(3, Frame);
		Assert.Equal(640f, b.HP.health);
		EngineLoop.Run(20, Frame);
		Assert.Equal(460f, b.HP.health);
		EngineLoop.Run(60, Frame);
		Assert.Equal(460f, b.HP.health);
	}

	[Fact]
	public void Stability_breaks_into_hit_steps_one_to_three_with_their_residue()
	{
		Fresh();
		MonsterController a = Goblin(Vector3.zero, 0f, TeamType.Red);
		MonsterController b = Goblin(new Vector3(0f, 0f, 1.5f), 180f, TeamType.Blue);
		b.maxStability = 30f;
		b.OnSpawned();
		// force 20 (attacker) + affect force: below the maximum there is no reaction
		SDataAffect light = DamageData(100);
		light.Force = 1;
		Hit(a, b, light);
		// 20 + 1 = 21 stays below the maximum of 30.
		Assert.Equal(21f, b.Status.stability);
		Assert.Equal("Base Layer.Idle", State(b));
		// Each hit below adds 40 (20 + 20), more than the maximum of 30 from any residue, so every
		// one breaks; 12 and 6 are 40% and 20% of 30.
		float[] residue = { 12f, 6f, 0f };
		for (int step = 1; step <= 3; step++)
		{
			SDataAffect data = DamageData(100);
			data.Force = 20;
			data.Hitanistep = step;
			Hit(a, b, data);
			Assert.Equal(residue[step - 1], b.Status.stability, 3);
			Assert.Equal("Base Layer.Hit.Hit" + step, State(b));
		}
	}

	[Fact]
	public void Stamina_spent_below_zero_exhausts_and_recovers_after_the_delay()
	{
		Fresh();
		MonsterController b = Goblin(Vector3.zero, 0f, TeamType.Blue);
		Stamina st = b.GetComponent<Stamina>();
		// Spending 1200 from 1000 drops stamina to -200 and exhausts it; while exhausted, further
		// spends fail and not even zero counts as enough.
		Assert.True(st.Resume(1200f));
		Assert.True(st.IsExhausted());
		Assert.False(st.Resume(10f));
		Assert.False(st.IsEnough(0f));
		EngineLoop.Run(2, Frame);
		Assert.Equal(-200f, st.stamina);
		// recovery starts 0.1 s after the spend, 1000 a second while idle
		EngineLoop.Run(10, Frame);
		// Twelve frames are 0.4 s; after the 0.1 s delay, 0.3 s at 1000 a second gives about 100,
		// and the range allows for frame rounding.
		Assert.InRange(st.stamina, 50f, 200f);
		Assert.True(st.IsExhausted());
		EngineLoop.Run(20, Frame);
		// By 32 frames (about 1.07 s) recovery has reached roughly 770, and the exhaustion is
		// gone.
		Assert.False(st.IsExhausted());
		// no recovery while attacking (relax 0)
		b.CharacterAnimation.PlayAnimation("Attack");
		float held = st.stamina;
		EngineLoop.Run(10, Frame);
		Assert.Equal(held, st.stamina);
		EngineLoop.Run(60, Frame);
		// After the attack ends recovery resumes, and stamina stops at its maximum of 1000.
		Assert.Equal(1000f, st.stamina);
	}

	[Fact]
	public void Rage_drains_only_while_raging_and_stops_once()
	{
		Fresh();
		GameObject go = Prefabs.Character<PlayerController, CountingAnimation>("Raging", "Blade", TeamType.Blue, "Player", new Transform[0]);
		go.SetActive(true);
		PlayerController p = go.GetComponent<PlayerController>();
		p.baseAbility.BerserkerPower = 0.5f;
		p.Revive();
		// The cast works because the character was built with CountingAnimation as its animation
		// type.
		CountingAnimation anim = (CountingAnimation)p.CharacterAnimation;
		Rage rage = p.Rage;
		rage.AddRage(600f);
		// Rage does not drain when not raging: after a full second it is still 600.
		EngineLoop.Run(30, Frame);
		Assert.Equal(600f, rage.rage);
		Assert.False(rage.IsFull());
		rage.FillRage();
		rage.StartRage();
		Assert.Equal(0.5f, p.GetBerserkerPower());
		rage.AddRage(100f);
		EngineLoop.Run(150, Frame);
		// While raging, rage drains: 500 is left after 150 frames (5 s), and it reaches 0 within
		// the next 160 frames, when raging stops.
		Assert.Equal(500f, rage.rage, 0);
		EngineLoop.Run(160, Frame);
		Assert.Equal(0f, rage.rage);
		Assert.False(rage.IsRaging());
		Assert.Equal(1, anim.stopRage);
		Assert.Equal(0f, p.GetBerserkerPower());
		EngineLoop.Run(30, Frame);
		// Thirty more frames at zero rage report no second stop.
		Assert.Equal(1, anim.stopRage);
	}

	[Fact]
	public void Dot_action_hits_each_victim_once_per_tick()
	{
		Fresh();
		MonsterController a = Goblin(Vector3.zero, 0f, TeamType.Red);
		MonsterController b = Goblin(new Vector3(0f, 0f, 1.5f), 180f, TeamType.Blue);
		ActionBase action = a.CreateAction(ActionData(ActionType.Dot, Target.ToEnemy, 3, 1.5f));
		Assert.IsType<DotAction>(action);
		EngineLoop.Run(10, Frame);
		Assert.Equal(820f, b.HP.health);
		EngineLoop.Run(10, Frame);
		Assert.Equal(640f, b.HP.health);
		EngineLoop.Run(15, Frame);
		Assert.Equal(460f, b.HP.health);
		EngineLoop.Run(30, Frame);
		Assert.Equal(460f, b.HP.health);
		// Uses == so that a destroyed action compares equal to null, as Unity objects do;
		// Assert.Null would check only the reference.
		Assert.True(action == null);
	}

	[Fact]
	public void Action_targets_ToMe_only_the_creator_and_ToEnemy_the_other_team_and_breakables()
	{
		Fresh();
		MonsterController a = Goblin(Vector3.zero, 0f, TeamType.Red);
		MonsterController enemy = Goblin(new Vector3(0f, 0f, 1.5f), 180f, TeamType.Blue);
		MonsterController ally = Goblin(new Vector3(-0.5f, 0f, 1f), 0f, TeamType.Red);
		GameObject stone = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Monster/SealStone"), new Vector3(0.8f, 0f, 1f), Quaternion.identity);
		stone.SetActive(true);
		HP stoneHP = stone.GetComponent<HP>();

		// A ToMe action hits only its creator: a loses 180, and the enemy, the ally and the stone
		// keep their health.
		a.CreateAction(ActionData(ActionType.One, Target.ToMe, 1, 0f));
		EngineLoop.Run(3, Frame);
		Assert.Equal(820f, a.HP.health);
		Assert.Equal(1000f, enemy.HP.health);
		Assert.Equal(1000f, ally.HP.health);
		Assert.Equal(300f, stoneHP.health);

		a.CreateAction(ActionData(ActionType.Alone, Target.ToEnemy, 1, 0f));
		EngineLoop.Run(3, Frame);
		Assert.Equal(820f, a.HP.health);
		Assert.Equal(820f, enemy.HP.health);
		Assert.Equal(1000f, ally.HP.health);
		// The stone loses 180 (300 to 120) along with the enemy; the Red ally is untouched.
		Assert.Equal(120f, stoneHP.health);

		// a project without the "breakable" layer: the enemy is still hit
		ProjectSettings.SetLayers("Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
			"ground", "wall", "trigger", "projectile", "dummy", "", "actor_shadows", "player", "monster");
		a.CreateAction(ActionData(ActionType.Alone, Target.ToEnemy, 1, 0f));
		EngineLoop.Run(3, Frame);
		Assert.Equal(640f, enemy.HP.health);
	}

	[Fact]
	public void A_Move_event_reads_its_numbers_the_same_whatever_the_device_locale()
	{
		Fresh();
		MonsterController g = Goblin(Vector3.zero, 0f, TeamType.Red);
		g.mecanimEventData.Add(g.CharacterAnimation.animator.runtimeAnimatorController, "Base Layer.Wait", 0.1f, "Move", "0,0,1.5");
		MecanimEventManager.SetEventDataSource(g.mecanimEventData);
		CultureInfo culture = CultureInfo.CurrentCulture;
		// Under de-DE the comma is the decimal separator, so a culture-dependent parse would
		// misread 1.5. The finally block puts the old culture back for the tests that follow.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		try
		{
			g.CharacterAnimation.PlayAnimation("Wait");
			EngineLoop.Run(30, Frame);
		}
		finally
		{
			CultureInfo.CurrentCulture = culture;
		}
		// 1.5 units a second from the event on, for less than a second
		Assert.InRange(g.CachedTransform.position.z, 1.2f, 1.5f);
	}

	[Fact]
	public void Back_attack_pairs_attacker_and_held_target_until_it_ends()
	{
		Fresh();
		MonsterController a = Goblin(Vector3.zero, 0f, TeamType.Red);
		// Faces +z, away from a, so a comes from behind; other is a Blue goblin standing near a.
		MonsterController held = Goblin(new Vector3(0f, 0f, 1.5f), 0f, TeamType.Blue);
		MonsterController other = Goblin(new Vector3(1.2f, 0f, 0.6f), 0f, TeamType.Blue);
		MonsterController second = Goblin(new Vector3(0f, 0f, 3.5f), 180f, TeamType.Red);
		a.BackAttack(held);
		Assert.Equal("Base Layer.Back_Hold", State(held));
		// the second attacker targets the held one; its actions carry that target's pairing
		second.StartCombat();
		second.Wait();
		Assert.Same(held, second.TargetController);

		a.CreateAction(ActionData(ActionType.Alone, Target.ToEnemy, 1, 0f));
		second.CreateAction(ActionData(ActionType.Alone, Target.ToEnemy, 1, 0f));
		EngineLoop.Run(3, Frame);
		// Both attackers fire, yet held loses only one 180 and plays Back_Hit, and the nearby Blue
		// goblin is not hit.
		Assert.Equal(820f, held.HP.health);
		Assert.Equal("Base Layer.Back_Hit", State(held));
		Assert.Equal(1000f, other.HP.health);

		a.EndBack_Attack();
		Assert.Null(held.BackAttackBy);
		second.CreateAction(ActionData(ActionType.Alone, Target.ToEnemy, 1, 0f));
		EngineLoop.Run(3, Frame);
		// Once the pairing is cleared, second's action hits held again: 820 - 180 = 640.
		Assert.Equal(640f, held.HP.health);
	}
}
