/*
 * Runs one spawned combat action. Init binds it to a creator and its data and works out which
 * layers it may hit. StartAct turns on any Projectile, attaches a pooled effect and calls the
 * virtual Act, which opens a victim list. Trigger contacts pass through OnHit's filters, and each
 * accepted collider with a live MoveController receives an affect built by CreateAffect. Destroy
 * closes hits, releases the projectile and effect, destroys the object and may spawn a follow-up
 * action.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Ire
{
	public class ActionBase : MonoBehaviour
	{
		protected MoveController creator;
		protected SDataAction actionData;
		/// <summary>
		/// Layer bitmask from SelectTargetLayers; when it is zero, Act leaves victims null and no
		/// trigger hit is processed.
		/// </summary>
		protected int target_Layers;
		protected List<GameObject> victims;
		protected Projectile projectile;
		protected GameObject effect;
		/// <summary>
		/// Copied from the creator at Init; if set, ApplyAffect ignores every target except this
		/// one.
		/// </summary>
		private MoveController backAttackTo;
		/// <summary>
		/// Copied from the Init target; if set, ApplyAffect goes ahead only when this action's
		/// creator is that controller.
		/// </summary>
		private MoveController backAttackBy;

		protected Transform cachedTransform;
		public Transform CachedTransform { get { return cachedTransform; } }

		public virtual void Init(MoveController creator, MoveController target, SDataAction action_data)
		{
			GameCore.Assert(this, creator != null, "creator != null");
			this.creator = creator;
			backAttackTo = creator.BackAttackTo;
			if (target != null)
			{
				backAttackBy = target.BackAttackBy;
			}
			actionData = action_data;
			GameCore.Assert(this, actionData != null, "actionData != null");
			GameCore.Assert(this, actionData.NumDot > 0, "actionData.NumDot > 0");
			target_Layers = SelectTargetLayers(action_data.Target);
			projectile = gameObject.GetComponent<Projectile>();
			if (projectile != null)
			{
				projectile.Init(creator);
			}
			cachedTransform = transform;
		}

		protected virtual void Update()
		{
		}

		protected void StartAct()
		{
			if (projectile != null)
			{
				projectile.On();
			}
			GameObject effect_prefab = actionData.GetEffectPrefab();
			if (effect_prefab != null)
			{
				effect = Pools.SpawnParticle(creator, effect_prefab, cachedTransform.position, cachedTransform.rotation);
				if (effect != null)
				{
					Transform effectTransform = effect.transform;
					effectTransform.parent = cachedTransform ;
					effectTransform.localPosition = Vector3.zero;
					effectTransform.localRotation = Quaternion.identity;
					effect.SetActive(true);
				}
				else
				{
					GameCore.LogError("fail to create effect " + actionData.EffectName);
				}
			}
			Act();
		}

		protected virtual void Act()
		{
			if (target_Layers != 0)
			{
				// A fresh list on each Act lets an object be hit again on the next dot, but only
				// once within this one.
				victims = new List<GameObject>();
			}
			else
			{
				victims = null;
			}
		}

		protected void StopAct()
		{
			victims = null;
		}

		/// <summary>
		/// Hits are closed first. Destroy(gameObject) is deferred to the end of the frame, so the
		/// follow-up action below can still read cachedTransform.
		/// </summary>
		public virtual void Destroy()
		{
			StopAct();
			if (projectile != null)
			{
				projectile.Off();
			}
			if (effect != null)
			{
				ObjectDestructor ed = effect.GetComponent<ObjectDestructor>();
				// An effect with an ObjectDestructor is only unparented, so it outlives this
				// action and removes itself; any other effect goes back to the pool.
				if (ed != null)
				{
					effect.transform.parent = null;
				}
				else
				{
					Pools.Despawn(effect);
				}
				effect = null;
			}
			Destroy(gameObject);
			if (actionData.NextAction != string.Empty)
			{
				CreateNextAction(actionData.NextAction);
			}
		}
		
		/// <summary>
		/// Only a Floor action can follow: the creator builds it and it is set on the ground under
		/// this action, while other types are logged and skipped.
		/// </summary>
		protected void CreateNextAction(string action_name)
		{
			SDataAction next_action_data = creator.GetAction(action_name);
			if (next_action_data != null)
			{
				switch (next_action_data.Type)
				{
				case ActionType.Floor:
					FloorAction floor_action = creator.CreateAction(next_action_data) as FloorAction;
					if (floor_action != null)
					{
						floor_action.PutOnGround(cachedTransform.position);
					}
					break;
				default:
					GameCore.LogError(next_action_data.Name + " cant be next action " + next_action_data.Type);
					break;
				}
			}
		}

		protected int SelectTargetLayers(Target target)
		{
			int layers = 0;
			switch (target)
			{
			case Target.ToNone:
				break;
			case Target.ToMe:
				layers |= 1 << creator.gameObject.layer;
				break;
			case Target.ToEnemy:
				layers = creator.GetHostileLayers();
				// NameToLayer gives -1 for an unknown name; the & 31 turns that into bit 31 and
				// keeps the shift inside 32 bits.
				layers |= 1 << (LayerMask.NameToLayer("breakable") & 31);
				break;
			default:
				GameCore.LogError("unknown target " + target);
				break;
			}
			return layers;
		}

		/// <summary>
		/// Stay is handled as well as Enter, so objects already inside the trigger are caught when
		/// a new dot opens a fresh list.
		/// </summary>
		void OnTriggerEnter(Collider other)
		{
			OnHit(other);
		}

		void OnTriggerStay(Collider other)
		{
			OnHit(other);
		}

		protected virtual void OnHit(Collider other)
		{
			if (victims == null)
			{
				return;
			}
			int other_layer = other.gameObject.layer;
			int layer_mask = 1 << other_layer;
			if ((target_Layers & layer_mask) == 0)
			{
				return;
			}
			if (victims.Contains(other.gameObject))
			{
				return;
			}
			// Layers may be shared, so ToMe and ToEnemy also compare the hit object against the
			// creator's own object.
			if (actionData.Target == Target.ToMe && creator.gameObject != other.gameObject)
			{
				return;
			}
			if (actionData.Target == Target.ToEnemy && creator.gameObject == other.gameObject)
			{
				return;
			}
			victims.Add(other.gameObject);
			ApplyAffect(other);
		}

		protected void ApplyAffect(Collider other)
		{
			MoveController target = other.GetComponent<MoveController>();
			// Objects that fail these checks stay in victims anyway, so they are not retried
			// within the same list.
			if (target != null && target.HP != null && target.HP.IsAlive && actionData.AffectName != string.Empty)
			{
				if (backAttackTo != null && backAttackTo != target)
				{
					return;
				}
				if (backAttackBy != null && backAttackBy != creator)
				{
					return;
				}
				Affect affect = CreateAffect(actionData, target);
				if (affect != null)
				{
					target.AddAffect(affect);
				}
				else
				{
					GameCore.LogError("fail to create affect " + actionData.Name);
				}
			}
		}

		protected Affect CreateAffect(SDataAction action_data, MoveController target)
		{
			SDataAffect affect_data = creator.GetAffect(action_data.AffectName);
			if (affect_data != null)
			{
				Affect affect = null;
				switch (affect_data.Type)
				{
				case AffectType.Damage:
					affect = new Affect_Damage();
					break;
				case AffectType.Invincible:
					affect = new Affect_Invincible();
					break;
				case AffectType.PowerUp:
					affect = new Affect_PowerUp();
					break;
				case AffectType.DefenseUp:
					affect = new Affect_DefenseUp();
					break;
				case AffectType.Parry:
					affect = new Affect_Parry();
					break;
				default:
					GameCore.LogError(this, "unknown affect type " + affect_data.Type);
					return null;
				}
				if (affect != null)
				{
					// Shot, Throw and Homming use this object's facing; Floor points from the
					// action to the target; Body, Gesture and Enclose point from creator to
					// target; other types keep a zero vector.
					Vector3 dir = Vector3.zero;
					switch (actionData.Type)
					{
					case ActionType.Shot:
					case ActionType.Throw:
					case ActionType.Homming:
						dir = cachedTransform.forward;
						break;
					case ActionType.Floor:
						dir = target.CachedTransform.position - cachedTransform.position;
						break;
					case ActionType.Body:
					case ActionType.Gesture:
					case ActionType.Enclose:
						dir = target.CachedTransform.position - creator.CachedTransform.position;
						break;
					}
					affect.Init(creator, target, action_data.Type, affect_data, dir);
				}
				return affect;
			}
			else
			{
				GameCore.LogError("fail to find affect " + action_data.AffectName);
			}
			return null;
		}
	}
}
