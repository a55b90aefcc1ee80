// Stand-in for MeleeWeaponTrail (Melee Weapon Trail): keeps the Emit flag and the trail material; no trail is drawn.
using UnityEngine;

public class MeleeWeaponTrail : MonoBehaviour
{
	public bool Emit { get; set; }
	public Material material { get; private set; }

	public void SetMaterial(Material material)
	{
		this.material = material;
	}

	// Clears the trail drawn so far; the stand-in draws none.
	public void Reset()
	{
	}
}
