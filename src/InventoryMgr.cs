using System.Collections.Generic;

namespace Ire
{
	// The player's equipment slots (0 weapon, 1 upper, 2 lower, 3 head, 4 gloves, 5 boots,
	// 6 cape) and which of them are equipped.
	public class InventoryMgr
	{
		const int SlotCount = 7;

		InventoryData[] slots = new InventoryData[SlotCount];
		bool[] equipped = new bool[SlotCount];

		public bool IsEquippedItems()
		{
			return GetEquippedItems().Count > 0;
		}

		public void InitInventory()
		{
			for (int i = 0; i < SlotCount; ++i)
			{
				slots[i] = null;
				equipped[i] = false;
			}
		}

		// Stores the item in the slot; false (nothing stored) when the item table has no such
		// index or the slot does not exist.
		public bool SetItem(int slot, int itemIndex, int count)
		{
			if (slot < 0 || slot >= SlotCount)
			{
				GameCore.LogError("wrong inventory slot " + slot);
				return false;
			}

			if (SystemDataMgr.Instance.ItemMgr.Find(itemIndex, false) == null)
			{
				GameCore.LogWarning("no item " + itemIndex + " for slot " + slot);
				return false;
			}

			InventoryData data = new InventoryData();
			data.item_index = itemIndex;
			data.count = count;
			slots[slot] = data;
			equipped[slot] = false;
			return true;
		}

		public void EquipItem(int slot)
		{
			GameCore.Assert(slot >= 0 && slot < SlotCount && slots[slot] != null, "slots[slot] != null");
			equipped[slot] = true;
			GameCore.LogDebug("EquipItem slot " + slot + " item " + slots[slot].item_index);
		}

		// The equipped entries in slot order.
		public List<InventoryData> GetEquippedItems()
		{
			List<InventoryData> list = new List<InventoryData>();
			for (int i = 0; i < SlotCount; ++i)
			{
				if (equipped[i] && slots[i] != null)
				{
					list.Add(slots[i]);
				}
			}
			return list;
		}
	}
}
