/*
 * Input commands sent to a character's animation.
 */
namespace Ire
{
	public enum Command
	{
		None = 0,
		Run,
		Attack,
		Skill,
		Dodge,
		Guard,
	}
}
