/*
 * Lowers the target's attack and element power for the hold time. Act fills a pooled Ability with
 * a fraction of both and passes it to target.Ability.Remove, and Stop passes it to Add, refunds it
 * and deactivates the target's Weak abnormal.
 */
using UnityEngine;

namespace Ire
{
public class Affect_Weak : Affect
{
	private Ability		weaken;

public Affect_Weak()
	: base()
{
}

public override void Init(MoveController creator, MoveController target, ActionType action_type, SDataAffect affect_data, Vector3 attack_dir)
{
	weaken = null;

	base.Init(creator, target, action_type, affect_data, attack_dir);

	GameCore.Assert( affect_data.NumDot==1, "affect_data.NumDot == 1");
	GameCore.Assert( affect_data.HoldTime>0f, "affect_data.HoldTime > 0");
}

protected override void Act()
{
	GameCore.Assert( weaken==null, "weaken == null");
	weaken = AbilityCalculator.GetAbilityVariable();
	// WeakRate is in ten-thousandths: 3000 gives 0.3, so an attack power of 800 yields 240.
	float rate = affectData.WeakRate * 0.0001f;
	weaken.AttackPower = target.Ability.AttackPower * rate;
	weaken.ElementPower = target.Ability.ElementPower * rate;
	target.Ability.Remove( weaken );
	GameCore.LogDebug( "Start Weak " + Time.realtimeSinceStartup );
}

public override void Stop()
{
	GameCore.Assert( weaken!=null, "weaken != null");
	base.Stop();
	target.Ability.Add( weaken );
	AbilityCalculator.RefundAbilityVariable( weaken );
	if (target.Status != null) {
		Abnormal abnormal = target.Status.GetAbnormal( AbnormalType.Weak );
		if (abnormal != null) {
			abnormal.DeActivate();
			GameCore.LogDebug( "End Weak " + Time.realtimeSinceStartup );
		}
	}
}

} // Affect_Weak

} // Ire
