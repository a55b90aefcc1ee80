/*
 * Links the spawner state machine, the spawned MonsterController and the parent Mother. Init finds
 * Mother, runs the item init (state None), then calls the subclass's Pooling. The On* state calls
 * spawn from None with the new state, or switch a live monster into combat, and SpawnCoroutine
 * then sends the controller into that state. Combat, damage, death and summon events are passed on
 * to Mother.
 */
using UnityEngine;
using System.Collections.Generic;
using Tattler;

namespace Ire
{
	public abstract class MonsterBaseSpawner : ItemBaseSpawner
	{
		public GameObject[] patrolPoints;
		protected MonsterController controller;
		protected Mother mother;

		protected abstract void Pooling();

		protected MonsterBaseSpawner():
			base()
		{
		}

		/// <summary>
		/// Shared by all monster spawners. Update and LateUpdate below advance it only once per
		/// frame.
		/// </summary>
		protected static CoroutineScheduler scheduler=new CoroutineScheduler();
		protected static bool is_updated_scheduler=false;
		
		public override void Init()
		{
			mother=GetComponentInParent<Mother>();
				
			base.Init();
			Pooling();
		}

		protected override void Update()
		{
			// The first spawner to update in a frame advances every scheduled coroutine.
			// LateUpdate clears the flag for the next frame.
			if(!is_updated_scheduler) {
				scheduler.UpdateAllCoroutines(Time.frameCount, Time.time);
				is_updated_scheduler=true;
			}
		}

		protected void LateUpdate()
		{
			is_updated_scheduler=false;
		}

		public virtual void OnAttack()
		{
			// Encounter, like End, ignores attack requests.
			if(curState==Spawner.State.End || curState==Spawner.State.Encounter) {
				return;
			}
			
			if(curState==Spawner.State.None) {
				SetState(State.Attack);
				Spawn();
			}else if(curState==Spawner.State.Idle 
                     ||curState==Spawner.State.Wait
			         ||curState==Spawner.State.Patrol) {
				if(controller!=null) {
					controller.StartCombat();
				}
				SetState(State.Attack);
			}
		}

		public virtual void OnWait()
		{
			if(curState==Spawner.State.End) {
				return;
			}
			
			if(curState==Spawner.State.None) {
				SetState(State.Wait);
				Spawn();
			}else if(curState!=Spawner.State.Wait) {
				GameCore.LogWarning("Wrong state change: "+curState+" -> Wait");
			}
		}

		public virtual void OnEncounter()
		{
			if(curState==Spawner.State.End) {
				return;
			}
			
			if(curState==Spawner.State.None) {
				SetState(State.Encounter);
				Spawn();
			}else if(curState!=Spawner.State.Encounter) {
				GameCore.LogWarning("Wrong state change: "+curState+" -> Encounter");
			}
		}

		public virtual void OnPatrol()
		{
			if(curState==Spawner.State.End) {
				return;
			}
			
			if(curState==Spawner.State.None) {
				SetState(State.Patrol);
				Spawn();
			}else if(curState!=Spawner.State.Patrol) {
				GameCore.LogWarning("Wrong state change: "+curState+" -> Patrol");
			}
		}
		
		public override void OnStartCombat()
		{
			mother.StartCombat();
		}

		public override void OnDamage(float remain_hp)
		{
			mother.Hit(remain_hp);
		}

		public override void OnSuicide()
		{
			if(curState!=Spawner.State.None && curState!=Spawner.State.End) {
				// This applies only while a monster is out; in None and End it does nothing.
				controller.OnPlayerSuccess();
			}
		}
		
		public override void OnDie()
		{
			mother.SuicideSpawner(this);
		}
		
		public override void Summon(Vector3 pos)
		{
			mother.PlaySummon(pos);
		}

		protected override void SpawnCoroutine()
		{
			GameCore.Assert(this, spawned!=null, "spawned!=null");

			controller=spawned.GetComponent<MonsterController>();
			controller.Spawner=this;

			// Only the Patrol state fills this list, so every other state calls Patrol with an
			// empty array.
			List<GameObject> list=new List<GameObject>();
			switch(curState) {
			case State.Wait:
				controller.Wait();
				break;
			case State.Encounter:
				controller.Encounter();
				break;
			case State.Patrol:
                    if (patrolPoints != null && patrolPoints.Length > 0)
                    {
                        list.AddRange(patrolPoints);
                    }
                    else {
                        GameCore.LogError(this, "no patrol points");
                    }
				break;
			case State.Attack:
				controller.StartCombat();
				break;
			}

			controller.Patrol(list.ToArray());
		}
		
		public override void ItemDrop()
		{
			if(drop_items==null || drop_items.Length==0) {
				return;
			}

			// Unity's bool conversion treats a destroyed or missing transform as false, and the
			// spawner's own position is used then.
			DropItem di=DropItem.CreateObject((cachedSpawnedTransform)
			                                  ?cachedSpawnedTransform.position
			                                  :this.transform.position);
			di.Init(drop_items);

			base.ItemDrop();
		}

		public override void OnSpawnedDie()
		{
			if(mother!=null) {
				mother.DieSpawner(this);
			}
			// Mother is told about the death before the delayed drop is scheduled.
			base.OnSpawnedDie();
		}

		public override void OnSpawnedEnd()
		{
			// The state goes back to None before Mother is notified.
			SetState(State.None);
			Despawn();
			mother.EndSpawner(this);
		}
	}
}
