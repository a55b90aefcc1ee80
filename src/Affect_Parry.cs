using UnityEngine;

#if USE_LOG
using UnityEngine;
#else
using UnityEngine.Assertions;
#endif

namespace Ire
{
public class Affect_Parry : Affect
{
	private Ability			parry;

public Affect_Parry()
	: base()
{
}

public override void Init(MoveController creator, MoveController target, ActionType action_type, SDataAffect affect_data, Vector3 attack_dir)
{
	parry = null;

	base.Init(creator, target, action_type, affect_data, attack_dir);

	GameCore.Assert( affect_data.NumDot==1, "affect_data.NumDot == 1");
	GameCore.Assert( affect_data.HoldTime>0f, "affect_data.HoldTime > 0");
}

protected override void Act()
{
	parry = AbilityCalculator.GetAbilityVariable();
	parry.Parry = 1f;
	target.Ability.Add( parry );
	GameCore.LogDebug( "Start Parry " + Time.realtimeSinceStartup );
}

public override void Stop()
{
	base.Stop();
	target.Ability.Remove( parry );
	AbilityCalculator.RefundAbilityVariable( parry );
	GameCore.LogDebug( "End Parry " + Time.realtimeSinceStartup );
}

} // Affect_Parry

} // Ire
