// Stand-in for Exploder (Reindeer Games): ExploderObject keeps the explosion settings it is given; ExplodeRadius cuts nothing, it reports the explosion started at once and finished after the fragment timeout (or the next frame). Core and FragmentPool are the singletons it creates.
using UnityEngine;

namespace Exploder
{
	public enum DeactivateOptions
	{
		Never,
		Timeout,
	}

	public enum ExplosionState
	{
		ExplosionStarted,
		ExplosionFinished,
	}

	public class ExploderObject : MonoBehaviour
	{
		public delegate void OnExplosion(float timeMS, ExplosionState state);

		public class FragmentOption
		{
			public float MaxVelocity = 1000;
			public float MaxAngularVelocity = 7;
			public float AngularVelocity = 1;
			public bool RandomAngularVelocityVector = true;
		}

		public bool UseForceVector;
		public Vector3 ForceVector = Vector3.up;
		public float Force = 30;
		public int TargetFragments = 30;
		public int FragmentPoolSize = 200;
		public DeactivateOptions DeactivateOptions = DeactivateOptions.Never;
		public float DeactivateTimeout = 10;
		public FragmentOption FragmentOptions = new FragmentOption();

		OnExplosion pending;
		float finishAt;

		void Awake()
		{
			if (Core.Instance == null)
			{
				new GameObject("Exploder.Core").AddComponent<Core>();
			}
			if (FragmentPool.Instance == null)
			{
				new GameObject("Exploder.FragmentPool").AddComponent<FragmentPool>();
			}
		}

		public void ExplodeRadius(OnExplosion callback)
		{
			float wait = DeactivateOptions == DeactivateOptions.Timeout ? DeactivateTimeout : 0;
			finishAt = Time.time + wait;
			pending = callback;
			if (callback != null)
			{
				callback(0, ExplosionState.ExplosionStarted);
			}
		}

		void Update()
		{
			if (pending != null && Time.time >= finishAt)
			{
				OnExplosion callback = pending;
				pending = null;
				callback(0, ExplosionState.ExplosionFinished);
			}
		}
	}

	public class Core : MonoBehaviour
	{
		public static bool isQuitting;
		public static Core Instance { get; private set; }

		void Awake()
		{
			Instance = this;
		}
	}

	public class FragmentPool : MonoBehaviour
	{
		public static FragmentPool Instance { get; private set; }

		void Awake()
		{
			Instance = this;
		}
	}
}
