/*
 * Repeats hits over time: HoldTime is split into NumDot equal intervals. At the start of each
 * interval Act opens a fresh victim list, which StopAct closes one maximumDeltaTime later.
 */
using UnityEngine;

namespace Ire
{
	public class DotAction : ActionBase
	{
		protected int dotCount;
		protected float hold_TimePerDot;
		protected float oneActionHoldTime;

		public override void Init(MoveController creator, MoveController target, SDataAction action_data)
		{
			base.Init(creator, target, action_data);
			GameCore.Assert(this, actionData.NumDot > 0, "actionData.NumDot > 0");
			GameCore.Assert(this, actionData.Angle == 0, "actionData.Angle == 0");
			GameCore.Assert(this, actionData.Distance == 0f, "actionData.Distance == 0");
			GameCore.Assert(this, actionData.Speed == 0f, "actionData.Speed == 0");
			GameCore.Assert(this, actionData.NextAction == string.Empty, "actionData.NextAction == string.Empty");
			oneActionHoldTime = Time.maximumDeltaTime;
			if (action_data.HoldTime > 0f)
			{
				GameCore.Assert(this, actionData.NumDot > 0, "actionData.NumDot > 1");
				dotCount = action_data.NumDot;
				hold_TimePerDot = action_data.HoldTime / dotCount;
				GameCore.Assert(this, hold_TimePerDot > oneActionHoldTime, "hold_TimePerDot > oneActionHoldTime");
			}
			else
			{
				GameCore.Assert(this, actionData.NumDot == 1, "actionData.NumDot == 1");
				dotCount = 1;
				hold_TimePerDot = 0f;
			}
			StartAct();
		}

		/// <summary>
		/// Example: NumDot 3 and HoldTime 1.5 give 0.5 per dot. Act runs at 0, 0.5 and 1.0 with
		/// counts 2, 1 and 0; at 1.5 the count reaches -1 and the action is destroyed.
		/// </summary>
		protected override void Act()
		{
			base.Act();
			dotCount--;
			if (dotCount < 0)
			{
				Destroy();
			}
			else if (hold_TimePerDot > 0f)
			{
				Invoke("StopAct", oneActionHoldTime);
				Invoke("Act", hold_TimePerDot);
			}
			else
			{
				Invoke("Act", oneActionHoldTime);
			}
		}
	}
}
