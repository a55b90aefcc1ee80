/*
 * Spawns one pooled monster type chosen by quest level, with spawns spread across frames. Init
 * picks the index for GM.QuestLevel, loads the "Monster/" resource and destroys the spawner if
 * nothing loads. Otherwise base initialization adds the prefab to the monster pool. Spawn does not
 * create the monster at once: during Play it queues SpawnCoroutine and starts DeQueueSpawn on the
 * shared scheduler. Each started routine takes one queued spawn in a frame of its own.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CoroutineFramework;

namespace Ire
{
    // UnlimitedUnitSpawner를 상속받은 일반 몬스터 Spawner
    public class UnlimitedMonsterSpawner : UnlimitedMonsterBaseSpanwner
    {
        protected delegate void SpawnDelegate();

        /// <summary>
        /// Static, so the queue is shared by all instances and spawns run in request order.
        /// </summary>
        protected static Queue<SpawnDelegate> spawnQueue = new Queue<SpawnDelegate>();
        // The frame of the last dequeue; a coroutine started in the same burst waits past it.
        protected static int dequeuedFrame = -1;

        // 몬스터를 스폰시킬 프리팹
        protected GameObject monster_prefab;

        // 스폰되는 몬스터 인덱스 테이블
        public int[] monster_index = new int[4] ;

        public override void Init()
        {
            // The table has 4 entries: quest level 1 reads monster_index[0]. A 0 entry leaves
            // monster_prefab null and the spawner destroys itself.
            int mindex = monster_index[GM.QuestLevel - 1];
            if (mindex != 0)
            {
                SDataMonster monster = SystemDataMgr.Instance.MonsterMgr.Find(mindex);
                if (monster != null)
                {
                    monster_prefab = ResourcesMgr.LoadResource("Monster/" + monster.Resource) as GameObject;
                }
            }

            if (monster_prefab == null)
            {
                Destroy(gameObject);
            }
            else
            {
                // 풀링...
                base.Init();
            }
        }

        // 스폰 큐에 들어가면 프레임당 한번씩 코루틴 호출
        public override GameObject Spawn()
        {
            if (GM.CurProcess == GameMgr.GameProcess.Play)
            {
                spawnQueue.Enqueue(SpawnCoroutine);
                scheduler.StartCoroutine(DeQueueSpawn());
                // The spawn is deferred, so this returns the previously spawned object, or null
                // before any spawn has run.
                return spawned;
            }
            return null;
        }

        protected override void SpawnCoroutine()
        {
            GameCore.Assert(this, monster_prefab != null, "monsterPrefab!=null");
            // Takes an instance from the monster pool placed at the spawner's cached position and
            // rotation.
            spawned = Pools.SpawnMonster(monster_prefab, cachedPosition, cachedRotation);
            if (spawned != null)
            {
                cachedSpawnedTransform = spawned.transform;
                controller = spawned.GetComponent<MonsterController>();
                if (controller != null)
                {
                    // The index is read again from the current quest level, not stored from Init.
                    controller.MonsterIndex = monster_index[GM.QuestLevel - 1];
                    controller.OnSpawned();
                }
                base.SpawnCoroutine();
            }
            else
            {
                GameCore.LogError("fail to spawn " + monster_prefab.name);
            }
        }

        public override void Despawn()
        {
        }

        protected override void Pooling()
        {
            if (monster_prefab == null)
            {
                return;
            }
            Transform t = Pools.AddToMonsterPool(monster_prefab, cachedPosition, cachedRotation);
            // Additional data is loaded on the pooled instance that was added.
            if (t != null)
                t.GetComponent<MonsterController>().LoadAdditionalData();
        }

        /// <summary>
        /// Each started coroutine takes one queued spawn, at most one per frame, so a burst of
        /// requests creates one monster per frame.
        /// </summary>
        protected static IEnumerator DeQueueSpawn()
        {
            // When three routines take their first step in frame F, the first sets dequeuedFrame
            // to F and spawns. The other two yield, and the next one to run at F+1 claims that
            // frame, and so on. The result is one spawn per frame.
            while (dequeuedFrame == Time.frameCount)
            {
                yield return 0;
            }
            dequeuedFrame = Time.frameCount;
            if (spawnQueue.Count > 0)
            {
                SpawnDelegate spawn = spawnQueue.Dequeue();
                spawn();
                yield return 0;
            }
        }

        protected override void OnDestroy()
        {
            monster_prefab = null;
            base.OnDestroy();
        }
    }
}
