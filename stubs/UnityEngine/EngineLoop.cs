// Stand-in for the Unity engine (stand-in only, no Unity counterpart): the frame loop the start and the tests drive.
// Step(dt) = one frame: pending Start, fixed steps (FixedUpdate + physics), Update, Invoke timers, coroutines,
// animators (+OnAnimatorMove), LateUpdate, OnGUI, WaitForEndOfFrame coroutines, due destroys, scene loads asked for
// during the frame. Reset() destroys everything and clears the registries.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class EngineLoop
	{
		internal class Invocation
		{
			internal MonoBehaviour owner;
			internal string method;
			internal float due;
		}

		internal static readonly List<MonoBehaviour> pendingStarts = new List<MonoBehaviour>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
		static float fixedAccumulator;

		/// <summary>True while Step runs a frame.</summary>
		public static bool InFrame { get; private set; }

		public static void Run(int frames, float dt)
		{
			for (int i = 0; i < frames; i++) Step(dt);
		}

		public static void Step(float dt)
		{
			InFrame = true;
			try
			{
				Time.frameCount++;
				float scaled = Math.Min(dt, Time.maximumDeltaTime) * Time.timeScale;
				Time.time += scaled;
				Time.deltaTime = scaled;

				RunStarts();
				fixedAccumulator += scaled;
				Time.deltaTime = Time.fixedDeltaTime;
				// Time.time already holds the whole frame's time while these fixed steps run,
				// unlike Unity, where Time.time inside FixedUpdate returns Time.fixedTime.
				while (Time.fixedDeltaTime > 0f && fixedAccumulator >= Time.fixedDeltaTime - 1e-5f)
				{
					fixedAccumulator -= Time.fixedDeltaTime;
					ForEachEnabled("FixedUpdate");
					Physics.Simulate(Time.fixedDeltaTime);
				}
				Time.deltaTime = scaled;

				ForEachEnabled("Update");
				RunInvokes();
				RunCoroutines(false);
				Animator.UpdateAll(scaled);
				ForEachEnabled("LateUpdate");
				ForEachEnabled("OnGUI");
				RunCoroutines(true);
				RunDestroys();
			}
			finally
			{
				InFrame = false;
			}
			SceneManager.RunPendingLoads();
		}

		public static void Reset()
		{
			foreach (GameObject go in GameObject.all.ToArray())
				if (go.transform.parentT == null) Object.DestroyImmediate(go);
			GameObject.all.Clear();
			MonoBehaviour.live.Clear();
			pendingStarts.Clear();
			invokes.Clear();
			coroutines.Clear();
			pendingDestroys.Clear();
			fixedAccumulator = 0f;
			Physics.Clear();
			Animator.all.Clear();
			SceneManager.Clear();
			Resources.ClearRegistry();
			Time.Reset();
		}

		static void RunStarts()
		{
			foreach (MonoBehaviour b in pendingStarts.ToArray())
				b.RunStart();
			pendingStarts.RemoveAll(b => b.started || b.destroyed || !b.onEnabled);
		}

		static void ForEachEnabled(string message)
		{
			foreach (MonoBehaviour b in MonoBehaviour.live.ToArray())
			{
				if (!b.onEnabled || b.destroyed) continue;
				var m = Messages.Find(b.GetType(), message);
				if (m == null) continue;
				if (!b.started) b.RunStart();
				if (b.onEnabled && !b.destroyed) Messages.Call(b, m, null);
			}
		}

		static void RunInvokes()
		{
			foreach (Invocation i in invokes.ToArray())
			{
				if (!invokes.Contains(i) || Time.time < i.due) continue;
				invokes.Remove(i);
				if (!i.owner.destroyed) Messages.Send(i.owner, i.method);
			}
		}

		internal static void CancelInvokes(MonoBehaviour owner, string method)
		{
			invokes.RemoveAll(i => i.owner == (object)owner && (method == null || i.method == method));
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine c in coroutines)
				if (c.owner == (object)owner) c.done = true;
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done || c.owner.destroyed) { c.done = true; continue; }
				if (endOfFrame != c.wait is WaitForEndOfFrame) continue;
				if (endOfFrame ? c.endFrame == Time.frameCount : c.lastFrame == Time.frameCount) continue;
				if (c.wait is WaitForSeconds && Time.time < c.until) continue;
				if (c.wait is Coroutine other && !other.done) continue;
				Advance(c);
			}
			coroutines.RemoveAll(c => c.done);
		}

		// Runs a coroutine up to its next yield; nested IEnumerators run inside it.
		internal static void Advance(Coroutine c)
		{
			c.lastFrame = Time.frameCount;
			if (c.wait is WaitForEndOfFrame) c.endFrame = Time.frameCount;
			c.wait = null;
			while (!c.done)
			{
				IEnumerator top = c.stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					// A throwing coroutine is stopped and its exception printed to the console,
					// whereas Unity sends it to the log as Debug.LogException does.
					Console.WriteLine(e);
					c.done = true;
					return;
				}
				if (!more)
				{
					c.stack.Pop();
					if (c.stack.Count == 0) Finish(c);
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested)
				{
					c.stack.Push(nested);
					continue;
				}
				c.wait = y;
				if (y is WaitForSeconds w) c.until = Time.time + w.seconds;
				return;
			}
		}

		// A coroutine waiting for this one resumes at once, as in Unity.
		static void Finish(Coroutine c)
		{
			c.done = true;
			foreach (Coroutine w in coroutines.ToArray())
				if (w.wait == c && !w.done) Advance(w);
		}

		static void RunDestroys()
		{
			var due = pendingDestroys.FindAll(d => Time.time >= d.Value);
			pendingDestroys.RemoveAll(d => Time.time >= d.Value);
			foreach (var d in due)
				Object.DestroyImmediate(d.Key);
		}
	}
}
