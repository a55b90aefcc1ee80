/*
 * Base for spawners whose object already exists before Spawn. Spawn takes that object out from
 * under the spawner and places it on the ground. OnIdle spawns it only from the None state, and
 * OnHide returns it to None and despawns it unless the spawner has ended. A death schedules
 * ItemDrop half a second later; here ItemDrop only discards the drop list.
 */
using UnityEngine;

namespace Ire
{
	public abstract class ItemBaseSpawner : Spawner
	{
		protected DropData[] drop_items;

		protected ItemBaseSpawner():
			base()
		{
		}
		
		public override void Init()
		{
			base.Init();
			SetState(State.None);
		}
		
		/// <summary>
		/// ObjSpawn용 Spawn()은 spawned를 반드시 생성해야함.
		/// </summary>
		/// <returns></returns>
		public override GameObject Spawn()
		{
			GameCore.Assert(this, spawned!=null, "spawned != null");
		
			spawned.SetActive(true);
			cachedSpawnedTransform=spawned.transform;
			cachedSpawnedTransform.parent=null;
			// A zero targetPosition counts as unset, so the spawner's cached position is used
			// instead.
			cachedSpawnedTransform.position=Util.GetGroundContact((this.targetPosition!=Vector3.zero)
			                                                      ?this.targetPosition
			                                                      :this.cachedPosition);
			cachedSpawnedTransform.rotation=cachedRotation;

			return spawned;
		}

		public virtual void OnHide()
		{
			if(curState==State.End) {
				return;
			}
			SetState(State.None);
			Despawn();
		}

		public virtual void OnIdle()
		{
			if(curState==State.None) {
				SetState(State.Idle);
				Spawn();
			}
		}

		public override void OnSpawnedDie()
		{
			// Invoke calls ItemDrop by name after 0.5 s, so subclass overrides of ItemDrop are the
			// ones that run.
			Invoke("ItemDrop", 0.5f);
		}
		
		public override void OnSpawnedEnd()
		{
			Despawn();
		}

		public virtual void ItemDrop()
		{
			if(drop_items!=null && drop_items.Length>0) {
				drop_items.Initialize();
				// The list is dropped after use, so each SetDropItems call yields at most one
				// drop.
				drop_items=null;
			}
		}
		
		public virtual void SetDropItems(DropData[] data)
		{
			drop_items=data;
		}
	}
}
