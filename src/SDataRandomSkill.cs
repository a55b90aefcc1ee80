/*
 * Serializable random skill record carrying only its Index key.
 */
using System;

namespace Ire
{
	[Serializable]
	public class SDataRandomSkill
	{
		public int Index;
	}
}
