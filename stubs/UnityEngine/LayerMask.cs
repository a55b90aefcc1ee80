// Stand-in for the Unity engine: LayerMask - layer names to numbers, read from ProjectSettings.
namespace UnityEngine
{
	public struct LayerMask
	{
		public static int NameToLayer(string layerName) => string.IsNullOrEmpty(layerName) ? -1 : System.Array.IndexOf(ProjectSettings.layers, layerName);
	}
}
