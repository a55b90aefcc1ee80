using UnityEngine;
using Ire;

namespace Ire
{    
    /// <summary>
    /// 아이템이건, 몬스터건, 파괴오브젝트건 ... 가장 기초가 되는 Spawner
    /// </summary>
    public abstract class Spawner : MonoBehaviour 
	{
        /// <summary>
        /// Lifecycle state of a spawner. SetState ignores repeats, so the same state is never set
        /// twice.
        /// </summary>
        public enum State
        {
            None,
            Idle,  // 소환이 있다면 hide 상태
            Wait,  // 지정된 시간에 소환
            Encounter, // Idle 상태에서 어떤 조건을 충족시키면 소환
            Patrol, // 몬스터 전용
            Attack, // 몬스터 전용
            End // 진행이 완료되었을때(managerless 객체는 destroy 되어야한다)
        }
        protected State curState;


        // 복사본 게임오브젝트를 가짐
        protected GameObject spawned;

        // 게임 매니저에 대한 Reference
        GameMgr gm;

        // 소환각도와 위치 정보
        protected Transform cachedTransform;        // 소환한곳
        protected Transform cachedSpawnedTransform; // 소환되어진 곳

        public abstract GameObject Spawn();

        public string UID = string.Empty;
		protected Vector3	cachedPosition	= Vector3.zero;
		protected Quaternion cachedRotation = Quaternion.identity;
        /// <summary>
        /// Stays zero until SetCachedTransform copies the local scale.
        /// </summary>
        protected Vector3   cachedScale     = Vector3.zero;

        protected Vector3 targetPosition = Vector3.zero; // plain monster 날아갈때

        /// <summary>
        /// Looked up lazily on first use and kept while the reference stays non-null.
        /// </summary>
        protected GameMgr GM
        {
            get
            {
                if (gm == null)
                    gm = Util.GetGameManager();
                return gm;
            }
        }

        public Transform CachedTransform
        {
            get
            {
                return cachedTransform;
            }
        }

        public void SetCachedTransform()
        {
            cachedTransform = transform;
            cachedPosition = cachedTransform.position;
            cachedRotation = cachedTransform.rotation;
            cachedScale = cachedTransform.localScale;
        }

        /// <summary>
        /// Spawner objects may carry a mesh so they show up in the editor; it is removed at
        /// runtime.
        /// </summary>
        protected virtual void Awake()
        {
            // spawner 가 될 오브젝트는 렌더러는 존재할 필요가 없다
            if ( GetComponent<Renderer>() != null )
                Destroy(GetComponent<Renderer>());
            MeshFilter mesh = GetComponent<MeshFilter>();
            if ( mesh != null )
                Destroy( mesh );
        }

        protected virtual void OnDestroy()
        {

        }

        // Spawn 시점이 애매하여 Init으로 대체함
        public virtual void Init()
        {
            // The ground contact is worked out once here, so later spawns avoid a raycast.
            SetCachedTransform();

            // Ray 연산의 효율을 위하여 초기화 시점에서만 연산후 보관
            Vector3 pos = cachedTransform.position;
            pos = Util.GetGroundContact(pos);
            cachedTransform.position = pos;
        }

        public virtual void Summon(Vector3 pos)
        {
        }
        public virtual void OnSummon(Vector3 pos, string method)
        {
        }

        /// <summary>
        /// Reparents the spawned object under the spawner at zero local offset and hides it, ready
        /// for reuse.
        /// </summary>
        public virtual void Despawn()
        {
            GameCore.Assert(this, spawned != null, "spawned!=null");

            Transform trans = spawned.transform;
            trans.parent = cachedTransform;
            trans.localPosition = Vector3.zero;
            trans.localRotation = Quaternion.identity;
            spawned.SetActive(false);


            targetPosition = Vector3.zero;
        }

        // 몬스터 죽을때
        public virtual void OnDie()
        {
        }

        // 몬스터 Spawner end할때
        public virtual void OnEnd()
        {
        }

        // 죽을때마다
        public virtual void OnSpawnedDie()
        {
        }

        // 스폰된 모든 몬스터가 죽었을때
        public virtual void OnSpawnedEnd()
        {
        }

        public virtual void OnStartCombat()
        {
        }

        public virtual void OnDamage(float remain_hp)
        {
        }

        public virtual void OnSuicide()
        {
        }

        public virtual void DropBodyParts(BodyParts parts, Vector3 pos)
        {
        }

        // Update is called once per frame
        protected virtual void Update() 
		{
		}

        protected virtual void SpawnCoroutine()
        {
        }

        public void SetState(State state)
        {
            // Repeating the same state is a no-op.
            if (curState == state)
                return;
            curState = state;
        }

        public State GetState()
        {
            return curState;
        }

        public void ResetState()
        {
            SetState(State.None);
        }
    }
}
