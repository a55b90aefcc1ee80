// Stand-in for the Unity engine: Camera keeps its field of view; Camera.main is the first enabled camera tagged "MainCamera", else the first enabled camera.
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60f;

		public static Camera main
		{
			get
			{
				Camera[] all = Array.FindAll(FindObjectsOfType<Camera>(), c => c.enabled);
				return Array.Find(all, c => c.gameObject.tag == "MainCamera") ?? (all.Length > 0 ? all[0] : null);
			}
		}
	}
}
