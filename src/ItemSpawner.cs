/*
 * Drives a treasure box. Init rolls the drop list from the table row for the current play round
 * and then runs the base init. When the parent Trigger has eventDistance 0, the box appears at
 * once if there are drops, and otherwise the trigger is destroyed. Picking the box ends the
 * spawner, plays the box animation, ends the trigger, drops the items and records the opening.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Ire
{
	public class ItemSpawner : ItemBaseSpawner
	{
		public int groups=0;
		public GameObject box;
		private Animation anim;
		public DropData[] dropItemTable=new DropData[4];

		public string onPickedAudio=string.Empty;

		public ItemSpawner():
			base()
		{
		}

		private void CreateDropData()
		{
			if(dropItemTable==null || dropItemTable.Length==0) {
				return;
			}

			int quest_level=Player.Instance.PlayRounds;
			// PlayRounds 1 reads row 0. The table is indexed without a range check.
			int drop_index=dropItemTable[quest_level-1].index;
			int count=dropItemTable[quest_level-1].count;

			if(drop_index<=0) {
				return;
			}

			int max_count=SystemDataMgr.Instance.BoxDropMgr.Find(drop_index).Count;
			// A count of 0 means a random amount. Random.Range's int upper bound is exclusive, so
			// max_count 3 gives 1, 2 or 3 rolls.
			int number_of_items=(count==0)
				? Random.Range(1, max_count+1)
					: count;

			List<DropData> drops=new List<DropData>();
			for(int i=0; i<number_of_items; i++) {
				SDataBoxDrop data=SystemDataMgr.Instance.BoxDropMgr.Drop(drop_index);

				// A roll that returns null or RewardIndex -1 adds nothing, so the list can be
				// shorter than number_of_items.
				if(data!=null && data.RewardIndex!=-1) {
					DropData dropData=new DropData();
					dropData.index=data.RewardIndex;
					dropData.count=data.RewardAmount;
					drops.Add(dropData);
				}
			}

			SetDropItems(drops.ToArray());
			drops.Clear();
			drops=null;
		}

		public override void Init()
		{
			CreateDropData();
			base.Init();
			
			Trigger t=GetComponentInParent<Trigger>();
			if(t.eventDistance==0) {
				if(drop_items!=null && drop_items.Length!=0) {
					Spawn();
				}else {
					Destroy(t.gameObject);
				}
			}
		}
		
		public override GameObject Spawn()
		{
			GameCore.Assert(this, box!=null, "box prefab is null");

			// The box is instantiated once and reused on later spawns.
			if(spawned==null) {
				spawned=GameObject.Instantiate(box);
			}
			anim=spawned.GetComponent<Animation>();

			return base.Spawn();
		}

		public void OnPicked()
		{
			// The State.End check makes a second pick do nothing.
			if(spawned!=null && curState!=State.End) {
				SetState(State.End);
				if(anim!=null) {
					anim.Play();
				}
				OnDie();
			}
		}

		public override void OnDie()
		{
			Trigger t=GetComponentInParent<Trigger>();
			if(t.eventDistance==0) {
				t.End();
			}
			ItemDrop();
			GM.Recorder.OnOpenTresureBox();
		}
		
		public override void ItemDrop()
		{
			// The pick sound plays even when there is nothing to drop.
			if(onPickedAudio!=string.Empty) {
				AudioController.Play(onPickedAudio);
			}
			if(drop_items==null || drop_items.Length==0) {
				return;
			}
			
			DropItem di=DropItem.CreateObject(cachedPosition);
			di.Init(drop_items);

			base.ItemDrop();
		}
		
		protected override void OnDestroy()
		{
			base.OnDestroy();

			this.box=null;
		}
	}
}
