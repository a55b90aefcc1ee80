/*
 * A OneAction of type Body that registers itself with its creator under its action name while
 * alive. It unregisters in Destroy before the base teardown runs.
 */
using UnityEngine;

namespace Ire
{
	public class BodyAction : OneAction
	{
		public override void Init(MoveController creator, MoveController target, SDataAction action_data)
		{
			base.Init(creator, target, action_data);
			GameCore.Assert(this, actionData.Type == ActionType.Body, "actionData.Type == ActionType.Body");
			GameCore.Assert(this, actionData.NextAction == string.Empty, "actionData.NextAction == string.Empty");
			creator.AddAniAction(actionData.Name, this);
		}

		public override void Destroy()
		{
			creator.RemoveAniAction(actionData.Name);
			base.Destroy();
		}
	}
}
