/*
 * Runs one quest scene. Awake prepares the scene: the HUD scene, pools, player equipment, cutscene
 * objects and graphics options. Awake also spawns the local player, and Start reports the quest
 * start and plays the default music. The process state moves from WaitStart to Play through
 * OnStartPlay, then to Pause, WaitEnd and End as other components call in. Enemies, players and
 * key mothers register in lists. Once no key mother remains and KeyMotherEnd is called, a
 * one-second coroutine leads to the success event. A death flag, the current cutscene and the
 * process state together decide IsSuspend.
 */
#define USE_LOG

using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using Exploder;

namespace Ire
{
    public class GameMgr: MonoBehaviour
    {
        /// <summary>
        /// Index reported to GameCore when the quest starts, succeeds, or the player dies or
        /// revives; hidden from the Inspector, so it is set from code.
        /// </summary>
        [HideInInspector]
        public int questIndex;
        /// <summary>
        /// Used to seed a fresh inventory and spawner level; when the player already has equipped
        /// items, Awake replaces it with the player's own level.
        /// </summary>
        public int playerLevel = 1;
        /// <summary>
        /// Inspector default only when GameCore is not initialized; otherwise Awake overwrites it
        /// with the player's PlayRounds before any report uses it.
        /// </summary>
        public int questLevel = 1;
        /// <summary>
        /// If set, OnStartPlay shows an indicator that flies along the navmesh path from the local
        /// player to this transform.
        /// </summary>
        public Transform destination;

        /// <summary>
        /// Only ShowTip reads it: tutorial tips print only when its Index is 20001, and never while
        /// it is null.
        /// </summary>
        SDataQuest questData;
        public SDataQuest QuestData { get { return questData; } set { questData = value; } }

        public int QuestLevel { get { return questLevel; } }

        /// <summary>
        /// Success and fail tracks share one audio id and a higher priority than the default map
        /// track; BGMMgr decides what the priority does.
        /// </summary>
        public BGM_Priority defaultBGM = new BGM_Priority("BGM_Map_01", 0);
        public BGM_Priority successBGM = new BGM_Priority("BGM_Ending_01", 1200);
        public BGM_Priority failBGM = new BGM_Priority("BGM_Ending_01", 1200);

        /// <summary>
        /// Holds one tint colour; Awake applies monsterMaterial's colour to cutscene renderers when
        /// lighting is on.
        /// </summary>
        [System.Serializable]
        public class SkinMaterial
        {
            public Color32 mainColor = Color.white;
        };

        protected FPS fps;
        public PlayerSpawner playerSpawner;
        public Transform explosivePrefab;
        /// <summary>
        /// Component taken from the instance of explosivePrefab made in Awake; stays null if the
        /// prefab is missing.
        /// </summary>
        protected Explosive explosive;
        public Explosive Explosive { get { return explosive; } }
        protected BGMMgr bgmMgr = new BGMMgr();
        public GameObject indicatorPrefab;
        /// <summary>
        /// Waypoints of the indicator that is currently flying; non-null means one is in flight, so
        /// ShowMeTheWay refuses to start another until EndIndicator clears it.
        /// </summary>
        List<Vector3> toDestinationPath = null;

        public SkinMaterial playerMaterial;
        public SkinMaterial monsterMaterial;

        /// <summary>
        /// Each entry is prepared and deactivated in Awake and played on demand by StartCutScene
        /// with its array index.
        /// </summary>
        public WellFired.USSequencer[] cutScenes = null;
        /// <summary>
        /// Index into cutScenes, or -1 for none; this cutscene and the end one are destroyed after
        /// playing once instead of being hidden.
        /// </summary>
        public int startCutSceneIndex = -1;
        public int endCutSceneIndex = -1;

        public bool showAction = false;

        /// <summary>
        /// Counter read and written by other components; SaveLastRecovery copies it into
        /// lastRecovery, which LoadLastRecovery returns.
        /// </summary>
        protected int recovery = 0;
        public int Recovery { get { return recovery; } set { recovery = value; } }

        protected int revive = 0;
        public int Revive { get { return revive; } set { revive = value; } }

        /// <summary>
        /// Seconds spent in the Play state only, built up by UpdateCheckTime and sent with the
        /// success report.
        /// </summary>
        protected float play_time = 0;
        public float PlayTime { get { return play_time; } }

        public float hpBlinkIntensity = 10f;

        public enum GameProcess
        {
            None,
            WaitStart,          //게임 시작을 기다림
            Play,               //퀘스트 진행
            Pause,              //메뉴등으로 잠시 중단
            WaitEnd,            //퀘스트 종료 기다림(퀘스트 종료 조건은 만족시킨상태로 리워드 창 을 내보여 줄 기다림)
            End,                //퀘스트 종료
        };

        protected GameProcess curProcess = GameProcess.None;
        public GameProcess CurProcess
        {
            get
            {
                return curProcess;
            }

            set
            {
                curProcess = value;
            }
        }

        /// <summary>
        /// True whenever the quest is not in Play, the player is dead, or a cutscene is running.
        /// For example, Play with a cutscene running gives true, and Play with neither gives false.
        /// </summary>
        public bool IsSuspend
        {
            get
            {
                if (curProcess != GameProcess.Play || playerDie || curCutScene != null)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Registration lists. Add calls skip entries already present, so each controller appears
        /// at most once.
        /// </summary>
        protected List<MoveController> players = new List<MoveController>();
        protected List<MonsterController> enemies = new List<MonsterController>();
        /// <summary>
        /// Key mothers still alive. Emptying this list moves the quest to WaitEnd, and KeyMotherEnd
        /// then completes it.
        /// </summary>
        List<Mother> key_mothers = new List<Mother>();
        protected bool playerDie = false;

        /// <summary>
        /// Non-null while a cutscene plays. It blocks a second StartCutScene, makes Pause and
        /// Resume leave the time scale alone, and makes IsSuspend true.
        /// </summary>
        protected WellFired.USSequencer curCutScene = null;

        /// <summary>
        /// Flock objects found in Awake. Bequiet deactivates them and Beloud reactivates them
        /// around loading and cutscenes.
        /// </summary>
        protected FlockController[] flocks = null;

        protected QuestRecorder recorder;
        public QuestRecorder Recorder { get { return recorder; } }

        protected PlayerController localPlayer;
        public PlayerController LocalPlayer { get { return localPlayer; } }
        public List<MoveController> Players { get { return players; } }
        public List<MonsterController> Enemies { get { return enemies; } }
        public List<Mother> Key_Mothers { get { return key_mothers; } }

        /// <summary>
        /// Callback given to StartCutScene. OnEndCutScene calls it once and then drops it.
        /// </summary>
        System.Action endCutsceneReceiver = null;

        /// <summary>
        /// Each event starts with an empty delegate, so invoking it with no subscribers does
        /// nothing instead of throwing.
        /// </summary>
        public event System.Action<object> OnEventSuccessQuest = delegate (object a) { };   //(Vector3)key enemy pos
        public event System.Action<object> OnEventFailQuest = delegate (object a) { };      //(Boss/Commrade/Player/None)key enemy type
        public event System.Action<MoveController, Picker> OnEventShowBreakablePart = delegate (MoveController a, Picker b) { };
        public event System.Action OnEventReviveRequest = delegate () { };
        public event System.Action OnEventReviveComplete = delegate () { };
        public event System.Action<object> OnEventPickupItem = delegate (object a) { };      //(DropData[])droped item
        public event System.Action<MoveController> OnEventReleaseGroggy = delegate (MoveController a) { };

        /// <summary>
        /// Static, so it survives the scene reloads in OnRetryQuest and OnNextQuest; OnNextQuest
        /// raises it by one per advance.
        /// </summary>
        public static int curQuestIndex = 1;
        /// <summary>
        /// Objects tagged "Navigation" when Awake ran; IgnoreWorldCollision toggles collisions
        /// against their colliders.
        /// </summary>
        protected List<GameObject> worldColliders = null;

        protected enum InGameTutorial
        {
            None,
            Ready,
            Howto_BackAttack,
            Howto_Summon,
            Howto_Ballista,
            Howto_PartBreak,
            End
        };

        protected InGameTutorial curTutorial = InGameTutorial.None;

        /// <summary>
        /// Position of a boss-type enemy, recorded when a key mother's tribe is defeated; passed to
        /// OnEventSuccessQuest, or Vector3.zero if never set.
        /// </summary>
        private Vector3 keyEnemyPos = Vector3.zero;

        /// <summary>
        /// Also looks up the spawner here, because OnEnable runs before Awake and other components
        /// may need it early.
        /// </summary>
        void OnEnable()
        {
            if (playerSpawner == null)
            {
                playerSpawner = FindObjectOfType<PlayerSpawner>();
            }
        }

        protected void Awake()
        {
            if (playerSpawner == null)
            {
                playerSpawner = FindObjectOfType<PlayerSpawner>();
            }

            // Quest level follows the player's round count only when the game core is ready, as
            // when the scene is played directly.
            if (GameCore.IsInitialized)
                this.questLevel = Player.Instance.PlayRounds;

            Core.isQuitting = false;

            // Loads the HUD on top only when this quest scene is the only one loaded, so an
            // already loaded HUD is not loaded twice.
            if (SceneManager.sceneCount == 1)
            {
                SceneManager.LoadScene("HUD_TypeDefault", LoadSceneMode.Additive);
            }

            // Snapshot taken once; objects tagged later are not included.
            worldColliders = new List<GameObject>(GameObject.FindGameObjectsWithTag("Navigation"));

            recorder = new QuestRecorder(this);

            Application.targetFrameRate = 60;

            ResourcesMgr.UnLoadAll();

            // The GameManager tag is asserted because this object is expected to carry it.
            GameCore.Assert(this, CompareTag("GameManager"), "tag == Define.Tag_GameManager");

            Pools.Initialize();

            if (explosivePrefab != null)
            {
                Transform trans_explosive = Instantiate(explosivePrefab);
                if (trans_explosive != null)
                {
                    explosive = trans_explosive.GetComponent<Explosive>();
                    GameCore.Assert(this, explosive != null, "explosive!=null");
                }
                else
                {
                    GameCore.LogError(this, "fail to create explosive");
                }
            }
            else
            {
                GameCore.LogError(this, "explosive prefab is null");
            }

            // Equipment setup. A player with nothing equipped gets a fresh inventory with the
            // spawner's default items put into slots 0 to 6, each slot equipped only if SetItem
            // succeeds, and EXP from the level table for playerLevel. Otherwise the spawner takes
            // the player's equipped items and level.
            Player mPlayer = Player.Instance;
            if (mPlayer != null)
            {
                if (!mPlayer.InvenMgr.IsEquippedItems())
                {
                    mPlayer.InvenMgr.InitInventory();

                    mPlayer.EXP = SystemDataMgr.Instance.PlayerMgr.Find(this.playerLevel).Start_Exp;

                    if (mPlayer.InvenMgr.SetItem(0, playerSpawner.weapon, 1))
                        mPlayer.InvenMgr.EquipItem(0);

                    if (mPlayer.InvenMgr.SetItem(1, playerSpawner.upper, 1))
                        mPlayer.InvenMgr.EquipItem(1);

                    if (mPlayer.InvenMgr.SetItem(2, playerSpawner.lower, 1))
                        mPlayer.InvenMgr.EquipItem(2);

                    if (mPlayer.InvenMgr.SetItem(3, playerSpawner.head, 1))
                        mPlayer.InvenMgr.EquipItem(3);

                    if (mPlayer.InvenMgr.SetItem(4, playerSpawner.gloves, 1))
                        mPlayer.InvenMgr.EquipItem(4);

                    if (mPlayer.InvenMgr.SetItem(5, playerSpawner.boots, 1))
                        mPlayer.InvenMgr.EquipItem(5);

                    if (mPlayer.InvenMgr.SetItem(6, playerSpawner.cape, 1))
                        mPlayer.InvenMgr.EquipItem(6);
                }
                else
                {
                    playerLevel = mPlayer.Level;
                    playerSpawner.SetItems(mPlayer.InvenMgr.GetEquippedItems());
                }

                playerSpawner.SetLevel(playerLevel);
            }

            // Flocks are switched off for loading and switched back on by Beloud in StartQuest.
            flocks = FindObjectsOfType(typeof(FlockController)) as FlockController[];
            Bequiet();

            // Each cutscene is prepared once and then hidden. Its actors keep animating when
            // off-camera, and its renderers get the monster tint when lighting is on. A child
            // named "Player" gets a SetPlayerToActor bound to this manager. FxPro effects are
            // removed or reduced to the debug-flagged features, and fog is removed when fog is
            // off.
            foreach (WellFired.USSequencer sc in cutScenes)
            {
                if (sc != null)
                {
                    Animator[] anims = sc.GetComponentsInChildren<Animator>();
                    foreach (Animator an in anims)
                    {
                        // culling mode를 always animate로 설정
                        an.cullingMode = AnimatorCullingMode.AlwaysAnimate;
                    }

                    if (GameCore.UseLight)
                    {
                        Renderer[] rds = sc.GetComponentsInChildren<Renderer>();
                        foreach (var rd in rds)
                        {
                            if (rd.material.HasProperty("_Color"))
                            {
                                rd.material.SetColor("_Color", monsterMaterial.mainColor);
                            }
                        }
                    }

                    if (playerSpawner != null)
                    {
                        Transform player_trans = sc.transform.FindRecursively("Player");
                        if (player_trans != null)
                        {
                            SetPlayerToActor setPlayer = player_trans.gameObject.GetComponent<SetPlayerToActor>();
                            if (setPlayer == null)
                            {
                                setPlayer = player_trans.gameObject.AddComponent<SetPlayerToActor>();
                            }
                            if (setPlayer != null)
                            {
                                setPlayer.Init(this);
                            }
                        }
                    }

                    // The true argument includes inactive children, so effects under hidden
                    // objects are handled too.
                    FxPro[] fxpros = sc.GetComponentsInChildren<FxPro>(true);
                    foreach (var fx in fxpros)
                    {
                        if (!GameCore.UseBloom)
                        {
                            Destroy(fx);
                        }
                        else
                        {
                            if (!GameCore.m_bDebugFx1)
                                fx.BloomEnabled = false;
                            if (!GameCore.m_bDebugFx2)
                                fx.DOFEnabled = false;
                            if (!GameCore.m_bDebugFx3)
                                fx.FilmGrainIntensity = 0.0f;
                            if (!GameCore.m_bDebugFx4)
                                fx.ColorEffectsEnabled = false; ;
                        }
                    }
                    if (!GameCore.UseFog)
                    {
                        DynamicFogAndMist.DynamicFog[] dynamicfogs = sc.GetComponentsInChildren<DynamicFogAndMist.DynamicFog>(true);
                        foreach (var df in dynamicfogs)
                        {
                            Destroy(df);
                        }
                    }
                    // Hidden until StartCutScene activates it.
                    sc.gameObject.SetActive(false);
                }
            }

            // With lighting off, every Light in the scene is disabled, not just those under
            // cutscenes.
            if (!GameCore.UseLight)
            {
                Light[] lights = FindObjectsOfType<Light>();
                for(int cnt = 0, lightlen = lights.Length; cnt < lightlen; ++cnt)
                {
                    lights[cnt].enabled = false;
                }
            }

            if (!GameCore.UseShadow)
            {
                Sunshine ss = FindObjectOfType(typeof(Sunshine)) as Sunshine;
                if (ss != null)
                {
                    Destroy(ss.gameObject);
                }
            }

            // Only the High graphics level gets a particle collision raycast budget of 32. Every
            // other level gets 0.
            switch (GameCore.Graphics_Level)
            {
                case GameCore.GraphicsLevel.High:
                    QualitySettings.particleRaycastBudget = 32;
                    break;
                default:
                    QualitySettings.particleRaycastBudget = 0;
                    break;
            }

            // Runs after the spawner lookup and scene setup above, because InitSpawner needs the
            // spawner and the main camera.
            CreateQuest();

            System.GC.Collect();
            // The quest then waits in WaitStart until OnStartPlay switches it to Play.
            curProcess = GameProcess.WaitStart;
        }

        /// <summary>
        /// Mecanim event data gathered through AddMecanimEventData during quest creation; passed on
        /// and cleared by CreateQuest.
        /// </summary>
        protected List<MecanimEventData> eventDataSources = new List<MecanimEventData>();

        /// <summary>
        /// Runs the spawner setup, then hands all collected Mecanim event data to
        /// MecanimEventManager at once. The assertion expects at least one source to have been
        /// added during InitQuest. The list is cleared so OnDestroy and later calls start empty.
        /// </summary>
        protected void CreateQuest()
        {
            InitQuest();

            GameCore.Assert(this, eventDataSources.Count > 0, "eventDataSources.Count > 0");
            MecanimEventManager.SetEventDataSource(eventDataSources.ToArray());
            eventDataSources.Clear();
        }

        /// <summary>
        /// StartQuest runs before the volume is set and the default track starts.
        /// </summary>
        protected void Start()
        {
            StartQuest();

            Util.SetVolume();
            PlayBGM(this, defaultBGM.audio_id,defaultBGM.priority);
        }

        /// <summary>
        /// Reactivates the flocks hidden in Awake, plays the spawner's start animation and reports
        /// the quest start with its index and level.
        /// </summary>
        protected void StartQuest()
        {
            Beloud();

            GameCore.LogDebug("OnStartNormalQuest");

            this.playerSpawner.PlayStartAnimation();

            GameCore.Send_StartQuest(questIndex, questLevel);
        }

        protected void InitQuest()
        {
            InitSpawner();
        }

        /// <summary>
        /// Coroutine that holds WaitEnd for one second of scaled time before finishing. A pause
        /// with time scale 0 therefore delays the success.
        /// </summary>
        protected IEnumerator SuccessQuest()
        {
            GameCore.LogDebug("Success NormalQuest");
            curProcess = GameProcess.WaitEnd;
            yield return new WaitForSeconds(1f);
            OnSuccessNormalQuest();
        }

        protected void OnSuccessNormalQuest()
        {
            GameCore.LogDebug("OnSuccessNormalQuest");
            OnEndQuest();
        }

        /// <summary>
        /// Copy of recovery made by SaveLastRecovery.
        /// </summary>
        private int lastRecovery = 0;

        /// <summary>
        /// Adds a source only once. For example, two spawners sharing one asset add a single entry.
        /// </summary>
        public void AddMecanimEventData(MecanimEventData event_data)
        {
            if (!eventDataSources.Contains(event_data))
            {
                eventDataSources.Add(event_data);
            }
        }

        /// <summary>
        /// Switches the quest from WaitStart to Play. Before that it shows the starting tutorial
        /// tip and, if a destination is set, the path indicator.
        /// </summary>
        public void OnStartPlay()
        {
            ShowTip("Tutorial_Text_005", true);
            if(destination != null)
            {
                ShowMeTheWay(destination);
            }

            curProcess = GameProcess.Play;
        }

        /// <summary>
        /// Spawns through the spawner and registers the player. It records the spawner's cached
        /// position and rotation as the respawn point. The uid argument is not read. Returns null,
        /// after logging, if there is no spawner, no object or no PlayerController.
        /// </summary>
        public PlayerController SpawnPlayer(int uid)
        {
            if (playerSpawner != null)
            {
                GameObject player = playerSpawner.Spawn();
                if (player != null)
                {
                    PlayerController cp = player.GetComponent<PlayerController>();
                    if (cp != null)
                    {
                        RegisterPlayer(cp);

                        SetRespawnPoint(playerSpawner.CachedTransform.position, playerSpawner.CachedTransform.rotation);
                        return cp;
                    }
                }
            }

            GameCore.LogError(this, "fail to spawn player");
            return null;
        }

        protected void OnDestroy()
        {
            //destroy 하면 gamemgr 프리팹이 저장되면서 참조된 프리팹이 destroy 되어 버림.
            explosivePrefab = null;
            indicatorPrefab = null;

            // The FragmentPool and Core singleton objects are destroyed immediately with the
            // scene. The static pools, Mecanim event data and game data are cleared too, so a
            // reload starts fresh.
            if (FragmentPool.Instance != null)
            {
                DestroyImmediate(FragmentPool.Instance.gameObject);
            }

            if (Core.Instance != null)
            {
                DestroyImmediate(Core.Instance.gameObject);
            }

            eventDataSources.Clear();
            DropItem.ClearPool();
            Pools.Destroy();
            MecanimEventManager.OnLevelLoaded();
            SystemDataMgr.Instance.ClearGameData();
        }

        /// <summary>
        /// Pauses only from None or Play. During a cutscene it logs but changes neither the time
        /// scale nor the state.
        /// </summary>
        public void Pause()
        {
            if (curProcess != GameProcess.None && curProcess != GameProcess.Play)
                return;

            GameCore.LogDebug("PauseQuest");

            if (curCutScene == null)
            {
                Time.timeScale = 0.0f;
                curProcess = GameProcess.Pause;
            }
        }

        /// <summary>
        /// Returns to Play if any key mother is left, otherwise to WaitEnd. For example, with 0
        /// mothers left it resumes into WaitEnd and the time scale goes back to 1.
        /// </summary>
        public void Resume()
        {
            // Only a paused quest resumes; WaitStart and End, which Pause refuses, stay as they are.
            if (curProcess != GameProcess.Pause)
                return;

            GameCore.LogDebug("ResumeQuest");

            if (curCutScene == null)
            {
                Time.timeScale = 1.0f;
                if (key_mothers.Count != 0)
                {
                    curProcess = GameProcess.Play;
                }
                else
                {
                    curProcess = GameProcess.WaitEnd;
                }
            }
        }

        /// <summary>
        /// After the quest reaches WaitEnd or End, a new enemy is despawned at once instead of
        /// registered. A duplicate registration only logs a warning.
        /// </summary>
        public void RegisterEnemy(MonsterController enemy)
        {
            if (curProcess == GameProcess.WaitEnd || curProcess == GameProcess.End)
            {
                enemy.OnDespawned();
                return;
            }

            if (!enemies.Contains(enemy))
            {
                enemies.Add(enemy);
            }
            else
            {
                GameCore.LogWarning(this, "already registered enemy name " + enemy.name);
            }
        }

        public void RemoveEnemy(MonsterController enemy)
        {
            if (enemies.Contains(enemy))
            {
                enemies.Remove(enemy);
            }
        }

        /// <summary>
        /// Registers silently, ignoring duplicates. SpawnPlayer calls this for the local player.
        /// </summary>
        public void RegisterPlayer(MoveController player)
        {
            if (!players.Contains(player))
            {
                players.Add(player);
            }
        }

        public void RemovePlayer(MoveController player)
        {
            if (players.Contains(player))
            {
                players.Remove(player);
            }
        }
        /// <summary>
        /// A duplicate registration logs an error and leaves the list unchanged.
        /// </summary>
        public void RegisterKeyMother(Mother mother)
        {
            if (!key_mothers.Contains(mother))
            {
                key_mothers.Add(mother);
            }
            else
            {
                GameCore.LogError(this, "already registered mother name " + mother.name);
            }
        }

        /// <summary>
        /// Removes the mother and moves to WaitEnd when none remain. If no remaining mother shares
        /// its tribe, every enemy of that tribe gets OnPlayerSuccess. For example, with mothers A
        /// and B of tribe 1 and C of tribe 2, removing A leaves B, so tribe 1 is not yet defeated.
        /// </summary>
        public void KeyMotherDie(Mother mother)
        {
            if (key_mothers.Contains(mother))
            {
                key_mothers.Remove(mother);
                if (key_mothers.Count == 0)
                {
                    curProcess = GameProcess.WaitEnd;
                }
                //보스 종류가 남은 종족이 있는 지 체크해서 없으먼 해당 종족으 ㅣ패배 모션을 한다.
                bool tribe_defeated = true;

                for (int cnt = key_mothers.Count, i = 0; i < cnt; ++i)
                {
                    Mother key_mother = key_mothers[i];
                    if (key_mother.Tribe == mother.Tribe)
                    {
                        tribe_defeated = false;
                    }
                }

                if (tribe_defeated)
                {
                    for (int cnt = enemies.Count, i = 0; i < cnt; ++i)
                    {
                        MonsterController enemy = enemies[i];
                        if(mother.Tribe == enemy.Tribe)
                        {
                            enemy.OnPlayerSuccess();
                        } 
                        // For a key mother, every boss enemy is checked, not only those of its
                        // tribe. The last boss or boss comrade in the list sets keyEnemyPos.
                        if (mother.is_key)
                        {
                            if (enemy is BossController)
                            {
                                keyEnemyPos = enemy.CachedTransform.position;
                            }
                            var anotherBoss = enemy as ComradeController;
                            if (anotherBoss != null && anotherBoss.IsBoss == true)
                            {
                                keyEnemyPos = enemy.CachedTransform.position;
                            }
                        }

                    }
                }
            }
            else
            {
                GameCore.LogError(this, "not registered mother name " + mother.name);
            }
        }

        /// <summary>
        /// Succeeds only when no key mother remains; otherwise the call does nothing.
        /// </summary>
        public void KeyMotherEnd()
        {
            if (key_mothers.Count == 0)
            {
                GameCore.LogDebug(this, "End key mother");
                OnKeyMotherEnd();
            }
        }

        /// <summary>
        /// Starts the one-second SuccessQuest coroutine, which ends in OnEndQuest.
        /// </summary>
        protected void OnKeyMotherEnd()
        {
            curProcess = GameProcess.WaitEnd;
            StartCoroutine(SuccessQuest());
        }

        /// <summary>
        /// Shows the success tip and plays the success track. Then it raises OnEventSuccessQuest
        /// with keyEnemyPos and reports success with the accumulated play time.
        /// </summary>
        protected void OnEndQuest()
        {
            this.ShowTip("Tutorial_Text_060");
            PlayBGM(this, successBGM.audio_id, successBGM.priority);
            OnEventSuccessQuest(keyEnemyPos);
            GameCore.Send_SuccessQuest(questIndex, questLevel, play_time);
        }

        /// <summary>
        /// Marks the quest End, after which new enemies are despawned on registration, and notifies
        /// every registered player.
        /// </summary>
        public void OnSuccess()
        {
            curProcess = GameProcess.End;
            for (int cnt = players.Count, i = 0; i < cnt; ++i)
            {
                MoveController cm = players[i];
                cm.OnPlayerSuccess();
            }
        }

        /// <summary>
        /// True reloads the current flow at build scene 0. False advances curQuestIndex first.
        /// </summary>
        public void ExitQuest(bool is_ok = false)
        {
            if (is_ok)
            {
                OnRetryQuest();
            }
            else
            {
                OnNextQuest();
            }
        }

        protected void OnRetryQuest()
        {
            GameCore.LogDebug("OnRetryQuest");
            SceneManager.LoadScene(0);
        }

        /// <summary>
        /// Advances only while curQuestIndex is below the build scene count. For example, with 5
        /// scenes and index 4 it becomes 5 and reloads scene 0; at 5 it only logs.
        /// </summary>
        void OnNextQuest()
        {
            GameCore.LogDebug("OnNextQuest");
            
            if (SceneManager.sceneCountInBuildSettings > curQuestIndex)
            {
                ++curQuestIndex;
                SceneManager.LoadScene(0);
            }
            else
            {
                GameCore.LogDebug("LastQuest");
            }
        }

        /// <summary>
        /// Setting the flag makes IsSuspend true at once. EndPlayerDie, which asserts this flag,
        /// must come after this call.
        /// </summary>
        public void OnPlayerDie()
        {
            this.playerDie = true;
            PlayBGM(this, failBGM.audio_id, failBGM.priority);
        }

        /// <summary>
        /// Records the death and raises the revive request event. Then it reports the death with
        /// the quest index and level.
        /// </summary>
        public void EndPlayerDie()
        {
            GameCore.Assert(this, playerDie == true, "playerDie == true");

            if (recorder != null)
            {
                recorder.OnPlayerDie();
            }

            if (OnEventReviveRequest != null)
            {
                OnEventReviveRequest();
            }

            GameCore.Send_PlayerDie(questIndex, questLevel);
        }

        /// <summary>
        /// Clears the death flag and stops the fail track. It spawns a new player from the
        /// spawner's current transform, which MovePlayerSpanwerToRespawnPoint may have moved. Then
        /// it records the revive and raises the completion event.
        /// </summary>
        public void RevivePlayer()
        {
            ShowTip("UPGRADETIP");
            this.playerDie = false;

            StopBGM(this, failBGM.audio_id);

            if (playerSpawner != null)
            {
                playerSpawner.Spawn();
            }

            recorder.OnPlayerRevive();

            if(OnEventReviveComplete != null)
            {
                OnEventReviveComplete();
            }

            GameCore.Send_PlayerRevive(questIndex, questLevel);
        }

        /// <summary>
        /// The actor and priority are passed to BGMMgr unchanged; StopBGM is called with the same
        /// actor and id.
        /// </summary>
        public void PlayBGM(UnityEngine.Object actor, string audio_id, int priority)
        {
            if (bgmMgr != null)
            {
                bgmMgr.PlayBGM(actor, audio_id, priority);
                GameCore.LogDebug("PlayBGM " + audio_id);
            }
        }

        public void StopBGM(UnityEngine.Object actor, string audio_id)
        {
            if (bgmMgr != null)
            {
                bgmMgr.StopBGM(actor, audio_id);
                GameCore.LogDebug("StopBGM " + audio_id);
            }
        }

        /// <summary>
        /// Notifies the local player if there is one. Then it records the drops and raises
        /// OnEventPickupItem with the same array.
        /// </summary>
        public void PickUp(DropData[] drop_item)
        {
            if (localPlayer != null)
            {
                localPlayer.OnPickupItem();
            }

            recorder.PickupDropItems(drop_item);
            if (OnEventPickupItem != null)
            {
                OnEventPickupItem(drop_item);
            }
        }

        //part break
        public void OnShowBreakablePart(MoveController from, Picker picker)
        {
            OnEventShowBreakablePart(from, picker);
        }

        public void OnPart_Hold()
        {

        }
        
        //groggy on
        public void OnMakeGroggy(MoveController from)
        {
            if (from is ComradeController)
            {
                ShowTip("Tutorial_Text_070");
            }
            else if (from is BossController)
            {
                ShowTip("Tutorial_Text_065");
            }
        }

        //groggy off
        public void OnReleaseGroggy(MoveController from)
        {
            if (OnEventReleaseGroggy != null)
            {
                OnEventReleaseGroggy(from);
            }
        }

        public void OnBossDie()
        {

        }

        public void OnBossEnd()
        {

        }

        /// <summary>
        /// Refuses while a cutscene plays or when the index is past the array's end. Otherwise it
        /// pauses the music, hides the flocks and tells the local player. The cutscene is then
        /// played from time 0. Both the finished and stopped callbacks lead to OnEndCutScene.
        /// </summary>
        virtual public bool StartCutScene(int index, System.Action receiver)
        {
            if (curCutScene != null)
            {
                GameCore.LogError("cut scene is playing");
                return false;
            }

            if (index >= cutScenes.Length)
            {
                return false;
            }

            WellFired.USSequencer cut_scene = cutScenes[index];
            if (cut_scene != null)
            {
                bgmMgr.PauseBGM(0.0f);
                Bequiet();

                localPlayer.OnStartCutScene();

                endCutsceneReceiver = receiver;

                cut_scene.gameObject.SetActive(true);
                cut_scene.PlaybackFinished = OnEndCutScene;
                cut_scene.PlaybackStopped = OnEndCutScene;
                cut_scene.ResetCachedData();
                cut_scene.SetPlaybackTime(0.0f);
                cut_scene.Play();

                curCutScene = cut_scene;
                GameCore.LogDebug("StartCutScene");

                return true;
            }

            GameCore.LogError(this, "cut scene is null " + index);
            return false;
        }

        /// <summary>
        /// Stopping raises PlaybackStopped, so a skipped cutscene ends through OnEndCutScene like a
        /// finished one.
        /// </summary>
        public void SkipCutScene()
        {
            if (curCutScene == null)
            {
                return;
            }

            GameCore.LogDebug("SkipCutScene");
            curCutScene.Stop();
        }

        /// <summary>
        /// Reverses StartCutScene: resumes the music over 0.5 seconds and shows the flocks. The
        /// start and end cutscenes are destroyed with their FxPro effects. Any other cutscene is
        /// only hidden and can play again.
        /// </summary>
        protected void OnEndCutScene(WellFired.USSequencer cut_scene)
        {
            if (curCutScene == null)
            {
                GameCore.LogError("cut scene is not playing");
                return;
            }
            GameCore.Assert(this, cut_scene == curCutScene, "cut_scene == curCutScene");

            bgmMgr.ResumeBGM(0.5f);
            Beloud();

            if ((startCutSceneIndex != -1 && curCutScene == cutScenes[startCutSceneIndex])
            || (endCutSceneIndex != -1 && curCutScene == cutScenes[endCutSceneIndex]))
            {
                FxPro[] fxpros = curCutScene.GetComponentsInChildren<FxPro>(true);
                foreach (var fx in fxpros)
                {
                    Destroy(fx);
                }

                Destroy(curCutScene.gameObject);
            }
            else
            {
                curCutScene.gameObject.SetActive(false);
            }

            // Cleared before the receiver runs, so a StartCutScene called from the receiver is not
            // refused as overlapping.
            curCutScene = null;

            localPlayer.OnEndCutScene();

            if (endCutsceneReceiver != null)
            {
                endCutsceneReceiver();
                endCutsceneReceiver = null;
            }

            GameCore.LogDebug("EndCutScene");
        }

        void Bequiet()
        {
            if(flocks != null)
            {
                foreach(FlockController fc in flocks)
                {
                    fc.gameObject.SetActive(false);
                }
            }
        }

        void Beloud()
        {
            if (flocks != null)
            {
                foreach (FlockController fc in flocks)
                {
                    fc.gameObject.SetActive(true);
                }
            }
        }

        /// <summary>
        /// Sets or clears collision between the given collider and each collider on the tagged
        /// world objects. Objects destroyed since Awake, and objects without a collider, are
        /// skipped.
        /// </summary>
        public void IgnoreWorldCollision(Collider collider1, bool ignore)
        {
            if (worldColliders == null)
            {
                return;
            }

            for (int cnt = 0; cnt < worldColliders.Count; ++cnt)
            {
                GameObject obj = worldColliders[cnt];
                if (obj != null)
                {
                    Collider col = obj.GetComponent<Collider>();
                    if (col != null)
                    {
                        Physics.IgnoreCollision(collider1, col, ignore);
                    }
                }
            }
        }

        protected void Update()
        {
            UpdateCheckTime();
        }

        /// <summary>
        /// Adds time only in Play. Time.deltaTime follows the time scale, so a paused game would
        /// add nothing anyway. The recorder gets the same total.
        /// </summary>
        void UpdateCheckTime()
        {
            if (curProcess != GameProcess.Play)
                return;

            play_time += Time.deltaTime;
            recorder.PlaySecond = play_time;
        }

        Spawner[] spawners = null;
        public Spawner[] Spawners { get { return spawners; } }

        /// <summary>
        /// Initializes every Spawner in the scene, then spawns the local player and attaches the
        /// main camera's CameraMan to it. Each failure logs an error without stopping.
        /// </summary>
        protected void InitSpawner()
        {
            spawners = FindObjectsOfType(typeof(Spawner)) as Spawner[];
            for (int cnt = spawners.Length, i = 0; i < cnt; ++i)
            {
                Spawner spawner = spawners[i];
                spawner.Init();
            }
            localPlayer = SpawnPlayer(0);
            if (localPlayer != null)
            {
                CameraMan cm = Camera.main.GetComponent<CameraMan>();
                if (cm != null)
                {
                    localPlayer.SetCameraMan(cm);
                }
                else
                {
                    GameCore.LogError(this, "cant find camera man");
                }
            }
            else
            {
                GameCore.LogError(this, "fail to create local player");
            }
        }

        /// <summary>
        /// Does nothing without a destination or local player, or while an indicator is already
        /// flying. It also does nothing while any registered enemy has a target. Only a complete
        /// navmesh path on the Walkable area with more than one corner is used. Every point is
        /// lifted 3 units above the ground.
        /// </summary>
        public void ShowMeTheWay(Transform destination)
        {
            if(destination == null)
            {
                return;
            }
            if(localPlayer == null)
            {
                return;
            }
            if(toDestinationPath != null)
            {
                return;
            }

            foreach(var controller in enemies)
            {
                if(controller.TargetController != null)
                {
                    GameCore.LogDebug(this, "ignore show me the way because player is targeted by " + controller.name);
                    return;
                }
            }

            Vector3 start = this.localPlayer.CachedTransform.position;
            Vector3 end = destination.position;

            NavMeshPath navMeshPath = new NavMeshPath();
            // NavMesh.CalculatePath takes a bit mask, so the area index is turned into its bit.
            int walkAbleAreaMask = 1 << NavMesh.GetAreaFromName("Walkable");
            if (NavMesh.CalculatePath(start, end, walkAbleAreaMask, navMeshPath) && navMeshPath.status == NavMeshPathStatus.PathComplete && navMeshPath.corners.Length > 1)
            {
                toDestinationPath = new List<Vector3>();

                Vector3 p = this.localPlayer.CachedTransform.position;
                p.y += 3f;
                toDestinationPath.Add(p);
                for (int i = 0; i < navMeshPath.corners.Length; i++)
                {
                    p = navMeshPath.corners[i];
                    p.y += 3f;
                    toDestinationPath.Add(p);
                }

                ShowIndicator();
            }
        }

        /// <summary>
        /// Spawns the indicator 3 units above the player and moves it along the stored points with
        /// LeanTween's spline at speed 20. When it arrives, the indicator is destroyed and
        /// EndIndicator clears the path.
        /// </summary>
        void ShowIndicator()
        {
            if(indicatorPrefab == null)
            {
                GameCore.LogWarning(this, "indicator prefab is null");
                return;
            }

            GameObject indicator = Instantiate(indicatorPrefab, Vector3.zero, Quaternion.identity);
            if(indicator != null)
            {
                Vector3 pos = this.localPlayer.CachedTransform.position;
                pos.y += 3f;
                indicator.transform.position = pos;

                // The spline needs at least four points. The last point is copied, each copy
                // raised 0.1, until there are four. For example, two corners give three points, so
                // one copy is added.
                Vector3 last = this.toDestinationPath[this.toDestinationPath.Count - 1];
                while(toDestinationPath.Count < 4)
                {
                    last.y += 0.1f;
                    toDestinationPath.Add(last);
                }
                
                LTDescr descr = LeanTween.moveSpline(indicator, toDestinationPath.ToArray(), 20);
                descr.speed = 20;
                descr.setOnComplete(() => { Destroy(indicator); EndIndicator(); });
                GameCore.LogDebug(this, "ShowIndicator " + Time.time);
            }
            else
            {
                GameCore.LogError(this, "fail to create indicator");
                return;
            }
            
        }

        /// <summary>
        /// Clearing the path lets the next ShowMeTheWay call run.
        /// </summary>
        void EndIndicator()
        {
            toDestinationPath = null;
            GameCore.LogDebug(this, "EndIndicator " + Time.time);
        }

        Vector3 respawnPos = Vector3.zero;
        Quaternion respawnRot = Quaternion.identity;

        /// <summary>
        /// Set by SpawnPlayer from the spawner's transform; read by
        /// MovePlayerSpanwerToRespawnPoint.
        /// </summary>
        public void SetRespawnPoint(Vector3 pos, Quaternion rot)
        {
            this.respawnPos = pos;
            this.respawnRot = rot;
        }

        public void SaveLastRecovery()
        {
            this.lastRecovery = recovery;
        }

        public int LoadLastRecovery()
        {
            return this.lastRecovery;
        }

        //부활 위치에 지형이 있다면 지형 위로 위치를 옮김
        public void MovePlayerSpanwerToRespawnPoint()
        {
            if (playerSpawner == null)
            {
                return;
            }

            // Casts down up to 20 units from the respawn point on the "ground" layer. A hit places
            // the spawner 0.1 above the hit point; a miss places it exactly at the respawn point.
            // The rotation is restored either way, and the spawner's cached transform is
            // refreshed.
            Vector3 relativeHeroPosition = respawnPos;

            RaycastHit hit;
            int groundMask = 1 << LayerMask.NameToLayer("ground");
            if (Physics.Raycast(relativeHeroPosition, -Vector3.up, out hit, 20, groundMask))
            {
                Vector3 p = hit.point;
                p.y += 0.1f;
                playerSpawner.transform.position = p;
            }
            else
            {
                playerSpawner.transform.position = respawnPos;
            }
            playerSpawner.transform.rotation = respawnRot;
            playerSpawner.SetCachedTransform();
        }

        /// <summary>
        /// An empty key prints nothing. With tutorial set, the tip prints only for the quest whose
        /// Index is 20001. Otherwise it needs AutoGuide on and the game core initialized. Tips show
        /// at the top in yellow for 5 seconds.
        /// </summary>
        public void ShowTip(string local_key, bool tutorial = false)
        {
            if (local_key == string.Empty)
            {
                return;
            }

            bool can_print = false;

            if(tutorial)
            {
                if (this.questData != null)
                {
                    if(this.questData.Index == 20001)
                    {
                        can_print = true;
                    }
                }
            }
            else
            {
                if(GameCore.AutoGuide && GameCore.IsInitialized)
                {
                    can_print = true;
                }
            }

            if (can_print)
            {
                HudMng.AddTossTextTop(local_key, 5f, Color.yellow, LocalizeType.Contents);
            }
        }

        /// <summary>
        /// Unlike ShowTip, it always prints a non-empty key, at the bottom in white, for the given
        /// number of seconds. An empty key logs a warning.
        /// </summary>
        public void ShowSubtitle(string local_key, float show_time)
        {
            if (local_key == string.Empty)
            {
                GameCore.LogWarning(this, "show subtitle local key is empty");
                return;
            }

            HudMng.AddTossTextBottom(local_key, show_time, Color.white, LocalizeType.Contents, false);
        }
    }
}
