// Stand-in for the Unity engine: Light keeps its settings (color, intensity, range, render mode, culling mask); nothing is lit.
namespace UnityEngine
{
	public enum LightRenderMode { Auto = 0 }

	public class Light : Behaviour
	{
		public Color color { get; set; } = Color.white;
		public float intensity { get; set; } = 1f;
		public float range { get; set; } = 10f;
		public LightRenderMode renderMode { get; set; } = LightRenderMode.Auto;
		public int cullingMask { get; set; } = -1;
	}
}
