/*
 * Holds the serialized skill table and shows each skill's particle effect. ShowParticleEffect
 * first runs Init, which loads the skill's prefab once from resources and registers it with the
 * spawner's particle pool. It then spawns a pooled copy at a named dummy transform on the
 * character, falling back to the spawner's own transform. The loaded prefab is cached per skill
 * entry until Clear drops it.
 */
using System;
using Ire;
using UnityEngine;

#region MainData

namespace Ire
{
    [System.Serializable]
    public class SystemData_Skill : SystemData_Base
    {
        /// <summary>
        /// Skill rows serialized with the rest of the system data.
        /// </summary>
        [SerializeField] public SDataSkill[] data;
    }

    [System.Serializable]
    public class SDataSkill
    {
        [SerializeField] public SkillType Type;
        [SerializeField] public int Grade; 
        [SerializeField] public int MinValue;
        [SerializeField] public int MaxValue;
        [SerializeField] public int KeepTime;  // ms
        [SerializeField] public Ability Ability = new Ability(); // 技能可以增加能力
        
        [SerializeField] public string EffectName;
        [SerializeField] public string EffectDummyName;
        [SerializeField] public string IconName;

        /// <summary>
        /// Private and not marked SerializeField, so Unity keeps it out of the saved data and it
        /// only caches the prefab at runtime.
        /// </summary>
        GameObject particlePrefab;
        
        /// <summary>
        /// Loads the prefab only while it is unset, and adds it to the spawner's pool. A failed load
        /// leaves it null, so every later show retries the load and logs again.
        /// </summary>
        void Init(MoveController spawner)
        {
            if (EffectName != string.Empty)
            {
                if (particlePrefab == null)
                {
                    // The resource path is the effect name under SkillEffect/, so a name of Fire
                    // gives SkillEffect/Fire.
                    string path = Util.AppendString("SkillEffect/" + EffectName);
                    // The as cast yields null when the asset is not a GameObject, and the next
                    // check logs that case.
                    particlePrefab = ResourcesMgr.LoadResource(path) as GameObject;

                    if (particlePrefab == null)
                    {
                        GameCore.LogError("particlePrefab is null");
                    }
                }

                if (particlePrefab != null)
                {
                    Pools.AddToParticlePool(spawner, particlePrefab);
                }
            }
            else
            {
                // An empty effect name means the skill has no effect, so GetEffectPrefab then
                // returns null.
                particlePrefab = null;
            }
        }

        /// <summary>
        /// The next show reloads the prefab from resources.
        /// </summary>
        public void Clear()
        {
            particlePrefab = null;
        }

        /// <summary>
        /// Null until a show has loaded the prefab, or after Clear.
        /// </summary>
        public GameObject GetEffectPrefab()
        {
            return particlePrefab;
        }

        public GameObject ShowParticleEffect(MoveController spawner)
        {
            // Every show runs Init: the prefab is shared by all spawners, and each spawner's pool
            // must hold it too.
            Init(spawner);

            if (particlePrefab != null)
            {

                Transform dummy = spawner.CachedTransform;
                // The dummy lookup happens only when a name is set and the spawner has a character
                // animation.
                if (EffectDummyName != string.Empty && spawner.CharacterAnimation != null)
                {
                    dummy = spawner.CharacterAnimation.GetDummyObject(EffectDummyName);
                    if (dummy == null)
                    {
                        dummy = spawner.CachedTransform;
                        GameCore.LogError(spawner.name + " cant find dummy " + EffectDummyName);
                    }
                }

                GameObject fx = Pools.SpawnParticle(spawner, particlePrefab, dummy.position, dummy.rotation);

                if (fx != null)
                {
                    Transform fxTransform = fx.transform;
                    // Parenting makes the effect follow the dummy, and zeroing the local pose puts
                    // it exactly on the dummy.
                    fxTransform.parent = dummy;
                    fxTransform.localPosition = Vector3.zero;
                    fxTransform.localRotation = Quaternion.identity;
                    fx.SetActive(true);

                    return fx;
                }

                // A null from the pool is logged, and the method falls through to return null.
                GameCore.LogError("fail to create effect " + EffectName);
            }
                
            return null;
        }
    }
}

#endregion
