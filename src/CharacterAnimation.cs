/*
 * Drives a character's Unity Animator and the visual and audio effects tied to it, with a
 * MoveController owner supplying element type, HP, movement, camera and actions. Init must set the
 * owner before Reset, which clears the pending command, pools particle prefabs, finds weapons,
 * trails and dummies, binds animator parameters once, and then plays idle with weapons shown. The
 * pending command, the stun flag and the run blend values are read back into animator parameters
 * through lambdas registered in SetMecanim. Entering interrupting states runs ClearAll, which
 * drops the command and despawns the particles this object tracks. Many private handlers take one
 * comma-separated string, parsed with the invariant culture where numbers are involved.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using UnityEngine;

namespace Ire
{
	//! abstract class for general character animation
	public abstract class CharacterAnimation : MecanimBehaviour
	{
		/// <summary>
		/// Awake asserts that its integer value is below 100, and its ToString() becomes a folder
		/// segment in the element particle resource path built in SetParticlePrefabs.
		/// </summary>
		public ItemType itemType = ItemType.None;	// if nothing, means the hand

		/// <summary>
		/// Registered in SetParticlePrefabs under each prefab's object name; null slots are
		/// skipped, and every slot is nulled in OnDestroy.
		/// </summary>
		public Transform[] particlePrefabs;
		/// <summary>
		/// Relative names loaded from "Particle/&lt;itemType&gt;/&lt;element&gt;/&lt;name&gt;" and
		/// keyed by that relative name, not by the loaded object's name.
		/// </summary>
		public string[] elementParticlePrefabs;

		/// <summary>
		/// Loaded once in SetWeapons for the owner's element and shared by both trails; OnDestroy
		/// rebuilds the same resource name to unload it, so the element type and
		/// GameCore.UseDistortion must match between load and unload.
		/// </summary>
		private Material trailMaterial = null;

		/// <summary>
		/// Name-to-prefab lookup used by PlayParticle and StartParticle; the first registration of
		/// a name wins and later ones are ignored.
		/// </summary>
		protected Dictionary<string, Transform> particlePrefabList = new Dictionary<string, Transform>();

		/// <summary>
		/// Set only by Init; most methods dereference it, or its HP, without a null check, so Init
		/// must run before Reset and before any animation call.
		/// </summary>
		protected MoveController owner = null;
		protected Transform cachedTrasform = null;

		protected Transform weapon_R = null;
		protected Transform weapon_L = null;
		protected MeleeWeaponTrail weaponTrail_R = null;
		protected MeleeWeaponTrail weaponTrail_L = null;

		protected Animator weapon_L_Animator = null;

		/// <summary>
		/// Read into the animator's "Stun" parameter through the binding in SetMecanim; Stun sets
		/// it, ReleaseStun and Reset clear it.
		/// </summary>
		protected bool stun = false;
		
		/// <summary>
		/// Feeds the animator's "Speed" parameter; in this class it is only reset to zero.
		/// </summary>
		protected float curSpeed = 0.0f;

        public System.Action<string> OnIdle = null;

		// hold several commands in one update
		protected class ReservedCmd
		{
			public Vector3 direction = Vector3.zero;
			public Command command = Command.None;
		};

		protected AIController aiController = null;

		/// <summary>
		/// One flag for both hands: ShowWeapon and HideWeapon return early when it already matches,
		/// so showing only "Right" still marks every weapon as shown.
		/// </summary>
		private bool hideWeapon = false;

		// just for step sound
		private Transform bip001_Footsteps = null;

		// the particle in charge all in object instantiated from origin object.
		protected Dictionary<string, Transform> particleInCharge = new Dictionary<string, Transform>();
		/// <summary>
		/// Dummy child name to transform, rebuilt by SetDummyObjects; CreateParticle and
		/// GetDummyObject resolve names through it.
		/// </summary>
		protected Dictionary<string, Transform> dummyObjects = new Dictionary<string, Transform>();

		/// <summary>
		/// Full-path hashes of layer-0 state names, compared with AnimatorStateInfo.fullPathHash; a
		/// state renamed in the controller silently stops matching until its string here changes
		/// too.
		/// </summary>
		protected int summon_State = Animator.StringToHash("Base Layer.Summon");
		protected int idle_State = Animator.StringToHash("Base Layer.Idle");
		protected int run_State = Animator.StringToHash("Base Layer.Run");
		protected int hit1_State = Animator.StringToHash("Base Layer.Hit.Hit1");
		protected int hit2_State = Animator.StringToHash("Base Layer.Hit.Hit2");
		protected int hit3_State = Animator.StringToHash("Base Layer.Hit.Hit3");
		protected int explode_State = Animator.StringToHash("Base Layer.Hit.Explode");
		protected int die_State = Animator.StringToHash("Base Layer.Die");
		protected int stun_State = Animator.StringToHash("Base Layer.Stun");
		protected int wait_State = Animator.StringToHash("Base Layer.Wait");
		protected int backAttack_State = Animator.StringToHash("Base Layer.Back_Attack");
		protected int backHold_State = Animator.StringToHash("Base Layer.Back_Hold");
		protected int backRelease_State = Animator.StringToHash("Base Layer.Back_Release");
		protected int backHit_State = Animator.StringToHash("Base Layer.Back_Hit");
		protected int parryAttack_State = Animator.StringToHash("Base Layer.Parry_Attack");
		protected int missionSuccess_State = Animator.StringToHash("Base Layer.Mission_Success");
		protected int missionFail_State = Animator.StringToHash("Base Layer.Mission_Fail");
		protected int encounter_State = Animator.StringToHash("Base Layer.Encounter");
		protected int usePortion_State = Animator.StringToHash("Base Layer.UsePortion");
		protected int gesture_State = Animator.StringToHash("Base Layer.Gesture");

		// hold command from command Controller
		protected Command curCommand = Command.None;

		/// <summary>
		/// Guards the one-time part of SetMecanim, so the hooks and bindings are not registered
		/// again on later Reset calls.
		/// </summary>
		protected bool initMecanim = true;

		/// <summary>
		/// Target for the RunAniX and RunAniY parameters; curRunAni eases toward it instead of
		/// jumping.
		/// </summary>
		[HideInInspector()]
		public Vector2 runAniTo = Vector2.zero;
		protected Vector2 curRunAni = Vector2.zero;

		// overlapped sounds
		private List<AudioObject> audioObjects = new List<AudioObject>();

		/// <summary>
		/// Root motion is turned off so the position changes only through owner.Move, and
		/// AlwaysAnimate keeps the state machine advancing while off screen, which queries such as
		/// IsNeutral depend on.
		/// </summary>
		protected override void Awake()
		{
			GameCore.Assert(((int)this.itemType) < 100, "just weapon or nothing");

			base.Awake();

			this.cachedTrasform = transform;

			if (this.animator != null)
			{
				this.animator.applyRootMotion = false;
				this.animator.cullingMode = AnimatorCullingMode.AlwaysAnimate;
				this.animator.updateMode = AnimatorUpdateMode.Normal;
			}

			// Null when the rig has no such bone; GetFootHeight then returns 0.
			this.bip001_Footsteps = Util.FindRecursively(this.cachedTrasform, "Bip001 Footsteps");
		}

		private void OnDestroy()
		{
			if (this.trailMaterial != null)
			{
				// Builds the same name that SetWeapons loaded, so the unload releases that exact
				// resource.
				string resourceName = Util.AppendString("Material/TrailElement/", this.owner.ElementType);
				if (GameCore.UseDistortion)
				{
					resourceName = Util.AppendString("Material/TrailElement_Distortion/", this.owner.ElementType);
				}

				ResourcesMgr.UnLoadResource(resourceName);
				trailMaterial = null;
			}

			for (int i = 0; i < this.particlePrefabs.Length; ++i)
			{
				this.particlePrefabs[i] = null;
			}

			// Copies the keys first so the values can be overwritten without changing the
			// collection that is being enumerated.
			List<string> keys = new List<string>(this.particlePrefabList.Keys);
			foreach (string key in keys)
			{
				this.particlePrefabList[key] = null;
			}

			this.particlePrefabList.Clear();

			// Particles still tracked are despawned back to the pool rather than left in the
			// scene.
			this.ClearAllParticleInCharge();
			this.dummyObjects.Clear();
		}

		/// <summary>
		/// Must be called before Reset, because nearly every other method reads the owner.
		/// </summary>
		public void Init(MoveController move_controller)
		{
			this.owner = move_controller;

			GameCore.Assert(this, this.owner != null, "owner!=null");
		}

		/// <summary>
		/// Pools and registers both prefab sources for the owner; names already registered are
		/// skipped, so repeated Reset calls do not pool a prefab twice.
		/// </summary>
		public virtual void SetParticlePrefabs()
		{
			GameCore.Assert(this, this.owner != null, "owner!=null");

			for (int i = 0; i < this.particlePrefabs.Length; ++i)
			{
				Transform prefab = this.particlePrefabs[i];
				if (prefab != null && this.particlePrefabList.ContainsKey(prefab.name) == false)
				{
					Pools.AddToParticlePool(owner, prefab.gameObject);
					this.particlePrefabList.Add(prefab.name, prefab);
				}
			}

			foreach (var path in this.elementParticlePrefabs)
			{
				// An assigned prefab whose object name equals this relative path prevents loading;
				// for itemType X, element E and name N the load path is "Particle/X/E/N".
				if (particlePrefabList.ContainsKey(path) == false)
				{
					string resource_path = Util.AppendString("Particle/", itemType.ToString(), "/", owner.ElementType, "/", path);
					GameObject prefab = ResourcesMgr.LoadResource(resource_path) as GameObject;
					if (prefab != null)
					{
						AddParticlePrefab(path, prefab);
					}
					else
					{
						GameCore.LogError("fail to load particle " + resource_path);
					}
				}
			}
		}

		/// <summary>
		/// A null prefab is logged and a duplicate name is ignored; only a new name is pooled and
		/// then registered.
		/// </summary>
		protected void AddParticlePrefab(string name, GameObject prefab)
		{
			if (prefab == null)
			{
				GameCore.LogError(this, "prefab is null");
				return;
			}

			if (particlePrefabList.ContainsKey(name))
			{
				return;
			}

			Pools.AddToParticlePool(owner, prefab);
			particlePrefabList.Add(name, prefab.transform);
		}

		/// <summary>
		/// The order matters: prefabs and dummies must exist before particles play, the bindings
		/// need the animator, Resume restores speed 1 before Idle plays, and hideWeapon is forced
		/// true so ShowWeapon("Both") does not return early.
		/// </summary>
		public virtual void Reset()
		{
			GameCore.Assert(this, this.animator != null, "animator !=null");

			this.stun = false;

			// clear command
			this.ClearCommand();

			this.SetParticlePrefabs();

			this.SetWeapons();
			this.SetDummyObjects();

			this.SetMecanim();

			this.Resume();
			// Idle returns at once for a dead owner, leaving the animator in whatever state it was
			// in.
			this.Idle();

			this.hideWeapon = true;
			this.ShowWeapon("Both");

			this.curSpeed = 0.0f;

			this.runAniTo = Vector2.zero;
			this.curRunAni = Vector2.zero;
		}

		/// <summary>
		/// Speed 0 freezes the animator; IsPause reads the same value back.
		/// </summary>
		public void Pause()
		{
			if (this.animator != null)
			{
				this.animator.speed = 0.0f;
			}
		}

		public void Resume()
		{
			if (this.animator != null)
			{
				this.animator.speed = 1.0f;
			}
		}

		/// <summary>
		/// Any speed above zero counts as running, so zero or negative counts as paused; unlike
		/// Pause and Resume it reads the animator without a null check.
		/// </summary>
		public bool IsPause()
		{
			if (this.animator.speed > 0.0f)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// The trail material is loaded only on the first call, while the weapons are searched
		/// again on each call; the grade effect is applied to each weapon found, and both trails
		/// end with emission off.
		/// </summary>
		protected void SetWeapons()
		{
			if (this.trailMaterial == null)
			{
				string resourceName = Util.AppendString("Material/TrailElement/", this.owner.ElementType);
				if (GameCore.UseDistortion)
				{
					resourceName = Util.AppendString("Material/TrailElement_Distortion/", this.owner.ElementType);
				}
				this.trailMaterial = ResourcesMgr.LoadResource(resourceName) as Material;
				if (this.trailMaterial == null)
				{
					GameCore.LogError(this, "trail material is null " + this.owner.ElementType);
				}
			}

			int weaponGrade = owner.GetWeaponGrade();

			this.weapon_R = Util.FindRecursively(this.cachedTrasform, "Weapon_R");
			if (this.weapon_R != null)
			{
				weaponTrail_R = this.weapon_R.GetComponentInChildren<MeleeWeaponTrail>();
				if (this.weaponTrail_R != null)
				{
					this.weaponTrail_R.SetMaterial(this.trailMaterial);
					this.weaponTrail_R.Reset();
				}

				Util.SetWeaponGradeEffect(weapon_R, weaponGrade);
			}

			this.weapon_L = Util.FindRecursively(this.cachedTrasform, "Weapon_L");
			if (this.weapon_L != null)
			{
				// The left weapon may carry its own animator; PlayWeaponAnimation starts it in its
				// idle state, and only when the owner is alive.
				weapon_L_Animator = weapon_L.GetComponentInChildren<Animator>();
				if(weapon_L_Animator != null)
				{
					PlayWeaponAnimation("Base Layer.Idle");
                }

                weaponTrail_L = weapon_L.GetComponentInChildren<MeleeWeaponTrail>();
				if (this.weaponTrail_L != null)
				{
					this.weaponTrail_L.SetMaterial(this.trailMaterial);
					this.weaponTrail_L.Reset();
				}

				// weapon grade
				Util.SetWeaponGradeEffect(this.weapon_L, weaponGrade);
			}

			this.EndWeaponTrail();
		}

		protected void SetDummyObjects()
		{
			this.dummyObjects.Clear();

			// Passing true includes inactive children; a duplicate name is logged and the first
			// one found is kept.
			Dummy[] dummys = this.GetComponentsInChildren<Dummy>(true);
			foreach (var item in dummys)
			{
				if (this.dummyObjects.ContainsKey(item.name) == false)
				{
					item.Init(owner);
					this.dummyObjects.Add(item.name, item.transform);
				}
				else
				{
					GameCore.LogError(this, "dummy already exist " + item.name);
				}
			}
		}

		/// <summary>
		/// Returns null for an unknown name instead of throwing.
		/// </summary>
		public Transform GetDummyObject(string name)
		{
			Transform item = null;
			if(dummyObjects.TryGetValue(name,out item))
			{
				return item;
			}

			return null;
		}

		/// <summary>
		/// Despawns the tracked particles first, then asks every Dummy, active or not, to clear its
		/// children.
		/// </summary>
		public void ClearDummyChild()
		{
			this.ClearAllParticleInCharge();

			Dummy[] dummys = this.GetComponentsInChildren<Dummy>(true);
			foreach (var item in dummys)
			{
				item.ClearChild();
			}
		}

		/// <summary>
		/// The indexer with a lambda binds an animator parameter to a value read on demand; the
		/// string indexer attaches hooks to states; nothing happens without states or after the
		/// first completed call.
		/// </summary>
		protected virtual void SetMecanim()
		{
			if (this.states == null)
			{
				return;
			}

			if (this.initMecanim == false)
			{
				return;
			}

			// set command parameter
			this.states[()=>{ return (int)this.curCommand; } ] = "Command";
			this.states[()=>{ return this.stun; } ] = "Stun";

			// clear command at enter
			this.states["Base Layer.Stun"].TransitionIn(this.ClearAll);
			this.states["Base Layer.Die"].TransitionIn(this.ClearAll);
			this.states["Base Layer.Back_Attack", "Base Layer.Back_Hold", "Base Layer.Back_Hit", "Base Layer.Back_Release"].TransitionIn(this.ClearAll);
			this.states["Base Layer.Parry_Attack"].TransitionIn(this.ClearAll);
			this.states["Base Layer.Mission_Success", "Base Layer.Mission_Fail"].TransitionIn(this.ClearAll);
			// Entering any of these states runs ClearAll, which drops the pending command and
			// resets trails, colliders, tracked particles, movement and camera; the hit states
			// also pass ClearAll to Finally.
			this.states["Base Layer.Hit.Hit1", "Base Layer.Hit.Hit2", "Base Layer.Hit.Hit3", "Base Layer.Hit.Explode" ].TransitionIn(this.ClearAll).Finally(this.ClearAll);
			this.states["Base Layer.WakeUp", "Base Layer.Wait", "Base Layer.Stun", "Base Layer.Encounter"].TransitionIn(this.ClearAll);

			// do this enter just one time
			this.initMecanim = false;

			this.states[() => { return this.curSpeed; } ] = "Speed";
			// Each read moves curRunAni.x by a fraction Time.deltaTime*2 of the remaining gap; at
			// 60 fps that is about 0.033, so going from 0 toward 1 passes 0.5 after roughly 21
			// reads, and Mathf.Lerp clamps the fraction, so a frame of 0.5 s or longer snaps
			// straight to the target.
			this.states[() =>
			{
				this.curRunAni.x = Mathf.Lerp(this.curRunAni.x, this.runAniTo.x, Time.deltaTime * 2.0f);
				return this.curRunAni.x;
			} ] = "RunAniX";
			this.states[() =>
			{
				this.curRunAni.y = Mathf.Lerp(this.curRunAni.y, this.runAniTo.y, Time.deltaTime * 2.0f);
				return this.curRunAni.y;
			} ] = "RunAniY";

			// Subclasses add their own hooks here, after the base bindings exist.
			this.SetTransitionEvents();
		}

		// when transit to idle, call this
		public virtual void OnNeutralIn()
		{
			// clear command
			this.ClearCommand();

			// Uses the same 7.0 zoom-out value as OnAnimatorTransitionIn.
			this.owner.ZoomOutCamera(7.0f);
		}

		// when transit state, call this
		protected virtual void OnAnimatorTransitionIn()
		{
			// Undoes any temporary effects of the previous state: speed back to 1 after Pause,
			// trails off, collider hook, tracked particles despawned, movement zeroed, camera
			// zoomed out and the owner's queued actions cleared.
			this.Resume();
			this.EndWeaponTrail();
			this.EnableCollider();
			this.ClearAllParticleInCharge();
			this.Stop();
			this.owner.ZoomOutCamera(7.0f);

			this.owner.ClearAniActions();
		}

		/// <summary>
		/// Runs the command reset and the whole transition cleanup together; state hooks, Die, Stun
		/// and Idle all go through it.
		/// </summary>
		public void ClearAll()
		{
			this.ClearCommand();
			this.OnAnimatorTransitionIn();
		}

		// called by behaviour
		protected virtual void StartCommand()
		{
		}

		protected virtual void EndCommand()
		{
		}

		protected void ClearCommand()
		{
			this.curCommand = Command.None;
		}

		public virtual void ChangeStance()
		{
		}

		public virtual bool IsGuarding()
		{
			return false;
		}

		protected virtual void ApplyCommand(Vector3 direction, Command cmd)
		{
		}

		/// <summary>
		/// Must be overridden; the base only fails an assertion.
		/// </summary>
		public virtual void SetCommand(Vector3 vel, Command cmd)
		{
			GameCore.Assert(this, false, "must override");
		}

		/// <summary>
		/// Idle, Run, Gesture and Mission_Success count as neutral; without an animator the answer
		/// is false.
		/// </summary>
		public bool IsNeutral()
		{
			if (this.animator != null)
			{
				AnimatorStateInfo state_info = this.animator.GetCurrentAnimatorStateInfo(0);
				if (state_info.fullPathHash == this.idle_State
					|| state_info.fullPathHash == this.run_State
					|| state_info.fullPathHash == this.gesture_State
					|| state_info.fullPathHash == this.missionSuccess_State)
				{
					return true;
				}
			}

			return false;
		}

		public bool IsRunning()
		{
			if (this.animator != null)
			{
				if (this.animator.GetCurrentAnimatorStateInfo(0).fullPathHash == this.run_State)
				{
					return true;
				}
			}

			return false;
		}

		// return 1.0f, if character is relaxed
		public virtual float GetRelax()
		{
			// Returns only 1 or 0: 1 for neutral, Hit1 to Hit3, Explode, Stun, UsePortion,
			// Back_Hold, Back_Hit and Back_Release, and 0 for any other state.
			AnimatorStateInfo state_info = this.animator.GetCurrentAnimatorStateInfo(0);
			if (this.IsNeutral())
			{
				return 1.0f;
			}
			else if ((state_info.fullPathHash == this.hit1_State)
				|| (state_info.fullPathHash == this.hit2_State)
				|| (state_info.fullPathHash == this.hit3_State)
				)
			{
				return 1.0f;
			}
			else if ((state_info.fullPathHash == this.explode_State)
				|| (state_info.fullPathHash == this.stun_State)
				|| (state_info.fullPathHash == this.usePortion_State)
				)
			{
				return 1.0f;
			}
			else if ((state_info.fullPathHash == this.backHold_State)
				|| (state_info.fullPathHash == this.backHit_State)
				|| (state_info.fullPathHash == this.backRelease_State)
				)
			{
				return 1.0f;
			}

			return 0.0f;
		}

		/// <summary>
		/// True when the current state is Explode, Hit3, or the requested hit state itself; every
		/// other case ends in false, for example current Hit1 with Hit2 requested, or current Hit2
		/// with Hit1 requested.
		/// </summary>
		protected bool IsHitting(int hit_state)
		{
			AnimatorStateInfo state_info = this.animator.GetCurrentAnimatorStateInfo(0);
			if (state_info.fullPathHash == this.explode_State)
			{
				return true;
			}
			else if (state_info.fullPathHash == hit_state)
			{
				return true;
			}
			else if (state_info.fullPathHash == this.hit1_State)
			{
				if (hit_state == this.hit2_State || hit_state == this.hit3_State)
				{
					return false;
				}
			}
			else if (state_info.fullPathHash == this.hit2_State)
			{
				if (hit_state == this.hit3_State)
				{
					return false;
				}
			}
			else if (state_info.fullPathHash == this.hit3_State)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Back_Release and Summon are the only states that count as untouchable in the base class.
		/// </summary>
		public virtual bool IsUntouchable()
		{
			AnimatorStateInfo state_info = this.animator.GetCurrentAnimatorStateInfo(0);
			if (state_info.fullPathHash == this.backRelease_State
				|| state_info.fullPathHash == this.summon_State
				)
			{
				return true;
			}

			return false;
		}

		public virtual bool IsKnockdown()
		{
			if (this.animator.GetCurrentAnimatorStateInfo(0).fullPathHash == this.explode_State)
			{
				return true;
			}

			return false;
		}

		public bool IsHitState()
		{
			AnimatorStateInfo state_info = this.animator.GetCurrentAnimatorStateInfo(0);
			if (state_info.fullPathHash == this.hit1_State
				|| state_info.fullPathHash == this.hit2_State
				|| state_info.fullPathHash == this.hit3_State
				|| state_info.fullPathHash == this.explode_State
				)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Hit1 is left out, so only the heavier hits Hit2, Hit3 and Explode stiffen, together with
		/// Stun and UsePortion.
		/// </summary>
		public virtual bool IsStiffen()
		{
			AnimatorStateInfo state_info = this.animator.GetCurrentAnimatorStateInfo(0);
			if (state_info.fullPathHash == this.usePortion_State
				|| state_info.fullPathHash == this.stun_State)
			{
				return true;
			}
			else if (state_info.fullPathHash == this.hit2_State
				|| state_info.fullPathHash == this.hit3_State
				|| state_info.fullPathHash == this.explode_State)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Throws unless a subclass overrides it.
		/// </summary>
		public virtual bool IsAttacking()
		{
			throw new Exception("no define");
		}

		public virtual bool IsEvading()
		{
			return false;
		}

		/// <summary>
		/// Must be overridden; the base only fails an assertion.
		/// </summary>
		public virtual void Hit(Affect_Damage affect, int hit_step, bool back_attack)
		{
			GameCore.Assert(this, false, "must override");
		}

		/// <summary>
		/// ClearAll runs even when the character is already dying, but Die is not played again
		/// then, so the animation is not restarted.
		/// </summary>
		public virtual void Die()
		{
			// clear command
			this.ClearAll();

			if(this.animator.GetCurrentAnimatorStateInfo(0).fullPathHash == die_State)
			{
				return;
			}

			this.animator.Play(this.die_State, 0);
		}

		public virtual void Groggy()
		{
		}

		/// <summary>
		/// The flag is set before Play so that the "Stun" parameter already reads true when the
		/// state is entered.
		/// </summary>
		public void Stun()
		{
			// clear command
			this.ClearAll();

			this.stun = true;
			this.animator.Play(this.stun_State, 0);
		}

		/// <summary>
		/// Plays nothing itself; leaving the stun state depends on the controller reacting to the
		/// cleared "Stun" parameter.
		/// </summary>
		public void ReleaseStun()
		{
			// clear command
			this.ClearAll();

			this.stun = false;
		}

		public virtual void WakeUp()
		{
		}

		/// <summary>
		/// Dead owners are skipped before ClearAll, and owner.HP is read without a null check.
		/// </summary>
		public virtual void Idle()
		{
			if(!owner.HP.IsAlive)
			{
				return;
			}

			// clear command
			this.ClearAll();

			if (this.animator != null)
			{
				this.animator.Play(this.idle_State, 0);
			}
		}

		protected virtual void ResumeStamina(int resume)
		{
		}

		/// <summary>
		/// Logs instead of recovering when either the owner or its HP is missing.
		/// </summary>
		protected virtual void RecoverHP()
		{
			if (this.owner != null && this.owner.HP != null)
			{
				this.owner.RecoverHP();
			}
			else
			{
				GameCore.LogError("owner is null");
			}
		}

		private void ShakeCamera(float distance)
		{
			Util.ShakeCamera(distance);
		}

		// zoom in the camera(anim,time)
		private void ZoomIn(string param)
		{
			// Expects "anim,time", for example "1.5,0.3" giving anim 1.5 and time 0.3; any other
			// count is logged, and non-numeric text makes Convert.ToSingle throw FormatException.
			string[] args = param.Split(',');
			if (args.Length == 2)
			{
				float anim = System.Convert.ToSingle(args[0], CultureInfo.InvariantCulture);
				float time = System.Convert.ToSingle(args[1], CultureInfo.InvariantCulture);
				this.owner.ZoomInCamera(anim, time);
			}
			else
			{
				GameCore.LogError(this, "param must be 2");
			}
		}

		// zoom out the camera(anim)
		private void ZoomOut(string param)
		{
			// Expects exactly one number, for example "7" zooms out with 7.0; other counts are
			// logged.
			string[] args = param.Split(',');
			if (args.Length == 1)
			{
				float anim = System.Convert.ToSingle(args[0], CultureInfo.InvariantCulture);
				this.owner.ZoomOutCamera(anim);
			}
			else
			{
				GameCore.LogError(this, "param must be 1");
			}
		}

		private void PlaySound(string sound)
		{
			// Each played sound is kept so that StopAllEffects can stop it; its completion
			// callback removes it from the list again.
			AudioObject obj = AudioController.Play(sound, this.cachedTrasform.position);
			if (obj != null)
			{
				obj.completelyPlayedDelegate += OnCompletePlaySound;
				this.audioObjects.Add(obj);
			}
		}

		private void OnCompletePlaySound(AudioObject audio_object)
		{
			if (audio_object == null)
			{
				return;
			}

			// Unsubscribing drops the reference from the delegate chain before the entry leaves
			// the list.
			audio_object.completelyPlayedDelegate -= OnCompletePlaySound;
			this.audioObjects.Remove(audio_object);
		}

		public virtual void StopAllEffects()
		{
			// Unsubscribes before stopping, so the completion handler cannot remove entries from
			// the list during this loop.
			foreach (var audio in this.audioObjects)
			{
				if (audio != null)
				{
					audio.completelyPlayedDelegate -= OnCompletePlaySound;
					audio.Stop();	// to prevent overlap
				}
			}
			this.audioObjects.Clear();
		}

		/// <summary>
		/// Only the first token is read: "Right", "Left" or "Both"; extra tokens are ignored, and a
		/// hand without a trail is skipped without logging.
		/// </summary>
		private void StartWeaponTrail(string param)
		{
			string[] args = param.Split(',');
			if (args.Length > 0)
			{
				string hand = args[0];

				switch (hand)
				{
					case "Right":
						if (this.weaponTrail_R != null)
						{
							this.weaponTrail_R.Emit = true;
						}
						break;
					case "Left":
						if (this.weaponTrail_L != null)
						{
							this.weaponTrail_L.Emit = true;
						}
						break;
					case "Both":
						if (this.weaponTrail_R != null)
						{
							this.weaponTrail_R.Emit = true;
						}
						if (this.weaponTrail_L != null)
						{
							this.weaponTrail_L.Emit = true;
						}
						break;
					default:
						GameCore.LogError(this, "unknown weapon hand " + hand);
						break;
				}
			}
			else
			{
				GameCore.LogError(this, "param is more than 1");
			}
		}

		/// <summary>
		/// Same token rules as StartWeaponTrail, but turns emission off.
		/// </summary>
		private void StopWeaponTrail(string param)
		{
			string[] args = param.Split(',');
			if (args.Length > 0)
			{
				string hand = args[0];

				switch (hand)
				{
					case "Right":
						if (this.weaponTrail_R != null)
						{
							this.weaponTrail_R.Emit = false;
						}
						break;
					case "Left":
						if (this.weaponTrail_L != null)
						{
							this.weaponTrail_L.Emit = false;
						}
						break;
					case "Both":
						if (this.weaponTrail_R != null)
						{
							this.weaponTrail_R.Emit = false;
						}
						if (this.weaponTrail_L != null)
						{
							this.weaponTrail_L.Emit = false;
						}
						break;
					default:
						GameCore.LogError(this, "unknown weapon hand " + hand);
						break;
				}
			}
			else
			{
				GameCore.LogError(this, "param is more than 1");
			}
		}

		/// <summary>
		/// Turns off both trails regardless of hand, used on setup and on every state transition.
		/// </summary>
		private void EndWeaponTrail()
		{
			if (this.weaponTrail_R != null)
			{
				this.weaponTrail_R.Emit = false;
			}
			if (this.weaponTrail_L != null)
			{
				this.weaponTrail_L.Emit = false;
			}
		}

		

		/// <summary>
		/// Does nothing for a dead owner or a weapon without an animator; a short name such as
		/// "Attack" becomes "Base Layer.Attack", and a state already playing is not restarted from
		/// time 0.
		/// </summary>
		protected void PlayWeaponAnimation(string param)
		{
			if(owner.HP == null || !owner.HP.IsAlive)
			{
				return;
			}

			if(weapon_L_Animator == null)
			{
				return;
			}

			string[] args = param.Split(',');
			if (args.Length > 0)
			{
				string state_name = args[0];
				if(!state_name.StartsWith("Base Layer."))
				{
					state_name = Util.AppendString("Base Layer.", args[0]);
				}
				if (!IsPlayingWeaponAnimation(state_name))
				{
					weapon_L_Animator.Play(state_name, 0, 0.0f);
				}
			}
			else
			{
				GameCore.LogError(this, "param must be more than 1");
			}
		}

		protected bool IsPlayingWeaponAnimation(string state_name)
		{
			if (weapon_L_Animator == null)
			{
				return false;
			}

			// IsName accepts the full path such as "Base Layer.Idle", which is the form
			// PlayWeaponAnimation passes in.
			if (weapon_L_Animator.GetCurrentAnimatorStateInfo(0).IsName(state_name))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// The flag is cleared after the switch even for an unknown hand token, so a later valid
		/// call also returns early.
		/// </summary>
		protected void ShowWeapon(string param)
		{
			if (this.hideWeapon == false)
			{
				return;
			}

			string[] args = param.Split(',');
			if (args.Length > 0)
			{
				string hand = args[0];

				switch (hand)
				{
					case "Right":
						if (this.weapon_R != null)
						{
							this.weapon_R.gameObject.SetActive(true);
						}
						break;
					case "Left":
						if (this.weapon_L != null)
						{
							this.weapon_L.gameObject.SetActive(true);
						}
						break;
					case "Both":
						if (this.weapon_R != null)
						{
							this.weapon_R.gameObject.SetActive(true);
						}
						if (this.weapon_L != null)
						{
							this.weapon_L.gameObject.SetActive(true);
						}
						break;
					default:
						GameCore.LogError(this, "unknown weapon hand " + hand);
						break;
				}

				this.hideWeapon = false;
			}
			else
			{
				GameCore.LogError(this, "param must be more than 1");
			}
		}

		/// <summary>
		/// Mirror of ShowWeapon: the flag is set true after any token, including an unknown one.
		/// </summary>
		protected void HideWeapon(string param)
		{
			if (this.hideWeapon == true)
			{
				return;
			}

			string[] args = param.Split(',');
			if (args.Length > 0)
			{
				string hand = args[0];

				switch (hand)
				{
					case "Right":
						if (this.weapon_R != null)
						{
							this.weapon_R.gameObject.SetActive(false);
						}
						break;
					case "Left":
						if (this.weapon_L != null)
						{
							this.weapon_L.gameObject.SetActive(false);
						}
						break;
					case "Both":
						if (this.weapon_R != null)
						{
							this.weapon_R.gameObject.SetActive(false);
						}
						if (this.weapon_L != null)
						{
							this.weapon_L.gameObject.SetActive(false);
						}
						break;
					default:
						GameCore.LogError(this, "unknown weapon hand " + hand);
						break;
				}

				this.hideWeapon = true;
			}
			else
			{
				GameCore.LogError(this, "param must be more than 1");
			}
		}

		/// <summary>
		/// Plays only while the owner object is active and reports a super combo; the parameter
		/// format is the same as PlayParticle.
		/// </summary>
		private void PlaySuperComboParticle(string param)
		{
			if(!this.owner.gameObject.activeSelf)
			{
				return;
			}

			if(!this.owner.IsSuperCombo())
			{
				return;
			}

			this.PlayParticle(param);
		}

		// param is name of particle prefab,parent of particle.
		private void PlayParticle(string param)
		{
			if (!this.owner.gameObject.activeSelf)
			{
				return;
			}

			// Format is "name,dummy[,attach]"; the call from Parry_Attack spawns at that dummy
			// without attaching, a single token is rejected, and four or more tokens are logged
			// but still spawn with an empty dummy, which means the owner's collider centre.
			string[] args = param.Split(',');
			if (args.Length > 1)
			{
				string particle_name = args[0];

				if (this.particlePrefabList.ContainsKey(particle_name))
				{
					Transform original = this.particlePrefabList[particle_name];
					if (original != null)
					{
						string dummy_name = string.Empty;
						bool is_attach = false;

						if (args.Length == 2)
						{
							dummy_name = args[1];
						}
						else if (args.Length == 3)
						{
							dummy_name = args[1];
							// Convert.ToBoolean accepts "true" or "false" in any case; any other
							// text throws FormatException.
							is_attach = Convert.ToBoolean(args[2]);
						}
						else
						{
							GameCore.LogError(this, "PlayParticle  parameter must be less than than 3 " + particle_name);
						}

						Transform obj = this.CreateParticle(original, dummy_name, is_attach);
						if (obj != null)
						{
							// Fire-and-forget: a spawned object without an ObjectDestructor gets
							// one set to 3 seconds, while an existing one keeps its own settings.
							ObjectDestructor destructor = obj.GetComponent<ObjectDestructor>();
							if (destructor == null)
							{
								destructor = obj.gameObject.AddComponent<ObjectDestructor>();
								destructor.SetTimeout(3.0f);
							}
						}
					}
				}
				else
				{
					GameCore.LogError(this, "cant find particle prefab " + particle_name);
				}
			}
			else
			{
				GameCore.LogError(this, "param must be more than 1 " + param);
			}
		}

		private void StartParticle(string param)
		{
			// Same format as PlayParticle, but the particle is tracked by name in particleInCharge
			// until EndParticle, ClearAllParticleInCharge or the next state transition despawns
			// it.
			string[] args = param.Split(',');
			if (args.Length > 1)
			{
				string particle_name = args[0];

				if (this.particlePrefabList.ContainsKey(particle_name))
				{
					Transform prefab = this.particlePrefabList[particle_name];
					if (prefab != null)
					{
						string dummy_name = string.Empty;
						bool is_attach = false;

						if (args.Length == 2)
						{
							dummy_name = args[1];
						}
						else if (args.Length == 3)
						{
							dummy_name = args[1];
							is_attach = Convert.ToBoolean(args[2]);
						}
						else
						{
							GameCore.LogError(this, "PlayParticle  parameter must be less than than 3 " + particle_name);
						}

						Transform obj = this.CreateParticle(prefab, dummy_name, is_attach);
						if (obj != null)
						{
							// A particle of the same name still in charge is ended first, so the
							// new one takes its place.
							if (this.particleInCharge.ContainsKey(particle_name))
								this.EndParticle(particle_name);
							this.particleInCharge.Add(particle_name, obj);	// add to charge of control auto destruction

							ObjectDestructor destructor = obj.GetComponent<ObjectDestructor>();
							// Only an enabled destructor is removed; a disabled one is left on the
							// object.
							if (destructor != null && destructor.enabled)
							{
								UnityEngine.Object.Destroy(destructor);		// dont delete object in other script
							}
						}
					}
				}
				else
				{
					GameCore.LogError(this, "cant find particle prefab " + particle_name);
				}
			}
			else
			{
				GameCore.LogError(this, "param must be more than 1");
			}
		}

		/// <summary>
		/// A missing name is only logged; a null value is logged and its entry stays in the
		/// dictionary.
		/// </summary>
		private void EndParticle(string particle_name)
		{
			Transform obj = null;
			if (!this.particleInCharge.TryGetValue(particle_name, out obj))
			{
				GameCore.LogError(this, "cant find particle in charge " + particle_name);
				return;
			}

			if (obj != null)
			{
				this.particleInCharge.Remove(particle_name);

				Pools.Despawn(obj.gameObject);
			}
			else
			{
				GameCore.LogError(this, "particle is null " + particle_name);
			}
		}

		// if no dummy, create character position
		public Transform CreateParticle(Transform prefab, string dummy_name = "", bool attach = false)
		{
			// An empty name spawns at the owner collider's bounds centre with the owner's
			// rotation, and an unknown name logs and falls back to that spot; a known name whose
			// transform is null logs and returns null.
			if (string.IsNullOrEmpty(dummy_name) == true)
			{
				return this.CreateParticle(prefab, this.owner.GetComponent<Collider>().bounds.center, this.owner.CachedTransform.rotation, attach ? this.cachedTrasform : null);
			}
			else
			{
				Transform dummy = null;
				if (this.dummyObjects.TryGetValue(dummy_name, out dummy))
				{
					if (dummy != null)
					{
						return this.CreateParticle(prefab, dummy.position, dummy.rotation, attach ? dummy : null);
					}
					else
					{
						GameCore.LogError(this, "dummy is null " + dummy_name);
					}
				}
				else
				{
					GameCore.LogError(this, "fail to find dummy object " + dummy_name);
					return this.CreateParticle(prefab, this.owner.GetComponent<Collider>().bounds.center, this.owner.CachedTransform.rotation, attach ? this.cachedTrasform : null);
				}
			}

			return null;
		}

		private Transform CreateParticle(Transform prefab, Vector3 pos, Quaternion rot, Transform parent)
		{
			// The pool spawns at pos and rot first; assigning parent afterwards keeps that world
			// pose, so an attached particle starts at the dummy and then follows it, while a null
			// parent leaves it at the scene root.
			GameObject go = Pools.SpawnParticle(owner, prefab.gameObject, pos, rot);
			if(go != null)
			{
				go.SetActive(true);
				Transform tf = go.transform;
				tf.parent = parent;
				return tf;
			}
			else
			{
				GameCore.LogError("fail to instance particle " + prefab.name);
			}
			
			return null;
		}

		protected void ClearAllParticleInCharge()
		{
			// Every tracked particle is despawned before the dictionary is emptied.
			var e = this.particleInCharge.GetEnumerator();
			while (e.MoveNext())
			{
				Pools.Despawn(e.Current.Value.gameObject);
			}
			this.particleInCharge.Clear();
		}

		private void Move(string param)
		{
			// Expects "x,y,z" in the owner's local space; TransformDirection turns it into world
			// space, so "0,0,2" for an owner facing world +X moves by (2,0,0); any other count is
			// ignored without logging.
			string[] args = param.Split(',');
			if (args.Length == 3)
			{
				Vector3 move = Vector3.zero;
				move.x = System.Convert.ToSingle(args[0], CultureInfo.InvariantCulture);
				move.y = System.Convert.ToSingle(args[1], CultureInfo.InvariantCulture);
				move.z = System.Convert.ToSingle(args[2], CultureInfo.InvariantCulture);

				this.MoveTo(this.owner.CachedTransform.TransformDirection(move));
			}
		}

		protected virtual void MoveTo(Vector3 move)
		{
			if (this.owner != null)
			{
				this.owner.Move(move);
			}
		}

		/// <summary>
		/// Stopping is a move of Vector3.zero through the owner.
		/// </summary>
		protected virtual void Stop()
		{
			if (this.owner != null)
			{
				this.owner.Move(Vector3.zero);
			}
		}

		protected void Summon(string param)
		{
			// Exactly one token, the name passed to owner.Summon; other counts are logged.
			string[] args = param.Split(',');
			if (args.Length == 1)
			{
				if (this.owner != null)
				{
					this.owner.Summon(args[0]);
				}
			}
			else
			{
				GameCore.LogError(this, "param must be 1");
			}
		}

		public virtual void Turn(float turn_speed)
		{
		}

		protected virtual void Teleport(string param)
		{
		}

		public virtual void Revive()
		{
		}

		public virtual void Falling()
		{
		}

		public virtual bool IsFalling()
		{
			return false;
		}

		// different with hit
		public virtual void Encounter()
		{
		}

		public virtual void WaitMotion()
		{
			// Dead owners are skipped; owner.HP is read without a null check.
			if(!owner.HP.IsAlive)
			{
				return;
			}

			this.animator.Play(this.wait_State, 0);
		}

		private void PlayAction(string action_name)
		{
			// These handlers forward the action name to the owner and do nothing when no owner is
			// set.
			if (this.owner != null)
			{
				this.owner.PlayAction(action_name);
			}
		}

		private void StartBodyAction(string action_name)
		{
			if (this.owner != null)
			{
				this.owner.StartBodyAction(action_name);
			}
		}

		private void EndBodyAction(string action_name)
		{
			if (this.owner != null)
			{ 
				owner.EndBodyAction(action_name);
			}
		}

		public void Back_Hold()
		{
			if(!owner.HP.IsAlive)
			{
				return;
			}

			// The command is cleared directly instead of through ClearAll; the ClearAll hook on
			// entering Back_Hold does the wider cleanup.
			this.animator.Play(this.backHold_State, 0);
			this.curCommand = Command.None;
		}

		public void Back_Release()
		{
			if(!owner.HP.IsAlive)
			{
				return;
			}

			this.animator.Play(this.backRelease_State, 0);
			this.curCommand = Command.None;
		}

		public void Back_Attack()
		{
			if(!owner.HP.IsAlive)
			{
				return;
			}

			// Unlike Back_Hold and Back_Release, this leaves curCommand as it is.
			this.animator.Play(this.backAttack_State, 0);
		}

		// back attack ended
		private void EndBack_Attack()
		{
			// Forwards the end of the back attack to the owner and does nothing without one.
			if (this.owner != null)
			{
				this.owner.EndBack_Attack();
			}
		}

		protected virtual void StartCharge()
		{
		}
		protected virtual void AddCharge()
		{
		}
		public virtual void StopRage()
		{
		}

		public void Parry_Attack()
		{
			if(!owner.HP.IsAlive)
			{
				return;
			}

			// The parry particle spawns at its dummy even when the crossfade below is skipped.
			this.PlayParticle("Parry_Success_01,ParticleDummy_Parry_01");

			// A zero hash skips the 0.2 second crossfade, leaving the current state playing.
			if (this.parryAttack_State != 0)
			{
				this.animator.CrossFade(this.parryAttack_State, 0.2f);
			}
		}

		protected virtual void EnableCollider()
		{
		}

		protected virtual void DisableCollider()
		{
		}

		public virtual void Fatal_Attack(BreakablePart breakable_part)
		{
		}

		public virtual void Part_Attack()
		{
		}

		public virtual void Part_Hold(BreakablePart breakable_part)
		{
		}

		public virtual void Part_Hit(BreakablePart breakable_part)
		{
		}

		public virtual void Part_Release(BodyParts part)
		{
		}

		/// <summary>
		/// Notifies the owner first, then runs the full ClearAll cleanup.
		/// </summary>
		private void EndPart_Attack()
		{
			if (this.owner != null)
			{
				owner.EndPart_Attack();
			}

			this.ClearAll();
		}

		public void Mission_Success()
		{
			if(!owner.HP.IsAlive)
			{
				return;
			}

			// Only Play and the command reset happen here; the entry hook on Mission_Success runs
			// ClearAll.
			this.animator.Play(this.missionSuccess_State, 0);
			this.curCommand = Command.None;
		}

		public void Mission_Fail()
		{
			if(!owner.HP.IsAlive)
			{
				return;
			}

			this.animator.Play(this.missionFail_State, 0);
			this.curCommand = Command.None;
		}

		public virtual void Pray()
		{
		}

		/// <summary>
		/// Both weapons are hidden and the gesture restarts from time 0; the base ignores the index
		/// after the assertion and always returns true.
		/// </summary>
		public virtual bool PlayGesture(int gesture_index)
		{
			GameCore.Assert(this, gesture_index >= 0, "gesture_index >= 0");

			this.HideWeapon("Both");

			this.animator.Play(this.gesture_State, 0, 0.0f);

			return true;
		}

		public void PlayAnimation(string state_name)
		{
			// The "Base Layer." prefix is always added, so callers pass the short state name;
			// unlike PlayWeaponAnimation there is no check for a prefix that is already there.
			this.animator.Play("Base Layer." + state_name, 0);
			this.ClearCommand();
		}

		public string GetCurrentStateName()
		{
			// Read from the behaviour's state machine rather than from the Animator.
			return this.machine.state.stateName;
		}

		public int GetCurrentStateNameHash()
		{
			// Returns 0 when there is no animator, which matches none of the stored state hashes
			// in normal use.
			if (this.animator != null)
			{
				return this.animator.GetCurrentAnimatorStateInfo(0).fullPathHash;
			}

			return 0;
		}

		protected virtual void SetTransitionEvents()
		{
		}

		protected virtual void ApplyAICommand()
		{
		}

		public virtual void UsePortion()
		{
		}

		public float GetFootHeight()
		{
			// World Y of the footsteps bone; 0 when the bone is missing, so a result of 0 cannot
			// be told apart from ground level at Y 0.
			if (bip001_Footsteps != null)
			{
				return bip001_Footsteps.position.y;
			}

			return 0.0f;
		}
	}
}
