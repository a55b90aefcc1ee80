using UnityEngine;

#if USE_LOG
using UnityEngine;
#else
using UnityEngine.Assertions;
#endif

namespace Ire
{
public class Affect_HPRecover : Affect
{
public Affect_HPRecover()
{
}

public override void Init(MoveController creator, MoveController target, ActionType action_type, SDataAffect affect_data, Vector3 attack_dir)
{
	base.Init(creator, target, action_type, affect_data, attack_dir);

	GameCore.Assert( affect_data.NumDot==1, "affect_data.NumDot == 1" );
	GameCore.Assert( affect_data.HoldTime==0, "affect_data.HoldTime == 0" );
}

protected override void Act()
{
	if (effect != null) {
		effectTransform.parent = null;

		HPOrbs orbs = effect.GetComponent<HPOrbs>();
		if (orbs != null) {
			float percent = affectData.AttackRate * 0.0001f;

			// 훔칠 체력 계산
			float recover_hp = target.HP.maxHealth * percent;

			// 훔칠 체력_1의 10% 단위로 orbs을 생산한다.
			int orbs_count = Mathf.CeilToInt(percent * 10f);

			orbs.Init(target, orbs_count, recover_hp);
		}
		else {
			GameCore.LogError( "cant find hp orbs" );
		}
	}
}

public override void Stop()
{
	dotCount = -1;
	remainTime = 0f;
	hold_TimePerDot = 0f;

	base.Stop();
}

} // Affect_HPRecover
} // Ire
