/*
 * A one-shot Back action that skips the base Init and never uses collisions. It stores creator,
 * target and data, checks that the data describes a single instant action with no follow-up, and
 * starts at once. Act applies the configured affect directly to the given target if it is alive,
 * then destroys itself in the same call, so no victim list is ever opened.
 */
using UnityEngine;

namespace Ire
{
	public class BackAction : OneAction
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
			GameCore.Assert(this, actionData.Type == ActionType.Back, "actionData.Type == ActionType.Back");
			GameCore.Assert(this, actionData.NextAction == string.Empty, "actionData.NextAction == string.Empty");
			StartAct();
		}

		protected override void Act()
		{
			if (target != null && target.HP != null && target.HP.IsAlive)
			{
				Affect affect = CreateAffect(actionData, target);
				if (affect != null)
				{
					target.AddAffect(affect);
				}
				else
				{
					GameCore.LogError("fail to create affect " + actionData.Name);
				}
			}
			Destroy();
		}
	}
}
