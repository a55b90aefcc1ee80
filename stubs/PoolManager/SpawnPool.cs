// Stand-in for SpawnPool and PrefabPool (PoolManager, Path-o-logical Games): one PrefabPool per prefab; Spawn reuses a despawned instance or instantiates a new one, Despawn deactivates it and parents it under the pool (or the given parent).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
	public class SpawnPool : MonoBehaviour
	{
		public bool logMessages;
		internal List<PrefabPool> prefabPools = new List<PrefabPool>();

		public PrefabPool GetPrefabPool(GameObject prefab)
		{
			foreach (PrefabPool prefabPool in prefabPools)
			{
				if (prefabPool.prefab.gameObject == prefab)
				{
					return prefabPool;
				}
			}
			return null;
		}

		// The position is where the pool's instances are first placed; nothing is preloaded.
		public void CreatePrefabPool(PrefabPool prefabPool, Vector3 pos)
		{
			prefabPool.spawnPool = this;
			prefabPools.Add(prefabPool);
			Log("created prefab pool " + prefabPool.prefab.name);
		}

		public Transform Spawn(GameObject prefab, Vector3 pos, Quaternion rot)
		{
			return Spawn(prefab.transform, pos, rot);
		}

		public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot)
		{
			PrefabPool prefabPool = GetPrefabPool(prefab.gameObject);
			if (prefabPool == null)
			{
				prefabPool = new PrefabPool(prefab);
				CreatePrefabPool(prefabPool, pos);
			}
			Transform instance = prefabPool.SpawnInstance(pos, rot);
			Log("spawned " + instance.name);
			return instance;
		}

		public void Despawn(Transform instance)
		{
			Despawn(instance, transform);
		}

		public void Despawn(Transform instance, Transform parent)
		{
			foreach (PrefabPool prefabPool in prefabPools)
			{
				if (prefabPool.spawned.Remove(instance))
				{
					prefabPool.despawned.Add(instance);
					instance.gameObject.SetActive(false);
					instance.parent = parent;
					Log("despawned " + instance.name);
					return;
				}
			}
			UnityEngine.Debug.LogError("SpawnPool " + name + ": " + instance.name + " was not spawned by this pool");
		}

		public bool IsSpawned(Transform instance)
		{
			foreach (PrefabPool prefabPool in prefabPools)
			{
				if (prefabPool.spawned.Contains(instance))
				{
					return true;
				}
			}
			return false;
		}

		void Log(string message)
		{
			if (logMessages)
			{
				UnityEngine.Debug.Log("SpawnPool " + name + ": " + message);
			}
		}
	}

	public class PrefabPool
	{
		public Transform prefab;
		/// <summary>
		/// limitAmount is never read in this stub, so SpawnNew always instantiates when no
		/// despawned instance is left; PoolManager's PrefabPool caps the count at limitAmount when
		/// its limitInstances flag is set.
		/// </summary>
		public int limitAmount = 100;
		internal SpawnPool spawnPool;
		internal List<Transform> spawned = new List<Transform>();
		internal List<Transform> despawned = new List<Transform>();

		public PrefabPool(Transform prefab)
		{
			this.prefab = prefab;
		}

		public int totalCount
		{
			get { return spawned.Count + despawned.Count; }
		}

		public Transform SpawnNew(Vector3 pos, Quaternion rot)
		{
			GameObject go = UnityEngine.Object.Instantiate(prefab.gameObject, pos, rot) as GameObject;
			go.name = prefab.name + (totalCount + 1).ToString("000");
			Transform instance = go.transform;
			instance.parent = spawnPool.transform;
			spawned.Add(instance);
			go.SetActive(true);
			return instance;
		}

		internal Transform SpawnInstance(Vector3 pos, Quaternion rot)
		{
			despawned.RemoveAll(t => t == null);
			if (despawned.Count == 0)
			{
				return SpawnNew(pos, rot);
			}
			Transform instance = despawned[0];
			despawned.RemoveAt(0);
			spawned.Add(instance);
			instance.parent = spawnPool.transform;
			instance.position = pos;
			instance.rotation = rot;
			instance.gameObject.SetActive(true);
			return instance;
		}
	}
}
