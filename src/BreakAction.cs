/*
 * An instant Break action that, like BackAction, bypasses the base Init and never uses triggers.
 * Act passes the creator's PartAttackTo to the given target's OnPart_Hit whenever the target has
 * an HP component, alive or not, then destroys itself immediately.
 */
using UnityEngine;

namespace Ire
{
	public class BreakAction : OneAction
	{
		private MoveController target;

		public override void Init(MoveController creator, MoveController target, SDataAction action_data)
		{
			this.creator = creator;
			GameCore.Assert(this, creator != null, "creator != null");
			this.target = target;
			GameCore.Assert(this, target != null, "target != null");
			actionData = action_data;
			GameCore.Assert(this, actionData != null, "actionData != null");
			GameCore.Assert(this, actionData.NumDot == 1, "actionData.NumDot == 1");
			GameCore.Assert(this, actionData.HoldTime == 0f, "actionData.HoldTime == 0");
			GameCore.Assert(this, actionData.Type == ActionType.Break, "actionData.Type == ActionType.Break");
			GameCore.Assert(this, actionData.NextAction == string.Empty, "actionData.NextAction == string.Empty");
			StartAct();
		}

		protected override void Act()
		{
			if (target != null && target.HP != null)
			{
				target.OnPart_Hit(creator.PartAttackTo);
			}
			Destroy();
		}
	}
}
