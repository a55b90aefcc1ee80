// Stand-in for the Unity engine: Collider and its shapes. Every shape is reduced to its world-space axis-aligned
// bounds (the local box's 8 corners through the transform), which Physics uses for overlaps and raycasts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public abstract class Collider : Component
	{
		internal static readonly List<Collider> all = new List<Collider>();
		bool en = true;

		public bool enabled { get => en; set => en = value; }
		public bool isTrigger { get; set; }
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parentT)
				{
					Rigidbody rb = t.go.GetComponent<Rigidbody>();
					if (rb != null) return rb;
				}
				return null;
			}
		}
		public Bounds bounds
		{
			get
			{
				LocalBox(out Vector3 c, out Vector3 s);
				Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), max = -min;
				for (int i = 0; i < 8; i++)
				{
					Vector3 p = transform.TransformPoint(c + new Vector3((i & 1) == 0 ? -s.x : s.x, (i & 2) == 0 ? -s.y : s.y, (i & 4) == 0 ? -s.z : s.z) * 0.5f);
					min = Vector3.Min(min, p);
					max = Vector3.Max(max, p);
				}
				return new Bounds((min + max) * 0.5f, max - min);
			}
		}
		internal bool Live => en && !destroyed && go.activeInHierarchy;

		// Local-space box (center, size) of the shape.
		internal abstract void LocalBox(out Vector3 center, out Vector3 size);

		internal override void Attached() => all.Add(this);
		internal override void Removed() => all.Remove(this);
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		internal override void LocalBox(out Vector3 c, out Vector3 s) { c = center; s = size; }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		internal override void LocalBox(out Vector3 c, out Vector3 s) { c = center; s = Vector3.one * radius * 2f; }
	}

	/// <summary>Unity's default capsule: radius 0.5, height 2, upright.</summary>
	public class CapsuleCollider : Collider
	{
		public Vector3 center { get; set; }
		internal override void LocalBox(out Vector3 c, out Vector3 s) { c = center; s = new Vector3(1f, 2f, 1f); }
	}

	/// <summary>An upright capsule of radius 0.5 (Unity's default); Move shifts the transform (no collision response).</summary>
	public class CharacterController : Collider
	{
		public Vector3 center { get; set; }
		public float height { get; set; } = 2f;
		internal override void LocalBox(out Vector3 c, out Vector3 s) { c = center; s = new Vector3(1f, Math.Max(height, 1f), 1f); }

		public void Move(Vector3 motion)
		{
			transform.position += motion;
		}
	}
}
