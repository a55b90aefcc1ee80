// Stand-in for the Mecanim state-machine helper library (MecanimBehaviour, MecanimStates, FloatDamping): getters bound to animator parameters are pushed every frame (float, int, bool, damped float), TransitionIn/Finally hooks run when the animator's layer-0 state is entered/left, At hooks when its normalized time passes, Call runs the functions registered for the current state, IssueCommand sets a trigger. A hidden runner component does the per-frame work in LateUpdate.
using System;
using System.Collections.Generic;
using UnityEngine;

public class FloatDamping
{
	public float value;
	public float damping;
}

// The single-string indexer of MecanimStates is delegate-typed so that it can both be assigned a
// damped getter and be dotted into (At, TransitionIn as extension methods); the handle's target is
// the state set it stands for.
public delegate FloatDamping MecanimStateHandle();

public static class MecanimStateHandleExtensions
{
	public static MecanimStateSet At(this MecanimStateHandle state, float normalizedTime, Action action)
	{
		return ((MecanimStateSet)state.Target).At(normalizedTime, action);
	}

	public static MecanimStateSet TransitionIn(this MecanimStateHandle state, Action action)
	{
		return ((MecanimStateSet)state.Target).TransitionIn(action);
	}
}

public class MecanimStateSet
{
	internal readonly int[] hashes;
	internal readonly List<Action> transitionIn = new List<Action>();
	internal readonly List<Action> finally_ = new List<Action>();
	internal readonly List<KeyValuePair<float, Action>> at = new List<KeyValuePair<float, Action>>();
	internal readonly Dictionary<string, Delegate> functions = new Dictionary<string, Delegate>();

	internal MecanimStateSet(string[] stateNames)
	{
		hashes = Array.ConvertAll(stateNames, Animator.StringToHash);
	}

	internal bool Contains(int hash)
	{
		return Array.IndexOf(hashes, hash) >= 0;
	}

	internal FloatDamping Handle()
	{
		return null;
	}

	public MecanimStateSet TransitionIn(Action action)
	{
		transitionIn.Add(action);
		return this;
	}

	public MecanimStateSet Finally(Action action)
	{
		finally_.Add(action);
		return this;
	}

	public MecanimStateSet At(float normalizedTime, Action action)
	{
		at.Add(new KeyValuePair<float, Action>(normalizedTime, action));
		return this;
	}

	public MecanimStateSet Function(string name, Action function)
	{
		functions[name] = function;
		return this;
	}

	public MecanimStateSet FunctionWithParameters<T>(string name, Action<T> function)
	{
		functions[name] = function;
		return this;
	}
}

public class MecanimStates
{
	readonly MecanimBehaviour owner;
	internal readonly List<MecanimStateSet> sets = new List<MecanimStateSet>();
	internal readonly List<Action> parameters = new List<Action>();

	internal MecanimStates(MecanimBehaviour owner)
	{
		this.owner = owner;
	}

	public string this[Func<int> parameter]
	{
		set { string name = value; parameters.Add(() => owner.animator.SetInteger(name, parameter())); }
	}

	public string this[Func<bool> parameter]
	{
		set { string name = value; parameters.Add(() => owner.animator.SetBool(name, parameter())); }
	}

	public string this[Func<float> parameter]
	{
		set { string name = value; parameters.Add(() => owner.animator.SetFloat(name, parameter())); }
	}

	// Get: the state of that name. Set: the float parameter of that name follows the getter's
	// value, eased over its damping time.
	public MecanimStateHandle this[string stateOrParameter]
	{
		get { return this[new[] { stateOrParameter }].Handle; }
		set
		{
			string name = stateOrParameter;
			MecanimStateHandle getter = value;
			float current = 0;
			parameters.Add(() =>
			{
				FloatDamping target = getter();
				float k = target.damping > 0 ? 1 - Mathf.Exp(-Time.deltaTime / target.damping) : 1;
				current += (target.value - current) * k;
				owner.animator.SetFloat(name, current);
			});
		}
	}

	public MecanimStateSet this[params string[] stateNames]
	{
		get
		{
			MecanimStateSet set = new MecanimStateSet(stateNames);
			sets.Add(set);
			return set;
		}
	}

	public static string GetStateName(int stateNameHash)
	{
		return Animator.HashToName(stateNameHash);
	}
}

public class MecanimMachineState
{
	public string stateName;
}

public class MecanimMachine
{
	readonly MecanimBehaviour owner;

	internal MecanimMachine(MecanimBehaviour owner)
	{
		this.owner = owner;
	}

	public MecanimMachineState state
	{
		get { return new MecanimMachineState { stateName = Animator.HashToName(owner.animator.GetCurrentAnimatorStateInfo(0).fullPathHash) }; }
	}
}

public class MecanimBehaviour : MonoBehaviour
{
	public Animator animator;
	protected MecanimStates states;
	protected MecanimMachine machine;

	int lastHash;
	float lastTime;

	protected virtual void Awake()
	{
		if (animator == null)
		{
			animator = GetComponentInChildren<Animator>();
		}
		if (animator != null)
		{
			states = new MecanimStates(this);
			machine = new MecanimMachine(this);
		}
		if (GetComponent<MecanimBehaviourRunner>() == null)
		{
			gameObject.AddComponent<MecanimBehaviourRunner>();
		}
	}

	protected void IssueCommand(string command)
	{
		animator.SetTrigger(command);
	}

	protected void Call(string function, params object[] parameters)
	{
		if (states == null)
		{
			return;
		}
		int hash = animator.GetCurrentAnimatorStateInfo(0).fullPathHash;
		foreach (MecanimStateSet set in states.sets.ToArray())
		{
			Delegate f;
			if (set.Contains(hash) && set.functions.TryGetValue(function, out f))
			{
				f.DynamicInvoke(parameters);
			}
		}
	}

	internal void Tick()
	{
		if (states == null || animator == null)
		{
			return;
		}
		foreach (Action push in states.parameters.ToArray())
		{
			push();
		}

		AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo(0);
		int hash = info.fullPathHash;
		float time = info.normalizedTime;
		float from = lastTime;
		MecanimStateSet[] sets = states.sets.ToArray();
		if (hash != lastHash)
		{
			int left = lastHash;
			lastHash = hash;
			foreach (MecanimStateSet set in sets)
			{
				if (set.Contains(left))
				{
					set.finally_.ForEach(a => a());
				}
			}
			foreach (MecanimStateSet set in sets)
			{
				if (set.Contains(hash))
				{
					set.transitionIn.ForEach(a => a());
				}
			}
			from = -1e-4f;
		}
		else if (time < lastTime)
		{
			from = -1e-4f;
		}
		lastTime = time;
		foreach (MecanimStateSet set in sets)
		{
			if (set.Contains(hash))
			{
				foreach (KeyValuePair<float, Action> a in set.at.ToArray())
				{
					// Fires once per pass, also when a looping state wraps around.
					if (Math.Floor(time - a.Key) > Math.Floor(from - a.Key))
					{
						a.Value();
					}
				}
			}
		}
	}
}

// Stand-in only: does the MecanimBehaviours' per-frame work, so that subclasses may declare
// their own Update/LateUpdate without calling the base.
internal class MecanimBehaviourRunner : MonoBehaviour
{
	void LateUpdate()
	{
		foreach (MecanimBehaviour behaviour in GetComponents<MecanimBehaviour>())
		{
			behaviour.Tick();
		}
	}
}
