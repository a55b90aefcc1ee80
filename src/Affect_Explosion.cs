using UnityEngine;

#if USE_LOG
using UnityEngine;
#else
using UnityEngine.Assertions;
#endif

namespace Ire
{
/// <summary>
/// Affect_Damage랑 비슷하나 데미지 계산이 단순하다.
/// </summary>
public class Affect_Explosion : Affect_Damage
{
public Affect_Explosion()
{
}

public override void Init(MoveController creator, MoveController target, ActionType action_type, SDataAffect affect_data, Vector3 attack_dir)
{
	base.Init(creator, target, action_type, affect_data, attack_dir);

	GameCore.Assert( affect_data.NumDot==1, "affect_data.NumDot == 1");
}

protected override void CalculateDamage()
{
	physicalDamage = target.HP.maxHealth * affectData.ExplosionRate * 0.0001f;

	CalculateGroggy( physicalDamage );
}

protected override void Act()
{
	if (target != null) {
		CalculateDamage();
		target.OnDamage( this );
		GameCore.LogDebug( "Start Explosion " + Time.realtimeSinceStartup );
	}
}

public override void Stop()
{
	base.Stop();
	if (target.Status != null) {
		Abnormal abnormal = target.Status.GetAbnormal( AbnormalType.Explosion );
		if (abnormal != null) {
			abnormal.DeActivate();
			GameCore.LogDebug( "End Explosion " + Time.realtimeSinceStartup );
		}
	}
}

} // Affect_Explosion

} // Ire
