/*
 * Works like the defense buff but for offense. Act adds a pooled Ability holding a fraction of the
 * target's attack, element and abnormal power to target.Ability, and Stop removes and refunds it.
 */
using UnityEngine;

namespace Ire
{
public class Affect_PowerUp : Affect
{
	private Ability		powerUp;

public Affect_PowerUp()
	: base()
{
}

public override void Init(MoveController creator, MoveController target, ActionType action_type, SDataAffect affect_data, Vector3 attack_dir)
{
	// Cleared before base.Init so the null check in Act holds when the object is initialized
	// again.
	powerUp = null;

	base.Init(creator, target, action_type, affect_data, attack_dir);

	GameCore.Assert( affect_data.NumDot==1, "affect_data.NumDot == 1");
	GameCore.Assert( affect_data.HoldTime>0f, "affect_data.HoldTime > 0");
}

protected override void Act()
{
	GameCore.Assert( powerUp==null, "powerUp == null");
	powerUp = AbilityCalculator.GetAbilityVariable();
	// AttackRate is in ten-thousandths, so 1500 gives 0.15 and an attack power of 1000 adds 150.
	float rate = affectData.AttackRate * 0.0001f;
	powerUp.AttackPower = target.Ability.AttackPower * rate;
	powerUp.ElementPower = target.Ability.ElementPower * rate;
	powerUp.AbnormalPower = target.Ability.AbnormalPower * rate;
	target.Ability.Add( powerUp );
	GameCore.LogDebug( "Start PowerUp " + Time.realtimeSinceStartup );
}

public override void Stop()
{
	GameCore.Assert( powerUp!=null, "powerUp != null");
	base.Stop();
	target.Ability.Remove( powerUp );
	AbilityCalculator.RefundAbilityVariable( powerUp );
	GameCore.LogDebug( "End PowerUp " + Time.realtimeSinceStartup );
}

} // Affect_PowerUp

} // Ire
