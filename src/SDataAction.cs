using System;
using UnityEngine;

namespace Ire
{
	/// <summary>
	/// One row of an action table. Key groups the actions of one character; Name is unique within a key.
	/// </summary>
	[Serializable]
	public class SDataAction
	{
		public string Key = string.Empty;
		public string Name = string.Empty;
		public ActionType Type;
		public Target Target;
		public string AffectName = string.Empty;
		public string EffectName = string.Empty;
		public string NextAction = string.Empty;
		public int Angle;
		public int NumDot = 1;
		public float Distance;
		public float HoldTime;
		public float Speed;
		public float Stick;
		public bool Aim;

		GameObject effectPrefab;

		/// <summary>
		/// Loads the effect "Particle/" + EffectName once and adds it to the owner's particle pool, so that
		/// Pools.SpawnParticle can hand out an instance for that owner. Call it for each owner that uses the action.
		/// </summary>
		public void Init(MoveController owner)
		{
			if (EffectName == string.Empty)
			{
				effectPrefab = null;
				return;
			}
			if (effectPrefab == null)
			{
				effectPrefab = ResourcesMgr.LoadResource(Util.AppendString("Particle/", EffectName)) as GameObject;
				if (effectPrefab == null)
				{
					GameCore.LogError("effectPrefab is null " + EffectName);
				}
			}
			if (effectPrefab != null)
			{
				Pools.AddToParticlePool(owner, effectPrefab);
			}
		}

		public GameObject GetEffectPrefab()
		{
			return effectPrefab;
		}

		public void Clear()
		{
			effectPrefab = null;
		}
	}
}
