// `preview [steps]`: the character and monster preview scenes. Builds a DummySpawner (create animation, lights,
// skin colour), a PreviewDummySpawner (comrade) and a MonsterDummySpawner, presses the screen's buttons
// (PlayCreateAni, NextAni `steps` times, PrevAni `steps` times, Despawn) and prints the state played at each step
// and what the character did.
using System;
using System.Collections.Generic;
using Ire;
using UnityEngine;

/// <summary>
/// Runs three preview spawners one after another, each built on a fresh GameObject, spawned, driven
/// and then despawned: the creation dummy is checked once after PlayCreateAni, while the comrade
/// and monster go through Browse. Browse reads the state list registered for the character's
/// animator controller, then presses the spawner's next and prev buttons passed in as delegates.
/// Describe advances one frame before each reading, so every printed line shows the animator after
/// that press has taken effect.
/// </summary>
public static class PreviewCommand
{
	const float Frame = 1f / 30f;

	public static void Run(string[] args)
	{
		// With no argument each direction is browsed three times; a non-numeric argument makes
		// int.Parse throw.
		int steps = args.Length > 0 ? int.Parse(args[0]) : 3;
		Host.Setup();
		// Register builds the monster prefabs from the tables that Setup loads, so it must come
		// after Setup.
		Prefabs.Register();

		// character creation screen: the dummy of the default weapon with the spawner's light on its weapon
		GameObject dummyObject = new GameObject("DummySpawner");
		Light spawnerLight = dummyObject.AddComponent<Light>();
		spawnerLight.color = new Color(1f, 0.5f, 0.2f, 1f);
		spawnerLight.intensity = 2f;
		DummySpawner dummySpawner = dummyObject.AddComponent<DummySpawner>();
		dummySpawner.skinMaterial = new PlayerBaseSpawner.SkinMaterial { mainColor = new Color32(230, 190, 160, 255) };
		GameObject dummy = dummySpawner.Spawn();
		dummySpawner.PlayCreateAni();
		// Without this frame the state read below would be the one from before PlayCreateAni.
		EngineLoop.Step(Frame);
		Animator dummyAnim = dummy.GetComponentInChildren<Animator>();
		Light weaponLight = dummy.GetComponentInChildren<Light>();
		Console.WriteLine("dummy " + dummy.name + ": " + StateName(dummyAnim) + ", weapon light " + weaponLight.color + " x" + weaponLight.intensity
			+ " (enabled " + weaponLight.enabled + "), spawner light enabled " + spawnerLight.enabled
			+ ", skin " + dummy.GetComponentInChildren<Renderer>().material.GetColor("_Color")
			+ ", shadow " + (Util.FindRecursively(dummy.transform, "Shadow") != null ? "kept" : "removed"));
		dummySpawner.Despawn();
		EngineLoop.Step(Frame);
		Console.WriteLine("dummy despawned: spawned " + dummySpawner.IsSpawned);

		GameObject comradeObject = new GameObject("PreviewDummySpawner");
		PreviewDummySpawner preview = comradeObject.AddComponent<PreviewDummySpawner>();
		GameObject comrade = preview.Spawn();
		Browse("comrade " + comrade.name, comrade.GetComponent<MoveController>(), preview.NextAni, preview.PrevAni, steps);
		preview.Despawn();

		GameObject monsterObject = new GameObject("MonsterDummySpawner");
		MonsterDummySpawner monsterSpawner = monsterObject.AddComponent<MonsterDummySpawner>();
		// The index is set before the frame step and Spawn, so the spawner sees it when it spawns.
		monsterSpawner.monster_index = args.Length > 1 ? int.Parse(args[1]) : 1001;
		EngineLoop.Step(Frame);
		GameObject monster = monsterSpawner.Spawn();
		Browse("monster " + monster.name, monster.GetComponent<MoveController>(), monsterSpawner.NextAni, monsterSpawner.PrevAni, steps);
		monsterSpawner.Despawn();
		EngineLoop.Step(Frame);
		// Unity's overloaded == reports a destroyed object as null, so "gone" means Despawn
		// destroyed it within the stepped frames.
		Console.WriteLine("previews despawned: comrade " + (comrade == null ? "gone" : "left") + ", monster " + (monster == null ? "gone" : "left"));
	}

	static void Browse(string what, MoveController controller, Action next, Action prev, int steps)
	{
		MecanimEventEmitter emitter = controller.GetComponentInChildren<MecanimEventEmitter>();
		// The states are looked up by the controller's instance id and layer 0.
		List<int> states = MecanimEventManager.GetStates(emitter.animatorController.GetInstanceID(), 0);
		Console.WriteLine(what + ": " + states.Count + " states: " + string.Join(", ", states.ConvertAll(MecanimStates.GetStateName)));
		Console.WriteLine("  first state " + Describe(controller));
		for (int i = 1; i <= steps; i++)
		{
			next();
			Console.WriteLine("  next " + i + ": " + Describe(controller));
		}
		// Prev is pressed as many times as next, which walks back over the same number of steps.
		for (int i = 1; i <= steps; i++)
		{
			prev();
			Console.WriteLine("  prev " + i + ": " + Describe(controller));
		}
	}

	// one frame lets the animation push its parameters (Stun, Command) to the animator
	static string Describe(MoveController controller)
	{
		EngineLoop.Step(Frame);
		CharacterAnimation ca = controller.CharacterAnimation;
		string state = StateName(ca.animator);
		// Stun takes precedence over running, and running over Idle; any other state prints as
		// "playing".
		string did = ca.animator.GetBool("Stun") ? "stunned" : ca.IsRunning() ? "running (command " + (Command)ca.animator.GetInteger("Command") + ")" : state == "Base Layer.Idle" ? "idle" : "playing";
		return state + " -> " + did;
	}

	static string StateName(Animator anim)
	{
		return MecanimStates.GetStateName(anim.GetCurrentAnimatorStateInfo(0).fullPathHash);
	}
}
