/*
 * Spawns the playable character and, when it is despawned, picks where the next spawn will land.
 * The first Spawn loads a prefab chosen by the weapon's type, combines the equipment slots into
 * it, places it on the ground and configures its PlayerController. Later Spawn calls reactivate
 * and revive the same object instead. The SetItems overloads fill both the slot indices and the
 * inventory list passed to the controller, so they must run before the first Spawn. Despawn
 * raycasts for ground or falls back to the navmesh, stores the new position, and moves the spawner
 * there.
 */
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Ire
{
    public class PlayerSpawner : PlayerBaseSpawner
	{
        /// <summary>
        /// Indexed by GM.QuestLevel - 1, so quest level 1 uses entry 0. An empty entry plays
        /// nothing.
        /// </summary>
        public string[] start_animation;

        int level;
        /// <summary>
        /// Inventory passed to controller.SetData. It comes from one of the SetItems overloads, or,
        /// when GameCore is not yet initialized, from a default list built out of the slot indices
        /// on first Spawn.
        /// </summary>
        List<InventoryData> items;

        // 회전관련 라이트 연계
        Transform playerLight;

        public override GameObject Spawn()
        {
            if ( spawned == null )
            {
                // The weapon's Type picks the prefab folder: a weapon of type Blade loads
                // "Player/Blade/Player".
                SDataItem weapon_item = SystemDataMgr.Instance.ItemMgr.Find(weapon, false);
                GameObject original = ResourcesMgr.LoadResource("Player/" + weapon_item.Type + "/Player") as GameObject;
                if (original != null)
                {
                    // The source is deactivated before cloning so the copy starts inactive. It
                    // becomes active only after combining and placement, which happens at the
                    // SetActive(true) call further down.
                    original.SetActive(false);
                    GameObject insatnce = GameObject.Instantiate(original, Vector3.zero, Quaternion.identity);
                    if (insatnce != null)
                    {
                        // 캐릭터 컨트롤러 리턴
                        if (!GameCore.VisibleCape)
                            spawned = character.Combine(true, insatnce, weapon, upper, lower, head, gloves, boots);
                        else
                            spawned = character.Combine(true, insatnce, weapon, upper, lower, head, gloves, boots, cape);

                        cachedSpawnedTransform = spawned.transform;
                        cachedSpawnedTransform.parent = null;
                        // cachedPosition is rewritten by Despawn, so a respawn lands where the
                        // previous despawn left it.
                        cachedSpawnedTransform.position = Util.GetGroundContact(cachedPosition);
                        cachedSpawnedTransform.rotation = cachedRotation;

                        spawned.SetActive(true);

                        PlayerController controller = spawned.GetComponent<PlayerController>();
                        if (controller != null)
                        {
                            // Order used here: level, spawner back-reference, inventory, weapon,
                            // then additional data.
                            controller.SetCharacterInfo(level);
                            controller.Spawner = this;
                            // The default list holds six entries (weapon, head, upper, lower,
                            // gloves, boots) and leaves out the cape. Slots still at 0 are added
                            // as they are.
                            if (!GameCore.IsInitialized)
                            {
                                // 로딩이 안된 상태인 경우라면 캐릭터의 기본 템으로 요청
                                items = new List<InventoryData>();
                                InventoryData weapon_inven = new InventoryData();
                                weapon_inven.item_index = weapon;

                                InventoryData head_inven = new InventoryData();
                                head_inven.item_index = head;

                                InventoryData upper_inven = new InventoryData();
                                upper_inven.item_index = upper;

                                InventoryData lower_inven = new InventoryData();
                                lower_inven.item_index = lower;

                                InventoryData gloves_inven = new InventoryData();
                                gloves_inven.item_index = gloves;

                                InventoryData boots_inven = new InventoryData();
                                boots_inven.item_index = boots;

                                items.Add(weapon_inven);
                                items.Add(head_inven);
                                items.Add(upper_inven);
                                items.Add(lower_inven);
                                items.Add(gloves_inven);
                                items.Add(boots_inven);
                            }
                            controller.SetData(items);
                            controller.SetWeapon(weapon_item);
                            controller.LoadAdditionalData();
                        }
                    }
                    else
                        GameCore.LogError("fail to instantiate " + original.name);

                    original = null;
                }
                else
                    GameCore.LogError("fail to load player prefab");
            }
            else
            {
                // Reuse path: base Despawn parented the object under the spawner, so it is
                // detached again, re-grounded at cachedPosition and revived rather than rebuilt.
                spawned.SetActive(true);
                cachedSpawnedTransform.parent = null;
                cachedSpawnedTransform.position = Util.GetGroundContact(cachedPosition);
                cachedSpawnedTransform.rotation = cachedRotation;

                PlayerController controller = spawned.GetComponent<PlayerController>();
                if (controller != null)
                {
                    controller.Revive();
                }
            }
            return spawned;
        }

        public void SetItems(List<InventoryData> invens)
        {
            // The caller's list is stored itself, not copied, so later changes to it reach
            // controller.SetData on first Spawn. Each index is looked up to find which slot it
            // fills.
            items = invens;
            weapon = 0;
            head = 0;
            upper = 0;
            lower = 0;
            gloves = 0;
            boots = 0;
            cape = 0;

            for (int i=0, cnt=items.Count; i<cnt;  ++i)
			{
                InventoryData inven = items[i];
				SDataItem item = SystemDataMgr.Instance.ItemMgr.Find(inven.item_index, false);

				switch ( item.Type )
				{
				case ItemType.Gauntlet:
				case ItemType.Blade:
				case ItemType.Lance:
				case ItemType.Dual:
				case ItemType.Hammer:
                case ItemType.Tachi:
                case ItemType.OneHand:
					this.weapon = item.Index;
					break;
				case ItemType.Head:
					this.head = item.Index;
					break;
				case ItemType.Upper:
					this.upper = item.Index;
					break;
				case ItemType.Lower:
					this.lower = item.Index;
					break;
				case ItemType.Gloves:
					this.gloves = item.Index;
					break;
				case ItemType.Boots:
					this.boots = item.Index;
					break;
				case ItemType.Cape:
					this.cape = item.Index;
					break;
				}
			}
        }

        public override void SetItems(List<SDataItem> items)
        {
			// Builds a fresh inventory list whose entries carry only item_index. Every item is
			// added, including types that fill no slot.
			this.items = new List<InventoryData>();
            this.weapon = 0;
            this.head = 0;
            this.upper = 0;
            this.lower = 0;
            this.gloves = 0;
            this.boots = 0;
            this.cape = 0;

            for (int i=0, cnt=items.Count; i<cnt;  ++i)
			{
				SDataItem item = items[i];

                InventoryData inven = new InventoryData();
                inven.item_index = item.Index;

                this.items.Add(inven);
				switch ( item.Type )
				{
				case ItemType.Gauntlet:
				case ItemType.Blade:
				case ItemType.Lance:
				case ItemType.Dual:
				case ItemType.Hammer:
                case ItemType.Tachi:
                case ItemType.OneHand:
					this.weapon = item.Index;
					break;
				case ItemType.Head:
					this.head = item.Index;
					break;
				case ItemType.Upper:
					this.upper = item.Index;
					break;
				case ItemType.Lower:
					this.lower = item.Index;
					break;
				case ItemType.Gloves:
					this.gloves = item.Index;
					break;
				case ItemType.Boots:
					this.boots = item.Index;
					break;
				case ItemType.Cape:
					this.cape = item.Index;
					break;
				}
			}
        }

        protected override void Update()
        {
			if (playerLight != null && cachedSpawnedTransform != null)
			{
				Vector3 pos = cachedSpawnedTransform.position;
				// Keeps the light 2.7 units above the spawned character each frame, and only while
				// both references are set.
				pos.y += 2.7f;
				playerLight.position = pos;
			}
        }

		public void PlayStartAnimation()
		{
			GameCore.Assert(this, spawned != null, "spawned!=null");
            if (start_animation != null && start_animation.Length > 0)
            {
                // Quest level 2 plays start_animation[1].
                string animation = start_animation[GM.QuestLevel-1];
                if (animation != string.Empty)
                {
                    PlayerController controller = spawned.GetComponent<PlayerController>();
                    if (controller != null)
                    {
                        controller.CharacterAnimation.PlayAnimation(animation);
                    }
                }
            }
		}

        // 출전시 넘어온 캐릭터 레벨 정보 저장
        public void SetLevel(int lv)
        {
            level = lv;
        }

        //Navmesh를 쓰고 있으므로, Navmesh Sample위치로 좌표를 수정
        public override void Despawn()
        {
            GameCore.Assert(this, spawned != null, "spawned!=null");

            // 다음 구역에서 스폰시 살짝 위치 조정
            Vector3 rayPos = cachedSpawnedTransform.position;
            // The ray starts 5 units above and reaches 20 units down, so ground between 5 above
            // and 15 below the character is found. The mask limits hits to the "ground" layer.
            rayPos.y += 5;

            // Player 에서 Physics.Linecast 중에서 ground 레이어만 추릴때는 layerMask 잡아줘야함
            RaycastHit hit;
            int mask = 1 << LayerMask.NameToLayer("ground");
            if (Physics.Raycast(rayPos, -Vector3.up, out hit, 20, mask))
            {
                Vector3 pos = hit.point;
                // Lifted 0.1 so the next spawn starts just above the hit surface.
                pos.y += 0.1f;
                cachedPosition = pos;
            }
            else
            {
                PlayerController controller = spawned.GetComponent<PlayerController>();
                if ( controller != null )
                {
                    rayPos = controller.StartFallingPoint;
                }
                // A y of float.MaxValue means no falling point was recorded. The current x and z
                // at height 0 are used instead.
                if ( rayPos.y == float.MaxValue )
                {
                    rayPos = cachedSpawnedTransform.position;
                    rayPos.y = 0;
                }

                Vector3 pos = Util.GetClosestPointOnNavMesh(rayPos, 100.0f);
                // A result equal to the query point is treated as no navmesh found, and
                // cachedPosition keeps its old value.
                if ( pos != rayPos )
                {
                    pos.y += 0.1f;
                    cachedPosition = pos;
                }
            }

            cachedRotation = cachedSpawnedTransform.rotation;
            // The spawner itself moves, so base.Despawn, which re-parents the character at local
            // zero, leaves it at the new position.
            cachedTransform.position = cachedPosition;

            base.Despawn();
		}
	}
}
