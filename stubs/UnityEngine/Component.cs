// Stand-in for the Unity engine: Component (lives on a GameObject, forwards the lookups to it) and Behaviour (enabled flag).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject => go;
		public Transform transform => go?.transform;
		public override string name { get => go != null ? go.name : base.name; set { if (go != null) go.name = value; else base.name = value; } }
		public bool CompareTag(string tag) => go.CompareTag(tag);

		public T GetComponent<T>() => go.GetComponent<T>();
		public T[] GetComponents<T>() => go.GetComponents<T>();
		public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
		public T GetComponentInChildren<T>(bool includeInactive) => go.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive) => go.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>() => go.GetComponentInParent<T>();

		// Engine hooks: added to / removed from its GameObject; its GameObject became active / inactive in the hierarchy.
		internal virtual void Attached() { }
		internal virtual void Removed() { }
		internal virtual void HierarchyActivated() { }
		internal virtual void HierarchyDeactivated() { }

		internal void DestroyComponent()
		{
			if (this is Transform)
			{
				Console.WriteLine("Can't destroy Transform component of '" + name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
				return;
			}
			Release();
			go.components.Remove(this);
		}

		// Sends the last messages and unregisters; used by DestroyComponent and when the whole GameObject goes.
		internal void Release()
		{
			if (destroyed) return;
			HierarchyDeactivated();
			if (this is MonoBehaviour mb && mb.awoken)
				Messages.Send(mb, "OnDestroy");
			destroyed = true;
			Removed();
		}
	}

	public class Behaviour : Component
	{
		bool en = true;

		public bool enabled
		{
			get => en;
			set
			{
				if (en == value) return;
				en = value;
				EnabledChanged();
			}
		}
		internal virtual void EnabledChanged() { }
	}
}
