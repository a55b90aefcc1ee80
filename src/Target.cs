/*
 * Three target choices; ToNone is the zero default.
 */
namespace Ire
{
	public enum Target
	{
		ToNone,
		ToMe,
		ToEnemy,
	}
}
