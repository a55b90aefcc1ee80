using UnityEngine;

namespace Ire
{
	/// <summary>
	/// A body part that can be broken while its owner is groggy. On shows it (hostile marks a
	/// part of the enemy team), Off hides it again.
	/// </summary>
	public class BreakablePart : MonoBehaviour
	{
		public BodyParts part = BodyParts.None;

		private bool isOn;
		private bool hostile;

		public bool IsOn { get { return isOn; } }
		public bool IsHostile { get { return hostile; } }

		public void On(bool isHostile)
		{
			isOn = true;
			hostile = isHostile;
			Show(true);
		}

		public void Off()
		{
			isOn = false;
			Show(false);
		}

		private void Show(bool show)
		{
			Collider col = GetComponent<Collider>();
			if (col != null)
			{
				col.enabled = show;
			}
			Renderer r = GetComponent<Renderer>();
			if (r != null)
			{
				r.enabled = show;
			}
		}
	}
}
