using System;
using UnityEngine;

namespace Ire
{
	/// <summary>
	/// One row of an affect table, found by Name. Rates are in 1/10000.
	/// </summary>
	[Serializable]
	public class SDataAffect
	{
		public string Name = string.Empty;
		public AffectType Type;
		public DestructionType DestructionType;
		public string EffectName = string.Empty;
		public string EffectDummyName = string.Empty;
		public int AttackRate;
		public int ElementRate;
		public int AbnormalRate;
		public int DefenseRate;
		public int ExplosionRate;
		public int PoisonRate;
		public int WeakRate;
		public int NormalAttackLevel;
		public int GuardAttackLevel;
		public int Force;
		public int Hitanistep;
		public int Rage;
		public int NumDot = 1;
		public float HoldTime;
		public float OptimalDistance;
		public bool Defensible;
		public bool Fatal;
		public bool Parryable;

		GameObject effectPrefab;

		public SDataAffect()
		{
		}

		/// <summary>
		/// Loads the effect "Particle/" + EffectName once and adds it to the owner's particle pool. The owner is
		/// the creator of the affect: Affect.Init spawns the effect from the creator's pool.
		/// </summary>
		public void Init(MoveController owner)
		{
			if (EffectName == string.Empty)
			{
				effectPrefab = null;
				return;
			}
			if (effectPrefab == null)
			{
				effectPrefab = ResourcesMgr.LoadResource(Util.AppendString("Particle/", EffectName)) as GameObject;
				if (effectPrefab == null)
				{
					GameCore.LogError("effectPrefab is null " + EffectName);
				}
			}
			if (effectPrefab != null)
			{
				Pools.AddToParticlePool(owner, effectPrefab);
			}
		}

		public GameObject GetEffectPrefab()
		{
			return effectPrefab;
		}

		public void Clear()
		{
			effectPrefab = null;
		}
	}
}
