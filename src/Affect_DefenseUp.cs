/*
 * Adds a temporary bonus worth a fraction of the target's defense power and four element resists.
 * Act fills one pooled Ability and adds it to target.Ability, and Stop removes and refunds it.
 */
using UnityEngine;

namespace Ire
{
public class Affect_DefenseUp : Affect
{
	private Ability		defenseUp;

public Affect_DefenseUp()
	: base()
{
}

public override void Init(MoveController creator, MoveController target, ActionType action_type, SDataAffect affect_data, Vector3 attack_dir)
{
	defenseUp = null;

	base.Init(creator, target, action_type, affect_data, attack_dir);

	GameCore.Assert( affect_data.NumDot==1, "affect_data.NumDot == 1");
	GameCore.Assert( affect_data.HoldTime>0f, "affect_data.HoldTime > 0");
}

protected override void Act()
{
	GameCore.Assert( defenseUp==null, "defenseUp == null");
	defenseUp = AbilityCalculator.GetAbilityVariable();
	// DefenseRate is in ten-thousandths: 2000 gives 0.2, so a defense power of 500 adds 100.
	float rate = affectData.DefenseRate * 0.0001f;
	defenseUp.DefensePower = target.Ability.DefensePower * rate;
	defenseUp.FireResist = target.Ability.FireResist * rate;
	defenseUp.WindResist = target.Ability.WindResist * rate;
	defenseUp.ElectronicResist = target.Ability.ElectronicResist * rate;
	defenseUp.DarknessResist = target.Ability.DarknessResist * rate;
	target.Ability.Add( defenseUp );
	GameCore.LogDebug( "Start DefenseUp " + Time.realtimeSinceStartup );
}

public override void Stop()
{
	// Stop expects Act to have run already. With NumDot 1 and a positive HoldTime, Apply calls Act
	// once and finishes after HoldTime.
	GameCore.Assert( defenseUp!=null, "defenseUp != null");
	base.Stop();
	target.Ability.Remove( defenseUp );
	AbilityCalculator.RefundAbilityVariable( defenseUp );
	GameCore.LogDebug( "End DefenseUp " + Time.realtimeSinceStartup );
}

} // Affect_DefenseUp

} // Ire
