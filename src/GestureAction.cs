/*
 * A StickyAction of type Gesture that, like BodyAction, registers itself with its creator by name
 * while alive and unregisters before destruction.
 */
using UnityEngine;

namespace Ire
{
	public class GestureAction : StickyAction
	{
		public override void Init(MoveController creator, MoveController target, SDataAction action_data)
		{
			base.Init(creator, target, action_data);
			GameCore.Assert(this, actionData.Type == ActionType.Gesture, "actionData.Type == ActionType.Gesture");
			creator.AddAniAction(actionData.Name, this);
		}

		public override void Destroy()
		{
			creator.RemoveAniAction(actionData.Name);
			base.Destroy();
		}
	}
}
