using UnityEngine;

#if USE_LOG
using UnityEngine;
#else
using UnityEngine.Assertions;
#endif

namespace Ire
{
public class ThrowAction : MoveAction
{
	private TrajectoryHelper		trajectoryHelper;
	private float					holdTime = -1;

public ThrowAction()
{
}

public override void Init(MoveController creator, MoveController target, SDataAction action_data)
{
	base.Init(creator, target, action_data);

	GameCore.Assert( this, actionData.Type == ActionType.Throw, "actionData.Type == ActionType.Throw");
	GameCore.Assert( this, actionData.Angle > 0, "actionData.Angle > 0");

	trajectoryHelper = gameObject.AddComponent<TrajectoryHelper>();
	if (trajectoryHelper != null) {
		Vector3 position = Vector3.zero;
		if (action_data.Aim && target != null) {
			position = target.GetCenter();
			cachedTransform.forward = position - creator.CachedTransform.position;
		}
		else {
			position = cachedTransform.position + cachedTransform.forward * action_data.Distance;
		}

		cachedTransform.rotation *= Quaternion.Euler(new Vector3(360-actionData.Angle, 0, 0));
		Vector3 endpos = Util.GetGroundContact( position );
		Vector3 velocity = trajectoryHelper.GetVelocityWithAngleAndTarget( cachedTransform, endpos, actionData.Angle );
		if( GetComponent<Rigidbody>()!=null ) {
			GetComponent<Rigidbody>().mass = 1;
			GetComponent<Rigidbody>().isKinematic = false;
			GetComponent<Rigidbody>().velocity = velocity;
		}

		holdTime = 1f;
		holdTime += trajectoryHelper.TimeToReachTarget( velocity, actionData.Angle, cachedTransform.position.y, endpos.y );
	}
}

protected override void Update()
{
	base.Update();
	if( holdTime > 0 ) {
		holdTime -= Time.deltaTime;
		if( holdTime <= 0 ) {
			OnArrive();
			holdTime = -1;
		}
	}
}

} // ThrowAction

} // Ire
