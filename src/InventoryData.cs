namespace Ire
{
	// One inventory entry: the item index of the item table and how many are held.
	public class InventoryData
	{
		public int item_index;
		public int count;
	}
}
