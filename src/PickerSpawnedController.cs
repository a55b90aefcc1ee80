using UnityEngine;

namespace Ire
{
	/// <summary>
	/// The object a picker shows in place of a companion that has not been picked yet; it knows
	/// the spawner of that companion.
	/// </summary>
	public class PickerSpawnedController : MonoBehaviour
	{
		public Spawner Spawner { get; set; }
	}
}
