/*
 * Boots the game's scene-wide managers and then drives their per-frame updates. Start publishes
 * each inspector-assigned manager reference through a same-named public static field, initialises
 * the exception handler and Steam, and starts the LoadMain coroutine only when Steam initialises.
 * LoadMain initialises subsystems in a fixed order spread over many frames, publishing a progress
 * message and value as it goes. IS_MAIN_LOADED is set only at the end of that coroutine and gates
 * Update and LateUpdate. Once a scene is loaded, each frame runs shared updates and then either
 * the server or the client branch, while static helpers create, finish, exit and tear down a
 * world.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MainManager : MonoBehaviour
{
    /// <summary>
    /// Text of the current loading step, written only through CreateMsg; in LoadMain it runs from
    /// "Init main..." to "[Finished]".
    /// </summary>
    public static string CURRENT_MAIN_LOAD_MSG = string.Empty;

    /// <summary>
    /// Set true only as LoadMain ends; until then Update and LateUpdate return at once, so no
    /// per-frame manager work runs during loading or after a failed Steam start.
    /// </summary>
    public static bool IS_MAIN_LOADED = false;
    /// <summary>
    /// Loading progress paired with the message; LoadMain raises it from 0.45 to 1, reaching 1 at
    /// the Steam step and keeping it for the final message.
    /// </summary>
    public static float CURRENT_MAIN_LOAD_VALUE = 0f;

    /// <summary>
    /// Each serialized reference below is set in the inspector, and Start copies it into the public
    /// static field of the same type name so other code reaches the managers as MainManager.X;
    /// those statics stay null until Start has run.
    /// </summary>
    [SerializeField] private GameObject prefabPlayer = null;
    /// <summary>
    /// Copied from prefabPlayer in LoadMain rather than in Start, and instantiated by
    /// FinishLoading.
    /// </summary>
    private static GameObject PrefabPlayer = null;
    /// <summary>
    /// The only serialized manager without a static copy; Start calls it directly to initialise
    /// Steam.
    /// </summary>
    [SerializeField] private SteamManager SteamManager = null;
    [SerializeField] private TDemoConverter tDemoConverter = null;
    public static TDemoConverter TDemoConverter = null;
    [SerializeField] private TerrainManager terrainManager = null;
    public static TerrainManager TerrainManager = null;
    [SerializeField] private TerrainZoneManager terrainZoneManager = null;
    public static TerrainZoneManager TerrainZoneManager = null;
    [SerializeField] private TerrainBlockInfoDataBase terrainBlockInfoDataBase = null;
    public static TerrainBlockInfoDataBase TerrainBlockInfoDataBase = null;
    [SerializeField] private AIMainManager aiMainManager = null;
    public static AIMainManager AIMainManager = null;
    [SerializeField] private ItemContainerManager itemContainerManager = null;
    public static ItemContainerManager ItemContainerManager = null;
    [SerializeField] private PoolObjectManager poolObjectManager = null;
    public static PoolObjectManager PoolObjectManager = null;
    [SerializeField] private BuildingManager buildingManager = null;
    public static BuildingManager BuildingManager = null;
    [SerializeField] private CreatureManager creatureManager = null;
    public static CreatureManager CreatureManager = null;
    [SerializeField] private TerrainMapManager terrainMapManager = null;
    public static TerrainMapManager TerrainMapManager = null;
    [SerializeField] private Constants constants = null;
    public static Constants Constants = null;
    [SerializeField] private CMManager cmmManager = null;
    public static CMManager CMManager = null;

    [SerializeField] private ItemDataBase itemDataBase = null;
    public static ItemDataBase ItemDataBase = null;
    [SerializeField] private ItemFoodManager itemFoodManager = null;
    public static ItemFoodManager ItemFoodManager = null;
    [SerializeField] private ItemCreator itemCreator = null;
    public static ItemCreator ItemCreator = null;

    [SerializeField] private UIManager uiManager = null;
    public static UIManager UIManager = null;
    [SerializeField] private VisualisationManager visualisationManager = null;
    public static VisualisationManager VisualisationManager = null;

    [SerializeField] private NetworkMainManager networkMainManager = null;
    public static NetworkMainManager NetworkMainManager = null;
    [SerializeField] private WeatherManager weatherManager = null;
    public static WeatherManager WeatherManager = null;

    [SerializeField] private MainInputManager mainInputManager = null;
    public static MainInputManager MainInputManager = null;
    [SerializeField] private NpcManager npcManager = null;
    public static NpcManager NpcManager = null;
    [SerializeField] private NpcJobManager npcJobManager = null;
    public static NpcJobManager NpcJobManager = null;
    [SerializeField] private ModeChangeManager modeChangeManager = null;
    public static ModeChangeManager ModeChangeManager = null;
    [SerializeField] private MoodIndicationManager moodIndicationManager = null;
    public static MoodIndicationManager MoodIndicationManager = null;
    [SerializeField] private MainCamera mainCamera = null;
    public static MainCamera MainCamera = null;
    [SerializeField] private PassPortImageCamera passPortImageCamera = null;
    public static PassPortImageCamera PassPortImageCamera = null;

    [SerializeField] private ScienceManager scienceManager = null;
    public static ScienceManager ScienceManager = null;
    [SerializeField] private NpcAttributeManager npcSkillManager = null;
    public static NpcAttributeManager NpcSkillManager = null;

    [SerializeField] private ScreenShotCam screenShotCam = null;
    public static ScreenShotCam ScreenShotCam = null;
    [SerializeField] private DebugManagerVisualisation debugManager = null;
    public static DebugManagerVisualisation DebugManager = null;
    [SerializeField] private AudioManager audioManager = null;
    public static AudioManager AudioManager = null;

    [SerializeField] private FireManager fireManager = null;
    public static FireManager FireManager = null;
    [SerializeField] private EnvironmentManager environmentManager = null;
    public static EnvironmentManager EnvironmentManager = null;
    [SerializeField] private EnvironmentEventManager environmentEventManager = null;
    public static EnvironmentEventManager EnvironmentEventManager = null;

    [SerializeField] private ExceptionHandler exceptionHandler = null;
    public static ExceptionHandler ExceptionHandler = null;

    /// <summary>
    /// Set by FinishLoading when the player is instantiated, or by LinkMainPlayer; DestroyWorld
    /// destroys its GameObject when it is not null.
    /// </summary>
    public static Player MainPlayer = null;

    /// <summary>
    /// Counter shown in the "Load last parts" messages; each message post-increments it, so the
    /// first reads "[0/15]" and the fourteenth "[13/15]".
    /// </summary>
    private int currentLastParts = 0;
    private int maxLastParts = 15;

    /// <summary>
    /// Publishes the manager references, then boots the exception handler and Steam; loading
    /// continues only when Steam reports it is initialised.
    /// </summary>
    private void Start()
    {
        //SELF
        MainManager.TDemoConverter = this.tDemoConverter;
        // The static copies are filled before any Init call below, because ExceptionHandler is
        // reached through its static field and LoadMain reads many of the others the same way.
        MainManager.TerrainManager = this.terrainManager;
        MainManager.TerrainZoneManager = this.terrainZoneManager;
        MainManager.TerrainBlockInfoDataBase = this.terrainBlockInfoDataBase;
        MainManager.AIMainManager = this.aiMainManager;
        MainManager.ItemContainerManager = this.itemContainerManager;
        MainManager.PoolObjectManager = this.poolObjectManager;
        MainManager.BuildingManager = this.buildingManager;
        MainManager.CreatureManager = this.creatureManager;
        MainManager.TerrainMapManager = this.terrainMapManager;
        MainManager.Constants = this.constants;
        MainManager.CMManager = this.cmmManager;
        MainManager.ItemDataBase = this.itemDataBase;
        MainManager.ItemFoodManager = this.itemFoodManager;
        MainManager.ItemCreator = this.itemCreator;
        MainManager.UIManager = this.uiManager;
        MainManager.VisualisationManager = this.visualisationManager;
        MainManager.NetworkMainManager = this.networkMainManager;
        MainManager.WeatherManager = this.weatherManager;
        MainManager.MainInputManager = this.mainInputManager;
        MainManager.NpcManager = this.npcManager;
        MainManager.NpcJobManager = this.npcJobManager;
        MainManager.ModeChangeManager = this.modeChangeManager;
        MainManager.MainCamera = this.mainCamera;
        MainManager.PassPortImageCamera = this.passPortImageCamera;
        MainManager.ScienceManager = this.scienceManager;
        MainManager.NpcSkillManager = this.npcSkillManager;
        MainManager.ScreenShotCam = this.screenShotCam;
        MainManager.DebugManager = this.debugManager;
        MainManager.AudioManager = this.audioManager;
        MainManager.MoodIndicationManager = this.moodIndicationManager;
        MainManager.ExceptionHandler = this.exceptionHandler;
        MainManager.FireManager = this.fireManager;
        MainManager.EnvironmentManager = this.environmentManager;
        MainManager.EnvironmentEventManager = this.environmentEventManager;
        //INIT
        MainManager.ExceptionHandler.Init(); //ALWAYS ON TOP
        // Steam is started through the serialized instance; global:: makes the check read
        // Initialized on the SteamManager type rather than on the same-named field.
        this.SteamManager.InitSteamManager();
        if (global::SteamManager.Initialized == false)
        {
            // On Steam failure the flag is raised for StartManager and Start returns without
            // starting LoadMain, so IS_MAIN_LOADED stays false and every per-frame update here is
            // skipped.
            StartManager.IS_NOT_STEAM_INIT = true;
            return;
        }
        this.StartCoroutine(this.LoadMain());
    }

    /// <summary>
    /// Publishes a loading message and value, then yields once; a coroutine that yields this
    /// enumerator runs it nested, so the caller resumes a frame later and the new values can be
    /// displayed in between.
    /// </summary>
    public static IEnumerator CreateMsg(string msg, float value)
    {
        MainManager.CURRENT_MAIN_LOAD_MSG = msg;
        MainManager.CURRENT_MAIN_LOAD_VALUE = value;
        yield return null;
    }

    /// <summary>
    /// Calls run strictly in this order, each finishing before the next; the bare yield return null
    /// steps hand control back to Unity for a frame, spreading the work so the progress values keep
    /// being published.
    /// </summary>
    public IEnumerator LoadMain()
    {
        yield return CreateMsg("Init main...", 0.45f);

        TerrainBlock.ResizeTerrainBlockUVS();
        TerrainGrassManager.Init();
        yield return null;
        SaveAndLoadManager.CreateAccountPaths();
        SaveAndLoadManager.Init();
        yield return null;

        AIEventTriggerManager.InitAll();
        ItemLoader.LoadInit();
        yield return null;
        // Must be set before any FinishLoading call, which instantiates this prefab.
        MainManager.PrefabPlayer = this.prefabPlayer;
        NTTimeManager.Init();
        yield return null;

        yield return CreateMsg("Load language files..", 0.5f);
        LanguageManager.Init();
        TKeySpriteDecoder.ReInit();
        yield return MainManager.ItemDataBase.Init();
        MainManager.NpcSkillManager.Init();
        yield return null;

        MainManager.UIManager.UILogPanelScript.Init();
        ItemCreator.Init();
        yield return null;
        MainManager.TerrainMapManager.Init();
        yield return null;
        ScienceManager.Init();
        yield return null;
        LoadAfterManager.Init();
        yield return null;

        yield return CreateMsg("Init UI...", 0.8f);
        UIManager.Init();
        global::UIManager.ResetLanguages();
        // Post-increment: this message shows "[0/15]" and leaves the counter at 1, and each later
        // "Load last parts" message shows the next number.
        yield return CreateMsg("Load last parts [" + currentLastParts++ + "/" + maxLastParts + "]...", 0.8f);
        MainManager.NetworkMainManager.Init();
        yield return null;
        MainManager.PassPortImageCamera.Init();
        yield return null;
        yield return CreateMsg("Load last parts [" + currentLastParts++ + "/" + maxLastParts + "]...", 0.81f);
        MainManager.WeatherManager.Init();
        yield return null;
        yield return CreateMsg("Load last parts [" + currentLastParts++ + "/" + maxLastParts + "]...", 0.82f);
        MainManager.NpcManager.Init();
        yield return null;
        yield return CreateMsg("Load last parts [" + currentLastParts++ + "/" + maxLastParts + "]...", 0.83f);
        NpcMainManager.ReInitNewWorld();
        yield return null;



        // Two progress messages back to back, each taking a frame, move the value from 0.83
        // through 0.86 to 0.88 with no work between them.
        yield return CreateMsg("Load last parts [" + currentLastParts++ + "/" + maxLastParts + "]...", 0.86f);
        yield return CreateMsg("Load last parts [" + currentLastParts++ + "/" + maxLastParts + "]...", 0.88f);
        MainManager.VisualisationManager.Init();
        yield return null;
        UIManager.SetUIMode(global::UIManager.UIMODE.MAIN);
        yield return null;
        yield return CreateMsg("Load last parts [" + currentLastParts++ + "/" + maxLastParts + "]...", 0.9f);
        MainManager.ModeChangeManager.SetCursorNull();
        // Each save and cloud result is yielded before the next call: save infos are formatted,
        // the save manager and then the cloud manager are initialised, and only then is the save
        // start finished.
        yield return SaveAndLoadManager.TryFormatSaveInfosMain();
        yield return null;
        yield return SaveAndLoadManager.InitSaveAndLoadManagerOnStart();
        yield return null;
        yield return STCloudManager.Init();
        yield return null;
        yield return STCloudManager.InitSTCloudManagerOnStart();
        yield return null;
        yield return SaveAndLoadManager.FinishSaveAndLoadManagerOnStart();
        yield return null;
        JobBase.StaticInit();
        yield return null;
        yield return CreateMsg("Load last parts [" + currentLastParts++ + "/" + maxLastParts + "]...", 0.93f);
        TransparentLayerManager.Init();
        yield return null;
        yield return CreateMsg("Load last parts [" + currentLastParts++ + "/" + maxLastParts + "]...", 0.94f);
        TerrainManager.Init();
        yield return null;
        yield return CreateMsg("Load last parts [" + currentLastParts++ + "/" + maxLastParts + "]...", 0.95f);
        MainManager.BuildingManager.Init();
        yield return null;
        yield return CreateMsg("Load last parts [" + currentLastParts++ + "/" + maxLastParts + "]...", 0.96f);
        TerrainZoneManager.Init();
        yield return null;
        yield return CreateMsg("Load last parts [" + currentLastParts++ + "/" + maxLastParts + "]...", 0.97f);
        // global:: selects Init on the AIMainManager type rather than going through the same-named
        // static field; the environment calls below use it the same way.
        global::AIMainManager.Init();
        yield return null;
        RadiationManager.Init();
        FireManager.Init();
        global::EnvironmentManager.Init();
        global::EnvironmentEventManager.Init();
        yield return CreateMsg("Load last parts [" + currentLastParts++ + "/" + maxLastParts + "]...", 0.98f);
        MainManager.PoolObjectManager.Init();
        yield return null;
        MainManager.AudioManager.Init();
        yield return null;
        yield return CreateMsg("Load last parts [" + currentLastParts++ + "/" + maxLastParts + "]...", 0.99f);
        ImpactManager.Init();
        yield return null;
        // Steam start is the last initialisation and brings the value to 1 before the "[Finished]"
        // message.
        yield return CreateMsg("Init Steam...", 1f);
        yield return STMainManager.Init();
        yield return null;
        yield return CreateMsg("[Finished]", 1f);

        // Set only here; since the calls below run in this same coroutine step, Update first sees
        // it true on a later frame, after they have completed.
        MainManager.IS_MAIN_LOADED = true;
        AudioManager.StartBGMusicMainMenu();
        NpcMainManager.Init();
        MainManager.UIManager.InitAfter();
        MainManager.MainCamera.SetAll();
    }

    public static void ReInitExperimental()
    {
        // Forwards to the main panel to refresh the version image and the new-world panel's
        // experimental settings.
        UIManager.UIMainPanelScript.SetVersionImage();
        UIManager.UIMainPanelScript.UINewGamePanelScript.UINewGameWorldPanelScript.ReInitExperimental();
    }

    /// <summary>
    /// Runs only after loading completes; these managers update every frame even before a scene is
    /// loaded, and in-game work follows in UpdateInGame.
    /// </summary>
    public void Update()
    {
        if (MainManager.IS_MAIN_LOADED == false) { return; }
        SaveAndLoadManager.UpdateSaveAndLoadManager();

        NTTimeManager.UpdateNTTimeManager();
        STMainManager.UpdateSTMainManager();
        STClientUpdateManager.UpdateSTClientUpdateManager();
        AudioManager.UpdateAudioManager();

        this.UpdateInGame();
    }

    private void UpdateInGame()
    {
        // Until a scene is loaded nothing in-game runs; after that, shared updates come first,
        // then exactly one of the server or client branches, chosen by NTSettings.IsServer each
        // frame.
        if (NTSettings.IS_SCENE_LOADED == false) { return; }
        this.UpdateBoth();
        if (NTSettings.IsServer())
        {
            this.UpdateServer();
        }
        else
        {
            this.UpdateClient();
        }
    }

    /// <summary>
    /// Host-only updates; item containers, speed interrupts and AI difficulty are updated only
    /// here, with no client counterpart.
    /// </summary>
    private void UpdateServer()
    {
        ItemContainerManager.UpdateItemContainerManagerServer();
        AIMainManager.UpdateAIMainManagerServer();
        RadiationManager.UpdateRadiationManagerServer();
        NTSpeedInterruptManager.UpdateNTSpeedInterrupManagerServer();
        AIDifficultyManager.UpdateAIDifficultyManagerServer();
        FireManager.UpdateFireManagerServer();
        EnvironmentEventManager.UpdateEnvironmentEventManagerServer();
    }

    /// <summary>
    /// Client counterparts of the AI, radiation, fire and environment-event updates.
    /// </summary>
    private void UpdateClient()
    {
        AIMainManager.UpdateAIMainManagerClient();
        RadiationManager.UpdateRadiationManagerClient();
        FireManager.UpdateFireManagerClient();
        EnvironmentEventManager.UpdateEnvironmentEventManagerClient();
    }

    /// <summary>
    /// Runs on server and clients alike, before the role-specific branch; the power manager is
    /// reached through BuildingManager.
    /// </summary>
    private void UpdateBoth()
    {
        StatusManager.UpdateStatusManager();
        MoodManager.UpdateMoodManager();
        BuildingManager.UpdateBuildingManager();
        BuildingManager.BuildPowerManager.UpdateBuildPowerManager();
        WeatherManager.UpdateWeatherManager();
        NpcTraitManager.UpdateNpcTraitManager();
        TerrainManager.UpdateTerrainManager();
        TutorialManager.UpdateTutorialManager();
    }

    private void LateUpdate()
    {
        // Same two gates as Update, main load finished and a scene loaded, with shared work before
        // the server or client branch.
        if (MainManager.IS_MAIN_LOADED == false) { return; }
        this.LateUpdateIngame();
    }

    private void LateUpdateIngame()
    {
        if (NTSettings.IS_SCENE_LOADED == false) { return; }
        this.LateUpdateBoth();
        if (NTSettings.IsServer())
        {
            this.LateUpdateServer();
        }
        else
        {
            this.LateUpdateClient();
        }
    }

    /// <summary>
    /// Server-side late updates for AI and environment; LateUpdateClient mirrors them.
    /// </summary>
    public void LateUpdateServer()
    {
        AIMainManager.LateUpdateAIMainManagerServer();
        EnvironmentManager.LateUpdateEnvironmentManagerServer();
    }

    public void LateUpdateClient()
    {
        AIMainManager.LateUpdateAIMainManagerClient();
        EnvironmentManager.LateUpdateEnvironmentManagerClient();
    }

    public void LateUpdateBoth()
    {
        // Shared late work for science and terrain jobs, run before the role branch.
        ScienceManager.LateUpdateScienceManager();
        TerrainJobManager.LateUpdate();
    }

    //WORLD
    public static void StartCreateWorld()
    {
        // Hands world creation to the network load manager's server protocol.
        NetworkMainManager.NetworkMainLoadManager.StartCreateWorldProtocolServer();
    }

    public static void ForceExitGame()
    {
        // Leaves the game state through the main panel first, then runs the normal world exit.
        MainManager.UIManager.UIMainPanelScript.ForceExitGameFromMainManu();
        MainManager.StartExitWorld();
    }

    //EXIT MAIN
    public static void StartExitWorld()
    {
        // Disconnects the lobby first, then resets the network manager and stops its load work
        // before starting the exit coroutine.
        STNetworkManager.DisconnectLobby(true);
        NetworkMainManager.ResetToNull();
        NetworkMainManager.NetworkMainLoadManager.KillAll();
        NetworkMainManager.NetworkMainLoadManager.StartExitCoroutine();
    }

    //INIT AFTER LOAD/CREATE WORLD
    public static void FinishLoading()
    {
        // Needs PrefabPlayer, which LoadMain assigns; the new instance's Player component becomes
        // MainPlayer and is initialised before the UI switches from the menu panels to GAME mode.
        Player player = GameObject.Instantiate<GameObject>(MainManager.PrefabPlayer).GetComponent<Player>();
        MainManager.MainPlayer = player;
        MainManager.MainPlayer.Init();
        MainManager.UIManager.UIMainPanelScript.ExitAllPanels();
        MainManager.UIManager.UIMainPanelScript.SetGame();
        UIManager.SetUIMode(global::UIManager.UIMODE.GAME);
    }

    public static void InitManagers(int seed)
    {
        // The seed goes only to the weather manager; the power manager is reset without it.
        MainManager.BuildingManager.BuildPowerManager.ReInitManager();
        MainManager.WeatherManager.InitManagerOnStart(seed);
    }

    public static void InitManagersAfter()
    {
        // Resets per-game state once a world is ready: autosave, mood, construction highlighting,
        // and the power display mode set back to WHEN_IN_POWER_MODE with its highlights cleared.
        SaveAndLoadManager.ReInitAutoSave();
        MoodManager.ReInit();
        MainManager.BuildingManager.BuildConstructionManager.SetHighLighted(false);
        Settings.POWERSYSTEM_MODE = Settings.POWERSYSTEMMODE.WHEN_IN_POWER_MODE;
        MainManager.BuildingManager.BuildPowerManager.ResetHighLighted();
    }

    /// <summary>
    /// Tears down world state as a coroutine; most calls return at once, while the four yielded
    /// steps run as nested work that may span frames, so teardown is complete only when this
    /// enumerator ends.
    /// </summary>
    public static IEnumerator DestroyWorld()
    {
        ModeChangeManager.SetModeNull();
        ItemExplorationManager.DestroyAll();
        WeatherManager.DestroyAll();
        NpcManager.DestroyAll();
        ScienceManager.DestroyAll();
        TerrainZoneManager.DestroyAll();
        TerrainNavigationManager.DestroyAll();
        yield return TerrainJobManager.DestroyAll();
        yield return TerrainManager.TerrainBlockVisManager.DestroyAll();
        yield return BuildingManager.DestroyAll();
        yield return VisualisationManager.DestroyAll();
        RadiationManager.DestroyAll();
        FireManager.DestroyAll();
        EnvironmentManager.DestroyAll();
        EnvironmentEventManager.DestroyAll();
        TerrainMeshChunkRecreator.DestroyAll();
        TerrainBlockInfoDataBase.DestroyAll();
        PoolObjectManager.ClearAll();
        TerrainManager.DestroyAll();
        ItemContainerManager.DestroyAll();
        AIMainManager.DestroyAll();
        MoodManager.DestroyAll();
        StatusManager.DestroyAll();
        AIPlayerManager.DestroyAll();
        LogInfo.DestroyAll();
        TerrainMapManager.DestroyAll();
        TerrainGrassManager.DestroyAll();
        TerrainVegetationManager.DestroyAll();
        TerrainTreeManager.DestroyAll();
        TerrainPlantManager.DestroyAll();
        NTSpeedInterruptManager.DestroyAll();
        UIExitKeyManager.DestroyAll();
        UIManager.DestroyAll();
        // The player GameObject is destroyed only if one exists; DestroyImmediate removes it
        // within this call instead of at the end of the frame.
        if (MainManager.MainPlayer != null)
        {
            GameObject.DestroyImmediate(MainManager.MainPlayer.gameObject);
        }
        TransparentLayerManager.Clear();
    }

    public static void StartNewGamePanel()
    {
        AIPlayerManager.RegisterPlayers();
        TerrainMapManager.ReInitNewWorld();
        NpcMainManager.ReInitNewWorld();
        AIDifficultyManager.ReInitNewWorld();
        TerrainMapManager.ReInitNewGame();
        // Tech speed depends on the session: EXTREMEFAST in single player, FAST otherwise.
        Settings.SetTechSpeedMode((NTSettings.IsSinglePlayer() == true) ? Settings.TECHSPEEDMODE.EXTREMEFAST : Settings.TECHSPEEDMODE.FAST);
        UIManager.UIMainPanelScript.ReInitNewGame();
        UIManager.UILoadingScreenPanelScript.CreateNewRandomBackGroundList();
    }

    public static void StartLoadGamePanel()
    {
        // Like StartNewGamePanel it registers players first and rebuilds the loading-screen
        // background list, but skips the map, NPC and difficulty reinitialisation.
        AIPlayerManager.RegisterPlayers();
        UIManager.UIMainPanelScript.ReInitLoadGame();
        UIManager.UILoadingScreenPanelScript.CreateNewRandomBackGroundList();
    }

    public static void LinkMainCamera(Transform targetTransform)
    {
        // Parenting and then zeroing the local pose puts the camera exactly at the target's
        // position and rotation, and it moves with the target from then on.
        MainManager.MainCamera.transform.SetParent(targetTransform);
        MainManager.MainCamera.transform.localPosition = Vector3.zero;
        MainManager.MainCamera.transform.localRotation = Quaternion.identity;
    }

    public static void LinkMainPlayer(Player mainPlayer)
    {
        // Sets MainPlayer without instantiating or initialising anything, unlike FinishLoading.
        MainManager.MainPlayer = mainPlayer;
    }

    public static void ExitGame()
    {
        // Application.Quit has no effect inside the Unity editor; it ends only a built player.
        Application.Quit();
    }
}
