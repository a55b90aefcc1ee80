// The placeholder prefabs the game loads through Resources: blank GameObjects carrying the components the scripts
// expect (no meshes or art). Register() after Host.Setup() (the monster list comes from the loaded data) and again
// after every EngineLoop.Reset().
using System;
using System.Collections.Generic;
using Ire;
using UnityEngine;

public static class Prefabs
{
	public static readonly ItemType[] Weapons = { ItemType.Gauntlet, ItemType.Blade, ItemType.Lance, ItemType.Dual, ItemType.Hammer, ItemType.Tachi, ItemType.OneHand };

	// every state CharacterAnimation plays, plus the attack states the events below belong to
	public static readonly string[] CharacterStates =
	{
		"Base Layer.Idle", "Base Layer.Run", "Base Layer.Stun", "Base Layer.Attack", "Base Layer.Attack2", "Base Layer.Skill",
		"Base Layer.Hit.Hit1", "Base Layer.Hit.Hit2", "Base Layer.Hit.Hit3", "Base Layer.Hit.Explode",
		"Base Layer.Die", "Base Layer.Wait", "Base Layer.Encounter", "Base Layer.Summon", "Base Layer.WakeUp",
		"Base Layer.Back_Attack", "Base Layer.Back_Hold", "Base Layer.Back_Release", "Base Layer.Back_Hit",
		"Base Layer.Parry_Attack", "Base Layer.Mission_Success", "Base Layer.Mission_Fail", "Base Layer.UsePortion",
		"Base Layer.Gesture", "Base Layer.Create",
	};

	public static readonly string[] ParticleNames = { "Hit_Spark", "Hit_Slash", "Parry_Success_01" };

	/// <summary>
	/// Registers player/comrade/dummy per weapon type, one monster per Resource of the monster table, the
	/// particles, skill effects and trail materials.
	/// </summary>
	public static void Register()
	{
		Dictionary<string, GameObject> particles = new Dictionary<string, GameObject>();
		foreach (string name in ParticleNames)
		{
			particles[name] = Particle(name);
			Resources.Register("Particle/" + name, particles[name]);
		}
		foreach (SDataSkill skill in AllSkills())
		{
			if (!string.IsNullOrEmpty(skill.EffectName))
			{
				Resources.Register("SkillEffect/" + skill.EffectName, Particle(skill.EffectName));
			}
		}
		foreach (ElementType e in Enum.GetValues(typeof(ElementType)))
		{
			Resources.Register("Material/TrailElement/" + e, new Material("Trail_" + e));
			Resources.Register("Material/TrailElement_Distortion/" + e, new Material("TrailDistortion_" + e));
		}
		Transform[] characterParticles = { particles["Parry_Success_01"].transform };
		foreach (ItemType weapon in Weapons)
		{
			string key = weapon.ToString();
			Resources.Register("Player/" + key + "/Player", Character<PlayerController>("Player_" + key, key, TeamType.Blue, "Player", characterParticles));
			Resources.Register("Player/" + key + "/Comrade", Character<ComradeController>("Comrade_" + key, key, TeamType.Blue, "Untagged", characterParticles));
			Resources.Register("Player/" + key + "/Dummy", Dummy("Dummy_" + key));
		}
		HashSet<string> monsters = new HashSet<string>();
		foreach (SDataMonster m in SystemDataMgr.Instance.MonsterMgr.dataList.Values)
		{
			if (!monsters.Add(m.Resource))
			{
				continue;
			}
			GameObject prefab;
			if (m.Resource == "SealStone")
			{
				prefab = Breakable<SealStoneController>(m.Resource);
			}
			else if (m.Tribe == Tribe.Dragon)
			{
				prefab = Character<BossController>(m.Resource, m.Resource, TeamType.Red, "Monster", characterParticles);
			}
			else
			{
				prefab = Character<MonsterController>(m.Resource, m.Resource, TeamType.Red, "Monster", characterParticles);
			}
			prefab.tag = "Monster";
			Resources.Register("Monster/" + m.Resource, prefab);
		}
	}

	static IEnumerable<SDataSkill> AllSkills()
	{
		foreach (List<SDataSkill> list in SystemDataMgr.Instance.PlayerSkillMgr.dataList.Values)
		{
			foreach (SDataSkill skill in list)
			{
				yield return skill;
			}
		}
	}

	/// <summary>
	/// An animator controller listing the character states; Die lasts 1 s, the attack states 1.2 s.
	/// </summary>
	public static RuntimeAnimatorController Controller(string name, string[] states)
	{
		RuntimeAnimatorController c = new RuntimeAnimatorController();
		c.name = name + "_Controller";
		c.states.AddRange(states);
		c.lengths["Base Layer.Attack"] = 1.2f;
		c.lengths["Base Layer.Attack2"] = 1.2f;
		c.lengths["Base Layer.Skill"] = 1.2f;
		return c;
	}

	/// <summary>
	/// Root (collider, HP, Status, Stamina, Rage, controller; layer and tag of its team) with a "Model" child
	/// carrying the Animator, the emitter and the character animation (so that events reach
	/// the animation, not the controller), bones, weapons with trails, a parry dummy, and a "Shadow" child.
	/// Attack fires action Attack01, Attack2 fires Attack02, Skill runs the body action Skill01.
	/// </summary>
	public static GameObject Character<T>(string name, string actionKey, TeamType team, string tag, Transform[] particles) where T : MoveController
	{
		return Character<T, DefaultCharacterAnimation>(name, actionKey, team, tag, particles);
	}

	public static GameObject Character<T, A>(string name, string actionKey, TeamType team, string tag, Transform[] particles) where T : MoveController where A : DefaultCharacterAnimation
	{
		GameObject root = Root(name, tag);
		root.layer = LayerMask.NameToLayer(team == TeamType.Blue ? "player" : "monster");
		if (typeof(PlayerController).IsAssignableFrom(typeof(T)))
		{
			CharacterController cc = root.AddComponent<CharacterController>();
			cc.center = new Vector3(0f, 1f, 0f);
		}
		else
		{
			CapsuleCollider col = root.AddComponent<CapsuleCollider>();
			col.center = new Vector3(0f, 1f, 0f);
		}
		root.AddComponent<HP>().maxHealth = 1000f;
		Status status = root.AddComponent<Status>();
		AbnormalType[] types = { AbnormalType.Stun, AbnormalType.Weak, AbnormalType.Poison, AbnormalType.Explosion };
		for (int i = 0; i < types.Length; i++)
		{
			status.abnormalStatus[i] = new Status.AbnormalStatus { Type = types[i], maxValue = 1000f };
		}
		root.AddComponent<Stamina>();
		root.AddComponent<Rage>();
		T mc = root.AddComponent<T>();
		mc.actionKey = actionKey;
		mc.teamType = team;
		mc.level = 10;
		mc.baseAbility.AttackPower = 200f;
		mc.baseAbility.DefensePower = 100f;
		mc.baseAbility.ElementPower = 50f;
		mc.baseAbility.AbnormalPower = 500f;
		mc.baseAbility.Force = 20f;

		GameObject model = Child(root, "Model");
		Animator anim = model.AddComponent<Animator>();
		anim.runtimeAnimatorController = Controller(name, CharacterStates);
		// the event data is an asset of its own: copies of the character keep pointing at it
		MecanimEventData events = Root(name + "_Events", "Untagged").AddComponent<MecanimEventData>();
		events.Add(anim.runtimeAnimatorController, "Base Layer.Attack", 0.3f, "PlayAction", "Attack01");
		events.Add(anim.runtimeAnimatorController, "Base Layer.Attack2", 0.3f, "PlayAction", "Attack02");
		events.Add(anim.runtimeAnimatorController, "Base Layer.Skill", 0.2f, "StartBodyAction", "Skill01");
		events.Add(anim.runtimeAnimatorController, "Base Layer.Skill", 0.8f, "EndBodyAction", "Skill01");
		MecanimEventEmitter emitter = model.AddComponent<MecanimEventEmitter>();
		emitter.animator = anim;
		emitter.animatorController = anim.runtimeAnimatorController;
		A ca = model.AddComponent<A>();
		ca.animator = anim;
		ca.particlePrefabs = (Transform[])particles.Clone();
		ca.elementParticlePrefabs = new string[0];
		if (mc is MonsterController)
		{
			((MonsterController)(MoveController)mc).mecanimEventData = events;
			((MonsterController)(MoveController)mc).attackStates = new string[] { "Attack", "Attack2" };
		}
		if (mc is PlayerController)
		{
			((PlayerController)(MoveController)mc).mecanimEventData = events;
		}

		GameObject bip = Child(model, "Bip001");
		Child(bip, "Bip001 Footsteps");
		Child(bip, "Bip001 Spine").transform.localPosition = new Vector3(0f, 1f, 0f);
		Weapon(model, "Weapon_R");
		Weapon(model, "Weapon_L");
		GameObject parry = Child(model, "ParticleDummy_Parry_01");
		parry.transform.localPosition = new Vector3(0f, 1f, 0.5f);
		parry.AddComponent<Dummy>();
		Child(root, "Shadow");
		return root;
	}

	/// <summary>
	/// The preview dummy: DummyController on the root, an animator (with Create) on "Model", a weapon with a light.
	/// </summary>
	public static GameObject Dummy(string name)
	{
		GameObject root = Root(name, "Untagged");
		root.AddComponent<DummyController>();
		GameObject model = Child(root, "Model");
		model.AddComponent<Animator>().runtimeAnimatorController = Controller(name, CharacterStates);
		model.AddComponent<MeshRenderer>().material = new Material("Skin");
		model.GetComponent<MeshRenderer>().material.SetColor("_Color", Color.white);
		GameObject weapon = Weapon(model, "Weapon_R");
		weapon.AddComponent<Light>();
		Child(root, "Shadow");
		return root;
	}

	/// <summary>
	/// A breakable object (collider, HP, controller) on the monster layer with two hidden broken pieces.
	/// </summary>
	public static GameObject Breakable<T>(string name) where T : BreakableController
	{
		GameObject root = Root(name, "Untagged");
		root.layer = LayerMask.NameToLayer("breakable");
		root.AddComponent<BoxCollider>().center = new Vector3(0f, 1f, 0f);
		root.AddComponent<MeshRenderer>();
		root.AddComponent<HP>().maxHealth = 300f;
		T bc = root.AddComponent<T>();
		bc.groggyAffect = string.Empty;
		return root;
	}

	public static GameObject Particle(string name)
	{
		GameObject root = Root(name, "Particle");
		ParticleSystem ps = root.AddComponent<ParticleSystem>();
		ps.loop = false;
		ps.duration = 1f;
		return root;
	}

	// prefabs stay inactive, so nothing of theirs wakes; spawners activate their copies. Like assets they
	// outlive scene loads.
	static GameObject Root(string name, string tag)
	{
		GameObject root = new GameObject(name);
		root.SetActive(false);
		UnityEngine.Object.DontDestroyOnLoad(root);
		root.tag = tag;
		return root;
	}

	static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		go.transform.localPosition = Vector3.zero;
		return go;
	}

	static GameObject Weapon(GameObject model, string name)
	{
		GameObject weapon = Child(model, name);
		Child(weapon, "Trail").AddComponent<MeleeWeaponTrail>();
		return weapon;
	}
}
