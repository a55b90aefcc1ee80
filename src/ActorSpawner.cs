/*
 * Prepares one hidden monster actor chosen by quest difficulty and releases it into the scene on
 * demand. Init resolves the data and prefab, and Pooling builds a single inactive instance parked
 * under the spawner. Spawn or OnPicked then detaches, grounds and activates that same instance and
 * starts its combat, so Init must run first.
 */
using UnityEngine;

namespace Ire
{
public class ActorSpawner : MonsterBaseSpawner 
{
    protected GameObject actor_prefab = null;
    private int level = 0;

#region ActorSpawnerData
    /// <summary>
    /// One monster table index per quest level 1 to 4; an entry of 0 means no actor at that level.
    /// </summary>
    public int[] actor_index = new int[4];
    string npc_name = string.Empty;
#endregion

    public ActorSpawner()
    {
    }
    
    public override void Init()
    {            
        mother = GetComponentInParent<Mother>();
        // QuestLevel 3, for example, reads actor_index[2].
        int index = actor_index[GM.QuestLevel-1];
        SDataMonster data = null;
        if (index != 0)
        {
            data = SystemDataMgr.Instance.MonsterMgr.Find(index);
            if(data != null)
            {
                npc_name = Util.LocalizedNameString(index.ToString());
                level = data.Level;
                actor_prefab = ResourcesMgr.LoadResource("Monster/" + data.Resource) as GameObject;
            }            
        }

        // Reached when the slot is 0, the monster lookup fails or the loaded resource is not a
        // GameObject; the spawner then unregisters from its Mother and removes itself.
        if(actor_prefab == null)
        {
            mother = GetComponentInParent<Mother>();
            mother.RemoveUnusedSpawner(this);
            Destroy(gameObject);
            return;
        }

        SetCachedTransform();
        Pooling();
        SetState(State.None);        
    }

    protected override void OnDestroy()
    {
        Debug.Log("OnDestroy");
        actor_prefab = null;
        base.OnDestroy();
        Debug.Log("OnDestroy");
    }
    
    public override GameObject Spawn()
    {
        spawned.SetActive(true);
        cachedSpawnedTransform.parent = null;
        // A zero targetPosition counts as unset, so the actor falls back to the spawner's cached
        // position.
        cachedSpawnedTransform.position = Util.GetGroundContact(targetPosition == Vector3.zero ? cachedPosition : targetPosition);
        cachedSpawnedTransform.rotation = cachedRotation;

        if(controller != null)
        {
            ActorController controller = base.controller as ActorController;
            controller.Spawner = this;
            controller.MonsterIndex = actor_index[GM.QuestLevel-1];
            controller.OnSpawned();
            controller.StartCombat();
        }

        return spawned;
    }

    #region 새로생성
    protected override void Pooling()
    {
        spawned = GameObject.Instantiate(actor_prefab);
        spawned.SetActive(true);
        // Only the instance is kept; the prefab reference is released once the instance exists.
        actor_prefab = null;
        ActorController controller = spawned.GetComponent<ActorController>();
        if (controller != null)
        {
            this.controller = controller;
            controller.SetCharacterInfo(npc_name, level);
            controller.LoadAdditionalData();
            controller.TeamType = TeamType.Blue;
            GameCore.LogDebug(this, "Pooling " + controller.name);            
        }
        cachedSpawnedTransform = spawned.transform;
        cachedSpawnedTransform.parent = cachedTransform;
        cachedSpawnedTransform.localPosition = Vector3.zero;
        cachedSpawnedTransform.localRotation = Quaternion.identity;

        spawned.SetActive(false);
    }

    public void OnPicked()
    {
        Spawn();
        SetState(State.Encounter);        
    }
    #endregion
}
}
