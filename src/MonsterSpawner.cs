/*
 * Spawns pooled monsters. Init picks a monster by quest level, loads its prefab and sets Mother's
 * tribe; if there is no prefab the spawner removes itself from Mother and is destroyed. Spawn does
 * not create the monster at once: it queues SpawnCoroutine on a static queue shared by all
 * instances and starts DeQueueSpawn on the shared scheduler. Queued entries are taken one per
 * frame, so a burst of spawns is spread over several frames. SpawnCoroutine takes an instance from
 * Pools, and Despawn returns it and clears the spawn state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Ire
{
	public class MonsterSpawner : MonsterBaseSpawner
	{
		public int[] monster_index=new int[4];
		/// <summary>
		/// Stays -1 until Init reads the quest level.
		/// </summary>
		protected int index=-1;
		protected delegate void SpawnDelegate();
		
		protected GameObject monster_prefab;
		public GameObject spawnEffectPrefab;
		
		public MonsterSpawner():
			base()
		{
		}
		
		protected static Queue<SpawnDelegate> spawnQueue=new Queue<SpawnDelegate>();
		// The frame of the last dequeue; a coroutine started in the same burst waits past it.
		protected static int dequeuedFrame=-1;

		public override void Init()
		{
			// QuestLevel 1 reads element 0.
			index=monster_index[GM.QuestLevel-1];
			mother=GetComponentInParent<Mother>();
			if(index>0) {
				SDataMonster monsterData=SystemDataMgr.Instance.MonsterMgr.Find(index);
				if(monsterData!=null) {
					monster_prefab=ResourcesMgr.LoadResource("Monster/"+monsterData.Resource) as GameObject;
					mother.Tribe=monsterData.Tribe;
				}
			}
			
			if(monster_prefab==null) {
				mother.RemoveUnusedSpawner(this);
				DestroyImmediate(gameObject);
			}else {
				base.Init();
			}
		}

		public override void OnSummon(Vector3 pos, string method)
		{
			// targetPosition is stored even when the request is then ignored.
			targetPosition=pos;
			
			if(curState==Spawner.State.End || curState==Spawner.State.Encounter) {
				return;
			}
			
			if(curState==Spawner.State.None) {
				// Any other method string leaves the state at None, so the queued SpawnCoroutine
				// logs an error and spawns nothing.
				switch(method) {
				case "OnAttack":
					SetState(State.Attack);
					break;
				case "OnEncounter":
					SetState(State.Encounter);
					break;
				}
				Spawn();
			}else if(curState==Spawner.State.Idle 
                     ||curState==Spawner.State.Wait
			         ||curState==Spawner.State.Patrol) {
				// A live controller is put into combat. Without one, only the state changes to
				// Attack.
				if(controller!=null) {
					controller.StartCombat();
				}else {
					SetState(State.Attack);
				}
			}
		}
		
		public override GameObject Spawn()
		{
			if(GM.CurProcess!=GameMgr.GameProcess.WaitEnd && GM.CurProcess != GameMgr.GameProcess.End) {
				spawnQueue.Enqueue(new SpawnDelegate(SpawnCoroutine));
				scheduler.StartCoroutine(DeQueueSpawn());
			}
			// Always returns null, even when a spawn was queued.
			return null;
		}

		protected override void SpawnCoroutine()
		{
			// These checks make a stale or duplicate queued entry do nothing.
			if(spawned!=null) {
				GameCore.LogError("already spawned "+spawned.name+"state "+curState.ToString());
				return;
			}

			if(curState==Spawner.State.None) {
				GameCore.LogError(this.name+"curState is"+curState.ToString());
				return;
			}

			GameCore.Assert(this, monster_prefab!=null, "monsterPrefab!=null");
			
			if(targetPosition!=Vector3.zero) {
				spawned=Pools.SpawnMonster(monster_prefab, 
				                           Util.GetGroundContact(targetPosition), 
				                           Quaternion.LookRotation(GM.LocalPlayer.CachedTransform.position-targetPosition));
			}else {
				spawned=Pools.SpawnMonster(monster_prefab, 
				                           Util.GetGroundContact(cachedPosition), 
				                           cachedRotation);
			
			}
			if(spawned!=null) {
				cachedSpawnedTransform=spawned.transform;
				
				controller=spawned.GetComponent<MonsterController>();
				if(controller!=null) {
					controller.MonsterIndex=index;
					controller.OnSpawned();
					if(spawnEffectPrefab!=null) {
						controller.CreateParticle(spawnEffectPrefab.transform, string.Empty, false);
					}
				}
				
				base.SpawnCoroutine();
			}else {
				GameCore.LogError("fail to spawn "+monster_prefab.name);
			}
		}

		public override void Despawn()
		{
			// The controller is notified before its object goes back to the pool.
			if(controller!=null) {
				controller.OnDespawned();
			}
			if(spawned!=null) {
				Pools.Despawn(spawned);
			}

			spawned=null;
			cachedSpawnedTransform=null;
			targetPosition=Vector3.zero;
		}

		protected override void Pooling()
		{
			if(monster_prefab==null) {
				return;
			}
			
			// One instance is pre-created in the monster pool so that SpawnCoroutine can take it
			// later.
			Transform t=Pools.AddToMonsterPool(monster_prefab, cachedPosition, cachedRotation);
			if(t!=null) {
				MonsterController controller=t.GetComponent<MonsterController>();
				if(controller!=null) {
					controller.LoadAdditionalData();

					if(spawnEffectPrefab!=null) {
						Pools.AddToParticlePool(controller, spawnEffectPrefab);
					}
					GameCore.LogDebug(this, "Pooling "+controller.name);
				}
			}
		}
		
		protected static IEnumerator DeQueueSpawn()
		{
			// Each run spawns at most one queued entry, and only one entry is taken per frame.
			while(dequeuedFrame==Time.frameCount) {
				yield return 0;
			}
			dequeuedFrame=Time.frameCount;
			if(spawnQueue.Count>0) {
				SpawnDelegate spawn=spawnQueue.Dequeue();
				spawn();
				yield return 0;
			}
		}
		
		protected override void OnDestroy()
		{
			monster_prefab=null;
			spawnEffectPrefab=null;

			base.OnDestroy();
		}
	}
}
