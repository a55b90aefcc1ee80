/*
 * Kinds of abnormal status; None is -1, so Stun starts at 0.
 */
namespace Ire
{
	public enum AbnormalType
	{
		None = -1,
		Stun = 0,
		Weak,
		Poison,
		Explosion,
	}
}
