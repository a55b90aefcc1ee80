// Stand-in for DynamicFog (Dynamic Fog & Mist): a camera component the game only removes when fog is off; no fog is drawn.
using UnityEngine;

namespace DynamicFogAndMist
{
	public class DynamicFog : MonoBehaviour
	{
	}
}
