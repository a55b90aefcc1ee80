using UnityEngine;

namespace Ire
{
	/// <summary>
	/// Ends its object after a timeout: a pooled object goes back to its pool, any other is
	/// destroyed. The timeout starts again each time the object is enabled.
	/// </summary>
	public class ObjectDestructor : MonoBehaviour
	{
		private float timeout = -1.0f;
		private float remain = -1.0f;

		public void SetTimeout(float t)
		{
			timeout = t;
			remain = t;
		}

		void OnEnable()
		{
			remain = timeout;
		}

		void Update()
		{
			if (remain < 0.0f)
			{
				return;
			}
			remain -= Time.deltaTime;
			if (remain > 0.0f)
			{
				return;
			}
			remain = -1.0f;
			if (gameObject.tag == "Particle" && Pools.IsSpawned(gameObject))
			{
				Pools.Despawn(gameObject);
			}
			else
			{
				Destroy(gameObject);
			}
		}
	}
}
