/*
 * Ways an object can be destroyed.
 */
namespace Ire
{
	public enum DestructionType
	{
		None,
		Cut,
		Blast,
		Slash,
	}
}
