/*
 * Checks the preview spawners. MonsterDummySpawner steps its monster's animator through
 * Prefabs.CharacterStates with NextAni and PrevAni, setting the Stun and Command parameters along
 * the way. PreviewDummySpawner spawns once, strips weapon trails and wraps after a full cycle.
 * DummySpawner plays its create animation and gives the dummy a light at the spawner light's
 * intensity while turning its own off. State reads the current base layer state name through
 * MecanimStates.
 */
using Ire;
using UnityEngine;
using Xunit;

// The preview screens: the buttons step through the animator states of the previewed character and wrap around.
[Collection("World")]
public class PreviewTests
{
	const float Frame = 1f / 30f;

	static string State(Animator anim)
	{
		return MecanimStates.GetStateName(anim.GetCurrentAnimatorStateInfo(0).fullPathHash);
	}

	[Fact]
	public void P1_monster_preview_wraps_both_ways_and_handles_stun_and_run()
	{
		CombatTests.Fresh();
		MonsterDummySpawner spawner = new GameObject("MonsterDummySpawner").AddComponent<MonsterDummySpawner>();
		spawner.monster_index = 1001;
		spawner.Init();
		GameObject monster = spawner.Spawn();
		CharacterAnimation ca = monster.GetComponent<MonsterController>().CharacterAnimation;
		// The previewed monster's Shadow child is hidden.
		Assert.False(Util.FindRecursively(monster.transform, "Shadow").gameObject.activeSelf);
		Assert.Equal("Base Layer.Idle", State(ca.animator));

		// Stepping back from Idle wraps to the last entry of CharacterStates, and stepping forward
		// again returns to Idle.
		spawner.PrevAni();
		Assert.Equal(Prefabs.CharacterStates[Prefabs.CharacterStates.Length - 1], State(ca.animator));
		spawner.NextAni();
		Assert.Equal("Base Layer.Idle", State(ca.animator));

		// The entry after Idle is run, shown by Command set to Run with Stun false. A frame is
		// stepped first so the animator takes it up.
		spawner.NextAni();
		EngineLoop.Step(Frame);
		Assert.True(ca.IsRunning());
		Assert.Equal((int)Command.Run, ca.animator.GetInteger("Command"));
		Assert.False(ca.animator.GetBool("Stun"));

		// The next entry sets the Stun bool and clears Command to None. The one after it clears
		// Stun again and plays Attack.
		spawner.NextAni();
		EngineLoop.Step(Frame);
		Assert.Equal("Base Layer.Stun", State(ca.animator));
		Assert.True(ca.animator.GetBool("Stun"));
		Assert.Equal((int)Command.None, ca.animator.GetInteger("Command"));

		spawner.NextAni();
		EngineLoop.Step(Frame);
		Assert.Equal("Base Layer.Attack", State(ca.animator));
		Assert.False(ca.animator.GetBool("Stun"));

		spawner.Despawn();
		// Despawn destroys the monster, which reads as null after the next frame.
		EngineLoop.Step(Frame);
		Assert.True(monster == null);
	}

	[Fact]
	public void Comrade_preview_lists_the_controller_states_without_trails()
	{
		CombatTests.Fresh();
		PreviewDummySpawner spawner = new GameObject("PreviewDummySpawner").AddComponent<PreviewDummySpawner>();
		GameObject comrade = spawner.Spawn();
		// A second Spawn returns the same comrade instead of making another.
		Assert.Same(comrade, spawner.Spawn());
		EngineLoop.Step(Frame);
		Assert.Empty(comrade.GetComponentsInChildren<MeleeWeaponTrail>(true));
		Animator anim = comrade.GetComponent<MoveController>().CharacterAnimation.animator;
		// Calling NextAni once per state goes round the whole list and lands on Idle again.
		for (int i = 0; i < Prefabs.CharacterStates.Length; i++)
		{
			spawner.NextAni();
		}
		Assert.Equal("Base Layer.Idle", State(anim));
		spawner.Despawn();
		EngineLoop.Step(Frame);
		Assert.True(comrade == null);
	}

	[Fact]
	public void Dummy_plays_its_create_animation_and_takes_the_spawner_light_on_its_weapon()
	{
		CombatTests.Fresh();
		GameObject go = new GameObject("DummySpawner");
		Light light = go.AddComponent<Light>();
		light.intensity = 3f;
		DummySpawner spawner = go.AddComponent<DummySpawner>();
		spawner.skinMaterial = new PlayerBaseSpawner.SkinMaterial { mainColor = new Color32(200, 150, 120, 255) };
		// UseLight is global, so it is saved here and restored in finally to leave other tests
		// unaffected.
		bool useLight = GameCore.UseLight;
		GameCore.UseLight = true;
		try
		{
			GameObject dummy = spawner.Spawn();
			spawner.PlayCreateAni();
			Assert.Equal("Base Layer.Create", State(dummy.GetComponentInChildren<Animator>()));
			Assert.Equal(3f, dummy.GetComponentInChildren<Light>().intensity);
			Assert.False(light.enabled);
			// The dummy's animator gets WeaponType 1/6, and the skin color's red of 200 reaches
			// the material as 200/255.
			Assert.Equal(1f / 6f, dummy.GetComponentInChildren<Animator>().GetFloat("WeaponType"), 4);
			Assert.Equal(200f / 255f, dummy.GetComponentInChildren<Renderer>().material.GetColor("_Color").r, 3);
			spawner.Despawn();
			Assert.False(spawner.IsSpawned);
		}
		finally
		{
			GameCore.UseLight = useLight;
		}
	}
}
