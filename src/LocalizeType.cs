/*
 * Which localized text of an entry is wanted.
 */
namespace Ire
{
	public enum LocalizeType
	{
		Contents,
		Name,
	}
}
