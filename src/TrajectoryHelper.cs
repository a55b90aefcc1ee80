using UnityEngine;

namespace Ire
{
	/// <summary>
	/// Ballistics under gravity: the launch velocity that reaches a target at a given elevation
	/// angle, and the flight time down to a height.
	/// </summary>
	public class TrajectoryHelper : MonoBehaviour
	{
		private static float Gravity
		{
			get { return Mathf.Abs(Physics.gravity.y); }
		}

		/// <summary>
		/// Velocity from the transform's position along its horizontal direction to the target,
		/// launched angle degrees above the horizontal. A target too high for the angle gets the
		/// velocity of a flat-ground throw of the same distance.
		/// </summary>
		public Vector3 GetVelocityWithAngleAndTarget(Transform from, Vector3 target, float angle)
		{
			Vector3 dir = target - from.position;
			float height = dir.y;
			dir.y = 0.0f;
			float distance = dir.magnitude;
			if (distance <= 0.0f)
			{
				return Vector3.zero;
			}
			float radians = angle * Mathf.Deg2Rad;
			float cos = Mathf.Cos(radians);
			float denom = 2.0f * cos * cos * (distance * Mathf.Tan(radians) - height);
			float speed;
			if (denom > 0.0f)
			{
				speed = Mathf.Sqrt(Gravity * distance * distance / denom);
			}
			else
			{
				speed = Mathf.Sqrt(Gravity * distance / Mathf.Max(Mathf.Sin(2.0f * radians), 0.01f));
			}
			return dir.normalized * (speed * cos) + Vector3.up * (speed * Mathf.Sin(radians));
		}

		/// <summary>
		/// Time until a body launched with this velocity at this angle falls from startY to endY.
		/// </summary>
		public float TimeToReachTarget(Vector3 velocity, float angle, float startY, float endY)
		{
			float vy = velocity.magnitude * Mathf.Sin(angle * Mathf.Deg2Rad);
			float g = Gravity;
			float d = vy * vy + 2.0f * g * (startY - endY);
			if (d < 0.0f)
			{
				d = 0.0f;
			}
			return (vy + Mathf.Sqrt(d)) / g;
		}
	}
}
