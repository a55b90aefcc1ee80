// Stand-in for FxPro (bloom / depth-of-field post effects): keeps the effect flags and values; nothing is rendered.
using UnityEngine;

public class FxPro : MonoBehaviour
{
	public bool BloomEnabled = true;
	public bool DOFEnabled = true;
	public float FilmGrainIntensity = 0.5f;
	public bool ColorEffectsEnabled = true;
}
