using System;
using UnityEngine;

namespace Ire
{
	/// <summary>
	/// A table row with an effect (actions and affects): the effect prefab is loaded once and pooled for each owner.
	/// </summary>
	[Serializable]
	public class SDataEffect
	{
		public string EffectName = string.Empty;

		GameObject effectPrefab;

		/// <summary>
		/// Loads the effect "Particle/" + EffectName once and adds it to the owner's particle pool, so that
		/// Pools.SpawnParticle can hand out an instance for that owner. Call it for each owner that uses the row.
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
