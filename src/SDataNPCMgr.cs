using System.Collections.Generic;

namespace Ire
{
	public class SDataNPCMgr : SDataIndexMgr<SDataNPC>
	{
		protected override int GetIndex(SDataNPC data)
		{
			return data.Index;
		}

		/// <summary>
		/// The item rows of the NPC's gear (weapon, head, upper, lower, gloves, boots); empty slots (0) and
		/// unknown items are left out. Null when the NPC is absent.
		/// </summary>
		public List<SDataItem> GetNPCItems(int index)
		{
			SDataNPC npc = Find(index);
			if (npc == null)
			{
				return null;
			}
			List<SDataItem> items = new List<SDataItem>();
			int[] slots = { npc.Weapon, npc.Head, npc.Upper, npc.Lower, npc.Gloves, npc.Boots };
			for (int i = 0; i < slots.Length; ++i)
			{
				if (slots[i] == 0)
				{
					continue;
				}
				SDataItem item = SystemDataMgr.Instance.ItemMgr.Find(slots[i], true);
				if (item != null)
				{
					items.Add(item);
				}
			}
			return items;
		}
	}
}
