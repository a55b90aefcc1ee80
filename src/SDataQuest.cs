/*
 * Serializable quest record carrying only the Index its manager keys by.
 */
using System;

namespace Ire
{
	[Serializable]
	public class SDataQuest
	{
		public int Index;
	}
}
