/*
 * Serializable combo attack record carrying only the Index its manager keys by.
 */
using System;

namespace Ire
{
	[Serializable]
	public class SDataComboAttack
	{
		public int Index;
	}
}
