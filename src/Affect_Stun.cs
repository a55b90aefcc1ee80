using UnityEngine;

#if USE_LOG
using UnityEngine;
#else
using UnityEngine.Assertions;
#endif

namespace Ire
{
public class Affect_Stun : Affect
{

public Affect_Stun()
{
}

public override void Init(MoveController creator, MoveController target, ActionType action_type, SDataAffect affect_data, Vector3 attack_dir)
{
	base.Init(creator, target, action_type, affect_data, attack_dir);

	GameCore.Assert( affect_data.NumDot == 1, "affect_data.NumDot == 1" );
	GameCore.Assert( affect_data.HoldTime > 0, "affect_data.HoldTime > 0" );
}

protected override void Act()
{
	target.MakeStun( affectData.HoldTime );
	GameCore.LogDebug( "Start Stun " + Time.realtimeSinceStartup );
}

public override void Stop()
{
	base.Stop();
	target.ReleaseStun();
	if (target.Status != null) {
		Abnormal abnormal = target.Status.GetAbnormal( AbnormalType.Stun );
		if (abnormal != null) {
			abnormal.DeActivate();
			GameCore.LogDebug( "End Stun " + Time.realtimeSinceStartup );
		}
	}
}

} // Affect_Stun

} // Ire
