using UnityEngine;

namespace Ire
{
	// The main camera's operator: shakes for nearby impacts and zooms in for attack moments.
	// Shake jolts the camera for a moment, a nearer source (smaller distance) harder. ZoomIn
	// narrows the field of view at the given speed for a time; ZoomOut brings it back.
	public class CameraMan : MonoBehaviour
	{
		public float shakeTime = 0.3f;
		public float zoomFieldOfView = 40.0f;

		float shakePower = 0.0f;
		float shakeEnd = 0.0f;
		Vector3 shakeOffset = Vector3.zero;

		Camera cam;
		float normalFieldOfView = 60.0f;
		float zoomSpeed = 0.0f;
		float zoomEnd = 0.0f;

		void Awake()
		{
			cam = GetComponent<Camera>();
			if (cam != null)
			{
				normalFieldOfView = cam.fieldOfView;
			}
		}

		public void Shake(float distance)
		{
			shakePower = 1.0f / Mathf.Max(distance, 1.0f);
			shakeEnd = Time.time + shakeTime;
			GameCore.LogDebug(this, "shake camera " + shakePower.ToString("0.00"));
		}

		public void ZoomIn(float speed, float time)
		{
			zoomSpeed = speed;
			zoomEnd = Time.time + time;
			GameCore.LogDebug(this, "zoom in for " + time + "s");
		}

		public void ZoomOut(float speed)
		{
			zoomSpeed = speed;
			zoomEnd = 0.0f;
		}

		void LateUpdate()
		{
			transform.localPosition -= shakeOffset;
			shakeOffset = Vector3.zero;
			if (Time.time < shakeEnd)
			{
				shakeOffset = new Vector3(Random.Range(-1.0f, 1.0f), Random.Range(-1.0f, 1.0f), 0.0f) * shakePower;
				transform.localPosition += shakeOffset;
			}

			if (cam != null)
			{
				float target = (Time.time < zoomEnd) ? zoomFieldOfView : normalFieldOfView;
				cam.fieldOfView = Mathf.MoveTowards(cam.fieldOfView, target, zoomSpeed * 10.0f * Time.deltaTime);
			}
		}
	}
}
