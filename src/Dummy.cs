/*
 * Hides controller-owned helper objects and scatters collectible orbs. Dummy moves itself to a
 * layer, turns off its renderer and collider, and destroys its children; Projectile swaps to a
 * trigger collider that On and Off toggle. Orbs clones its first child into orb_count orbs and
 * splits the amount evenly among them. Each orb flies a ballistic arc, waits, then accelerates
 * toward the target and reports the pickup back to its Orbs, which despawns once its list is
 * empty. HPOrbs passes each orb's share to the target.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Ire
{
	public class Dummy : MonoBehaviour
	{
		protected MoveController owner = null;

		public virtual void Init(MoveController controller)
		{
			GameCore.Assert(this, controller != null, "controller!=null");
			owner = controller;
            
			gameObject.layer = LayerMask.NameToLayer("dummy");
            
			if (GetComponent<Renderer>() != null) {
                GetComponent<Renderer>().enabled = false;
            }
			if (GetComponent<Collider>() != null) {
				GetComponent<Collider>().enabled = false;
			}

			ClearChild();
		}

		public void ClearChild()
		{
			Transform t = transform;
			int count = t.childCount;
			// The count is read before the loop, and destruction is deferred to the end of the
			// frame, so GetChild(i) stays valid; DetachChildren then empties childCount at once.
			for (int i = 0; i < count; ++i) {
				DestroyObject(t.GetChild(i).gameObject);
			}
			t.DetachChildren();
		}

		public MoveController GetOwner()
		{
			return owner;
		}
	}

	public class Projectile : Dummy
	{
		public override void Init(MoveController owner)
		{
			base.Init(owner);

			gameObject.layer = LayerMask.NameToLayer("projectile");

			if (GetComponent<Collider>() != null) {
                GetComponent<Collider>().isTrigger = true;
			}
			else {
				GameCore.LogError("projectile must have collider");
			}
		}

		public void On()
		{
			if (GetComponent<Collider>().enabled) {
				return;
			}
			GetComponent<Collider>().enabled = true;

            // A kinematic Rigidbody lets the trigger collider report contacts while the script
            // keeps control of its motion.
            Rigidbody body = gameObject.AddComponent<Rigidbody>();
            if(body != null)
            {
                body.mass = 1f;
                body.isKinematic = true;
                body.interpolation = RigidbodyInterpolation.None;
            }
		}
		public void Off()
		{
			if (!GetComponent<Collider>().enabled) {
				return;
			}
            GetComponent<Collider>().enabled = false;

        }
	}

	public class HPOrbs : Orbs
	{
		public override void OnPickup(Orb orb)
		{
			GameCore.Assert(this, amount_per_orb > 0.0f, "amount_per_orb > 0");

			base.OnPickup(orb);

			// The target is still read after base.OnPickup, which may already have despawned this
			// object when the last orb is taken.
			if (targetController != null) {
				targetController.OnHPOrbPickup(amount_per_orb);
			}
		}
	}

	public class Orb : MonoBehaviour
	{
		/// <summary>
		/// Orbs go None, then Set (in flight), then Idle (pickup delay), then Pull (homing), then
		/// Pick (collected).
		/// </summary>
		private enum State
		{
			None,
			Set,
			Idle,
			Pull,
			Pick,
		};

		private State state = State.None;

		private MoveController targetController = null;

		private float delaySet = 0.0f;
		private float speed = 0.0f;

		private Orbs parent_orbs = null;

		private TrajectoryHelper trajectoryHelper = null;

		private Transform cachedTransform = null;

		private float delayPickup = 1.0f;
		private float accel = 0.5f;
		private float minimumDistance = 1.5f;

		readonly string pick_sound = "Item_Get";

		public void Init(Orbs orbs, Vector3 forward, MoveController target, float delay)
		{
			targetController = target;
			parent_orbs = orbs;
			delayPickup = delay;
			cachedTransform = transform;
			cachedTransform.forward = forward;

			Play();
		}

		void Update()
		{
			switch (state) {
				case State.Set:
					delaySet -= Time.deltaTime;
					if (delaySet <= 0.0f) {
						if (targetController != null) {
							if (GetComponent<Rigidbody>() != null) {
								// Once the flight time runs out, a kinematic body stops physics
								// from moving the orb, so Pull can drive the transform. With no
								// target, the orb stays in Set.
								GetComponent<Rigidbody>().isKinematic = true;
							}
							state = State.Idle;
						}
						delaySet = 0.0f;
					}
					break;
				case State.Idle:
					delayPickup -= Time.deltaTime;
					if (delayPickup <= 0.0f) {
						if (targetController != null) {
							// Speed starts at 0.1 and gains accel each frame rather than each
							// second: after 10 frames it is 0.1 + 10 × 0.5 = 5.1.
							speed = 0.1f;
							state = State.Pull;
						}
						delayPickup = 0.0f;
					}
					break;
				case State.Pull:
					{
						Vector3 target_pos = targetController.CachedTransform.position;
						target_pos.y += 0.5f;
						Vector3 vec = target_pos - cachedTransform.position;
						// Squared lengths are compared, so no square root is needed; a radius of
						// 1.5 gives 2.25. The aim point sits 0.5 above the target's position.
						if (vec.sqrMagnitude > minimumDistance*minimumDistance) {
							Vector3 move = vec.normalized * speed * Time.deltaTime;
							cachedTransform.position += move;
							speed += accel;
						}
						else {
							PickUp();
						}
					}
					break;
				case State.Pick:
					break;
			}
		}

		void Play()
		{
			trajectoryHelper = gameObject.AddComponent<TrajectoryHelper>();
			if (trajectoryHelper != null) {
				Vector3 vel = Vector3.zero;
				// The landing point is 2 to 4 units ahead, projected onto the ground and lifted by
				// 0.3.
				Vector3 target=Util.GetGroundContact(cachedTransform.position+cachedTransform.forward*Random.Range(2.0f,4.0f));

				target.y += 0.3f;

				float angle = 15.0f;
				// Rotating by 345° about x, which is −15°, tilts the forward direction 15° upward,
				// matching the launch angle passed below.
				cachedTransform.rotation *= Quaternion.Euler(new Vector3(360.0f-angle, 0.0f, 0.0f));

				vel = trajectoryHelper.GetVelocityWithAngleAndTarget(
					cachedTransform, 
					target, angle);

				Rigidbody body = gameObject.AddComponent<Rigidbody>();
				if (body != null) {
					body.mass = 1f;
					body.isKinematic = false;
					body.interpolation = RigidbodyInterpolation.None;
					GetComponent<Rigidbody>().velocity = vel;
				}

				// Set lasts exactly as long as the computed flight time, so it ends on landing.
				delaySet=trajectoryHelper.TimeToReachTarget(vel, angle, cachedTransform.position.y, target.y);
			}
			state = State.Set;
		}

		void PickUp()
		{
			GameCore.Assert(this, state == State.Pull, "state == State.Pull");
			// Pick is set before the callback and the deferred Destroy, so Update does nothing
			// more with this orb.
			state = State.Pick;

			parent_orbs.OnPickup(this);
			
			AudioController.Play(pick_sound);
            
			Destroy(gameObject);
		}
	}

	public class Orbs : MonoBehaviour
	{
		List<Orb> orbs = new List<Orb>();

		protected float amount_per_orb = 0.0f;
		protected MoveController targetController = null;

		public void Init(MoveController target, int orb_count, float amount)
		{
			GameCore.Assert(this, target != null, "target != null");
			GameCore.Assert(this, orb_count > 0, "orb_count > 0");

			targetController = target;

			Transform t0 = transform;
			Transform baseOrb = t0.GetChild(0);
			if (baseOrb != null) {
				baseOrb.gameObject.SetActive(false);
				for (int i = 0; i < orb_count; ++i) {
					Transform orb = Object.Instantiate(baseOrb);
					if (orb != null) {
						orb.gameObject.SetActive(true);
						orb.parent = t0;
						orb.localPosition = Vector3.zero;
						orb.localRotation = Quaternion.identity;
					}
				}
			}

			Vector3 forward = t0.forward;
			// Passing false skips inactive objects, which leaves out the deactivated template.
			Orb[] children = GetComponentsInChildren<Orb>(false);
			for (int i = 0; i < children.Length; ++i) {
				Orb orb = children[i];
				Vector3 dir = Quaternion.Euler(0, UnityEngine.Random.Range(0, 360), 0) * forward;
				// Each orb's idle wait is staggered; for example, the orb at i = 3 waits 0.3 s.
				orb.Init(this, dir, target,0.1f*i);
				orbs.Add(orb);
			}

			// For example, an amount of 30 over 3 orbs gives 10 per orb; orb_count is asserted
			// positive above.
			amount_per_orb = amount / orb_count;
		}

		public virtual void OnPickup(Orb orb)
		{
			orbs.Remove(orb);
			if (orbs.Count == 0) {
				Pools.Despawn(gameObject);
			}
		}
	}

}
