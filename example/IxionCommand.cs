// `ixion [seed]`: the Mecanim helper samples. A bear (IxionFollow with an Animator, its controller listing the sample's
// states, and a CharacterController) follows a target: it runs while farther than 7 units and idles within; a
// Weapon-tagged stick hits it (Dying, then Reviving); a rock (RockHit) falls on the ground, shows its burst, goes back
// to its last safe place and is removed 1.8 s later. Prints distance and state every half second.
using System;
using UnityEngine;

public static class IxionCommand
{
	public const float Frame = 1f / 30f;

	public static void Run(string[] args)
	{
		UnityEngine.Random.InitState(args.Length > 0 ? int.Parse(args[0]) : 7);
		ProjectSettings.SetTags("Weapon");
		Transform target = new GameObject("Target").transform;
		target.position = new Vector3(10f, 0f, 15f);
		IxionFollow bear = Bear(target);
		for (int i = 1; i <= 240; i++)
		{
			EngineLoop.Step(Frame);
			if (i % 15 == 0)
				Console.WriteLine(string.Format("t={0:0.0}s distance {1:0.00} {2} speed {3:0.00}", Time.time, Distance(bear, target), State(bear), bear.animator.GetFloat("Speed")));
		}

		GameObject stick = new GameObject("Stick");
		stick.tag = "Weapon";
		stick.AddComponent<BoxCollider>();
		stick.AddComponent<Rigidbody>().isKinematic = true;
		stick.transform.position = bear.transform.position + Vector3.up;
		CharacterController body = bear.GetComponent<CharacterController>();
		for (int i = 1; i <= 100; i++)
		{
			EngineLoop.Step(Frame);
			// away, back while the bear is down (no second Dying), away again
			if (i == 2 || i == 16) stick.transform.position += Vector3.up * 10f;
			if (i == 15) stick.transform.position -= Vector3.up * 10f;
			if (i % 10 == 0) Console.WriteLine(string.Format("hit +{0:0.0}s: {1}, height {2:0.0}", i * Frame, State(bear), body.height));
		}

		GameObject ground = new GameObject("Ground");
		ground.AddComponent<BoxCollider>().size = new Vector3(10f, 1f, 10f);
		ground.transform.position = new Vector3(-20f, -0.5f, 0f);
		GameObject rock = Rock(new Vector3(-20f, 4f, 0f));
		for (int i = 1; i <= 120 && rock != null; i++)
		{
			EngineLoop.Step(Frame);
			if (i % 6 == 0 || rock == null)
				Console.WriteLine(string.Format("rock t={0:0.0}s: {1}", Time.time, rock == null ? "removed" : "y " + rock.transform.position.y.ToString("0.00")
					+ (rock.GetComponent<Renderer>().enabled ? "" : ", hidden, burst " + rock.GetComponentInChildren<ParticleSystem>().gameObject.activeSelf)));
		}
	}

	public static IxionFollow Bear(Transform target)
	{
		GameObject go = new GameObject("Bear");
		go.SetActive(false);
		RuntimeAnimatorController controller = new RuntimeAnimatorController { name = "Bear" };
		controller.states.AddRange(new[] { "Base Layer.Idle", "Base Layer.Run", "Base Layer.Jump", "Base Layer.Dive", "Base Layer.Dying", "Base Layer.Reviving" });
		controller.lengths["Base Layer.Dying"] = 1.5f;
		go.AddComponent<Animator>().runtimeAnimatorController = controller;
		go.AddComponent<CharacterController>().center = Vector3.up;
		go.AddComponent<BearClips>();
		IxionFollow follow = go.AddComponent<IxionFollow>();
		follow.TargetObj = target;
		go.SetActive(true);
		return follow;
	}

	public static GameObject Rock(Vector3 position)
	{
		GameObject rock = new GameObject("Rock");
		rock.transform.position = position;
		rock.AddComponent<SphereCollider>();
		rock.AddComponent<Rigidbody>();
		rock.AddComponent<MeshRenderer>();
		rock.AddComponent<RockHit>();
		GameObject burst = new GameObject("Burst");
		burst.AddComponent<ParticleSystem>();
		burst.transform.parent = rock.transform;
		burst.SetActive(false);
		return rock;
	}

	public static float Distance(Component a, Transform b)
	{
		return Vector3.Distance(a.transform.position, b.position);
	}

	public static string State(MecanimBehaviour m)
	{
		return MecanimStates.GetStateName(m.animator.GetCurrentAnimatorStateInfo(0).fullPathHash);
	}
}

// The host's part for the bear (what the animator controller asset and its clips do in Unity): transitions by the
// parameters and triggers (Idle <-> Run at Speed 0.1, Jump/Dive from Run, Dying -> Reviving -> Idle) and the clips'
// root motion (run 4 units/s by Speed, turn 120 deg/s by Direction).
public class BearClips : MonoBehaviour
{
	void Update()
	{
		Animator a = GetComponent<Animator>();
		AnimatorStateInfo s = a.GetCurrentAnimatorStateInfo(0);
		string state = Animator.HashToName(s.fullPathHash);
		float speed = a.GetFloat("Speed");
		bool running = state == "Base Layer.Run" || state == "Base Layer.Jump" || state == "Base Layer.Dive";
		if (Trigger(a, "Dying")) a.Play("Base Layer.Dying", 0);
		else if (state == "Base Layer.Dying" && s.normalizedTime >= 1f) a.Play("Base Layer.Reviving", 0);
		else if (state != "Base Layer.Run" && state != "Base Layer.Idle" && s.normalizedTime >= 1f) a.Play(state == "Base Layer.Reviving" ? "Base Layer.Idle" : "Base Layer.Run", 0);
		else if (state == "Base Layer.Idle" && speed > 0.1f) a.Play("Base Layer.Run", 0);
		else if (state == "Base Layer.Run" && speed < 0.1f) a.Play("Base Layer.Idle", 0);
		else if (state == "Base Layer.Run" && Trigger(a, "Jump")) a.Play("Base Layer.Jump", 0);
		else if (state == "Base Layer.Run" && Trigger(a, "Dive")) a.Play("Base Layer.Dive", 0);
		if (running)
		{
			float dt = Time.deltaTime * a.speed;
			transform.rotation = transform.rotation * Quaternion.Euler(0f, a.GetFloat("Direction") * 120f * dt, 0f);
			GetComponent<CharacterController>().Move(transform.forward * 4f * speed * dt);
		}
	}

	static bool Trigger(Animator a, string name)
	{
		bool set = a.GetBool(name);
		a.ResetTrigger(name);
		return set;
	}
}
