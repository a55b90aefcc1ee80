/*
 * A projectile that steers on each physics step toward its target's center, or along its own
 * facing when there is no target. It moves at Speed until it has travelled Distance, then calls
 * OnArrive. Its rigidbody is made kinematic so physics doesn't move it.
 */
using UnityEngine;

namespace Ire
{
	public class HommingAction : MoveAction
	{
		private MoveController targetController;

		private Vector3 curDir = Vector3.zero;
		private float mileage;

		public override void Init(MoveController creator, MoveController target, SDataAction action_data)
		{
			base.Init(creator, target, action_data);
			GameCore.Assert(this, actionData.Type == ActionType.Homming, "actionData.Type == ActionType.Homming");
			GameCore.Assert(this, actionData.Speed > 0f, "actionData.Speed > 0");
			GameCore.Assert(this, actionData.Angle > 0, "actionData.Angle > 0");
			targetController = target;
			Vector3 start = cachedTransform.position;
			Vector3 targetPos = Vector3.zero;
			if (targetController != null)
			{
				targetPos = targetController.CachedTransform.position;
			}
			else
			{
				targetPos = cachedTransform.position + cachedTransform.forward * action_data.Distance;
			}
			curDir = targetPos - start;
			curDir.Normalize();
			mileage = 0f;
			if (GetComponent<Rigidbody>() != null)
			{
				GetComponent<Rigidbody>().isKinematic = true;
			}
		}

		void FixedUpdate()
		{
			Vector3 start = cachedTransform.position;
			Vector3 targetPos = Vector3.zero;
			if (targetController != null)
			{
				targetPos = targetController.GetCenter();
			}
			else
			{
				targetPos = transform.position + transform.forward * actionData.Distance;
			}
			Vector3 dir = targetPos - start;
			dir.Normalize();
			// Angle damps the turn, so larger values bend less per step. Example: curDir (1,0,0),
			// dir (0,0,1) and Angle 2 give (1.5,0,0.5), which normalizes to about (0.95,0,0.32).
			curDir += (curDir + dir) / actionData.Angle;
			curDir.Normalize();
			Vector3 movement = curDir * Time.fixedDeltaTime * actionData.Speed;
			mileage += movement.magnitude;
			cachedTransform.position = start + movement;
			cachedTransform.forward = movement;

			if (mileage >= actionData.Distance)
			{
				OnArrive();
			}
		}
	}
}
