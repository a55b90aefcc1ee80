using System;

namespace Ire
{
	/// <summary>
	/// One dropped reward: item index and count (box tables use the same pair per quest level).
	/// </summary>
	[Serializable]
	public class DropData
	{
		public int index;
		public int count;
	}
}
