/*
 * A StickyAction limited to the Enclose type; its affects get a direction from creator to target.
 */
using UnityEngine;

namespace Ire
{
	public class EncloseAction : StickyAction
	{
		public override void Init(MoveController creator, MoveController target, SDataAction action_data)
		{
			base.Init(creator, target, action_data);
			GameCore.Assert(this, actionData.Type == ActionType.Enclose, "actionData.Type == ActionType.Enclose");
		}
	}
}
