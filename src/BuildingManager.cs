/*
 * Keeps a registry of every placed build component in per-type lists and manages their life cycle.
 * It turns a pending placement (a BuildComponentPre) into a finished component, ticks components
 * on each update call, and tears them down one at a time or all at once. Placement, validity
 * checks, walkability updates and removal share a set of static scratch lists of terrain blocks.
 * FillInModifiedTerrainBlocks rotates a footprint's offsets onto the map and appends to those
 * lists, the caller reads them, and ClearModifiedTerrainBlocks must empty them before the next
 * fill. Validation has two entry points: one takes a local build description and the other a
 * network copy, and both check each candidate cell and write its validity back. Rotation helpers
 * map the rotation types onto index offsets, vectors and quaternions that agree with each other,
 * and small enum parsers serve the build menus.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;

//--------------------------------------------------
//--------------------------------------------------

public class BuildingManager : MonoBehaviour
{
    //--------------------------------------------------
    //--------------------------------------------------

    public List<BuildComponentFoundation> BuildComponentsFoundation = new List<BuildComponentFoundation>();
    /// <summary>
    /// Each typed list holds the live components of one kind. AddBuildComponent fills them and
    /// DestroyBuildComponentWithOutCheck empties them, mostly by exact runtime type. A subclass of
    /// a listed type therefore goes into its parent's list only where that check uses an `as` test.
    /// Other code reads these public lists directly; CheckMaxCountValid is one example.
    /// </summary>
    public List<BuildComponentStair> BuildComponentsStair = new List<BuildComponentStair>();
    public List<BuildComponentWall> BuildComponentsWall = new List<BuildComponentWall>();
    public List<BuildComponentDoorFrame> BuildComponentsDoorFrame = new List<BuildComponentDoorFrame>();
    public List<BuildComponentWindowFrame> BuildComponentsWindowFrame = new List<BuildComponentWindowFrame>();
    public List<BuildComponentRoof> BuildComponentsRoof = new List<BuildComponentRoof>();
    public List<BuildComponentChimney> BuildComponentsChimney = new List<BuildComponentChimney>();
    public List<BuildComponentFence> BuildComponentsFence = new List<BuildComponentFence>();
    public List<BuildComponentFenceDoor> BuildComponentsFenceDoor = new List<BuildComponentFenceDoor>();
    public List<BuildComponentCraft> BuildComponentsCraft = new List<BuildComponentCraft>();
    public List<BuildComponentScience> BuildComponentsScience = new List<BuildComponentScience>();
    public List<BuildComponentTable> BuildComponentsTable = new List<BuildComponentTable>();
    public List<BuildComponentBed> BuildComponentsBed = new List<BuildComponentBed>();
    public List<BuildComponentDoor> BuildComponentsDoor = new List<BuildComponentDoor>();
    public List<BuildComponentWindow> BuildComponentsWindow = new List<BuildComponentWindow>();
    public List<BuildComponentClothes> BuildComponentsClothes = new List<BuildComponentClothes>();
    public List<BuildComponentBeautification> BuildComponentsBeautification = new List<BuildComponentBeautification>();
    /// <summary>
    /// Filled through an `as` test rather than an exact type comparison, so subclasses of
    /// BuildComponentPowerGenerator land here too. The switch and cable connector lists are filled
    /// the same way.
    /// </summary>
    public List<BuildComponentPowerGenerator> BuildComponentsPowerGenerator = new List<BuildComponentPowerGenerator>();
    public List<BuildComponentDisposal> BuildComponentsDisposal = new List<BuildComponentDisposal>();
    public List<BuildComponentReactorComponent> BuildComponentsReactorComponent = new List<BuildComponentReactorComponent>();
    public List<BuildComponentPowerStorage> BuildComponentsPowerStorage = new List<BuildComponentPowerStorage>();
    public List<BuildComponentPowerSwitch> BuildComponentsPowerSwitch = new List<BuildComponentPowerSwitch>();
    public List<BuildComponentPowerCableMPConnector> BuildComponentsPowerCableMPConnector = new List<BuildComponentPowerCableMPConnector>();
    public List<BuildComponentVentilation> BuildComponentsVentilation = new List<BuildComponentVentilation>();
    public List<BuildComponentCooling> BuildComponentsCooling = new List<BuildComponentCooling>();
    /// <summary>
    /// Holds BuildComponentResourceScanner instances. AddBuildComponent, removal, SetAllSpeeds and
    /// both iteration helpers reach scanners through this list.
    /// </summary>
    public List<BuildComponentResourceScanner> BuildComponentsMineralResourceSensor = new List<BuildComponentResourceScanner>();
    public List<BuildComponentTurret> BuildComponentsTurret = new List<BuildComponentTurret>();
    public List<BuildComponentLightningProtector> BuildComponentsLightningProtector = new List<BuildComponentLightningProtector>();
    public List<BuildComponentPumpJack> BuildComponentsPumpJack = new List<BuildComponentPumpJack>();
    public List<BuildComponentArtillery> BuildComponentsArtillery = new List<BuildComponentArtillery>();
    /// <summary>
    /// Components that get an UpdateBCM call on each UpdateBuildingManager pass.
    /// AddBuildComponentBCMUpdate adds to it without duplicates, but GetBuildComponentsBCMUpdate
    /// hands out this same list object, not a copy.
    /// </summary>
    List<BuildComponent> BuildComponentsBCMUpdate = new List<BuildComponent>();
    /// <summary>
    /// DestroyBuildComponentWithOutCheck removes from this list and DestroyAll clears it; nothing
    /// in this class adds to it.
    /// </summary>
    public List<BuildComponent> BuildComponentsToRepair = new List<BuildComponent>();
    /// <summary>
    /// The three power controller lists are only emptied here, in DestroyAll, and their objects are
    /// not destroyed by this class. Nothing in this class adds to them.
    /// </summary>
    public List<BCMPowerGeneratorController> BCMPowerGeneratorControllers = new List<BCMPowerGeneratorController>();
    public List<BCMPowerBatteryController> BCMPowerBatteryControllers = new List<BCMPowerBatteryController>();
    public List<BCMPowerConsumerController> BCMPowerConsumerControllers = new List<BCMPowerConsumerController>();

    /// <summary>
    /// AddBuildComponent fills this list with a standalone if that follows its main else-if chain.
    /// A solar generator that also matched an earlier branch is therefore recorded in both lists.
    /// IterateThroughAllListsWithAction does not walk this list, which is why DestroyAll clears it
    /// on its own.
    /// </summary>
    public List<BuildComponentPowerSolarGenerator> BuildComponentsSolarGenerator = new List<BuildComponentPowerSolarGenerator>();

    public List<BuildComponentGrave> BuildComponentsGrave = new List<BuildComponentGrave>();
    public List<BuildComponentFeeder> BuildComponentsFeeder = new List<BuildComponentFeeder>();
    public List<BuildComponentAnimalCage> BuildComponentsAnimalCage = new List<BuildComponentAnimalCage>();
    public List<BuildComponentWeatherForecastMachine> BuildComponentsWeatherForecastMachine = new List<BuildComponentWeatherForecastMachine>();
    public List<BuildComponentSprinkler> BuildComponentsSprinkler = new List<BuildComponentSprinkler>();
    /// <summary>
    /// Colony stones, notice boards, gathering points, interactions and space program components
    /// form the built lists that CheckMaxCountValid counts when it enforces a per-player unit
    /// limit.
    /// </summary>
    public List<BuildComponentColonyStone> BuildComponentsColonyStone = new List<BuildComponentColonyStone>();
    public List<BuildComponentResourceBurner> BuildComponentsResourceBurner = new List<BuildComponentResourceBurner>();
    public List<BuildComponentTestTarget> BuildComponentsTestTarget = new List<BuildComponentTestTarget>();
    public List<BuildComponentNest> BuildComponentsNest = new List<BuildComponentNest>();
    public List<BuildComponentNoticeBoard> BuildComponentsNoticeBoard = new List<BuildComponentNoticeBoard>();
    public List<BuildComponentEntertainment> BuildComponentsEntertainment = new List<BuildComponentEntertainment>();
    public List<BuildComponentOnWall> BuildComponentsOnWall = new List<BuildComponentOnWall>();
    public List<BuildComponentGatheringPoint> BuildComponentsGatheringPoint = new List<BuildComponentGatheringPoint>();
    public List<BuildComponentInteraction> BuildComponentsInteraction = new List<BuildComponentInteraction>();
    public List<BuildComponentRadioComponent> BuildComponentsRadioComponent = new List<BuildComponentRadioComponent>();
    public List<BuildComponentSpaceProgram> BuildComponentsSpaceProgram = new List<BuildComponentSpaceProgram>();

    private List<BuildComponent> BuildComponentsToDestroy = new List<BuildComponent>(64);
    private List<TerrainBlock> AffectedTerrainBlocksByDestroy = new List<TerrainBlock>(128);

    //--------------------------------------------------
    //all
    //--------------------------------------------------

    public enum BUILD_TYPE_SECTION
    {
        /// <summary>
        /// NULL is the value GetBuildTypeSectionByKey returns when a key fails to parse. The other
        /// member names are compared against upper-cased keys, so their spelling defines the key
        /// format.
        /// </summary>
        NULL,
        CONSTRUCTION,
        ROOFS,
        DOORS,
        CRAFT,
        FURNITURE,
        POWER,
        DEFENCE,
        ANIMALS,
    }

    public enum BUILD_MAT_TYPE
    {
        NULL,
        FLOORS,
        WALLS,
        STAIRS_FREE,
        STAIRS_FULL,
        ROOFS,
        FENCES,
        CHIMNEYS,
        REPLACE,
        BATTLEMENTS,
        NORMAL
    }

    public enum BUILD_TYPE_TYPE
    {
        SINGLE,
        LINE,
        AREA
    }

    public enum DIRECTION_TYPE
    {
        /// <summary>
        /// TOP is passed to BMF.GetPCKey in TryVisualizeBuildNpcJobs to address the upper face of
        /// the block below a connector when looking for power cables.
        /// </summary>
        TOP,
        BOTTOM,
        RIGHT,
        LEFT,
        FRONT,
        BACK,
        SPECIAL0
    }

    /// <summary>
    /// Parses a menu key case-insensitively by upper-casing it with the invariant culture before
    /// Enum.Parse. A null key, an empty key and an unknown name all throw, and the bare catch turns
    /// each of these into NULL. Enum.Parse also accepts numeric text: "3" yields DOORS, and an
    /// out-of-range number such as "42" comes back as an undefined value rather than NULL.
    /// </summary>
    public static BuildingManager.BUILD_TYPE_SECTION GetBuildTypeSectionByKey(string key)
    {
        try
        {
            return (BuildingManager.BUILD_TYPE_SECTION)System.Enum.Parse(typeof(BuildingManager.BUILD_TYPE_SECTION), key.ToUpperInvariant());
        }
        catch
        {
            return BUILD_TYPE_SECTION.NULL;
        }
    }

    //--------------------------------------------------

    public enum BUILD_TYPE_WINDOW_SECTION
    {
        NULL,
        DOOR,
        WINDOW
    }

    /// <summary>
    /// Follows the same parse-or-NULL pattern as GetBuildTypeSectionByKey, so null keys, numeric
    /// text and unknown names behave the same way.
    /// </summary>
    public static BuildingManager.BUILD_TYPE_WINDOW_SECTION GetBuildTypeWindowSectionByKey(string key)
    {
        try
        {
            return (BuildingManager.BUILD_TYPE_WINDOW_SECTION)System.Enum.Parse(typeof(BuildingManager.BUILD_TYPE_WINDOW_SECTION), key.ToUpperInvariant());
        }
        catch
        {
            return BUILD_TYPE_WINDOW_SECTION.NULL;
        }
    }

    /// <summary>
    /// Builds a localization key from the lower-cased enum name. WINDOW looks up
    /// ui_main_action_buildmenu_doors_title_window, and NULL also produces a key, one that ends in
    /// null.
    /// </summary>
    public static string GetBuildTypeWindowSectionName(BuildingManager.BUILD_TYPE_WINDOW_SECTION b)
    {
        return LanguageManager.GetEntry("ui_main_action_buildmenu_doors_title_" + b.ToString().ToLower());
    }

    //--------------------------------------------------

    public enum BUILD_TYPE_FURNITURE_SECTION
    {
        NULL,
        KITCHEN,
        BED,
        SCIENCE,
        CRAFT,
        FURNITURE,
        GRAVE,
    }

    /// <summary>
    /// Parses into BUILD_TYPE_FURNITURE_SECTION, and any key that fails to parse gives NULL.
    /// </summary>
    public static BuildingManager.BUILD_TYPE_FURNITURE_SECTION GetBuildTypeCraftSectionByKey(string key)
    {
        try
        {
            return (BuildingManager.BUILD_TYPE_FURNITURE_SECTION)System.Enum.Parse(typeof(BuildingManager.BUILD_TYPE_FURNITURE_SECTION), key.ToUpperInvariant());
        }
        catch
        {
            return BUILD_TYPE_FURNITURE_SECTION.NULL;
        }
    }

    /// <summary>
    /// Takes a furniture section and reads the crafting title prefix; KITCHEN becomes
    /// ui_main_action_buildmenu_crafting_title_kitchen.
    /// </summary>
    public static string GetBuildTypeCraftSectionName(BuildingManager.BUILD_TYPE_FURNITURE_SECTION b)
    {
        return LanguageManager.GetEntry("ui_main_action_buildmenu_crafting_title_" + b.ToString().ToLower());
    }


    public enum BUILD_TYPE_ENTERTAINMENT_SECTION
    {
        NULL,
        FURNITURE,
        ENTERTAINMENT,
        HOSPITAL,
        TRADING,
        PRISON,
        WALLDECORATION,
    }

    /// <summary>
    /// Parse-or-NULL for the entertainment sections. Underscores are not stripped, so
    /// wall_decoration upper-cases to WALL_DECORATION, fails against WALLDECORATION, and yields
    /// NULL.
    /// </summary>
    public static BuildingManager.BUILD_TYPE_ENTERTAINMENT_SECTION GetBuildTypeEntertainmentSectionByKey(string key)
    {
        try
        {
            return (BuildingManager.BUILD_TYPE_ENTERTAINMENT_SECTION)System.Enum.Parse(typeof(BuildingManager.BUILD_TYPE_ENTERTAINMENT_SECTION), key.ToUpperInvariant());
        }
        catch
        {
            return BUILD_TYPE_ENTERTAINMENT_SECTION.NULL;
        }
    }

    /// <summary>
    /// Takes an entertainment section and uses the entertainment title prefix; HOSPITAL gives
    /// ui_main_action_buildmenu_entertainment_title_hospital.
    /// </summary>
    public static string GetBuildTypeFurnitureSectionName(BuildingManager.BUILD_TYPE_ENTERTAINMENT_SECTION b)
    {
        return LanguageManager.GetEntry("ui_main_action_buildmenu_entertainment_title_" + b.ToString().ToLower());
    }


    //--------------------------------------------------

    public enum BUILD_TYPE_POWER_SECTION
    {
        NULL,
        CABLE,
        POWERCABLE,
        GENERATOR,
        BATTERY,
        MACHINE,
        SPACEPROGRAM,
    }

    /// <summary>
    /// Parse-or-NULL for power sections. CABLE and POWERCABLE are separate members, so the keys
    /// cable and powercable map to different values.
    /// </summary>
    public static BuildingManager.BUILD_TYPE_POWER_SECTION GetBuildTypePowerSectionByKey(string key)
    {
        try
        {
            return (BuildingManager.BUILD_TYPE_POWER_SECTION)System.Enum.Parse(typeof(BuildingManager.BUILD_TYPE_POWER_SECTION), key.ToUpperInvariant());
        }
        catch
        {
            return BUILD_TYPE_POWER_SECTION.NULL;
        }
    }

    /// <summary>
    /// Power title lookup; GENERATOR gives ui_main_action_buildmenu_power_title_generator.
    /// </summary>
    public static string GetBuildTypePowerSectionName(BuildingManager.BUILD_TYPE_POWER_SECTION b)
    {
        return LanguageManager.GetEntry("ui_main_action_buildmenu_power_title_" + b.ToString().ToLower());
    }

    //--------------------------------------------------

    public enum BUILD_TYPE_DEFENCE_SECTION
    {
        NULL,
        PROTECTOR,
        TURRET,
        TRAPS,
    }

    /// <summary>
    /// Parse-or-NULL for defence sections, using the same upper-casing and catch-all fallback as
    /// the other parsers.
    /// </summary>
    public static BuildingManager.BUILD_TYPE_DEFENCE_SECTION GetBuildTypeDefenceSectionByKey(string key)
    {
        try
        {
            return (BuildingManager.BUILD_TYPE_DEFENCE_SECTION)System.Enum.Parse(typeof(BuildingManager.BUILD_TYPE_DEFENCE_SECTION), key.ToUpperInvariant());
        }
        catch
        {
            return BUILD_TYPE_DEFENCE_SECTION.NULL;
        }
    }

    /// <summary>
    /// Defence title lookup; TURRET gives ui_main_action_buildmenu_defence_title_turret.
    /// </summary>
    public static string GetBuildTypeDefenceSectionName(BuildingManager.BUILD_TYPE_DEFENCE_SECTION b)
    {
        return LanguageManager.GetEntry("ui_main_action_buildmenu_defence_title_" + b.ToString().ToLower());
    }

    //--------------------------------------------------

    public enum BUILD_TYPE_ANIMALS_SECTION
    {
        NULL,
        CRAFT,
        CAGE,
    }

    /// <summary>
    /// Parse-or-NULL for animal sections; CAGE and CRAFT are the only members besides NULL.
    /// </summary>
    public static BuildingManager.BUILD_TYPE_ANIMALS_SECTION GetBuildTypeAnimalSectionByKey(string key)
    {
        try
        {
            return (BuildingManager.BUILD_TYPE_ANIMALS_SECTION)System.Enum.Parse(typeof(BuildingManager.BUILD_TYPE_ANIMALS_SECTION), key.ToUpperInvariant());
        }
        catch
        {
            return BUILD_TYPE_ANIMALS_SECTION.NULL;
        }
    }

    /// <summary>
    /// This overload shares its name with the defence overload and is chosen by argument type. It
    /// reads the animals title prefix, so CAGE gives ui_main_action_buildmenu_animals_title_cage.
    /// </summary>
    public static string GetBuildTypeDefenceSectionName(BuildingManager.BUILD_TYPE_ANIMALS_SECTION b)
    {
        return LanguageManager.GetEntry("ui_main_action_buildmenu_animals_title_" + b.ToString().ToLower());
    }

    //--------------------------------------------------

    public void AddBuildComponentBCMUpdate(BuildComponent b)
    {
        // Contains is a linear scan, so each add costs time in proportion to the number of ticking
        // components. The check stops one component from being ticked twice in a single
        // UpdateBuildingManager pass.
        if (!BuildComponentsBCMUpdate.Contains(b))
        {
            BuildComponentsBCMUpdate.Add(b);
        }
    }

    /// <summary>
    /// List.Remove drops the first match and does nothing if the component was never added, so
    /// calling it twice does no harm.
    /// </summary>
    public void RemoveBuildComponentBCMUpdate(BuildComponent b)
    {
        BuildComponentsBCMUpdate.Remove(b);
    }

    /// <summary>
    /// Returns the live list rather than a copy. Anything a caller adds or removes changes what
    /// UpdateBuildingManager ticks.
    /// </summary>
    public List<BuildComponent> GetBuildComponentsBCMUpdate()
    {
        return BuildComponentsBCMUpdate;
    }

    //--------------------------------------------------

    [SerializeField]
    public BuildMeshManager BuildMeshManager;
    /// <summary>
    /// These sub-manager fields are serialized references set on the component. Init, DestroyAll
    /// and the build paths call into them without null checks, so each one used there has to be
    /// assigned.
    /// </summary>
    [SerializeField]
    public BuildRoofManager BuildRoofManager;
    [SerializeField]
    public BuildPowerManager BuildPowerManager;
    [SerializeField]
    public BuildBattlementsManager BuildBattlementsManager;
    [SerializeField]
    public BuildPreManager BuildPreManager;
    [SerializeField]
    public BuildWindTurbineManager BuildWindTurbineManager;
    [SerializeField]
    public BuildConstructionManager BuildConstructionManager;
    [SerializeField]
    public BuildDeepDrillingManager BuildDeepDrillingManager;
    [SerializeField]
    public BuildRoomManager BuildRoomManager;
    [SerializeField]
    public BuildWallManager BuildWallManager;
    [SerializeField]
    public BuildPictureManager BuildPictureManager;
    [SerializeField]
    public BuildAccessPointManager BuildAccessPointManager;

    //--------------------------------------------------

    public void Init()
    {
        // Initializes the structure, mesh, roof, power and battlement managers first, then the
        // room, wall, wind turbine, construction and deep drilling managers, in the order written.
        BuildStructureManager.Init();
        BuildMeshManager.Init();
        BuildRoofManager.Init();
        BuildPowerManager.Init();
        BuildBattlementsManager.Init();
        BuildStructureManager.Init();
        BuildRoomManager.Init();
        BuildWallManager.Init();
        BuildWindTurbineManager.Init();
        BuildConstructionManager.Init();
        BuildDeepDrillingManager.Init();
    }

    /// <summary>
    /// This is an iterator, so nothing in it runs until the enumerator is advanced. The yielded
    /// sub-manager teardowns only happen as it keeps being advanced, for example when it is run as
    /// a coroutine to completion.
    /// </summary>
    public IEnumerator DestroyAll()
    {
        // Runs ActionDestroy on every component in the typed lists and clears each list after
        // walking it. ActionDestroy does not remove anything from the lists, so the foreach inside
        // the helper is not disturbed.
        IterateThroughAllListsWithAction(ActionDestroy, true);

        // The helper does not walk the solar list, so it is only emptied here; its entries are not
        // passed to ActionDestroy by this call.
        BuildComponentsSolarGenerator.Clear();

        // The controller, BCM update and repair lists are only emptied; their objects are not
        // destroyed at this point.
        BCMPowerGeneratorControllers.Clear();
        BCMPowerBatteryControllers.Clear();
        BCMPowerConsumerControllers.Clear();
        BuildComponentsBCMUpdate.Clear();
        BuildComponentsToRepair.Clear();

        BuildAccessPointManager.Clear();

        // The wall and move managers are torn down synchronously, before the first yield.
        BuildWallManager.DestroyAll();
        BuildMoveManager.DestroyAll();
        //--------------------------------------------------
        //coroutines
        yield return BuildRoomManager.DestroyAll();
        // The sub-manager teardowns are yielded one at a time in this order: rooms, meshes, power,
        // battlements, weather, pending placements, and then constructions.
        yield return BuildMeshManager.DestroyAll();
        yield return BuildPowerManager.DestroyAll();
        yield return BuildBattlementsManager.DestroyAll();
        yield return BuildWeatherManager.DestroyAll();
        yield return BuildPreManager.DestroyAll();
        // After this last yield the BCM update list is emptied a second time. Frames can pass
        // during the yields, and components may be registered for ticking again in between.
        yield return BuildConstructionManager.DestroyAll();
        //--------------------------------------------------
        //final check
        BuildComponentsBCMUpdate.Clear();
    }

    //--------------------------------------------------
    //single functions

    public BuildComponent BuildBuildComponentInstant(BuildComponentPre buildComponentPre, long timeStamp)
    {
        // Turns a pending placement into a finished component and gives it the pre's identity
        // through CopyNTIdentidy instead of creating a new one. The identity has to be set before
        // RecalculateBuildBuildComponent runs, because that method reads the owner ID at its end.
        BuildComponent bc = InstantiateBuildComponent(buildComponentPre.ItemBuildComponent, buildComponentPre.TerrainBlock, buildComponentPre.RotationType, timeStamp);

        NTIdentityManager.CopyNTIdentidy(buildComponentPre.NTIdentity, bc.NTIdentity, bc);

        // The pre is still alive here. RecalculateBuildBuildComponent reads the pre's item, block
        // and rotation to remove its footprint before it applies the finished component's
        // footprint.
        RecalculateBuildBuildComponent(bc, buildComponentPre, timeStamp);

        // The pre object is removed only after recalculation, so none of the steps above see a
        // destroyed pre.
        BuildPreManager.DestroyBuildComponentPreWithOut(buildComponentPre);

        // The tutorial check runs last, so it sees a fully initialized and registered component.
        TutorialManager.CheckTutorialSectionTriggeredByBuildComponentBuildBuild(bc);

        return bc;
    }

    /// <summary>
    /// Works like BuildBuildComponentInstant, but creates a fresh identity through CreateNTId_SC.
    /// ntsNTIdentity is passed by ref so the identity manager can work with the caller's copy. If
    /// the pre has a linked AI controller, that controller is told which component replaced the
    /// pre.
    /// </summary>
    public BuildComponent BuildBuildComponent(BuildComponentPre buildComponentPre, ref NTS_NTIdentity ntsNTIdentity, long timeStamp)
    {
        BuildComponent bc = InstantiateBuildComponent(buildComponentPre.ItemBuildComponent, buildComponentPre.TerrainBlock, buildComponentPre.RotationType, timeStamp);

        NTIdentityManager.CreateNTId_SC(ref bc.NTIdentity, bc, ref ntsNTIdentity);

        RecalculateBuildBuildComponent(bc, buildComponentPre, timeStamp);

        //if NotNull add behaviour NPC job
        if (buildComponentPre.LinkedAIController != null)
        {
            // Called before the pre is destroyed, so the controller still receives the pre object
            // together with its replacement.
            buildComponentPre.LinkedAIController.OnAddBuildComponentAction(buildComponentPre, bc, timeStamp);
        }

        BuildPreManager.DestroyBuildComponentPreWithOut(buildComponentPre);

        TutorialManager.CheckTutorialSectionTriggeredByBuildComponentBuildBuild(bc);

        return bc;
    }

    //--------------------------------------------------
    //two standard functions

    public BuildComponent InstantiateBuildComponent(ItemBuildComponent itemBuildComponent, TerrainBlock terrainBlock, BuildComponentBase.ROATATION_TYPE rotationType, long timeStamp)
    {
        // Creates the component from the item's prefab under this manager's transform. The
        // component is positioned, rotated and filed in the typed lists here. Its terrain database
        // entries and type-specific behaviour are set up later by RecalculateBuildBuildComponent.
        GameObject buildComponentGO = GameObject.Instantiate(itemBuildComponent.PSIBuildGeneral.PrefabBuildComponent, transform);
        // The prefab must carry a BuildComponent, because the lines below use it without a null
        // check.
        BuildComponent buildComponent = buildComponentGO.GetComponent<BuildComponent>();

        //setup postition
        buildComponentGO.transform.position = TF.GetTerrainBlockGlobalPosition(terrainBlock) + itemBuildComponent.PSIBuildGeneral.OffSet;
        // The rotation comes from GetRotationOfRotationType, whose quarter turns match
        // GetRotatetTerrainBlockIndex. This keeps the visible model and the footprint cells turned
        // the same way.
        buildComponentGO.transform.rotation = GetRotationOfRotationType(rotationType);

        buildComponentGO.transform.SetParent(transform);

        // Block and rotation are assigned before the two init calls so that
        // InitBuildComponentBefore and InitBuildComponent can read them.
        buildComponent.TerrainBlock = terrainBlock;
        buildComponent.RotationType = rotationType;

        buildComponent.InitBuildComponentBefore();
        buildComponent.InitBuildComponent(itemBuildComponent, timeStamp);

        // The component is filed into the typed lists here, before its footprint is written to the
        // terrain database.
        AddBuildComponent(buildComponent);

        return buildComponent;
    }

    //--------------------------------------------------

    public static void ResetOwnerID(BuildComponentBase buildComponentBase, int ownerID)
    {
        // Here `as` inside an if uses UnityEngine.Object's bool conversion, so this branch is
        // taken only for a live BuildComponentPre. A pre simply gets the new owner ID.
        if (buildComponentBase as BuildComponentPre)
        {
            BuildComponentPre bcp = (BuildComponentPre)buildComponentBase;
            bcp.NTIdentity.ResetOwnerID(ownerID);
        }
        else if (buildComponentBase is BuildComponent)
        {
            BuildComponent bc = (BuildComponent)buildComponentBase;
            // A finished component is taken out of AIMapPointStructureManager while it still
            // carries the old owner ID and is added back after the change, so that manager sees it
            // under the new owner.
            AIMapPointStructureManager.RemoveBuildComponent(bc);
            bc.NTIdentity.ResetOwnerID(ownerID);
            AIMapPointStructureManager.AddBuildComponent(bc);
        }
    }

    //--------------------------------------------------
    //update

    List<BuildComponent> buildComponentsToDestroy = new List<BuildComponent>();
    /// <summary>
    /// Each call updates sprinklers first, then calls UpdateBCM once on every ticking component,
    /// and then destroys in one batch the components whose decay has finished.
    /// </summary>
    public void UpdateBuildingManager()
    {
        //--------------------------------------------------
        //SprinklersUpdate
        BuildWeatherManager.UpdateSprinklersServer();
        //--------------------------------------------------
        buildComponentsToDestroy.Clear();
        // The indexed loop reads Count on every pass, so components appended during UpdateBCM are
        // ticked in the same call.
        for (int i = 0; i < BuildComponentsBCMUpdate.Count; i++)
        {
            BuildComponent item = BuildComponentsBCMUpdate[i];

            item.BCM.UpdateBCM();

            // Only components with a decay controller can expire. A finished one is collected
            // instead of being destroyed on the spot, because destroying it inside the loop could
            // remove entries from the list being indexed.
            if (item.BCM.BCMDecayController != null)
            {
                if (item.BCM.BCMDecayController.IsFinished())
                {
                    buildComponentsToDestroy.Add(item);
                }
            }
        }
        //--------------------------------------------------
        if (buildComponentsToDestroy.Count != 0)
        {
            // The batch is destroyed after the loop. The reused list is cleared at the start of
            // the next call, not here.
            BuildStructureManager.DestroyBuildComponentsServer(buildComponentsToDestroy);
        }
    }

    //--------------------------------------------------

    public void AddBuildComponent(BuildComponent buildComponent)
    {
        // Files the component into one typed list. The first chain compares exact runtime types
        // and the first matching branch wins. A BuildComponentFenceDoor, for example, goes only
        // into BuildComponentsFenceDoor and never into BuildComponentsDoor. Power cables,
        // battlements and any type without a branch are not stored in these lists.
        if (buildComponent.GetType() == typeof(BuildComponentFoundation))
        {
            BuildComponentsFoundation.Add((BuildComponentFoundation)buildComponent);
        }
        else if (buildComponent.GetType() == typeof(BuildComponentGrave))
        {
            BuildComponentsGrave.Add((BuildComponentGrave)buildComponent);
        }
        else if (buildComponent.GetType() == typeof(BuildComponentFeeder))
        {
            BuildComponentsFeeder.Add((BuildComponentFeeder)buildComponent);
        }
        else if (buildComponent.GetType() == typeof(BuildComponentAnimalCage))
        {
            BuildComponentsAnimalCage.Add((BuildComponentAnimalCage)buildComponent);
        }
        else if (buildComponent.GetType() == typeof(BuildComponentStair))
        {
            BuildComponentsStair.Add((BuildComponentStair)buildComponent);
        }
        else if (buildComponent.GetType() == typeof(BuildComponentWall))
        {
            BuildComponentsWall.Add((BuildComponentWall)buildComponent);
        }
        else if (buildComponent.GetType() == typeof(BuildComponentDoorFrame))
        {
            BuildComponentsDoorFrame.Add((BuildComponentDoorFrame)buildComponent);
        }
        else if (buildComponent.GetType() == typeof(BuildComponentWindowFrame))
        {
            BuildComponentsWindowFrame.Add((BuildComponentWindowFrame)buildComponent);
        }
        else if (buildComponent.GetType() == typeof(BuildComponentRoof))
        {
            BuildComponentsRoof.Add((BuildComponentRoof)buildComponent);
        }
        else if (buildComponent.GetType() == typeof(BuildComponentChimney))
        {
            BuildComponentsChimney.Add((BuildComponentChimney)buildComponent);
        }
        else if (buildComponent.GetType() == typeof(BuildComponentFence))
        {
            BuildComponentsFence.Add((BuildComponentFence)buildComponent);
        }
        else if (buildComponent.GetType() == typeof(BuildComponentFenceDoor))
        {
            BuildComponentsFenceDoor.Add((BuildComponentFenceDoor)buildComponent);
        }
        else if (buildComponent.GetType() == typeof(BuildComponentCraft))
        {
            BuildComponentsCraft.Add((BuildComponentCraft)buildComponent);
        }
        else if (buildComponent.GetType() == typeof(BuildComponentTable))
        {
            BuildComponentsTable.Add((BuildComponentTable)buildComponent);
        }
        else if (buildComponent.GetType() == typeof(BuildComponentBed))
        {
            BuildComponentsBed.Add((BuildComponentBed)buildComponent);
        }
        else if (buildComponent.GetType() == typeof(BuildComponentScience))
        {
            BuildComponentsScience.Add((BuildComponentScience)buildComponent);
        }
        else if (buildComponent.GetType() == typeof(BuildComponentDoor))
        {
            BuildComponentsDoor.Add((BuildComponentDoor)buildComponent);
        }
        else if (buildComponent.GetType() == typeof(BuildComponentWindow))
        {
            BuildComponentsWindow.Add((BuildComponentWindow)buildComponent);
        }
        else if (buildComponent.GetType() == typeof(BuildComponentClothes))
        {
            BuildComponentsClothes.Add((BuildComponentClothes)buildComponent);
        }
        else if (buildComponent.GetType() == typeof(BuildComponentBeautification))
        {
            BuildComponentsBeautification.Add((BuildComponentBeautification)buildComponent);
        }
        else if (buildComponent as BuildComponentPowerGenerator)
        {
            // This branch and the next two use `as`, relying on Unity's bool conversion, so
            // subclasses also match. Because the chain is else-if, an exact-type branch above
            // still takes priority.
            BuildComponentsPowerGenerator.Add((BuildComponentPowerGenerator)buildComponent);
        }
        else if (buildComponent as BuildComponentPowerSwitch)
        {
            BuildComponentsPowerSwitch.Add((BuildComponentPowerSwitch)buildComponent);
        }
        else if (buildComponent as BuildComponentPowerCableMPConnector)
        {
            BuildComponentsPowerCableMPConnector.Add((BuildComponentPowerCableMPConnector)buildComponent);
        }
        else if (buildComponent.GetType() == typeof(BuildComponentPowerStorage))
        {
            BuildComponentsPowerStorage.Add((BuildComponentPowerStorage)buildComponent);
        }
        else if (buildComponent.GetType() == typeof(BuildComponentVentilation))
        {
            BuildComponentsVentilation.Add((BuildComponentVentilation)buildComponent);
        }
        else if (buildComponent.GetType() == typeof(BuildComponentCooling))
        {
            BuildComponentsCooling.Add((BuildComponentCooling)buildComponent);
        }
        else if (buildComponent.GetType() == typeof(BuildComponentResourceScanner))
        {
            BuildComponentsMineralResourceSensor.Add((BuildComponentResourceScanner)buildComponent);
        }
        else if (buildComponent.GetType() == typeof(BuildComponentTurret))
        {
            BuildComponentsTurret.Add((BuildComponentTurret)buildComponent);
        }
        else if (buildComponent.GetType() == typeof(BuildComponentLightningProtector))
        {
            BuildComponentsLightningProtector.Add((BuildComponentLightningProtector)buildComponent);
        }
        else if (buildComponent.GetType() == typeof(BuildComponentPumpJack))
        {
            BuildComponentsPumpJack.Add((BuildComponentPumpJack)buildComponent);
        }
        else if (buildComponent.GetType() == typeof(BuildComponentTestTarget))
        {
            BuildComponentsTestTarget.Add((BuildComponentTestTarget)buildComponent);
        }
        else if (buildComponent.GetType() == typeof(BuildComponentArtillery))
        {
            BuildComponentsArtillery.Add((BuildComponentArtillery)buildComponent);
        }
        else if (buildComponent.GetType() == typeof(BuildComponentWeatherForecastMachine))
        {
            BuildComponentsWeatherForecastMachine.Add((BuildComponentWeatherForecastMachine)buildComponent);
        }
        else if (buildComponent.GetType() == typeof(BuildComponentSprinkler))
        {
            BuildComponentsSprinkler.Add((BuildComponentSprinkler)buildComponent);
        }
        else if (buildComponent.GetType() == typeof(BuildComponentColonyStone))
        {
            BuildComponentsColonyStone.Add((BuildComponentColonyStone)buildComponent);
        }
        else if (buildComponent.GetType() == typeof(BuildComponentResourceBurner))
        {
            BuildComponentsResourceBurner.Add((BuildComponentResourceBurner)buildComponent);
        }
        //--------------------------------------------------
        if (buildComponent.GetType() == typeof(BuildComponentPowerSolarGenerator))
        {
            // The solar and reactor checks are standalone ifs, and the Disposal chain below starts
            // a new chain. A component can therefore be filed once by the chain above and again
            // here if its exact type matches.
            BuildComponentsSolarGenerator.Add((BuildComponentPowerSolarGenerator)buildComponent);
        }
        if (buildComponent.GetType() == typeof(BuildComponentReactorComponent))
        {
            BuildComponentsReactorComponent.Add((BuildComponentReactorComponent)buildComponent);
        }
        // This is a second else-if chain, so at most one of its lists receives the component.
        if (buildComponent.GetType() == typeof(BuildComponentDisposal))
        {
            BuildComponentsDisposal.Add((BuildComponentDisposal)buildComponent);
        }
        else if (buildComponent.GetType() == typeof(BuildComponentNest))
        {
            BuildComponentsNest.Add((BuildComponentNest)buildComponent);
        }
        else if (buildComponent.GetType() == typeof(BuildComponentNoticeBoard))
        {
            BuildComponentsNoticeBoard.Add((BuildComponentNoticeBoard)buildComponent);
        }
        else if (buildComponent.GetType() == typeof(BuildComponentEntertainment))
        {
            BuildComponentsEntertainment.Add((BuildComponentEntertainment)buildComponent);
        }
        else if (buildComponent.GetType() == typeof(BuildComponentOnWall))
        {
            BuildComponentsOnWall.Add((BuildComponentOnWall)buildComponent);
        }
        else if (buildComponent.GetType() == typeof(BuildComponentGatheringPoint))
        {
            BuildComponentsGatheringPoint.Add((BuildComponentGatheringPoint)buildComponent);
        }
        else if (buildComponent.GetType() == typeof(BuildComponentInteraction))
        {
            BuildComponentsInteraction.Add((BuildComponentInteraction)buildComponent);
        }
        else if (buildComponent.GetType() == typeof(BuildComponentRadioComponent))
        {
            BuildComponentsRadioComponent.Add((BuildComponentRadioComponent)buildComponent);
        }
        else if (buildComponent.GetType() == typeof(BuildComponentSpaceProgram))
        {
            BuildComponentsSpaceProgram.Add((BuildComponentSpaceProgram)buildComponent);
        }
        //--------------------------------------------------

    }

    //--------------------------------------------------
    //--------------------------------------------------

    public void RecalculateBuildBuildComponent(BuildComponent buildComponent, BuildComponentPre buildComponentPre, long timeStamp)
    {
        //--------------------------------------------------
        FillInModifiedTerrainBlocks(buildComponentPre.ItemBuildComponent, buildComponentPre.TerrainBlock, buildComponentPre.RotationType);

        // Swaps a pre's footprint in the terrain data for the finished component's footprint.
        // First the shared lists are filled with the pre's footprint so
        // RemoveFromBuildComponentPreAndDict can remove the pre. They are cleared straight
        // afterwards so the pre's cells do not mix into the component's fill below.
        BuildPreManager.RemoveFromBuildComponentPreAndDict(buildComponentPre);

        ClearModifiedTerrainBlocks();

        //--------------------------------------------------

        buildComponentPre.DestroyBuildComponentPreBefore();

        //--------------------------------------------------

        FillInModifiedTerrainBlocks(buildComponent.ItemBuildComponent, buildComponent.TerrainBlock, buildComponent.RotationType);

        // The shared lists now hold the finished component's footprint. The component is written
        // into the terrain database on its connector and blocked cells before any type-specific
        // init runs.
        InitBuildComponentAndDict(buildComponent);

        // InitBuildComponentAfterDict and InitBCM run after the dictionary entries exist and
        // before the per-type inits, which may depend on both.
        buildComponent.InitBuildComponentAfterDict();
        buildComponent.BCM.InitBCM(buildComponent, timeStamp);

        // `is` matches subclasses here, while most checks below compare exact types. All of them
        // are independent ifs, so a component can receive more than one init when several
        // conditions hold.
        if (buildComponent is BuildComponentGrave)
        {
            ((BuildComponentGrave)buildComponent).InitBuildComponentGrave();
        }

        // The pre must be a BuildComponentPreDeepDrilling, otherwise the cast throws
        // InvalidCastException. The drilling init receives the connector list while that list
        // still holds this placement's cells.
        if (buildComponent as BuildComponentDeepDrilling)
        {
            BuildComponentPreDeepDrilling bcp = (BuildComponentPreDeepDrilling)buildComponentPre;
            bcp.SetBuild();
            ((BuildComponentDeepDrilling)buildComponent).InitBuildComponentDeepDrilling(ModifiedTerrainBlocksConnector, timeStamp);
        }

        // Foundations and walls are set up through the two private wrappers further down; the
        // other types call their own init directly.
        if (buildComponent.GetType() == typeof(BuildComponentFoundation))
        {
            InitBuildComponentFoundation((BuildComponentFoundation)buildComponent);
        }
        if (buildComponent.GetType() == typeof(BuildComponentStair))
        {
            ((BuildComponentStair)buildComponent).InitBuildComponentStair();
        }
        if (buildComponent.GetType() == typeof(BuildComponentWall))
        {
            InitBuildComponentWall((BuildComponentWall)buildComponent);
        }
        if (buildComponent.GetType() == typeof(BuildComponentDoorFrame))
        {
            ((BuildComponentDoorFrame)buildComponent).InitBuildComponentDoorFrame();
        }
        if (buildComponent.GetType() == typeof(BuildComponentWindowFrame))
        {
            ((BuildComponentWindowFrame)buildComponent).InitBuildComponentWindowFrame();
        }
        // A roof needs the construction info from its pre, so the pre must be a
        // BuildComponentPreRoof.
        if (buildComponent.GetType() == typeof(BuildComponentRoof))
        {
            ((BuildComponentRoof)buildComponent).InitBuildComponentRoof(((BuildComponentPreRoof)buildComponentPre).BuildConstructionInfoSingle);
        }
        if (buildComponent.GetType() == typeof(BuildComponentChimney))
        {
            ((BuildComponentChimney)buildComponent).InitBuildComponentChimney();
        }
        if (buildComponent.GetType() == typeof(BuildComponentFence))
        {
            ((BuildComponentFence)buildComponent).InitBuildComponentFence();
        }
        // A fence door's exact type never matches the BuildComponentDoor check below, so this
        // branch runs the door init itself before the fence door init.
        if (buildComponent.GetType() == typeof(BuildComponentFenceDoor))
        {
            ((BuildComponentFenceDoor)buildComponent).InitBuildComponentDoor();
            ((BuildComponentFenceDoor)buildComponent).InitBuildComponentFenceDoor();
        }
        if (buildComponent.GetType() == typeof(BuildComponentFeeder))
        {
            ((BuildComponentFeeder)buildComponent).InitBuildComponentFeeder();
        }
        if (buildComponent.GetType() == typeof(BuildComponentAnimalCage))
        {
            ((BuildComponentAnimalCage)buildComponent).InitBuildComponentAnimalCage();
        }
        if (buildComponent.GetType() == typeof(BuildComponentBed))
        {
            ((BuildComponentBed)buildComponent).InitBuildComponentBed();
        }
        if (buildComponent.GetType() == typeof(BuildComponentTable))
        {
            ((BuildComponentTable)buildComponent).InitBuildComponentTable();
        }
        if (buildComponent.GetType() == typeof(BuildComponentCraft))
        {
            ((BuildComponentCraft)buildComponent).InitBuildComponentCraft();
        }
        if (buildComponent.GetType() == typeof(BuildComponentPowerSolarGenerator))
        {
            ((BuildComponentPowerSolarGenerator)buildComponent).InitBuildComponentSolarGenerator();
        }
        if (buildComponent.GetType() == typeof(BuildComponentDisposal))
        {
            ((BuildComponentDisposal)buildComponent).InitBuildComponentDisposal(timeStamp);
        }
        if (buildComponent.GetType() == typeof(BuildComponentReactorComponent))
        {
            ((BuildComponentReactorComponent)buildComponent).InitBuildComponentReactorComponent(timeStamp);
        }
        if (buildComponent.GetType() == typeof(BuildComponentDoor))
        {
            ((BuildComponentDoor)buildComponent).InitBuildComponentDoor();
        }
        if (buildComponent.GetType() == typeof(BuildComponentBeautification))
        {
            ((BuildComponentBeautification)buildComponent).InitBuildComponentBeautificatio();
        }
        // Generators, switches and cable connectors are tested with `as`, so subclasses also get
        // these inits. The generator and storage inits read connector cells from the shared list,
        // which is still filled at this point.
        if (buildComponent as BuildComponentPowerGenerator)
        {
            ((BuildComponentPowerGenerator)buildComponent).InitBuildComponentPowerGenerator(ModifiedTerrainBlocksConnector);
        }
        if (buildComponent as BuildComponentPowerSwitch)
        {
            ((BuildComponentPowerSwitch)buildComponent).InitBuildComponentPowerSwitch(timeStamp);
        }
        if (buildComponent as BuildComponentPowerCableMPConnector)
        {
            ((BuildComponentPowerCableMPConnector)buildComponent).InitBuildComponentPowerCableMPConnector();
        }
        if (buildComponent.GetType() == typeof(BuildComponentPowerStorage))
        {
            ((BuildComponentPowerStorage)buildComponent).InitBuildComponentPowerStorage(ModifiedTerrainBlocksConnector);
        }
        if (buildComponent.GetType() == typeof(BuildComponentPowerWindTurbine))
        {
            ((BuildComponentPowerWindTurbine)buildComponent).InitBuildComponentPowerWindTurbine();
        }
        if (buildComponent.GetType() == typeof(BuildComponentTurret))
        {
            ((BuildComponentTurret)buildComponent).InitBuildComponentTurret(timeStamp);
        }
        if (buildComponent.GetType() == typeof(BuildComponentPumpJack))
        {
            ((BuildComponentPumpJack)buildComponent).InitBuildComponentPumpJack(timeStamp);
        }
        // Cables are set up in three steps: PreInit with the pre's cable info, registration with
        // BuildPowerManager, then InitBuildComponentPowerCable. The pre must be a
        // BuildComponentPrePowerCable. Battlements follow the same three steps with their own
        // manager.
        if (buildComponent.GetType() == typeof(BuildComponentPowerCable))
        {
            ((BuildComponentPowerCable)buildComponent).PreInitBuildComponentPowerCable(((BuildComponentPrePowerCable)buildComponentPre).BuildPowerCableInfoSingle);

            BuildPowerManager.AddPowerCable((BuildComponentPowerCable)buildComponent);

            ((BuildComponentPowerCable)buildComponent).InitBuildComponentPowerCable();
        }
        if (buildComponent.GetType() == typeof(BuildComponentBattlement))
        {
            ((BuildComponentBattlement)buildComponent).PreInitBuildComponentBattlement(((BuildComponentPreBattlement)buildComponentPre).BuildBattlementInfoSingle);

            BuildBattlementsManager.AddBattlement((BuildComponentBattlement)buildComponent);

            ((BuildComponentBattlement)buildComponent).InitBuildComponentBattlement();
        }
        if (buildComponent.GetType() == typeof(BuildComponentScience))
        {
            ((BuildComponentScience)buildComponent).InitBuildComponentScience();
        }
        if (buildComponent.GetType() == typeof(BuildComponentTestTarget))
        {
            ((BuildComponentTestTarget)buildComponent).InitBuildComponentTestTarget();
        }
        if (buildComponent.GetType() == typeof(BuildComponentVentilation))
        {
            ((BuildComponentVentilation)buildComponent).InitBuildComponentVentilation();
        }
        if (buildComponent.GetType() == typeof(BuildComponentCooling))
        {
            ((BuildComponentCooling)buildComponent).InitBuildComponentCooling();
        }
        if (buildComponent.GetType() == typeof(BuildComponentResourceScanner))
        {
            ((BuildComponentResourceScanner)buildComponent).InitBuildComponentMineralResourceSensor(timeStamp);
        }
        if (buildComponent.GetType() == typeof(BuildComponentArtillery))
        {
            ((BuildComponentArtillery)buildComponent).InitBuildComponentArtillery();
        }
        if (buildComponent.GetType() == typeof(BuildComponentWeatherForecastMachine))
        {
            ((BuildComponentWeatherForecastMachine)buildComponent).InitBuildComponentWeatherForecastMachine(timeStamp);
        }
        if (buildComponent.GetType() == typeof(BuildComponentLightningProtector))
        {
            ((BuildComponentLightningProtector)buildComponent).InitBuildComponentLightingProtector();
        }
        if (buildComponent.GetType() == typeof(BuildComponentSprinkler))
        {
            ((BuildComponentSprinkler)buildComponent).InitBuildComponentSprinkler(timeStamp);
        }
        if (buildComponent.GetType() == typeof(BuildComponentColonyStone))
        {
            ((BuildComponentColonyStone)buildComponent).InitBuildComponentColonyStone();
        }
        if (buildComponent.GetType() == typeof(BuildComponentResourceBurner))
        {
            ((BuildComponentResourceBurner)buildComponent).InitBuildComponentResourceBurner();
        }
        if (buildComponent.GetType() == typeof(BuildComponentNest))
        {
            ((BuildComponentNest)buildComponent).InitBuildComponentNest();
        }
        if (buildComponent.GetType() == typeof(BuildComponentNoticeBoard))
        {
            ((BuildComponentNoticeBoard)buildComponent).InitBuildComponentNoticeBoard();
        }
        if (buildComponent.GetType() == typeof(BuildComponentEntertainment))
        {
            ((BuildComponentEntertainment)buildComponent).InitBuildComponentEntertainment();
        }
        if (buildComponent.GetType() == typeof(BuildComponentOnWall))
        {
            ((BuildComponentOnWall)buildComponent).InitBuildComponentOnWall();
        }
        if (buildComponent.GetType() == typeof(BuildComponentGatheringPoint))
        {
            ((BuildComponentGatheringPoint)buildComponent).InitBuildComponentGatheringPoint();
        }
        if (buildComponent.GetType() == typeof(BuildComponentInteraction))
        {
            ((BuildComponentInteraction)buildComponent).InitBuildComponentInteraction();
        }
        if (buildComponent.GetType() == typeof(BuildComponentRadioComponent))
        {
            ((BuildComponentRadioComponent)buildComponent).InitBuildComponentRadioComponent();
        }
        if (buildComponent.GetType() == typeof(BuildComponentSpaceProgram))
        {
            ((BuildComponentSpaceProgram)buildComponent).InitBuildComponentSpaceProgram();
        }
        //--------------------------------------------------

        //--------------------------------------------------
        ResetWalkables(true);
        // ResetWalkables(true), just above, used the walkable and blocked cells of the footprint
        // to set flags and recheck nav levels. MakeTerrainPlantsAction gets false on this build
        // path and true on the removal path.
        buildComponent.MakeTerrainPlantsAction(false);
        //--------------------------------------------------
        ClearModifiedTerrainBlocks();
        //--------------------------------------------------
        GeneralInitFunctions(buildComponent, timeStamp);
        // This runs after the shared lists are cleared; GeneralInitFunctions works from the
        // component's own affected-block list instead. The defence check reads the owner ID, so
        // the identity must already be set before this method is called.
        MoodFunctions.CheckGlobalDefenceBuildComponents(buildComponent.NTIdentity.OwnerID, buildComponent, false);
        //--------------------------------------------------
    }

    /// <summary>
    /// Registers the finished component with the room, AI map, weather and access point systems.
    /// The weather recheck covers TerrainBlocksAffected, which InitBuildComponentAndDict filled.
    /// DestroyBuildComponentWithOutCheck undoes each of these registrations.
    /// </summary>
    public void GeneralInitFunctions(BuildComponent buildComponent, long timeStamp)
    {
        BuildRoomManager.TryAddBuildComponent(buildComponent, timeStamp);

        AIMapManager.AddBuildComponent(buildComponent);

        BuildWeatherManager.TryAddBuildComponentLSProbability(buildComponent);
        BuildWeatherManager.RecheckComponentsInfluenced(buildComponent.TerrainBlockBuildResultInfo.TerrainBlocksAffected);

        BuildAccessPointManager.AddBuildComponent(buildComponent);
    }

    /// <summary>
    /// Only connector cells and blocked cells are written to the database here; walkable and NPC
    /// job cells get no entry from this method. Each written cell is also added to the component's
    /// affected list, which RemoveFromBuildComponentAndDict later walks to undo the entries. The
    /// shared lists must already be filled for this component.
    /// </summary>
    public void InitBuildComponentAndDict(BuildComponent buildComponent)
    {
        foreach (TerrainBlockConnector tbc in ModifiedTerrainBlocksConnector)
        {
            buildComponent.AddTerrainBlockAffected(tbc.TerrainBlock);
            MainManager.TerrainBlockInfoDataBase.AddEntry(tbc.TerrainBlock, buildComponent);
            MainManager.TerrainBlockInfoDataBase.SetIsConnectorTerrainBlock(tbc.TerrainBlock, tbc.ConnectorType);
        }
        foreach (TerrainBlock tb in ModifiedTerrainBlocksBlocked)
        {
            buildComponent.AddTerrainBlockAffected(tb);
            MainManager.TerrainBlockInfoDataBase.AddEntry(tb, buildComponent);
            MainManager.TerrainBlockInfoDataBase.SetIsBlockedTerrainBlock(tb, true);
        }
    }

    /// <summary>
    /// Forwards to the foundation's own init; InitBuildComponentWall below does the same for walls.
    /// </summary>
    void InitBuildComponentFoundation(BuildComponentFoundation buildComponentFoundation)
    {
        buildComponentFoundation.InitBuildComponentFoundation();
    }

    void InitBuildComponentWall(BuildComponentWall buildComponentWall)
    {
        buildComponentWall.InitBuildComponentWall();
    }
    //--------------------------------------------------
    //--------------------------------------------------

    public void DestroyBuildComponentWithOutCheck(BuildComponent buildComponent, long timeStamp, object damageDealer)
    {
        //remove local

        if (buildComponent.GetType() == typeof(BuildComponentFoundation))
        {
            // Removes a component from everything it was registered with. The order is: typed
            // lists, the defence check, terrain database and walkability, its own teardown, then
            // the room, identity, AI map, weather, access point and repair registrations, and
            // finally the GameObject. Foundations are checked on their own before the else-if
            // chain.
            BuildComponentsFoundation.Remove((BuildComponentFoundation)buildComponent);
        }


        // Removal uses the same exact-type and `as` tests as AddBuildComponent, so a component
        // leaves the list it was filed in. List.Remove is a no-op for a component that was never
        // added.
        if (buildComponent.GetType() == typeof(BuildComponentGrave))
        {
            BuildComponentsGrave.Remove((BuildComponentGrave)buildComponent);
        }
        else if (buildComponent.GetType() == typeof(BuildComponentFeeder))
        {
            BuildComponentsFeeder.Remove((BuildComponentFeeder)buildComponent);
        }
        else if (buildComponent.GetType() == typeof(BuildComponentAnimalCage))
        {
            BuildComponentsAnimalCage.Remove((BuildComponentAnimalCage)buildComponent);
        }
        else if (buildComponent.GetType() == typeof(BuildComponentStair))
        {
            BuildComponentsStair.Remove((BuildComponentStair)buildComponent);
        }
        else if (buildComponent.GetType() == typeof(BuildComponentWall))
        {
            BuildComponentsWall.Remove((BuildComponentWall)buildComponent);
        }
        else if (buildComponent.GetType() == typeof(BuildComponentDoorFrame))
        {
            BuildComponentsDoorFrame.Remove((BuildComponentDoorFrame)buildComponent);
        }
        else if (buildComponent.GetType() == typeof(BuildComponentWindowFrame))
        {
            BuildComponentsWindowFrame.Remove((BuildComponentWindowFrame)buildComponent);
        }
        else if (buildComponent.GetType() == typeof(BuildComponentRoof))
        {
            BuildComponentsRoof.Remove((BuildComponentRoof)buildComponent);
        }
        else if (buildComponent.GetType() == typeof(BuildComponentChimney))
        {
            BuildComponentsChimney.Remove((BuildComponentChimney)buildComponent);
        }
        else if (buildComponent.GetType() == typeof(BuildComponentFence))
        {
            BuildComponentsFence.Remove((BuildComponentFence)buildComponent);
        }
        else if (buildComponent.GetType() == typeof(BuildComponentFenceDoor))
        {
            BuildComponentsFenceDoor.Remove((BuildComponentFenceDoor)buildComponent);
        }
        else if (buildComponent.GetType() == typeof(BuildComponentCraft))
        {
            BuildComponentsCraft.Remove((BuildComponentCraft)buildComponent);
        }
        else if (buildComponent.GetType() == typeof(BuildComponentTable))
        {
            BuildComponentsTable.Remove((BuildComponentTable)buildComponent);
        }
        else if (buildComponent.GetType() == typeof(BuildComponentBed))
        {
            BuildComponentsBed.Remove((BuildComponentBed)buildComponent);
        }
        else if (buildComponent.GetType() == typeof(BuildComponentScience))
        {
            BuildComponentsScience.Remove((BuildComponentScience)buildComponent);
        }
        else if (buildComponent.GetType() == typeof(BuildComponentDoor))
        {
            BuildComponentsDoor.Remove((BuildComponentDoor)buildComponent);
        }
        else if (buildComponent.GetType() == typeof(BuildComponentWindow))
        {
            BuildComponentsWindow.Remove((BuildComponentWindow)buildComponent);
        }
        else if (buildComponent.GetType() == typeof(BuildComponentClothes))
        {
            BuildComponentsClothes.Remove((BuildComponentClothes)buildComponent);
        }
        else if (buildComponent.GetType() == typeof(BuildComponentBeautification))
        {
            BuildComponentsBeautification.Remove((BuildComponentBeautification)buildComponent);
        }
        else if (buildComponent as BuildComponentPowerGenerator)
        {
            BuildComponentsPowerGenerator.Remove((BuildComponentPowerGenerator)buildComponent);
        }
        else if (buildComponent as BuildComponentPowerSwitch)
        {
            BuildComponentsPowerSwitch.Remove((BuildComponentPowerSwitch)buildComponent);
        }
        else if (buildComponent as BuildComponentPowerCableMPConnector)
        {
            BuildComponentsPowerCableMPConnector.Remove((BuildComponentPowerCableMPConnector)buildComponent);
        }
        else if (buildComponent.GetType() == typeof(BuildComponentPowerStorage))
        {
            BuildComponentsPowerStorage.Remove((BuildComponentPowerStorage)buildComponent);
        }
        else if (buildComponent.GetType() == typeof(BuildComponentVentilation))
        {
            BuildComponentsVentilation.Remove((BuildComponentVentilation)buildComponent);
        }
        else if (buildComponent.GetType() == typeof(BuildComponentCooling))
        {
            BuildComponentsCooling.Remove((BuildComponentCooling)buildComponent);
        }
        else if (buildComponent.GetType() == typeof(BuildComponentResourceScanner))
        {
            BuildComponentsMineralResourceSensor.Remove((BuildComponentResourceScanner)buildComponent);
        }
        else if (buildComponent.GetType() == typeof(BuildComponentTurret))
        {
            BuildComponentsTurret.Remove((BuildComponentTurret)buildComponent);
        }
        else if (buildComponent.GetType() == typeof(BuildComponentLightningProtector))
        {
            BuildComponentsLightningProtector.Remove((BuildComponentLightningProtector)buildComponent);
        }
        else if (buildComponent.GetType() == typeof(BuildComponentPumpJack))
        {
            BuildComponentsPumpJack.Remove((BuildComponentPumpJack)buildComponent);
        }
        else if (buildComponent.GetType() == typeof(BuildComponentTestTarget))
        {
            BuildComponentsTestTarget.Remove((BuildComponentTestTarget)buildComponent);
        }
        else if (buildComponent.GetType() == typeof(BuildComponentArtillery))
        {
            BuildComponentsArtillery.Remove((BuildComponentArtillery)buildComponent);
        }
        else if (buildComponent.GetType() == typeof(BuildComponentPowerCable))
        {
            // Cables and battlements are not kept in the typed lists, so their managers drop them
            // instead.
            BuildPowerManager.RemovePowerCable((BuildComponentPowerCable)buildComponent);
        }
        else if (buildComponent.GetType() == typeof(BuildComponentBattlement))
        {
            BuildBattlementsManager.RemoveBattlement((BuildComponentBattlement)buildComponent);
        }
        else if (buildComponent.GetType() == typeof(BuildComponentWeatherForecastMachine))
        {
            BuildComponentsWeatherForecastMachine.Remove((BuildComponentWeatherForecastMachine)buildComponent);
        }
        else if (buildComponent.GetType() == typeof(BuildComponentSprinkler))
        {
            BuildComponentsSprinkler.Remove((BuildComponentSprinkler)buildComponent);
        }
        else if (buildComponent.GetType() == typeof(BuildComponentColonyStone))
        {
            BuildComponentsColonyStone.Remove((BuildComponentColonyStone)buildComponent);
        }
        else if (buildComponent.GetType() == typeof(BuildComponentResourceBurner))
        {
            BuildComponentsResourceBurner.Remove((BuildComponentResourceBurner)buildComponent);
        }
        //--------------------------------------------------
        if (buildComponent.GetType() == typeof(BuildComponentPowerSolarGenerator))
        {
            // These are standalone ifs, so a component filed into two lists when it was added also
            // leaves both.
            BuildComponentsSolarGenerator.Remove((BuildComponentPowerSolarGenerator)buildComponent);
        }
        if (buildComponent.GetType() == typeof(BuildComponentReactorComponent))
        {
            BuildComponentsReactorComponent.Remove((BuildComponentReactorComponent)buildComponent);
        }
        if (buildComponent.GetType() == typeof(BuildComponentDisposal))
        {
            BuildComponentsDisposal.Remove((BuildComponentDisposal)buildComponent);
        }
        if (buildComponent.GetType() == typeof(BuildComponentNest))
        {
            BuildComponentsNest.Remove((BuildComponentNest)buildComponent);
        }
        if (buildComponent.GetType() == typeof(BuildComponentNoticeBoard))
        {
            BuildComponentsNoticeBoard.Remove((BuildComponentNoticeBoard)buildComponent);
        }
        if (buildComponent.GetType() == typeof(BuildComponentEntertainment))
        {
            BuildComponentsEntertainment.Remove((BuildComponentEntertainment)buildComponent);
        }
        if (buildComponent.GetType() == typeof(BuildComponentOnWall))
        {
            BuildComponentsOnWall.Remove((BuildComponentOnWall)buildComponent);
        }
        if (buildComponent.GetType() == typeof(BuildComponentGatheringPoint))
        {
            BuildComponentsGatheringPoint.Remove((BuildComponentGatheringPoint)buildComponent);
        }
        if (buildComponent.GetType() == typeof(BuildComponentInteraction))
        {
            BuildComponentsInteraction.Remove((BuildComponentInteraction)buildComponent);
        }
        if (buildComponent.GetType() == typeof(BuildComponentRadioComponent))
        {
            BuildComponentsRadioComponent.Remove((BuildComponentRadioComponent)buildComponent);
        }
        if (buildComponent.GetType() == typeof(BuildComponentSpaceProgram))
        {
            BuildComponentsSpaceProgram.Remove((BuildComponentSpaceProgram)buildComponent);
        }

        // The defence check runs while the component is still registered everywhere else.
        MoodFunctions.CheckGlobalDefenceBuildComponents(buildComponent.NTIdentity.OwnerID, buildComponent, false);
        //--------------------------------------------------
        //recalc

        BuildingManager.RecalculateRemoveBuildComponent(buildComponent);

        //--------------------------------------------------
        //comp

        buildComponent.BCR.DestroyBuildComponent(damageDealer);
        // The BCR teardown receives the damage dealer first, then the component's own teardown
        // runs with the time stamp. Both happen before the deregistrations below, which still pass
        // the component in.
        buildComponent.DestroyBuildComponent(timeStamp);

        //--------------------------------------------------
        //other

        BuildRoomManager.TryRemoveBuildComponent(buildComponent, timeStamp);
        NTIdentityManager.DestroyNTIdentity(buildComponent.NTIdentity);
        AIMapManager.RemoveBuildComponent(buildComponent);
        // The weather recheck uses the component's affected-block list. The database removal above
        // deletes entries but leaves that list unchanged.
        BuildWeatherManager.RecheckComponentsInfluenced(buildComponent.TerrainBlockBuildResultInfo.TerrainBlocksAffected);
        BuildWeatherManager.TryRemoveBuildComponentLSProbability(buildComponent);
        BuildAccessPointManager.RemoveBuildComponent(buildComponent);
        // Removing the component here means the repair list keeps no reference to an object
        // destroyed a few steps later.
        BuildComponentsToRepair.Remove(buildComponent);

        // The linked AI controller is told last, just before the object is destroyed.
        if (buildComponent.LinkedAIController != null)
        {
            buildComponent.LinkedAIController.OnRemoveBuildComponentAction(buildComponent, timeStamp);
        }
        //--------------------------------------------------
        GameObject.DestroyImmediate(buildComponent.gameObject);
        GameObject.DestroyImmediate(buildComponent);
        //--------------------------------------------------
    }

    /// <summary>
    /// Undoes a placement's terrain effects in five steps: fill the shared lists with the
    /// footprint, remove the database entries, handle plants with true, recompute walkability with
    /// add set to false, then clear. The fill is needed even though the database removal uses the
    /// affected list, because ResetWalkables reads the shared walkable and blocked lists.
    /// </summary>
    private static void RecalculateRemoveBuildComponent(BuildComponent buildComponent)
    {
        FillInModifiedTerrainBlocks(buildComponent.ItemBuildComponent, buildComponent.TerrainBlock, buildComponent.RotationType);

        RemoveFromBuildComponentAndDict(buildComponent);

        buildComponent.MakeTerrainPlantsAction(true);

        ResetWalkables(false);

        ClearModifiedTerrainBlocks();
    }

    /// <summary>
    /// Walks every block the component recorded as affected and removes this component's entry from
    /// it.
    /// </summary>
    private static void RemoveFromBuildComponentAndDict(BuildComponent buildComponent)
    {
        foreach (TerrainBlock item in buildComponent.TerrainBlockBuildResultInfo.TerrainBlocksAffected)
        {
            MainManager.TerrainBlockInfoDataBase.RemoveEntry(item, buildComponent);
        }
    }

    //--------------------------------------------------
    //mods

    public static List<TerrainBlock> ModifiedTerrainBlocksWalkable = new List<TerrainBlock>(64);
    /// <summary>
    /// These are static scratch lists shared by every caller. Fills only append and never clear, so
    /// each fill must be paired with ClearModifiedTerrainBlocks before the next one, or footprints
    /// from two placements mix.
    /// </summary>
    public static List<TerrainBlock> ModifiedTerrainBlocksBlocked = new List<TerrainBlock>(64);
    public static List<TerrainBlock> ModifiedTerrainBlocksNpcJob = new List<TerrainBlock>(64);
    /// <summary>
    /// Each connector and reactor connector entry keeps a footprint cell together with its
    /// connector type.
    /// </summary>
    public static List<TerrainBlockConnector> ModifiedTerrainBlocksConnector = new List<TerrainBlockConnector>();
    public static List<TerrainBlockReactorConnector> ModifiedTerrainBlocksReactorConnector = new List<TerrainBlockReactorConnector>();

    /// <summary>
    /// Reads the footprint from the BuildComponentPre on the item's pre prefab, so the finished
    /// component and its pre share one footprint definition. That prefab must carry a
    /// BuildComponentPre.
    /// </summary>
    public static void FillInModifiedTerrainBlocks(ItemBuildComponent itemBuildComponent, TerrainBlock terrainBlock, BuildComponentBase.ROATATION_TYPE rotationType)
    {
        FillInModifiedTerrainBlocks(itemBuildComponent.PSIBuildGeneral.PrefabBuildComponentPre.GetComponent<BuildComponentPre>().TerrainBlockBuildInfo, terrainBlock, rotationType);
    }
    //--------------------------------------------------
    //fillers for dict infos

    public static void FillInModifiedTerrainBlocks(TerrainBlockBuildInfo terrainBlockBuildInfo, TerrainBlock terrainBlock, BuildComponentBase.ROATATION_TYPE rotationType)
    {
        // A null anchor block adds nothing. Otherwise each relative offset is rotated, shifted by
        // the anchor's index and then looked up. For example, offset (1,0,2) at DEG_90 rotates to
        // (2,0,-1), and with an anchor at (10,5,10) it becomes cell (12,5,9).
        if (terrainBlock == null)
        {
            return;
        }
        foreach (Vector3Int item in terrainBlockBuildInfo.TerrainBlocksBlocked)
        {
            ModifiedTerrainBlocksBlocked.Add(TF.GetTerrainBlockAtIndex(GetRotatetTerrainBlockIndex(item, rotationType) + terrainBlock.TerrainBlockIndex));
        }
        foreach (Vector3Int item in terrainBlockBuildInfo.TerrainBlocksWalkable)
        {
            ModifiedTerrainBlocksWalkable.Add(TF.GetTerrainBlockAtIndex(GetRotatetTerrainBlockIndex(item, rotationType) + terrainBlock.TerrainBlockIndex));
        }
        foreach (Vector3Int tb in terrainBlockBuildInfo.TerrainBlocksNpcJob)
        {
            ModifiedTerrainBlocksNpcJob.Add(TF.GetTerrainBlockAtIndex(GetRotatetTerrainBlockIndex(tb, rotationType) + terrainBlock.TerrainBlockIndex));
        }
        foreach (TerrainBlockConnectorInfo connecotrInfo in terrainBlockBuildInfo.TerrainBlockConnectorInfos)
        {
            ModifiedTerrainBlocksConnector.Add(new TerrainBlockConnector() { TerrainBlock = TF.GetTerrainBlockAtIndex(GetRotatetTerrainBlockIndex(connecotrInfo.TerrainBlockConnectorIndex, rotationType) + terrainBlock.TerrainBlockIndex), ConnectorType = connecotrInfo.ConnectorType });
        }

        foreach (TerrainBlockReactorConnectorInfo connecotrInfo in terrainBlockBuildInfo.TerrainBlockReactorConnectorInfos)
        {
            ModifiedTerrainBlocksReactorConnector.Add(new TerrainBlockReactorConnector() { TerrainBlock = TF.GetTerrainBlockAtIndex(GetRotatetTerrainBlockIndex(connecotrInfo.TerrainBlockConnectorIndex, rotationType) + terrainBlock.TerrainBlockIndex), ConnectorType = connecotrInfo.ConnectorType });
        }
        //--------------------------------------------------

        ModifiedTerrainBlocksBlocked.RemoveAll(item => item == null);
        // Null entries are dropped from every list, so cells whose lookup returned null disappear
        // from the footprint. The filter runs over each whole list, including entries left by
        // earlier fills.
        ModifiedTerrainBlocksWalkable.RemoveAll(item => item == null);
        ModifiedTerrainBlocksNpcJob.RemoveAll(item => item == null);
        ModifiedTerrainBlocksConnector.RemoveAll(item => item.TerrainBlock == null);
        ModifiedTerrainBlocksReactorConnector.RemoveAll(item => item.TerrainBlock == null);
    }
    //--------------------------------------------------

    public static void CreateTerrainBlockBuildResultInfo(TerrainBlockBuildInfo terrainBlockBuildInfo, TerrainBlockBuildResultInfo terrainBlockBuildResultInfo, TerrainBlock terrainBlockStart, BuildComponentBase.ROATATION_TYPE rotationType)
    {
        //--------------------------------------------------
        for (int i = 0; i < terrainBlockBuildInfo.TerrainBlocksNpcBuild.Count && i < terrainBlockBuildInfo.TerrainDirectionNpcBuild.Count; i++)
        {
            // Blocks and directions are paired by index, and the loop stops at the shorter list.
            // Three build cells with two directions therefore produce two actions. Build
            // directions are rotated as integer indices and cast to Vector3, while job directions
            // below use the float version of the same mapping. No null filtering is done on the
            // looked-up blocks.
            var tb = TF.GetTerrainBlockAtIndex(GetRotatetTerrainBlockIndex(terrainBlockBuildInfo.TerrainBlocksNpcBuild[i], rotationType) + terrainBlockStart.TerrainBlockIndex);
            var td = (Vector3)GetRotatetTerrainBlockIndex(terrainBlockBuildInfo.TerrainDirectionNpcBuild[i], rotationType);
            terrainBlockBuildResultInfo.TerrainBlockNpcJobActionsBuild.Add(new TerrainBlocKNpcJobAction() { TerrainBlock = tb, EndRotation = td });
        }
        for (int i = 0; i < terrainBlockBuildInfo.TerrainBlocksNpcJob.Count && i < terrainBlockBuildInfo.TerrainDirectionNpcJob.Count; i++)
        {
            var tb = TF.GetTerrainBlockAtIndex(GetRotatetTerrainBlockIndex(terrainBlockBuildInfo.TerrainBlocksNpcJob[i], rotationType) + terrainBlockStart.TerrainBlockIndex);
            var td = BuildingManager.GetRotatetTerrainBlockPosition(terrainBlockBuildInfo.TerrainDirectionNpcJob[i], rotationType);
            terrainBlockBuildResultInfo.TerrainBlockNpcJobActionsDo.Add(new TerrainBlocKNpcJobAction() { TerrainBlock = tb, EndRotation = td });
        }
        //--------------------------------------------------
    }
    //--------------------------------------------------
    //check build valid

    public static bool CheckMaxCountValid(BuildFurnitureInfoTotal buildFurnitureInfoTotal)
    {
        // A limit of zero or less means unlimited. Moves return true before any counting.
        if (buildFurnitureInfoTotal.ItemBuildComponent.PSIBuildGeneral.MaxUnitsPerPlayer <= 0)
            return true;
        if (buildFurnitureInfoTotal.IsMoveFurniture)
            return true;
        //--------------------------------------------------

        int count = 0;
        // Counts the owner's units with the same item ID, but only in the notice board, gathering
        // point, colony stone, interaction and space program lists, plus pending placements. Other
        // types are limited only through their pending pre entries.
        foreach (BuildComponentNoticeBoard b in MainManager.BuildingManager.BuildComponentsNoticeBoard)
        {
            if (b.ItemBuildComponent.PSIItem.ID == buildFurnitureInfoTotal.ItemBuildComponent.PSIItem.ID && buildFurnitureInfoTotal.OwnerID == b.NTIdentity.OwnerID)
            {
                count++;
            }
        }
        foreach (BuildComponentGatheringPoint b in MainManager.BuildingManager.BuildComponentsGatheringPoint)
        {
            if (b.ItemBuildComponent.PSIItem.ID == buildFurnitureInfoTotal.ItemBuildComponent.PSIItem.ID && buildFurnitureInfoTotal.OwnerID == b.NTIdentity.OwnerID)
            {
                count++;
            }
        }
        foreach (BuildComponentColonyStone b in MainManager.BuildingManager.BuildComponentsColonyStone)
        {
            if (b.ItemBuildComponent.PSIItem.ID == buildFurnitureInfoTotal.ItemBuildComponent.PSIItem.ID && buildFurnitureInfoTotal.OwnerID == b.NTIdentity.OwnerID)
            {
                count++;
            }
        }
        foreach (BuildComponentInteraction b in MainManager.BuildingManager.BuildComponentsInteraction)
        {
            if (b.ItemBuildComponent.PSIItem.ID == buildFurnitureInfoTotal.ItemBuildComponent.PSIItem.ID && buildFurnitureInfoTotal.OwnerID == b.NTIdentity.OwnerID)
            {
                count++;
            }
        }
        foreach (BuildComponentSpaceProgram b in MainManager.BuildingManager.BuildComponentsSpaceProgram)
        {
            if (b.ItemBuildComponent.PSIItem.ID == buildFurnitureInfoTotal.ItemBuildComponent.PSIItem.ID && buildFurnitureInfoTotal.OwnerID == b.NTIdentity.OwnerID)
            {
                count++;
            }
        }
        //--------------------------------------------------
        foreach (BuildComponentPre b in MainManager.BuildingManager.BuildPreManager.BuildComponentsPre)
        {
            // Pending placements count toward the limit. With a limit of 2, one built stone and
            // one pending pre give a count of 2, and 2 < 2 fails.
            if (b.ItemBuildComponent.PSIItem.ID == buildFurnitureInfoTotal.ItemBuildComponent.PSIItem.ID && buildFurnitureInfoTotal.OwnerID == b.NTIdentity.OwnerID)
            {
                count++;
            }
        }
        //--------------------------------------------------

        return (count < buildFurnitureInfoTotal.ItemBuildComponent.PSIBuildGeneral.MaxUnitsPerPlayer);
    }
    //--------------------------------------------------
    //get & check

    public static void CheckBuildFurnitureBlocksValid(BuildFurnitureInfoTotal buildFurnitureInfoTotal, bool isCheckOutSideBorder = true)
    {
        // The limit is checked once for the whole request. If it has been reached, every cell in
        // the request is marked invalid with MAX_COUNT_REACHED.
        bool maxCountValid = CheckMaxCountValid(buildFurnitureInfoTotal);

        for (int i = 0; i < buildFurnitureInfoTotal.BuildModeInfosSingle.Count; i++)
        {
            BuildModeInfoSingle item = buildFurnitureInfoTotal.BuildModeInfosSingle[i];
            // Each cell fills the shared lists for its own footprint. They are cleared again after
            // the checks that read them and before the next cell is processed.
            FillInModifiedTerrainBlocks(buildFurnitureInfoTotal.ItemBuildComponent, item.TerrainBlock, buildFurnitureInfoTotal.RotationType);

            // Validity starts as true and is passed by ref through every check that follows, each
            // of which can record a BIC reason as well.
            bool buildValid = true;
            BuildValidFunctions.CheckBuildValidNull(ref buildValid, buildFurnitureInfoTotal.RotationType, ModifiedTerrainBlocksBlocked, ModifiedTerrainBlocksConnector, ModifiedTerrainBlocksNpcJob, buildFurnitureInfoTotal.OwnerID, buildFurnitureInfoTotal.ItemBuildComponent.PSIBuildGeneral.IsNeedingAndBlockingTerrain, isCheckOutSideBorder);

            //--------------------------------------------------
            if (buildFurnitureInfoTotal.Mode == BuildFurnitureInfoTotal.MODE.DEEPDRILLING)
            {
                // Deep drilling runs three checks, each able to clear buildValid and each
                // recording its own BIC reason, so one cell can report several reasons. The cast
                // requires the item to be an ItemBuildComponentDeepDrilling.
                bool ddp = MainManager.BuildingManager.BuildDeepDrillingManager.CheckBuildComponentDeepDrillingValid(ModifiedTerrainBlocksConnector, ref buildValid);
                if (!ddp)
                {
                    BIC.Add(BIC.BUILD_INVALID_REASON.DEEP_PIPE_BLOCKED);
                }
                bool res = MainManager.TerrainManager.TerrainMineralResourceManager.CheckBuildComponentDeepDrillingBuildValid(ModifiedTerrainBlocksConnector, buildFurnitureInfoTotal.OwnerID, ref buildValid);
                if (!res)
                {
                    BIC.Add(BIC.BUILD_INVALID_REASON.NO_MINERAL_RESOURCE);
                }
                bool typeValid = MainManager.TerrainManager.TerrainMineralResourceManager.CheckBuildComponentDeepDrillingTypeBuildValid(ModifiedTerrainBlocksConnector, ((ItemBuildComponentDeepDrilling)buildFurnitureInfoTotal.ItemBuildComponent).PSIBuildComponentDeepDrilling.Type, buildFurnitureInfoTotal.OwnerID, ref buildValid);
                if (!typeValid)
                {
                    BIC.Add(BIC.BUILD_INVALID_REASON.WRONG_EXTRACTION_MACHINE);
                }
            }
            //--------------------------------------------------
            if (buildFurnitureInfoTotal.Mode == BuildFurnitureInfoTotal.MODE.LIGHTING_PROTECTOR_ROOF)
            {
                // The cell is passed by ref because CheckLPRoofValid sets its height offset from
                // the roof below.
                CheckLPRoofValid(buildFurnitureInfoTotal, ref item, ref buildValid);
            }
            //--------------------------------------------------

            CheckWindowValid(buildFurnitureInfoTotal, item, ref buildValid);
            //--------------------------------------------------

            ClearModifiedTerrainBlocks();

            //--------------------------------------------------
            if (!maxCountValid)
            {
                buildValid = false;
                BIC.Add(BIC.BUILD_INVALID_REASON.MAX_COUNT_REACHED);
            }
            //--------------------------------------------------

            if (buildFurnitureInfoTotal.IsMoveFurniture)
            {
                // A move needs a target component that exists and is not blocked. A null move
                // target makes the cell invalid without adding a BIC reason.
                if (buildFurnitureInfoTotal.BuildComponentMove == null || buildFurnitureInfoTotal.BuildComponentMove.IsMoveComponentBlocked())
                {
                    buildValid = false;
                }
            }
            //--------------------------------------------------
            buildFurnitureInfoTotal.BuildModeInfosSingle[i] = new BuildModeInfoSingle() { TerrainBlock = item.TerrainBlock, IsBuildingValid = buildValid, OffSet = item.OffSet };
        }
    }

    /// <summary>
    /// Only runs on cells that are still valid. The block under the cell must hold a built roof or,
    /// failing that, a pending roof. The cell becomes invalid if the roof's tile type is not FULL,
    /// if its rotation differs from the protector's, or if there is no roof at all. Whenever a roof
    /// is found, the cell's offset is raised by the roof's height type, even when the cell ends up
    /// invalid.
    /// </summary>
    private static void CheckLPRoofValid(BuildFurnitureInfoTotal buildFurnitureInfoTotal, ref BuildModeInfoSingle buildModeInfoSingle, ref bool buildValid)
    {
        if (!buildValid)
        {
            return;
        }
        var v0 = TF.TerrainBlockBottomBlock(buildModeInfoSingle.TerrainBlock);
        var v1 = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentRoof>(v0);
        if (v1 != null)
        {
            if (v1.BuildConstructionInfoSingle.RoofTileType != BuildRoofManager.ROOFTILETYPE.FULL || v1.RotationType != buildFurnitureInfoTotal.RotationType)
            {
                buildValid = false;
            }
            buildModeInfoSingle.OffSet = new Vector3(0, BuildRoofManager.GetOffSetOfRoofHeightType(v1.BuildConstructionInfoSingle.RoofHeightType), 0);
        }
        else
        {
            var v2 = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentPreRoof>(v0);
            if (v2 != null)
            {
                if (v2.BuildConstructionInfoSingle.RoofTileType != BuildRoofManager.ROOFTILETYPE.FULL || v2.RotationType != buildFurnitureInfoTotal.RotationType)
                {
                    buildValid = false;
                }
                buildModeInfoSingle.OffSet = new Vector3(0, BuildRoofManager.GetOffSetOfRoofHeightType(v2.BuildConstructionInfoSingle.RoofHeightType), 0);
            }
            else
            {
                buildValid = false;
            }
        }
    }

    /// <summary>
    /// Applies only when the item's prefab component is a window or a wall slot component and the
    /// target cell holds a built or pending window frame. The frame must face the same way as the
    /// build or the opposite way, as GetRotatedRotationType computes with DEG_180. Anything else in
    /// the cell leaves validity unchanged.
    /// </summary>
    private static void CheckWindowValid(BuildFurnitureInfoTotal buildFurnitureInfoTotal, BuildModeInfoSingle buildModeInfoSingle, ref bool buildValid)
    {
        if (!buildValid)
        {
            return;
        }
        BuildComponent v2 = buildFurnitureInfoTotal.ItemBuildComponent.PSIBuildGeneral.PrefabBuildComponent.GetComponent<BuildComponent>();
        if (v2 as BuildComponentWindow || v2 as BuildComponentWallSlotComponent)
        {
            var v1 = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentBase>(buildModeInfoSingle.TerrainBlock);
            if (v1 != null)
            {
                if (v1 as BuildComponentWindowFrame || v1 as BuildComponentPreWindowFrame)
                {
                    if (v1.RotationType != buildFurnitureInfoTotal.RotationType && v1.RotationType != GetRotatedRotationType(buildFurnitureInfoTotal.RotationType, BuildComponentBase.ROATATION_TYPE.DEG_180))
                        buildValid = false;
                }
            }
        }
    }

    //--------------------------------------------------
    public static BuildFurnitureInfoTotal BuildModeInfoTotalSERVERCHECK = new BuildFurnitureInfoTotal();

    /// <summary>
    /// Copies the network request into a single shared static instance, validates it, and writes
    /// the result back through nts. Because that instance is reused, a second check started before
    /// this one finishes would overwrite it.
    /// </summary>
    public static void CheckBuildTerrainBlocksValid(ref NTS_BuildFurnitureInfoTotal nts)
    {
        NTS_BuildFurnitureInfoTotal.CopyTo(BuildModeInfoTotalSERVERCHECK, nts);
        // With the debug flag set, every request is checked as the fake owner. This affects both
        // the max count and the owner ID passed to the terrain checks.
        if (DebugSettings.IS_FAKE_OWNER_ID_BUILD)
        {
            BuildModeInfoTotalSERVERCHECK.OwnerID = DebugSettings.FAKE_OWNER_ID;
        }
        CheckBuildFurnitureBlocksValid(BuildModeInfoTotalSERVERCHECK);
        nts = NTS_BuildFurnitureInfoTotal.ConvertFrom(BuildModeInfoTotalSERVERCHECK);
    }

    /// <summary>
    /// The branches are tested in order, and the pre prefab's components come first. An item whose
    /// pre is a deep drilling pre therefore gets DEEPDRILLING even if its item type would match a
    /// later branch.
    /// </summary>
    public static BuildFurnitureInfoTotal.MODE GetModeOfBuildFurnitureInfoTotal(ItemBuildComponent itemBuildComponent)
    {
        if (itemBuildComponent.PSIBuildGeneral.PrefabBuildComponentPre.GetComponent<BuildComponentPreDeepDrilling>() != null)
        {
            return BuildFurnitureInfoTotal.MODE.DEEPDRILLING;
        }
        else if (itemBuildComponent.PSIBuildGeneral.PrefabBuildComponentPre.GetComponent<BuildComponentPreReactorComponent>() != null)
        {
            return BuildFurnitureInfoTotal.MODE.REACTORCOMPONENT;
        }
        else if (itemBuildComponent.PSIBuildGeneral.PrefabBuildComponentPre.GetComponent<BuildComponentPreMineralResourceSensor>() != null)
        {
            return BuildFurnitureInfoTotal.MODE.RESOURCESCANNER;
        }
        else if (itemBuildComponent is ItemBuildComponentLightningProtector)
        {
            ItemBuildComponentLightningProtector ibclp = (ItemBuildComponentLightningProtector)itemBuildComponent;

            // Only the GROUND type is a free standing protector; every other type is placed on a
            // roof.
            if (ibclp.PSIBuildComponentLightingProtector.Type == BuildComponentLightningProtector.TYPE.GROUND)
            {
                return BuildFurnitureInfoTotal.MODE.LIGHTING_PROTECTOR;
            }
            else
            {
                return BuildFurnitureInfoTotal.MODE.LIGHTING_PROTECTOR_ROOF;
            }
        }
        else if (itemBuildComponent is ItemBuildComponentSprinkler)
        {
            return BuildFurnitureInfoTotal.MODE.SPRINKLER;
        }
        else if (itemBuildComponent is ItemBuildComponentAnimalCage)
        {
            // Animal cages use CIRCLE_SINGLE, and items that match no branch get NORMAL.
            return BuildFurnitureInfoTotal.MODE.CIRCLE_SINGLE;
        }
        else
        {
            return BuildFurnitureInfoTotal.MODE.NORMAL;
        }
    }

    //--------------------------------------------------

    public static void CheckBuildWallInfoTotalValid(BuildWallInfoTotal buildWallInfoTotal)
    {
        for (int i = 0; i < buildWallInfoTotal.BuildWallInfosSingle.Count; i++)
        {
            BuildWallInfoSingle item = buildWallInfoTotal.BuildWallInfosSingle[i];

            FillInModifiedTerrainBlocks(buildWallInfoTotal.ItemBuildComponent, item.TerrainBlock, buildWallInfoTotal.RotationType);
            // Validity starts from the IsBuildingValid already on the entry rather than from true.
            // false is passed where the furniture check passes IsNeedingAndBlockingTerrain. The
            // updated entry is stored back at index i.
            BuildValidFunctions.CheckBuildValidNull(ref item.IsBuildingValid, buildWallInfoTotal.RotationType, ModifiedTerrainBlocksBlocked, ModifiedTerrainBlocksConnector, ModifiedTerrainBlocksNpcJob, buildWallInfoTotal.OwnerID, false);
            ClearModifiedTerrainBlocks();

            buildWallInfoTotal.BuildWallInfosSingle[i] = item;
        }
    }

    //--------------------------------------------------
    public static BuildWallInfoTotal BuildWallInfoTotalSERVERCHECK = new BuildWallInfoTotal();

    /// <summary>
    /// Same static-instance pattern as the furniture server check, applied to walls, including the
    /// debug owner override.
    /// </summary>
    public static void CheckBuildWallInfoTotalValid(ref NTS_BuildWallInfoTotal nts)
    {
        NTS_BuildWallInfoTotal.CopyTo(BuildWallInfoTotalSERVERCHECK, nts);
        if (DebugSettings.IS_FAKE_OWNER_ID_BUILD)
        {
            BuildWallInfoTotalSERVERCHECK.OwnerID = DebugSettings.FAKE_OWNER_ID;
        }
        CheckBuildWallInfoTotalValid(BuildWallInfoTotalSERVERCHECK);
        nts = NTS_BuildWallInfoTotal.ConvertFrom(BuildWallInfoTotalSERVERCHECK);
    }

    //--------------------------------------------------

    public static void CheckBuildFenceInfoTotalValid(BuildFenceInfoTotal buildFenceInfoTotal)
    {
        for (int i = 0; i < buildFenceInfoTotal.BuildFenceInfosSingle.Count; i++)
        {
            BuildFenceInfoSingle item = buildFenceInfoTotal.BuildFenceInfosSingle[i];

            FillInModifiedTerrainBlocks(buildFenceInfoTotal.ItemBuildComponent, item.TerrainBlock, buildFenceInfoTotal.RotationType);
            // Fences go through the same per-cell steps as walls, with the same starting validity
            // and the same false argument.
            BuildValidFunctions.CheckBuildValidNull(ref item.IsBuildingValid, buildFenceInfoTotal.RotationType, ModifiedTerrainBlocksBlocked, ModifiedTerrainBlocksConnector, ModifiedTerrainBlocksNpcJob, buildFenceInfoTotal.OwnerID, false);
            ClearModifiedTerrainBlocks();

            buildFenceInfoTotal.BuildFenceInfosSingle[i] = item;
        }
    }
    //--------------------------------------------------
    public static BuildFenceInfoTotal BuildFenceInfoTotalSERVERCHECK = new BuildFenceInfoTotal();

    /// <summary>
    /// Static-instance server check for fences; the shared instance is overwritten on each call.
    /// </summary>
    public static void CheckBuildFenceInfoTotalValid(ref NTS_BuildFenceInfoTotal nts)
    {
        NTS_BuildFenceInfoTotal.CopyTo(BuildFenceInfoTotalSERVERCHECK, nts);
        if (DebugSettings.IS_FAKE_OWNER_ID_BUILD)
        {
            BuildFenceInfoTotalSERVERCHECK.OwnerID = DebugSettings.FAKE_OWNER_ID;
        }
        CheckBuildFenceInfoTotalValid(BuildFenceInfoTotalSERVERCHECK);
        nts = NTS_BuildFenceInfoTotal.ConvertFrom(BuildFenceInfoTotalSERVERCHECK);
    }

    //--------------------------------------------------
    //visualizer

    public static void TryVisualizeBuildNpcJobs(BuildFurnitureInfoTotal buildModeInfoTotal)
    {
        // Hides every NPC job, power connector and switch connector visualizer first, so a null or
        // empty request leaves nothing shown. Only the first cell of the request is previewed.
        foreach (VisualizerBuildComponentNpcJob item in MainManager.VisualisationManager.VisualizersBuildComponentNpcJob)
        {
            item.SetVisible(false);
        }
        foreach (VizualizerPowerConnector item in MainManager.VisualisationManager.VisualizersPowerConnectors)
        {
            item.SetVisible(false);
        }
        foreach (VizualizerPowerConnector item in MainManager.VisualisationManager.VisualizersPowerConnectorsSwitch)
        {
            item.SetVisible(false);
        }
        //--------------------------------------------------
        if (buildModeInfoTotal == null || buildModeInfoTotal.BuildModeInfosSingle.Count == 0)
        {
            return;
        }
        // Fills the shared lists for the first cell only; they are cleared at the end of this
        // method. An early return added between here and the clear would leave them filled for the
        // next caller.
        FillInModifiedTerrainBlocks(buildModeInfoTotal.ItemBuildComponent, buildModeInfoTotal.BuildModeInfosSingle[0].TerrainBlock, buildModeInfoTotal.RotationType);
        //--------------------------------------------------
        for (int i = 0; i < ModifiedTerrainBlocksNpcJob.Count && i < MainManager.VisualisationManager.VisualizersBuildComponentNpcJob.Count; i++)
        {
            // One marker is shown per job cell, up to the size of the pool; job cells beyond the
            // pool get no marker.
            MainManager.VisualisationManager.VisualizersBuildComponentNpcJob[i].SetVisible(true);

            // Each marker is placed on the top middle of its cell and raised by 0.01 so it sits
            // just above the surface.
            MainManager.VisualisationManager.VisualizersBuildComponentNpcJob[i].transform.position = TF.GetTerrainBlockGlobalTopMiddlePosition(ModifiedTerrainBlocksNpcJob[i]) + new Vector3(0, 0.01f, 0);
            // Colour priority: an invalid placement comes first, then a walkable job cell counts
            // as valid, and anything else is shown yellow.
            if (!buildModeInfoTotal.BuildModeInfosSingle[0].IsBuildingValid)
            {
                MainManager.VisualisationManager.VisualizersBuildComponentNpcJob[i].SetValid(MainManager.Constants.COLOR_NPC_JOB_VIS_INVALID);
            }
            else if (ModifiedTerrainBlocksNpcJob[i].IsWalkable)
            {
                MainManager.VisualisationManager.VisualizersBuildComponentNpcJob[i].SetValid(MainManager.Constants.COLOR_NPC_JOB_VIS_VALID);
            }
            else
            {
                MainManager.VisualisationManager.VisualizersBuildComponentNpcJob[i].SetValid(MainManager.Constants.COLOR_NPC_JOB_VIS_YELLOW);
            }
        }
        //--------------------------------------------------
        for (int i = 0, j = 0; i < ModifiedTerrainBlocksConnector.Count && j < MainManager.VisualisationManager.VisualizersPowerConnectors.Count; i++, j++)
        {
            // i walks the connectors and j walks the visualizer pool. A non-power connector undoes
            // the j increment, so pool slots go only to power connectors. With connectors [other,
            // power], the power connector gets slot 0.
            if (ModifiedTerrainBlocksConnector[i].ConnectorType == BuildComponentBase.CONNECTOR_TYPE.POWER_CONNECTOR)
            {
                MainManager.VisualisationManager.VisualizersPowerConnectors[j].SetVisible(true);

                MainManager.VisualisationManager.VisualizersPowerConnectors[j].transform.position = TF.GetTerrainBlockGlobalBottomMiddlePosition(ModifiedTerrainBlocksConnector[i].TerrainBlock) + new Vector3(0, 0, 0);
                if (!buildModeInfoTotal.BuildModeInfosSingle[0].IsBuildingValid)
                {
                    MainManager.VisualisationManager.VisualizersPowerConnectors[j].MeshRenderer.sharedMaterial.SetColor("_ColorHighLight", MainManager.Constants.COLOR_BUILD_POWERCONNECTOR_INVALID);
                }
                else
                {
                    // A connector counts as connected when a built or pending power cable sits on
                    // the top face of the block below it.
                    string pcKey = BMF.GetPCKey(TF.TerrainBlockBottomBlock(ModifiedTerrainBlocksConnector[i].TerrainBlock), BuildingManager.DIRECTION_TYPE.TOP);
                    if (MainManager.BuildingManager.BuildPowerManager.GetBuildComponentPowerCableOfTerrainBlock(pcKey) != null || MainManager.BuildingManager.BuildPreManager.GetBuildComponentPrePowerCableAtTerrainBlock(pcKey) != null)
                    {
                        MainManager.VisualisationManager.VisualizersPowerConnectors[j].MeshRenderer.sharedMaterial.SetColor("_ColorHighLight", MainManager.Constants.COLOR_BUILD_POWERCONNECTOR_CONNECTED);
                    }
                    else
                    {
                        MainManager.VisualisationManager.VisualizersPowerConnectors[j].MeshRenderer.sharedMaterial.SetColor("_ColorHighLight", MainManager.Constants.COLOR_BUILD_POWERCONNECTOR_DISCONNECTED);
                    }
                }
            }
            else
            {
                j--;
            }
        }
        //--------------------------------------------------
        if (buildModeInfoTotal.ItemBuildComponent.PSIBuildGeneral.PrefabBuildComponent != null && buildModeInfoTotal.ItemBuildComponent.PSIBuildGeneral.PrefabBuildComponent.GetComponent<BuildComponentPowerSwitch>() != null && buildModeInfoTotal.TerrainBlockArea.Count != 0)
        {
            // A switch previews a single connector at the first area block and always uses the
            // first switch visualizer.
            int i = 0;
            MainManager.VisualisationManager.VisualizersPowerConnectorsSwitch[i].SetVisible(true);

            MainManager.VisualisationManager.VisualizersPowerConnectorsSwitch[i].transform.position = TF.GetTerrainBlockGlobalBottomMiddlePosition(buildModeInfoTotal.TerrainBlockArea[0]) + new Vector3(0, 0, 0);
            if (!buildModeInfoTotal.BuildModeInfosSingle[0].IsBuildingValid)
            {
                MainManager.VisualisationManager.VisualizersPowerConnectorsSwitch[i].MeshRenderer.sharedMaterial.SetColor("_ColorHighLight", MainManager.Constants.COLOR_BUILD_POWERCONNECTOR_INVALID);
            }
            else
            {
                string pcKey = BMF.GetPCKey(TF.TerrainBlockBottomBlock(buildModeInfoTotal.TerrainBlockArea[0]), BuildingManager.DIRECTION_TYPE.TOP);
                if (MainManager.BuildingManager.BuildPowerManager.GetBuildComponentPowerCableOfTerrainBlock(pcKey) != null || MainManager.BuildingManager.BuildPreManager.GetBuildComponentPrePowerCableAtTerrainBlock(pcKey) != null)
                {
                    MainManager.VisualisationManager.VisualizersPowerConnectorsSwitch[i].MeshRenderer.sharedMaterial.SetColor("_ColorHighLight", MainManager.Constants.COLOR_BUILD_POWERCONNECTOR_CONNECTED);
                }
                else
                {
                    MainManager.VisualisationManager.VisualizersPowerConnectorsSwitch[i].MeshRenderer.sharedMaterial.SetColor("_ColorHighLight", MainManager.Constants.COLOR_BUILD_POWERCONNECTOR_DISCONNECTED);
                }
            }
        }
        ClearModifiedTerrainBlocks();
    }
    //--------------------------------------------------
    //--------------------------------------------------

    static List<TerrainBlock> terrainBlockWalkablesCheck = new List<TerrainBlock>();
    /// <summary>
    /// TerrainBlocksToCheckWalkable also serves as the visited set for ResetWalkables, so each
    /// block's nav level is rechecked at most once per call. TerrainBlocksBlockedToCheck holds a
    /// non-null copy of the blocked cells.
    /// </summary>
    public static List<TerrainBlock> TerrainBlocksToCheckWalkable = new List<TerrainBlock>();
    public static List<TerrainBlock> TerrainBlocksBlockedToCheck = new List<TerrainBlock>();

    /// <summary>
    /// Wraps one block in the reused list. The list is cleared first so nothing from earlier calls
    /// remains.
    /// </summary>
    public static void ResetWalkablesFromList(TerrainBlock terrainBlock, bool add)
    {
        terrainBlockWalkablesCheck.Clear();
        terrainBlockWalkablesCheck.Add(terrainBlock);
        ResetWalkablesFromList(terrainBlockWalkablesCheck, add);
    }


    /// <summary>
    /// Treats the given blocks as blocked cells and recomputes walkability around them. It clears
    /// all shared scratch lists at the end, so it must not run between a
    /// FillInModifiedTerrainBlocks call and the code that reads that fill's result.
    /// </summary>
    public static void ResetWalkablesFromList(List<TerrainBlock> terrainBlocks, bool add)
    {
        foreach (TerrainBlock tb in terrainBlocks)
        {
            ModifiedTerrainBlocksBlocked.Add(tb);
        }

        ResetWalkables(add);

        ClearModifiedTerrainBlocks();
    }


    /// <summary>
    /// Sets the component walkable flag on the footprint's walkable cells to the add value. Every
    /// blocked cell and the HUMANWALKHEIGHT blocks below it then get their nav level rechecked.
    /// With HUMANWALKHEIGHT set to 2, a blocked cell at y 5 rechecks y 5, 4 and 3.
    /// </summary>
    public static void ResetWalkables(bool add)
    {
        //--------------------------------------------------
        foreach (TerrainBlock item in ModifiedTerrainBlocksWalkable)
        {
            // Building marks these cells walkable by component and removal unmarks them, because
            // the flag simply takes the add value.
            item.IsWalkableByComponent = add;
        }
        //--------------------------------------------------

        TerrainBlocksBlockedToCheck.Clear();
        foreach (TerrainBlock item in ModifiedTerrainBlocksBlocked)
        {
            // Null blocked cells are skipped so neither the sort nor the downward walk ever starts
            // from null.
            if (item != null)
            {
                TerrainBlocksBlockedToCheck.Add(item);
            }
        }
        if (!add && ModifiedTerrainBlocksWalkable.Count != 0)
        {
            //if only parts walkable, sort blocked higher to lower so a higher blocked block can access lower blocked blocks for walkable check
            TerrainBlocksBlockedToCheck.Sort(delegate (TerrainBlock x, TerrainBlock y)
            {
                return y.TerrainBlockIndex.y.CompareTo(x.TerrainBlockIndex.y);
            });
        }

        TerrainBlocksToCheckWalkable.Clear();
        foreach (TerrainBlock item in TerrainBlocksBlockedToCheck)
        {
            TerrainBlock tb = item;
            // The loop covers the cell itself plus HUMANWALKHEIGHT cells below it.
            for (int i = 0; i < Settings.HUMANWALKHEIGHT + 1; i++)
            {
                if (tb == null)
                {
                    // Once the walk goes past the bottom, tb stays null because the step to the
                    // lower block is skipped, so the remaining passes do nothing.
                    continue;
                }
                if (!TerrainBlocksToCheckWalkable.Contains(tb))
                {
                    // A door on the block above makes the nav recheck treat this cell as a door
                    // cell. When a nav level exists, the door's TPNL is copied onto it.
                    BuildComponentDoor door = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentDoor>(TF.TerrainBlockTopBlock(tb));
                    TerrainNavigationManager.ReCheckTerrainBlockNavLevel(tb, door == null ? false : true);
                    if (door != null && tb.TerrainNavLevel != null)
                    {
                        TerrainNavigationManager.SetTPNLOfTerrainNavLevel(tb.TerrainNavLevel, door.TPNL);
                    }
                    TerrainBlocksToCheckWalkable.Add(tb);
                }
                //check lower
                tb = TF.TerrainBlockBottomBlock(tb);
            }
        }
    }

    /// <summary>
    /// Only sets the walkable flag on the filled walkable cells. Unlike ResetWalkables, it does no
    /// nav rechecks and never clears the flag. The caller must fill the shared lists beforehand and
    /// clear them afterwards.
    /// </summary>
    public static void LoadWalkables()
    {
        foreach (TerrainBlock item in ModifiedTerrainBlocksWalkable)
        {
            item.IsWalkableByComponent = true;
        }
    }

    //--------------------------------------------------

    public static void ClearModifiedTerrainBlocks()
    {
        // Empties all five scratch lists. Every fill made by this class is followed by a call to
        // this method.
        ModifiedTerrainBlocksConnector.Clear();
        ModifiedTerrainBlocksWalkable.Clear();
        ModifiedTerrainBlocksBlocked.Clear();
        ModifiedTerrainBlocksNpcJob.Clear();
        ModifiedTerrainBlocksReactorConnector.Clear();
    }
    //--------------------------------------------------
    //calc new rotated index

    public static TerrainBlock GetRotatetTerrainBlock(TerrainBlock terrainBlock, BuildComponentBase.ROATATION_TYPE RotationType)
    {
        // Rotates the block's absolute index around the origin of the index space, not around an
        // anchor. Index (3,1,0) at DEG_90 becomes (0,1,-3) before the lookup.
        return TF.GetTerrainBlockAtIndex(GetRotatetTerrainBlockIndex(terrainBlock.TerrainBlockIndex, RotationType));
    }

    /// <summary>
    /// Quarter turns about the y axis that match the quaternions from GetRotationOfRotationType. At
    /// DEG_90 the offset (1,0,0) becomes (0,0,-1), just as Quaternion.Euler(0,90,0) turns that
    /// vector. Height never changes, and an unlisted rotation value returns the input unchanged.
    /// </summary>
    public static Vector3Int GetRotatetTerrainBlockIndex(Vector3Int terrainBlockIndex, BuildComponentBase.ROATATION_TYPE RotationType)
    {
        if (RotationType == BuildComponentBase.ROATATION_TYPE.DEG_0)
        {
            return terrainBlockIndex;
        }
        if (RotationType == BuildComponentBase.ROATATION_TYPE.DEG_90)
        {
            return new Vector3Int(terrainBlockIndex.z, terrainBlockIndex.y, -terrainBlockIndex.x);
        }
        if (RotationType == BuildComponentBase.ROATATION_TYPE.DEG_180)
        {
            return new Vector3Int(-terrainBlockIndex.x, terrainBlockIndex.y, -terrainBlockIndex.z);
        }
        if (RotationType == BuildComponentBase.ROATATION_TYPE.DEG_270)
        {
            return new Vector3Int(-terrainBlockIndex.z, terrainBlockIndex.y, terrainBlockIndex.x);
        }

        return terrainBlockIndex;
    }

    /// <summary>
    /// Float version of the same mapping, used for directions such as NPC job end rotations.
    /// </summary>
    public static Vector3 GetRotatetTerrainBlockPosition(Vector3 terrainBlockPosition, BuildComponentBase.ROATATION_TYPE RotationType)
    {
        if (RotationType == BuildComponentBase.ROATATION_TYPE.DEG_0)
        {
            return terrainBlockPosition;
        }
        if (RotationType == BuildComponentBase.ROATATION_TYPE.DEG_90)
        {
            return new Vector3(terrainBlockPosition.z, terrainBlockPosition.y, -terrainBlockPosition.x);
        }
        if (RotationType == BuildComponentBase.ROATATION_TYPE.DEG_180)
        {
            return new Vector3(-terrainBlockPosition.x, terrainBlockPosition.y, -terrainBlockPosition.z);
        }
        if (RotationType == BuildComponentBase.ROATATION_TYPE.DEG_270)
        {
            return new Vector3(-terrainBlockPosition.z, terrainBlockPosition.y, terrainBlockPosition.x);
        }

        return terrainBlockPosition;
    }

    /// <summary>
    /// Turns an area size with the same mapping, so components can come out negative: (2,1,3) at
    /// DEG_90 gives (3,1,-2).
    /// </summary>
    public static Vector3Int GetRotatetArea(Vector3Int area, BuildComponentBase.ROATATION_TYPE RotationType)
    {
        if (RotationType == BuildComponentBase.ROATATION_TYPE.DEG_0)
        {
            return area;
        }
        if (RotationType == BuildComponentBase.ROATATION_TYPE.DEG_90)
        {
            return new Vector3Int(area.z, area.y, -area.x);
        }
        if (RotationType == BuildComponentBase.ROATATION_TYPE.DEG_180)
        {
            return new Vector3Int(-area.x, area.y, -area.z);
        }
        if (RotationType == BuildComponentBase.ROATATION_TYPE.DEG_270)
        {
            return new Vector3Int(-area.z, area.y, area.x);
        }

        return area;
    }
    //--------------------------------------------------

    public static Quaternion GetRotationOfRotationType(BuildComponentBase.ROATATION_TYPE RotationType)
    {
        // Unlisted rotation values fall through to Quaternion.identity, which is the same result
        // as DEG_0.
        if (RotationType == BuildComponentBase.ROATATION_TYPE.DEG_0)
        {
            return Quaternion.Euler(new Vector3(0, 0, 0));
        }
        if (RotationType == BuildComponentBase.ROATATION_TYPE.DEG_90)
        {
            return Quaternion.Euler(new Vector3(0, 90, 0));
        }
        if (RotationType == BuildComponentBase.ROATATION_TYPE.DEG_180)
        {
            return Quaternion.Euler(new Vector3(0, 180, 0));
        }
        if (RotationType == BuildComponentBase.ROATATION_TYPE.DEG_270)
        {
            return Quaternion.Euler(new Vector3(0, 270, 0));
        }


        return Quaternion.identity;
    }

    /// <summary>
    /// Adds two rotations by their positions in the enum's value list and wraps once past the end.
    /// If the enum holds DEG_0, DEG_90, DEG_180 and DEG_270 in that order, DEG_270 plus DEG_180
    /// gives positions 3 and 2. The sum 5 is past the end, so 2 becomes -2 and the result is
    /// position 1, DEG_90.
    /// </summary>
    public static BuildComponentBase.ROATATION_TYPE GetRotatedRotationType(BuildComponentBase.ROATATION_TYPE RotationType0, BuildComponentBase.ROATATION_TYPE RotationType1)
    {
        BuildComponentBase.ROATATION_TYPE[] values = (BuildComponentBase.ROATATION_TYPE[])System.Enum.GetValues(RotationType0.GetType());
        int index0 = System.Array.IndexOf(values, RotationType0);
        int index1 = System.Array.IndexOf(values, RotationType1);

        if (index0 + index1 >= values.Length)
        {
            index1 -= values.Length;
        }

        return values[index0 + index1];
    }

    /// <summary>
    /// Swaps DEG_90 and DEG_270. DEG_0 and DEG_180 are their own inverses and come back unchanged.
    /// </summary>
    public static BuildComponentBase.ROATATION_TYPE InvertRotationTpye(BuildComponentBase.ROATATION_TYPE RotationType)
    {
        if (RotationType == BuildComponentBase.ROATATION_TYPE.DEG_90)
        {
            return BuildComponentBase.ROATATION_TYPE.DEG_270;
        }
        if (RotationType == BuildComponentBase.ROATATION_TYPE.DEG_270)
        {
            return BuildComponentBase.ROATATION_TYPE.DEG_90;
        }
        return RotationType;
    }
    //--------------------------------------------------

    public static Vector3 GetPointOfBuildComponent(BuildComponentBase buildComponent, Vector3 localPosition)
    {
        // Anchors at the bottom middle of the component's block and adds the local position turned
        // by the component's rotation. At DEG_180, a local (1,0,0) ends up one unit toward -x from
        // that point.
        return GetPointOfRotationType(buildComponent.TerrainBlock, buildComponent.RotationType, localPosition);
    }

    /// <summary>
    /// Same calculation, but anchored at a given world position while still using the component's
    /// rotation.
    /// </summary>
    public static Vector3 GetPointOfBuildComponent(BuildComponentBase buildComponent, Vector3 startPosition, Vector3 localPosition)
    {
        return GetPointOfRotationType(startPosition, buildComponent.RotationType, localPosition);
    }


    public static Vector3 GetPointOfRotationType(TerrainBlock terrainBlock, BuildComponentBase.ROATATION_TYPE rotationType, Vector3 localPosition)
    {
        Vector3 pos = TF.GetTerrainBlockGlobalBottomMiddlePosition(terrainBlock);
        return pos + BuildingManager.GetRotationOfRotationType(rotationType) * localPosition;
    }


    public static Vector3 GetPointOfRotationType(Vector3 position, BuildComponentBase.ROATATION_TYPE rotationType, Vector3 localPosition)
    {
        return position + BuildingManager.GetRotationOfRotationType(rotationType) * localPosition;
    }
    //--------------------------------------------------

    public static Vector3 GetPointOfBuildComponentPre(BuildComponentPre buildComponentPre, Vector3 localPosition)
    {
        // Same calculation for a pending placement, anchored at the bottom middle of its block and
        // turned by its rotation.
        Vector3 pos = TF.GetTerrainBlockGlobalBottomMiddlePosition(buildComponentPre.TerrainBlock);
        return pos + BuildingManager.GetRotationOfRotationType(buildComponentPre.RotationType) * localPosition;
    }

    //--------------------------------------------------

    public void SetAllSpeeds(float speed)
    {
        // Passes the speed value to the components in the lists named below; lists not named here
        // receive no call.
        foreach (BuildComponentFenceDoor item in BuildComponentsFenceDoor)
        {
            item.SetAllSpeeds(speed);
        }
        foreach (BuildComponentCraft item in BuildComponentsCraft)
        {
            item.SetAllSpeeds(speed);
        }
        foreach (BuildComponentScience item in BuildComponentsScience)
        {
            item.SetAllSpeeds(speed);
        }
        foreach (BuildComponentChimney item in BuildComponentsChimney)
        {
            item.SetAllSpeeds(speed);
        }
        foreach (BuildComponentTable item in BuildComponentsTable)
        {
            item.SetAllSpeeds(speed);
        }
        foreach (BuildComponentBed item in BuildComponentsBed)
        {
            item.SetAllSpeeds(speed);
        }
        foreach (BuildComponentDoor item in BuildComponentsDoor)
        {
            item.SetAllSpeeds(speed);
        }
        foreach (BuildComponentWindow item in BuildComponentsWindow)
        {
            item.SetAllSpeeds(speed);
        }
        foreach (BuildComponentClothes item in BuildComponentsClothes)
        {
            item.SetAllSpeeds(speed);
        }
        foreach (BuildComponentBeautification item in BuildComponentsBeautification)
        {
            item.SetAllSpeeds(speed);
        }
        foreach (BuildComponentPowerGenerator item in BuildComponentsPowerGenerator)
        {
            item.SetAllSpeeds(speed);
        }
        foreach (BuildComponentPowerSwitch item in BuildComponentsPowerSwitch)
        {
            item.SetAllSpeeds(speed);
        }
        foreach (BuildComponentPowerStorage item in BuildComponentsPowerStorage)
        {
            item.SetAllSpeeds(speed);
        }
        foreach (BuildComponentVentilation item in BuildComponentsVentilation)
        {
            item.SetAllSpeeds(speed);
        }
        foreach (BuildComponentCooling item in BuildComponentsCooling)
        {
            item.SetAllSpeeds(speed);
        }
        foreach (BuildComponentResourceScanner item in BuildComponentsMineralResourceSensor)
        {
            item.SetAllSpeeds(speed);
        }
        foreach (BuildComponentTurret item in BuildComponentsTurret)
        {
            item.SetAllSpeeds(speed);
        }
        foreach (BuildComponentLightningProtector item in BuildComponentsLightningProtector)
        {
            item.SetAllSpeeds(speed);
        }
        foreach (BuildComponentPumpJack item in BuildComponentsPumpJack)
        {
            item.SetAllSpeeds(speed);
        }
        foreach (BuildComponentTestTarget item in BuildComponentsTestTarget)
        {
            item.SetAllSpeeds(speed);
        }
        foreach (BuildComponentArtillery item in BuildComponentsArtillery)
        {
            item.SetAllSpeeds(speed);
        }
        foreach (BuildComponentWeatherForecastMachine item in BuildComponentsWeatherForecastMachine)
        {
            item.SetAllSpeeds(speed);
        }
        foreach (BuildComponentSprinkler item in BuildComponentsSprinkler)
        {
            item.SetAllSpeeds(speed);
        }
        foreach (BuildComponentColonyStone item in BuildComponentsColonyStone)
        {
            item.SetAllSpeeds(speed);
        }
        foreach (BuildComponentResourceBurner item in BuildComponentsResourceBurner)
        {
            item.SetAllSpeeds(speed);
        }
        foreach (BuildComponentReactorComponent item in BuildComponentsReactorComponent)
        {
            item.SetAllSpeeds(speed);
        }
        foreach (BuildComponentDisposal item in BuildComponentsDisposal)
        {
            item.SetAllSpeeds(speed);
        }
        foreach (BuildComponentNest item in BuildComponentsNest)
        {
            item.SetAllSpeeds(speed);
        }
        foreach (BuildComponentNoticeBoard item in BuildComponentsNoticeBoard)
        {
            item.SetAllSpeeds(speed);
        }
        foreach (BuildComponentEntertainment item in BuildComponentsEntertainment)
        {
            item.SetAllSpeeds(speed);
        }
        foreach (BuildComponentOnWall item in BuildComponentsOnWall)
        {
            item.SetAllSpeeds(speed);
        }
        foreach (BuildComponentGatheringPoint item in BuildComponentsGatheringPoint)
        {
            item.SetAllSpeeds(speed);
        }
        foreach (BuildComponentInteraction item in BuildComponentsInteraction)
        {
            item.SetAllSpeeds(speed);
        }
        foreach (BuildComponentRadioComponent item in BuildComponentsRadioComponent)
        {
            item.SetAllSpeeds(speed);
        }
        foreach (BuildComponentSpaceProgram item in BuildComponentsSpaceProgram)
        {
            item.SetAllSpeeds(speed);
        }
    }

    //--------------------------------------------------

    public void ResetTransparency()
    {
        // Uses the all-lists walk without clearing, so every tracked component is reset and stays
        // registered.
        IterateThroughAllListsWithAction(ActionResetTransparency, false);
    }

    //--------------------------------------------------
    //helper

    void IterateThroughAllListsWithAction(Action<BuildComponent> action, bool isClear = false)
    {
        // Walks every typed list except the solar one, finishing each list before starting the
        // next; with isClear, each list is emptied right after its walk. The action must not add
        // to or remove from the list being walked, because List's enumerator throws when the list
        // is modified.
        IterateThroughListWithAction(BuildComponentsGrave, action, isClear);
        IterateThroughListWithAction(BuildComponentsFeeder, action, isClear);
        IterateThroughListWithAction(BuildComponentsAnimalCage, action, isClear);
        IterateThroughListWithAction(BuildComponentsFoundation, action, isClear);
        IterateThroughListWithAction(BuildComponentsWall, action, isClear);
        IterateThroughListWithAction(BuildComponentsDoorFrame, action, isClear);
        IterateThroughListWithAction(BuildComponentsWindowFrame, action, isClear);
        IterateThroughListWithAction(BuildComponentsRoof, action, isClear);
        IterateThroughListWithAction(BuildComponentsChimney, action, isClear);
        IterateThroughListWithAction(BuildComponentsFence, action, isClear);
        IterateThroughListWithAction(BuildComponentsFenceDoor, action, isClear);
        IterateThroughListWithAction(BuildComponentsStair, action, isClear);
        IterateThroughListWithAction(BuildComponentsCraft, action, isClear);
        IterateThroughListWithAction(BuildComponentsScience, action, isClear);
        IterateThroughListWithAction(BuildComponentsTable, action, isClear);
        IterateThroughListWithAction(BuildComponentsBed, action, isClear);
        IterateThroughListWithAction(BuildComponentsDoor, action, isClear);
        IterateThroughListWithAction(BuildComponentsWindow, action, isClear);
        IterateThroughListWithAction(BuildComponentsClothes, action, isClear);
        IterateThroughListWithAction(BuildComponentsBeautification, action, isClear);
        IterateThroughListWithAction(BuildComponentsPowerGenerator, action, isClear);
        IterateThroughListWithAction(BuildComponentsPowerSwitch, action, isClear);
        IterateThroughListWithAction(BuildComponentsPowerCableMPConnector, action, isClear);
        IterateThroughListWithAction(BuildComponentsPowerStorage, action, isClear);
        IterateThroughListWithAction(BuildComponentsVentilation, action, isClear);
        IterateThroughListWithAction(BuildComponentsCooling, action, isClear);
        IterateThroughListWithAction(BuildComponentsMineralResourceSensor, action, isClear);
        IterateThroughListWithAction(BuildComponentsTurret, action, isClear);
        IterateThroughListWithAction(BuildComponentsLightningProtector, action, isClear);
        IterateThroughListWithAction(BuildComponentsPumpJack, action, isClear);
        IterateThroughListWithAction(BuildComponentsTestTarget, action, isClear);
        IterateThroughListWithAction(BuildComponentsArtillery, action, isClear);
        IterateThroughListWithAction(BuildComponentsWeatherForecastMachine, action, isClear);
        IterateThroughListWithAction(BuildComponentsSprinkler, action, isClear);
        IterateThroughListWithAction(BuildComponentsColonyStone, action, isClear);
        IterateThroughListWithAction(BuildComponentsResourceBurner, action, isClear);
        IterateThroughListWithAction(BuildComponentsReactorComponent, action, isClear);
        IterateThroughListWithAction(BuildComponentsDisposal, action, isClear);
        IterateThroughListWithAction(BuildComponentsNest, action, isClear);
        IterateThroughListWithAction(BuildComponentsNoticeBoard, action, isClear);
        IterateThroughListWithAction(BuildComponentsEntertainment, action, isClear);
        IterateThroughListWithAction(BuildComponentsOnWall, action, isClear);
        IterateThroughListWithAction(BuildComponentsGatheringPoint, action, isClear);
        IterateThroughListWithAction(BuildComponentsInteraction, action, isClear);
        IterateThroughListWithAction(BuildComponentsRadioComponent, action, isClear);
        IterateThroughListWithAction(BuildComponentsSpaceProgram, action, isClear);
    }

    /// <summary>
    /// Walks a narrower set of lists and never clears them. Foundations, walls, door and window
    /// frames, roofs, chimneys, fences, stairs, windows, turrets, nests, on-wall components and
    /// gathering points are not passed to the action.
    /// </summary>
    public void IterateThroughListAIAttack(Action<BuildComponent> action)
    {
        IterateThroughListWithAction(BuildComponentsGrave, action);
        IterateThroughListWithAction(BuildComponentsFeeder, action);
        IterateThroughListWithAction(BuildComponentsAnimalCage, action);
        IterateThroughListWithAction(BuildComponentsFenceDoor, action);
        IterateThroughListWithAction(BuildComponentsCraft, action);
        IterateThroughListWithAction(BuildComponentsScience, action);
        IterateThroughListWithAction(BuildComponentsTable, action);
        IterateThroughListWithAction(BuildComponentsBed, action);
        IterateThroughListWithAction(BuildComponentsDoor, action);
        IterateThroughListWithAction(BuildComponentsClothes, action);
        IterateThroughListWithAction(BuildComponentsBeautification, action);
        IterateThroughListWithAction(BuildComponentsPowerGenerator, action);
        IterateThroughListWithAction(BuildComponentsPowerSwitch, action);
        IterateThroughListWithAction(BuildComponentsPowerCableMPConnector, action);
        IterateThroughListWithAction(BuildComponentsPowerStorage, action);
        IterateThroughListWithAction(BuildComponentsVentilation, action);
        IterateThroughListWithAction(BuildComponentsCooling, action);
        IterateThroughListWithAction(BuildComponentsMineralResourceSensor, action);
        IterateThroughListWithAction(BuildComponentsLightningProtector, action);
        IterateThroughListWithAction(BuildComponentsPumpJack, action);
        IterateThroughListWithAction(BuildComponentsTestTarget, action);
        IterateThroughListWithAction(BuildComponentsArtillery, action);
        IterateThroughListWithAction(BuildComponentsWeatherForecastMachine, action);
        IterateThroughListWithAction(BuildComponentsSprinkler, action);
        IterateThroughListWithAction(BuildComponentsColonyStone, action);
        IterateThroughListWithAction(BuildComponentsResourceBurner, action);
        IterateThroughListWithAction(BuildComponentsReactorComponent, action);
        IterateThroughListWithAction(BuildComponentsDisposal, action);
        IterateThroughListWithAction(BuildComponentsNoticeBoard, action);
        IterateThroughListWithAction(BuildComponentsEntertainment, action);
        IterateThroughListWithAction(BuildComponentsInteraction, action);
        IterateThroughListWithAction(BuildComponentsRadioComponent, action);
        IterateThroughListWithAction(BuildComponentsSpaceProgram, action);
    }

    /// <summary>
    /// Generic so that any typed list can be given an Action&lt;BuildComponent&gt;; the constraint
    /// ensures each element converts to BuildComponent.
    /// </summary>
    void IterateThroughListWithAction<T>(List<T> list, Action<BuildComponent> action, bool isClear = false) where T : BuildComponent
    {
        foreach (BuildComponent item in list)
        {
            action.Invoke(item);
        }
        if (isClear)
        {
            list.Clear();
        }
    }

    void ActionResetTransparency(BuildComponent buildComponent)
    {
        buildComponent.ResetTransparency();
    }

    /// <summary>
    /// Destroys the component's BCM part when there is one, then destroys the GameObject
    /// immediately. The component is not removed from any list; that is left to the caller.
    /// </summary>
    void ActionDestroy(BuildComponent buildComponent)
    {
        if (buildComponent.BCM != null)
        {
            buildComponent.BCM.DestroyAll();
        }
        GameObject.DestroyImmediate(buildComponent.gameObject);
    }

    //--------------------------------------------------


    public enum FURNITURE_TYPE
    {
        NULL,
        BOOKSHELF,
        PLANT,
        CLOTHES,
        DESK,
        PICTURE,
        PRISONDRESSER,
    }

    /// <summary>
    /// Parse-or-NULL, as for the build sections; keys are matched after upper-casing, so desk
    /// yields DESK.
    /// </summary>
    public static BuildingManager.FURNITURE_TYPE GetBuildFurnitureTypeByKey(string key)
    {
        try
        {
            return (BuildingManager.FURNITURE_TYPE)System.Enum.Parse(typeof(BuildingManager.FURNITURE_TYPE), key.ToUpperInvariant());
        }
        catch
        {
            return FURNITURE_TYPE.NULL;
        }
    }

    /// <summary>
    /// PLANT reads ui_ingame_build_furnituretype_plant, following the same lower-cased naming as
    /// the menu titles.
    /// </summary>
    public static string GetNameOfFurnitureType(BuildingManager.FURNITURE_TYPE furnitureType)
    {
        return LanguageManager.GetEntry("ui_ingame_build_furnituretype_" + furnitureType.ToString().ToLower());
    }

    //--------------------------------------------------
    //--------------------------------------------------

    public enum STAIR_TYPE
    {
        STRAIGHT_FREE,
        STRAIGHT_FULL,
        RIGHT_FULL,
        LEFT_FULL
    }
    public enum WALL_TYPE
    {
        WALL,
        WINDOWFRAME,
        COMPONENTFRAME,
        DOORFRAME
    }

    //--------------------------------------------------
    //part

    List<BuildComponent> buildComponentsForAction = new List<BuildComponent>(64);

    /// <summary>
    /// Gathers generators, resource burners, craft and science components into one reused list and
    /// returns it. The next call clears and refills that same list, so a caller must not keep the
    /// result across calls or iterate it while calling again.
    /// </summary>
    public List<BuildComponent> GetAllBuildComponentConsumers()
    {
        buildComponentsForAction.Clear();
        //--------------------------------------------------
        foreach (BuildComponent consumer in BuildComponentsPowerGenerator)
        {
            buildComponentsForAction.Add(consumer);
        }
        foreach (BuildComponent consumer in BuildComponentsResourceBurner)
        {
            buildComponentsForAction.Add(consumer);
        }
        foreach (BuildComponent consumer in BuildComponentsCraft)
        {
            buildComponentsForAction.Add(consumer);
        }
        foreach (BuildComponent consumer in BuildComponentsScience)
        {
            buildComponentsForAction.Add(consumer);
        }
        //--------------------------------------------------
        return buildComponentsForAction;
    }
    //--------------------------------------------------

}

//--------------------------------------------------
//--------------------------------------------------
