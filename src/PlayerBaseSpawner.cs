/*
 * Base spawner for a player-like character built from equipment pieces. It keeps one item index
 * per slot, and derived spawners hand these to CombineCharacter when they build the model.
 * SetItems rebuilds the slots from item records, and Spawn returns null at this level. OnDestroy
 * releases the combined character only when something was spawned.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Ire
{
    public class PlayerBaseSpawner : Spawner
	{
        public Light directionLight;

        /// <summary>
        /// Default item index for each slot, used until SetItems overwrites it. SetItems zeroes
        /// every slot first, so a slot with no matching item ends as 0.
        /// </summary>
        public int weapon = 30000;
        public int upper = 60000;
        public int lower = 65000;
        public int head = 55000;
        public int gloves = 70000;
        public int boots = 75000;
        public int cape = 25000;
        public SkinMaterial skinMaterial;
        [Serializable]
        public class SkinMaterial
        {
            public Color32 mainColor = Color.white;
        }

        protected CombineCharacter character = new CombineCharacter();

        public override void Init()
        {
            SetCachedTransform();
        }

        public override GameObject Spawn()
        {
            return null;
        }

        // StatusMgr.OnPlayerDie 이벤트에 의해서 메모리에서 삭제하고 
        // GameMgr.OnCameraFade 에서 StatusMgr.Fade 끝날때 다시 스폰
        public override void OnSpawnedEnd()
        {
            Despawn();
        }

        protected override void Update()
        {
        }

        // 부분 컴바인 처리
        public virtual void SetItems(List<SDataItem> items)
		{
			weapon = 0;
			head = 0;
			upper = 0;
			lower = 0;
			gloves = 0;
			boots = 0;
			cape = 0;

			for (int i=0, cnt=items.Count; i<cnt;  ++i)
			{
				SDataItem item = items[i];

				// The weapon types all share the weapon slot. If two items map to the same slot,
				// the later one in the list wins, and types not listed are ignored.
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

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // spawned is cleared before character.Despawn, so a second call does nothing.
            if (spawned != null)
            {
                spawned = null;
                character.Despawn();
            }
        }
    }
}
