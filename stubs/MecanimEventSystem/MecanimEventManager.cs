// Stand-in for the Mecanim Event System (MecanimEventData, MecanimEventManager, MecanimEventEmitter): event tables per animator controller and state; an emitter fires the events of its animator's current layer-0 state when their normalized time passes (once per pass) by calling the named method on its GameObject's components, with the string parameter when the method takes one.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

public class MecanimEvent
{
	public float normalizedTime;
	public string functionName;
	public string parameter;
}

public class MecanimEventDataEntry
{
	public UnityEngine.Object animatorController;
	public string stateName;	// full path, e.g. "Base Layer.Attack"
	public List<MecanimEvent> events = new List<MecanimEvent>();
}

public class MecanimEventData : MonoBehaviour
{
	public List<MecanimEventDataEntry> data = new List<MecanimEventDataEntry>();

	// Stand-in only: adds one event to the controller's state.
	public MecanimEventData Add(UnityEngine.Object animatorController, string stateName, float normalizedTime, string functionName, string parameter)
	{
		MecanimEventDataEntry entry = data.Find(e => e.animatorController == animatorController && e.stateName == stateName);
		if (entry == null)
		{
			entry = new MecanimEventDataEntry { animatorController = animatorController, stateName = stateName };
			data.Add(entry);
		}
		entry.events.Add(new MecanimEvent { normalizedTime = normalizedTime, functionName = functionName, parameter = parameter });
		return this;
	}
}

public static class MecanimEventManager
{
	static MecanimEventData[] sources = new MecanimEventData[0];

	public static void SetEventDataSource(MecanimEventData dataSource)
	{
		SetEventDataSource(new[] { dataSource });
	}

	public static void SetEventDataSource(MecanimEventData[] dataSources)
	{
		sources = dataSources;
	}

	public static void OnLevelLoaded()
	{
		sources = new MecanimEventData[0];
	}

	// The states of the controller (a RuntimeAnimatorController met in the loaded event data or
	// on an emitter) as full-path hashes.
	public static List<int> GetStates(int animatorController, int layer)
	{
		List<UnityEngine.Object> controllers = new List<UnityEngine.Object>();
		foreach (MecanimEventData source in sources)
		{
			if (source != null)
			{
				source.data.ForEach(e => controllers.Add(e.animatorController));
			}
		}
		foreach (MecanimEventEmitter emitter in UnityEngine.Object.FindObjectsOfType<MecanimEventEmitter>())
		{
			controllers.Add(emitter.animatorController);
		}
		RuntimeAnimatorController controller = controllers.Find(c => c != null && c.GetInstanceID() == animatorController) as RuntimeAnimatorController;
		return controller == null ? new List<int>() : controller.states.ConvertAll(Animator.StringToHash);
	}

	internal static List<MecanimEvent> GetEvents(UnityEngine.Object animatorController, int stateHash)
	{
		List<MecanimEvent> events = new List<MecanimEvent>();
		foreach (MecanimEventData source in sources)
		{
			if (source == null)
			{
				continue;
			}
			foreach (MecanimEventDataEntry entry in source.data)
			{
				if (entry.animatorController == animatorController && Animator.StringToHash(entry.stateName) == stateHash)
				{
					events.AddRange(entry.events);
				}
			}
		}
		return events;
	}
}

public class MecanimEventEmitter : MonoBehaviour
{
	public UnityEngine.Object animatorController;
	public Animator animator;

	int lastHash;
	float lastTime;

	void Awake()
	{
		if (animator == null)
		{
			animator = GetComponent<Animator>();
		}
		if (animatorController == null && animator != null)
		{
			animatorController = animator.runtimeAnimatorController;
		}
	}

	void LateUpdate()
	{
		if (animator == null || animatorController == null)
		{
			return;
		}
		AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo(0);
		float time = info.normalizedTime;
		float from = info.fullPathHash != lastHash || time < lastTime ? -1e-4f : lastTime;
		lastHash = info.fullPathHash;
		lastTime = time;
		foreach (MecanimEvent e in MecanimEventManager.GetEvents(animatorController, lastHash))
		{
			if (Math.Floor(time - e.normalizedTime) > Math.Floor(from - e.normalizedTime))
			{
				MessageCall.Send(gameObject, e.functionName, e.parameter);
			}
		}
	}
}

// Stand-in only: SendMessage-like call of a method by name (any access level, most derived first)
// on every MonoBehaviour of the GameObject, with the argument when the method takes one.
internal static class MessageCall
{
	internal static void Send(GameObject target, string method, object argument)
	{
		bool found = false;
		foreach (MonoBehaviour component in target.GetComponents<MonoBehaviour>())
		{
			for (Type type = component.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
			{
				MethodInfo m = Array.Find(type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly),
					x => x.Name == method && x.GetParameters().Length <= 1);
				if (m == null)
				{
					continue;
				}
				try
				{
					m.Invoke(component, m.GetParameters().Length == 0 ? null : new[] { argument });
				}
				catch (TargetInvocationException e)
				{
					ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				}
				found = true;
				break;
			}
		}
		if (!found)
		{
			UnityEngine.Debug.LogError("SendMessage " + method + " has no receiver on " + target.name);
		}
	}
}
