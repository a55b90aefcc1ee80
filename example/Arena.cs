// The training ground before the quest: a small scene built in code where the player's attacks, buffs, groggy,
// abnormal states, stamina, rage, a dying monster, falling and self destruction, HP orbs, the death zone and the
// tombstone play through the game's own code.
// Every "> arena: " line reports a value the game computed. Needs Host.Setup() and Prefabs.Register() first.
using System;
using System.Collections.Generic;
using Ire;
using UnityEngine;

public static class Arena
{
	const float Frame = 1f / 30f;

	static List<GameObject> roots = new List<GameObject>();
	static List<MoveController> watched = new List<MoveController>();
	static readonly string[] Keys = { "HP", "attack", "defence", "parry", "invincible" };

	static void Say(string text)
	{
		Console.WriteLine("> arena: " + text);
	}

	// the watched values, then the time into a hit state (lower after a frame: a hit step started)
	static float[] Values(MoveController m)
	{
		bool hit = State(m).StartsWith("Base Layer.Hit.Hit");
		return new float[] { m.HP.health, m.GetAttackPower(), m.GetDefensePower(), m.Ability.Parry, m.HP.IsInvincible ? 1f : 0f,
			hit ? m.CharacterAnimation.animator.GetCurrentAnimatorStateInfo(0).normalizedTime : float.MaxValue };
	}

	public static string State(MoveController m)
	{
		return m.CharacterAnimation == null ? "" : MecanimStates.GetStateName(m.CharacterAnimation.GetCurrentStateNameHash());
	}

	// Steps the frames (until done, if given) and prints every change of the watched values, with the time into the happening.
	static void Watch(string what, int frames, Action each = null, Func<bool> done = null)
	{
		for (int f = 1; f <= frames && (done == null || !done()); f++)
		{
			List<float[]> before = watched.ConvertAll(Values);
			if (each != null)
			{
				each();
			}
			EngineLoop.Step(Frame);
			for (int i = 0; i < watched.Count; i++)
			{
				float[] now = Values(watched[i]);
				for (int k = 0; k < Keys.Length; k++)
				{
					if (now[k] != before[i][k])
					{
						string step = k == 0 && now[5] < before[i][5] ? ", hit step " + State(watched[i]).Substring(18) : "";
						Say(what + ": " + watched[i].name + " " + Keys[k] + " " + before[i][k] + " -> " + now[k] + (k == 0 ? " (" + (now[k] - before[i][k]) + ")" : "") + step + " at " + (f * Frame).ToString("0.00") + " s");
					}
				}
			}
		}
	}

	static GameObject Root(GameObject go, Vector3 pos, float yaw)
	{
		go.transform.position = pos;
		go.transform.rotation = Quaternion.Euler(0f, yaw, 0f);
		roots.Add(go);
		return go;
	}

	static T Character<T>(string path, string name, Vector3 pos, float yaw, Action<T> adjust) where T : MoveController
	{
		GameObject go = Root((GameObject)UnityEngine.Object.Instantiate(Resources.Load(path)), pos, yaw);
		go.name = name;
		T mc = go.GetComponent<T>();
		if (adjust != null)
		{
			adjust(mc);
		}
		go.SetActive(true);
		watched.Add(mc);
		return mc;
	}

	static void Stand(PlayerController p, Vector3 pos)
	{
		p.CachedTransform.position = pos;
		p.CachedTransform.rotation = Quaternion.identity;
	}

	// plays the player's attack state until done (at most 10 times); returns how many it took
	static int Attack(PlayerController p, Func<bool> done)
	{
		int n = 0;
		for (; n < 10 && !done(); n++)
		{
			p.CharacterAnimation.animator.Play("Base Layer.Attack", 0);
			Watch("state Attack", 40);
		}
		return n;
	}

	// steps until done (at most 20 s); returns the seconds it took
	static string Until(Func<bool> done)
	{
		int f = 0;
		for (; f < 600 && !done(); f++)
		{
			EngineLoop.Step(Frame);
		}
		return (f * Frame).ToString("0.00") + " s";
	}

	public static void Run()
	{
		roots.Clear();
		watched.Clear();
		GameObject ground = Root(new GameObject("Arena_Ground"), new Vector3(0f, -0.5f, 0f), 0f);
		ground.layer = LayerMask.NameToLayer("ground");
		ground.AddComponent<BoxCollider>().size = new Vector3(100f, 1f, 100f);

		PlayerController p = Character<PlayerController>("Player/Blade/Player", "Player", Vector3.zero, 0f, null);
		MonsterController a = Character<MonsterController>("Monster/Goblin", "Goblin A", new Vector3(0f, 0f, 1.5f), 180f, m => { m.GetComponent<HP>().maxHealth = 50000f; m.maxGroggy = 1e6f; });
		MecanimEventManager.SetEventDataSource(new MecanimEventData[] { p.mecanimEventData, a.mecanimEventData });
		Say("training ground: " + p.name + " (" + p.actionKey + ", attack " + p.GetAttackPower() + ") facing " + a.name + " (HP " + a.HP.health + ", defence " + a.GetDefensePower() + ")");

		// the attack states fire their actions through the animation events
		string[,] states = { { "Attack", "Attack01" }, { "Attack2", "Attack02" }, { "Skill", "Skill01" } };
		for (int i = 0; i < states.GetLength(0); i++)
		{
			SDataAction data = p.GetAction(states[i, 1]);
			p.CharacterAnimation.animator.Play("Base Layer." + states[i, 0], 0);
			Watch("state " + states[i, 0] + " -> " + data.Type + " " + data.Name, 90);
		}
		// the other actions of the table, fired as their animation events would; the dash carries the player
		foreach (string name in new string[] { "Whirl", "Dash", "Wave", "Spirit", "Bomb", "Enclose", "Parry_Attack", "Parry", "Guard" })
		{
			SDataAction data = p.GetAction(name);
			p.PlayAction(name);
			Watch(data.Type + " " + data.Name + (data.NextAction != "" ? "+" + data.NextAction : ""), 75, () => p.CachedTransform.position += Vector3.forward * (data.Type == ActionType.Move && p.CachedTransform.position.z < data.Distance ? 0.3f : 0f));
			Stand(p, Vector3.zero);
		}
		p.BackAttack(a);
		p.PlayAction("Back_Attack");
		Watch("Back Back_Attack", 5);
		p.EndBack_Attack();
		p.PlayAction("PowerUp");
		Watch("Sticky PowerUp", 2);
		p.PlayAction("Gesture");
		Watch("Gesture Gesture", 2);
		Watch("buffs running out", 300);

		// groggy, then the shown part broken
		MonsterController g = Character<MonsterController>("Monster/Goblin", "Goblin C", new Vector3(10f, 0f, 1.5f), 180f, m => { m.maxGroggy = 300f; m.GetComponent<HP>().maxHealth = 5000f; });
		BreakablePart part = new GameObject("Horn", typeof(BoxCollider)).AddComponent<BreakablePart>();
		part.transform.parent = g.transform;
		part.part = BodyParts.Head;
		Stand(p, new Vector3(10f, 0f, 0f));
		int hits = Attack(p, () => g.Status.IsGroggy);
		Say(g.name + " groggy " + g.Status.IsGroggy + " after " + hits + " attacks (max groggy " + g.maxGroggy + "), HP " + g.HP.health + ", part " + part.part + " shown " + part.IsOn);
		p.PartAttack(part);
		p.PlayAction("Part_Attack");
		p.EndPart_Attack();
		Say("Break Part_Attack: part " + part.part + " shown " + part.IsOn);
		Say(g.name + " groggy released after " + Until(() => !g.Status.IsGroggy) + ", state " + State(g));

		// hits carrying the player's abnormal type fill the goblin's gauge of that type until its affect starts
		MonsterController b = Character<MonsterController>("Monster/Goblin", "Goblin B", new Vector3(-10f, 0f, 1.5f), 180f, m =>
		{
			m.GetComponent<HP>().maxHealth = 50000f;
			m.maxGroggy = 1e6f;
			foreach (Status.AbnormalStatus entry in m.GetComponent<Status>().abnormalStatus)
			{
				entry.maxValue = 300f;
			}
		});
		Stand(p, new Vector3(-10f, 0f, 0f));
		foreach (AbnormalType type in new AbnormalType[] { AbnormalType.Stun, AbnormalType.Weak, AbnormalType.Poison, AbnormalType.Explosion })
		{
			p.abnormalType = type;
			Abnormal gauge = b.Status.GetAbnormal(type);
			hits = Attack(p, () => gauge.GetAffectData() != null);
			Say(b.name + " " + type + " after " + hits + " attacks: active " + gauge.IsActivate + ", state " + State(b));
			if (type == AbnormalType.Weak)
			{
				p.CharacterAnimation.animator.Play("Base Layer.Attack", 0);
			}
			Watch(type + " lasting", 300, null, () => !gauge.IsActivate);
			Say(b.name + " " + type + " over: state " + State(b) + ", attack " + b.GetAttackPower());
		}
		p.abnormalType = AbnormalType.None;

		// stamina and rage
		Stamina st = p.GetComponent<Stamina>();
		Say("stamina spent 1200: " + st.Resume(1200f) + ", left " + st.stamina + ", exhausted " + st.IsExhausted());
		Say("stamina recovers after the delay: " + Until(() => st.stamina > -200f) + ", " + st.stamina.ToString("0"));
		Say("stamina no more exhausted after " + Until(() => !st.IsExhausted()) + ", " + st.stamina.ToString("0"));
		Say("stamina full after " + Until(() => st.stamina == st.maxStamina) + ", " + st.stamina);
		Say("rage filled by the hits: " + p.Rage.rage);
		p.Rage.FillRage();
		p.Rage.StartRage();
		Say("rage full " + p.Rage.rage + ", raging " + p.Rage.IsRaging());
		Say("rage drained to half after " + Until(() => p.Rage.rage <= 500f));
		Say("rage stopped after " + Until(() => !p.Rage.IsRaging()) + ", rage " + p.Rage.rage);

		// a monster dies under the player's attacks
		MonsterController d = Character<MonsterController>("Monster/Goblin", "Goblin D", new Vector3(20f, 0f, 1.5f), 180f, m => m.GetComponent<HP>().maxHealth = 300f);
		Stand(p, new Vector3(20f, 0f, 0f));
		Attack(p, () => !d.HP.IsAlive);
		Watch("dying", 40);
		Say(d.name + " alive " + d.HP.IsAlive + ", state " + State(d));

		// the goblin hits back, HP orbs heal the player
		Stand(p, Vector3.zero);
		for (int i = 0; i < 2; i++)
		{
			a.CharacterAnimation.animator.Play("Base Layer.Attack", 0);
			Watch(a.name + " state Attack", 40);
		}
		// the player's HPRecover row: its HP orbs fly out and heal
		GameObject orbs = Root(new GameObject("HPOrbs"), Vector3.zero, 0f);
		orbs.SetActive(false);
		orbs.tag = "Particle";
		orbs.AddComponent<HPOrbs>();
		// the effect outlives the affect: the orbs end themselves once all are picked up
		orbs.AddComponent<ObjectDestructor>();
		new GameObject("Orb").AddComponent<Orb>().transform.parent = orbs.transform;
		Resources.Register("Particle/HPOrbs", orbs);
		SDataAffect recover = p.GetAffect("HPRecover");
		recover.Init(p);
		Affect_HPRecover heal = new Affect_HPRecover();
		heal.Init(p, p, ActionType.None, recover, Vector3.zero);
		p.AddAffect(heal);
		Watch("HPRecover", 1);
		Say("HPRecover: " + UnityEngine.Object.FindObjectsOfType<Orb>().Length + " orb(s) fly out");
		Watch("HP orb picked up", 120);

		// the player's Fall and KillMySelf rows on goblins that carry an Explosive
		foreach (string row in new string[] { "Fall", "KillMySelf" })
		{
			MonsterController f = Character<MonsterController>("Monster/Goblin", "Goblin " + row, new Vector3(row == "Fall" ? -5f : 5f, 0f, -10f), 0f, m =>
			{
				m.gameObject.AddComponent<Exploder.ExploderObject>();
				m.gameObject.AddComponent<Explosive>();
			});
			Affect affect = row == "Fall" ? new Affect_Fall() : (Affect)new Affect_KillMySelf();
			affect.Init(p, f, ActionType.None, p.GetAffect(row), Vector3.zero);
			f.AddAffect(affect);
			Watch(row, 2);
		}

		// a monster walks into the death zone
		GameObject zone = Root(new GameObject("DeathZone"), new Vector3(-20f, 0f, 0f), 0f);
		zone.layer = LayerMask.NameToLayer("projectile");
		zone.AddComponent<BoxCollider>().size = new Vector3(4f, 6f, 4f);
		zone.AddComponent<DeathController>();
		MonsterController e = Character<MonsterController>("Monster/Goblin", "Goblin E", new Vector3(-14f, 0f, 0f), 270f, null);
		Watch("walking into the death zone", 70, () => e.CachedTransform.position += new Vector3(e.HP.IsAlive ? -0.2f : 0f, 0f, 0f));

		// the tombstone breaks and is made usable again
		GameObject tomb = Root(Prefabs.Breakable<CrackTombstoneController>("CrackTombstone"), new Vector3(30f, 0f, 1.5f), 0f);
		tomb.SetActive(true);
		CrackTombstoneController tc = tomb.GetComponent<CrackTombstoneController>();
		watched.Add(tc);
		Stand(p, new Vector3(30f, 0f, 0f));
		Attack(p, () => !tc.HP.IsAlive);
		Say("tombstone broken: renderer " + tomb.GetComponent<Renderer>().enabled + ", gone after " + Until(() => !tomb.activeSelf));
		tc.Useable();
		Say("tombstone Useable: active " + tomb.activeSelf + ", HP " + tc.HP.health + ", renderer " + tomb.GetComponent<Renderer>().enabled);

		foreach (GameObject go in roots)
		{
			UnityEngine.Object.Destroy(go);
		}
		EngineLoop.Step(Frame);
		roots.Clear();
		watched.Clear();
		Say("training ground cleared");
	}
}
