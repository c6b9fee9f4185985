/*
 * Builds a SaveData snapshot of the running game. It reads live static managers and turns world
 * objects into their serializable save counterparts. CreateSaves is the single entry point: it
 * calls one helper per subsystem in a fixed sequence. Each helper either assigns a newly built
 * section object to a SaveData field or appends entries to collections that SaveData already
 * holds. Per-object detail mostly comes from each object's own Save method. This class picks the
 * save type, fills shared fields such as identity, block index, rotation, item ID and
 * sub-controller saves, and groups results into typed arrays. Jobs and build components are routed
 * by exact runtime-type comparisons or as-casts, so the order of those checks decides where an
 * object is stored.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Saves game dynamically
/// </summary>
public static class SaveFunctions
{
    /// <summary>
    /// Fills the given SaveData in place by running each subsystem helper once, in the order below;
    /// nothing is returned and this class keeps no state between calls. Most helpers replace one
    /// SaveData field with a new section object. CreateSavePlayerContainers and
    /// SaveCustomStringManager instead append to collections already present on saveData. Calling
    /// this twice on the same instance would therefore duplicate those appended entries, while
    /// assigned sections would simply be replaced.
    /// </summary>
    public static void CreateSaves(SaveData saveData)
    {
        // General properties come first: the game clock, total played time and tech-speed setting,
        // assigned together as one new SaveGeneralProperties object.
        SaveSaveGeneralProperties(saveData);

        // Weather, build-move and build-wall managers are bundled into one SaveManagers section
        // rather than getting separate SaveData fields.
        SaveManagers(saveData);

        // Create Save class of AIPlayerManager
        CreateSavePlayerContainers(saveData);

        // Create Save class of TerrainManager
        SaveTerrain(saveData);

        // Create Save class of TerrainZoneManager
        SaveTerrainZones(saveData);

        // Create Save class of ItemContainerManager
        SaveItemContainers(saveData);

        // Create Save class of NpcManager
        SaveCreatures(saveData);

        // Create Save class of BuildingManager
        SaveBuildComponents(saveData);

        // Create Save class of TerrainJobManager
        SaveTerrainJobs(saveData);

        // Create Save class of AIMainManager
        SaveAIManagers(saveData);

        // The pool object manager serializes itself; the returned object is stored without further
        // changes.
        SavePoolObjectManager(saveData);

        // Custom names are gathered last, in a separate pass over creatures, zones, graves and
        // squads. They are stored as encoded bytes keyed by ID rather than inside each object's
        // own save record.
        SaveCustomStringManager(saveData);
    }

    /// <summary>
    /// Collects display names into two lists. SaveCustomStringInfos takes creatures, terrain zones
    /// and graves, keyed by their NTIdentity ID. SaveCustomStringInfosSquads takes AI squads, keyed
    /// by squad ID. Both lists are appended to, not created, so saveData.SaveCustomStringManager
    /// and its two lists must already exist when this runs. Entries keep collection iteration
    /// order, with NPCs first, then animals, item zones, plant zones and graves.
    /// </summary>
    private static void SaveCustomStringManager(SaveData saveData)
    {
        // Every NPC gets an entry with both first and last name, even when a name is empty; empty
        // or null names become zero-length byte arrays inside SaveCustomStringInfo.
        foreach (Npc npc in NpcManager.Npcs)
        {
            // The NTIdentity ID is the lookup key, so the same ID written by SaveCreatures is what
            // links a name back to its NPC record.
            saveData.SaveCustomStringManager.SaveCustomStringInfos.Add(SaveCustomStringInfo(npc.NTIdentity.ID, npc.CreatureControlInfo.FirstName, npc.CreatureControlInfo.LastName));
        }

        foreach (Animal animal in NpcManager.Animals)
        {
            // Animals are filtered: only those whose status controller reports a custom name are
            // written, so an unnamed animal has no entry at all in the list.
            if (animal.AnimalStatusController.HasCustomName())
            {
                // Named animals store both name parts, just like NPCs, under their NTIdentity ID.
                saveData.SaveCustomStringManager.SaveCustomStringInfos.Add(SaveCustomStringInfo(animal.NTIdentity.ID, animal.CreatureControlInfo.FirstName, animal.CreatureControlInfo.LastName));
            }
        }

        // Zones carry a single name; null is passed as the second part, which SaveCustomStringInfo
        // turns into an empty NameLast array. Item zones are written before plant zones.
        foreach (TerrainZone tz in MainManager.TerrainZoneManager.TerrainZonesItems)
        {
            // The foreach reads the zone collections as TerrainZone, so only the base-type Name
            // and identity are used here.
            saveData.SaveCustomStringManager.SaveCustomStringInfos.Add(SaveCustomStringInfo(tz.NTIdentity.ID, tz.Name, null));
        }

        // Plant zones use the same single-name layout as item zones and land in the same list,
        // after them.
        foreach (TerrainZone tz in MainManager.TerrainZoneManager.TerrainZonesPlants)
        {
            saveData.SaveCustomStringManager.SaveCustomStringInfos.Add(SaveCustomStringInfo(tz.NTIdentity.ID, tz.Name, null));
        }

        foreach (BuildComponentGrave bcg in MainManager.BuildingManager.BuildComponentsGrave)
        {
            // Graves with a null or empty buried-creature name are skipped, so the number of grave
            // entries can be lower than the number of graves.
            if (!string.IsNullOrEmpty(bcg.NameBurriedCreature))
            {
                saveData.SaveCustomStringManager.SaveCustomStringInfos.Add(SaveCustomStringInfo(bcg.NTIdentity.ID, bcg.NameBurriedCreature, null));
            }
        }

        // Squads are nested per squad controller. The outer dictionary key is not written, only
        // each squad's own ID and name. They go to the separate squad list, so within this method
        // squad IDs and NTIdentity IDs are never mixed in one list.
        foreach (KeyValuePair<int, AIPlayerSquadController> kv in AISquadManager.AIPlayerSquadControllers)
        {
            foreach (AISquad aiSquad in kv.Value.AISquads)
            {
                // Squads have one name part; the second argument is null and becomes an empty
                // array.
                saveData.SaveCustomStringManager.SaveCustomStringInfosSquads.Add(SaveCustomStringInfo(aiSquad.ID, aiSquad.Name, null));
            }
        }
    }

    /// <summary>
    /// Packs an ID and up to two name parts into a SaveCustomStringInfo, encoding each part with
    /// Encoding.Unicode (UTF-16 little-endian). A null or empty string yields a zero-length array
    /// instead of a call to GetBytes, so neither byte field is ever null. Example: n0 = "Ann" gives
    /// 6 bytes (2 per character), and n1 = null gives 0 bytes.
    /// </summary>
    private static SaveCustomStringManager.SaveCustomStringInfo SaveCustomStringInfo(int id, string n0, string n1)
    {
        // The record is built with an object initializer, so ID and both byte arrays are set
        // before the instance is returned.
        return new SaveCustomStringManager.SaveCustomStringInfo()
        {
            ID = id,
            NameFirst = string.IsNullOrEmpty(n0) ? new byte[0] : Encoding.Unicode.GetBytes(n0),
            NameLast = string.IsNullOrEmpty(n1) ? new byte[0] : Encoding.Unicode.GetBytes(n1),
        };
    }

    /// <summary>
    /// Copies the global clock values into a new SaveGeneralProperties object and replaces
    /// saveData.SaveGeneralProperties with it.
    /// </summary>
    private static void SaveSaveGeneralProperties(SaveData saveData)
    {
        SaveGeneralProperties saveGameGeneralProperties = new SaveGeneralProperties();
        // The game clock value is copied unchanged from NTTimeManager.
        saveGameGeneralProperties.NTTimeGame = NTTimeManager.NTTimeGame;
        // Played time is written as the sum of two counters, NTTimeSavePlayed and NTTimeAlways;
        // with 3600 and 1200 the stored value is 4800.
        saveGameGeneralProperties.NTTimePlayed = NTTimeManager.NTTimeSavePlayed + NTTimeManager.NTTimeAlways;
        // The current static TECHSPEED_MODE setting is captured so the saved game carries it
        // alongside the clocks.
        saveGameGeneralProperties.TechSpeedMode = Settings.TECHSPEED_MODE;
        // The section is assigned only after all three values are set.
        saveData.SaveGeneralProperties = saveGameGeneralProperties;
    }

    /// <summary>
    /// Delegates entirely to the pool object manager's own Save; this class adds nothing to the
    /// result.
    /// </summary>
    private static void SavePoolObjectManager(SaveData saveData)
    {
        saveData.SavePoolObjectManager = MainManager.PoolObjectManager.Save();
    }

    /// <summary>
    /// AIMainManager is reached statically, and its whole state comes from its own Save.
    /// </summary>
    private static void SaveAIManagers(SaveData saveData)
    {
        saveData.SaveAIManager = AIMainManager.Save();
    }

    /// <summary>
    /// Groups three manager snapshots into one SaveManagers container. Weather is reached through
    /// MainManager, while the two build managers are static.
    /// </summary>
    private static void SaveManagers(SaveData saveData)
    {
        SaveManagers saveManager = new SaveManagers();
        saveManager.SaveWeatherManager = MainManager.WeatherManager.Save();
        saveManager.SaveBuildMoveManager = BuildMoveManager.Save();
        saveManager.SaveBuildWallManager = BuildWallManager.Save();

        // The container is assigned only after all three fields are filled, replacing any previous
        // SaveManagers on saveData.
        saveData.SaveManagers = saveManager;
    }

    /// <summary>
    /// Writes one SavePlayerContainer per network client and appends it to
    /// saveData.SavePlayerContainers, which must already exist. Each container holds an owner ID, a
    /// position and rotation, player settings, exploration info and the science progress totals for
    /// that owner.
    /// </summary>
    private static void CreateSavePlayerContainers(SaveData saveData)
    {
        // Create save player container of for each of the AIPlayer
        foreach (KeyValuePair<int, NTClient> kvPair in MainManager.NetworkMainManager.NetworkMainClient.NTClientPool.NTClients)
        {
            // Each client gets a new container, so no data is shared between players.
            SavePlayerContainer savePlayerContainer = new SavePlayerContainer();

            // OwnerID comes from the client's ID field and is used for the AI player and science
            // lookups below.
            savePlayerContainer.OwnerID = kvPair.Value.ID;

            // The AI player is looked up by OwnerID and dereferenced later without a null test, so
            // every client in the pool needs a matching AIPlayer.
            AIPlayer aiPlayer = AIPlayerManager.GetAIPlayer(savePlayerContainer.OwnerID);

            // Clients that have an NTPlayer under the same pool key keep that player's wanted
            // position and rotation instead of a live transform.
            if (MainManager.NetworkMainManager.NetworkPlayerManager.NTPlayers.ContainsKey(kvPair.Key))
            {
                // Use the wanted position and rotation of the NetworkPlayer (user created player), since it is set to to real
                // position when the Player Manger awaits every required object.
                NTPlayer ntPlayer = MainManager.NetworkMainManager.NetworkPlayerManager.NTPlayers[kvPair.Key];
                // WantPosition and WantRotation are stored, not the current transform, per the
                // comment above.
                savePlayerContainer.Position = ntPlayer.WantPosition;
                savePlayerContainer.Rotation = ntPlayer.WantRotation;
            }
            else
            {
                // Clients with no NTPlayer entry fall back to the local main player's current
                // transform, so all such clients are stored with the same position and rotation.
                savePlayerContainer.Position = MainManager.MainPlayer.transform.position;
                savePlayerContainer.Rotation = MainManager.MainPlayer.transform.rotation;
            }

            // The client whose key equals MAIN_OWNER_ID is saved through SaveMainPlayer; every
            // other client uses the ordinary Save of its settings.
            if (kvPair.Key == NTSettings.MAIN_OWNER_ID)
            {
                savePlayerContainer.SavePlayerSettings = aiPlayer.AIPlayerSettings.SaveMainPlayer();
            }
            else
            {
                // Non-main owners take this branch, so exactly one settings format is chosen per
                // container by the key comparison above.
                savePlayerContainer.SavePlayerSettings = aiPlayer.AIPlayerSettings.Save();
            }

            // Exploration info is saved from the AI player; science progress is looked up
            // separately by owner ID through SaveScience.
            savePlayerContainer.SaveAIPlayerExplorationInfo = aiPlayer.AIPlayerExplorationInfo.Save();
            savePlayerContainer.SaveScienceProgressInfoTotal = SaveScience(kvPair.Value.ID);

            // Containers are appended in the client dictionary's enumeration order.
            saveData.SavePlayerContainers.Add(savePlayerContainer);
        }
    }

    /// <summary>
    /// Returns the save form of one owner's science progress totals. The dictionary indexer throws
    /// KeyNotFoundException when ScienceFieldProgressInfosTotalsDict has no entry for ownerId. That
    /// would stop CreateSavePlayerContainers, and so CreateSaves, at that client.
    /// </summary>
    private static SaveScienceProgressInfoTotal SaveScience(int ownerId)
    {
        return MainManager.ScienceManager.ScienceFieldProgressInfosTotalsDict[ownerId].Save();
    }

    /// <summary>
    /// Builds the SaveTerrain section in three parts. First come two flat byte arrays describing
    /// every terrain block. Then come arrays of plant, rock and tree saves gathered chunk by chunk.
    /// Last come the saves of the terrain-related managers. The flat arrays hold one byte per
    /// block, so a 256 x 64 x 256 grid needs 4,194,304 bytes for each of them.
    /// </summary>
    public static void SaveTerrain(SaveData saveData)
    {
        // Despite the local name, the object built here is the SaveTerrain section assigned at the
        // end.
        SaveTerrain saveTileManager = new SaveTerrain();

        // The size is captured once and stored with the arrays at the end, since a flat index can
        // only be turned back into x, y and z with the grid's x and y extents.
        Vector3Int terrainBlocksSize = MainManager.TerrainManager.TerrainBlocksSize;

        // 3D Array to save data
        byte[] saveTerrainBlockInfo = new byte[MainManager.TerrainManager.TerrainBlocksSize.x 
            * MainManager.TerrainManager.TerrainBlocksSize.y 
            * MainManager.TerrainManager.TerrainBlocksSize.z];
        // A second array with the same length and layout holds the active flag per block, 1 for
        // active and 0 for inactive.
        byte[] saveTerrainBlockInfoActive = new byte[MainManager.TerrainManager.TerrainBlocksSize.x 
            * MainManager.TerrainManager.TerrainBlocksSize.y 
            * MainManager.TerrainManager.TerrainBlocksSize.z];

        // Loop order does not affect the result, because each block's slot is computed from its
        // coordinates rather than from a running counter.
        for (int x = 0; x < MainManager.TerrainManager.TerrainBlocksSize.x; x++)
        {
            for (int y = 0; y < MainManager.TerrainManager.TerrainBlocksSize.y; y++)
            {
                for (int z = 0; z < MainManager.TerrainManager.TerrainBlocksSize.z; z++)
                {
                    // Each cell of the 3D TerrainBlocks array is read once; the loops cover
                    // exactly the range given by TerrainBlocksSize.
                    TerrainBlock tb = MainManager.TerrainManager.TerrainBlocks[x, y, z];

                    // The flat index is x + y*sizeX + z*sizeX*sizeY, so x varies fastest and z
                    // slowest. For a 4 x 3 x 2 grid (24 slots), block (1, 2, 1) lands at 1 + 2*4 +
                    // 1*4*3 = 21. The type ID is narrowed to one byte; in the default unchecked
                    // context only its low 8 bits are kept, so IDs must stay in 0 to 255 to be
                    // read back unchanged.
                    saveTerrainBlockInfo[x + y * MainManager.TerrainManager.TerrainBlocksSize.x 
                        + z * MainManager.TerrainManager.TerrainBlocksSize.x * MainManager.TerrainManager.TerrainBlocksSize.y] = (byte)tb.TerrainBlockTypeInfo.ID;

                    // The active flag uses the same index formula, so position i in both arrays
                    // always describes the same block.
                    saveTerrainBlockInfoActive[x + y * MainManager.TerrainManager.TerrainBlocksSize.x 
                        + z * MainManager.TerrainManager.TerrainBlocksSize.x * MainManager.TerrainManager.TerrainBlocksSize.y] = tb.IsActive ? (byte)1 : (byte)0;
                }
            }
        }

        // Both arrays are attached whole; the section holds the same array instances built here.
        saveTileManager.TerrainBlockInfos = saveTerrainBlockInfo;
        saveTileManager.TerrainBlockInfosActive = saveTerrainBlockInfoActive;

        // Plants, rocks and trees are collected into growable lists first, because their counts
        // are only known once every chunk has been visited.
        List<SaveTerrainPlant> saveTerrainPlants = new List<SaveTerrainPlant>();
        List<SaveTerrainRock> saveTerrainRocks = new List<SaveTerrainRock>();
        List<SaveTerrainTree> saveTerrainTrees = new List<SaveTerrainTree>();

        // The chunk grid has its own size, TerrainChunks3YSize, independent of the block grid;
        // each chunk in it is visited once.
        for (int x = 0; x < MainManager.TerrainManager.TerrainChunks3YSize.x; x++)
        {
            for (int y = 0; y < MainManager.TerrainManager.TerrainChunks3YSize.y; y++)
            {
                for (int z = 0; z < MainManager.TerrainManager.TerrainChunks3YSize.z; z++)
                {
                    // Chunks are read directly from the 3D chunk array by their grid coordinates.
                    TerrainChunk3Y chunk = MainManager.TerrainManager.TerrainChunks3Y[x, y, z];

                    // Plants are held per chunk in a dictionary keyed by plant item, each value
                    // holding a dictionary keyed by terrain block. Every plant in every group is
                    // saved, in dictionary enumeration order.
                    foreach (KeyValuePair<ItemTerrainPlant, TerrainChunkItemTerrainPlants> chunkPlants in chunk.TerrainChunkPlantsDict)
                    {
                        foreach (KeyValuePair<TerrainBlock, TerrainPlant> tPlant in chunkPlants.Value.TerrainPlants)
                        {
                            // Each plant produces its own save record; this loop only collects
                            // them.
                            saveTerrainPlants.Add(tPlant.Value.Save());
                        }
                    }

                    // Rocks follow the same two-level layout as plants and are saved the same way.
                    foreach (KeyValuePair<ItemTerrainRock, TerrainChunkItemTerrainRocks> chunkRocks in chunk.TerrainChunkRocksDict)
                    {
                        foreach (KeyValuePair<TerrainBlock, TerrainRock> tRock in chunkRocks.Value.TerrainRocks)
                        {
                            saveTerrainRocks.Add(tRock.Value.Save());
                        }
                    }

                    // Trees follow the same layout. Together the three passes write every plant,
                    // rock and tree held in the chunk dictionaries.
                    foreach (KeyValuePair<ItemTerrainTree, TerrainChunkItemTerrainTrees> chunkTrees in chunk.TerrainChunkTreesDict)
                    {
                        foreach (KeyValuePair<TerrainBlock, TerrainTree> tTree in chunkTrees.Value.TerrainTrees)
                        {
                            saveTerrainTrees.Add(tTree.Value.Save());
                        }
                    }
                }
            }
        }

        // After the per-object data, the map manager's save and the size captured at the start are
        // attached.
        saveTileManager.SaveTerrainMapManager = MainManager.TerrainMapManager.Save();
        saveTileManager.TerrainBlocksSize = terrainBlocksSize;

        // Lists become arrays; an empty list yields a zero-length array, not null.
        saveTileManager.SaveTerrainPlants = saveTerrainPlants.ToArray();
        saveTileManager.SaveTerrainRocks = saveTerrainRocks.ToArray();
        saveTileManager.SaveTerrainTrees = saveTerrainTrees.ToArray();

        // Each terrain-related manager serializes its own state. Block, mineral resource and map
        // managers are reached through MainManager or TerrainManager, the others statically.
        saveTileManager.SaveTerrainBlocksController = MainManager.TerrainManager.TerrainBlockManager.Save();
        saveTileManager.SaveTerrainPlantsManager = TerrainPlantManager.Save();
        saveTileManager.SaveTerrainMineralResourceManager = MainManager.TerrainManager.TerrainMineralResourceManager.Save();
        saveTileManager.SaveTerrainTreeManager = TerrainTreeManager.Save();
        saveTileManager.SaveTerrainVegetationManager = TerrainVegetationManager.Save();
        saveTileManager.SaveRadiationManager = RadiationManager.Save();
        // Fire and environment event state are saved as part of the terrain section, not as
        // separate SaveData fields.
        saveTileManager.SaveFireManager = FireManager.Save();
        saveTileManager.SaveEnvironmentEventManager = EnvironmentEventManager.Save();

        // The finished section replaces saveData.SaveTerrain.
        saveData.SaveTerrain = saveTileManager;
    }

    /// <summary>
    /// Saves item zones and plant zones into two separate arrays by calling each zone's own Save.
    /// The foreach variables are typed TerrainZoneItems and TerrainZonePlants, so each element is
    /// cast to that type as it is read. An element of another type would throw
    /// InvalidCastException.
    /// </summary>
    public static void SaveTerrainZones(SaveData saveData)
    {
        SaveTerrainZones saveTerrainZones = new SaveTerrainZones();

        List<SaveTerrainZoneItem> saveTerrainZonesItems = new List<SaveTerrainZoneItem>();
        List<SaveTerrainZonePlants> saveTerrainZonesPlants = new List<SaveTerrainZonePlants>();

        // Item zones keep the manager's collection order, the same order SaveCustomStringManager
        // later walks to write zone names.
        foreach (TerrainZoneItems terrainZoneItem in MainManager.TerrainZoneManager.TerrainZonesItems)
        {
            saveTerrainZonesItems.Add(terrainZoneItem.Save());
        }

        // Plant zones go to their own list, so the two kinds stay apart in the save.
        foreach (TerrainZonePlants terrainZonePlant in MainManager.TerrainZoneManager.TerrainZonesPlants)
        {
            saveTerrainZonesPlants.Add(terrainZonePlant.Save());
        }

        // Arrays are assigned together; empty zone collections produce zero-length arrays.
        saveTerrainZones.SaveTerrainZoneItems = saveTerrainZonesItems.ToArray();
        saveTerrainZones.SaveTerrainZonePlants = saveTerrainZonesPlants.ToArray();

        saveData.SaveTerrainZones = saveTerrainZones;


    }

    /// <summary>
    /// Saves every item container held in the ItemContainerManager's block-keyed dictionary through
    /// the container's own Save, and stores them as one array.
    /// </summary>
    public static void SaveItemContainers(SaveData saveData)
    {
        SaveItemContainers itemContainers = new SaveItemContainers();

        List<SaveItemContainer> saveItemContainerss = new List<SaveItemContainer>();

        // Only dictionary values are saved; this loop does not write the TerrainBlock key itself.
        foreach (KeyValuePair<TerrainBlock, ItemContainer> itemContainer in MainManager.ItemContainerManager.itemContainers)
        {
            SaveItemContainer saveItemContainer = itemContainer.Value.Save();
            saveItemContainerss.Add(saveItemContainer);
        }

        // Containers end up in dictionary enumeration order inside the array.
        itemContainers.SaveItemContainerss = saveItemContainerss.ToArray();

        // The section goes into the SaveItemContainersB field of saveData.
        saveData.SaveItemContainersB = itemContainers;

    }

    /// <summary>
    /// Builds the SaveCreatures section with one SaveNpc per NPC and one SaveAnimal per animal.
    /// Each record is assembled from the creature's identity, the Save output of its controllers
    /// and a job container describing the current job. Only NPCs get overview, init info, job
    /// controller, item use, effect, quest, trade, relationship and prisoner data, and the NPC-only
    /// job pass.
    /// </summary>
    public static void SaveCreatures(SaveData saveData)
    {
        SaveCreatures saveCreatures = new SaveCreatures();

        List<SaveNpc> saveNpcs = new List<SaveNpc>();
        List<SaveAnimal> saveAnimals = new List<SaveAnimal>();

        // NPC records are written in NpcManager.Npcs order, the same order SaveCustomStringManager
        // uses for names.
        foreach (Npc npc in NpcManager.Npcs)
        {
            SaveNpc saveNpc = new SaveNpc();

            // The creature's item definition is stored by ID only, taken from its ItemCreature's
            // PSIItem.
            saveNpc.ItemID = npc.ItemCreature.PSIItem.ID;

            // Identity goes through NTIdentityManager, the same converter InitSaveBuildComponent
            // uses, so creatures and buildings share one identity save format.
            saveNpc.SaveNTIdentity = NTIdentityManager.ConvertToSaveNTIdentity(npc.NTIdentity);
            // AIControllerIDAfterDied and UITopPanelIndex are copied as plain values with no
            // conversion.
            saveNpc.AIControllerIDAfterDied = npc.AIControllerIDAfterDied;
            saveNpc.UITopPanelIndex = npc.UITopPanelIndex;

            // From here, each controller writes its own save object; the order of these calls does
            // not link one field to another.
            saveNpc.SaveNpcOverviewInfo = npc.NpcOverviewInfo.Save();

            saveNpc.SaveCreatureControlInfo = npc.CreatureControlInfo.Save();

            // An NpcInitInfo is built from live state: current first name, gender, world position,
            // and an age computed from the status controller's current timestamp. Its own Save
            // then produces the record stored in SaveNpcInitInfo.
            NpcInitInfo npcInitInfo = new NpcInitInfo();
            npcInitInfo.FirstName = npc.CreatureControlInfo.FirstName;
            // Age is computed from GetTimeStamp at the moment of saving rather than read from a
            // stored value.
            npcInitInfo.Age = npc.NpcStatusController.StatusAgeController.GetAge(npc.NpcStatusController.GetTimeStamp());
            npcInitInfo.Gender = npc.CreatureControlInfo.Gender;
            // StartPosition is the NPC's current transform position, so the saved start point is
            // wherever the NPC stands when the save is made.
            npcInitInfo.StartPosition = npc.gameObject.transform.position;

            saveNpc.SaveNpcInitInfo = npcInitInfo.Save();

            saveNpc.SaveNpcJobController = npc.NpcJobController.Save();

            saveNpc.SaveNpcMoveController = npc.NpcMoveController.Save();

            saveNpc.SaveNpcStatusController = npc.NpcStatusController.Save();

            // The combat record comes from CreatureCombatController, the same controller animals
            // use, though the field name says Npc.
            saveNpc.SaveNpcCombatController = npc.CreatureCombatController.Save();

            saveNpc.SaveNpcLookController = npc.NpcLookController.Save();

            saveNpc.SaveNpcAttributeController = npc.NpcAttributeController.Save();

            saveNpc.SaveNpcAnimationController = npc.NpcAnimationController.Save();

            saveNpc.SaveNpcItemUseController = npc.NpcItemUseController.Save();

            saveNpc.SaveNpcEffectController = npc.NpcEffectController.Save();

            saveNpc.SaveNpcInteractController = npc.NpcInteractController.Save();

            saveNpc.SaveNpcTradeController = npc.NpcTradeController.Save();

            saveNpc.SaveNpcQuestController = npc.NpcQuestController.Save();

            saveNpc.SaveNpcRelationShipController = npc.NpcRelationShipController.Save();

            saveNpc.SaveNpcPrisonerController = npc.NpcPrisonerController.Save();

            // Each creature gets its own empty job container; fields for jobs that are not running
            // keep their defaults.
            SaveCreatureJobContainer saveCreatureJobContainer = new SaveCreatureJobContainer();

            // Both passes write into the same container. The first checks the job types listed in
            // SaveCreatureJob, the second those in SaveNpcJob, and the two lists have no type in
            // common.
            SaveCreatureJob(npc, saveCreatureJobContainer);
            SaveNpcJob(npc, saveCreatureJobContainer);

            // The container is attached after both passes, so it carries whichever job field
            // either pass filled.
            saveNpc.SaveCreatureContainer = saveCreatureJobContainer;

            saveNpcs.Add(saveNpc);
        }

        // Animals mirror the NPC layout with their own controller set, in NpcManager.Animals
        // order.
        foreach (Animal animal in NpcManager.Animals)
        {
            SaveAnimal saveAnimal = new SaveAnimal();

            saveAnimal.ItemID = animal.ItemCreature.PSIItem.ID;

            // Animal identity uses the same converter as NPCs, keeping IDs consistent with the
            // name entries written later.
            saveAnimal.SaveNTIdentity = NTIdentityManager.ConvertToSaveNTIdentity(animal.NTIdentity);
            saveAnimal.AIControllerIDAfterDied = animal.AIControllerIDAfterDied;
            saveAnimal.UITopPanelIndex = animal.UITopPanelIndex;

            saveAnimal.SaveCreatureControlInfo = animal.CreatureControlInfo.Save();

            saveAnimal.SaveAnimalStatusController = animal.AnimalStatusController.Save();

            saveAnimal.SaveAnimalCombatController = animal.CreatureCombatController.Save();

            // The animal move controller's output is stored in a field named
            // SaveNpcMoveController.
            saveAnimal.SaveNpcMoveController = animal.AnimalMoveController.Save();

            saveAnimal.SaveAnimalAttributeController = animal.AnimalAttributeController.Save();

            saveAnimal.SaveAnimalLookController = animal.AnimalLookController.Save();

            // The animation controller is read through the member as named,
            // AnimalAnimationContoller.
            saveAnimal.SaveAnimalAnimationController = animal.AnimalAnimationContoller.Save();

            saveAnimal.SaveAnimalRangeAttackController = animal.AnimalRangeAttackController.Save();

            saveAnimal.SaveAnimalInteractController = animal.AnimalInteractController.Save();

            // Static position data exists only on the animal record.
            saveAnimal.SaveCreatureStaticPositionController = animal.CreatureStaticPositionController.Save();

            SaveCreatureJobContainer saveCreatureJobContainer = new SaveCreatureJobContainer();

            // Animals get only the generic job pass; a job type listed only in SaveNpcJob is not
            // recorded for them.
            SaveCreatureJob(animal, saveCreatureJobContainer);

            saveAnimal.SaveCreatureContainer = saveCreatureJobContainer;

            saveAnimals.Add(saveAnimal);
        }

        // Both arrays are assigned together, and the section replaces saveData.SaveCreatures.
        saveCreatures.SaveNpcs = saveNpcs.ToArray();
        saveCreatures.SaveAnimals = saveAnimals.ToArray();

        saveData.SaveCreatures = saveCreatures;
    }

    /// <summary>
    /// Records the creature's current job into the matching field of the container. The job's
    /// runtime type is compared with == against each supported type, so only an exact match counts;
    /// a subclass of a listed type matches no branch. A job has one runtime type, so at most one
    /// branch fires. With no match, nothing is written.
    /// </summary>
    public static void SaveCreatureJob(Creature creature, SaveCreatureJobContainer saveNpcJobContainer)
    {
        // The controller returned here is dereferenced on the next line without a null test, so a
        // controller must exist for each creature passed in.
        CreatureJobController jController = Creature.TryGetCreatureJobController(creature);

        // No current job means nothing to record; the container is left untouched.
        if (jController.CurrentJob == null)
        {
            return;
        }

        // Every branch follows one sequence: cast, let the job build its typed save, set IsNull to
        // false, fill the shared JobBase fields through SaveNpcJobBase, then store it in its own
        // container field.
        if (jController.CurrentJob.GetType() == typeof(CreatureJobOffState))
        {
            CreatureJobOffState npcJobOffState = (CreatureJobOffState)jController.CurrentJob;
            SaveCreatureJobOffState saveNpcJobOffState = npcJobOffState.Save();
            // Setting IsNull after the job's own Save means whatever that Save left in the flag is
            // overridden to false.
            saveNpcJobOffState.IsNull = false;

            // SaveNpcJobBase runs after the typed Save, so where both write the same base field,
            // the JobBase value is the one kept.
            SaveNpcJobBase(saveNpcJobOffState, jController);
            saveNpcJobContainer.SaveCreatureJobOffState = saveNpcJobOffState;
        }

        // The if statements are independent rather than else-if, but exact type matching still
        // lets only one of them succeed.
        if (jController.CurrentJob.GetType() == typeof(CreatureJobGoToTerrainBlock))
        {
            CreatureJobGoToTerrainBlock creatureJobGotToTerrainBlock = (CreatureJobGoToTerrainBlock)jController.CurrentJob;
            SaveCreatureJobGoToTerrainBlock save = creatureJobGotToTerrainBlock.Save();
            save.IsNull = false;

            SaveNpcJobBase(save, jController);
            saveNpcJobContainer.SaveNpcJobGoToTerrainBlock = save;
        }

        if (jController.CurrentJob.GetType() == typeof(CreatureJobStay))
        {
            CreatureJobStay creatureJobStay = (CreatureJobStay)jController.CurrentJob;
            SaveCreatureJobStay save = creatureJobStay.Save();
            save.IsNull = false;

            SaveNpcJobBase(save, jController);
            saveNpcJobContainer.SaveCreatureJobStay = save;
        }

        if (jController.CurrentJob.GetType() == typeof(CreatureJobConsume))
        {
            CreatureJobConsume creatureJobConsume = (CreatureJobConsume)jController.CurrentJob;
            SaveCreatureJobConsume save = creatureJobConsume.Save();
            save.IsNull = false;

            SaveNpcJobBase(save, jController);
            saveNpcJobContainer.SaveCreatureJobConsume = save;
        }

        if (jController.CurrentJob.GetType() == typeof(CreatureJobInteract))
        {
            CreatureJobInteract creatureJobInteract = (CreatureJobInteract)jController.CurrentJob;
            SaveCreatureJobInteract save = creatureJobInteract.Save();
            save.IsNull = false;

            SaveNpcJobBase(save, jController);
            saveNpcJobContainer.SaveCreatureJobInteract = save;
        }

        // Melee combat saves into a type named SaveNpcJobCombatMelee and the SaveNpcJobCombatMelee
        // field.
        if (jController.CurrentJob.GetType() == typeof(CreatureJobCombatMelee))
        {
            CreatureJobCombatMelee npcJobCombatMelee = (CreatureJobCombatMelee)jController.CurrentJob;
            SaveNpcJobCombatMelee save = npcJobCombatMelee.Save();
            save.IsNull = false;

            SaveNpcJobBase(save, jController);
            saveNpcJobContainer.SaveNpcJobCombatMelee = save;
        }

        // Ranged combat and the two build jobs are matched in this pass even though their type
        // names start with Npc, so for an NPC they are recorded here, not by SaveNpcJob.
        if (jController.CurrentJob.GetType() == typeof(NpcJobCombatRange))
        {
            NpcJobCombatRange npcJobCombatRange = (NpcJobCombatRange)jController.CurrentJob;
            SaveNpcJobCombatRange save = npcJobCombatRange.Save();
            save.IsNull = false;

            SaveNpcJobBase(save, jController);
            saveNpcJobContainer.SaveNpcJobCombatRange = save;
        }

        if (jController.CurrentJob.GetType() == typeof(NpcJobBuildBuildComponentPre))
        {
            NpcJobBuildBuildComponentPre npcJobBuildBuildComponentPre = (NpcJobBuildBuildComponentPre)jController.CurrentJob;
            SaveNpcJobBuildBuildComponentPre save = npcJobBuildBuildComponentPre.Save();
            save.IsNull = false;

            SaveNpcJobBase(save, jController);
            saveNpcJobContainer.SaveNpcJobBuildBuildComponentPre = save;
        }

        // NpcJobBuildComponentAction produces a SaveNpcJobCraft and is stored in the
        // SaveNpcJobCraft field.
        if (jController.CurrentJob.GetType() == typeof(NpcJobBuildComponentAction))
        {
            NpcJobBuildComponentAction npcJobBuildComponentAction = (NpcJobBuildComponentAction)jController.CurrentJob;
            SaveNpcJobCraft save = npcJobBuildComponentAction.Save();
            save.IsNull = false;

            SaveNpcJobBase(save, jController);
            saveNpcJobContainer.SaveNpcJobCraft = save;
        }
    }

    /// <summary>
    /// Second job pass, for NPCs only. It reads npc.NpcJobController directly rather than going
    /// through Creature.TryGetCreatureJobController, and records NPC-specific job types. It uses
    /// the same exact-type checks and the same cast, save, IsNull, base-fill and store sequence as
    /// SaveCreatureJob.
    /// </summary>
    public static void SaveNpcJob(Npc npc, SaveCreatureJobContainer saveNpcJobContainer)
    {
        // A null job returns early and leaves whatever SaveCreatureJob already wrote.
        if (npc.NpcJobController.CurrentJob == null)
        {
            return;
        }

        // The comparison is again exact, so a subclass of NpcJobMakeScience would not be recorded
        // here.
        if (npc.NpcJobController.CurrentJob.GetType() == typeof(NpcJobMakeScience))
        {
            NpcJobMakeScience npcJobMakeScience = (NpcJobMakeScience)npc.NpcJobController.CurrentJob;
            SaveNpcJobMakeScience save = npcJobMakeScience.Save();
            save.IsNull = false;

            // The NPC job controller is passed where SaveNpcJobBase expects a
            // CreatureJobController, so its CurrentJob is the job whose base fields get written.
            SaveNpcJobBase(save, npc.NpcJobController);
            saveNpcJobContainer.SaveNpcJobMakeScience = save;
        }

        if (npc.NpcJobController.CurrentJob.GetType() == typeof(NpcJobEquip))
        {
            NpcJobEquip npcJobEquip = (NpcJobEquip)npc.NpcJobController.CurrentJob;
            SaveNpcJobEquip save = npcJobEquip.Save();
            save.IsNull = false;

            SaveNpcJobBase(save, npc.NpcJobController);
            saveNpcJobContainer.SaveNpcJobEquip = save;
        }

        // Transport jobs are told apart only by runtime type; each has its own save type and
        // container field.
        if (npc.NpcJobController.CurrentJob.GetType() == typeof(NpcJobTransportItemToZone))
        {
            NpcJobTransportItemToZone npcJobTransportItemToZone = (NpcJobTransportItemToZone)npc.NpcJobController.CurrentJob;
            SaveNpcJobTransportItemToZone save = npcJobTransportItemToZone.Save();
            save.IsNull = false;

            SaveNpcJobBase(save, npc.NpcJobController);
            saveNpcJobContainer.SaveNpcJobTransportItemToZone = save;
        }

        if (npc.NpcJobController.CurrentJob.GetType() == typeof(NpcJobTransportFuelToBuildComponent))
        {
            NpcJobTransportFuelToBuildComponent npcJobTransportFuelToBuildComponent = (NpcJobTransportFuelToBuildComponent)npc.NpcJobController.CurrentJob;
            SaveNpcJobTransportFuelToBuildComponent save = npcJobTransportFuelToBuildComponent.Save();
            save.IsNull = false;

            SaveNpcJobBase(save, npc.NpcJobController);
            saveNpcJobContainer.SaveNpcJobTransportFuelToBuildComponent = save;
        }

        if (npc.NpcJobController.CurrentJob.GetType() == typeof(NpcJobTransportItemToBuildComponent))
        {
            NpcJobTransportItemToBuildComponent npcJobTransportItemToBuildComponent = (NpcJobTransportItemToBuildComponent)npc.NpcJobController.CurrentJob;
            SaveNpcJobTransportItemToBuildComponent save = npcJobTransportItemToBuildComponent.Save();
            save.IsNull = false;

            SaveNpcJobBase(save, npc.NpcJobController);
            saveNpcJobContainer.SaveNpcJobTransportItemToBuildComponent = save;
        }

        if (npc.NpcJobController.CurrentJob.GetType() == typeof(NpcJobMedicate))
        {
            NpcJobMedicate npcJobMedicate = (NpcJobMedicate)npc.NpcJobController.CurrentJob;
            SaveNpcJobMedicate save = npcJobMedicate.Save();
            save.IsNull = false;

            SaveNpcJobBase(save, npc.NpcJobController);
            saveNpcJobContainer.SaveNpcJobMedicate = save;
        }

        if (npc.NpcJobController.CurrentJob.GetType() == typeof(NpcJobTransportItemFromBuildComponent))
        {
            NpcJobTransportItemFromBuildComponent npcJobTransportItemFromBuildComponent = (NpcJobTransportItemFromBuildComponent)npc.NpcJobController.CurrentJob;
            SaveNpcJobTransportItemFromBuildComponent save = npcJobTransportItemFromBuildComponent.Save();
            save.IsNull = false;

            SaveNpcJobBase(save, npc.NpcJobController);
            saveNpcJobContainer.SaveNpcJobTransportItemFromBuildComponent = save;
        }

        if (npc.NpcJobController.CurrentJob.GetType() == typeof(NpcJobTerrainPlantPrepare))
        {
            NpcJobTerrainPlantPrepare npcJobTerrainPlantPrepare = (NpcJobTerrainPlantPrepare)npc.NpcJobController.CurrentJob;
            SaveNpcJobTerrainPlantPrepare save = npcJobTerrainPlantPrepare.Save();
            save.IsNull = false;

            SaveNpcJobBase(save, npc.NpcJobController);
            saveNpcJobContainer.SaveNpcJobTerrainPlantPrepare = save;
        }

        if (npc.NpcJobController.CurrentJob.GetType() == typeof(NpcJobTerrainPlantHarvest))
        {
            NpcJobTerrainPlantHarvest npcJobTerrainPlantHarvest = (NpcJobTerrainPlantHarvest)npc.NpcJobController.CurrentJob;
            SaveNpcJobTerrainPlantHarvest save = npcJobTerrainPlantHarvest.Save();
            save.IsNull = false;

            SaveNpcJobBase(save, npc.NpcJobController);
            saveNpcJobContainer.SaveNpcJobTerrainPlantHarvest = save;
        }

        // The runtime type name ends in ComponentsPre, while its save type and container field end
        // in ComponentPre.
        if (npc.NpcJobController.CurrentJob.GetType() == typeof(NpcJobTransportItemToBuildComponentsPre))
        {
            NpcJobTransportItemToBuildComponentsPre npcJobTransportItemToBuildComponentsPre = (NpcJobTransportItemToBuildComponentsPre)npc.NpcJobController.CurrentJob;
            SaveNpcJobTransportItemToBuildComponentPre save = npcJobTransportItemToBuildComponentsPre.Save();
            save.IsNull = false;

            SaveNpcJobBase(save, npc.NpcJobController);
            saveNpcJobContainer.SaveNpcJobTransportItemToBuildComponentPre = save;
        }

        if (npc.NpcJobController.CurrentJob.GetType() == typeof(NpcJobBuildClearItems))
        {
            NpcJobBuildClearItems npcJobBuildClearItems = (NpcJobBuildClearItems)npc.NpcJobController.CurrentJob;
            SaveNpcJobBuildClearItems save = npcJobBuildClearItems.Save();
            save.IsNull = false;

            SaveNpcJobBase(save, npc.NpcJobController);
            saveNpcJobContainer.SaveNpcJobBuildClearItems = save;
        }

        if (npc.NpcJobController.CurrentJob.GetType() == typeof(NpcJobUseArtillery))
        {
            NpcJobUseArtillery npcJobUseArtillery = (NpcJobUseArtillery)npc.NpcJobController.CurrentJob;
            SaveNpcJobUseArtillery save = npcJobUseArtillery.Save();
            save.IsNull = false;

            SaveNpcJobBase(save, npc.NpcJobController);
            saveNpcJobContainer.SaveNpcJobUseArtillery = save;
        }

        // Burning is the last type checked; a job type listed in neither pass leaves the container
        // without a job entry.
        if (npc.NpcJobController.CurrentJob.GetType() == typeof(NpcJobBurning))
        {
            NpcJobBurning npcJobBurning = (NpcJobBurning)npc.NpcJobController.CurrentJob;
            SaveNpcJobBurning save = npcJobBurning.Save();
            save.IsNull = false;

            SaveNpcJobBase(save, npc.NpcJobController);
            saveNpcJobContainer.SaveNpcJobBurning = save;
        }
    }

    /// <summary>
    /// Lets the job write its shared JobBase fields into the given save object; the job fills the
    /// object passed in rather than returning a new one.
    /// </summary>
    private static void SaveJobBase(SaveJobBase save, JobBase jobBase)
    {
        jobBase.Save(save);
    }

    /// <summary>
    /// Passes the controller's current job to SaveJobBase. Callers invoke it right after checking
    /// and casting that same CurrentJob, so the base fields written belong to the job whose typed
    /// save is being filled.
    /// </summary>
    private static void SaveNpcJobBase(SaveJobBase save, CreatureJobController jController)
    {
        SaveJobBase(save, jController.CurrentJob);
    }

    /// <summary>
    /// Terrain jobs are produced whole by the static TerrainJobManager and stored without changes.
    /// </summary>
    public static void SaveTerrainJobs(SaveData saveData)
    {
        SaveTerrainJobs saveTerrainJobs = TerrainJobManager.Save();

        saveData.SaveTerrainJobs = saveTerrainJobs;
    }

    /// <summary>
    /// Builds the SaveBuildComponents section in two passes. The first walks the BuildPreManager's
    /// pre-stage components and sorts each into a typed list by runtime type. The second walks the
    /// BuildingManager's per-type collections, plus two manager dictionaries for cables and
    /// battlements, and saves each built component. All lists are finally turned into arrays on one
    /// SaveBuildComponents object.
    /// </summary>
    public static void SaveBuildComponents(SaveData saveData)
    {
        SaveBuildComponents saveBuildingComponents = new SaveBuildComponents();

        // There is one list per pre-stage save type; the Default list receives every pre-stage
        // component whose type matches none of the checks below.
        List<SaveBuildComponentPre> saveBuildComponentsPreDefault = new List<SaveBuildComponentPre>();
        List<SaveBuildComponentPreFoundation> saveBuildComponentsPreFoundation = new List<SaveBuildComponentPreFoundation>();
        List<SaveBuildComponentPreStair> saveBuildComponentsPreStair = new List<SaveBuildComponentPreStair>();
        List<SaveBuildComponentPreWall> saveBuildComponentsPreWall = new List<SaveBuildComponentPreWall>();
        List<SaveBuildComponentPreDoorFrame> saveBuildComponentsPreDoorFrame = new List<SaveBuildComponentPreDoorFrame>();
        List<SaveBuildComponentPreWindowFrame> saveBuildComponentsPreWindowFrame = new List<SaveBuildComponentPreWindowFrame>();
        List<SaveBuildComponentPrePowerCable> saveBuildComponentsPrePowerCable = new List<SaveBuildComponentPrePowerCable>();
        List<SaveBuildComponentPrePowerCableMPConnector> saveBuildComponentsPrePowerCableMPConnector = new List<SaveBuildComponentPrePowerCableMPConnector>();
        List<SaveBuildComponentPreRoof> saveBuildComponentsPreRoof = new List<SaveBuildComponentPreRoof>();
        List<SaveBuildComponentPreChimney> saveBuildComponentsPreChimney = new List<SaveBuildComponentPreChimney>();
        List<SaveBuildComponentPreFence> saveBuildComponentsPreFence = new List<SaveBuildComponentPreFence>();
        List<SaveBuildComponentPreFenceDoor> saveBuildComponentsPreFenceDoor = new List<SaveBuildComponentPreFenceDoor>();
        List<SaveBuildComponentPreBattlement> saveBuildComponentsPreBattlement = new List<SaveBuildComponentPreBattlement>();
        List<SaveBuildComponentPreVentilation> saveBuildComponentsPreVentilation = new List<SaveBuildComponentPreVentilation>();
        List<SaveBuildComponentPreCooling> saveBuildComponentsPreCooling = new List<SaveBuildComponentPreCooling>();
        List<SaveBuildComponentPreMineralResourceSensor> saveBuildComponentsPreMineralResourceSensor = new List<SaveBuildComponentPreMineralResourceSensor>();
        List<SaveBuildComponentPrePumpJack> saveBuildComponentsPrePumpJack = new List<SaveBuildComponentPrePumpJack>();
        List<SaveBuildComponentPrePowerGenerator> saveBuildComponentsPrePowerGenerator = new List<SaveBuildComponentPrePowerGenerator>();
        List<SaveBuildComponentPrePowerStorage> saveBuildComponentsPrePowerStorage = new List<SaveBuildComponentPrePowerStorage>();
        List<SaveBuildComponentPreCraft> saveBuildComponentsPreCraft = new List<SaveBuildComponentPreCraft>();
        List<SaveBuildComponentPreScience> saveBuildComponentsPreScience = new List<SaveBuildComponentPreScience>();
        List<SaveBuildComponentPreArtillery> saveBuildComponentsPreArtillery = new List<SaveBuildComponentPreArtillery>();
        List<SaveBuildComponentPreLightningProtector> saveBuildComponentsPreLightningProtector = new List<SaveBuildComponentPreLightningProtector>();
        List<SaveBuildComponentPreSprinkler> saveBuildComponentsPreSprinkler = new List<SaveBuildComponentPreSprinkler>();
        List<SaveBuildComponentPreColonyStone> saveBuildComponentsPreColonyStone = new List<SaveBuildComponentPreColonyStone>();
        List<SaveBuildComponentPreResourceBurner> saveBuildComponentsPreResourceBurner = new List<SaveBuildComponentPreResourceBurner>();
        List<SaveBuildComponentPreDisposal> saveBuildComponentsPreDisposal = new List<SaveBuildComponentPreDisposal>();
        List<SaveBuildComponentPreReactorComponent> saveBuildComponentsPreReactorComponent = new List<SaveBuildComponentPreReactorComponent>();
        List<SaveBuildComponentPreNest> saveBuildComponentsPreNest = new List<SaveBuildComponentPreNest>();
        List<SaveBuildComponentPreFeeder> saveBuildComponentsPreFeeder = new List<SaveBuildComponentPreFeeder>();
        List<SaveBuildComponentPreAnimalCage> saveBuildComponentsPreAnimalCage = new List<SaveBuildComponentPreAnimalCage>();
        List<SaveBuildComponentPreNoticeBoard> saveBuildComponentsPreNoticeBoard = new List<SaveBuildComponentPreNoticeBoard>();
        List<SaveBuildComponentPreEntertainment> saveBuildComponentsPreEntertainment = new List<SaveBuildComponentPreEntertainment>();
        List<SaveBuildComponentPreOnWall> saveBuildComponentsPreOnWall = new List<SaveBuildComponentPreOnWall>();
        List<SaveBuildComponentPreGatheringPoint> saveBuildComponentsPreGatheringPoint = new List<SaveBuildComponentPreGatheringPoint>();
        List<SaveBuildComponentPreInteraction> saveBuildComponentsPreInteraction = new List<SaveBuildComponentPreInteraction>();
        List<SaveBuildComponentPreRadioComponent> saveBuildComponentsPreRadioComponent = new List<SaveBuildComponentPreRadioComponent>();
        List<SaveBuildComponentPreSpaceProgram> saveBuildComponentsPreSpaceProgram = new List<SaveBuildComponentPreSpaceProgram>();


        // The if-chain checks exact types first with GetType() == typeof, then uses as-casts. An
        // object goes to the first branch that accepts it, so the order decides its list. A
        // subclass of an exact-type entry passes those checks by, while a subclass of an as-cast
        // entry is taken by the earliest as-cast it fits.
        foreach (BuildComponentPre buildComponentPre in MainManager.BuildingManager.BuildPreManager.BuildComponentsPre)
        {
            if (buildComponentPre.GetType() == typeof(BuildComponentPreFoundation))
            {
                // Foundation and Stair let the component build its typed save first.
                SaveBuildComponentPreFoundation save = ((BuildComponentPreFoundation)buildComponentPre).Save();
                // InitSaveBuildComponentPre then calls the component's Save on that same object to
                // add the shared pre-stage fields.
                InitSaveBuildComponentPre(save, buildComponentPre);
                saveBuildComponentsPreFoundation.Add(save);
            }
            else if (buildComponentPre.GetType() == typeof(BuildComponentPreStair))
            {
                SaveBuildComponentPreStair save = ((BuildComponentPreStair)buildComponentPre).Save();
                InitSaveBuildComponentPre(save, buildComponentPre);
                saveBuildComponentsPreStair.Add(save);
            }
            else if (buildComponentPre.GetType() == typeof(BuildComponentPreWall))
            {
                // Wall, door frame, window frame and the other plain types start from an empty
                // save object; all their data comes from InitSaveBuildComponentPre.
                SaveBuildComponentPreWall save = new SaveBuildComponentPreWall();
                InitSaveBuildComponentPre(save, buildComponentPre);
                saveBuildComponentsPreWall.Add(save);
            }
            else if (buildComponentPre.GetType() == typeof(BuildComponentPreDoorFrame))
            {
                SaveBuildComponentPreDoorFrame save = new SaveBuildComponentPreDoorFrame();
                InitSaveBuildComponentPre(save, buildComponentPre);
                saveBuildComponentsPreDoorFrame.Add(save);
            }
            else if (buildComponentPre.GetType() == typeof(BuildComponentPreWindowFrame))
            {
                SaveBuildComponentPreWindowFrame save = new SaveBuildComponentPreWindowFrame();
                InitSaveBuildComponentPre(save, buildComponentPre);
                saveBuildComponentsPreWindowFrame.Add(save);
            }
            else if (buildComponentPre.GetType() == typeof(BuildComponentPreRoof))
            {
                SaveBuildComponentPreRoof save = new SaveBuildComponentPreRoof();
                InitSaveBuildComponentPre(save, buildComponentPre);

                // Roofs also copy tile type, height type and base flag from
                // BuildConstructionInfoSingle, after the shared fields are set.
                save.RoofTileType = ((BuildComponentPreRoof)buildComponentPre).BuildConstructionInfoSingle.RoofTileType;
                save.RoofHeightType = ((BuildComponentPreRoof)buildComponentPre).BuildConstructionInfoSingle.RoofHeightType;
                save.IsBase = ((BuildComponentPreRoof)buildComponentPre).BuildConstructionInfoSingle.IsBase;

                saveBuildComponentsPreRoof.Add(save);
            }
            else if (buildComponentPre.GetType() == typeof(BuildComponentPreChimney))
            {
                SaveBuildComponentPreChimney save = new SaveBuildComponentPreChimney();
                InitSaveBuildComponentPre(save, buildComponentPre);
                saveBuildComponentsPreChimney.Add(save);
            }
            else if (buildComponentPre.GetType() == typeof(BuildComponentPreFence))
            {
                SaveBuildComponentPreFence save = new SaveBuildComponentPreFence();
                InitSaveBuildComponentPre(save, buildComponentPre);
                saveBuildComponentsPreFence.Add(save);
            }
            else if (buildComponentPre.GetType() == typeof(BuildComponentPreFenceDoor))
            {
                SaveBuildComponentPreFenceDoor save = new SaveBuildComponentPreFenceDoor();
                InitSaveBuildComponentPre(save, buildComponentPre);
                saveBuildComponentsPreFenceDoor.Add(save);
            }
            else if (buildComponentPre.GetType() == typeof(BuildComponentPreBattlement))
            {
                SaveBuildComponentPreBattlement save = new SaveBuildComponentPreBattlement();
                InitSaveBuildComponentPre(save, buildComponentPre);
                saveBuildComponentsPreBattlement.Add(save);
            }
            else if (buildComponentPre.GetType() == typeof(BuildComponentPrePowerCable))
            {
                SaveBuildComponentPrePowerCable save = new SaveBuildComponentPrePowerCable();
                InitSaveBuildComponentPre(save, buildComponentPre);

                // Power cables copy direction and type from BuildPowerCableInfoSingle onto the
                // pre-stage save.
                save.DirectionType = ((BuildComponentPrePowerCable)buildComponentPre).BuildPowerCableInfoSingle.DirectionType;
                save.Type = ((BuildComponentPrePowerCable)buildComponentPre).BuildPowerCableInfoSingle.Type;

                saveBuildComponentsPrePowerCable.Add(save);
            }
            else if (buildComponentPre.GetType() == typeof(BuildComponentPrePowerCableMPConnector))
            {
                SaveBuildComponentPrePowerCableMPConnector save = new SaveBuildComponentPrePowerCableMPConnector();
                InitSaveBuildComponentPre(save, buildComponentPre);
                saveBuildComponentsPrePowerCableMPConnector.Add(save);
            }
            else if (buildComponentPre.GetType() == typeof(BuildComponentPreVentilation))
            {
                SaveBuildComponentPreVentilation save = new SaveBuildComponentPreVentilation();
                InitSaveBuildComponentPre(save, buildComponentPre);
                saveBuildComponentsPreVentilation.Add(save);
            }
            else if (buildComponentPre.GetType() == typeof(BuildComponentPreCooling))
            {
                SaveBuildComponentPreCooling save = new SaveBuildComponentPreCooling();
                InitSaveBuildComponentPre(save, buildComponentPre);
                saveBuildComponentsPreCooling.Add(save);
            }
            else if (buildComponentPre.GetType() == typeof(BuildComponentPreMineralResourceSensor))
            {
                SaveBuildComponentPreMineralResourceSensor save = new SaveBuildComponentPreMineralResourceSensor();
                InitSaveBuildComponentPre(save, buildComponentPre);
                saveBuildComponentsPreMineralResourceSensor.Add(save);
            }
            else if (buildComponentPre.GetType() == typeof(BuildComponentPrePumpJack))
            {
                // PumpJack, Craft, Science and PowerStorage follow the plain empty-object pattern
                // under a different variable name.
                SaveBuildComponentPrePumpJack saveBuildComponentPre = new SaveBuildComponentPrePumpJack();
                InitSaveBuildComponentPre(saveBuildComponentPre, buildComponentPre);
                saveBuildComponentsPrePumpJack.Add(saveBuildComponentPre);
            }
            else if (buildComponentPre.GetType() == typeof(BuildComponentPreCraft))
            {
                SaveBuildComponentPreCraft saveBuildComponentPre = new SaveBuildComponentPreCraft();
                InitSaveBuildComponentPre(saveBuildComponentPre, buildComponentPre);
                saveBuildComponentsPreCraft.Add(saveBuildComponentPre);
            }
            else if (buildComponentPre.GetType() == typeof(BuildComponentPreScience))
            {
                SaveBuildComponentPreScience saveBuildComponentPre = new SaveBuildComponentPreScience();
                InitSaveBuildComponentPre(saveBuildComponentPre, buildComponentPre);
                saveBuildComponentsPreScience.Add(saveBuildComponentPre);
            }
            else if (buildComponentPre.GetType() == typeof(BuildComponentPrePowerStorage))
            {
                SaveBuildComponentPrePowerStorage saveBuildComponentPre = new SaveBuildComponentPrePowerStorage();
                InitSaveBuildComponentPre(saveBuildComponentPre, buildComponentPre);
                saveBuildComponentsPrePowerStorage.Add(saveBuildComponentPre);
            }
            else if (buildComponentPre as BuildComponentPrePowerGenerator)
            {
                // From here the checks are as-casts tested as booleans. A failed cast yields null,
                // which tests false, and any subclass of the named type passes. Power generators
                // and artillery start from an empty save; the other types call a type-specific
                // Save method first.
                SaveBuildComponentPrePowerGenerator save = new SaveBuildComponentPrePowerGenerator();
                InitSaveBuildComponentPre(save, buildComponentPre);
                saveBuildComponentsPrePowerGenerator.Add(save);
            }
            else if (buildComponentPre as BuildComponentPreDisposal)
            {
                // Disposal and the following types build their own typed save through a method
                // named after that save type, then receive the shared pre-stage fields.
                SaveBuildComponentPreDisposal save = ((BuildComponentPreDisposal)buildComponentPre).SaveBuildComponentPreDisposal();
                InitSaveBuildComponentPre(save, buildComponentPre);
                saveBuildComponentsPreDisposal.Add(save);
            }
            else if (buildComponentPre as BuildComponentPreReactorComponent)
            {
                SaveBuildComponentPreReactorComponent save = ((BuildComponentPreReactorComponent)buildComponentPre).SaveBuildComponentPreReactorComponent();
                InitSaveBuildComponentPre(save, buildComponentPre);
                saveBuildComponentsPreReactorComponent.Add(save);
            }
            else if (buildComponentPre as BuildComponentPreArtillery)
            {
                SaveBuildComponentPreArtillery save = new SaveBuildComponentPreArtillery();
                InitSaveBuildComponentPre(save, buildComponentPre);
                saveBuildComponentsPreArtillery.Add(save);
            }
            else if (buildComponentPre as BuildComponentPreLightningProtector)
            {
                SaveBuildComponentPreLightningProtector save = ((BuildComponentPreLightningProtector)buildComponentPre).SaveBuildComponentPreLightningProtector();
                InitSaveBuildComponentPre(save, buildComponentPre);
                saveBuildComponentsPreLightningProtector.Add(save);
            }
            else if (buildComponentPre as BuildComponentPreSprinkler)
            {
                SaveBuildComponentPreSprinkler save = ((BuildComponentPreSprinkler)buildComponentPre).SaveBuildComponentPreSprinkler();
                InitSaveBuildComponentPre(save, buildComponentPre);
                saveBuildComponentsPreSprinkler.Add(save);
            }
            else if (buildComponentPre as BuildComponentPreColonyStone)
            {
                SaveBuildComponentPreColonyStone save = ((BuildComponentPreColonyStone)buildComponentPre).SaveBuildComponentPreColonyStone();
                InitSaveBuildComponentPre(save, buildComponentPre);
                saveBuildComponentsPreColonyStone.Add(save);
            }
            else if (buildComponentPre as BuildComponentPreResourceBurner)
            {
                SaveBuildComponentPreResourceBurner save = ((BuildComponentPreResourceBurner)buildComponentPre).SaveBuildComponentPreResourceBurner();
                InitSaveBuildComponentPre(save, buildComponentPre);
                saveBuildComponentsPreResourceBurner.Add(save);
            }
            else if (buildComponentPre as BuildComponentPreNest)
            {
                SaveBuildComponentPreNest save = ((BuildComponentPreNest)buildComponentPre).SaveBuildComponentPreNest();
                InitSaveBuildComponentPre(save, buildComponentPre);
                saveBuildComponentsPreNest.Add(save);
            }
            else if (buildComponentPre as BuildComponentPreFeeder)
            {
                SaveBuildComponentPreFeeder save = ((BuildComponentPreFeeder)buildComponentPre).SaveBuildComponentPreFeeder();
                InitSaveBuildComponentPre(save, buildComponentPre);
                saveBuildComponentsPreFeeder.Add(save);
            }
            else if (buildComponentPre as BuildComponentPreAnimalCage)
            {
                SaveBuildComponentPreAnimalCage save = ((BuildComponentPreAnimalCage)buildComponentPre).SaveBuildComponentPreAnimalCage();
                InitSaveBuildComponentPre(save, buildComponentPre);
                saveBuildComponentsPreAnimalCage.Add(save);
            }
            else if (buildComponentPre as BuildComponentPreNoticeBoard)
            {
                SaveBuildComponentPreNoticeBoard save = ((BuildComponentPreNoticeBoard)buildComponentPre).SaveBuildComponentPreNoticeBoard();
                InitSaveBuildComponentPre(save, buildComponentPre);
                saveBuildComponentsPreNoticeBoard.Add(save);
            }
            else if (buildComponentPre as BuildComponentPreEntertainment)
            {
                SaveBuildComponentPreEntertainment save = ((BuildComponentPreEntertainment)buildComponentPre).SaveBuildComponentPreEntertainment();
                InitSaveBuildComponentPre(save, buildComponentPre);
                saveBuildComponentsPreEntertainment.Add(save);
            }
            else if (buildComponentPre as BuildComponentPreOnWall)
            {
                SaveBuildComponentPreOnWall save = ((BuildComponentPreOnWall)buildComponentPre).SaveBuildComponentPreOnWall();
                InitSaveBuildComponentPre(save, buildComponentPre);
                saveBuildComponentsPreOnWall.Add(save);
            }
            else if (buildComponentPre as BuildComponentPreGatheringPoint)
            {
                SaveBuildComponentPreGatheringPoint save = ((BuildComponentPreGatheringPoint)buildComponentPre).SaveBuildComponentPreGatheringPoint();
                InitSaveBuildComponentPre(save, buildComponentPre);
                saveBuildComponentsPreGatheringPoint.Add(save);
            }
            else if (buildComponentPre as BuildComponentPreInteraction)
            {
                SaveBuildComponentPreInteraction save = ((BuildComponentPreInteraction)buildComponentPre).SaveBuildComponentPreInteraction();
                InitSaveBuildComponentPre(save, buildComponentPre);
                saveBuildComponentsPreInteraction.Add(save);
            }
            else if (buildComponentPre as BuildComponentPreRadioComponent)
            {
                SaveBuildComponentPreRadioComponent save = ((BuildComponentPreRadioComponent)buildComponentPre).SaveBuildComponentPreRadioComponent();
                InitSaveBuildComponentPre(save, buildComponentPre);
                saveBuildComponentsPreRadioComponent.Add(save);
            }
            else if (buildComponentPre as BuildComponentPreSpaceProgram)
            {
                SaveBuildComponentPreSpaceProgram save = ((BuildComponentPreSpaceProgram)buildComponentPre).SaveBuildComponentPreSpaceProgram();
                InitSaveBuildComponentPre(save, buildComponentPre);
                saveBuildComponentsPreSpaceProgram.Add(save);
            }
            else
            {
                // Fallback: a plain SaveBuildComponentPre with only the shared fields, added to
                // the Default list.
                SaveBuildComponentPre saveBuildComponentPre = new SaveBuildComponentPre();
                InitSaveBuildComponentPre(saveBuildComponentPre, buildComponentPre);
                saveBuildComponentsPreDefault.Add(saveBuildComponentPre);
            }
        }

        // There is one list per built type. Unlike the pre-stage pass, these are filled from
        // separate per-type collections, so only power generators need type dispatch.
        List<SaveBuildComponentFoundation> saveBuildComponentsFoundation = new List<SaveBuildComponentFoundation>();
        List<SaveBuildComponentStair> saveBuildComponentsStair = new List<SaveBuildComponentStair>();
        List<SaveBuildComponentWall> saveBuildComponentsWall = new List<SaveBuildComponentWall>();
        List<SaveBuildComponentDoorFrame> saveBuildComponentsDoorFrame = new List<SaveBuildComponentDoorFrame>();
        List<SaveBuildComponentWindowFrame> saveBuildComponentsWindowFrame = new List<SaveBuildComponentWindowFrame>();
        List<SaveBuildComponentPowerCable> saveBuildComponentsPowerCable = new List<SaveBuildComponentPowerCable>();
        List<SaveBuildComponentRoof> saveBuildComponentsRoof = new List<SaveBuildComponentRoof>();
        List<SaveBuildComponentFence> saveBuildComponentsFence = new List<SaveBuildComponentFence>();
        List<SaveBuildComponentFenceDoor> saveBuildComponentsFenceDoor = new List<SaveBuildComponentFenceDoor>();
        List<SaveBuildComponentBattlement> saveBuildComponentsBattlement = new List<SaveBuildComponentBattlement>();
        List<SaveBuildComponentCraft> saveBuildComponentsCraft = new List<SaveBuildComponentCraft>();
        List<SaveBuildComponentDoor> saveBuildComponentsDoor = new List<SaveBuildComponentDoor>();
        List<SaveBuildComponentWindow> saveBuildComponentsWindow = new List<SaveBuildComponentWindow>();
        List<SaveBuildComponentScience> saveBuildComponentsScience = new List<SaveBuildComponentScience>();
        List<SaveBuildComponentBeautification> saveBuildComponentsBeautification = new List<SaveBuildComponentBeautification>();
        List<SaveBuildComponentBed> saveBuildComponentsBed = new List<SaveBuildComponentBed>();
        List<SaveBuildComponentClothes> saveBuildComponentsClothes = new List<SaveBuildComponentClothes>();
        List<SaveBuildComponentTurret> saveBuildComponentsTurret = new List<SaveBuildComponentTurret>();
        List<SaveBuildComponentLightningProtector> saveBuildComponentsLightningProtector = new List<SaveBuildComponentLightningProtector>();
        List<SaveBuildComponentTable> saveBuildComponentsTable = new List<SaveBuildComponentTable>();
        List<SaveBuildComponentTestTarget> saveBuildComponentsTestTarget = new List<SaveBuildComponentTestTarget>();
        List<SaveBuildComponentPumpJack> saveBuildComponentsPumpJack = new List<SaveBuildComponentPumpJack>();
        List<SaveBuildComponentPowerGenerator> saveBuildComponentsPowerGenerator = new List<SaveBuildComponentPowerGenerator>();
        List<SaveBuildComponentPowerStorage> saveBuildComponentsPowerStorage = new List<SaveBuildComponentPowerStorage>();
        List<SaveBuildComponentPowerSwitch> saveBuildComponentsPowerSwitch = new List<SaveBuildComponentPowerSwitch>();
        List<SaveBuildComponentPowerCableMPConnector> saveBuildComponentsPowerCableMPConnector = new List<SaveBuildComponentPowerCableMPConnector>();
        List<SaveBuildComponentSolarGenerator> saveBuildComponentsSolarGenerator = new List<SaveBuildComponentSolarGenerator>();
        List<SaveBuildComponentWindTurbine> saveBuildComponentsWindTurbine = new List<SaveBuildComponentWindTurbine>();
        List<SaveBuildComponentDisposal> saveBuildComponentsDisposal = new List<SaveBuildComponentDisposal>();
        List<SaveBuildComponentReactorComponent> saveBuildComponentsReactorComponent = new List<SaveBuildComponentReactorComponent>();
        List<SaveBuildComponentVentilation> saveBuildComponentsVentilation = new List<SaveBuildComponentVentilation>();
        List<SaveBuildComponentCooling> saveBuildComponentsCooling = new List<SaveBuildComponentCooling>();
        List<SaveBuildComponentResourceScanner> saveBuildComponentsMineralResourceSensor = new List<SaveBuildComponentResourceScanner>();
        List<SaveBuildComponentArtillery> saveBuildComponentsArtillery = new List<SaveBuildComponentArtillery>();
        List<SaveBuildComponentChimney> saveBuildComponentsChimney = new List<SaveBuildComponentChimney>();
        List<SaveBuildComponentGrave> saveBuildComponentsGrave = new List<SaveBuildComponentGrave>();
        List<SaveBuildComponentFeeder> saveBuildComponentsFeeder = new List<SaveBuildComponentFeeder>();
        List<SaveBuildComponentAnimalCage> saveBuildComponentsAnimalCage = new List<SaveBuildComponentAnimalCage>();
        List<SaveBuildComponentWeatherForecastMachine> saveBuildComponentsWeatherForecastMachine = new List<SaveBuildComponentWeatherForecastMachine>();
        List<SaveBuildComponentSprinkler> saveBuildComponentsSprinkler = new List<SaveBuildComponentSprinkler>();
        List<SaveBuildComponentColonyStone> saveBuildComponentsColonyStone = new List<SaveBuildComponentColonyStone>();
        List<SaveBuildComponentResourceBurner> saveBuildComponentsResourceBurner = new List<SaveBuildComponentResourceBurner>();
        List<SaveBuildComponentNest> saveBuildComponentsNest = new List<SaveBuildComponentNest>();
        List<SaveBuildComponentNoticeBoard> saveBuildComponentsNoticeBoard = new List<SaveBuildComponentNoticeBoard>();
        List<SaveBuildComponentEntertainment> saveBuildComponentsEntertainment = new List<SaveBuildComponentEntertainment>();
        List<SaveBuildComponentOnWall> saveBuildComponentsOnWall = new List<SaveBuildComponentOnWall>();
        List<SaveBuildComponentGatheringPoint> saveBuildComponentsGatheringPoint = new List<SaveBuildComponentGatheringPoint>();
        List<SaveBuildComponentInteraction> saveBuildComponentsInteraction = new List<SaveBuildComponentInteraction>();
        List<SaveBuildComponentRadioComponent> saveBuildComponentsRadioComponent = new List<SaveBuildComponentRadioComponent>();
        List<SaveBuildComponentSpaceProgram> saveBuildComponentsSpaceProgram = new List<SaveBuildComponentSpaceProgram>();


        // First pattern: the component creates its typed save, then InitSaveBuildComponent writes
        // the shared fields into it. Identity, block index, rotation, item ID and the BCM, BCI and
        // BCR sub-saves therefore come from the shared helper.
        foreach (BuildComponentFoundation buildComponentFoundation in MainManager.BuildingManager.BuildComponentsFoundation)
        {
            SaveBuildComponentFoundation saveBuildComponentFoundation = buildComponentFoundation.Save();
            InitSaveBuildComponent(saveBuildComponentFoundation, buildComponentFoundation);
            saveBuildComponentsFoundation.Add(saveBuildComponentFoundation);
        }

        foreach (BuildComponentStair buildComponentStair in MainManager.BuildingManager.BuildComponentsStair)
        {
            SaveBuildComponentStair saveBuildComponentStair = buildComponentStair.Save();
            InitSaveBuildComponent(saveBuildComponentStair, buildComponentStair);
            saveBuildComponentsStair.Add(saveBuildComponentStair);
        }

        foreach (BuildComponentWall buildComponentWall in MainManager.BuildingManager.BuildComponentsWall)
        {
            // Second pattern: types with no data of their own start from an empty save object and
            // get only the shared fields.
            SaveBuildComponentWall saveBuildComponentWall = new SaveBuildComponentWall();
            InitSaveBuildComponent(saveBuildComponentWall, buildComponentWall);
            saveBuildComponentsWall.Add(saveBuildComponentWall);
        }

        foreach (BuildComponentDoorFrame buildComponentDoorFrame in MainManager.BuildingManager.BuildComponentsDoorFrame)
        {
            SaveBuildComponentDoorFrame saveBuildComponentDoorFrame = new SaveBuildComponentDoorFrame();
            InitSaveBuildComponent(saveBuildComponentDoorFrame, buildComponentDoorFrame);
            saveBuildComponentsDoorFrame.Add(saveBuildComponentDoorFrame);
        }

        foreach (BuildComponentWindowFrame buildComponentWindowFrame in MainManager.BuildingManager.BuildComponentsWindowFrame)
        {
            SaveBuildComponentWindowFrame saveBuildComponentWindowFrame = new SaveBuildComponentWindowFrame();
            InitSaveBuildComponent(saveBuildComponentWindowFrame, buildComponentWindowFrame);
            saveBuildComponentsWindowFrame.Add(saveBuildComponentWindowFrame);
        }

        // Power cables are read from BuildPowerManager's string-keyed dictionary rather than a
        // BuildingManager list. Each entry's BuildComponentPowerCable supplies the shared fields
        // plus direction and type.
        foreach (KeyValuePair<string, BuildPowerManager.TerrainBlockPowerCableData> tbd in BuildPowerManager.TerrainBlockPowerCableDatas)
        {
            SaveBuildComponentPowerCable saveBuildComponentPowerCable = new SaveBuildComponentPowerCable();
            InitSaveBuildComponent(saveBuildComponentPowerCable, tbd.Value.BuildComponentPowerCable);

            saveBuildComponentPowerCable.DirectionType = tbd.Value.BuildComponentPowerCable.BuildPowerCableInfoSingle.DirectionType;
            saveBuildComponentPowerCable.Type = tbd.Value.BuildComponentPowerCable.BuildPowerCableInfoSingle.Type;

            saveBuildComponentsPowerCable.Add(saveBuildComponentPowerCable);
        }

        // Roofs use the empty-object pattern and then copy the same three construction fields as
        // pre-stage roofs.
        foreach (BuildComponentRoof buildComponentRoof in MainManager.BuildingManager.BuildComponentsRoof)
        {
            SaveBuildComponentRoof saveBuildComponentRoof = new SaveBuildComponentRoof();
            InitSaveBuildComponent(saveBuildComponentRoof, buildComponentRoof);

            saveBuildComponentRoof.RoofTileType = buildComponentRoof.BuildConstructionInfoSingle.RoofTileType;
            saveBuildComponentRoof.RoofHeightType = buildComponentRoof.BuildConstructionInfoSingle.RoofHeightType;
            saveBuildComponentRoof.IsBase = buildComponentRoof.BuildConstructionInfoSingle.IsBase;

            saveBuildComponentsRoof.Add(saveBuildComponentRoof);
        }

        foreach (BuildComponentFence buildComponentFence in MainManager.BuildingManager.BuildComponentsFence)
        {
            SaveBuildComponentFence saveBuildComponentFence = new SaveBuildComponentFence();
            InitSaveBuildComponent(saveBuildComponentFence, buildComponentFence);
            saveBuildComponentsFence.Add(saveBuildComponentFence);
        }
        foreach (BuildComponentFenceDoor buildComponentFenceDoor in MainManager.BuildingManager.BuildComponentsFenceDoor)
        {
            SaveBuildComponentFenceDoor saveBuildComponentFenceDoor = new SaveBuildComponentFenceDoor();
            InitSaveBuildComponent(saveBuildComponentFenceDoor, buildComponentFenceDoor);
            // Third pattern: the save is created empty, given shared fields, then handed to the
            // component's Save to fill in the rest. The component writes last, so it can overwrite
            // shared fields.
            buildComponentFenceDoor.Save(saveBuildComponentFenceDoor);
            saveBuildComponentsFenceDoor.Add(saveBuildComponentFenceDoor);
        }
        // Battlements come from BuildBattlementsManager's dictionary, and only the shared fields
        // are saved for them.
        foreach (KeyValuePair<string, BuildBattlementsManager.TerrainBlockBattlementData> tbd in BuildBattlementsManager.TerrainBlockBattlementDatas)
        {
            SaveBuildComponentBattlement saveBuildComponentBattlement = new SaveBuildComponentBattlement();
            InitSaveBuildComponent(saveBuildComponentBattlement, tbd.Value.BuildComponentBattlement);
            saveBuildComponentsBattlement.Add(saveBuildComponentBattlement);
        }

        foreach (BuildComponentCraft buildComponentCraft in MainManager.BuildingManager.BuildComponentsCraft)
        {
            SaveBuildComponentCraft saveBuildComponentCraft = new SaveBuildComponentCraft();
            InitSaveBuildComponent(saveBuildComponentCraft, buildComponentCraft);
            // Craft components receive the save by ref, so the method may replace the instance;
            // the variable's value after the call is what gets added.
            buildComponentCraft.Save(ref saveBuildComponentCraft);
            saveBuildComponentsCraft.Add(saveBuildComponentCraft);
        }

        foreach (BuildComponentDoor buildComponentDoor in MainManager.BuildingManager.BuildComponentsDoor)
        {
            SaveBuildComponentDoor saveBuildComponentDoor = new SaveBuildComponentDoor();
            InitSaveBuildComponent(saveBuildComponentDoor, buildComponentDoor);
            // Doors use the third pattern, with the component writing after the shared fields.
            buildComponentDoor.Save(saveBuildComponentDoor);
            saveBuildComponentsDoor.Add(saveBuildComponentDoor);
        }

        foreach (BuildComponentWindow buildComponentWindow in MainManager.BuildingManager.BuildComponentsWindow)
        {
            SaveBuildComponentWindow saveBuildComponentWindow = new SaveBuildComponentWindow();
            InitSaveBuildComponent(saveBuildComponentWindow, buildComponentWindow);
            saveBuildComponentsWindow.Add(saveBuildComponentWindow);
        }

        foreach (BuildComponentScience buildComponentScience in MainManager.BuildingManager.BuildComponentsScience)
        {
            // Science and bed components use the first pattern.
            SaveBuildComponentScience saveBuildComponentScience = buildComponentScience.Save();
            InitSaveBuildComponent(saveBuildComponentScience, buildComponentScience);
            saveBuildComponentsScience.Add(saveBuildComponentScience);
        }

        foreach (BuildComponentBed buildComponentBed in MainManager.BuildingManager.BuildComponentsBed)
        {
            SaveBuildComponentBed saveBuildComponentBed = buildComponentBed.Save();
            InitSaveBuildComponent(saveBuildComponentBed, buildComponentBed);
            saveBuildComponentsBed.Add(saveBuildComponentBed);
        }

        foreach (BuildComponentClothes buildComponentClothes in MainManager.BuildingManager.BuildComponentsClothes)
        {
            SaveBuildComponentClothes saveBuildComponentClothes = new SaveBuildComponentClothes();
            InitSaveBuildComponent(saveBuildComponentClothes, buildComponentClothes);
            saveBuildComponentsClothes.Add(saveBuildComponentClothes);
        }
        foreach (BuildComponentTurret buildComponentTurret in MainManager.BuildingManager.BuildComponentsTurret)
        {
            // Turrets start empty here; their own data is written inside InitSaveBuildComponent,
            // which detects turrets and casts the save to SaveBuildComponentTurret.
            SaveBuildComponentTurret saveBuildComponentTurret = new SaveBuildComponentTurret();
            InitSaveBuildComponent(saveBuildComponentTurret, buildComponentTurret);
            saveBuildComponentsTurret.Add(saveBuildComponentTurret);
        }
        foreach (BuildComponentBeautification buildComponentBeautification in MainManager.BuildingManager.BuildComponentsBeautification)
        {
            SaveBuildComponentBeautification saveBuildComponentBeautification = new SaveBuildComponentBeautification();
            InitSaveBuildComponent(saveBuildComponentBeautification, buildComponentBeautification);
            saveBuildComponentsBeautification.Add(saveBuildComponentBeautification);
        }

        foreach (BuildComponentTable buildComponentTable in MainManager.BuildingManager.BuildComponentsTable)
        {
            SaveBuildComponentTable saveBuildComponentTable = new SaveBuildComponentTable();
            InitSaveBuildComponent(saveBuildComponentTable, buildComponentTable);
            saveBuildComponentsTable.Add(saveBuildComponentTable);
        }

        foreach (BuildComponentTestTarget buildComponentTestTarget in MainManager.BuildingManager.BuildComponentsTestTarget)
        {
            SaveBuildComponentTestTarget saveBuildComponentTestTarget = buildComponentTestTarget.Save();
            InitSaveBuildComponent(saveBuildComponentTestTarget, buildComponentTestTarget);
            saveBuildComponentsTestTarget.Add(saveBuildComponentTestTarget);
        }

        foreach (BuildComponentPumpJack buildComponentPumpJack in MainManager.BuildingManager.BuildComponentsPumpJack)
        {
            SaveBuildComponentPumpJack saveBuildComponentPumpJack = buildComponentPumpJack.Save();
            InitSaveBuildComponent(saveBuildComponentPumpJack, buildComponentPumpJack);
            saveBuildComponentsPumpJack.Add(saveBuildComponentPumpJack);
        }

        foreach (BuildComponentLightningProtector buildComponentLightningProtector in MainManager.BuildingManager.BuildComponentsLightningProtector)
        {
            SaveBuildComponentLightningProtector saveBuildComponentLightningProtector = buildComponentLightningProtector.Save();
            InitSaveBuildComponent(saveBuildComponentLightningProtector, buildComponentLightningProtector);
            saveBuildComponentsLightningProtector.Add(saveBuildComponentLightningProtector);
        }
        // Generators share one collection and are split by exact runtime type into solar, wind
        // turbine and a fallback list.
        foreach (BuildComponentPowerGenerator buildComponentPowerGenerator in MainManager.BuildingManager.BuildComponentsPowerGenerator)
        {
            // SOLAR
            if (buildComponentPowerGenerator.GetType() == typeof(BuildComponentPowerSolarGenerator))
            {
                // Solar uses the third pattern: shared fields first, then the generator's Save
                // fills the rest of the same object.
                BuildComponentPowerSolarGenerator save = (BuildComponentPowerSolarGenerator)buildComponentPowerGenerator;
                SaveBuildComponentSolarGenerator saveBuildComponentPowerSolarGenerator = new SaveBuildComponentSolarGenerator();
                InitSaveBuildComponent(saveBuildComponentPowerSolarGenerator, buildComponentPowerGenerator);
                save.Save(saveBuildComponentPowerSolarGenerator);
                saveBuildComponentsSolarGenerator.Add(saveBuildComponentPowerSolarGenerator);
            }
            // WIND TURBINE
            else if (buildComponentPowerGenerator.GetType() == typeof(BuildComponentPowerWindTurbine))
            {
                BuildComponentPowerWindTurbine save = (BuildComponentPowerWindTurbine)buildComponentPowerGenerator;
                // Wind turbines use the first pattern: the turbine creates the save, and the
                // shared fields are written after it.
                SaveBuildComponentWindTurbine saveBuildComponentWindTurbine = save.Save();
                InitSaveBuildComponent(saveBuildComponentWindTurbine, buildComponentPowerGenerator);
                saveBuildComponentsWindTurbine.Add(saveBuildComponentWindTurbine);
            }
            // OTHER
            else
            {
                // Any other generator, including subclasses of the two types above, is saved
                // through the base Save into the general generator list.
                BuildComponentPowerGenerator save = buildComponentPowerGenerator;
                SaveBuildComponentPowerGenerator saveBuildComponentPowerGenerator = save.Save();
                InitSaveBuildComponent(saveBuildComponentPowerGenerator, buildComponentPowerGenerator);
                saveBuildComponentsPowerGenerator.Add(saveBuildComponentPowerGenerator);
            }
        }

        // From here to the end of the built pass, each type creates its save through its own Save
        // method before the shared fields are added; the chimney is the one exception and starts
        // empty.
        foreach (BuildComponentDisposal buildComponentDisposal in MainManager.BuildingManager.BuildComponentsDisposal)
        {
            SaveBuildComponentDisposal save = buildComponentDisposal.SaveBuildComponentDisposal();
            InitSaveBuildComponent(save, buildComponentDisposal);
            saveBuildComponentsDisposal.Add(save);
        }

        foreach (BuildComponentReactorComponent buildComponentReactorComponent in MainManager.BuildingManager.BuildComponentsReactorComponent)
        {
            SaveBuildComponentReactorComponent save = buildComponentReactorComponent.SaveBuildComponentReactorComponent();
            InitSaveBuildComponent(save, buildComponentReactorComponent);
            saveBuildComponentsReactorComponent.Add(save);
        }

        foreach (BuildComponentPowerSwitch buildComponentPowerSwitch in MainManager.BuildingManager.BuildComponentsPowerSwitch)
        {
            SaveBuildComponentPowerSwitch saveBuildComponentPowerSwitch = buildComponentPowerSwitch.Save();
            InitSaveBuildComponent(saveBuildComponentPowerSwitch, buildComponentPowerSwitch);
            saveBuildComponentsPowerSwitch.Add(saveBuildComponentPowerSwitch);
        }

        foreach (BuildComponentPowerCableMPConnector buildComponentPowerCableMPConnector in MainManager.BuildingManager.BuildComponentsPowerCableMPConnector)
        {
            SaveBuildComponentPowerCableMPConnector saveBuildComponentPowerCableMPConnector = buildComponentPowerCableMPConnector.Save();
            InitSaveBuildComponent(saveBuildComponentPowerCableMPConnector, buildComponentPowerCableMPConnector);
            saveBuildComponentsPowerCableMPConnector.Add(saveBuildComponentPowerCableMPConnector);
        }

        foreach (BuildComponentPowerStorage buildComponentPowerStorage in MainManager.BuildingManager.BuildComponentsPowerStorage)
        {
            SaveBuildComponentPowerStorage saveBuildComponentPowerStorage = buildComponentPowerStorage.Save();
            InitSaveBuildComponent(saveBuildComponentPowerStorage, buildComponentPowerStorage);
            saveBuildComponentsPowerStorage.Add(saveBuildComponentPowerStorage);
        }

        foreach (BuildComponentChimney buildComponentChimney in MainManager.BuildingManager.BuildComponentsChimney)
        {
            SaveBuildComponentChimney saveBuildComponentChimney = new SaveBuildComponentChimney();
            InitSaveBuildComponent(saveBuildComponentChimney, buildComponentChimney);
            saveBuildComponentsChimney.Add(saveBuildComponentChimney);
        }

        foreach (BuildComponentVentilation buildComponentVentilation in MainManager.BuildingManager.BuildComponentsVentilation)
        {
            SaveBuildComponentVentilation saveBuildComponentVentilation = buildComponentVentilation.Save();
            InitSaveBuildComponent(saveBuildComponentVentilation, buildComponentVentilation);
            saveBuildComponentsVentilation.Add(saveBuildComponentVentilation);
        }

        foreach (BuildComponentCooling buildComponentCooling in MainManager.BuildingManager.BuildComponentsCooling)
        {
            SaveBuildComponentCooling saveBuildComponentCooling = buildComponentCooling.Save();
            InitSaveBuildComponent(saveBuildComponentCooling, buildComponentCooling);
            saveBuildComponentsCooling.Add(saveBuildComponentCooling);
        }

        // Mineral resource sensors are held as BuildComponentResourceScanner objects and saved as
        // SaveBuildComponentResourceScanner.
        foreach (BuildComponentResourceScanner buildComponentMineralResourceSensor in MainManager.BuildingManager.BuildComponentsMineralResourceSensor)
        {
            SaveBuildComponentResourceScanner saveBuildComponentMineralResourceSensor = buildComponentMineralResourceSensor.Save();
            InitSaveBuildComponent(saveBuildComponentMineralResourceSensor, buildComponentMineralResourceSensor);
            saveBuildComponentsMineralResourceSensor.Add(saveBuildComponentMineralResourceSensor);
        }

        foreach (BuildComponentArtillery buildComponentArtillery in MainManager.BuildingManager.BuildComponentsArtillery)
        {
            SaveBuildComponentArtillery saveBuildComponentArtillery = buildComponentArtillery.Save();
            InitSaveBuildComponent(saveBuildComponentArtillery, buildComponentArtillery);
            saveBuildComponentsArtillery.Add(saveBuildComponentArtillery);
        }

        foreach (BuildComponentFeeder buildComponentFeeder in MainManager.BuildingManager.BuildComponentsFeeder)
        {
            SaveBuildComponentFeeder save = buildComponentFeeder.SaveBuildComponentFeeder();
            InitSaveBuildComponent(save, buildComponentFeeder);
            saveBuildComponentsFeeder.Add(save);
        }

        foreach (BuildComponentAnimalCage buildComponentAnimalCage in MainManager.BuildingManager.BuildComponentsAnimalCage)
        {
            SaveBuildComponentAnimalCage save = buildComponentAnimalCage.SaveBuildComponentAnimalCage();
            InitSaveBuildComponent(save, buildComponentAnimalCage);
            saveBuildComponentsAnimalCage.Add(save);
        }

        foreach (BuildComponentGrave buildComponentGrave in MainManager.BuildingManager.BuildComponentsGrave)
        {
            // Graves are saved with their own Save; their buried-creature names are stored
            // separately by SaveCustomStringManager.
            SaveBuildComponentGrave save = buildComponentGrave.Save();
            InitSaveBuildComponent(save, buildComponentGrave);
            saveBuildComponentsGrave.Add(save);
        }

        foreach (BuildComponentWeatherForecastMachine buildComponentWeatherForecastMachine in MainManager.BuildingManager.BuildComponentsWeatherForecastMachine)
        {
            SaveBuildComponentWeatherForecastMachine save = buildComponentWeatherForecastMachine.Save();
            InitSaveBuildComponent(save, buildComponentWeatherForecastMachine);
            saveBuildComponentsWeatherForecastMachine.Add(save);
        }

        foreach (BuildComponentSprinkler buildComponentSprinkler in MainManager.BuildingManager.BuildComponentsSprinkler)
        {
            SaveBuildComponentSprinkler save = buildComponentSprinkler.SaveBuildComponentSprinkler();
            InitSaveBuildComponent(save, buildComponentSprinkler);
            saveBuildComponentsSprinkler.Add(save);
        }

        foreach (BuildComponentColonyStone buildComponentColonyStone in MainManager.BuildingManager.BuildComponentsColonyStone)
        {
            SaveBuildComponentColonyStone save = buildComponentColonyStone.SaveBuildComponentColonyStone();
            InitSaveBuildComponent(save, buildComponentColonyStone);
            saveBuildComponentsColonyStone.Add(save);
        }

        foreach (BuildComponentResourceBurner buildComponentResourceBurner in MainManager.BuildingManager.BuildComponentsResourceBurner)
        {
            SaveBuildComponentResourceBurner save = buildComponentResourceBurner.SaveBuildComponentResourceBurner();
            InitSaveBuildComponent(save, buildComponentResourceBurner);
            saveBuildComponentsResourceBurner.Add(save);
        }

        foreach (BuildComponentNest buildComponentNest in MainManager.BuildingManager.BuildComponentsNest)
        {
            SaveBuildComponentNest save = buildComponentNest.SaveBuildComponentNest();
            InitSaveBuildComponent(save, buildComponentNest);
            saveBuildComponentsNest.Add(save);
        }

        foreach (BuildComponentNoticeBoard buildComponentNoticeBoard in MainManager.BuildingManager.BuildComponentsNoticeBoard)
        {
            SaveBuildComponentNoticeBoard save = buildComponentNoticeBoard.SaveBuildComponentNoticeBoard();
            InitSaveBuildComponent(save, buildComponentNoticeBoard);
            saveBuildComponentsNoticeBoard.Add(save);
        }

        foreach (BuildComponentEntertainment buildComponentEntertainment in MainManager.BuildingManager.BuildComponentsEntertainment)
        {
            SaveBuildComponentEntertainment save = buildComponentEntertainment.SaveBuildComponentEntertainment();
            InitSaveBuildComponent(save, buildComponentEntertainment);
            saveBuildComponentsEntertainment.Add(save);
        }

        foreach (BuildComponentOnWall buildComponentOnWall in MainManager.BuildingManager.BuildComponentsOnWall)
        {
            SaveBuildComponentOnWall save = buildComponentOnWall.SaveBuildComponentOnWall();
            InitSaveBuildComponent(save, buildComponentOnWall);
            saveBuildComponentsOnWall.Add(save);
        }

        foreach (BuildComponentGatheringPoint buildComponentGatheringPoint in MainManager.BuildingManager.BuildComponentsGatheringPoint)
        {
            SaveBuildComponentGatheringPoint save = buildComponentGatheringPoint.SaveBuildComponentGatheringPoint();
            InitSaveBuildComponent(save, buildComponentGatheringPoint);
            saveBuildComponentsGatheringPoint.Add(save);
        }

        foreach (BuildComponentInteraction buildComponentInteraction in MainManager.BuildingManager.BuildComponentsInteraction)
        {
            SaveBuildComponentInteraction save = buildComponentInteraction.SaveBuildComponentInteraction();
            InitSaveBuildComponent(save, buildComponentInteraction);
            saveBuildComponentsInteraction.Add(save);
        }

        foreach (BuildComponentRadioComponent buildComponentRadioComponent in MainManager.BuildingManager.BuildComponentsRadioComponent)
        {
            SaveBuildComponentRadioComponent save = buildComponentRadioComponent.SaveBuildComponentRadioComponent();
            InitSaveBuildComponent(save, buildComponentRadioComponent);
            saveBuildComponentsRadioComponent.Add(save);
        }

        foreach (BuildComponentSpaceProgram buildComponentSpaceProgram in MainManager.BuildingManager.BuildComponentsSpaceProgram)
        {
            SaveBuildComponentSpaceProgram save = buildComponentSpaceProgram.SaveBuildComponentSpaceProgram();
            InitSaveBuildComponent(save, buildComponentSpaceProgram);
            saveBuildComponentsSpaceProgram.Add(save);
        }


        // All lists become arrays; a type with no components yields a zero-length array rather
        // than null. Each list maps to the matching SaveBuildComponents field, some of which start
        // with a lowercase letter.
        saveBuildingComponents.SaveBuildComponentsPreDefault = saveBuildComponentsPreDefault.ToArray();
        saveBuildingComponents.SaveBuildComponentsPreFoundation = saveBuildComponentsPreFoundation.ToArray();
        saveBuildingComponents.SaveBuildComponentsPreStair = saveBuildComponentsPreStair.ToArray();
        saveBuildingComponents.SaveBuildComponentsPreWall = saveBuildComponentsPreWall.ToArray();
        saveBuildingComponents.SaveBuildComponentsPreDoorFrame = saveBuildComponentsPreDoorFrame.ToArray();
        saveBuildingComponents.SaveBuildComponentsPreWindowFrame = saveBuildComponentsPreWindowFrame.ToArray();
        saveBuildingComponents.SaveBuildComponentsPrePowerCable = saveBuildComponentsPrePowerCable.ToArray();
        saveBuildingComponents.SaveBuildComponentsPrePowerCableMPConnector = saveBuildComponentsPrePowerCableMPConnector.ToArray();
        saveBuildingComponents.SaveBuildComponentsPreRoof = saveBuildComponentsPreRoof.ToArray();
        saveBuildingComponents.SaveBuildComponentsPreChimney = saveBuildComponentsPreChimney.ToArray();
        saveBuildingComponents.SaveBuildComponentsPreFence = saveBuildComponentsPreFence.ToArray();
        saveBuildingComponents.SaveBuildComponentsPreFenceDoor = saveBuildComponentsPreFenceDoor.ToArray();
        saveBuildingComponents.SaveBuildComponentsPreBattlement = saveBuildComponentsPreBattlement.ToArray();
        saveBuildingComponents.SaveBuildComponentsPreVentilation = saveBuildComponentsPreVentilation.ToArray();
        saveBuildingComponents.SaveBuildComponentsPreCooling = saveBuildComponentsPreCooling.ToArray();
        saveBuildingComponents.saveBuildComponentsPreMineralResourceSensor = saveBuildComponentsPreMineralResourceSensor.ToArray();
        saveBuildingComponents.saveBuildComponentsPrePumpJack = saveBuildComponentsPrePumpJack.ToArray();
        saveBuildingComponents.saveBuildComponentsPrePowerGenerator = saveBuildComponentsPrePowerGenerator.ToArray();
        saveBuildingComponents.saveBuildComponentsPrePowerStorage = saveBuildComponentsPrePowerStorage.ToArray();
        saveBuildingComponents.saveBuildComponentsPreCraft = saveBuildComponentsPreCraft.ToArray();
        saveBuildingComponents.saveBuildComponentsPreScience = saveBuildComponentsPreScience.ToArray();
        saveBuildingComponents.saveBuildComponentsPreDisposal = saveBuildComponentsPreDisposal.ToArray();
        saveBuildingComponents.saveBuildComponentsPreReactorComponent = saveBuildComponentsPreReactorComponent.ToArray();
        saveBuildingComponents.saveBuildComponentsPreArtillery = saveBuildComponentsPreArtillery.ToArray();
        saveBuildingComponents.SaveBuildComponentsPreLightningProtector = saveBuildComponentsPreLightningProtector.ToArray();
        saveBuildingComponents.SaveBuildComponentsPreSprinkler = saveBuildComponentsPreSprinkler.ToArray();
        saveBuildingComponents.SaveBuildComponentsPreColonyStone = saveBuildComponentsPreColonyStone.ToArray();
        saveBuildingComponents.SaveBuildComponentsPreResourceBurner = saveBuildComponentsPreResourceBurner.ToArray();
        saveBuildingComponents.SaveBuildComponentsPreNest = saveBuildComponentsPreNest.ToArray();
        saveBuildingComponents.SaveBuildComponentsPreFeeder = saveBuildComponentsPreFeeder.ToArray();
        saveBuildingComponents.SaveBuildComponentsPreAnimalCage = saveBuildComponentsPreAnimalCage.ToArray();
        saveBuildingComponents.SaveBuildComponentsPreNoticeBoard = saveBuildComponentsPreNoticeBoard.ToArray();
        saveBuildingComponents.SaveBuildComponentsPreEntertainment = saveBuildComponentsPreEntertainment.ToArray();
        saveBuildingComponents.SaveBuildComponentsPreOnWall = saveBuildComponentsPreOnWall.ToArray();
        saveBuildingComponents.SaveBuildComponentsPreGatheringPoint = saveBuildComponentsPreGatheringPoint.ToArray();
        saveBuildingComponents.SaveBuildComponentsPreInteraction = saveBuildComponentsPreInteraction.ToArray();
        saveBuildingComponents.SaveBuildComponentsPreRadioComponent = saveBuildComponentsPreRadioComponent.ToArray();
        saveBuildingComponents.SaveBuildComponentsPreSpaceProgram = saveBuildComponentsPreSpaceProgram.ToArray();

        // Built components are assigned the same way.
        saveBuildingComponents.SaveBuildComponentsFoundation = saveBuildComponentsFoundation.ToArray();
        saveBuildingComponents.SaveBuildComponentsStair = saveBuildComponentsStair.ToArray();
        saveBuildingComponents.SaveBuildComponentsWall = saveBuildComponentsWall.ToArray();
        saveBuildingComponents.SaveBuildComponentsDoorFrame = saveBuildComponentsDoorFrame.ToArray();
        saveBuildingComponents.SaveBuildComponentsWindowFrame = saveBuildComponentsWindowFrame.ToArray();
        saveBuildingComponents.SaveBuildComponentsPowerCable = saveBuildComponentsPowerCable.ToArray();
        saveBuildingComponents.SaveBuildComponentsRoof = saveBuildComponentsRoof.ToArray();
        saveBuildingComponents.SaveBuildComponentsFence = saveBuildComponentsFence.ToArray();
        saveBuildingComponents.SaveBuildComponentsFenceDoor = saveBuildComponentsFenceDoor.ToArray();
        saveBuildingComponents.SaveBuildComponentsBattlement = saveBuildComponentsBattlement.ToArray();
        saveBuildingComponents.SaveBuildComponentsCraft = saveBuildComponentsCraft.ToArray();
        saveBuildingComponents.SaveBuildComponentsDoor = saveBuildComponentsDoor.ToArray();
        saveBuildingComponents.SaveBuildComponentsWindow = saveBuildComponentsWindow.ToArray();
        saveBuildingComponents.SaveBuildComponentsScience = saveBuildComponentsScience.ToArray();
        saveBuildingComponents.SaveBuildComponentsBeautification = saveBuildComponentsBeautification.ToArray();
        saveBuildingComponents.SaveBuildComponentsBed = saveBuildComponentsBed.ToArray();
        saveBuildingComponents.SaveBuildComponentsClothes = saveBuildComponentsClothes.ToArray();
        saveBuildingComponents.SaveBuildComponentsTurret = saveBuildComponentsTurret.ToArray();
        saveBuildingComponents.SaveBuildComponentsPumpJack = saveBuildComponentsPumpJack.ToArray();
        saveBuildingComponents.SaveBuildComponentsTable = saveBuildComponentsTable.ToArray();
        saveBuildingComponents.SaveBuildComponentsTestTarget = saveBuildComponentsTestTarget.ToArray();
        saveBuildingComponents.SaveBuildComponentsLightningProtector = saveBuildComponentsLightningProtector.ToArray();
        saveBuildingComponents.SaveBuildComponentsPowerGenerator = saveBuildComponentsPowerGenerator.ToArray();
        saveBuildingComponents.SaveBuildComponentsPowerSwitch = saveBuildComponentsPowerSwitch.ToArray();
        saveBuildingComponents.SaveBuildComponentsPowerCableMPConnector = saveBuildComponentsPowerCableMPConnector.ToArray();
        saveBuildingComponents.SaveBuildComponentsPowerStorage = saveBuildComponentsPowerStorage.ToArray();
        // Solar generators and wind turbines have their own arrays, separate from
        // SaveBuildComponentsPowerGenerator.
        saveBuildingComponents.SaveBuildComponentsSolarGenerator = saveBuildComponentsSolarGenerator.ToArray();
        saveBuildingComponents.SaveBuildComponentsWindTurbine = saveBuildComponentsWindTurbine.ToArray();
        saveBuildingComponents.SaveBuildComponentsDisposal = saveBuildComponentsDisposal.ToArray();
        saveBuildingComponents.SaveBuildComponentsReactorComponent = saveBuildComponentsReactorComponent.ToArray();
        saveBuildingComponents.SaveBuildComponentsVentilation = saveBuildComponentsVentilation.ToArray();
        saveBuildingComponents.SaveBuildComponentsCooling = saveBuildComponentsCooling.ToArray();
        saveBuildingComponents.saveBuildComponentsMineralResourceSensor = saveBuildComponentsMineralResourceSensor.ToArray();
        saveBuildingComponents.saveBuildComponentsArtillery = saveBuildComponentsArtillery.ToArray();
        saveBuildingComponents.SaveBuildComponentsChimney = saveBuildComponentsChimney.ToArray();
        saveBuildingComponents.SaveBuildComponentsGrave = saveBuildComponentsGrave.ToArray();
        saveBuildingComponents.SaveBuildComponentsFeeder = saveBuildComponentsFeeder.ToArray();
        saveBuildingComponents.SaveBuildComponentsAnimalCage = saveBuildComponentsAnimalCage.ToArray();
        saveBuildingComponents.SaveBuildComponentsWeatherForecastMachine = saveBuildComponentsWeatherForecastMachine.ToArray();
        saveBuildingComponents.SaveBuildComponentsSprinkler = saveBuildComponentsSprinkler.ToArray();
        saveBuildingComponents.SaveBuildComponentsColonyStone = saveBuildComponentsColonyStone.ToArray();
        saveBuildingComponents.SaveBuildComponentsResourceBurner = saveBuildComponentsResourceBurner.ToArray();
        saveBuildingComponents.SaveBuildComponentsNest = saveBuildComponentsNest.ToArray();
        saveBuildingComponents.SaveBuildComponentsNoticeBoard = saveBuildComponentsNoticeBoard.ToArray();
        saveBuildingComponents.SaveBuildComponentsEntertainment = saveBuildComponentsEntertainment.ToArray();
        saveBuildingComponents.SaveBuildComponentsOnWall = saveBuildComponentsOnWall.ToArray();
        saveBuildingComponents.SaveBuildComponentsGatheringPoint = saveBuildComponentsGatheringPoint.ToArray();
        saveBuildingComponents.SaveBuildComponentsInteraction = saveBuildComponentsInteraction.ToArray();
        saveBuildingComponents.SaveBuildComponentsRadioComponent = saveBuildComponentsRadioComponent.ToArray();
        saveBuildingComponents.SaveBuildComponentsSpaceProgam = saveBuildComponentsSpaceProgram.ToArray();

        // The finished section replaces saveData.SaveBuildComponents.
        saveData.SaveBuildComponents = saveBuildingComponents;
    }

    /// <summary>
    /// Fills the shared pre-stage fields by having the component write into the given save. When
    /// the component is a BuildComponentPreDeepDrilling or a subclass, it also adds the drilled
    /// block reference. In that case the save is cast to SaveBuildComponentPreDeepDrilling, so the
    /// caller must pass a save of that type or the cast throws InvalidCastException.
    /// </summary>
    private static void InitSaveBuildComponentPre(SaveBuildComponentPre save, BuildComponentPre buildComponentPre)
    {
        // For types that already built a typed save, this call adds the shared fields to it.
        buildComponentPre.Save(save);

        if (buildComponentPre as BuildComponentPreDeepDrilling)
        {
            InitSaveBuildComponentPreDeepDrilling((SaveBuildComponentPreDeepDrilling)save, (BuildComponentPreDeepDrilling)buildComponentPre);
        }
    }

    private static void InitSaveBuildComponentPreDeepDrilling(SaveBuildComponentPreDeepDrilling save, BuildComponentPreDeepDrilling buildComponentPre)
    {
        // Stores the drilled terrain block as an NTID from NTIdentityManager instead of an object
        // reference.
        save.TerrainBlockDeepDrilling = NTIdentityManager.GetTerrainBlockNTID(buildComponentPre.TerrainBlockDeepDrilling);
    }

    /// <summary>
    /// Writes the fields every built component shares: identity, block index, rotation, item ID and
    /// the BCM, BCI and BCR sub-saves. Turrets also get their own data here, so turret handling
    /// does not need to be repeated in the loops.
    /// </summary>
    private static void InitSaveBuildComponent(SaveBuildComponent save, BuildComponent buildComponent)
    {
        // Identity uses the same converter as creatures.
        save.SaveNTIdentity = NTIdentityManager.ConvertToSaveNTIdentity(buildComponent.NTIdentity);

        // The block is stored by its TerrainBlockIndex, not by coordinates or by reference.
        save.TerrainBlockIndex = buildComponent.TerrainBlock.TerrainBlockIndex;
        save.RotationType = buildComponent.RotationType;
        // The item is stored by ID only, taken from the component's PSIItem.
        save.ItemID = buildComponent.ItemBuildComponent.PSIItem.ID;

        // Each sub-save is replaced with a fresh Save result from the component's BCM, BCI and BCR
        // members; values already in those fields are not kept.
        InitSaveBuildComponentBCM(save, buildComponent);
        InitSaveBuildComponentBCI(save, buildComponent);
        InitSaveBuildComponentBCR(save, buildComponent);

        // For turrets the save is cast to SaveBuildComponentTurret, as created in the turret loop;
        // a save of another type would make the cast throw.
        if (buildComponent as BuildComponentTurret)
        {
            ((BuildComponentTurret)buildComponent).Save((SaveBuildComponentTurret)save);
        }
    }

    /// <summary>
    /// Replaces SaveBCM with the BCM member's own Save result.
    /// </summary>
    private static void InitSaveBuildComponentBCM(SaveBuildComponent save, BuildComponent buildComponent)
    {
        save.SaveBCM = buildComponent.BCM.Save();
    }

    /// <summary>
    /// Replaces SaveBCI with the BCI member's own Save result.
    /// </summary>
    private static void InitSaveBuildComponentBCI(SaveBuildComponent save, BuildComponent buildComponent)
    {
        save.SaveBCI = buildComponent.BCI.Save();
    }

    /// <summary>
    /// Replaces SaveBCR with the BCR member's own Save result.
    /// </summary>
    private static void InitSaveBuildComponentBCR(SaveBuildComponent save, BuildComponent buildComponent)
    {
        save.SaveBCR = buildComponent.BCR.Save();
    }
}
