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
		internal virtual void LocalBox(out Vector3 center, out Vector3 size)
		{
			center = Vector3.zero;
			size = Vector3.one;
		}
		internal static Vector3 Capsule(float radius, float height, int direction)
		{
			float d = radius * 2f, h = Math.Max(height, d);
			return new Vector3(direction == 0 ? h : d, direction == 1 ? h : d, direction == 2 ? h : d);
		}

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

	public class CapsuleCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		public int direction { get; set; } = 1;
		internal override void LocalBox(out Vector3 c, out Vector3 s) { c = center; s = Capsule(radius, height, direction); }
	}

	/// <summary>No meshes here: the shape is the stand-in-only localBounds (a unit box unless set).</summary>
	public class MeshCollider : Collider
	{
		public Bounds localBounds = new Bounds(Vector3.zero, Vector3.one);
		internal override void LocalBox(out Vector3 c, out Vector3 s) { c = localBounds.center; s = localBounds.size; }
	}

	/// <summary>Move shifts the transform (no collision response); isGrounded = a solid collider right below after Move.</summary>
	public class CharacterController : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		public bool isGrounded { get; private set; }
		public Vector3 velocity { get; private set; }
		internal override void LocalBox(out Vector3 c, out Vector3 s) { c = center; s = Capsule(radius, height, 1); }

		public void Move(Vector3 motion)
		{
			transform.position += motion;
			velocity = Time.deltaTime > 0f ? motion / Time.deltaTime : Vector3.zero;
			Bounds b = bounds;
			isGrounded = false;
			foreach (Collider c in all)
			{
				if (c == this || !c.Live || c.isTrigger) continue;
				Bounds o = c.bounds;
				if (o.max.y <= b.min.y + 0.01f && o.max.y >= b.min.y - 0.05f && o.min.x <= b.max.x && o.max.x >= b.min.x && o.min.z <= b.max.z && o.max.z >= b.min.z)
					isGrounded = true;
			}
		}
		public bool SimpleMove(Vector3 speed)
		{
			Move(speed * Time.deltaTime + Physics.gravity * Time.deltaTime);
			return isGrounded;
		}
	}
}
