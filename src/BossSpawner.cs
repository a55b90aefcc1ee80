/*
 * Extends the monster spawner with per-body-part loot. SetBossDropData stores separate drop tables
 * for head, chest and tail, and DropBodyParts selects the table for the broken part and creates a
 * drop object at the given position.
 */
using UnityEngine;

namespace Ire
{
public class BossSpawner : MonsterSpawner 
{
    #region ItemDrop    
    DropData[] head_items = null;
    DropData[] chest_items = null;
    DropData[] tail_items = null;
    DropData[] items = null;
    public DropData[] Items
    {
        get { return items; }
    }
    #endregion

    public override void DropBodyParts(BodyParts parts, Vector3 pos)
    {
        switch (parts)
        {
            case BodyParts.Head:
                {
                    items = head_items;
                }
                break;
            case BodyParts.Chest:
                {
                    items = chest_items;
                }
                break;
            case BodyParts.Tail:
                {
                    items = tail_items;
                }
                break;
        }
        

        // An unset or empty table for the chosen part logs an error and creates no drop; Items
        // still exposes the selected table.
        if (items == null || items.Length == 0)
        {
            GameCore.LogError(this, "Haven't drop item");
            return;
        }

        DropItem drop = DropItem.CreateObject(pos);
        drop.Init(items);
    }

    public void SetBossDropData(DropData[] head, DropData[] chest, DropData[] tail)
    {
        head_items = head;
        chest_items = chest;
        tail_items = tail;
    }
}
}
