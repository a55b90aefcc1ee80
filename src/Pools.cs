/*
 * Keeps three kinds of reusable objects in static PoolManager SpawnPools: particles in one
 * SpawnPool per owner GUID under a shared ParticlePool object, and monsters and UI each in a
 * single shared pool. Initialize creates the root objects. The AddTo* methods preload a prefab by
 * spawning one instance and despawning it at once. The Spawn* methods then hand out instances
 * detached from any parent. Despawn and IsSpawned pick the pool from the instance's tag,
 * "Particle" or "Monster", and for particles search every owner's pool. All state is static, so
 * every caller shares the same pools until Destroy drops them.
 */
using UnityEngine;
using System.Collections.Generic;
using PathologicalGames;

namespace Ire
{
    /// <summary>
    /// cached object
    /// </summary>
    public class Pools
    {
        /// <summary>
        /// Cap passed to each new PrefabPool and compared with its totalCount in AddToPool.
        /// </summary>
        static int limitAmount = 5;
        /// <summary>
        /// Plain parent object for the per-owner particle SpawnPools; while it is null,
        /// SpawnParticle instantiates directly and Despawn destroys particles instead of pooling
        /// them.
        /// </summary>
        static GameObject particlePool = null;
        static SpawnPool monsterPool = null;
        static SpawnPool uiPool = null;
        
        /// use owner guid, ask is it exist?
        static Dictionary<string, SpawnPool> particlePools = new Dictionary<string, SpawnPool>();

        /// <summary>
        /// Initialize sets this to true before reading it, so the particle root is created whenever
        /// it is null.
        /// </summary>
        static bool useParticlePool = false;

        /// <summary>
        /// Must run before SpawnMonster, SpawnUI and IsSpawnedUI, which use monsterPool and uiPool
        /// without a null check. Each root is created only when its reference is null, so repeated
        /// calls keep the existing pools.
        /// </summary>
        public static void Initialize()
        {
            useParticlePool = true;
            if(useParticlePool && particlePool == null)
            {
                particlePool = new GameObject("ParticlePool");
                // Old per-owner entries are dropped whenever a new root is made, so owners must
                // register again through AddToParticlePool.
                particlePools.Clear();
            }
            
            if(monsterPool==null)
            {
                GameObject pool = new GameObject("MonsterPool");
                monsterPool = pool.AddComponent<SpawnPool>();
                monsterPool.logMessages = false;
            }

            
            if(uiPool==null)
            {
                GameObject pool = new GameObject("UiPool");
                uiPool = pool.AddComponent<SpawnPool>();
                uiPool.logMessages = false;
            }        
        }

        /// <summary>
        /// Only clears the static references and the GUID map; the GameObjects made by Initialize
        /// and AddToParticlePool stay in the scene unless destroyed elsewhere. A later Initialize
        /// builds fresh roots.
        /// </summary>
        public static void Destroy()
        {
            particlePools.Clear();
            particlePool = null;
            monsterPool = null;
            uiPool = null;
        }
        
        /// to add a gameobject(prefab) to pool
        /// 
        static Transform AddToPool(SpawnPool pool, GameObject prefab, Vector3 pos, Quaternion rot)
        {
            Transform instance = null;
            
            // A null result means this prefab has never been added to the given SpawnPool.
            PrefabPool prefabPool = pool.GetPrefabPool(prefab);
            if(prefabPool==null)
            {
                // First time for this prefab: a new PrefabPool capped at limitAmount is registered
                // at pos, and one instance is spawned through the pool.
                prefabPool = new PrefabPool(prefab.transform);
                prefabPool.limitAmount = limitAmount;
                pool.CreatePrefabPool(prefabPool, pos);
                instance = pool.Spawn(prefab, pos, rot);
            }
            else
            {
                // With limitAmount 5, a prefab pool whose totalCount is 0 to 4 gets its instance
                // from SpawnNew; at 5 or more the request goes through Spawn instead.
                if(prefabPool.totalCount < limitAmount)
                {
                    instance = prefabPool.SpawnNew(pos, rot);
                }
                else
                {
                    //fetch new
                    instance = pool.Spawn(prefab, pos, rot);
                }
            }
            
            // Callers despawn the returned instance right away, so they depend on it being
            // non-null.
            GameCore.Assert(instance!=null, "instance!=null");
            
            return instance;
        }

        /// use owner's guid to cache-new a pool if possible
        public static void AddToParticlePool(MoveController owner, GameObject particle_prefab)
        {
            // Particle pools are keyed by owner GUID, so an owner with an empty GUID cannot get
            // one; the call logs and returns.
            if(owner.GUID == string.Empty)
            {
                GameCore.LogError("guid is empty " + particle_prefab.ToString());
                return;
            }


            // Without Initialize there is no root to parent the owner's pool under, so nothing is
            // preloaded and SpawnParticle will instantiate directly.
            if(particlePool==null)
            {
                return;
            }
            
            // SpawnParticle, Despawn and IsSpawned all route by this tag, so the prefab is tagged
            // before any instance is made from it.
            particle_prefab.tag = "Particle";

            // initialize prefab pool
            Transform instance = null;
            SpawnPool pool = null;
            
            // A later call for the same owner reuses that owner's SpawnPool and adds another
            // instance of the prefab to it.
            if (particlePools.TryGetValue(owner.GUID, out pool))
            {
                if(pool!=null)
                {
                    //so we can do it
                    instance = AddToPool(pool, particle_prefab, Vector3.zero, Quaternion.identity);
                }
                else
                {
                    GameCore.LogError("pool is null "  + owner.GUID);
                }
            }
            else
            {
                // The new object is named after the GUID and parented under the ParticlePool root,
                // giving one child object per owner.
                GameObject pool_object = new GameObject(owner.GUID.ToString());
                if(pool_object!=null)
                {
                    pool_object.transform.parent = particlePool.transform;
                    
                    pool = pool_object.AddComponent<SpawnPool>();
                    
                    if(pool!=null)
                    {
                        pool.logMessages = false;
                        // The pool is registered before the instance is made, so it stays in the
                        // map even if AddToPool's result is null.
                        particlePools.Add(owner.GUID, pool);
                        
                        instance = AddToPool(pool, particle_prefab, Vector3.zero, Quaternion.identity);
                    }
                    else
                    {
                        GameCore.LogError("fail to create pool" + particle_prefab.name);
                    }
                }
                else
                {
                    GameCore.LogError("faile to create pool" + particle_prefab.name);
                }
            }

            // The instance exists only to fill the pool: after setup it is despawned, ready for
            // SpawnParticle.
            if(instance!=null)
            {
                // The recycle component is added once and then reused; SetParticleOptions binds
                // the instance to this owner.
                ParticleRecycle recycle = instance.gameObject.GetComponent<ParticleRecycle>();
                if(recycle==null)
                {
                    recycle = instance.gameObject.AddComponent<ParticleRecycle>();
                }
                recycle.SetParticleOptions(owner);


                // Inactive children are included, so sounds on disabled parts are stopped too
                // before the instance goes back to the pool.
                PlayAudio[] audios = instance.gameObject.GetComponentsInChildren<PlayAudio>( true );
                foreach( PlayAudio playAudio in audios )
                {
                    playAudio.Stop();
                }        
                
                //send to pool
                pool.Despawn(instance);
            }
            else
            {
                GameCore.LogError("add particle pool fail " + particle_prefab.name);
            }            
        }
        
        //add prefab to pool, no guid
        /// but monster pool, no relation to user
        /// just preload 1 instance
        public static Transform AddToMonsterPool(GameObject monster_prefab, Vector3 pos, Quaternion rot)
        {
            // Returns null without logging when Initialize has not run.
            if(monsterPool==null)
            {
                return null;
            }
            
            // The preloaded instance is despawned at once; the returned Transform refers to that
            // pooled object, not to one handed out for use.
            Transform instance = AddToPool(monsterPool, monster_prefab, pos, rot);
            
            if(instance!=null)
            {
                //despawn
                monsterPool.Despawn(instance);
                
                return instance;
            }
            
            GameCore.LogError("add monster pool fail " + monster_prefab.name);
            return null;
        }
        
        /// <summary>
        /// Uses the same preload-and-despawn steps as AddToMonsterPool, with the UI pool.
        /// </summary>
        public static Transform AddToUIPool(GameObject prefab, Vector3 pos, Quaternion rot)
        {
            if(uiPool==null)
            {
                return null;
            }
            
            Transform instance = AddToPool(uiPool, prefab, pos, rot);
            
            if(instance!=null)
            {
                //despawn
                uiPool.Despawn(instance);
                
                return instance;
            }

            
            GameCore.LogError(Util.AppendString(new object[] { "add ui pool fail ", prefab.name }));
            return null;
        }
        
         #region spawn & destroy

         /// spawner: one specified monster
         /// pos: blur w.r.t. spawner
         /// NOTE: need specifiy tag when add to pool
         public static GameObject SpawnParticle(MoveController spawner, GameObject prefab, Vector3 pos, Quaternion rot)
         {
            // The spawner's GUID selects the per-owner pool filled by AddToParticlePool; spawning
            // before that call finds no pool, logs, and returns null.
            string guid = spawner.GUID;
            GameCore.Assert(guid!=string.Empty, "guid != string.Empty");
                         
            Transform instance = null;

            // Only prefabs tagged "Particle" are handled; any other tag logs and returns null.
            switch(prefab.tag)
            {
            case "Particle":
                if(particlePool==null)
                {
                    // With no particle root the prefab is instantiated unpooled; Despawn later
                    // destroys such an instance, because particlePool is still null then.
                    GameObject go = Object.Instantiate(prefab, pos, rot);
                    instance = go.transform;
                    instance.parent = null; //make sure no parent
                }
                else
                {
                    SpawnPool pool = null;
                    if( particlePools.TryGetValue(guid, out pool) )
                    {
                        
                        if(pool != null)
                        {
                            instance = pool.Spawn(prefab.transform, pos, rot);
                            
                            GameCore.Assert(instance!=null, "instance!=null");
                            
                            instance.parent = null; //make sure no parent
                        }
                        else
                        {
                            //impossible
                            GameCore.LogError("pool is null " + guid);                   
                        }            
                    }
                    else
                    {
                        //impossible
                        GameCore.LogError("cant find pool " + guid);
                    }
                }
                
                if(instance != null)
                {
                    ParticleRecycle recycle = instance.gameObject.GetComponent<ParticleRecycle>();
                    if(recycle==null)
                    {
                        recycle = instance.gameObject.AddComponent<ParticleRecycle>();
                    }
                    // Pooled and directly instantiated particles alike get a ParticleRecycle bound
                    // to the spawner.
                    recycle.SetParticleOptions(spawner);
                }
                else
                {
                    GameCore.LogError("add particle pool fail " + prefab.name);
                    return null;
                }
                break;
                
            default:
                GameCore.LogError("unknown tag " + prefab.name + ", " + prefab.tag);
                return null;
         
            }
            
            // instance is non-null here, because every path that leaves it null returns first.
            return instance.gameObject;
         }

        public static GameObject SpawnMonster( GameObject prefab, Vector3 pos, Quaternion rot)
        {
            Transform instance = null;

            switch(prefab.tag)
            {
            case "Monster":
                           
                // Only "Monster"-tagged prefabs reach this line, and monsterPool is used without a
                // null check, so Initialize must have run.
                instance = monsterPool.Spawn(prefab.transform, pos, rot);
                
                GameCore.Assert(instance!=null, "instance!=null");
                
                instance.parent = null; //make sure no parent
                
                break;
                
            default:
                GameCore.LogError("unknown tag " + prefab.name + ", " + prefab.tag);
                return null;
         
            }
            
            return instance.gameObject;

        }
        
        /// <summary>
        /// There is no tag check and no null check on uiPool: any prefab goes to the UI pool, which
        /// Initialize must have created.
        /// </summary>
        public static GameObject SpawnUI( GameObject prefab, Vector3 pos, Quaternion rot)
        {
            Transform instance = null;

            instance = uiPool.Spawn(prefab.transform, pos, rot);
            
            GameCore.Assert(instance!=null, "instance!=null");
            
            instance.parent = null; //make sure no parent
            
            return instance.gameObject;
         }
         
        #region despawn
        
        /// invoked by button's execute only
        public static void DespawnUI(GameObject instance)
        {
            if(uiPool!=null)
            {
                uiPool.Despawn(instance.transform, uiPool.transform);
            }
            else
            {
                // When no UI pool exists, the object is destroyed instead and the case is logged
                // as an error.
                UnityEngine.Object.Destroy(instance.gameObject);
                GameCore.LogError("not pooled instance " + instance.name);            

            }
         }
        
        public static void Despawn(GameObject instance)
        {
            // The tag picks the pool; any case that does not return falls through to destroying
            // the object and logging it as not pooled.
            switch(instance.tag)
            {
            
            case "Particle":
                if(particlePool==null)
                {
                    UnityEngine.Object.Destroy(instance.gameObject);

                    return;
                }

                // Particle instances are not stored with their owner, so each per-owner pool is
                // asked in turn, and the first that reports the instance as spawned takes it back.
                foreach(SpawnPool pool in particlePools.Values)
                {
                    if(pool.IsSpawned(instance.transform))
                    {
                        pool.Despawn(instance.transform, pool.transform);
                        
                        return;
                    }
                }
                
                
                //nolonger in pool
                break;
            
            case "Monster":

                if(monsterPool!=null)
                {
                    monsterPool.Despawn(instance.transform, monsterPool.transform);
                    
                    return;
                }
                
                break;
                
            // An unknown tag logs here and again after the switch, and then the object is
            // destroyed.
            default:
                GameCore.LogError("unknown tag " + instance.name + ", " + instance.tag);
         
                break;
            }
            
            // This is reached for particles no pool claims, for monsters when monsterPool is null,
            // and for unknown tags.
            UnityEngine.Object.Destroy(instance);            
            GameCore.LogError("not pooled instance " + instance.name);            
        
        }
                
        #endregion
 
        /// <summary>
        /// Requires Initialize, because uiPool is used without a null check.
        /// </summary>
        public static bool IsSpawnedUI(GameObject instance)
        {
            //only check ui pool
            if(uiPool.IsSpawned(instance.transform))
            {
                return true;
            }
            
            return false;
        }
        
        /// <summary>
        /// Routes like Despawn: particles search every owner pool, monsters ask the monster pool,
        /// and unknown tags log and return false.
        /// </summary>
        public static bool IsSpawned(GameObject instance)
        {
            switch(instance.tag)
            {
            
            case "Particle":
                if(particlePool==null)
                {
                    return false;
                }

                foreach(SpawnPool pool in particlePools.Values)
                {
                    if(pool.IsSpawned(instance.transform))
                    {
                        return true;
                    }
                }
                break;
            
            case "Monster":
            
                // Requires Initialize, because monsterPool is used here without a null check.
                if(monsterPool.IsSpawned(instance.transform))
                {
                    return true;
                }
                
                break;
                
            default:
                GameCore.LogError("unknown tag " + instance.name + ", " + instance.tag);
         
                break;
            }
            

            return false;
        }
        #endregion

    
    }
}
