/*
 * MoveController indexes teamLayers by these values and takes 1 minus one to find the other team,
 * so the order matters.
 */
namespace Ire
{
	public enum TeamType
	{
		Red,
		Blue,
	}
}
