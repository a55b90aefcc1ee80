/*
 * Elemental attributes of attacks and characters.
 */
namespace Ire
{
	public enum ElementType
	{
		None,
		Fire,
		Wind,
		Electronic,
		Darkness,
	}
}
