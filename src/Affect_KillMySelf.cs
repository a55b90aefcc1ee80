using UnityEngine;

#if USE_LOG
using UnityEngine;
#else
using UnityEngine.Assertions;
#endif

namespace Ire
{
/// <summary>
/// 자폭.
/// </summary>
public class Affect_KillMySelf : Affect_Damage
{
public Affect_KillMySelf()
{
}

public override void Init(MoveController creator, MoveController target, ActionType action_type, SDataAffect affect_data, Vector3 attack_dir)
{
	base.Init(creator, target, action_type, affect_data, attack_dir);

	GameCore.Assert( affect_data.NumDot == 1, "affect_data.NumDot == 1" );
}

/// <summary>
/// 자폭은 데미지를 입지 않는다.
/// </summary>
protected override void CalculateDamage()
{
	physicalDamage = 0f;
}

} // Affect_KillMySelf
} // Ire
