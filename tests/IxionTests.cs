/*
 * Drives IxionFollow and RockHit frame by frame on the engine loop. The follower must run, then
 * idle once near its target, and fall only to a collider tagged Weapon before reviving. The rock
 * must stop, show its burst and be destroyed after landing on untagged ground, but pass through
 * ground tagged Player. Target resets the loop, seeds Random with 7 and registers the Weapon tag,
 * so every test replays the same sequence.
 */
using Ire;
using UnityEngine;
using Xunit;

// The Mecanim helper samples: the bear that follows its target (IxionFollow) and the rock that hits the ground (RockHit).
[Collection("World")]
public class IxionTests
{
	const float Frame = IxionCommand.Frame;

	static Transform Target()
	{
		EngineLoop.Reset();
		UnityEngine.Random.InitState(7);
		// The Weapon tag must be registered before the stick can be given that tag later.
		ProjectSettings.SetTags("Weapon");
		Transform target = new GameObject("Target").transform;
		target.position = new Vector3(10f, 0f, 15f);
		return target;
	}

	[Fact]
	public void S1_follower_runs_to_the_target_and_idles_within_7_units()
	{
		Transform target = Target();
		IxionFollow bear = IxionCommand.Bear(target);
		// After 15 frames the bear is running. After 225 more it is between 5 and 7 units from the
		// target and idle, and it must not move over a further 30 frames.
		EngineLoop.Run(15, Frame);
		Assert.Equal("Base Layer.Run", IxionCommand.State(bear));

		EngineLoop.Run(225, Frame);
		float distance = IxionCommand.Distance(bear, target);
		Assert.InRange(distance, 5f, 7f);
		Assert.Equal("Base Layer.Idle", IxionCommand.State(bear));
		Vector3 stopped = bear.transform.position;
		EngineLoop.Run(30, Frame);
		Assert.Equal(stopped, bear.transform.position);
	}

	[Fact]
	public void Only_a_weapon_knocks_the_bear_down_and_it_revives_to_full_height()
	{
		IxionFollow bear = IxionCommand.Bear(Target());
		EngineLoop.Run(240, Frame);
		CharacterController body = bear.GetComponent<CharacterController>();
		GameObject stick = new GameObject("Stick");
		stick.AddComponent<BoxCollider>();
		stick.AddComponent<Rigidbody>().isKinematic = true;
		// The untagged stick overlaps the bear first, and the bear stays idle, so a plain collider
		// does not knock it down.
		stick.transform.position = bear.transform.position + Vector3.up;
		EngineLoop.Run(3, Frame);
		Assert.Equal("Base Layer.Idle", IxionCommand.State(bear));

		// The stick is moved away and a frame stepped before it is tagged and brought back, so the
		// second touch is a fresh contact with a Weapon-tagged collider.
		stick.transform.position += Vector3.up * 10f;
		EngineLoop.Step(Frame);
		stick.tag = "Weapon";
		stick.transform.position -= Vector3.up * 10f;
		EngineLoop.Step(Frame);
		Assert.Equal("Base Layer.Dying", IxionCommand.State(bear));
		EngineLoop.Run(40, Frame);
		// Forty frames after dying, the controller is 0.4 high. Once the state is back to Idle,
		// with the wait capped at 20 s of game time, it is 2 again.
		Assert.Equal(0.4f, body.height, 3);
		while (IxionCommand.State(bear) != "Base Layer.Idle" && Time.time < 20f)
			EngineLoop.Step(Frame);
		Assert.Equal(2f, body.height, 3);
	}

	static GameObject Ground(string tag)
	{
		GameObject ground = new GameObject("Ground");
		ground.tag = tag;
		ground.AddComponent<BoxCollider>().size = new Vector3(10f, 1f, 10f);
		ground.transform.position = new Vector3(0f, -0.5f, 0f);
		return ground;
	}

	[Fact]
	public void S1_rock_hit_shows_its_burst_goes_back_and_is_removed_after_1_8_s()
	{
		Target();
		Ground("Untagged");
		GameObject rock = IxionCommand.Rock(new Vector3(0f, 4f, 0f));
		// one fixed step per frame, so nothing moves the rock between its hit and the frame's end
		float before = 0f;
		// Steps one fixed step at a time until the renderer is hidden, keeping the height from
		// before the last step. With its Rigidbody removed and its collider off, the rock must
		// still be at that height.
		while (rock.GetComponent<Renderer>().enabled && Time.time < 5f)
		{
			before = rock.transform.position.y;
			EngineLoop.Step(Time.fixedDeltaTime);
		}
		float hitAt = Time.time;
		Assert.True(rock.GetComponentInChildren<ParticleSystem>(true).gameObject.activeSelf);
		Assert.False(rock.GetComponent<Collider>().enabled);
		Assert.Null(rock.GetComponent<Rigidbody>());
		Assert.Equal(before, rock.transform.position.y, 3);

		// The rock must still exist 1.7 s after the hit and be gone six frames later, past 1.8 s.
		while (Time.time < hitAt + 1.7f)
			EngineLoop.Step(Frame);
		Assert.True(rock != null);
		EngineLoop.Run(6, Frame);
		Assert.True(rock == null);
	}

	[Fact]
	public void A_rock_falling_on_the_player_is_not_stopped()
	{
		Target();
		Ground("Player");
		GameObject rock = IxionCommand.Rock(new Vector3(0f, 4f, 0f));
		// The ground box spans y -1 to 0. A rock still shown below -1 after 60 frames has passed
		// through it without a hit, and its burst is still inactive.
		EngineLoop.Run(60, Frame);
		Assert.True(rock.GetComponent<Renderer>().enabled);
		Assert.True(rock.transform.position.y < -1f);
		Assert.False(rock.GetComponentInChildren<ParticleSystem>(true).gameObject.activeSelf);
	}
}
