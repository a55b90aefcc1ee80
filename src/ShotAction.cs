using UnityEngine;
using System.Collections;

#if USE_LOG
using UnityEngine;
#else
using UnityEngine.Assertions;
#endif

namespace Ire
{
public class ShotAction : MoveAction
{

public ShotAction()
{
}

public override void Init(MoveController creator, MoveController target, SDataAction action_data)
{
	base.Init(creator, target, action_data);

	GameCore.Assert( this, actionData.Type==ActionType.Shot, "actionData.Type == ActionType.Shot");
	GameCore.Assert( this, actionData.Speed > 0f, "actionData.Speed > 0");

	Vector3 pos = cachedTransform.position;
	float height = (GetComponent<Collider>().bounds.size.y + 0.2f) * 0.5f;
	int ground_mask = 1 << LayerMask.NameToLayer("ground");
	RaycastHit hit;
	if( Physics.Raycast(pos, -Vector2.up, out hit, height, ground_mask) )
		pos.y = hit.point.y + height;
	cachedTransform.position = pos;

	Vector3 position = Vector3.zero;
	if (action_data.Aim && target != null)
		position = target.GetCenter();
	else
		position = cachedTransform.position + cachedTransform.forward * action_data.Distance;

	Hashtable ht = new Hashtable();
	ht.Add("position", position);
	ht.Add("speed", action_data.Speed);
	ht.Add("easetype", iTween.EaseType.linear);
	ht.Add("oncomplete", "OnArrive");
	iTween.MoveTo(gameObject, ht);
	if( GetComponent<Rigidbody>()!=null )
		GetComponent<Rigidbody>().isKinematic = true;
}

} // ShotAction

} // Ire
