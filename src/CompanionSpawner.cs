/*
 * Builds an allied comrade character for the current quest difficulty and brings it into play on
 * demand. Init resolves the NPC record and copies its equipment slots and item list. Pooling then
 * instantiates the class-specific Comrade prefab, combines the equipment onto it, applies rim
 * colors and character info, and leaves it inactive under the spawner. Spawn activates and grounds
 * that instance unless the game is ending, and death or breaking ends the enclosing Picker.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Ire
{
public class CompanionSpawner : PlayerBaseSpawner
{
    SDataNPC companion_data = null;

    protected MonsterController controller;

    #region CompanionSpawnerData
    [SerializeField]
    public int[] companion = new int[4];

    /// <summary>
    /// Rim shading values passed unchanged to the comrade's SetRimMaterial during Pooling.
    /// </summary>
    public Color32 mainColor = Color.blue;
    public Color32 rimColor = Color.blue;
    public float rimPower = 3.0f;
    public float rimIntensity = 3.0f;
    public float intensity = 1.0f;
#endregion

    /// <summary>
    /// Filled once in Init from the NPC's item list, holding only item indices, and handed to the
    /// controller's character info.
    /// </summary>
    protected List<InventoryData> items = new List<InventoryData>();

    public override void Init ()
    {
        base.Init();

        GameMgr gm = Util.GetGameManager();
        // Difficulty 1 to 4 maps to slots 0 to 3. Slot value 0 removes the whole Picker object (or
        // this spawner when it has none) at once, so this companion never appears at that difficulty.
        int player_index = companion[gm.QuestLevel-1];
        if (player_index == 0)
        {
            Picker picker = GetComponentInParent<Picker>();
            DestroyImmediate(picker != null ? picker.gameObject : gameObject);
            return;
        }
        
        companion_data = SystemDataMgr.Instance.NPCMgr.Find(player_index);
        // For an unknown NPC index only this spawner is removed, unlike the zero-slot case that
        // takes the Picker with it.
        if(companion_data == null)
        {
            DestroyImmediate(gameObject);
            return;            
        }


        weapon  = companion_data.Weapon;
        head    = companion_data.Head;
        upper   = companion_data.Upper;
        lower   = companion_data.Lower;
        gloves  = companion_data.Gloves;
        boots   = companion_data.Boots;
        // The cape slot is always empty for companions, regardless of the NPC record.
        cape    = 0;

        //  Items
        List<SDataItem> inventory_list = SystemDataMgr.Instance.NPCMgr.GetNPCItems(player_index);
        if (inventory_list != null)
        {          
            int cnt = inventory_list.Count;
            for(int i=0; i<cnt; ++i)
            {
                SDataItem item_data = inventory_list[i];
                InventoryData inv = new InventoryData();
                inv.item_index = item_data.Index;           
                items.Add(inv);
            }
        }

        Pooling(); 
        SetState(State.None);
    }

    public override GameObject Spawn()
    {
        // No companion appears once the game has reached WaitEnd or End, and callers then receive
        // null.
        if (GM.CurProcess == GameMgr.GameProcess.WaitEnd || GM.CurProcess == GameMgr.GameProcess.End)
        {
            return null;
        }

        GameCore.Assert(this, spawned != null, "spawned!=null");
        spawned.SetActive(true);
        cachedSpawnedTransform.parent = null;
        cachedSpawnedTransform.position = Util.GetGroundContact(cachedPosition);
        cachedSpawnedTransform.rotation = cachedRotation;

        if (controller != null)
        {
            ComradeController comrade = controller as ComradeController;
            comrade.Spawner = this;
            comrade.OnSpawned();
            comrade.Encounter();
            comrade.MonsterIndex = companion_data.Index;
        }

        // Each successful spawn starts the vibration coroutine and moves the spawner straight to
        // Attack.
        StartCoroutine(Util.StartVibrate(0.5f, 0.5f, 1.0f));
        SetState(State.Attack);
        return spawned;
    }

    public override void OnDie()
    {
        Picker picker = GetComponentInParent<Picker>();
        if (picker != null)
        {
            picker.End();
        }
    }

    /// <summary>
    /// State is set to End before Despawn runs the controller's despawn hook and the base cleanup.
    /// </summary>
    public override void OnSpawnedEnd()
    {
        SetState(State.End);
        {
            Despawn();
        }
    }

    public override void Despawn()
    {
        GameCore.Assert(this, spawned != null, "spawned!=null");

        if (controller != null)
        {
            controller.OnDespawned();
        }
        
        base.Despawn();
    }

    /// <summary>
    /// Requires a parent Picker; OnDie checks for one, this does not.
    /// </summary>
    public void Broken()
    {
        Picker picker = GetComponentInParent<Picker>();
        picker.End();
    }

    protected virtual void Pooling()
    {
        // The weapon's item Type picks the folder, loading Player/<Type>/Comrade.
        SDataItem data = SystemDataMgr.Instance.ItemMgr.Find(weapon, false);
        GameObject prefab = ResourcesMgr.LoadResource("Player/" + data.Type + "/Comrade") as GameObject;

        GameCore.Assert(this, prefab != null, "Fail to load player prefab");

        GameObject temp = GameObject.Instantiate(prefab, Vector3.zero, Quaternion.identity);
        if (temp != null)
        {
            // Combine receives the armor slots in the order upper, lower, head, gloves, boots,
            // cape and returns the object kept as spawned.
            spawned = character.Combine(false, temp, weapon, new int[] { upper, lower, head, gloves, boots, cape });
            spawned.SetActive(true);

            cachedSpawnedTransform = spawned.transform;
            cachedSpawnedTransform.parent = cachedTransform;
            cachedSpawnedTransform.localPosition = Vector3.zero;
            cachedSpawnedTransform.localRotation = Quaternion.identity;

            ComradeController controller = spawned.GetComponent<ComradeController>();
            if (controller != null)
            {
                this.controller = controller;
                controller.SetRimMaterial(mainColor, rimColor, rimPower, rimIntensity, intensity);
                controller.SetCharacterInfo(false, Util.LocalizedNameString(companion_data.Index.ToString()), companion_data.Level, items);
                controller.LoadAdditionalData();
                controller.TeamType = TeamType.Blue;
            }

            // The finished comrade stays inactive at the spawner's origin until Spawn reactivates
            // it.
            spawned.SetActive(false);
        }
        else
        {
            GameCore.LogError("fail to instantiate " + prefab.name);
        }

        prefab = null;
    }

    public void VisiblePicker()
    {
    }

}
}
