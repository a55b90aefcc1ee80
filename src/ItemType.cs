/*
 * Item slots: weapons count from 0 and armour from 100.
 */
namespace Ire
{
	public enum ItemType
	{
		None = -1,
		Gauntlet = 0,
		Blade,
		Lance,
		Dual,
		Hammer,
		Tachi,
		OneHand,
		Head = 100,
		Upper,
		Lower,
		Gloves,
		Boots,
		Cape,
	}
}
