/*
 * Runs a monster's AI each frame through a state set by its spawner. The spawner calls OnSpawned
 * and then Wait, Encounter or StartCombat, and finally Patrol. Update dispatches the Patrol and
 * Combat states only while the monster is alive and animated. In combat it chases a target found
 * by FindTarget, turns to face it within attackRange, and plays a randomly chosen attack state
 * each time attackDelay runs out. OnDespawned removes the monster from GameMgr.
 */
using UnityEngine;

namespace Ire
{
	/// <summary>
	/// Spawned fighter driven by its spawner (wait, encounter, patrol, combat). In combat it runs
	/// to the nearest hostile character and plays an attack state when in range; the attack
	/// state's events fire its actions.
	/// </summary>
	public class MonsterController : MoveController
	{
		public MecanimEventData mecanimEventData;
		public Tribe tribe = Tribe.None;
		/// <summary>
		/// The search radius; FindTarget also uses it as its starting best distance, so a target at
		/// exactly this distance is accepted.
		/// </summary>
		public float sightRange = 10.0f;
		public float attackRange = 2.0f;
		public float moveSpeed = 3.0f;
		/// <summary>
		/// The number of seconds between attacks; attackDelay is reset to it after each attack.
		/// </summary>
		public float attackInterval = 2.0f;
		public string[] attackStates = new string[] { "Attack" };

		protected enum AIState
		{
			None,
			Wait,
			Patrol,
			Combat,
		}

		protected AIState aiState = AIState.None;
		private MoveController targetController;
		private GameObject[] patrolPoints = new GameObject[0];
		private int patrolIndex;
		private float attackDelay;

		public Tribe Tribe { get { return tribe; } }
		public MoveController TargetController { get { return targetController; } }
		public int MonsterIndex { get; set; }

		protected override MoveController GetTarget()
		{
			return targetController;
		}

		/// <summary>
		/// Fresh life; the enemy team registers as enemy with GameMgr, allies as players.
		/// </summary>
		public void OnSpawned()
		{
			Reset();
			aiState = AIState.None;
			targetController = null;
			attackDelay = 0.0f;
			GameMgr gm = Util.GetGameManager();
			if (gm != null)
			{
				// Only the Red team registers as enemies; every other team registers as players.
				if (TeamType == TeamType.Red)
				{
					gm.RegisterEnemy(this);
				}
				else
				{
					gm.RegisterPlayer(this);
				}
			}
		}

		public void OnDespawned()
		{
			aiState = AIState.None;
			targetController = null;
			Move(Vector3.zero);
			GameMgr gm = Util.GetGameManager();
			if (gm != null)
			{
				// Removal runs on both lists because the monster's registration is not recorded.
				gm.RemoveEnemy(this);
				gm.RemovePlayer(this);
			}
		}

		public void StartCombat()
		{
			// leaves the waiting pose, which would otherwise hold the fight off
			if (characterAnimation != null && characterAnimation.GetCurrentStateNameHash() == Animator.StringToHash("Base Layer.Wait"))
			{
				characterAnimation.Idle();
			}
			// The target is chosen immediately and may be null; UpdateCombat then searches again
			// each frame.
			aiState = AIState.Combat;
			targetController = FindTarget();
			if (Spawner != null)
			{
				// The spawner is notified on every call, including calls from Encounter and from
				// UpdatePatrol.
				Spawner.OnStartCombat();
			}
		}

		public void Wait()
		{
			aiState = AIState.Wait;
			if (characterAnimation != null)
			{
				characterAnimation.WaitMotion();
			}
		}

		public void Encounter()
		{
			if (characterAnimation != null)
			{
				characterAnimation.Encounter();
			}
			StartCombat();
		}

		/// <summary>
		/// Spawners call this after every other state, with no points when not patrolling.
		/// </summary>
		public void Patrol(GameObject[] points)
		{
			patrolPoints = points;
			patrolIndex = 0;
			// Patrol takes over only when no state was set earlier, so Wait and Combat are kept.
			// The points and index are stored either way.
			if (points.Length > 0 && aiState == AIState.None)
			{
				aiState = AIState.Patrol;
			}
		}

		/// <summary>
		/// Pools the effects of its actions and affects and hands its event data to GameMgr.
		/// </summary>
		public void LoadAdditionalData()
		{
			LoadActionEffects(mecanimEventData);
		}

		public override void OnPlayerSuccess()
		{
			aiState = AIState.None;
			Move(Vector3.zero);
			base.OnPlayerSuccess();
		}

		public Transform CreateParticle(Transform prefab, string dummyName, bool attach)
		{
			if (characterAnimation == null)
			{
				return null;
			}
			return characterAnimation.CreateParticle(prefab, dummyName, attach);
		}

		protected override void Update()
		{
			// The base update always runs first; the AI steps are skipped for a dead monster or
			// one without an animation.
			base.Update();
			if (hp == null || hp.IsAlive == false || characterAnimation == null)
			{
				return;
			}
			switch (aiState)
			{
			case AIState.Patrol:
				UpdatePatrol();
				break;
			case AIState.Combat:
				UpdateCombat();
				break;
			}
		}

		private void UpdatePatrol()
		{
			// Any target in sight ends the patrol and starts combat.
			MoveController found = FindTarget();
			if (found != null)
			{
				StartCombat();
				return;
			}
			// Movement waits until the animation is neutral, so an attack or reaction finishes
			// first.
			if (patrolPoints.Length == 0 || characterAnimation.IsNeutral() == false)
			{
				return;
			}
			Vector3 to = patrolPoints[patrolIndex].transform.position - cachedTransform.position;
			to.y = 0.0f;
			// Distances are measured on the horizontal plane. Within 0.5 the monster moves on to
			// the next point cyclically, so with three points index 2 goes to 0.
			if (to.magnitude < 0.5f)
			{
				patrolIndex = (patrolIndex + 1) % patrolPoints.Length;
				return;
			}
			RunTo(to);
		}

		private void UpdateCombat()
		{
			// A target that is missing, dead or inactive is replaced by a new search. If none is
			// found, the monster stops running and waits.
			if (targetController == null || targetController.HP == null || targetController.HP.IsAlive == false || targetController.gameObject.activeInHierarchy == false)
			{
				targetController = FindTarget();
				if (targetController == null)
				{
					StopRun();
					return;
				}
			}
			if (characterAnimation.IsNeutral() == false)
			{
				return;
			}
			Vector3 to = targetController.CachedTransform.position - cachedTransform.position;
			to.y = 0.0f;
			// The monster chases while out of range. Because of the early return, the attack timer
			// never runs during a chase.
			if (to.magnitude > attackRange)
			{
				RunTo(to);
				return;
			}
			StopRun();
			// A zero vector has no direction, so the facing is left as it was.
			if (to != Vector3.zero)
			{
				cachedTransform.forward = to.normalized;
			}
			// attackDelay starts at 0 after spawning, so the first attack in range plays on the
			// first neutral frame.
			attackDelay -= Time.deltaTime;
			if (attackDelay <= 0.0f && attackStates.Length > 0)
			{
				attackDelay = attackInterval;
				// Random.Range with int arguments excludes the upper bound, so every attack state
				// can be chosen.
				characterAnimation.PlayAnimation(attackStates[Random.Range(0, attackStates.Length)]);
			}
		}

		private void RunTo(Vector3 to)
		{
			// Callers pass only vectors longer than 0.5 or longer than attackRange, so the
			// normalized direction is not zero.
			Vector3 dir = to.normalized;
			cachedTransform.forward = dir;
			Move(dir * moveSpeed);
			characterAnimation.SetCommand(dir, Command.Run);
		}

		private void StopRun()
		{
			Move(Vector3.zero);
			characterAnimation.SetCommand(Vector3.zero, Command.None);
		}

		/// <summary>
		/// Nearest living character of the other team within sight.
		/// </summary>
		private MoveController FindTarget()
		{
			// Every active MoveController in the scene is scanned on each call.
			int hostile = GetHostileLayers();
			MoveController best = null;
			float best_distance = sightRange;
			MoveController[] all = FindObjectsOfType<MoveController>();
			for (int i = 0; i < all.Length; ++i)
			{
				MoveController mc = all[i];
				if (mc == this || mc.HP == null || mc.HP.IsAlive == false || mc.CharacterAnimation == null)
				{
					continue;
				}
				// Characters are skipped unless their layer's bit is set in the hostile mask.
				if ((hostile & (1 << mc.gameObject.layer)) == 0)
				{
					continue;
				}
				float distance = Vector3.Distance(mc.CachedTransform.position, cachedTransform.position);
				// Using <= means the last of several equally near characters wins.
				if (distance <= best_distance)
				{
					best_distance = distance;
					best = mc;
				}
			}
			return best;
		}
	}
}
