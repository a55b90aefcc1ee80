// Stand-in for iTween (iTween): MoveTo (keys position, speed, oncomplete; linear easing only) adds an iTween component that moves the object over frames and then calls the oncomplete method by name on the object's components; Stop removes the object's tweens.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		linear,
	}

	Vector3 from;
	Vector3 to;
	float speed;
	float time;
	float passed;
	string oncomplete;
	bool started;
	bool stopped;

	public static void MoveTo(GameObject target, Hashtable args)
	{
		Stop(target);
		iTween tween = target.AddComponent<iTween>();
		tween.to = (Vector3)args["position"];
		tween.speed = Convert.ToSingle(args["speed"]);
		tween.oncomplete = args["oncomplete"] as string;
	}

	public static void Stop(GameObject target)
	{
		foreach (iTween tween in target.GetComponents<iTween>())
		{
			tween.stopped = true;
			Destroy(tween);
		}
	}

	void Update()
	{
		if (stopped)
		{
			return;
		}
		if (!started)
		{
			started = true;
			from = transform.position;
			time = speed > 0 ? Vector3.Distance(from, to) / speed : 0;
		}
		passed += Time.deltaTime;
		float fraction = time > 0 ? Mathf.Clamp01(passed / time) : 1;
		transform.position = Vector3.Lerp(from, to, fraction);
		if (fraction >= 1)
		{
			stopped = true;
			Destroy(this);
			if (!string.IsNullOrEmpty(oncomplete))
			{
				MessageCall.Send(gameObject, oncomplete, null);
			}
		}
	}
}
