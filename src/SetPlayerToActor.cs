/*
 * Dresses a display character to match the local player. Init rebuilds its model from the player
 * spawner's equipment indices and recolors or replaces its materials. Each later OnEnable places
 * the weapons and moves the renderers to the "actor_shadows" layer. Init must run first, because
 * OnEnable and SetWeapons do nothing while no game manager is stored.
 */
using UnityEngine;

namespace Ire
{
	// reference to the player for Actor in creation scene 
	public class SetPlayerToActor :  MonoBehaviour {
        /// <summary>
        /// When set, every renderer gets this material and the skin color step is skipped.
        /// </summary>
        public Material alternative = null;

		private GameMgr gameMgr = null;
			
		
		public void Init(GameMgr gm)
		{
			gameMgr = gm;

            if(gameMgr!=null && gameMgr.playerSpawner!=null)
            {
                PlayerSpawner player = gameMgr.playerSpawner;
    
                // release
                SkinnedMeshRenderer[] prevSMRs = this.GetComponentsInChildren<SkinnedMeshRenderer>();
                // Existing skinned meshes are destroyed with their GameObjects, so the combined
                // model replaces the old parts instead of adding to them.
                foreach (SkinnedMeshRenderer smr in prevSMRs)
                {
                    GameObject.Destroy(smr.gameObject);
                }
                // model node
                CombineCharacter cc = new CombineCharacter();
                // Part indices go in a fixed order (upper, lower, head, gloves, boots, cape), and
                // the weapon is passed separately.
                cc.Combine(true, this.gameObject, player.weapon, new int[] { player.upper, player.lower, player.head, player.gloves, player.boots, player.cape });
    
                // skin material and color
                GameMgr.SkinMaterial new_skin = gm.playerMaterial;

                // model
                Renderer[] renderers = GetComponentsInChildren<Renderer>();
                foreach (Renderer r in renderers)
                {
                    if(alternative != null){
                        // Assigning Renderer.material gives this renderer its own material
                        // instance.
                        r.material = alternative;
                        continue;
                    }
                    // Skin color is applied only when lighting is in use and the material has a
                    // _Color property.
                    if (GameCore.UseLight && r.material.HasProperty("_Color"))
                    {
                        r.material.SetColor("_Color", new_skin.mainColor);
                    }
                }
            }

            
		}
		
        /// <summary>
        /// Runs on every enable; it returns at once until Init stores a game manager, so an enable
        /// that happens before Init does nothing.
        /// </summary>
        void OnEnable()
        {
            if(gameMgr == null){ return; }
            
            SetWeapons();
                        
            Renderer[] renderers = GetComponentsInChildren<Renderer>();
            foreach(Renderer r in renderers)
            {
                r.gameObject.layer = LayerMask.NameToLayer("actor_shadows");
            }
        }
        
        protected void SetWeapons()
        {
            if(gameMgr == null || gameMgr.playerSpawner == null)
            {
                return;
            }
            
            PlayerSpawner player = gameMgr.playerSpawner;
            
            // A missing item leaves weaponData null: the animator parameter and the socket moves
            // below are then skipped, but the grade effects still apply.
            SDataItem weaponData = SystemDataMgr.Instance.ItemMgr.Find(player.weapon, false);
            Animator am = GetComponent<Animator>();
            if (am != null && weaponData != null)
            {
                // The item type is scaled into the animator's WeaponType float by dividing by 6; a
                // type whose numeric value is 3 gives 0.5.
                float weaponType = ((float)weaponData.Type / 6.0f);
                am.SetFloat("WeaponType", weaponType);
            }

            int sockStarIndex = gameMgr.LocalPlayer.GetWeaponGrade();
            Transform weaponTransformR = Util.FindRecursively(this.transform, "Weapon_R");
            if (weaponTransformR != null)
            {
                {
                    // Weapon trails are removed from this display character.
                    MeleeWeaponTrail trail = weaponTransformR.GetComponentInChildren<MeleeWeaponTrail>();
                    // delete trail
                    if(trail!=null)
                        GameObject.Destroy(trail.gameObject);
                }
                                
                // Both hands use the local player's weapon grade for the grade effect.
                Util.SetWeaponGradeEffect(weaponTransformR, sockStarIndex);
                if (weaponData != null)
                switch (weaponData.Type)
                {
                        case ItemType.Gauntlet:
                        {
                        Transform gweaponTransformR = Util.FindRecursively(this.transform, "G_Weapon_R");
                        if (gweaponTransformR != null)
                        {
                            // For gauntlets, the right weapon moves under the G_Weapon_R socket
                            // with its local position and rotation reset, so it sits exactly on
                            // the socket.
                            weaponTransformR.parent = gweaponTransformR;
                            weaponTransformR.localPosition = Vector3.zero;
                            weaponTransformR.localRotation = Quaternion.identity;
                        }
                        }
                        break;
                }
                 
            }

            Transform weaponTransformL = Util.FindRecursively(this.transform, "Weapon_L");
            if (weaponTransformL != null)
            {
                MeleeWeaponTrail trail = weaponTransformL.GetComponentInChildren<MeleeWeaponTrail>();
                // delete trail
                if(trail!=null)
                    GameObject.Destroy(trail.gameObject);
                                
                {
                    Util.SetWeaponGradeEffect(weaponTransformL, sockStarIndex);
                }
                
                if (weaponData != null)
                switch (weaponData.Type)
                {
                // On the left side, gauntlets and lances both use the G_Weapon_L socket; other
                // types keep the Weapon_L placement.
                case ItemType.Gauntlet:
                case ItemType.Lance:
                    Transform gweaponTransformL = Util.FindRecursively(this.transform, "G_Weapon_L");
                    if (gweaponTransformL != null)
                    {
                        weaponTransformL.parent = gweaponTransformL;
                        weaponTransformL.localPosition = Vector3.zero;
                        weaponTransformL.localRotation = Quaternion.identity;
                    }
                    break;
                }
            }
            
        }       
	}
}
