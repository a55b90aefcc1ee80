using System.Collections;
using System.Text;
using UnityEngine;

namespace Ire
{
	// Small helpers shared by the scripts: string building, transform search, ground and
	// navigation lookups, probability, localized names, device feedback.
	public static class Util
	{
		public static StringBuilder sb = new StringBuilder();

		public static string AppendString(params object[] args)
		{
			sb.Remove(0, sb.Length);
			for (int i = 0; i < args.Length; ++i)
			{
				sb.Append(args[i]);
			}
			return sb.ToString();
		}

		// Depth-first search of the whole hierarchy below root (root itself included).
		public static Transform FindRecursively(this Transform root, string name)
		{
			if (root == null)
			{
				return null;
			}

			if (root.name == name)
			{
				return root;
			}

			for (int i = 0, max = root.childCount; i < max; ++i)
			{
				Transform found = FindRecursively(root.GetChild(i), name);
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}

		// The point below (or just above) pos where a downward ray meets the "ground" layer;
		// pos unchanged when there is no ground there.
		public static Vector3 GetGroundContact(Vector3 pos)
		{
			return GroundBelow(pos, 10.0f, 100.0f);
		}

		// The walkable ground is the "ground" layer: the nearest ground point straight above or
		// below pos within maxDistance; pos unchanged when none is found.
		public static Vector3 GetClosestPointOnNavMesh(Vector3 pos, float maxDistance)
		{
			return GroundBelow(pos, maxDistance, maxDistance * 2.0f);
		}

		// A ray cast down from height above pos, distance long, against the "ground" layer.
		static Vector3 GroundBelow(Vector3 pos, float height, float distance)
		{
			RaycastHit hit;
			int mask = 1 << LayerMask.NameToLayer("ground");
			if (Physics.Raycast(pos + Vector3.up * height, -Vector3.up, out hit, distance, mask))
			{
				return hit.point;
			}
			return pos;
		}

		public static GameMgr GetGameManager()
		{
			GameObject go = GameObject.FindWithTag("GameManager");
			if (go != null)
			{
				return go.GetComponent<GameMgr>();
			}
			return Object.FindObjectOfType<GameMgr>();
		}

		// Distance between the two characters' centres; callers subtract the body radii.
		public static float GetDistanceBetweenController(MoveController a, MoveController b)
		{
			return Vector3.Distance(a.transform.position, b.transform.position);
		}

		// rate in percent (0..100).
		public static bool CheckProbability(float rate)
		{
			if (rate <= 0.0f)
			{
				return false;
			}
			return Random.Range(0.0f, 100.0f) < rate;
		}

		// Name of an NPC / monster index through the localize table; the key itself when the
		// table has no such row.
		public static string LocalizedNameString(string key)
		{
			SDataLocalizeMgr mgr = SystemDataMgr.Instance.LocalizeMgr;
			SDataLocalize row;
			if (mgr == null || !mgr.dataList.TryGetValue(key, out row))
			{
				return key;
			}
			return row.Key;
		}

		// Vibrates (delay, interval, duration): after delay, one pulse every interval until
		// duration has passed. There is no device here, so the vibration is logged.
		public static IEnumerator StartVibrate(float delay, float interval, float duration)
		{
			yield return new WaitForSeconds(delay);
			GameCore.LogDebug("Vibrate " + duration + "s");
			for (float t = 0.0f; t < duration; t += interval)
			{
				yield return new WaitForSeconds(interval);
			}
		}

		// Applies the option volumes to the audio; the options screen is not part of this
		// project, so the defaults stay in place.
		public static void SetVolume()
		{
			GameCore.LogDebug("SetVolume");
		}

		// Shows the grade effect of a weapon: the child named "Grade" + n is active only for the
		// weapon's grade n.
		public static void SetWeaponGradeEffect(Transform weapon, int grade)
		{
			if (weapon == null)
			{
				return;
			}

			for (int i = 0, max = weapon.childCount; i < max; ++i)
			{
				Transform child = weapon.GetChild(i);
				if (child.name.StartsWith("Grade"))
				{
					child.gameObject.SetActive(child.name == "Grade" + grade);
				}
			}
		}

		public static void ShakeCamera(float distance)
		{
			Camera cam = Camera.main;
			CameraMan cm = cam != null ? cam.GetComponent<CameraMan>() : null;
			if (cm != null)
			{
				cm.Shake(distance);
			}
		}
	}
}
