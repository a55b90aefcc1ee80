// Stand-in for LeanTween and LTDescr (LeanTween): moveSpline moves the object along the given points (straight between them) over frames, in the given time or at LTDescr.speed units per second when set, then calls the completion callback. A hidden runner object does the stepping.
using System;
using System.Collections.Generic;
using UnityEngine;

public class LTDescr
{
	public float speed = -1;
	internal float time;
	internal GameObject target;
	internal Vector3[] path;
	internal Action onComplete;
	internal float passed;

	public LTDescr setOnComplete(Action onComplete)
	{
		this.onComplete = onComplete;
		return this;
	}

	internal float Length()
	{
		float length = 0;
		for (int i = 1; i < path.Length; i++)
		{
			length += Vector3.Distance(path[i - 1], path[i]);
		}
		return length;
	}

	internal Vector3 PointAt(float distance)
	{
		for (int i = 1; i < path.Length; i++)
		{
			float segment = Vector3.Distance(path[i - 1], path[i]);
			if (distance <= segment)
			{
				return Vector3.Lerp(path[i - 1], path[i], segment > 0 ? distance / segment : 1);
			}
			distance -= segment;
		}
		return path[path.Length - 1];
	}
}

public class LeanTween : MonoBehaviour
{
	static LeanTween runner;
	List<LTDescr> tweens = new List<LTDescr>();

	public static LTDescr moveSpline(GameObject gameObject, Vector3[] to, float time)
	{
		if (runner == null)
		{
			GameObject go = new GameObject("~LeanTween");
			DontDestroyOnLoad(go);
			runner = go.AddComponent<LeanTween>();
		}
		LTDescr descr = new LTDescr { target = gameObject, path = (Vector3[])to.Clone(), time = time };
		runner.tweens.Add(descr);
		return descr;
	}

	void Update()
	{
		foreach (LTDescr descr in tweens.ToArray())
		{
			if (descr.target == null)
			{
				tweens.Remove(descr);
				continue;
			}
			float length = descr.Length();
			float duration = descr.speed > 0 ? length / descr.speed : descr.time;
			descr.passed += Time.deltaTime;
			float fraction = duration > 0 ? Mathf.Clamp01(descr.passed / duration) : 1;
			descr.target.transform.position = descr.PointAt(fraction * length);
			if (fraction >= 1)
			{
				tweens.Remove(descr);
				if (descr.onComplete != null)
				{
					descr.onComplete();
				}
			}
		}
	}
}
