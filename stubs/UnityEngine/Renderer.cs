// Stand-in for the Unity engine: Renderer (enabled, material instancing like Unity: reading `material` gives the renderer its own copy),
// MeshRenderer, SkinnedMeshRenderer, MeshFilter, and Material (a name plus a property table; "_Color" exists, white, by default).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		readonly Dictionary<string, object> props = new Dictionary<string, object>();
		internal Renderer owner;

		// stand-in only: a material of the named shader, with a "_Color" property
		public Material(string shaderName)
		{
			name = shaderName;
			props["_Color"] = Color.white;
		}

		public Material(Material source)
		{
			name = source.name;
			props = new Dictionary<string, object>(source.props);
		}

		public bool HasProperty(string propertyName) => props.ContainsKey(propertyName);
		public void SetColor(string propertyName, Color color) { props[propertyName] = color; }
		public Color GetColor(string propertyName) => props.TryGetValue(propertyName, out object v) && v is Color c ? c : new Color(0f, 0f, 0f, 0f);
		public void SetFloat(string propertyName, float value) { props[propertyName] = value; }
	}

	public class Renderer : Component
	{
		Material shared;

		public bool enabled { get; set; } = true;

		public Material material
		{
			get
			{
				if (shared != null && shared.owner == this) return shared;
				Material copy = shared != null ? new Material(shared) { name = shared.name + " (Instance)" } : new Material("Default-Material");
				copy.owner = this;
				return shared = copy;
			}
			set => shared = value;
		}
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer { }

	public class MeshFilter : Component { }
}
