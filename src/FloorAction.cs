/*
 * A free-standing DotAction of type Floor, snapped to the ground at Init and again when
 * CreateNextAction spawns it. PutOnGround lifts the contact point by 0.2 units.
 */
using UnityEngine;

namespace Ire
{
	public class FloorAction : AloneAction
	{
		public override void Init(MoveController creator, MoveController target, SDataAction action_data)
		{
			base.Init(creator, target, action_data);
			GameCore.Assert(this, actionData.Type == ActionType.Floor, "actionData.Type == ActionType.Floor");
			GameCore.Assert(this, actionData.Aim == false, "actionData.Aim == false");
			PutOnGround(cachedTransform.position);
		}

		public void PutOnGround(Vector3 pos)
		{
			Vector3 groundPos = Util.GetGroundContact(pos);
			groundPos.y += 0.2f;
			cachedTransform.position = groundPos;
		}
	}
}
