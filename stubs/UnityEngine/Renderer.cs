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

		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
		public bool HasProperty(string propertyName) => props.ContainsKey(propertyName);
		public void SetColor(string propertyName, Color color) { props[propertyName] = color; }
		public Color GetColor(string propertyName) => props.TryGetValue(propertyName, out object v) && v is Color c ? c : new Color(0f, 0f, 0f, 0f);
		public void SetFloat(string propertyName, float value) { props[propertyName] = value; }
		public float GetFloat(string propertyName) => props.TryGetValue(propertyName, out object v) && v is float f ? f : 0f;
	}

	public class Renderer : Component
	{
		Material[] shared = new Material[0];

		public bool enabled { get; set; } = true;

		public Material sharedMaterial
		{
			get => shared.Length > 0 ? shared[0] : null;
			set => shared = new[] { value };
		}

		public Material[] sharedMaterials
		{
			get => (Material[])shared.Clone();
			set => shared = (Material[])value.Clone();
		}

		public Material material
		{
			get
			{
				if (shared.Length == 0) shared = new Material[] { null };
				return Own(0);
			}
			set => shared = new[] { value };
		}

		public Material[] materials
		{
			get
			{
				for (int i = 0; i < shared.Length; i++) Own(i);
				return (Material[])shared.Clone();
			}
			set => shared = (Material[])value.Clone();
		}

		Material Own(int i)
		{
			Material m = shared[i];
			if (m != null && m.owner == this) return m;
			Material copy = m != null ? new Material(m) { name = m.name + " (Instance)" } : new Material("Default-Material");
			copy.owner = this;
			Material[] next = (Material[])shared.Clone();
			next[i] = copy;
			shared = next;
			return copy;
		}
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer { }

	public class MeshFilter : Component { }
}
