/*
 * Kinds of action a character move can perform.
 */
namespace Ire
{
	public enum ActionType
	{
		None,
		One,
		Dot,
		Alone,
		Sticky,
		Move,
		Shot,
		Throw,
		Homming,
		Back,
		Break,
		Body,
		Gesture,
		Enclose,
		Floor,
	}
}
