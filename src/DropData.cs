using System;

namespace Ire
{
	// One dropped reward: item index and count (box tables use the same pair per quest level).
	[Serializable]
	public class DropData
	{
		public int index;
		public int count;
	}
}
