// Stand-in for the Unity engine: MonoBehaviour - lifecycle state (Awake/OnEnable/Start/OnDisable/OnDestroy), Invoke by
// method name, coroutines; Messages finds and calls Unity messages by name (any access level, most derived, cached).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal static readonly List<MonoBehaviour> live = new List<MonoBehaviour>();
		internal bool awoken, started, onEnabled;

		public bool useGUILayout { get; set; } = true;

		internal override void Attached() => live.Add(this);
		internal override void Removed()
		{
			live.Remove(this);
			EngineLoop.CancelInvokes(this, null);
		}
		internal override void HierarchyActivated()
		{
			if (!awoken)
			{
				awoken = true;
				Messages.Send(this, "Awake");
			}
			if (enabled && !destroyed && go.activeInHierarchy)
				Enable();
		}
		internal override void HierarchyDeactivated()
		{
			Disable();
			EngineLoop.StopCoroutines(this);
		}
		internal override void EnabledChanged()
		{
			if (!awoken || destroyed || !go.activeInHierarchy) return;
			if (enabled) Enable();
			else Disable();
		}
		void Enable()
		{
			if (onEnabled) return;
			onEnabled = true;
			Messages.Send(this, "OnEnable");
			if (!started) EngineLoop.pendingStarts.Add(this);
		}
		void Disable()
		{
			if (!onEnabled) return;
			onEnabled = false;
			Messages.Send(this, "OnDisable");
		}
		internal void RunStart()
		{
			if (started || !onEnabled || destroyed) return;
			started = true;
			Messages.Send(this, "Start");
		}

		// ---- Invoke ----
		public void Invoke(string methodName, float time)
		{
			if (Messages.Find(GetType(), methodName) == null)
			{
				Console.WriteLine("Trying to Invoke method: " + GetType().Name + "." + methodName + " couldn't be called.");
				return;
			}
			EngineLoop.invokes.Add(new EngineLoop.Invocation { owner = this, method = methodName, due = Time.time + time });
		}
		public void CancelInvoke(string methodName) => EngineLoop.CancelInvokes(this, methodName);
		public bool IsInvoking(string methodName) => EngineLoop.invokes.Exists(i => i.owner == (object)this && i.method == methodName);

		// ---- Coroutines ----
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (go == null || !go.activeInHierarchy || destroyed)
			{
				Console.WriteLine("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = this };
			c.stack.Push(routine);
			EngineLoop.coroutines.Add(c);
			EngineLoop.Advance(c);
			return c;
		}
	}

	// Finds Unity messages by name like the engine: instance methods of any access, most derived declaration first.
	internal static class Messages
	{
		static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();

		internal static MethodInfo Find(Type type, string name)
		{
			var key = (type, name);
			if (cache.TryGetValue(key, out MethodInfo found)) return found;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1)
					{
						found = m;
						break;
					}
				}
			}
			cache[key] = found;
			return found;
		}

		internal static void Send(Object target, string name, object arg = null)
		{
			MethodInfo m = Find(target.GetType(), name);
			if (m != null) Call(target, m, arg);
		}

		internal static void Call(object target, MethodInfo m, object arg)
		{
			try
			{
				object r = m.Invoke(target, m.GetParameters().Length == 1 ? new[] { arg } : null);
				// Here any message that returns IEnumerator runs as a coroutine, Awake and
				// OnEnable included, while Unity runs only Start and some event messages that way.
				if (r is IEnumerator routine && target is MonoBehaviour mb)
					mb.StartCoroutine(routine);
			}
			catch (TargetInvocationException e)
			{
				// A message's exception is printed straight to the console instead of being logged
				// through Debug.LogException as Unity does, and the caller carries on in both
				// cases.
				Console.WriteLine(e.InnerException);
			}
			catch (ArgumentException e)
			{
				Console.WriteLine(e);
			}
		}
	}
}
