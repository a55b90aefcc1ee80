/*
 * Holds one manager per game data table in a lazily created singleton and fills the managers from
 * three sources. InitializeDefaultData and InitializeGameData read assets from two AssetBundles
 * through ResourcesMgr, so those bundles must already be loaded by ResourcesMgr.LoadAssetBundle;
 * Initialize instead takes its tables from a prefab's ComSDataPrefabList component. isDefaultInit
 * guards the first path, while isInitialized is shared by the other two, so once either of them
 * succeeds the other returns at once. The clear methods empty managers and reset isInitialized so
 * the data can be loaded again.
 */
using UnityEngine;

namespace Ire
{
	public class SystemDataMgr
	{
		/// <summary>
		/// Created on first access to Instance; the constructor is private, so this field holds the
		/// only instance.
		/// </summary>
		private static volatile SystemDataMgr instance;
		/// <summary>
		/// Set by InitializeGameData or Initialize only after every step succeeds, and reset by
		/// ClearGameData.
		/// </summary>
		private bool isInitialized;
		/// <summary>
		/// Set only after every table from the default bundle has loaded.
		/// </summary>
		private bool isDefaultInit;

		private SDataPlayerActionMgr playerActionMgr = new SDataPlayerActionMgr();  

        private SDataMonsterActionMgr monsterActionMgr = new SDataMonsterActionMgr();

		private SDataMonsterMgr monsterMgr = new SDataMonsterMgr();

		private SDataMonsterAffectMgr monsterAffectMgr = new SDataMonsterAffectMgr();

		private SDataPlayerAffectMgr playerAffectMgr = new SDataPlayerAffectMgr();

		private SDataPlayerMgr playerMgr = new SDataPlayerMgr();
		
		private SDataNPCMgr npcMgr = new SDataNPCMgr();

		private SDataSkillMgr playerSkillMgr = new SDataSkillMgr();

		private SDataRandomSkillMgr randomSkillMgr = new SDataRandomSkillMgr();

		private SDataItemMgr itemMgr = new SDataItemMgr();

		private SDataPopupMgr popupMgr = new SDataPopupMgr();

		private SDataQuestMgr questMgr = new SDataQuestMgr();	

		private SDataBoxDropMgr boxDropMgr = new SDataBoxDropMgr();

		private SDataLocalizeMgr localizeMgr = new SDataLocalizeMgr();

		private SDataComboAttackMgr comboAttackMgr = new SDataComboAttackMgr();

		private SystemDataMgr()
		{

		}

        #region instance

		/// <summary>
		/// Creates the instance on first read; all the table managers are constructed empty along
		/// with it.
		/// </summary>
		public static SystemDataMgr Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new SystemDataMgr();
				}
				
				return instance;
			}
		}

        public SDataPlayerActionMgr PlayerActionMgr
        {
            get { return playerActionMgr; }
        }

        public SDataMonsterActionMgr MonsterActionMgr
        {
            get { return monsterActionMgr; }
        }

		public SDataMonsterMgr MonsterMgr
		{
			get { return monsterMgr; }
		}

		public SDataMonsterAffectMgr MonsterAffectMgr
		{
			get { return monsterAffectMgr; }
		}

		public SDataPlayerAffectMgr PlayerAffectMgr
		{
			get { return playerAffectMgr; }
		}

		public SDataPlayerMgr PlayerMgr
		{
			get { return playerMgr; }
		}
		
		public SDataNPCMgr NPCMgr
		{
			get { return npcMgr; }
		}

		public SDataSkillMgr PlayerSkillMgr
		{
			get { return playerSkillMgr; }
		}

		public SDataRandomSkillMgr RandomSkillMgr
		{
			get { return randomSkillMgr; }
		}

		public SDataItemMgr ItemMgr
		{
			get { return itemMgr; }
		}

		public SDataPopupMgr PopupMgr
		{
			get { return popupMgr; }
		}

		public SDataQuestMgr QuestMgr
		{
			get { return questMgr; }
		}

		public SDataBoxDropMgr BoxDropMgr
		{
			get { return boxDropMgr; }
		}

		public SDataLocalizeMgr LocalizeMgr
		{
			get { return localizeMgr; }
		}

		public SDataComboAttackMgr ComboAttackMgr
		{
			get { return comboAttackMgr; }
		}

		/// <summary>
		/// The public setter lets callers change the flag without running an initializer, and the
		/// initializers below return early based on whatever value it holds.
		/// </summary>
		public bool IsInitialized
		{
			get { return isInitialized; }
			set { isInitialized = value; }
		}
		
		public bool IsDefaultInit
		{
			get { return isDefaultInit; }
			set { isDefaultInit = value; }
		}
        #endregion

        /// <summary>
        /// Loads eight tables from the default data bundle in order and stops at the first
        /// Initialize that returns false. isDefaultInit then stays false, so the whole sequence
        /// runs again on the next call. The bundle must be loaded first, because GetAssetBundle
        /// returns null for a key it has not cached.
        /// </summary>
        public void InitializeDefaultData()
        {
			if (isDefaultInit)
			{
				return;
			}

			string bundleName = "defaultdata.telrenix";

			SystemData_Item data_item = ResourcesMgr.GetAssetBundle(bundleName, "SystemData_Item") as SystemData_Item;
			if (!itemMgr.Initialize(data_item.data))
				return;

			SystemData_Monster data_Monster = ResourcesMgr.GetAssetBundle(bundleName, "SystemData_Monster") as SystemData_Monster;
			if (!monsterMgr.Initialize(data_Monster.data))
				return;

			SystemData_Player data_player = ResourcesMgr.GetAssetBundle(bundleName, "SystemData_Player") as SystemData_Player;
			if (!playerMgr.Initialize(data_player.data))
				return;

			SystemData_Skill data_skill = ResourcesMgr.GetAssetBundle(bundleName, "SystemData_PlayerSkill") as SystemData_Skill;
			if (!playerSkillMgr.Initialize(data_skill.data))
				return;

			SystemData_RandomSkill data_rskill = ResourcesMgr.GetAssetBundle(bundleName, "SystemData_RandomSkill") as SystemData_RandomSkill;
			if (!randomSkillMgr.Initialize(data_rskill.data))
				return;

			SystemData_Popup data_popup = ResourcesMgr.GetAssetBundle(bundleName, "SystemData_Popup") as SystemData_Popup;
			if (!popupMgr.Initialize(data_popup.data))
				return;

			SystemData_Quest data_quest = ResourcesMgr.GetAssetBundle(bundleName, "SystemData_Quest") as SystemData_Quest;
			if (!questMgr.Initialize(data_quest.data))
				return;

			SystemData_BoxDrop data_boxdrop = ResourcesMgr.GetAssetBundle(bundleName, "SystemData_BoxDrop") as SystemData_BoxDrop;
			if (!boxDropMgr.Initialize(data_boxdrop.data))
				return;

			isDefaultInit = true;
        }

        /// <summary>
        /// Empties the game tables through ClearGameData, which also resets isInitialized, then the
        /// tables that InitializeDefaultData fills.
        /// </summary>
        public void ClearAllData()
        {
			ClearGameData();

			itemMgr.Clear();
			monsterMgr.Clear();
			playerMgr.Clear();
			playerSkillMgr.Clear();
			randomSkillMgr.Clear();
			popupMgr.Clear();
			questMgr.Clear();
			boxDropMgr.Clear();		
        }

        /// <summary>
        /// Loads six tables from the game data bundle, logging and returning false at the first
        /// failure. isInitialized is set only after all six succeed, so a failed run is repeated in
        /// full next time. Returns true at once if Initialize has already set the flag.
        /// </summary>
        public bool InitializeGameData()
        {
			if (isInitialized)
			{
				return true;
			}

			string bundleName = "gamedata.telrenix";

            SystemData_MonsterAction data_monsteraction = ResourcesMgr.GetAssetBundle(bundleName, "SystemData_MonsterAction") as SystemData_MonsterAction;
            if (!monsterActionMgr.Initialize(data_monsteraction.data))
            {
                GameCore.LogError("monsterActionMgr initialize error");
                return false;
            }

			SystemData_MonsterAffect data_monsterAffect = ResourcesMgr.GetAssetBundle(bundleName, "SystemData_MonsterAffect") as SystemData_MonsterAffect;
			if (!monsterAffectMgr.Initialize(data_monsterAffect.data))
			{
				GameCore.LogError("monsterAffectMgr initialize error");
				return false;
			}

			SystemData_NPC data_npc = ResourcesMgr.GetAssetBundle(bundleName, "SystemData_NPC") as SystemData_NPC;
			if (!npcMgr.Initialize(data_npc.data))
			{
				GameCore.LogError("npcMgr initialize error");
				return false;
			}

            SystemData_PlayerAction data_playeraction = ResourcesMgr.GetAssetBundle(bundleName, "SystemData_PlayerAction") as SystemData_PlayerAction;
            if (!playerActionMgr.Initialize(data_playeraction.data))
            {
                GameCore.LogError("playerActionMgr initialize error");
                return false;
            }

			SystemData_PlayerAffect data_playerAffect = ResourcesMgr.GetAssetBundle(bundleName, "SystemData_PlayerAffect") as SystemData_PlayerAffect;
			if (!playerAffectMgr.Initialize(data_playerAffect.data))
			{
				GameCore.LogError("playerAffectMgr initialize error");
				return false;
			}

			SystemData_ComboAttack data_comboAttack = ResourcesMgr.GetAssetBundle(bundleName, "SystemData_ComboAttack") as SystemData_ComboAttack;
			if (!comboAttackMgr.Initialize(data_comboAttack.data))
			{
				GameCore.LogError("comboAttackMgr initialize error");
				return false;
			}

			isInitialized = true;

			return true;
        }

		/// <summary>
		/// Resetting isInitialized lets InitializeGameData or Initialize run again.
		/// </summary>
		public void ClearGameData()
		{
			monsterActionMgr.Clear();
			monsterAffectMgr.Clear();
			npcMgr.Clear();
			playerActionMgr.Clear();
			playerAffectMgr.Clear();
			comboAttackMgr.Clear(); 
			
			isInitialized = false;
		}

		/// <summary>
		/// Fills fourteen tables from the prefab list, including the localize table that the bundle
		/// paths do not load; dataPrefabs must carry a ComSDataPrefabList component. It logs and
		/// returns false at the first failure, and returns true immediately when isInitialized is
		/// already set, including when InitializeGameData set it.
		/// </summary>
		public bool Initialize(GameObject dataPrefabs)
        {
			if (isInitialized)
			{
				return true;
			}

			ComSDataPrefabList prefabList = dataPrefabs.GetComponent<ComSDataPrefabList>();

            if (!itemMgr.Initialize(prefabList.item.data))
            {
				GameCore.LogError("itemMgr initialize error");
				return false;
			}

			if (!monsterMgr.Initialize(prefabList.monster.data))
			{
				GameCore.LogError("monsterMgr initialize error");
				return false;
			}

			if (!monsterActionMgr.Initialize(prefabList.monsterAction.data))
			{
				GameCore.LogError("monsterActionMgr initialize error");
				return false;
			}

			if (!monsterAffectMgr.Initialize(prefabList.monsterAffect.data))
			{
				GameCore.LogError("monsterAffectMgr initialize error");
				return false;
			}

			if (!playerMgr.Initialize(prefabList.player.data))
			{
				GameCore.LogError("playerMgr initialize error");
				return false;
			}
			
			if (!npcMgr.Initialize(prefabList.npc.data))
			{
				GameCore.LogError("npcMgr initialize error");
				return false;
			}

			if (!playerActionMgr.Initialize(prefabList.playerAction.data))
			{
				GameCore.LogError("playerActionMgr initialize error");
				return false;
			}

			if (!playerAffectMgr.Initialize(prefabList.playerAffect.data))
			{
				GameCore.LogError("playerAffectMgr initialize error");
				return false;
			}

			if (!playerSkillMgr.Initialize(prefabList.playerSkill.data))
			{
				GameCore.LogError("playerSkillMgr initialize error");
				return false;
			}		

			if (!popupMgr.Initialize(prefabList.popup.data))
			{
				GameCore.LogError("popupMgr initialize error");
				return false;
			}	

			if (!questMgr.Initialize(prefabList.quest.data))
			{
				GameCore.LogError("questMgr initialize error");
				return false;
			}

			if (!comboAttackMgr.Initialize(prefabList.comboattack.data))
			{
				GameCore.LogError("comboAttackMgr initialize error");
				return false;
			}

			if (!boxDropMgr.Initialize(prefabList.boxdrop.data))
			{
				GameCore.LogError("boxDropMgr Initialize error");
				return false;
			}

			if (!localizeMgr.Initialize(prefabList.localize.data))
			{
				GameCore.LogError("localizeMgr initialize error");
				return false;
			}

			isInitialized = true;

			return true;
        }


	}
}
