// Stand-in for the Unity engine: NavMesh without a baked mesh - every path is a complete straight line from start to end.
using System;

namespace UnityEngine
{
	public enum NavMeshPathStatus { PathComplete = 0, PathInvalid = 2 }

	public sealed class NavMeshPath
	{
		Vector3[] points = new Vector3[0];

		public NavMeshPathStatus status { get; internal set; } = NavMeshPathStatus.PathInvalid;
		public Vector3[] corners => (Vector3[])points.Clone();
		internal void Set(Vector3[] p, NavMeshPathStatus s) { points = p; status = s; }
	}

	public static class NavMesh
	{
		static readonly string[] areas = { "Walkable", "Not Walkable", "Jump" };

		public static int GetAreaFromName(string areaName) => Array.IndexOf(areas, areaName);

		public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
		{
			// the whole ground is area 0 ("Walkable")
			if ((areaMask & 1) == 0) { path.Set(new Vector3[0], NavMeshPathStatus.PathInvalid); return false; }
			path.Set(new[] { sourcePosition, targetPosition }, NavMeshPathStatus.PathComplete);
			return true;
		}
	}
}
