// Stand-in for the Unity engine: GameObject - components, tag, layer, active state (Awake on first activation,
// OnEnable/OnDisable), component lookups, Find / FindGameObjectsWithTag over the active objects. Any tag may be set.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal static readonly List<GameObject> all = new List<GameObject>();
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfField = true, dontDestroyOnLoad;
		Transform trans;

		public GameObject(string name)
		{
			this.name = name;
			trans = new Transform();
			AttachQuiet(trans);
			all.Add(this);
		}
		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (Type t in components) AddComponent(t);
		}

		public Transform transform => trans;
		public GameObject gameObject => this;
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public bool activeSelf => activeSelfField;
		public bool activeInHierarchy => activeSelfField && !destroyed && (trans.parentT == null || trans.parentT.go.activeInHierarchy);
		public bool CompareTag(string tag) => this.tag == tag && ProjectSettings.IsTag(tag);

		public void SetActive(bool value)
		{
			if (activeSelfField == value || destroyed) return;
			bool before = activeInHierarchy;
			activeSelfField = value;
			bool after = activeInHierarchy;
			if (before == after) return;
			if (after) ActivateTree();
			else DeactivateTree();
		}

		// Sends Awake/OnEnable to the behaviours of this tree that are now active in the hierarchy.
		internal void ActivateTree()
		{
			if (!activeInHierarchy) return;
			foreach (Component c in components.ToArray())
				if (!c.destroyed && activeInHierarchy) c.HierarchyActivated();
			foreach (Transform child in trans.children.ToArray())
				child.go.ActivateTree();
		}
		internal void DeactivateTree()
		{
			foreach (Component c in components.ToArray())
				c.HierarchyDeactivated();
			foreach (Transform child in trans.children.ToArray())
				child.go.DeactivateTree();
		}

		internal void AttachQuiet(Component c)
		{
			c.go = this;
			components.Add(c);
			c.Attached();
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type componentType)
		{
			foreach (CustomAttributeData a in componentType.GetCustomAttributesData())
			{
				if (a.AttributeType.Name != "RequireComponent") continue;
				foreach (CustomAttributeTypedArgument arg in a.ConstructorArguments)
					if (arg.Value is Type req && !req.IsAbstract && GetComponent(req) == null) AddComponent(req);
			}
			var c = (Component)Activator.CreateInstance(componentType, true);
			AttachQuiet(c);
			if (activeInHierarchy) c.HierarchyActivated();
			return c;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}
		public T GetComponent<T>()
		{
			foreach (Component c in components)
				if (c is T t && !c.destroyed) return t;
			return default(T);
		}
		public T[] GetComponents<T>()
		{
			var list = new List<T>();
			foreach (Component c in components)
				if (c is T t && !c.destroyed) list.Add(t);
			return list.ToArray();
		}
		public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
		public T GetComponentInChildren<T>(bool includeInactive)
		{
			T[] found = GetComponentsInChildren<T>(includeInactive);
			return found.Length > 0 ? found[0] : default(T);
		}
		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var list = new List<T>();
			Collect(list, includeInactive);
			return list.ToArray();
		}
		void Collect<T>(List<T> list, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) return;
			list.AddRange(GetComponents<T>());
			foreach (Transform child in trans.children)
				child.go.Collect(list, includeInactive);
		}
		public T GetComponentInParent<T>()
		{
			T[] found = GetComponentsInParent<T>();
			return found.Length > 0 ? found[0] : default(T);
		}
		public T[] GetComponentsInParent<T>()
		{
			var list = new List<T>();
			for (Transform t = trans; t != null; t = t.parentT)
				if (t.go.activeInHierarchy) list.AddRange(t.go.GetComponents<T>());
			return list.ToArray();
		}

		public static GameObject Find(string name)
		{
			// Only the object's own name is compared, unlike Unity, where a name containing '/' is
			// followed as a path through the hierarchy.
			foreach (GameObject go in all)
				if (go.name == name && go.activeInHierarchy) return go;
			return null;
		}
		public static GameObject FindWithTag(string tag)
		{
			GameObject[] found = FindGameObjectsWithTag(tag);
			return found.Length > 0 ? found[0] : null;
		}
		/// <summary>
		/// A tag that is not defined just gives an empty array in this stub, unlike Unity, which
		/// throws a UnityException for it.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) => all.FindAll(go => go.tag == tag && go.activeInHierarchy).ToArray();

		// DestroyImmediate of a GameObject: OnDisable through the tree, then OnDestroy, children included.
		internal void DestroyNow()
		{
			if (destroyed) return;
			if (activeInHierarchy) DeactivateTree();
			trans.SetParentQuiet(null, true);
			ReleaseTree();
		}
		void ReleaseTree()
		{
			foreach (Component c in components.ToArray())
				if (!(c is Transform)) c.Release();
			foreach (Transform child in trans.children.ToArray())
				child.go.ReleaseTree();
			trans.destroyed = true;
			destroyed = true;
			all.Remove(this);
		}
	}
}
