using System;

namespace Ire
{
	/// <summary>
	/// One set of combat values. A character's Ability is its base values plus every buff added
	/// to it; a buff is taken back by removing the same object.
	/// </summary>
	[Serializable]
	public class Ability
	{
		public float AttackPower;
		public float DefensePower;
		public float ElementPower;
		public float FireResist;
		public float WindResist;
		public float ElectronicResist;
		public float DarknessResist;
		public float AbnormalPower;
		public float StunImmune;
		public float WeakImmune;
		public float PoisonImmune;
		public float ExplosionImmune;
		public float CriticalRate;
		public float BerserkerPower;
		public float Force;
		public float Parry;
		// indexed by SkillType, in units of 0.01%
		public float[] SkillValues = new float[Enum.GetValues(typeof(SkillType)).Length];

		public void Add(Ability a)
		{
			Sum(a, 1.0f);
		}

		public void Remove(Ability a)
		{
			Sum(a, -1.0f);
		}

		public float GetSkillValue(SkillType type)
		{
			int i = (int)type;
			if (SkillValues == null || i < 0 || i >= SkillValues.Length)
			{
				return 0.0f;
			}
			return SkillValues[i];
		}

		public void Clear()
		{
			Sum(this, -1.0f);
		}

		private void Sum(Ability a, float sign)
		{
			// a buff stopped before it ever acted has nothing to give back
			if (a == null)
			{
				return;
			}
			AttackPower += a.AttackPower * sign;
			DefensePower += a.DefensePower * sign;
			ElementPower += a.ElementPower * sign;
			FireResist += a.FireResist * sign;
			WindResist += a.WindResist * sign;
			ElectronicResist += a.ElectronicResist * sign;
			DarknessResist += a.DarknessResist * sign;
			AbnormalPower += a.AbnormalPower * sign;
			StunImmune += a.StunImmune * sign;
			WeakImmune += a.WeakImmune * sign;
			PoisonImmune += a.PoisonImmune * sign;
			ExplosionImmune += a.ExplosionImmune * sign;
			CriticalRate += a.CriticalRate * sign;
			BerserkerPower += a.BerserkerPower * sign;
			Force += a.Force * sign;
			Parry += a.Parry * sign;
			if (a.SkillValues != null && SkillValues != null)
			{
				for (int i = 0, max = Math.Min(a.SkillValues.Length, SkillValues.Length); i < max; ++i)
				{
					SkillValues[i] += a.SkillValues[i] * sign;
				}
			}
		}
	}
}
