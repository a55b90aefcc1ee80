/*
 * A single-dot action with no hold time. Init checks this and starts acting at once, so any extra
 * setup in a subclass runs after StartAct.
 */
using UnityEngine;

namespace Ire
{
	public class OneAction : ActionBase
	{
		public override void Init(MoveController creator, MoveController target, SDataAction action_data)
		{
			base.Init(creator, target, action_data);
			GameCore.Assert(this, actionData.NumDot == 1, "actionData.NumDot == 1");
			GameCore.Assert(this, actionData.HoldTime == 0f, "actionData.HoldTime == 0");
			StartAct();
		}
	}
}
