/*
 * Body regions a character can be struck on.
 */
namespace Ire
{
	public enum BodyParts
	{
		None,
		Head,
		Chest,
		Tail,
	}
}
