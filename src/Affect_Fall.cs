using UnityEngine;

#if USE_LOG
using UnityEngine;
#else
using UnityEngine.Assertions;
#endif

namespace Ire
{
/// <summary>
/// 떨어져 죽기.
/// </summary>
public class Affect_Fall : Affect_Damage
{
public Affect_Fall()
{
}

public override void Init(MoveController creator, MoveController target, ActionType action_type, SDataAffect affect_data, Vector3 attack_dir)
{
	base.Init(creator, target, action_type, affect_data, attack_dir);

	GameCore.Assert( affect_data.NumDot==1, "affect_data.NumDot == 1");
}

protected override void CalculateDamage()
{
}

protected override void Act()
{
	if (target != null) {
		target.HP.KillMySelf( DestructionType.Blast );
	}
}

} // Affect_Fall
} // Ire
