/*
 * Kinds of effect an action applies to its target.
 */
namespace Ire
{
	public enum AffectType
	{
		None,
		Damage,
		Poison,
		Explosion,
		Fall,
		KillMySelf,
		Stun,
		Groggy,
		Invincible,
		PowerUp,
		DefenseUp,
		Weak,
		Parry,
		HPRecover,
	}
}
