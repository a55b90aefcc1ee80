// Stand-in for the Unity engine: Camera keeps its view settings; Camera.main is the first enabled camera tagged "MainCamera", else the first enabled camera.
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public bool orthographic { get; set; }
		public int cullingMask { get; set; } = -1;
		public float depth { get; set; }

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
