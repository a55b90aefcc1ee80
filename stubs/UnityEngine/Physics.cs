// Stand-in for the Unity engine: Physics at the level the scripts rely on - rigidbodies move by velocity under gravity
// (no collision response), trigger enter/stay/exit and OnCollisionEnter from overlapping collider bounds (both sides,
// also the attached rigidbody's object), IgnoreCollision, Raycast against collider bounds filtered by layer mask.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum RigidbodyInterpolation { None }

	public class Rigidbody : Component
	{
		internal static readonly List<Rigidbody> all = new List<Rigidbody>();

		public bool isKinematic { get; set; }
		public float mass { get; set; } = 1f;
		public Vector3 velocity { get; set; }
		public RigidbodyInterpolation interpolation { get; set; }

		internal override void Attached() => all.Add(this);
		internal override void Removed() => all.Remove(this);
	}

	public class Collision
	{
		public Collider collider { get; internal set; }
	}

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
	}

	public static class Physics
	{
		/// <summary>
		/// Fixed and read-only in this stub, while Unity lets scripts set Physics.gravity.
		/// </summary>
		public static Vector3 gravity { get; } = new Vector3(0f, -9.81f, 0f);

		static readonly HashSet<long> ignored = new HashSet<long>();
		static Dictionary<long, bool> contacts = new Dictionary<long, bool>();   // pair -> is trigger contact

		static long Key(Collider a, Collider b)
		{
			int x = a.GetInstanceID(), y = b.GetInstanceID();
			return x < y ? ((long)x << 32) | (uint)y : ((long)y << 32) | (uint)x;
		}

		public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore)
		{
			if (ignore) ignored.Add(Key(collider1, collider2));
			else ignored.Remove(Key(collider1, collider2));
		}

		internal static void Clear()
		{
			ignored.Clear();
			contacts.Clear();
			Collider.all.Clear();
			Rigidbody.all.Clear();
		}

		// One fixed step: move bodies, then report contacts.
		internal static void Simulate(float dt)
		{
			foreach (Rigidbody rb in Rigidbody.all.ToArray())
			{
				if (rb.isKinematic || rb.destroyed || !rb.gameObject.activeInHierarchy) continue;
				rb.velocity += gravity * dt;
				rb.transform.position += rb.velocity * dt;
			}
			Collider[] cols = Collider.all.FindAll(c => c.Live).ToArray();
			var bounds = new Bounds[cols.Length];
			var bodies = new Rigidbody[cols.Length];
			for (int i = 0; i < cols.Length; i++)
			{
				bounds[i] = cols[i].bounds;
				bodies[i] = cols[i].attachedRigidbody;
			}
			var now = new Dictionary<long, bool>();
			var events = new List<KeyValuePair<Collider, Collider>>();
			for (int i = 0; i < cols.Length; i++)
			{
				for (int j = i + 1; j < cols.Length; j++)
				{
					Collider a = cols[i], b = cols[j];
					if (a.gameObject == b.gameObject || !Overlap(bounds[i], bounds[j])) continue;
					long key = Key(a, b);
					if (ignored.Contains(key)) continue;
					Rigidbody ra = bodies[i], rbb = bodies[j];
					if (ra != null && ra == rbb) continue;
					bool trigger = a.isTrigger || b.isTrigger;
					// Here a trigger overlap counts even when neither collider has a rigidbody,
					// and a solid overlap counts when the only body is kinematic. Unity needs a
					// rigidbody for trigger messages and a non-kinematic one for collision
					// messages.
					if (!trigger && ra == null && rbb == null) continue;
					now[key] = trigger;
					events.Add(new KeyValuePair<Collider, Collider>(a, b));
				}
			}
			var previous = contacts;
			contacts = now;
			foreach (var e in events)
			{
				long key = Key(e.Key, e.Value);
				bool trigger = now[key], was = previous.ContainsKey(key);
				if (trigger) Tell(e.Key, e.Value, was ? "OnTriggerStay" : "OnTriggerEnter");
				else if (!was) Tell(e.Key, e.Value, "OnCollisionEnter");
			}
			foreach (var p in previous)
			{
				if (!p.Value || now.ContainsKey(p.Key)) continue;
				Collider a = Find((int)(p.Key >> 32)), b = Find((int)(uint)p.Key);
				if (a != null && b != null && a.Live && b.Live) Tell(a, b, "OnTriggerExit");
			}
		}

		static Collider Find(int id) => Collider.all.Find(c => c.GetInstanceID() == id);

		static bool Overlap(Bounds a, Bounds b) =>
			a.min.x <= b.max.x && a.max.x >= b.min.x && a.min.y <= b.max.y && a.max.y >= b.min.y && a.min.z <= b.max.z && a.max.z >= b.min.z;

		static void Tell(Collider a, Collider b, string message)
		{
			Send(a, b, message);
			Send(b, a, message);
		}

		// Messages go to every script of the collider's object and of its rigidbody's object (disabled ones too, like Unity).
		static void Send(Collider self, Collider other, string message)
		{
			object arg = message == "OnCollisionEnter" ? new Collision { collider = other } : (object)other;
			var targets = new List<GameObject> { self.gameObject };
			Rigidbody rb = self.attachedRigidbody;
			if (rb != null && rb.gameObject != self.gameObject) targets.Add(rb.gameObject);
			foreach (GameObject go in targets)
				foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
					if (mb.awoken && !mb.destroyed && go.activeInHierarchy) Messages.Send(mb, message, arg);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = default(RaycastHit);
			Vector3 dir = direction.normalized;
			if (dir == Vector3.zero) return false;
			float best = maxDistance;
			bool any = false;
			foreach (Collider c in Collider.all)
			{
				if (!c.Live || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				Bounds b = c.bounds;
				if (!Slab(origin, dir, b.min, b.max, out float t) || t > best) continue;
				best = t;
				any = true;
				hitInfo = new RaycastHit { point = origin + dir * t };
			}
			return any;
		}

		// Ray against an axis-aligned box; a ray starting inside the box does not hit it (as in Unity).
		static bool Slab(Vector3 o, Vector3 d, Vector3 min, Vector3 max, out float tEnter)
		{
			tEnter = float.NegativeInfinity;
			float tExit = float.PositiveInfinity;
			for (int axis = 0; axis < 3; axis++)
			{
				if (Math.Abs(d[axis]) < 1e-8f)
				{
					if (o[axis] < min[axis] || o[axis] > max[axis]) return false;
					continue;
				}
				float t1 = (min[axis] - o[axis]) / d[axis], t2 = (max[axis] - o[axis]) / d[axis];
				float near = Math.Min(t1, t2), far = Math.Max(t1, t2);
				tEnter = Math.Max(tEnter, near);
				tExit = Math.Min(tExit, far);
			}
			return tEnter >= 0f && tEnter <= tExit;
		}
	}
}
