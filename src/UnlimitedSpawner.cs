using UnityEngine;
using Ire;

namespace Ire
{
    /// <summary>
    ///  PoolGroup : 몬스터의 경우는 동일한 몬스터가 외부 요인(arg)에 의해서 출력되기도 함.
    /// 로딩스피드 때문에 미리 제한 갯수만큼을 SpawnPool에 넣어주고 그 중 몇개가 Spawn이 될 것인가는 Spawner 마다 다르게
    /// 적용할것
    /// </summary>
    public class UnlimitedSpawner : ItemBaseSpawner
    {
        public override void Init()
        {
            SetCachedTransform();
        }

        // Drop items - 컨트롤러에 통괄되도록
        public override void ItemDrop()
        {
            // Nothing is dropped when there is no drop table or it is empty.
            if (drop_items == null || drop_items.Length == 0) return;

            // Drops at the spawned object's position, so it needs a prior spawn to have set the
            // cached transform.
            DropItem drop_item = DropItem.CreateObject(cachedSpawnedTransform.position);
            drop_item.Init(drop_items);
        }
    }
}
