/*
 * Builds humanoid characters from equipment item indexes. CorruptSpawner picks an NPC data row by
 * quest level in Init and copies that row's equipment and item list. base.Init then calls Pooling,
 * which builds the character once, tints it, puts it on the red team and leaves it inactive under
 * the spawner. Spawn shows that pooled object through the base spawn path unless the game is
 * ending, and Despawn parents it back and hides it, so the same object is reused. DummySpawner
 * builds a display character on demand from its own equipment fields, moves the spawner's light
 * settings onto the character, and destroys the character on Despawn.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Ire
{
	using Tattler;

	public class CorruptSpawner : MonsterBaseSpawner
	{
		private SDataNPC corrupt_data;
		/// <summary>
		/// Init sets this to 0, so the corrupt character is built without a cape.
		/// </summary>
		public int cape=0;

		[SerializeField]
		public int[] corrupt=new int[4];
		/// <summary>
		/// These equipment item indexes are only defaults; Init overwrites them from the NPC row
		/// before Pooling reads them.
		/// </summary>
		public int weapon=30000;
		public int upper=60000;
		public int lower=65000;
		public int head=55000;
		public int gloves=70000;
		public int boots=75000;
		
		/// <summary>
		/// Passed unchanged to SetRimMaterial when the character is pooled.
		/// </summary>
		public Color32 mainColor=Color.red;
		public Color32 rimColor=Color.red;
		public float rimPower=3.0f;
		public float rimIntensity=3.0f;
		public float intensity=1;

		protected CombineCharacter character=new CombineCharacter();
		protected string player_resource=string.Empty;

		/// <summary>
		/// Init appends to this list without clearing it, and Pooling passes it to
		/// SetCharacterInfo.
		/// </summary>
		protected List<InventoryData> items=new List<InventoryData>();
		
		public bool isBoss;

		public CorruptSpawner():
			base()
		{
		}

		public override void Init()
		{
			GameMgr gm=Util.GetGameManager();
			// With QuestLevel 3 this reads corrupt[2]. A level outside 1..4 throws
			// IndexOutOfRangeException.
			int index=corrupt[gm.QuestLevel-1];
			// If a Picker parent exists, the whole Picker object is removed; otherwise only this
			// object is. The early return skips base.Init, so nothing is pooled.
			if(index==0) {
				Picker picker=GetComponentInParent<Picker>();
				if(picker!=null) {
					DestroyImmediate(picker.gameObject);
				}else {
					DestroyImmediate(gameObject);
				}
				return;
			}
			
			corrupt_data=SystemDataMgr.Instance.NPCMgr.Find(index);
			// An index with no NPC row removes only this spawner's object, even when a Picker
			// parent exists.
			if(corrupt_data==null) {
				DestroyImmediate(gameObject);
				return;
			}
			
			// These must be set before base.Init, because base.Init runs Pooling, which builds the
			// character from these fields.
			weapon=corrupt_data.Weapon;
			head=corrupt_data.Head;
			upper=corrupt_data.Upper;
			lower=corrupt_data.Lower;
			gloves=corrupt_data.Gloves;
			boots=corrupt_data.Boots;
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

			// base.Init finds mother and then pools. mother must exist here, because the next line
			// dereferences it.
			base.Init();
			mother.Tribe=Tribe.Nightmare;
		}
		
		public override GameObject Spawn()
		{
			// Returns null during WaitEnd and End without touching the pooled object.
			if(GM.CurProcess == GameMgr.GameProcess.WaitEnd || GM.CurProcess == GameMgr.GameProcess.End) {
				return null;
			}
			// base.Spawn activates the pooled object, unparents it and places it at the ground
			// contact point. SpawnCoroutine then hands control to the controller according to the
			// current state.
			base.Spawn();
			SpawnCoroutine();

			if(controller!=null) {
				ComradeController c=controller as ComradeController;
				c.OnSpawned();
				// The monster index is the NPC row index, not a monster table index.
				c.MonsterIndex=corrupt_data.Index;
			}
			StartCoroutine(Util.StartVibrate(0.5f, 0.5f, 1.0f));
			return spawned;
		}

		protected override void Pooling()
		{
			// The prefab path depends on the weapon item's Type, giving "Player/<Type>/Comrade".
			SDataItem weaponItemData=SystemDataMgr.Instance.ItemMgr.Find(weapon, false);
			player_resource="Player/"+weaponItemData.Type+"/Comrade";
			GameObject o=ResourcesMgr.LoadResource(player_resource) as GameObject;

			GameCore.Assert(this, o!=null, "Fail to load player prefab");
			
			GameObject go=Instantiate(o, Vector3.zero, Quaternion.identity);
			if(go!=null) {
				spawned=character.Combine(false, go, weapon, 
				                                        upper, lower, head, gloves, boots, cape);
				// The object stays active only while its controller is configured, and it is
				// deactivated at the end of this method.
				spawned.SetActive(true);

				cachedSpawnedTransform=spawned.transform;
				cachedSpawnedTransform.parent=cachedTransform;
				cachedSpawnedTransform.localPosition=Vector3.zero;
				cachedSpawnedTransform.localRotation=Quaternion.identity;

				ComradeController controller=spawned.GetComponent<ComradeController>();
				if(controller!=null) {
					// Storing the controller in the base field lets Spawn and Despawn reach it
					// later.
					this.controller=controller;
					controller.SetRimMaterial(this.mainColor, this.rimColor, 
                                      this.rimPower, this.rimIntensity, this.intensity);
					controller.SetCharacterInfo(isBoss, Util.LocalizedNameString(corrupt_data.Index.ToString()), 
					                            corrupt_data.Level, items);
					controller.LoadAdditionalData();
					// Corrupt characters are on the red team; NPCSpawner puts its characters on
					// the blue team.
					controller.TeamType=TeamType.Red;

					GameCore.LogDebug(this, "Pooling "+controller.name);
				}
				spawned.SetActive(false);
			}else {
				GameCore.LogError("fail to instantiate "+o.name);
			}

			o=null;
		}

		public override void Despawn()
		{
			GameCore.Assert(this, spawned!=null, "spawned!=null");

			// The object goes back to the pool by re-parenting it at the spawner's origin.
			// targetPosition is cleared so the next spawn falls back to cachedPosition.
			Transform t=spawned.transform;
			t.parent=cachedTransform;
			t.localPosition=Vector3.zero;
			t.localRotation=Quaternion.identity;

			spawned.SetActive(false);
			this.targetPosition=Vector3.zero;

			if(this.controller!=null) {
				controller.OnDespawned();
			}
		}
	}
	
	public class DummySpawner : PlayerBaseSpawner
	{
		private Animator anim;

		public DummySpawner():
			base()
		{
		}

		public bool IsSpawned {
			get {
				return (spawned!=null);
			}
		}

		/// <summary>
		/// Init runs at Awake, so setup is done before any Spawn call.
		/// </summary>
		protected override void Awake()
		{
			base.Awake();
			Init();
		}
		
		public override GameObject Spawn()
		{
			// Repeated calls return the existing character and build nothing new.
			if(spawned!=null) {
				return spawned;
			}

			SDataItem weaponItemData=SystemDataMgr.Instance.ItemMgr.Find(this.weapon, false);
			
			GameObject o=ResourcesMgr.LoadResource("Player/"+weaponItemData.Type+"/Dummy") as GameObject;
			GameObject go=Instantiate(o, this.cachedPosition, this.cachedRotation);
			if(go!=null) {
				// The cape index is passed only when capes are visible.
				if(GameCore.VisibleCape) {
					spawned=character.Combine(true, go, weapon, 
					                              upper, lower, head, gloves, boots, cape);
				}else {
					spawned=character.Combine(true, go, weapon, 
					                              upper, lower, head, gloves, boots);
				}

				spawned.SetActive(true);
				anim=spawned.GetComponentInChildren<Animator>();
				// Rebind resets the Animator after the parts have been combined.
				anim.Rebind();
				
				DummyController controller=spawned.GetComponent<DummyController>();
				if(controller!=null) {
					controller.SetWeapon(weaponItemData);
					controller.LoadAdditionalData();
				}

				Transform shadow=Util.FindRecursively(spawned.transform, "Shadow");
				if(shadow!=null) {
					Destroy(shadow.gameObject);
					shadow=null;
				}

				// When the spawner has its own Light and lighting is on, five settings are copied
				// onto the first Light in the character and the spawner's Light is turned off.
				// Otherwise the character's Light is disabled.
				Light weapon_light=spawned.GetComponentInChildren<Light>();
				if(GetComponent<Light>()!=null && GameCore.UseLight) {
					weapon_light.color=GetComponent<Light>().color;
					weapon_light.intensity=GetComponent<Light>().intensity;
					weapon_light.range=GetComponent<Light>().range;
					weapon_light.renderMode=GetComponent<Light>().renderMode;
					weapon_light.cullingMask=GetComponent<Light>().cullingMask;
					
					GetComponent<Light>().enabled=false;
				}else {
					weapon_light.enabled=false;
				}

				if(directionLight!=null) {
					directionLight.gameObject.SetActive(GameCore.UseLight);
				}

				if(GameCore.UseLight) {
					// Renderer.material gives each renderer its own material instance. Every
					// instance that has _Color gets the skin color.
					Renderer[] renderers=spawned.GetComponentsInChildren<Renderer>();
					foreach(Renderer r in renderers) {
						if(r.material.HasProperty("_Color")) {
							r.material.SetColor("_Color", skinMaterial.mainColor);
						}
					}
				}
			}else {
				GameCore.LogError("fail to spawn "+o.name);
			}
			o=null;
			
			return spawned;
		}

		public override void Despawn()
		{
			if(spawned!=null) {
				// Unlike CorruptSpawner, the dummy is destroyed rather than pooled, so the next
				// Spawn builds it again.
				Destroy(spawned);
				spawned=null;
				anim=null;

				character.Despawn();
			}

			// The directional light is turned off even when nothing was spawned.
			if(directionLight!=null) {
				directionLight.gameObject.SetActive(false);
			}
		}
		
		public void PlayCreateAni()
		{
			// Does nothing until Spawn has set anim. Otherwise it plays the "Base Layer.Create"
			// state on layer 0.
			if(anim!=null) {
				int hash=Animator.StringToHash("Base Layer.Create");
				anim.Play(hash, 0);
			}
		}
	}

}
