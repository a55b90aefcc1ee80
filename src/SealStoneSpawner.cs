/*
 * An ObjectSpawner whose object is set up for one monster index. Init runs the usual caching,
 * pooling and Mother lookup and copies the monster's Tribe to the Mother. If the index is 0 or the
 * monster is not found, it destroys its own GameObject instead. Spawn places the pooled object
 * through the base class, then hands the spawner and index to its SealStoneController.
 */
using UnityEngine;

namespace Ire
{
    /// <summary>
    ///  SealStone을 pool에 넣어두지 않고 바로 instance 시킴
    /// </summary>
	public class SealStoneSpawner : ObjectSpawner
	{
        // 어떤 몬스터를 스폰시킬지
        public int index = -1; // 초기화가 정상적으로 되었는지 판단

        public override void Init()
        {
            SDataMonster monster = null;
            // Only 0 is rejected outright; any other index, including the default -1, goes to the
            // lookup.
            if (index != 0 )
            {
                monster = SystemDataMgr.Instance.MonsterMgr.Find(index);
                if ( monster != null )
                {
                    SetCachedTransform();
                    Pooling();

                    mother = GetComponentInParent<Mother>();
                    // Tribe is set after Mother is found, so this depends on the spawner having a
                    // Mother in its parents.
                    mother.Tribe = monster.Tribe;
                    SetState(State.Idle);
                }
                else
                {
                    Destroy(this.gameObject);
                }
            }
            else
            {
                Destroy(this.gameObject);
            }
        }

        public void OnSpawn()
        {
            Spawn();
        }

        public void OnDespawn()
        {
            Despawn();
        }

        public override GameObject Spawn()
        {
            base.Spawn();
            // The controller is searched in children of the spawned object. If none is found, the
            // object is placed but not configured.
            SealStoneController controller = spawned.GetComponentInChildren<SealStoneController>();
            if (controller != null)
            {
                controller.Spawner = this;
                controller.MonsterIndex = index;
                controller.OnSpawned();
            }
            return spawned;
        }
    }
}
