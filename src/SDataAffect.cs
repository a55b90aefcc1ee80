/*
 * Affect record that extends SDataEffect; MoveController finds it by name through an affect
 * manager and calls its Init to pool effects.
 */
using System;

namespace Ire
{
	/// <summary>
	/// One row of an affect table, found by Name. Rates are in 1/10000.
	/// </summary>
	[Serializable]
	public class SDataAffect : SDataEffect
	{
		public string Name = string.Empty;
		public AffectType Type;
		public DestructionType DestructionType;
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
		/// <summary>
		/// Starts at 1, while the other counts start at 0.
		/// </summary>
		public int NumDot = 1;
		public float HoldTime;
		public float OptimalDistance;
		public bool Defensible;
		public bool Fatal;
		public bool Parryable;
	}
}
