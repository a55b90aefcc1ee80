/*
 * Base for monster spawners that share one static CoroutineScheduler. Whichever instance's Update
 * runs first in a frame advances every scheduled coroutine once, and LateUpdate clears the flag
 * for the next frame. Init finds the Mother before base initialization and pooling. OnAttack
 * spawns and reports to the Mother at once. SpawnCoroutine wires the new MonsterController to this
 * spawner and sends it on patrol, starting combat first when the state is Attack.
 */
using UnityEngine;
using System.Collections.Generic;
using CoroutineFramework;

namespace Ire
{
    // UnlimitedUnitSpawner를 상속받은 몬스터 Spawner Base 클래스
    public abstract class UnlimitedMonsterBaseSpanwner : UnlimitedSpawner
    {
        #region protected member variables
        protected static CoroutineScheduler scheduler = new CoroutineScheduler();
        /// <summary>
        /// Shared by all instances: set by the first Update in a frame so the scheduler ticks once
        /// however many spawners exist.
        /// </summary>
        protected static bool is_updated_scheduler = false;

        // 스폰되는 몬스터 컨트롤러
        protected MonsterController controller;

        protected Mother mother;
        #endregion

        #region protected member functions
        /// <summary>
        /// 풀링하기
        /// </summary>
        protected abstract void Pooling();
        #endregion

        #region Core Framework functions
        public override void Init()
        {
            mother = GetComponentInParent<Mother>();
            base.Init();
            Pooling();
        }

        protected override void Update()
        {
            if (is_updated_scheduler == false)
            {
                scheduler.UpdateAllCoroutines(Time.frameCount, Time.time);
                is_updated_scheduler = true;
            }
        }

        protected void LateUpdate()
        {
            // Cleared after all Updates so the next frame's first Update ticks the scheduler
            // again.
            is_updated_scheduler = false;
        }
        #endregion

        #region public member functions
        public virtual void OnAttack()
        {
            SetState(State.Attack);
            // State is set before Spawn so the spawn routine, possibly run later, sees Attack and
            // calls StartCombat. The Mother is then told the spawner died and ended.
            Spawn();
            mother.DieSpawner(this);
            mother.EndSpawner(this);
        }

        /// <summary>
        /// 플레이어 승리 처리를 위해서 스포너에서 직접 공격
        /// 추가) 웨이브 클리어 보상을 받는 홀수 몬스터만 해당
        /// </summary>
        public override void OnSuicide()
        {
            // Only reaches the controller while the spawner is active, meaning not None and not
            // End.
            if (curState != State.None && curState != State.End)
                controller.OnPlayerSuccess();
        }
        #endregion

        #region Coroutines
        protected override void SpawnCoroutine()
        {
            controller = spawned.GetComponent<MonsterController>();
            controller.Spawner = this;

            List<GameObject> detects = new List<GameObject>();
            // The spawner's own GameObject is the only entry in the patrol detect list.
            detects.Add(gameObject);

            switch (curState)
            {
                case State.Attack:
                    controller.StartCombat();
                    break;
            }

            // 플레이어 공격 넘어와서 
            controller.Patrol(detects.ToArray());
        }
        #endregion
    }
}
