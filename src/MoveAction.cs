/*
 * A moving one-shot action that ends at its first accepted victim or on touching ground or wall.
 * OnArrive stops any iTween motion and schedules Destroy, either one physics step later or, when
 * it hit something and Stick is positive, after Stick seconds while attached to the victim's
 * nearest bone. While Destroy is pending, OnHit and OnArrive return at once.
 */
using UnityEngine;

namespace Ire
{
	public class MoveAction : OneAction
	{
		private GameObject hit;

		public override void Init(MoveController creator, MoveController target, SDataAction action_data)
		{
			base.Init(creator, target, action_data);
			GameCore.Assert(this, actionData.Distance > 0f, "actionData.Distance > 0");
		}

		protected override void Update()
		{
			base.Update();
			// While stuck to a victim, the action is removed at once if its creator dies.
			if (hit != null && creator.HP != null && creator.HP.IsAlive == false)
			{
				Destroy();
			}
		}

		protected override void OnHit(Collider other)
		{
			if (IsInvoking("Destroy"))
			{
				return;
			}
			// Ground and wall end the flight without an affect, whatever the target layers are.
			if (other.gameObject.layer == LayerMask.NameToLayer("ground") || other.gameObject.layer == LayerMask.NameToLayer("wall"))
			{
				OnArrive();
				return;
			}
			if (victims == null)
			{
				return;
			}
			int other_layer = other.gameObject.layer;
			int layer_mask = 1 << other_layer;
			if ((target_Layers & layer_mask) == 0)
			{
				return;
			}
			if (victims.Contains(other.gameObject))
			{
				return;
			}
			if (actionData.Target == Target.ToMe && creator.gameObject != other.gameObject)
			{
				return;
			}
			if (actionData.Target == Target.ToEnemy && creator.gameObject == other.gameObject)
			{
				return;
			}
			victims.Add(other.gameObject);
			// This is always true after the Add, so the first accepted victim becomes hit and the
			// action arrives; the affect is still applied afterwards.
			if (victims.Count > 0)
			{
				hit = victims[0];
				OnArrive();
			}
			ApplyAffect(other);
		}

		protected virtual void OnArrive()
		{
			if (IsInvoking("Destroy"))
			{
				return;
			}
			iTween.Stop(gameObject);
			float delay_time = Time.fixedDeltaTime;
			if (hit != null && actionData.Stick > 0f)
			{
				AttachActionToHit(hit.transform);
				delay_time = actionData.Stick;
			}
			Invoke("Destroy", delay_time);
		}

		/// <summary>
		/// Searches the Bip001 hierarchy under the victim for the bone nearest the collider's
		/// center, skipping finger, toe, prop and footstep bones, and parents to that bone. Without
		/// such a hierarchy it parents to the victim itself.
		/// </summary>
		private void AttachActionToHit(Transform parent)
		{
			Collider collider = GetComponent<Collider>();
			GameCore.Assert(this, collider != null, "collider!=null");
			Transform boneTransform = Util.FindRecursively(parent, "Bip001");
			if (boneTransform != null)
			{
				float closestDistance = float.MaxValue;
				Transform closestBone = boneTransform;
				Vector3 center = collider.bounds.center;
				Transform[] transforms = boneTransform.GetComponentsInChildren<Transform>();
				for (int i = 0, imax = transforms.Length; i < imax; i++)
				{
					Transform t = transforms[i];
					if (t.name.StartsWith("Bip001") == false)
					{
						continue;
					}
					if (t.name.Contains("Finger") || t.name.Contains("Toe") || t.name.Contains("Prop") || t.name.Contains("Footsteps"))
					{
						continue;
					}
					float distance = (t.position - center).sqrMagnitude;
					if (distance < closestDistance)
					{
						closestDistance = distance;
						closestBone = t;
					}
				}
				if (closestBone != null)
				{
					cachedTransform.position = closestBone.position;
					Vector3 delta = cachedTransform.position - collider.bounds.center;
					cachedTransform.position += delta;
					cachedTransform.parent = closestBone;
				}
			}
			else
			{
				cachedTransform.parent = parent;
			}
		}
	}
}
