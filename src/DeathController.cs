/*
 * Builds a kill zone: a trigger collider on the projectile layer that adds a damage affect to any
 * MoveController that enters it. The affect is built from fixed data and maximum attack power.
 * Reset fills in that data and the ability values, and Update is left empty so no inherited
 * per-frame logic runs.
 */
using UnityEngine;

namespace Ire
{
	/// <summary>
	/// 트리거에 닿은 MoveController에게 즉사 데미지를 줌.
	/// </summary>
	[RequireComponent (typeof(BoxCollider))]
	public class DeathController : MoveController
	{
		protected SDataAffect affectData = new SDataAffect();

		protected override void Init ()
		{
			GameCore.Assert(this, gameObject.layer == LayerMask.NameToLayer("projectile"), "layer == Define.Layer_Projectile");

			base.Init ();

			if(cachedCollider != null)
			{
				// The collider must be a trigger, or OnTriggerEnter would never fire and contact
				// would be a physical collision instead.
				cachedCollider.isTrigger = true;
				cachedCollider.enabled = true;
			}
		}

		protected override void Reset ()
		{
			SetAbility();

			if(affectData != null)
			{
				affectData.Type = AffectType.Damage;

				affectData.DestructionType = DestructionType.Blast;
				affectData.AttackRate = 10000;
				affectData.ElementRate = 10000;
				affectData.AbnormalRate = 10000;
				affectData.DefenseRate = 10000;
				affectData.NormalAttackLevel = 1;
				affectData.GuardAttackLevel = 1;
				affectData.Defensible = false;
				affectData.NumDot = 1;
				affectData.EffectName = string.Empty;
				affectData.EffectDummyName = string.Empty;
			}
		}

		protected override void SetAbility ()
		{
			InitAbilityVariable();

			// float.MaxValue makes the attack power as large as a float can hold.
			ability.AttackPower = float.MaxValue;
		}

		// override and empty.
		protected override void Update ()
		{
		}

		// Move Controller가 충돌했다면 데미지를 줌
		private void OnTriggerEnter (Collider other)
		{
			// A new affect is created on each entry, so a target that leaves and comes back is hit
			// again.
			MoveController mc = other.GetComponent<MoveController>();
			if(mc != null)
			{
				Affect affect = CreateAffect(mc);
				if(affect != null)
				{
					mc.AddAffect(affect);
				}
				else
				{
					GameCore.LogError("fail to create affect");
				}
			}
		}

		protected Affect CreateAffect (MoveController target)
		{
			if(affectData != null)
			{
				Affect affect = new Affect_Damage();
				affect.Init(this, target, ActionType.Enclose, affectData, Vector3.zero);

				return affect;
			}
			else
			{
				GameCore.LogError(this, "affect data is null");
			}

			return null;
		}
	}
}
