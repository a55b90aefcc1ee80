/*
 * Tribe kinds stored in SDataMonster; None is the zero default.
 */
namespace Ire
{
	public enum Tribe
	{
		None,
		Human,
		Beast,
		Undead,
		Dragon,
		Nightmare,
	}
}
