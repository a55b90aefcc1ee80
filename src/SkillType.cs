/*
 * Buff kinds carried by SDataNPC; None is the zero default.
 */
namespace Ire
{
	public enum SkillType
	{
		None,
		AddAttack,
		AddDefense,
		AddCritical,
		AddGroggyPower,
		AddHP,
	}
}
