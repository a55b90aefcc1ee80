// Stand-in for the Unity engine: LayerMask - layer names to numbers and masks, read from ProjectSettings.
namespace UnityEngine
{
	public struct LayerMask
	{
		public int value;

		public static implicit operator int(LayerMask mask) => mask.value;
		public static implicit operator LayerMask(int intVal) => new LayerMask { value = intVal };

		public static int NameToLayer(string layerName) => string.IsNullOrEmpty(layerName) ? -1 : System.Array.IndexOf(ProjectSettings.layers, layerName);
		public static string LayerToName(int layer) => layer >= 0 && layer < 32 ? ProjectSettings.layers[layer] ?? "" : "";
		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (string n in layerNames)
			{
				int layer = NameToLayer(n);
				if (layer >= 0) mask |= 1 << layer;
			}
			return mask;
		}
	}
}
