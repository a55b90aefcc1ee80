using UnityEngine;

namespace Ire
{
    /// <summary>
    ///  프리팹으로 되어있는 게임 오브젝트 스폰
    /// </summary>
    public class ObjectSpawner : Spawner
	{
		protected Mother mother;
        public GameObject prefab;

        public override void Init()
        {
            SetCachedTransform();
            Pooling();

            mother = GetComponentInParent<Mother>();
            SetState(State.Idle);
        }

        /// <summary>
        /// The single instance is created once here; Spawn only re-enables and detaches it, so this
        /// spawner never holds more than one copy.
        /// </summary>
        protected virtual void Pooling()
        {
            spawned = GameObject.Instantiate(prefab);
            cachedSpawnedTransform = spawned.transform;
            cachedSpawnedTransform.parent = cachedTransform;
            cachedSpawnedTransform.position = cachedPosition;
            cachedSpawnedTransform.rotation = cachedRotation;

            // The assert runs after the transform is already used, so a null instance fails at the
            // lines above first.
            GameCore.Assert(this, spawned != null, "spawned != null");
            spawned.SetActive(false);
        }

		public override GameObject Spawn()
		{
            GameCore.Assert(this, spawned != null, "spawned != null");
            spawned.SetActive(true);

            // 무수한 스폰으로부터 벗어나기 위하여 부모 자식 관계 없는 독립적인 존재로!
            cachedSpawnedTransform = spawned.transform;
            // Detaching from the spawner means later moves or deactivation of the spawner no
            // longer carry the spawned object along.
            cachedSpawnedTransform.parent = null;
            cachedSpawnedTransform.position = cachedPosition;
            cachedSpawnedTransform.rotation = cachedRotation;
            return spawned;
        }

        public override void OnDamage(float remain_hp)
        {
            // Requires Init to have found a Mother in the parents; otherwise this and the death
            // callbacks throw.
            mother.Hit(remain_hp);
        }

        /// <summary>
        /// 죽을때 마다 스포너에 알림
        /// </summary>
        public override void OnSpawnedDie()
        {
            mother.DieSpawner(this);
        }

        /// <summary>
        /// 죽은뒤 처리되는 함수... 보통 GameMgr 에게 사망횟수 등을 보고하여 다음 FrameEvent를 진행하게 함
        /// </summary>
        public override void OnSpawnedEnd()
        {
            // 종료 상황 알림
            SetState(State.End);
            // State is set to End before Mother is told, so Mother sees this spawner already
            // finished.
            mother.EndSpawner( this );

            // 마지막엔 반드시 죽어줘야함. Spawner가 독립적인 오브젝트가 되었음으로 살아있는것임!
            Despawn();
        }

        public override void Despawn()
        {
            base.Despawn();
            // Deactivates the spawner itself after base.Despawn has reparented and hidden the
            // spawned object.
            gameObject.SetActive(false);
		}
	}
}
