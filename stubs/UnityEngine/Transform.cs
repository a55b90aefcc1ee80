// Stand-in for the Unity engine: Transform - parent/children, local pose (position, rotation, scale) and the world pose
// derived from it (local = inverse(parent) * world when set; scale is applied per axis, no skew).
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Unlike Unity's Transform, this one has no eulerAngles, up, right, Translate, Rotate, LookAt
	/// or Find.
	/// </summary>
	public class Transform : Component
	{
		internal Transform parentT;
		internal readonly List<Transform> children = new List<Transform>();
		Vector3 lp;
		Quaternion lr = Quaternion.identity;
		Vector3 ls = Vector3.one;

		public Vector3 localPosition { get => lp; set => lp = value; }
		public Quaternion localRotation { get => lr; set => lr = value; }
		public Vector3 localScale { get => ls; set => ls = value; }
		public Vector3 localEulerAngles { get => lr.eulerAngles; set => lr = Quaternion.Euler(value); }

		public Vector3 position
		{
			get => parentT == null ? lp : parentT.TransformPoint(lp);
			set => lp = parentT == null ? value : parentT.InverseTransformPoint(value);
		}
		public Quaternion rotation
		{
			get => parentT == null ? lr : parentT.rotation * lr;
			set => lr = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
		}
		public Vector3 lossyScale => parentT == null ? ls : Vector3.Scale(parentT.lossyScale, ls);

		public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }

		public Vector3 TransformDirection(Vector3 direction) => rotation * direction;
		public Vector3 TransformPoint(Vector3 point) => rotation * Vector3.Scale(lossyScale, point) + position;
		public Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 v = Quaternion.Inverse(rotation) * (point - position);
			Vector3 s = lossyScale;
			return new Vector3(s.x == 0f ? 0f : v.x / s.x, s.y == 0f ? 0f : v.y / s.y, s.z == 0f ? 0f : v.z / s.z);
		}

		// ---- hierarchy ----
		public Transform parent { get => parentT; set => SetParent(value, true); }
		public Transform root
		{
			get
			{
				Transform t = this;
				while (t.parentT != null) t = t.parentT;
				return t;
			}
		}
		public int childCount => children.Count;
		/// <summary>
		/// An index out of range throws ArgumentOutOfRangeException from the list here, where Unity
		/// throws a UnityException.
		/// </summary>
		public Transform GetChild(int index) => children[index];
		public bool IsChildOf(Transform parent)
		{
			for (Transform t = this; t != null; t = t.parentT)
				if (t == parent) return true;
			return false;
		}

		/// <summary>
		/// Only this two-argument form exists here; Unity also has SetParent(parent), which keeps
		/// the world pose.
		/// </summary>
		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (parent != null && parent.IsChildOf(this)) return;
			bool before = go.activeInHierarchy;
			SetParentQuiet(parent, worldPositionStays);
			bool after = go.activeInHierarchy;
			if (before != after)
			{
				if (after) go.ActivateTree();
				else go.DeactivateTree();
			}
		}
		public void DetachChildren()
		{
			foreach (Transform c in children.ToArray())
				c.SetParent(null, true);
		}

		internal void SetParentQuiet(Transform parent, bool worldPositionStays)
		{
			if (parent == parentT) return;
			Vector3 p = position, s = lossyScale;
			Quaternion r = rotation;
			parentT?.children.Remove(this);
			parentT = parent;
			parentT?.children.Add(this);
			if (!worldPositionStays) return;
			position = p;
			rotation = r;
			Vector3 ps = parent == null ? Vector3.one : parent.lossyScale;
			ls = new Vector3(ps.x == 0f ? s.x : s.x / ps.x, ps.y == 0f ? s.y : s.y / ps.y, ps.z == 0f ? s.z : s.z / ps.z);
		}

		internal void CopyLocal(Transform src)
		{
			lp = src.lp;
			lr = src.lr;
			ls = src.ls;
		}
	}
}
