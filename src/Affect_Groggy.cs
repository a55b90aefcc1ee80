using UnityEngine;

#if USE_LOG
using UnityEngine;
#else
using UnityEngine.Assertions;
#endif

namespace Ire
{
public class Affect_Groggy : Affect
{
public Affect_Groggy()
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
	target.MakeGroggy( affectData.HoldTime );
}

public override void Stop()
{
	base.Stop();
	target.ReleaseGroggy();
}

} // Affect_Groggy
} // Ire
