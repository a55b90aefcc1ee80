/*
 * Runs a character's life on top of its sibling HP, Status, Stamina, Rage and CharacterAnimation
 * components. Awake calls Init, which caches components, makes a GUID, calls Reset and then pools
 * action effects. Each Update applies the affect list, counts down a running super combo and moves
 * by the velocity last given to Move. Damage goes from OnDamage through HP, Status and the spawner
 * into either a hit animation or Die. Die clears affects and actions, notifies the spawner and
 * waits for the death animation before OnDeathEnd.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Ire
{
	/// <summary>
	/// Base of every character and breakable object: holds HP, Status, Stamina, Rage, Ability and
	/// the character animation, looks up its actions and affects in the system data, creates the
	/// action objects, applies its affects every frame until they end, takes damage and reports its
	/// death to its spawner.
	/// </summary>
	public abstract class MoveController : MonoBehaviour
	{
		public int level = 1;
		public ElementType elementType = ElementType.None;
		public AbnormalType abnormalType = AbnormalType.None;
		public TeamType teamType = TeamType.Red;
		// base values; buffs are added to a copy of them
		public Ability baseAbility = new Ability();
		// key of this character's list in the action table
		public string actionKey = string.Empty;
		// size of the trigger of an area action
		public float actionRadius = 1.5f;
		/// <summary>
		/// Returned by TryGuard when a guard succeeds; TryGuard returns 0 when there is no guard.
		/// </summary>
		public int guardLevel = 1;
		/// <summary>
		/// These three are copied into Status on every Reset, so a change takes effect at the next
		/// life.
		/// </summary>
		public float maxGroggy = 1000.0f;
		public float maxStability = 100.0f;
		public float maxDecStabilityPerSec = 50.0f;
		/// <summary>
		/// Looked up in the affect table on Reset; an empty name or a missing row leaves Status
		/// without a groggy affect.
		/// </summary>
		public string groggyAffect = "Groggy";
		/// <summary>
		/// Seconds a super combo lasts once it starts.
		/// </summary>
		public float superComboTime = 10.0f;
		/// <summary>
		/// Fraction of maxHealth that RecoverHP restores: 0.3 with 1000 max HP gives 300.
		/// </summary>
		public float recoverHPRate = 0.3f;
		/// <summary>
		/// Returned by the virtual GetWeaponGrade.
		/// </summary>
		public int weaponGrade = 0;

		// layer of each team, indexed by TeamType
		static readonly string[] teamLayers = { "monster", "player" };

		protected Transform cachedTransform;
		protected Collider cachedCollider;
		protected Ability ability;
		protected HP hp;
		protected Status status;
		protected Stamina stamina;
		protected Rage rage;
		protected CharacterAnimation characterAnimation;
		protected CameraMan cameraMan;

		/// <summary>
		/// Init assigns a new value, so each Awake gives a distinct GUID.
		/// </summary>
		private string guid = string.Empty;
		private Spawner spawner;
		/// <summary>
		/// Active affects, filled by AddAffect and applied each Update until Apply reports that the
		/// affect has ended.
		/// </summary>
		private List<Affect> affects = new List<Affect>();
		/// <summary>
		/// One and Move actions keyed by action name; a new action under a name already in use
		/// destroys the old one.
		/// </summary>
		private Dictionary<string, ActionBase> aniActions = new Dictionary<string, ActionBase>();
		/// <summary>
		/// These are the two ends of a back attack: backAttackTo is the held target and
		/// backAttackBy is the holder. BackAttack sets both and EndBack_Attack clears both.
		/// </summary>
		private MoveController backAttackTo;
		private MoveController backAttackBy;
		private BreakablePart partAttackTo;
		/// <summary>
		/// Set by Die and cleared only by Reset; while it is set, a second Die and any further
		/// OnDamage do nothing.
		/// </summary>
		private bool dying;
		private bool superCombo;
		private float superComboRemain;
		private float superComboGauge;
		/// <summary>
		/// Units per second, taken from the last Move call and applied every frame until it is
		/// replaced, or zeroed by Die or Reset.
		/// </summary>
		private Vector3 moveVelocity = Vector3.zero;

		public Transform CachedTransform { get { return cachedTransform; } }
		public string GUID { get { return guid; } }
		public ElementType ElementType { get { return elementType; } }
		public AbnormalType AbnormalType { get { return abnormalType; } }
		public int Level { get { return level; } }
		public HP HP { get { return hp; } }
		public Status Status { get { return status; } }
		public Ability Ability { get { return ability; } }
		public CharacterAnimation CharacterAnimation { get { return characterAnimation; } }
		public MoveController BackAttackTo { get { return backAttackTo; } }
		public MoveController BackAttackBy { get { return backAttackBy; } }
		public BreakablePart PartAttackTo { get { return partAttackTo; } }
		public Spawner Spawner { get { return spawner; } set { spawner = value; } }
		public float SuperComboGauge { get { return superComboGauge; } }

		/// <summary>
		/// Setting the team also moves the object to that team's layer, so the other team's
		/// actions find it.
		/// </summary>
		public TeamType TeamType
		{
			get { return teamType; }
			set
			{
				teamType = value;
				// Red (0) maps to the monster layer and Blue (1) to the player layer. An unknown
				// layer name gives -1 and leaves the layer as it was.
				int layer = LayerMask.NameToLayer(teamLayers[(int)value]);
				if (layer >= 0)
				{
					gameObject.layer = layer;
				}
			}
		}

		protected virtual void Awake()
		{
			Init();
		}

		// ObjectSpawner enables its object while still holding it as a child: that spawner is the one to report to
		protected virtual void OnEnable()
		{
			// GetComponentInParent also checks this object itself; with no match, the spawner set
			// through the Spawner property stays.
			Spawner parent = GetComponentInParent<Spawner>();
			if (parent != null)
			{
				spawner = parent;
			}
		}

		protected virtual void Init()
		{
			cachedTransform = transform;
			guid = Guid.NewGuid().ToString();
			hp = GetComponent<HP>();
			status = GetComponent<Status>();
			stamina = GetComponent<Stamina>();
			rage = GetComponent<Rage>();
			cachedCollider = GetComponent<Collider>();
			// The true argument finds the animation even on an inactive child.
			characterAnimation = GetComponentInChildren<CharacterAnimation>(true);
			if (characterAnimation != null)
			{
				characterAnimation.Init(this);
			}
			// Reset already looks up the groggy affect, so SystemDataMgr must be loaded before
			// Awake.
			Reset();
			// each instance pools the effects of its actions under its own GUID
			if (actionKey != string.Empty)
			{
				LoadActionEffects();
			}
		}

		/// <summary>
		/// Back to a fresh life: affects stopped, ability rebuilt, HP, status, stamina, rage and
		/// animation reset.
		/// </summary>
		protected virtual void Reset()
		{
			// Affects and animation actions stop first so that none of them acts on the new life.
			// Unity also calls a MonoBehaviour method named Reset in the editor when the component
			// is added or reset.
			StopAffects();
			ClearAniActions();
			SetAbility();
			backAttackTo = null;
			backAttackBy = null;
			partAttackTo = null;
			dying = false;
			superCombo = false;
			moveVelocity = Vector3.zero;
			if (hp != null)
			{
				hp.Reset();
			}
			if (status != null)
			{
				// The limits and the groggy affect are handed over before status.Reset, which
				// comes last.
				status.MaxGroggy = maxGroggy;
				status.MaxStability = maxStability;
				status.MaxDecStabilityPerSec = maxDecStabilityPerSec;
				if (groggyAffect != string.Empty)
				{
					SDataAffect groggy = GetAffect(groggyAffect);
					if (groggy != null)
					{
						status.SetGroggyAffect(groggy);
					}
				}
				status.Reset();
			}
			if (stamina != null)
			{
				stamina.Reset();
			}
			if (rage != null)
			{
				rage.Reset();
			}
			if (characterAnimation != null)
			{
				characterAnimation.Reset();
			}
		}

		protected virtual void SetAbility()
		{
			// A fresh Ability each time, so buffs added to the old one do not carry over.
			InitAbilityVariable();
			ability.Add(baseAbility);
		}

		protected void InitAbilityVariable()
		{
			ability = new Ability();
		}

		protected virtual void Update()
		{
			// Affects run before the super combo timer and the movement step.
			UpdateAffects();
			if (superCombo)
			{
				// With superComboTime 10, about 10 seconds of frame time pass before the combo
				// ends and Status clears its gauge.
				superComboRemain -= Time.deltaTime;
				if (superComboRemain <= 0.0f)
				{
					superCombo = false;
					if (status != null)
					{
						status.ClearSuperComboGauge();
					}
				}
			}
			if (moveVelocity != Vector3.zero)
			{
				Vector3 delta = moveVelocity * Time.deltaTime;
				// An enabled CharacterController moves with collision; otherwise the transform is
				// shifted directly and no collision is checked.
				CharacterController cc = GetComponent<CharacterController>();
				if (cc != null && cc.enabled)
				{
					cc.Move(delta);
				}
				else
				{
					cachedTransform.position += delta;
				}
			}
		}

		#region ability
		public float GetAttackPower() { return ability.AttackPower; }
		public float GetDefensePower() { return ability.DefensePower; }
		public float GetElementPower() { return ability.ElementPower; }
		public float GetCriticalRate() { return ability.CriticalRate; }
		public float GetAbnormalPower() { return ability.AbnormalPower; }
		public float GetForce() { return ability.Force; }

		/// <summary>
		/// Types without a case here, such as None, give 0.
		/// </summary>
		public float GetElementResist(ElementType type)
		{
			switch (type)
			{
			case ElementType.Fire:
				return ability.FireResist;
			case ElementType.Wind:
				return ability.WindResist;
			case ElementType.Electronic:
				return ability.ElectronicResist;
			case ElementType.Darkness:
				return ability.DarknessResist;
			}
			return 0.0f;
		}

		/// <summary>
		/// Berserker power counts only while raging.
		/// </summary>
		public float GetBerserkerPower()
		{
			if (rage != null && rage.IsRaging())
			{
				return ability.BerserkerPower;
			}
			return 0.0f;
		}

		/// <summary>
		/// Types without a case here give 0 immunity.
		/// </summary>
		public float GetAbnormalImmune(AbnormalType type)
		{
			switch (type)
			{
			case AbnormalType.Stun:
				return ability.StunImmune;
			case AbnormalType.Weak:
				return ability.WeakImmune;
			case AbnormalType.Poison:
				return ability.PoisonImmune;
			case AbnormalType.Explosion:
				return ability.ExplosionImmune;
			}
			return 0.0f;
		}

		public virtual int GetWeaponGrade()
		{
			return weaponGrade;
		}
		#endregion

		#region actions
		protected virtual bool UsePlayerData
		{
			get { return false; }
		}

		protected SDataActionMgr ActionMgr
		{
			// The cast gives both branches of the conditional one base type.
			get { return UsePlayerData ? (SDataActionMgr)SystemDataMgr.Instance.PlayerActionMgr : SystemDataMgr.Instance.MonsterActionMgr; }
		}

		protected SDataAffectMgr AffectMgr
		{
			get { return UsePlayerData ? (SDataAffectMgr)SystemDataMgr.Instance.PlayerAffectMgr : SystemDataMgr.Instance.MonsterAffectMgr; }
		}

		public SDataAction GetAction(string actionName)
		{
			// Searches the list for actionKey by Name. A missing list or name logs an error and
			// gives null, and PlayAction and StartBodyAction then do nothing.
			List<SDataAction> list = ActionMgr.Find(actionKey);
			if (list != null)
			{
				for (int i = 0, max = list.Count; i < max; ++i)
				{
					if (list[i].Name == actionName)
					{
						return list[i];
					}
				}
			}
			GameCore.LogError(this, "cant find action " + actionKey + "." + actionName);
			return null;
		}

		public SDataAffect GetAffect(string affectName)
		{
			return AffectMgr.Find(affectName);
		}

		/// <summary>
		/// Pools the effects of every action of this character's key and of their affects.
		/// </summary>
		protected void LoadActionEffects()
		{
			List<SDataAction> list = ActionMgr.Find(actionKey);
			if (list == null)
			{
				return;
			}
			// Each action's Init runs with this character, and so does the Init of each named
			// affect that is found.
			for (int i = 0, max = list.Count; i < max; ++i)
			{
				list[i].Init(this);
				if (list[i].AffectName != string.Empty)
				{
					SDataAffect affect = GetAffect(list[i].AffectName);
					if (affect != null)
					{
						affect.Init(this);
					}
				}
			}
		}

		/// <summary>
		/// Pools the action effects again and hands the character's event data to GameMgr.
		/// </summary>
		protected void LoadActionEffects(MecanimEventData events)
		{
			LoadActionEffects();
			GameMgr gm = Util.GetGameManager();
			if (gm != null && events != null)
			{
				gm.AddMecanimEventData(events);
			}
		}

		public int GetHostileLayers()
		{
			// With two teams, 1 - teamType picks the other team. Red gives index 1, the player
			// layer, returned as the mask bit 1 << layer; a missing layer gives the empty mask 0.
			int layer = LayerMask.NameToLayer(teamLayers[1 - (int)teamType]);
			if (layer < 0)
			{
				return 0;
			}
			return 1 << layer;
		}

		protected virtual MoveController GetTarget()
		{
			return null;
		}

		public void PlayAction(string actionName)
		{
			SDataAction data = GetAction(actionName);
			if (data != null)
			{
				CreateAction(data);
			}
		}

		public void StartBodyAction(string actionName)
		{
			SDataAction data = GetAction(actionName);
			if (data != null)
			{
				GameCore.Assert(this, data.Type == ActionType.Body, "data.Type == ActionType.Body");
				CreateAction(data);
			}
		}

		public void EndBodyAction(string actionName)
		{
			ActionBase action;
			// Finds only actions registered with AddAniAction; an unknown name does nothing.
			if (aniActions.TryGetValue(actionName, out action) && action != null)
			{
				action.Destroy();
			}
		}

		/// <summary>
		/// Builds the action object at the character for the record's ActionType. Actions that
		/// follow the body (a Move action travels with the dashing character) are parented to it;
		/// One and Move actions last at most until the animation state changes.
		/// </summary>
		public ActionBase CreateAction(SDataAction actionData)
		{
			GameObject go = new GameObject(actionData.Name);
			Transform t = go.transform;
			// The action starts at the collider's center, facing the way the character faces.
			t.position = GetCenter();
			t.rotation = cachedTransform.rotation;
			// The usual target comes from the virtual GetTarget. Back uses the held target
			// instead, and Break uses the MoveController that owns the attacked part.
			MoveController target = GetTarget();
			switch (actionData.Type)
			{
			case ActionType.Back:
				target = backAttackTo;
				break;
			case ActionType.Break:
				target = (partAttackTo != null) ? partAttackTo.GetComponentInParent<MoveController>() : null;
				break;
			case ActionType.Shot:
			case ActionType.Throw:
			case ActionType.Homming:
			case ActionType.Move:
				// These types get a small trigger of radius 0.3 at their own origin.
				AddTrigger(go, 0.3f, Vector3.zero);
				break;
			default:
				// Other types get an area trigger pushed forward by half its radius: actionRadius
				// 1.5 puts its center 0.75 ahead. Back and Break get no trigger at all.
				AddTrigger(go, actionRadius, new Vector3(0.0f, 0.0f, actionRadius * 0.5f));
				break;
			}
			switch (actionData.Type)
			{
			case ActionType.Body:
			case ActionType.Gesture:
			case ActionType.Sticky:
			case ActionType.Enclose:
			case ActionType.Move:
				// Parented actions move and turn with the character.
				t.parent = cachedTransform;
				break;
			}

			ActionBase action = null;
			switch (actionData.Type)
			{
			case ActionType.One: action = go.AddComponent<OneAction>(); break;
			case ActionType.Dot: action = go.AddComponent<DotAction>(); break;
			case ActionType.Alone: action = go.AddComponent<AloneAction>(); break;
			case ActionType.Sticky: action = go.AddComponent<StickyAction>(); break;
			case ActionType.Move: action = go.AddComponent<MoveAction>(); break;
			case ActionType.Shot: action = go.AddComponent<ShotAction>(); break;
			case ActionType.Throw: action = go.AddComponent<ThrowAction>(); break;
			case ActionType.Homming: action = go.AddComponent<HommingAction>(); break;
			case ActionType.Back: action = go.AddComponent<BackAction>(); break;
			case ActionType.Break: action = go.AddComponent<BreakAction>(); break;
			case ActionType.Body: action = go.AddComponent<BodyAction>(); break;
			case ActionType.Gesture: action = go.AddComponent<GestureAction>(); break;
			case ActionType.Enclose: action = go.AddComponent<EncloseAction>(); break;
			case ActionType.Floor: action = go.AddComponent<FloorAction>(); break;
			default:
				GameCore.LogError(this, "unknown action type " + actionData.Type);
				// An unknown type removes the half-built object and gives null.
				Destroy(go);
				return null;
			}
			// The action is given its attacker, target and record before it is registered by name.
			action.Init(this, target, actionData);
			if (actionData.Type == ActionType.One || actionData.Type == ActionType.Move)
			{
				// Registering by name means a new One or Move action of the same name ends the
				// previous one.
				AddAniAction(actionData.Name, action);
			}
			return action;
		}

		private static void AddTrigger(GameObject go, float radius, Vector3 center)
		{
			SphereCollider col = go.AddComponent<SphereCollider>();
			col.radius = radius;
			col.center = center;
			col.isTrigger = true;
			// Every trigger object also gets a Projectile component.
			go.AddComponent<Projectile>();
		}

		public void AddAniAction(string name, ActionBase action)
		{
			ActionBase old;
			// An existing entry is removed first. It is destroyed only when it is a different
			// action, so re-adding the same action keeps it alive.
			if (aniActions.TryGetValue(name, out old))
			{
				aniActions.Remove(name);
				if (old != null && old != action)
				{
					old.Destroy();
				}
			}
			aniActions[name] = action;
		}

		public void RemoveAniAction(string name)
		{
			// Only forgets the entry; the action itself is not destroyed.
			aniActions.Remove(name);
		}

		public void ClearAniActions()
		{
			// The values are copied and the dictionary cleared before any Destroy, so the loop
			// walks the copy even if a Destroy calls RemoveAniAction.
			List<ActionBase> actions = new List<ActionBase>(aniActions.Values);
			aniActions.Clear();
			foreach (ActionBase action in actions)
			{
				if (action != null)
				{
					action.Destroy();
				}
			}
		}
		#endregion

		#region affects
		public void AddAffect(Affect affect)
		{
			// Duplicates are not checked: an affect added twice is applied twice per frame.
			affects.Add(affect);
		}

		private void UpdateAffects()
		{
			if (affects.Count == 0)
			{
				return;
			}
			// Apply runs on a snapshot, so affects added during this pass wait until the next
			// frame.
			Affect[] current = affects.ToArray();
			for (int i = 0; i < current.Length; ++i)
			{
				Affect affect = current[i];
				// An affect removed by an earlier Apply in this pass is skipped.
				if (affects.Contains(affect) == false)
				{
					continue;
				}
				// a death inside Apply has already stopped and cleared every affect
				if (affect.Apply() && affects.Remove(affect))
				{
					affect.Stop();
				}
			}
		}

		protected void StopAffects()
		{
			// The list is cleared before any Stop runs, so a Stop that touches the list does not
			// disturb this loop.
			Affect[] current = affects.ToArray();
			affects.Clear();
			for (int i = 0; i < current.Length; ++i)
			{
				current[i].Stop();
			}
		}
		#endregion

		#region damage and death
		public bool TryParry(Vector3 attackDir)
		{
			// A parry needs a positive Parry value and an attack from the front.
			return ability.Parry > 0.0f && IsFacing(attackDir);
		}

		public void OnSuccessParry(MoveController from)
		{
			if (characterAnimation != null)
			{
				characterAnimation.Parry_Attack();
			}
		}

		/// <summary>
		/// Returns this character's guard level when it is guarding and faces the attack, else 0.
		/// </summary>
		public int TryGuard(Vector3 attackDir)
		{
			if (characterAnimation != null && characterAnimation.IsGuarding() && IsFacing(attackDir))
			{
				return guardLevel;
			}
			return 0;
		}

		// the attack pushes along attackDir, so it comes from the front when it points against
		// the facing
		private bool IsFacing(Vector3 attackDir)
		{
			// For forward (0,0,1), an attack direction of (0,0,-1) gives -1 and counts as facing;
			// a sideways (1,0,0) gives 0 and does not.
			return Vector3.Dot(cachedTransform.forward, attackDir) < 0.0f;
		}

		public void OnDamage(Affect_Damage affect)
		{
			// Ignored without HP, once HP is empty, or while dying.
			if (hp == null || hp.IsAlive == false || dying)
			{
				return;
			}
			// Evaded hits still reach Status, along with the game's suspend state, but change no
			// HP.
			bool suspend = IsSuspend();
			if (affect.IsEvaded())
			{
				if (status != null)
				{
					status.OnDamage(affect, suspend);
				}
				return;
			}
			if (affect.GetAffectType() == AffectType.KillMySelf)
			{
				if (spawner != null)
				{
					spawner.OnDie();
				}
				hp.KillMySelf(affect.GetDestructionType());
				return;
			}

			// remain is the HP left after the physical damage.
			float remain = hp.Damage(affect.GetPhysicalDamage());
			// The attacker gains the affect's rage only for positive physical damage, and only
			// when it has Rage.
			if (affect.GetPhysicalDamage() > 0.0f && affect.Creator != null && affect.Creator.rage != null)
			{
				affect.Creator.rage.AddRage(affect.GetRage());
			}
			if (status != null)
			{
				status.OnDamage(affect, suspend);
			}
			if (spawner != null)
			{
				spawner.OnDamage(hp.NormalizedHP);
			}
			// Above zero, the character plays a hit at the step Status picks, flagged when the
			// attacker is the one holding it from behind. At zero or below, it dies.
			if (remain > 0.0f)
			{
				int hit_step = (status != null) ? status.GetHitStep(affect) : 0;
				if (characterAnimation != null)
				{
					characterAnimation.Hit(affect, hit_step, backAttackBy != null && affect.Creator == backAttackBy);
				}
			}
			else
			{
				Die(affect.GetDestructionType());
			}
		}

		private bool IsSuspend()
		{
			GameMgr gm = Util.GetGameManager();
			return gm != null && gm.IsSuspend;
		}

		/// <summary>
		/// Called by HP when it is emptied without damage (falling, self destruction).
		/// </summary>
		public void OnKilled(DestructionType type)
		{
			Die(type);
		}

		// an object carrying an Explosive breaks apart the way it was destroyed
		private void Die(DestructionType type)
		{
			// Die runs once per life, though both OnKilled and OnDamage can reach it.
			if (dying)
			{
				return;
			}
			dying = true;
			// Movement, affects, animation actions and a held back attack all end before anything
			// else is notified.
			moveVelocity = Vector3.zero;
			StopAffects();
			ClearAniActions();
			if (backAttackTo != null)
			{
				EndBack_Attack();
			}
			if (status != null)
			{
				status.OnDie();
			}
			if (characterAnimation != null)
			{
				characterAnimation.Die();
			}
			// Explosive gets the destruction type, the position, an upward direction and a null
			// last argument.
			Explosive explosive = GetComponent<Explosive>();
			if (explosive != null)
			{
				GameCore.LogDebug(this, "explode " + type);
				explosive.Explode(type, cachedTransform.position, Vector3.up, null);
			}
			// The subclass hook runs before the spawner hears OnSpawnedDie.
			OnDie();
			if (spawner != null)
			{
				spawner.OnSpawnedDie();
			}
			StartCoroutine(WaitDeathEnd());
		}

		protected virtual void OnDie()
		{
		}

		private IEnumerator WaitDeathEnd()
		{
			// Waiting one frame lets the animator enter its Die state.
			yield return null;
			if (characterAnimation != null && characterAnimation.animator != null)
			{
				int die_state = Animator.StringToHash("Base Layer.Die");
				while (true)
				{
					AnimatorStateInfo info = characterAnimation.animator.GetCurrentAnimatorStateInfo(0);
					// The wait ends once the base layer is not in Base Layer.Die or the clip has
					// played through (normalizedTime 1). Without an animator, it ends after the
					// first frame.
					if (info.fullPathHash != die_state || info.normalizedTime >= 1.0f)
					{
						break;
					}
					yield return null;
				}
			}
			OnDeathEnd();
		}

		/// <summary>
		/// The death animation is done: the spawner takes the object back.
		/// </summary>
		protected virtual void OnDeathEnd()
		{
			if (spawner != null)
			{
				spawner.OnSpawnedEnd();
			}
		}

		public void Invincible(float holdTime)
		{
			if (hp != null)
			{
				hp.Invincible(holdTime);
			}
		}

		public void MakeStun(float holdTime)
		{
			if (characterAnimation != null)
			{
				characterAnimation.Stun();
			}
		}

		public void ReleaseStun()
		{
			if (characterAnimation != null)
			{
				characterAnimation.ReleaseStun();
			}
		}

		public void MakeGroggy(float holdTime)
		{
			if (status == null)
			{
				return;
			}
			// Needs Status: groggy starts and all breakable parts are shown before the animation
			// plays and GameMgr is told.
			status.StartGroggy();
			status.ShowAllBreakablePart();
			if (characterAnimation != null)
			{
				characterAnimation.Groggy();
			}
			GameMgr gm = Util.GetGameManager();
			if (gm != null)
			{
				gm.OnMakeGroggy(this);
				// each shown part is offered to the player, through its picker when it has one
				BreakablePart[] parts = GetComponentsInChildren<BreakablePart>();
				for (int i = 0; i < parts.Length; ++i)
				{
					gm.OnShowBreakablePart(this, parts[i].GetComponentInChildren<Picker>());
				}
			}
		}

		public void ReleaseGroggy()
		{
			if (status != null)
			{
				status.EndGroggy();
			}
			// The wake-up animation plays only for a living character.
			if (characterAnimation != null && hp != null && hp.IsAlive)
			{
				characterAnimation.WakeUp();
			}
			GameMgr gm = Util.GetGameManager();
			if (gm != null)
			{
				gm.OnReleaseGroggy(this);
			}
		}

		public void OnHPOrbPickup(float amount)
		{
			if (hp != null)
			{
				hp.Recover(amount);
			}
		}

		public void RecoverHP()
		{
			if (hp != null)
			{
				hp.Recover(hp.maxHealth * recoverHPRate);
			}
		}
		#endregion

		#region super combo, stamina, rage
		public void SetSuperComboGauge(float normalized, bool isAdd)
		{
			superComboGauge = normalized;
		}

		/// <summary>
		/// Starts the super combo when the gauge is full; it lasts superComboTime seconds and
		/// then empties the gauge.
		/// </summary>
		public bool StartSuperCombo()
		{
			// Fails while a combo is already running or while the gauge is below 1, its full
			// value.
			if (superCombo || superComboGauge < 1.0f)
			{
				return false;
			}
			superCombo = true;
			superComboRemain = superComboTime;
			return true;
		}

		public bool IsSuperCombo()
		{
			return superCombo;
		}

		public virtual void NotEnoughStamina()
		{
			GameCore.LogDebug(name + " not enough stamina");
		}

		public void StopRage()
		{
			if (characterAnimation != null)
			{
				characterAnimation.StopRage();
			}
		}
		#endregion

		#region movement, camera, summon
		public void Move(Vector3 move)
		{
			// Update multiplies this by frame time, so it is a velocity in units per second;
			// Vector3.zero stops the movement.
			moveVelocity = move;
		}

		public Vector3 GetCenter()
		{
			if (cachedCollider != null)
			{
				// World-space center of the collider's bounds, which can differ from the
				// transform's position.
				return cachedCollider.bounds.center;
			}
			return cachedTransform.position;
		}

		public void Summon(string name)
		{
			if (spawner == null)
			{
				return;
			}
			// Summons at the named dummy object when the animation has one, else at the
			// character's position; without a spawner nothing happens.
			Transform dummy = (characterAnimation != null) ? characterAnimation.GetDummyObject(name) : null;
			spawner.Summon((dummy != null) ? dummy.position : cachedTransform.position);
		}

		public void ZoomInCamera(float anim, float time)
		{
			// Does nothing while cameraMan is unset.
			if (cameraMan != null)
			{
				cameraMan.ZoomIn(anim, time);
			}
		}

		public void ZoomOutCamera(float anim)
		{
			if (cameraMan != null)
			{
				cameraMan.ZoomOut(anim);
			}
		}
		#endregion

		#region back and part attack
		/// <summary>
		/// Grabs the target from behind; until EndBack_Attack only this pair takes each other's
		/// affects.
		/// </summary>
		public void BackAttack(MoveController target)
		{
			// Links both sides so each can find the other, then plays the grab animation here and
			// the held animation on the target.
			backAttackTo = target;
			target.backAttackBy = this;
			if (characterAnimation != null)
			{
				characterAnimation.Back_Attack();
			}
			if (target.characterAnimation != null)
			{
				target.characterAnimation.Back_Hold();
			}
		}

		public void EndBack_Attack()
		{
			if (backAttackTo != null)
			{
				// Clears the target's link and plays its release animation; this side's link is
				// cleared even when no target was held.
				backAttackTo.backAttackBy = null;
				if (backAttackTo.characterAnimation != null)
				{
					backAttackTo.characterAnimation.Back_Release();
				}
			}
			backAttackTo = null;
		}

		public void PartAttack(BreakablePart part)
		{
			partAttackTo = part;
			if (characterAnimation != null)
			{
				characterAnimation.Part_Attack();
			}
		}

		public void EndPart_Attack()
		{
			partAttackTo = null;
		}

		public void OnPart_Hit(BreakablePart part)
		{
			if (part == null)
			{
				return;
			}
			// The part is switched off, the part-hit animation plays, and the spawner drops that
			// part's body parts at its position.
			part.Off();
			if (characterAnimation != null)
			{
				characterAnimation.Part_Hit(part);
			}
			if (spawner != null)
			{
				spawner.DropBodyParts(part.part, part.transform.position);
			}
		}
		#endregion

		public virtual void OnPlayerSuccess()
		{
			// Only a living character plays the success animation.
			if (characterAnimation != null && hp != null && hp.IsAlive)
			{
				characterAnimation.Mission_Success();
			}
		}
	}
}
