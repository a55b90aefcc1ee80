using UnityEngine;

namespace Ire
{
	/// <summary>
	/// Preview dummy of the player: shows the stance of its weapon type.
	/// </summary>
	public class DummyController : MonoBehaviour
	{
		private SDataItem weapon;

		public void SetWeapon(SDataItem weapon)
		{
			this.weapon = weapon;
		}

		/// <summary>
		/// The animator's WeaponType parameter is the weapon type over 6 (the last weapon type).
		/// </summary>
		public void LoadAdditionalData()
		{
			Animator anim = GetComponentInChildren<Animator>();
			if (anim == null || weapon == null)
			{
				return;
			}
			anim.SetFloat("WeaponType", (float)weapon.Type / 6.0f);
			anim.Play("Base Layer.Idle", 0);
		}
	}
}
