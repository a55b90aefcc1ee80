/*
 * Serializable item record: an Index key and an ItemType that defaults to None.
 */
using System;

namespace Ire
{
	[Serializable]
	public class SDataItem
	{
		public int Index;
		public ItemType Type = ItemType.None;
	}
}
