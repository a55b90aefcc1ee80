// Stand-in for the Unity engine: Animator without a state machine - each layer holds the state that code last played
// (Play/CrossFade switch at once, no blending) and its normalized time, which advances every frame by
// deltaTime * speed / length (length from the controller, else 1 s). Parameters are kept by name. StringToHash is
// FNV-1a and remembers names (HashToName). No root motion: deltaPosition is zero; OnAnimatorMove is sent each frame.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public enum AnimatorCullingMode { AlwaysAnimate }
	public enum AnimatorUpdateMode { Normal }

	/// <summary>Stand-in controller asset: the full state names ("Base Layer.Idle") and optional lengths in seconds.</summary>
	public class RuntimeAnimatorController : Object
	{
		public List<string> states = new List<string>();
		public Dictionary<string, float> lengths = new Dictionary<string, float>();
	}

	public struct AnimatorStateInfo
	{
		public int fullPathHash;
		public int shortNameHash;
		public float normalizedTime;
		public float length;

		public bool IsName(string name)
		{
			int h = Animator.StringToHash(name);
			return h == fullPathHash || h == shortNameHash;
		}
	}

	public class Animator : Behaviour
	{
		internal static readonly List<Animator> all = new List<Animator>();
		static readonly Dictionary<int, string> names = new Dictionary<int, string>();

		RuntimeAnimatorController controller;
		/// <summary>Current state per layer (stand-in: public so the Mecanim helpers can read it).</summary>
		public List<AnimatorStateInfo> layers = new List<AnimatorStateInfo>();
		public Dictionary<string, object> parameters = new Dictionary<string, object>();

		public float speed { get; set; } = 1f;
		public bool applyRootMotion { get; set; }
		public AnimatorCullingMode cullingMode { get; set; }
		public AnimatorUpdateMode updateMode { get; set; }
		public Vector3 deltaPosition => Vector3.zero;
		public Quaternion rootRotation => transform.rotation;
		public RuntimeAnimatorController runtimeAnimatorController
		{
			get => controller;
			set
			{
				controller = value;
				Rebind();
			}
		}

		public static int StringToHash(string name)
		{
			uint h = 2166136261;
			foreach (byte b in Encoding.UTF8.GetBytes(name ?? ""))
				h = (h ^ b) * 16777619;
			names[(int)h] = name;
			return (int)h;
		}
		/// <summary>Stand-in only: the name a hash was made from (null if never hashed).</summary>
		public static string HashToName(int hash) => names.TryGetValue(hash, out string n) ? n : null;

		internal override void Attached() => all.Add(this);
		internal override void Removed() => all.Remove(this);

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => layerIndex < layers.Count ? layers[layerIndex] : default(AnimatorStateInfo);

		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) => Go(Resolve(stateName), layer, normalizedTime);
		public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity) => Go(Resolve(stateNameHash), layer, normalizedTime);
		public void CrossFade(int stateNameHash, float transitionDuration, int layer = -1, float normalizedTime = float.NegativeInfinity) => Play(stateNameHash, layer, normalizedTime);

		// Full state name: "X" means "Base Layer.X" (or the controller's state ending in ".X").
		string Resolve(string name)
		{
			if (name == null) return null;
			if (controller != null)
			{
				if (controller.states.Contains(name)) return name;
				string match = controller.states.Find(s => s.EndsWith("." + name));
				if (match != null) return match;
			}
			return name.Contains(".") ? name : "Base Layer." + name;
		}
		string Resolve(int hash)
		{
			string n = HashToName(hash);
			if (n == null && controller != null) n = controller.states.Find(s => StringToHash(s) == hash);
			return Resolve(n);
		}

		void Go(string fullName, int layer, float normalizedTime)
		{
			if (layer < 0) layer = 0;
			if (fullName == null || (controller != null && controller.states.Count > 0 && !controller.states.Contains(fullName)))
			{
				Console.WriteLine("Animator.GotoState: State could not be found (" + (fullName ?? "?") + ") on " + name);
				return;
			}
			while (layers.Count <= layer) layers.Add(default(AnimatorStateInfo));
			int hash = StringToHash(fullName);
			AnimatorStateInfo s = layers[layer];
			if (float.IsNegativeInfinity(normalizedTime))
			{
				if (s.fullPathHash == hash) return;
				normalizedTime = 0f;
			}
			s.fullPathHash = hash;
			s.shortNameHash = StringToHash(fullName.Substring(fullName.LastIndexOf('.') + 1));
			s.normalizedTime = normalizedTime;
			s.length = controller != null && controller.lengths != null && controller.lengths.TryGetValue(fullName, out float len) && len > 0f ? len : 1f;
			layers[layer] = s;
		}

		/// <summary>Back to the controller's first state at time 0 (parameters are kept).</summary>
		public void Rebind()
		{
			layers.Clear();
			if (controller != null && controller.states.Count > 0)
				Go(controller.states[0], 0, 0f);
		}

		// Each frame, after Update: advance the layers' normalized time, then OnAnimatorMove.
		internal static void UpdateAll(float dt)
		{
			foreach (Animator a in all.ToArray())
			{
				if (!a.enabled || a.destroyed || !a.gameObject.activeInHierarchy) continue;
				for (int i = 0; i < a.layers.Count; i++)
				{
					AnimatorStateInfo s = a.layers[i];
					if (s.fullPathHash == 0) continue;
					s.normalizedTime += dt * a.speed / s.length;
					a.layers[i] = s;
				}
				foreach (MonoBehaviour mb in a.gameObject.GetComponents<MonoBehaviour>())
					if (mb.onEnabled) Messages.Send(mb, "OnAnimatorMove");
			}
		}

		// ---- parameters ----
		public void SetFloat(string name, float value) => parameters[name] = value;
		public float GetFloat(string name) => parameters.TryGetValue(name, out object v) ? Convert.ToSingle(v) : 0f;
		public void SetInteger(string name, int value) => parameters[name] = value;
		public int GetInteger(string name) => parameters.TryGetValue(name, out object v) ? Convert.ToInt32(v) : 0;
		public void SetBool(string name, bool value) => parameters[name] = value;
		public bool GetBool(string name) => parameters.TryGetValue(name, out object v) && Convert.ToBoolean(v);
		public void SetTrigger(string name) => parameters[name] = true;
		public void ResetTrigger(string name) => parameters[name] = false;
	}
}
