using UnityEngine;

#if USE_LOG
using UnityEngine;
#else
using UnityEngine.Assertions;
#endif

namespace Ire
{
public class Affect_Poison : Affect_Damage
{
public Affect_Poison()
{
}

public override void Init(MoveController creator, MoveController target, ActionType action_type, SDataAffect affect_data, Vector3 attack_dir)
{
	base.Init(creator, target, action_type, affect_data, attack_dir);

	GameCore.Assert( affect_data.NumDot>1, "affect_data.NumDot > 1");
	GameCore.Assert( affect_data.HoldTime>0f, "affect_data.HoldTime > 0");
}

protected override void CalculateDamage()
{
	physicalDamage = target.HP.maxHealth * affectData.PoisonRate * 0.0001f;

	CalculateGroggy( physicalDamage );
}

protected override void Act()
{
	if (target != null) {
		CalculateDamage();
		target.OnDamage( this );
	}
}

public override void Stop()
{
	base.Stop();
	if (target.Status != null) {
		Abnormal abnormal = target.Status.GetAbnormal( AbnormalType.Poison );
		if (abnormal != null) {
			abnormal.DeActivate();
			GameCore.LogDebug( "End Poison " + Time.realtimeSinceStartup );
		}
	}
}

} // Affect_Poison

} // Ire
