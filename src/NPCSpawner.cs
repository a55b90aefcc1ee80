/*
 * Spawns an allied NPC. Init picks an NPC row by quest level; a zero or unknown index makes the
 * spawner remove itself from Mother and be destroyed. Otherwise it copies the name, level,
 * equipment and items, then does its own setup: caching the transform, pooling and setting state
 * None. Pooling builds the character on the blue team and leaves it inactive. OnPicked switches
 * the state to Attack and calls Spawn, which shows the character, adds the NPC's buff and starts
 * combat.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Ire
{
	public class NPCSpawner : CompanionSpawner
	{
		public int[] npc=new int[4];
		private SDataNPC npc_data;

		private string npc_name=string.Empty;
		private int npc_level;
		private Mother mother;

		public NPCSpawner():
			base()
		{
		}
		
		#region implemented abstract members of Spawner
		
		public override void Init()
		{
			mother=GetComponentInParent<Mother>();

			GameMgr gm=Util.GetGameManager();
			// QuestLevel 2 reads npc[1].
			int index=npc[gm.QuestLevel-1];
			if(index==0) {
				mother.RemoveUnusedSpawner(this);
				DestroyImmediate(gameObject);
				return;
			}
			npc_data=SystemDataMgr.Instance.NPCMgr.Find(index);
			if(npc_data==null) {
				mother.RemoveUnusedSpawner(this);
				DestroyImmediate(gameObject);
				return;
			}

			npc_name=Util.LocalizedNameString(index.ToString());
			npc_level=npc_data.Level;
			weapon=npc_data.Weapon;
			head=npc_data.Head;
			upper=npc_data.Upper;
			lower=npc_data.Lower;
			gloves=npc_data.Gloves;
			boots=npc_data.Boots;
			cape=0;

			List<SDataItem> npc_items=SystemDataMgr.Instance.NPCMgr.GetNPCItems(index);
			if(npc_items!=null) {
				for(int k=npc_items.Count, j=0; j<k; j++) {
					SDataItem item=npc_items[j];
					InventoryData inv=new InventoryData();
					inv.item_index=item.Index;
					items.Add(inv);
				}
			}
			
			// The transform must be cached before Pooling, because Pooling places the character at
			// cachedPosition.
			SetCachedTransform();
			Pooling();
			SetState(State.None);
		}
		
		public override GameObject Spawn()
		{
			// Requires that Pooling has built the character. Spawn only shows and positions it.
			GameCore.Assert(this, spawned!=null, "spawned!=null");
			spawned.SetActive(true);
			cachedSpawnedTransform.parent=null;
			cachedSpawnedTransform.position=cachedPosition;
			cachedSpawnedTransform.rotation=cachedRotation;

			if(controller!=null) {
				ComradeController cc=controller as ComradeController;
				cc.Spawner=this;
				// A buff is added only when the NPC row names one.
				if(npc_data.Buff!=SkillType.None) {
					cc.AddBuff(SystemDataMgr.Instance.PlayerSkillMgr.FindBuff(npc_data.Buff));
				}
				cc.OnSpawned();
				cc.StartCombat();
			}
			return spawned;
		}

		protected override void Pooling()
		{
			SDataItem weaponItemData=SystemDataMgr.Instance.ItemMgr.Find(weapon, false);

			Object o=ResourcesMgr.LoadResource("Player/"+weaponItemData.Type+"/Comrade");

			GameCore.Assert(this, o!=null, "Fail to load player prefab");
			
			GameObject go=Instantiate(o, Vector3.zero, Quaternion.identity) as GameObject;
			if(go!=null) {
				spawned=character.Combine(false, go, weapon, 
				                          upper, lower, head, gloves, boots, cape);
			}else {
				GameCore.LogError("fail to instantiate ");
			}
			// If instantiation failed, spawned stays as it was and the setup below may be skipped.
			if(spawned!=null) {
				spawned.SetActive(true);
				
				cachedSpawnedTransform=spawned.transform;
				cachedSpawnedTransform.parent=cachedTransform;
				cachedSpawnedTransform.position=cachedPosition;
				cachedSpawnedTransform.rotation=cachedRotation;

				ComradeController controller=spawned.GetComponent<ComradeController>();
				if(controller!=null) {
					this.controller=controller;
					controller.SetRimMaterial(this.mainColor, this.rimColor, 
					                          this.rimPower, this.rimIntensity, this.intensity);
					// NPCs are never marked as bosses.
					controller.SetCharacterInfo(false, npc_name, npc_level, items);
					controller.LoadAdditionalData();
					
					controller.TeamType=TeamType.Blue;
				}
				spawned.SetActive(false);
			}
		}
		
		public override void OnSpawnedDie()
		{
			// Mother is told before the base death handling runs.
			mother.DieSpawner(this);
			base.OnSpawnedDie();
		}
		
		public override void OnSpawnedEnd()
		{
			mother.EndSpawner(this);
			base.OnSpawnedEnd();
		}

		public void OnPicked()
		{
			// The state is set to Attack before Spawn, so the character enters combat at once.
			SetState(State.Attack);
			Spawn();
		}
		#endregion
	}
}
