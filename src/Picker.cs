using UnityEngine;

namespace Ire
{
	// A spot where the player picks up an ally or meets a rival (tombstone, corrupt warrior).
	// Its triggers start the spawners below it; End closes it for good, switching its trigger
	// colliders off so it cannot be picked again.
	public class Picker : MonoBehaviour
	{
		bool isEnd = false;

		public void End()
		{
			if (isEnd)
			{
				return;
			}
			isEnd = true;

			Trigger[] triggers = GetComponentsInChildren<Trigger>(true);
			foreach (Trigger t in triggers)
			{
				Collider c = t.GetComponent<Collider>();
				if (c != null)
				{
					c.enabled = false;
				}
			}
			GameCore.LogDebug(this, "Picker End");
		}
	}
}
