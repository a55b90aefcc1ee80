/*
 * Checks that Pools hands back the instances it was given. A monster added to the pool is the one
 * SpawnMonster returns, and after Despawn deactivates it, it is returned again. Particles are
 * pooled per owner and retagged Particle when added, and an owner without a pool gets null. Each
 * test resets through CombatTests.Fresh and then calls Pools.Initialize, in that order.
 */
using System.Linq;
using Ire;
using UnityEngine;
using Xunit;

// D3: the game's pools hand back the instances they took in, routed by tag.
[Collection("World")]
public class PoolsTests
{
	// a character without actions or animation, so it has no particle pool until something adds one
	static MonsterController NoActions()
	{
		return new GameObject("Bare").AddComponent<MonsterController>();
	}

	[Fact]
	public void D3_monsters_and_an_owners_effects_are_reused_from_their_pools()
	{
		CombatTests.Fresh();
		Pools.Initialize();
		MonsterController owner = CombatTests.Goblin(Vector3.zero, 0f, TeamType.Red);

		GameObject monster = new GameObject("PoolMonster");
		monster.tag = "Monster";
		// The preloaded instance is the one the first spawn returns, moved to the requested
		// position.
		Transform preloaded = Pools.AddToMonsterPool(monster, Vector3.zero, Quaternion.identity);
		GameObject first = Pools.SpawnMonster(monster, new Vector3(1f, 0f, 2f), Quaternion.identity);
		Assert.Same(preloaded.gameObject, first);
		Assert.Equal(new Vector3(1f, 0f, 2f), first.transform.position);
		Pools.Despawn(first);
		Assert.False(first.activeSelf);
		Assert.Same(first, Pools.SpawnMonster(monster, Vector3.zero, Quaternion.identity));

		GameObject effect = new GameObject("PoolEffect");
		Pools.AddToParticlePool(owner, effect);
		// Adding an effect to the particle pool retags it Particle, so Despawn sends it back
		// there.
		Assert.Equal("Particle", effect.tag);
		GameObject spark = Pools.SpawnParticle(owner, effect, Vector3.one, Quaternion.identity);
		Assert.True(Pools.IsSpawned(spark));
		// IsSpawned turns false after Despawn, and the next spawn for the same owner reuses that
		// instance.
		Pools.Despawn(spark);
		Assert.False(Pools.IsSpawned(spark));
		Assert.Same(spark, Pools.SpawnParticle(owner, effect, Vector3.one, Quaternion.identity));

		// an owner with no pool of its own gets nothing, and no exception
		Assert.Null(Pools.SpawnParticle(NoActions(), effect, Vector3.one, Quaternion.identity));
	}

	[Fact]
	public void A_skill_effect_is_shown_for_every_spawner_though_its_prefab_is_loaded_once()
	{
		CombatTests.Fresh();
		Pools.Initialize();
		// Picks the first player skill whose effect name is not empty.
		SDataSkill buff = SystemDataMgr.Instance.PlayerSkillMgr.dataList.Values.SelectMany(l => l).First(s => s.EffectName != string.Empty);
		MonsterController first = NoActions();
		MonsterController second = NoActions();

		// Neither owner has a particle pool of its own, yet each call returns an effect, and the
		// second is parented to its own spawner's transform.
		Assert.NotNull(buff.ShowParticleEffect(first));
		GameObject fx = buff.ShowParticleEffect(second);
		Assert.NotNull(fx);
		Assert.Same(second.CachedTransform, fx.transform.parent);
	}

	[Fact]
	public void An_object_of_no_pool_tag_is_destroyed_on_despawn()
	{
		CombatTests.Fresh();
		Pools.Initialize();
		GameObject stray = new GameObject("Stray");
		// Despawn destroys an untagged object, and the object reads as null only after a loop
		// step.
		Pools.Despawn(stray);
		EngineLoop.Step(0.02f);
		Assert.True(stray == null);
	}
}
