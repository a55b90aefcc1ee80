/*
 * Serializable monster record: Index key, Level, Resource string and Tribe.
 */
using System;

namespace Ire
{
	[Serializable]
	public class SDataMonster
	{
		public int Index;
		public int Level;
		public string Resource = string.Empty;
		public Tribe Tribe;
	}
}
