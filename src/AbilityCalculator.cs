using System.Collections.Generic;

namespace Ire
{
	/// <summary>
	/// Pool of Ability objects for timed buffs, handed out cleared.
	/// </summary>
	public static class AbilityCalculator
	{
		private static Stack<Ability> pool = new Stack<Ability>();

		public static Ability GetAbilityVariable()
		{
			if (pool.Count > 0)
			{
				return pool.Pop();
			}
			return new Ability();
		}

		public static void RefundAbilityVariable(Ability a)
		{
			if (a == null || pool.Contains(a))
			{
				return;
			}
			a.Clear();
			pool.Push(a);
		}
	}
}
