/*
 * Restores a saved game from a SaveData object into the live managers, players, creatures and
 * buildings, in stages that callers invoke separately. Each stage reads its own section of
 * SaveData. Owner IDs read from player containers are translated through
 * NTSettings.GetLoadMappedOwnerID before any lookup. Later stages find objects made by earlier
 * ones by identity ID through NTIdentityManager, so those objects must exist before anything links
 * to them. Long stages are Unity coroutines that yield between steps, and LoadBuildComponents
 * reports progress through shared static counters. NTSettings loading flags are raised around the
 * item, creature and build-component stages.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The only state kept between calls is the invalid-container list and the three progress counters
/// below. They are statics that persist across loads, so the stage that uses them resets them on
/// entry.
/// </summary>
public static class LoadFunctions
{
    /// <summary>
    /// Runs four synchronous loaders in a fixed sequence: item containers, terrain zones, general
    /// properties (tech speed and per-player settings), then the weather and build-move managers.
    /// Everything finishes inside this call; no frame passes between the steps.
    /// </summary>
    public static void LoadWorld(SaveData saveData)
    {
        LoadItemContainers(saveData);
        LoadTerrainZones(saveData);
        LoadSaveGeneralProperties(saveData);
        LoadManagers(saveData);
    }

    /// <summary>
    /// Restores only the build wall manager. BuildWallManager.GetRightItemID later rewrites every
    /// saved build component's item ID in LoadBuildComponentPre and LoadBuildComponent&lt;T&gt;, so
    /// this call has to come before LoadBuildComponents.
    /// </summary>
    public static void LoadBeforeBuildComponents(SaveData saveData)
    {
        BuildWallManager.Load(saveData.SaveManagers.SaveBuildWallManager);
    }

    /// <summary>
    /// Weather state goes to the instance held by MainManager, while BuildMoveManager is loaded
    /// through a static call. Both read from the SaveManagers section.
    /// </summary>
    public static void LoadManagers(SaveData saveData)
    {
        MainManager.WeatherManager.Load(saveData.SaveManagers.SaveWeatherManager);
        BuildMoveManager.Load(saveData.SaveManagers.SaveBuildMoveManager);
    }

    /// <summary>
    /// Applies the saved tech speed, then restores the settings and exploration info of the
    /// matching AI player for each saved player container. The container that maps to the main
    /// owner also rebuilds the transparency layers and explorer mode.
    /// LoadSaveGeneralPropertiesAfterAll finishes that view state in a second pass.
    /// </summary>
    public static void LoadSaveGeneralProperties(SaveData saveData)
    {
        // When the general-properties section is missing, the whole method is skipped, including
        // the per-player loop. AI player settings, exploration info and transparency layers then
        // keep whatever values they already had.
        if (saveData.SaveGeneralProperties == null)
        {
            return;
        }
        Settings.SetTechSpeedMode(saveData.SaveGeneralProperties.TechSpeedMode);
        foreach (SavePlayerContainer savePlayerContainer in saveData.SavePlayerContainers)
        {
            // The owner ID stored in the save is mapped before any lookup. Every per-player loop
            // in this class applies the same mapping before it touches live objects.
            int mappedOwnerID = NTSettings.GetLoadMappedOwnerID(savePlayerContainer.OwnerID);
            // The AI player found by the mapped ID is used without a null check, so every mapped
            // owner in the save needs an existing AI player entry.
            AIPlayer aiPlayer = AIPlayerManager.GetAIPlayer(mappedOwnerID);
            aiPlayer.AIPlayerSettings.Load(savePlayerContainer.SavePlayerSettings);
            aiPlayer.AIPlayerExplorationInfo.Load(savePlayerContainer.SaveAIPlayerExplorationInfo);

            // Only the container whose mapped ID equals MAIN_OWNER_ID drives the local view state.
            // Containers of other owners stop after the AI player load.
            if (mappedOwnerID == NTSettings.MAIN_OWNER_ID)
            {
                // Clearing comes before both setters, so the saved cave layer and build section
                // are applied to an emptied layer state.
                TransparentLayerManager.Clear();
                TransparentLayerManager.SetCaveTransparentLayer(savePlayerContainer.SavePlayerSettings.CaveTransparentLayer);
                TransparentLayerManager.LoadBuildTransParentSection(savePlayerContainer.SavePlayerSettings.BuildTransparentLayer, savePlayerContainer.SavePlayerSettings.BuildTransparentMode);
                // Explorer mode is stored here and written again in
                // LoadSaveGeneralPropertiesAfterAll, where ItemExplorationManager is then told to
                // apply it.
                Settings.EXPLORER_MODE = savePlayerContainer.SavePlayerSettings.ExplorerMode;
            }
        }
    }

    /// <summary>
    /// Second pass over the player containers, for the main owner only. It sets the global
    /// transparent mode, resets every transparency layer, re-applies explorer mode, and refreshes
    /// item exploration and its UI.
    /// </summary>
    public static void LoadSaveGeneralPropertiesAfterAll(SaveData saveData)
    {
        foreach (SavePlayerContainer savePlayerContainer in saveData.SavePlayerContainers)
        {
            int mappedOwnerID = NTSettings.GetLoadMappedOwnerID(savePlayerContainer.OwnerID);
            if (mappedOwnerID == NTSettings.MAIN_OWNER_ID)
            {
                // TRANSPARENT_MODE is written before ResetAllTransparentLayers, so the reset runs
                // with the saved mode already in place.
                Settings.TRANSPARENT_MODE = savePlayerContainer.SavePlayerSettings.TransparentMode;
                TransparentLayerManager.ResetAllTransparentLayers();
                Settings.EXPLORER_MODE = savePlayerContainer.SavePlayerSettings.ExplorerMode;
                // ChangeExplorerMode and UpdateUIs run after EXPLORER_MODE is assigned, so both
                // see the saved value.
                ItemExplorationManager.ChangeExplorerMode();
                ItemExplorationManager.UpdateUIs();
                // The break stops at the first container that maps to the main owner. If several
                // map there, this pass ignores the later ones.
                break;
            }
        }
    }

    /// <summary>
    /// Places players from their saved containers. A container whose mapped ID has a networked
    /// player entry is handed to that player's Load. Any other container is applied to mainPlayer,
    /// whose transform is set from the saved pose. If more than one container is unmatched, each
    /// overwrites the main player's pose and the last one wins.
    /// </summary>
    public static void LoadSavePlayerContainers(SaveData saveData, Player mainPlayer)
    {        
        foreach (SavePlayerContainer savePlayerContainer in saveData.SavePlayerContainers)
        {                
            int id = NTSettings.GetLoadMappedOwnerID(savePlayerContainer.OwnerID);
            // ContainsKey guards the indexer on the next line, so a missing network entry falls
            // through to the main-player branch instead of failing.
            if (MainManager.NetworkMainManager.NetworkPlayerManager.NTPlayers.ContainsKey(id))
            {                
                MainManager.NetworkMainManager.NetworkPlayerManager.NTPlayers[id].Load(savePlayerContainer);
            }
            else
            {                
                mainPlayer.transform.position = savePlayerContainer.Position;
                mainPlayer.transform.rotation = savePlayerContainer.Rotation;
                // Init runs after position and rotation have been written, so the move controller
                // starts from the restored pose.
                mainPlayer.PlayerMoveController.Init();
            } 
        }
    }

    /// <summary>
    /// Calls ScienceManager.InitLoad before the loop, then passes each container's science totals
    /// to the entry for their owner. The owner comes from the totals' own OwnerID field, mapped
    /// like the others, not from the container's OwnerID. The dictionary indexer is used directly,
    /// so an entry must already exist for every mapped owner.
    /// </summary>
    public static void LoadScienceSystem(SaveData saveData)
    {
        MainManager.ScienceManager.InitLoad();
        foreach (SavePlayerContainer savePlayerContainer in saveData.SavePlayerContainers)
        {
            SaveScienceProgressInfoTotal saveScienceProgressInfoTotal = savePlayerContainer.SaveScienceProgressInfoTotal;
            int ownerID = NTSettings.GetLoadMappedOwnerID(saveScienceProgressInfoTotal.OwnerID);
            MainManager.ScienceManager.ScienceFieldProgressInfosTotalsDict[ownerID].Load(saveScienceProgressInfoTotal);
        }
    }

    /// <summary>
    /// Loads every saved zone item first, then every saved plant set, and finally marks all zones
    /// as not selected.
    /// </summary>
    public static void LoadTerrainZones(SaveData saveData)
    {
        foreach (SaveTerrainZoneItem saveTerrainZoneItem in saveData.SaveTerrainZones.SaveTerrainZoneItems)
        {
            MainManager.TerrainZoneManager.LoadTerrainZoneItem(saveTerrainZoneItem);
        }
        foreach (SaveTerrainZonePlants saveTerrainZonePlants1 in saveData.SaveTerrainZones.SaveTerrainZonePlants)
        {
            MainManager.TerrainZoneManager.LoadTerrainZonePlants(saveTerrainZonePlants1);
        }
        MainManager.TerrainZoneManager.SetAllTerrainZonesSelectedFalse();
    }
   
    /// <summary>
    /// Save IDs of the containers dropped during the most recent LoadItemContainers call. The list
    /// is cleared at the start of every call, so it never mixes entries from two loads.
    /// </summary>
    private static List<int> InvalidItemContainerIDs = new List<int>();

    /// <summary>
    /// Recreates item containers from the save and skips any that MakeItemContainerRemoveCheck
    /// rejects, reporting each one. NTSettings.IS_LOADING_ITEMS is true while the loop runs and is
    /// reset on both the early return and the normal exit.
    /// </summary>
    public static void LoadItemContainers(SaveData saveData)
    {
        InvalidItemContainerIDs.Clear();

        NTSettings.IS_LOADING_ITEMS = true;

        // A null container array means there is nothing to load. The flag is cleared here as well,
        // matching the normal exit at the end of the method.
        if (saveData.SaveItemContainersB.SaveItemContainerss == null)
        {
            NTSettings.IS_LOADING_ITEMS = false;
            return;
        }

        foreach (SaveItemContainer saveItemContainer in saveData.SaveItemContainersB.SaveItemContainerss)
        {
            // Rejected containers are never passed to ItemCreator. Their save ID is recorded and a
            // loading warning is raised instead.
            if (MakeItemContainerRemoveCheck(saveItemContainer))
            {
                InvalidItemContainerIDs.Add(saveItemContainer.SaveNTIdentity.ID);

                // The terrain block is resolved only to put its index into the warning text; the
                // rejected container itself is not created.
                TerrainBlock terrainBlock = NTIdentityManager.GetObjectAs<TerrainBlock>(saveItemContainer.TerrainBlockIndex);

                MakeLoadingWaring("Invalid ItemContainer removed on load. ID: " + saveItemContainer.SaveItemUnit.ItemID + " " +  terrainBlock.TerrainBlockIndex.ToString());
                continue;
            }

            // Every container that passes the check is created through ItemCreator while
            // IS_LOADING_ITEMS is still true.
            ItemCreator.LoadItemContainer(saveItemContainer);
        }

        NTSettings.IS_LOADING_ITEMS = false;
    }

    /// <summary>
    /// Rejects a container whose item is a creature but whose saved ReferencedObjectID is -1.
    /// Example: an ItemCreature with ReferencedObjectID -1 returns true and is dropped. The same
    /// item with ReferencedObjectID 12 returns false. Any non-creature item returns false, whatever
    /// its reference.
    /// </summary>
    private static bool MakeItemContainerRemoveCheck(SaveItemContainer saveItemContainer)
    {
        // The item definition is fetched by the saved item ID so that its runtime type can be
        // tested.
        Item item = ItemDataBase.GetItemByID(saveItemContainer.SaveItemUnit.ItemID);
        if (saveItemContainer.SaveItemUnit.ReferencedObjectID == -1 && item is ItemCreature)
        {
            return true;
        }
        return false;
    }


    /// <summary>
    /// Coroutine for the stages after the main player is placed: terrain jobs, creatures and their
    /// links, AI managers, pooled objects, custom names and finally NPC UI. Each yield return null
    /// hands control back until the next frame, which spreads the stages over several frames. The
    /// order matters because later stages resolve objects created by earlier ones through
    /// NTIdentityManager.
    /// </summary>
    public static IEnumerator LoadWorldAfterMainPlayer(SaveData saveData)
    {
        // Terrain jobs load before any creature. Their follow-up, TerrainJobManager.LoadAfter,
        // runs only after creatures and their jobs exist.
        TerrainJobManager.Load(saveData.SaveTerrainJobs);

        yield return null;


        // IS_LOADING_NPCS stays true across both creature stages and the frames between them. It
        // is cleared before terrain jobs are finalised.
        NTSettings.IS_LOADING_NPCS = true;

        LoadCreatures(saveData);

        yield return null;

        LoadCreaturesAfter(saveData);

        yield return null;

        NTSettings.IS_LOADING_NPCS = false;

        // Runs after LoadCreaturesAfter, so every creature and its saved job have been restored by
        // this point.
        TerrainJobManager.LoadAfter();

        // IS_LOADING_STATUS_ITEMS is raised one frame before LoadStatusItems makes the links.
        NTSettings.IS_LOADING_STATUS_ITEMS = true;

        yield return null;

        LoadStatusItems(saveData);

        yield return null;

        // NPC jobs get their post-link step only after every creature has been linked to its
        // container, build component or transporter.
        LoadCreaturesAfterStatusItemLink();

        yield return null;

        // AI managers load after all creatures and links are in place.
        LoadAIManagers(saveData);

        yield return null;

        // Hands the pool section to the pool manager instance on MainManager.
        LoadPoolObjectManager(saveData);

        yield return null;

        // Custom names are applied after creatures, zones, graves and the AI managers have loaded,
        // because LoadCustomStringInfo and LoadCustomStringInfoSquad look up live objects by saved
        // ID.
        LoadCustomStringManager(saveData);

        yield return null;

        // The UI refresh comes last, after names and state have been restored.
        UpdateUIPanels();
    }

    /// <summary>
    /// Names are stored as byte arrays and decoded with Encoding.Unicode, which is UTF-16
    /// little-endian. An empty array is passed on as null rather than as an empty string. The
    /// receiver decides what null means: LoadCustomStringInfo turns it into string.Empty, while
    /// LoadCustomStringInfoSquad stores it as it is.
    /// </summary>
    private static void LoadCustomStringManager(SaveData saveData)
    {
        foreach (SaveCustomStringManager.SaveCustomStringInfo saveCustomStringInfo in saveData.SaveCustomStringManager.SaveCustomStringInfos)
        {
            LoadCustomStringInfo(saveCustomStringInfo.ID, saveCustomStringInfo.NameFirst.Length == 0 ? null : System.Text.Encoding.Unicode.GetString(saveCustomStringInfo.NameFirst), saveCustomStringInfo.NameLast.Length == 0 ? null : System.Text.Encoding.Unicode.GetString(saveCustomStringInfo.NameLast));
        }

        // Squad records use only their first-name bytes; the NameLast field of these records is
        // never read.
        foreach (SaveCustomStringManager.SaveCustomStringInfo saveCustomStringInfoSquad in saveData.SaveCustomStringManager.SaveCustomStringInfosSquads)
        {
            LoadCustomStringInfoSquad(saveCustomStringInfoSquad.ID, saveCustomStringInfoSquad.NameFirst.Length == 0 ? null : System.Text.Encoding.Unicode.GetString(saveCustomStringInfoSquad.NameFirst));
        }
    }

    /// <summary>
    /// Resolves the saved ID to a live object and applies the names according to its runtime type.
    /// NPCs and animals get a first and a last name; a terrain zone or a grave gets only the first.
    /// A null name becomes string.Empty. The type checks are independent ifs, so an object that
    /// matches none of them is left unchanged.
    /// </summary>
    private static void LoadCustomStringInfo(int id, string n0, string n1)
    {
        // A null lookup result matches no is test and casts to null under as, so an unknown ID
        // changes nothing.
        object o = NTIdentityManager.GetObjectAs<object>(id);
        if(o is Npc)
        {
            ((Npc)o).CreatureControlInfo.FirstName = n0 == null ? string.Empty : n0;
            ((Npc)o).CreatureControlInfo.LastName = n1 == null ? string.Empty : n1;
            // The name panel reference can be null, so the refresh runs only when a panel is
            // attached.
            if(((Npc)o).UIIconNpcNamePanelScript != null)
            {
                ((Npc)o).UIIconNpcNamePanelScript.ReInitName();
            }
        }
        if(o is Animal)
        {
            ((Animal)o).CreatureControlInfo.FirstName = n0 == null ? string.Empty : n0;
            ((Animal)o).CreatureControlInfo.LastName = n1 == null ? string.Empty : n1;
            // The health panel is rebuilt with the pet status read from
            // LinkedCreatureStatusController, so it shows both the new name and that status.
            if(((Animal)o).UIIconHealthPanelScript != null)
            {
                ((Animal)o).UIIconHealthPanelScript.TryReInitAsPet((Animal)o, ((Animal)o).LinkedCreatureStatusController.IsPet());
            }
            // The top pet panel exists only for some animals, so it is re-initialised only when
            // present.
            if(((Animal)o).UITopPetSectionMainPanelScript != null)
            {
                ((Animal)o).UITopPetSectionMainPanelScript.ReInit((Animal)o);
            }
        }
        // This compiles only because TerrainZone converts implicitly to bool, as
        // UnityEngine.Object does. The test is false when the as cast yields null.
        if(o as TerrainZone)
        {
            ((TerrainZone)o).Name = n0 == null ? string.Empty : n0;
        }
        // A grave keeps only the first name, as the name of the buried creature; n1 is not used.
        if(o is BuildComponentGrave)
        {
            ((BuildComponentGrave)o).NameBurriedCreature = n0 == null ? string.Empty : n0;
        }
    }

    /// <summary>
    /// Scans every squad of every AI player's squad controller and names each squad whose ID
    /// matches. The loop does not stop at the first match, so duplicate IDs all receive the name. A
    /// null name is assigned unchanged.
    /// </summary>
    private static void LoadCustomStringInfoSquad(int id, string n0)
    {
        foreach(KeyValuePair<int, AIPlayerSquadController> keyValuePair in AISquadManager.AIPlayerSquadControllers)
        {
            foreach(AISquad aiSquad in keyValuePair.Value.AISquads)
            {
                if(aiSquad.ID == id)
                {
                    aiSquad.Name = n0;
                }
            }
        }
    }

    private static void LoadPoolObjectManager(SaveData saveData)
    {
        MainManager.PoolObjectManager.Load(saveData.SavePoolObjectManager);
    }

    /// <summary>
    /// Links every saved NPC, then every saved animal, to the item container, build component or
    /// transporting creature recorded in the move-item info of its saved move controller. Each
    /// creature is found by its own identity ID.
    /// </summary>
    private static void LoadStatusItems(SaveData saveData)
    {
        foreach (SaveNpc saveNpc in saveData.SaveCreatures.SaveNpcs)
        {            
            TryLinkMoveController(saveNpc.SaveNpcMoveController.SaveMoveItemInfo, saveNpc.SaveNTIdentity.ID);
        }
        foreach(SaveAnimal saveAnimal in saveData.SaveCreatures.SaveAnimals)
        {
             TryLinkMoveController(saveAnimal.SaveNpcMoveController.SaveMoveItemInfo, saveAnimal.SaveNTIdentity.ID);
        }
    }

    /// <summary>
    /// Makes up to three links. Each one runs only when its saved ID is not -1, and they are
    /// independent, so one creature can be linked to a container, a build component and a
    /// transporter at the same time. For each link, the target first loads the creature as its
    /// special item, then OnLinkAction is called on the creature with that target.
    /// </summary>
    private static void TryLinkMoveController(SaveMoveItemInfo save, int id)
    {
        Creature creature = NTIdentityManager.GetObjectAs<Creature>(id);
        // -1 marks no container. Any other value must resolve to a live ItemContainer, because the
        // result is used without a null check.
        if (save.NTItentityIdItemContainer != -1)
        {
            ItemContainer itemContainer = NTIdentityManager.GetObjectAs<ItemContainer>(save.NTItentityIdItemContainer);
            itemContainer.LoadSpecialItem(creature);
            creature.OnLinkAction(itemContainer);                        
        }
        if(save.NTItentityIdBuildComponent != -1)
        {
            BuildComponent buildComponent = NTIdentityManager.GetObjectAs<BuildComponent>(save.NTItentityIdBuildComponent);
            // Build components receive the creature's identity ID as well as the creature when it
            // is loaded through BCI.
            buildComponent.BCI.LoadSpecialItem(id, creature);
            creature.OnLinkAction(buildComponent);
        }
        if(save.NTItentityIdCreature != -1)
        {
            Creature npcTransport = NTIdentityManager.GetObjectAs<Creature>(save.NTItentityIdCreature);
            // Only NPC transporters are linked. If the ID resolves to any other kind of creature,
            // this link is skipped silently.
            if(npcTransport is Npc)
            {
                ((Npc)npcTransport).NpcItemUseController.LoadSpecialItemTransport(creature);
                creature.OnLinkAction(npcTransport);
            }            
        }
    }

    private static void LoadAIManagers(SaveData saveData)
    {
        AIMainManager.Load(saveData.SaveAIManager);
    }

    /// <summary>
    /// Creates all saved NPCs and animals first, then restores their controller state in a second
    /// pass. The second pass pairs NpcManager.Npcs[i] with SaveNpcs[i] and Animals[i] with
    /// SaveAnimals[i]. It therefore assumes those lists hold exactly the creatures just created, in
    /// save order, starting at index 0.
    /// </summary>
    public static void LoadCreatures(SaveData saveData)
    {
        foreach (SaveNpc saveNpc in saveData.SaveCreatures.SaveNpcs)
        {                        
            Npc npc = MainManager.NpcManager.LoadNpc(saveNpc);
        }
        foreach (SaveAnimal saveAnimal in saveData.SaveCreatures.SaveAnimals)
        {
            Animal animal = MainManager.NpcManager.LoadAnimal(saveAnimal);
        }

        for (int i = 0; i < saveData.SaveCreatures.SaveNpcs.Length; i++)
        {
            Npc npc = NpcManager.Npcs[i];
            SaveNpc saveNpc = saveData.SaveCreatures.SaveNpcs[i];
            npc.UITopPanelIndex = saveNpc.UITopPanelIndex;                       
            // NPCs load their control info with no item; animals below pass their ItemCreature
            // instead.
            npc.CreatureControlInfo.Load(saveNpc.SaveCreatureControlInfo, null);             
            npc.NpcOverviewInfo.Load(saveNpc.SaveNpcOverviewInfo);                       
            npc.NpcJobController.Load(saveNpc.SaveNpcJobController);            
            npc.NpcMoveController.Load(saveNpc.SaveNpcMoveController);
            npc.NpcStatusController.Load(saveNpc.SaveNpcStatusController);
            npc.CreatureCombatController.Load(saveNpc.SaveNpcCombatController);
            npc.NpcLookController.Load(saveNpc.SaveNpcLookController);
            // Attributes are loaded against the current game time from NTTimeManager.
            npc.NpcAttributeController.Load(saveNpc.SaveNpcAttributeController, NTTimeManager.NTTimeGame);
            npc.NpcEffectController.Load(saveNpc.SaveNpcEffectController);
            npc.NpcInteractController.Load(saveNpc.SaveNpcInteractController);
            npc.NpcTradeController.Load(saveNpc.SaveNpcTradeController);
            npc.NpcQuestController.Load(saveNpc.SaveNpcQuestController);
            npc.NpcPrisonerController.Load(saveNpc.SaveNpcPrisonerController);            
        }

        for (int i = 0; i < saveData.SaveCreatures.SaveAnimals.Length; i++)
        {
            // Same index pairing as the NPC loop, here between NpcManager.Animals and SaveAnimals.
            Animal animal = NpcManager.Animals[i];
            SaveAnimal saveAnimal = saveData.SaveCreatures.SaveAnimals[i];
            animal.UITopPanelIndex = saveAnimal.UITopPanelIndex;
            animal.CreatureControlInfo.Load(saveAnimal.SaveCreatureControlInfo, animal.ItemCreature);
            animal.AnimalMoveController.Load(saveAnimal.SaveNpcMoveController);
            // Animal status is loaded in two steps around the attribute load: LoadBefore runs
            // before AnimalAttributeController.Load, and the full Load runs after it, both from
            // the same saved status data.
            animal.AnimalStatusController.LoadBefore(saveAnimal.SaveAnimalStatusController);
            animal.AnimalAttributeController.Load(saveAnimal.SaveAnimalAttributeController);
            animal.AnimalStatusController.Load(saveAnimal.SaveAnimalStatusController);
            animal.CreatureCombatController.Load(saveAnimal.SaveAnimalCombatController);            
            animal.AnimalLookController.Load(saveAnimal.SaveAnimalLookController);
            animal.AnimalRangeAttackController.Load(saveAnimal.SaveAnimalRangeAttackController);
            animal.AnimalInteractController.Load(saveAnimal.SaveAnimalInteractController);
            animal.AnimalEffectController.Load(saveAnimal.SaveAnimalEffectController);
        }
    }

    /// <summary>
    /// Second creature stage, run one frame after LoadCreatures. NPCs and animals are found again
    /// by identity ID. They receive animations, item use, relationships, after-load hooks and jobs,
    /// and then their top panels are re-initialised. Turret combat controllers are also restored
    /// here, so every saved turret must already exist when this stage runs.
    /// </summary>
    public static void LoadCreaturesAfter(SaveData saveData)
    {
        foreach (SaveNpc saveNpc in saveData.SaveCreatures.SaveNpcs)
        {
            // Unlike LoadCreatures, this looks creatures up by identity ID rather than by list
            // index. The ID must resolve, because the result is used directly.
            Npc npc = NTIdentityManager.GetObjectAs<Npc>(saveNpc.SaveNTIdentity.ID);            
            npc.NpcAnimationController.Load(saveNpc.SaveNpcAnimationController);
            npc.NpcItemUseController.Load(saveNpc.SaveNpcItemUseController);
            npc.NpcLookController.AfterLoadAction();
            // Relationships load here rather than in LoadCreatures, at a point where every saved
            // NPC has already been created.
            npc.NpcRelationShipController.LoadAfterAllInit(npc, saveNpc.SaveNpcRelationShipController);
            npc.NpcAttributeController.LoadAfter();
            npc.NpcStatusController.LoadAfter(saveNpc.SaveNpcStatusController);
            
            // Both job loaders read the same saved job. LoadCreatureJob and LoadNpcJob cover
            // disjoint lists of job types and match by exact type, so at most one of them creates
            // a job.
            LoadCreatureJob(npc, saveNpc.SaveCreatureContainer);
            LoadNpcJob(npc, saveNpc.SaveCreatureContainer);

            npc.LoadFromNpcInitInfoPostInit();

            // Only NPCs of the main owner have their top section panel re-initialised, using the
            // saved panel index.
            if (npc.NTIdentity.IsMainOwner())
            {
                npc.UITopNpcSectionMainPanelScript.ReInitAfterLoad(saveNpc.UITopPanelIndex);
            }            
        }

        // Runs once, after the whole NPC loop, so the work panel switches with every NPC already
        // restored.
        MainManager.UIManager.UITopMainPanelScript.UITopWorkPanelScript.TrySwitchNpcsOnLoad();

        foreach (SaveAnimal saveAnimal in saveData.SaveCreatures.SaveAnimals)
        {
            Animal animal = NTIdentityManager.GetObjectAs<Animal>(saveAnimal.SaveNTIdentity.ID);
            animal.AnimalAnimationContoller.Load(saveAnimal.SaveAnimalAnimationController);            
            animal.AnimalLookController.AfterLoadAction();

            // Status gets its after-load step from the same saved status data that was used in
            // LoadCreatures.
            animal.AnimalStatusController.LoadAfter(saveAnimal.SaveAnimalStatusController);

            // Animals go through LoadCreatureJob only; NPC-only job types are never loaded for
            // them.
            LoadCreatureJob(animal, saveAnimal.SaveCreatureContainer);
            animal.CreatureStaticPositionController.Load(saveAnimal.SaveCreatureStaticPositionController);

            // Pet panels are added for main-owner animals first. The re-init below runs only when
            // that left a panel attached.
            NpcManager.TryAddMainOwnerPetPanels(animal);
            if(animal.UITopPetSectionMainPanelScript != null)
            {
                animal.UITopPetSectionMainPanelScript.ReInitAfterLoad(saveAnimal.UITopPanelIndex);
            }
        }

        // Like the work panel, the pet panel switches once after every animal has been processed.
        MainManager.UIManager.UITopMainPanelScript.UITopPetPanelScript.TrySwitchPetsOnLoad();

        // Turret combat controllers are restored from the build-component section and looked up by
        // identity ID, so LoadBuildComponents must already have created every saved turret.
        foreach (SaveBuildComponentTurret saveBuildComponentTurret in saveData.SaveBuildComponents.SaveBuildComponentsTurret)
        {
            BuildComponentTurret buildComponentTurret = NTIdentityManager.GetObjectAs<BuildComponentTurret>(saveBuildComponentTurret.SaveNTIdentity.ID);
            buildComponentTurret.BCCombatController.Load(saveBuildComponentTurret.SaveBCCombatController);
        }
    }

    /// <summary>
    /// Gives the job controller of every NPC its post-link step; animals are not included.
    /// LoadWorldAfterMainPlayer calls this after LoadStatusItems.
    /// </summary>
    public static void LoadCreaturesAfterStatusItemLink()
    {
        foreach (Npc npc in NpcManager.Npcs)
        {
            npc.NpcJobController.LoadJobAfterStatusItemLink();
        }
    }

    /// <summary>
    /// Server-only check that ends any NPC's current job when CheckValidAfterLoadServer rejects it.
    /// Each rejection logs a warning and finishes the job with the invalid-on-load reason. Clients
    /// return at once.
    /// </summary>
    public static void TryKillCreatureJobsAfterLoadIfItemContainersInvalid()
    {
        if (!NTSettings.IsServer()) return;
        foreach (Npc npc in NpcManager.Npcs)
        {
            // NPCs with no current job are skipped; otherwise the job itself decides whether it is
            // still valid on the server.
            if (npc.NpcJobController.CurrentJob != null && !npc.NpcJobController.CurrentJob.CheckValidAfterLoadServer())
            {
                MakeLoadingWaring("Job cancelled on start ID: " + npc.gameObject.name);
                NpcJobManager.FinishJobServer(npc, JobBase.JOB_FINISHREASON_INVALID_ON_LOAD);
            }
        }
    }

    /// <summary>
    /// Every warning is written to the log at WARN level. Outside game mode it is also added to the
    /// exception handler's warnings.
    /// </summary>
    private static void MakeLoadingWaring(string msg)
    {
        if (!Settings.IS_GAMEMODE)
        {
            MainManager.ExceptionHandler.AddWarning(msg);
        }
        Log.Writeln(Log.WARN, msg);
    }

    /// <summary>
    /// Refreshes the UI of NPCs only; animals are not touched.
    /// </summary>
    public static void UpdateUIPanels()
    {
        foreach (Npc npc in NpcManager.Npcs)
        {
            npc.UpdateUI();
        }
    }

    /// <summary>
    /// Shared progress state for LoadBuildComponents and LoadCheck. maxComponents is the total
    /// number of saved build component records, currentComponents counts those processed so far,
    /// and PERCENT is the last whole percentage shown on the loading screen. LoadBuildComponents
    /// resets all three when it starts.
    /// </summary>
    private static int PERCENT = 0;
    private static int currentComponents = 0;
    private static int maxComponents = 0;

    /// <summary>
    /// Rebuilds a creature's saved job when the save object is one of the types listed below. Each
    /// branch creates the job, registers it with SetLoadJob, loads the shared base fields with the
    /// job's static info, and then loads the type-specific fields. Matching compares GetType() for
    /// equality, so a save type derived from one of these matches no branch. An unlisted type gets
    /// no job from this method.
    /// </summary>
    private static void LoadCreatureJob(Creature creature, SaveCreatureJobContainer save)
    {
        SaveJobBase saveNpcJob = save.GetSaveNpcJob();   
        CreatureJobController creatureJobContorller = Creature.TryGetCreatureJobController(creature);        
        
        // A container with no saved job returns here; the controller lookup above has already run
        // by then.
        if (saveNpcJob == null)
        {
            return;
        }
        if (saveNpcJob.GetType() == typeof(SaveCreatureJobOffState))
        {
            CreatureJobOffState npcJob = new CreatureJobOffState();
            creatureJobContorller.SetLoadJob(npcJob);
            LoadJobBase(npcJob, creature, CreatureJobOffState.JobInfo, saveNpcJob);
            npcJob.Load((SaveCreatureJobOffState)saveNpcJob);
        }
        if (saveNpcJob.GetType() == typeof(SaveCreatureJobGoToTerrainBlock))
        {
            CreatureJobGoToTerrainBlock npcJob = new CreatureJobGoToTerrainBlock();
            creatureJobContorller.SetLoadJob(npcJob);
            LoadJobBase(npcJob, creature, CreatureJobGoToTerrainBlock.JobInfo, saveNpcJob);
            npcJob.Load((SaveCreatureJobGoToTerrainBlock)saveNpcJob);
        }
        if (saveNpcJob.GetType() == typeof(SaveCreatureJobStay))
        {
            // For example, a SaveCreatureJobStay creates a CreatureJobStay, which is set on the
            // controller before either Load call runs.
            CreatureJobStay npcJob = new CreatureJobStay();
            creatureJobContorller.SetLoadJob(npcJob);
            LoadJobBase(npcJob, creature, CreatureJobStay.JobInfo, saveNpcJob);
            npcJob.Load((SaveCreatureJobStay)saveNpcJob);
        }
        if (saveNpcJob.GetType() == typeof(SaveCreatureJobConsume))
        {
            CreatureJobConsume npcJob = new CreatureJobConsume();
            creatureJobContorller.SetLoadJob(npcJob);
            LoadJobBase(npcJob, creature, CreatureJobConsume.JobInfo, saveNpcJob);
            npcJob.Load((SaveCreatureJobConsume)saveNpcJob);
        }
        if (saveNpcJob.GetType() == typeof(SaveCreatureJobInteract))
        {
            CreatureJobInteract npcJob = new CreatureJobInteract();
            creatureJobContorller.SetLoadJob(npcJob);
            LoadJobBase(npcJob, creature, CreatureJobInteract.JobInfo, saveNpcJob);
            npcJob.Load((SaveCreatureJobInteract)saveNpcJob);
        }
        if (saveNpcJob.GetType() == typeof(SaveNpcJobCombatMelee))
        {
            CreatureJobCombatMelee npcJob = new CreatureJobCombatMelee();
            creatureJobContorller.SetLoadJob(npcJob);
            LoadJobBase(npcJob, creature, CreatureJobCombatMelee.NpcJobInfo, saveNpcJob);
            npcJob.Load((SaveNpcJobCombatMelee)saveNpcJob);
        }
        if (saveNpcJob.GetType() == typeof(SaveNpcJobCombatRange))
        {
            NpcJobCombatRange npcJob = new NpcJobCombatRange();
            creatureJobContorller.SetLoadJob(npcJob);
            LoadJobBase(npcJob, creature, NpcJobCombatRange.NpcJobInfo, saveNpcJob);
            npcJob.Load((SaveNpcJobCombatRange)saveNpcJob);
        }
        if (saveNpcJob.GetType() == typeof(SaveNpcJobBuildBuildComponentPre))
        {
            NpcJobBuildBuildComponentPre npcJob = new NpcJobBuildBuildComponentPre();
            creatureJobContorller.SetLoadJob(npcJob);
            LoadJobBase(npcJob, creature, NpcJobBuildBuildComponentPre.NpcJobInfo, saveNpcJob);
            npcJob.Load((SaveNpcJobBuildBuildComponentPre)saveNpcJob);
        }
        if (saveNpcJob.GetType() == typeof(SaveNpcJobCraft))
        {
            // A saved craft job is rebuilt as NpcJobBuildComponentAction, using its craft job
            // info.
            NpcJobBuildComponentAction npcJob = new NpcJobBuildComponentAction();
            creatureJobContorller.SetLoadJob(npcJob);
            LoadJobBase(npcJob, creature, NpcJobBuildComponentAction.NpcJobInfoCraft, saveNpcJob);
            npcJob.Load((SaveNpcJobCraft)saveNpcJob);
        }
    }

    /// <summary>
    /// NPC-only counterpart of LoadCreatureJob. It uses the same create, register, base-load,
    /// specific-load pattern and exact-type matching, and registers the job on npc.NpcJobController
    /// directly. No type is listed in both methods.
    /// </summary>
    private static void LoadNpcJob(Npc npc, SaveCreatureJobContainer save)
    {
        SaveJobBase saveNpcJob = save.GetSaveNpcJob();

        // No saved job means nothing to rebuild; the npc's job controller is left as
        // LoadCreatureJob left it.
        if (saveNpcJob == null)
        {
            return;
        }
        if (saveNpcJob.GetType() == typeof(SaveNpcJobMakeScience))
        {
            NpcJobMakeScience npcJob = new NpcJobMakeScience();
            npc.NpcJobController.SetLoadJob(npcJob);
            LoadJobBase(npcJob, npc, NpcJobMakeScience.NpcJobInfoBasicScience, saveNpcJob);
            npcJob.Load((SaveNpcJobMakeScience)saveNpcJob);
        }
        if (saveNpcJob.GetType() == typeof(SaveNpcJobEquip))
        {
            NpcJobEquip npcJob = new NpcJobEquip();
            npc.NpcJobController.SetLoadJob(npcJob);
            LoadJobBase(npcJob, npc, NpcJobEquip.NpcJobInfo, saveNpcJob);
            npcJob.Load((SaveNpcJobEquip)saveNpcJob);
        }
        if (saveNpcJob.GetType() == typeof(SaveNpcJobTransportItemToZone))
        {
            NpcJobTransportItemToZone npcJob = new NpcJobTransportItemToZone();
            npc.NpcJobController.SetLoadJob(npcJob);
            LoadJobBase(npcJob, npc, NpcJobTransportItemToZone.NpcJobInfo, saveNpcJob);
            npcJob.Load((SaveNpcJobTransportItemToZone)saveNpcJob);
        }
        if (saveNpcJob.GetType() == typeof(SaveNpcJobTransportFuelToBuildComponent))
        {
            NpcJobTransportFuelToBuildComponent npcJob = new NpcJobTransportFuelToBuildComponent();
            npc.NpcJobController.SetLoadJob(npcJob);
            LoadJobBase(npcJob, npc, NpcJobTransportFuelToBuildComponent.NpcJobInfoDefault, saveNpcJob);
            npcJob.Load((SaveNpcJobTransportFuelToBuildComponent)saveNpcJob);
        }
        if (saveNpcJob.GetType() == typeof(SaveNpcJobTransportItemToBuildComponent))
        {
            NpcJobTransportItemToBuildComponent npcJob = new NpcJobTransportItemToBuildComponent();
            npc.NpcJobController.SetLoadJob(npcJob);
            LoadJobBase(npcJob, npc, NpcJobTransportItemToBuildComponent.NpcJobInfo, saveNpcJob);
            npcJob.Load((SaveNpcJobTransportItemToBuildComponent)saveNpcJob);
        }
        if (saveNpcJob.GetType() == typeof(SaveNpcJobMedicate))
        {
            NpcJobMedicate npcJob = new NpcJobMedicate();
            npc.NpcJobController.SetLoadJob(npcJob);
            LoadJobBase(npcJob, npc, NpcJobBuildComponentAction.NpcJobInfoCraft, saveNpcJob);
            npcJob.Load((SaveNpcJobMedicate)saveNpcJob);
        }
        if (saveNpcJob.GetType() == typeof(SaveNpcJobTransportItemFromBuildComponent))
        {
            NpcJobTransportItemFromBuildComponent npcJob = new NpcJobTransportItemFromBuildComponent();
            npc.NpcJobController.SetLoadJob(npcJob);
            LoadJobBase(npcJob, npc, NpcJobTransportItemFromBuildComponent.NpcJobInfo, saveNpcJob);
            npcJob.Load((SaveNpcJobTransportItemFromBuildComponent)saveNpcJob);
        }
        if (saveNpcJob.GetType() == typeof(SaveNpcJobTerrainPlantPrepare))
        {
            NpcJobTerrainPlantPrepare npcJob = new NpcJobTerrainPlantPrepare();
            npc.NpcJobController.SetLoadJob(npcJob);
            LoadJobBase(npcJob, npc, NpcJobTerrainPlantPrepare.NpcJobInfo, saveNpcJob);
            npcJob.Load((SaveNpcJobTerrainPlantPrepare)saveNpcJob);
        }
        if (saveNpcJob.GetType() == typeof(SaveNpcJobTerrainPlantHarvest))
        {
            NpcJobTerrainPlantHarvest npcJob = new NpcJobTerrainPlantHarvest();
            npc.NpcJobController.SetLoadJob(npcJob);
            LoadJobBase(npcJob, npc, NpcJobTerrainPlantHarvest.NpcJobInfo, saveNpcJob);
            npcJob.Load((SaveNpcJobTerrainPlantHarvest)saveNpcJob);
        }
        if (saveNpcJob.GetType() == typeof(SaveNpcJobTransportItemToBuildComponentPre))
        {
            NpcJobTransportItemToBuildComponentsPre npcJob = new NpcJobTransportItemToBuildComponentsPre();
            npc.NpcJobController.SetLoadJob(npcJob);
            LoadJobBase(npcJob, npc, NpcJobTransportItemToBuildComponentsPre.NpcJobInfo, saveNpcJob);
            npcJob.Load((SaveNpcJobTransportItemToBuildComponentPre)saveNpcJob);
        }
        if (saveNpcJob.GetType() == typeof(SaveNpcJobBuildClearItems))
        {
            NpcJobBuildClearItems npcJob = new NpcJobBuildClearItems();
            npc.NpcJobController.SetLoadJob(npcJob);
            LoadJobBase(npcJob, npc, NpcJobBuildClearItems.NpcJobInfo, saveNpcJob);
            npcJob.Load((SaveNpcJobBuildClearItems)saveNpcJob);
        }
        if (saveNpcJob.GetType() == typeof(SaveNpcJobUseArtillery))
        {
            NpcJobUseArtillery npcJob = new NpcJobUseArtillery();
            npc.NpcJobController.SetLoadJob(npcJob);
            LoadJobBase(npcJob, npc, NpcJobUseArtillery.NpcJobInfo, saveNpcJob);
            npcJob.Load((SaveNpcJobUseArtillery)saveNpcJob);
        }
        if (saveNpcJob.GetType() == typeof(SaveNpcJobBurning))
        {
            NpcJobBurning npcJob = new NpcJobBurning();
            npc.NpcJobController.SetLoadJob(npcJob);
            LoadJobBase(npcJob, npc, NpcJobBurning.NpcJobInfo, saveNpcJob);
            npcJob.Load((SaveNpcJobBurning)saveNpcJob);
        }
    }

    /// <summary>
    /// Passes the creature, the job's static info and the saved base data to JobBase.Load. Both job
    /// loaders go through it.
    /// </summary>
    private static void LoadJobBase(JobBase npcJob, Creature creature, JobInfo jobInfo, SaveJobBase save)
    {
        npcJob.Load(creature, jobInfo, save);
    }

    /// <summary>
    /// Counts one processed build component and reports whether the whole percentage has grown.
    /// Example with maxComponents 250: call 1 gives 0.4% and call 2 gives 0.8%, both truncated to
    /// 0, so both return false. Call 3 gives 1.2%, truncated to 1, which is above 0, so the text
    /// updates and true is returned. Because PERCENT only rises up to 100, the caller yields at
    /// most 100 frames; with 50 components, every call crosses a percent and yields.
    /// </summary>
    private static bool LoadCheck()
    {
        currentComponents++;
        // The float division avoids integer truncation to 0. Every call comes from a loop over one
        // of the arrays summed into maxComponents, so maxComponents is at least 1 whenever this
        // runs.
        float interval = (float)currentComponents / (float)maxComponents;
        int checking = (int)(interval * 100);
        if (checking > PERCENT)
        {
            PERCENT = checking;
            MainManager.UIManager.UILoadingScreenPanelScript.UpdateTextt
                ("Load BuildComponents [" + currentComponents + "/" + maxComponents + "]", interval);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Coroutine that recreates every saved building in a fixed order: all pre components type by
    /// type, then all finished components, then mesh recalculation, mesh chunk creation, reactor
    /// and structure loading, constructions, and a final lightning-protector step. Progress is
    /// reported through LoadCheck, which yields a frame each time a whole percent is crossed.
    /// IS_LOADING_BUILDCOMPONENTS stays true from the first step to the last.
    /// </summary>
    public static IEnumerator LoadBuildComponents(SaveData saveData)
    {
        NTSettings.IS_LOADING_BUILDCOMPONENTS = true;

        PERCENT = 0;
        // Sums the length of every array the loops below iterate, one entry per LoadCheck call.
        // currentComponents therefore ends equal to maxComponents, and the last call reports 100%.
        maxComponents = saveData.SaveBuildComponents.SaveBuildComponentsPreFoundation.Length +
            saveData.SaveBuildComponents.SaveBuildComponentsPreStair.Length +
            saveData.SaveBuildComponents.SaveBuildComponentsPreWall.Length +
            saveData.SaveBuildComponents.SaveBuildComponentsPreDoorFrame.Length +
            saveData.SaveBuildComponents.SaveBuildComponentsPreWindowFrame.Length +
            saveData.SaveBuildComponents.SaveBuildComponentsPrePowerCable.Length +
            saveData.SaveBuildComponents.SaveBuildComponentsPrePowerCableMPConnector.Length +
            saveData.SaveBuildComponents.SaveBuildComponentsPreRoof.Length +
            saveData.SaveBuildComponents.SaveBuildComponentsPreChimney.Length +
            saveData.SaveBuildComponents.SaveBuildComponentsPreFence.Length +
            saveData.SaveBuildComponents.SaveBuildComponentsPreFenceDoor.Length +
            saveData.SaveBuildComponents.SaveBuildComponentsPreBattlement.Length +

            saveData.SaveBuildComponents.SaveBuildComponentsPreVentilation.Length +
            saveData.SaveBuildComponents.SaveBuildComponentsPreCooling.Length +
            saveData.SaveBuildComponents.saveBuildComponentsPreMineralResourceSensor.Length +
            saveData.SaveBuildComponents.saveBuildComponentsPrePumpJack.Length +
            saveData.SaveBuildComponents.saveBuildComponentsPrePowerGenerator.Length +
            saveData.SaveBuildComponents.saveBuildComponentsPreDisposal.Length +
            saveData.SaveBuildComponents.saveBuildComponentsPreReactorComponent.Length +
            saveData.SaveBuildComponents.saveBuildComponentsPrePowerStorage.Length +
            saveData.SaveBuildComponents.saveBuildComponentsPreCraft.Length +
            saveData.SaveBuildComponents.saveBuildComponentsPreScience.Length +
            saveData.SaveBuildComponents.saveBuildComponentsPreArtillery.Length +

            saveData.SaveBuildComponents.SaveBuildComponentsPreLightningProtector.Length +
            saveData.SaveBuildComponents.SaveBuildComponentsPreSprinkler.Length +
            saveData.SaveBuildComponents.SaveBuildComponentsPreColonyStone.Length +
            saveData.SaveBuildComponents.SaveBuildComponentsPreResourceBurner.Length +
            saveData.SaveBuildComponents.SaveBuildComponentsPreNest.Length +
            saveData.SaveBuildComponents.SaveBuildComponentsPreFeeder.Length +
            saveData.SaveBuildComponents.SaveBuildComponentsPreAnimalCage.Length +
            saveData.SaveBuildComponents.SaveBuildComponentsPreNoticeBoard.Length +
            saveData.SaveBuildComponents.SaveBuildComponentsPreEntertainment.Length +
            saveData.SaveBuildComponents.SaveBuildComponentsPreOnWall.Length +
            saveData.SaveBuildComponents.SaveBuildComponentsPreGatheringPoint.Length +
            saveData.SaveBuildComponents.SaveBuildComponentsPreInteraction.Length +
            saveData.SaveBuildComponents.SaveBuildComponentsPreRadioComponent.Length +
            saveData.SaveBuildComponents.SaveBuildComponentsPreSpaceProgram.Length +

            saveData.SaveBuildComponents.SaveBuildComponentsPreDefault.Length +
            saveData.SaveBuildComponents.SaveBuildComponentsFoundation.Length +
            saveData.SaveBuildComponents.SaveBuildComponentsStair.Length +
            saveData.SaveBuildComponents.SaveBuildComponentsWall.Length +
            saveData.SaveBuildComponents.SaveBuildComponentsDoorFrame.Length +
            saveData.SaveBuildComponents.SaveBuildComponentsWindowFrame.Length +
            saveData.SaveBuildComponents.SaveBuildComponentsPowerCable.Length +
            saveData.SaveBuildComponents.SaveBuildComponentsRoof.Length +
            saveData.SaveBuildComponents.SaveBuildComponentsFence.Length +
            saveData.SaveBuildComponents.SaveBuildComponentsFenceDoor.Length +
            saveData.SaveBuildComponents.SaveBuildComponentsBattlement.Length +
            saveData.SaveBuildComponents.SaveBuildComponentsCraft.Length +
            saveData.SaveBuildComponents.SaveBuildComponentsDoor.Length +
            saveData.SaveBuildComponents.SaveBuildComponentsWindow.Length +
            saveData.SaveBuildComponents.SaveBuildComponentsScience.Length +
            saveData.SaveBuildComponents.SaveBuildComponentsBed.Length +
            saveData.SaveBuildComponents.SaveBuildComponentsTable.Length +
            saveData.SaveBuildComponents.SaveBuildComponentsBeautification.Length +
            saveData.SaveBuildComponents.SaveBuildComponentsClothes.Length +
            saveData.SaveBuildComponents.SaveBuildComponentsTestTarget.Length +
            saveData.SaveBuildComponents.SaveBuildComponentsTurret.Length +
            saveData.SaveBuildComponents.SaveBuildComponentsLightningProtector.Length +
            saveData.SaveBuildComponents.SaveBuildComponentsPumpJack.Length +
            saveData.SaveBuildComponents.SaveBuildComponentsPowerGenerator.Length +
            saveData.SaveBuildComponents.SaveBuildComponentsDisposal.Length +
            saveData.SaveBuildComponents.SaveBuildComponentsReactorComponent.Length +
            saveData.SaveBuildComponents.SaveBuildComponentsSolarGenerator.Length +
            saveData.SaveBuildComponents.SaveBuildComponentsWindTurbine.Length +
            saveData.SaveBuildComponents.SaveBuildComponentsPowerSwitch.Length +
            saveData.SaveBuildComponents.SaveBuildComponentsPowerCableMPConnector.Length +
            saveData.SaveBuildComponents.SaveBuildComponentsPowerStorage.Length +
            saveData.SaveBuildComponents.SaveBuildComponentsVentilation.Length +
            saveData.SaveBuildComponents.SaveBuildComponentsCooling.Length +
            saveData.SaveBuildComponents.saveBuildComponentsMineralResourceSensor.Length +
            saveData.SaveBuildComponents.saveBuildComponentsArtillery.Length +
            saveData.SaveBuildComponents.SaveBuildComponentsChimney.Length +
            saveData.SaveBuildComponents.SaveBuildComponentsGrave.Length +

            saveData.SaveBuildComponents.SaveBuildComponentsFeeder.Length +
            saveData.SaveBuildComponents.SaveBuildComponentsAnimalCage.Length +
            saveData.SaveBuildComponents.SaveBuildComponentsWeatherForecastMachine.Length +
            saveData.SaveBuildComponents.SaveBuildComponentsSprinkler.Length +
            saveData.SaveBuildComponents.SaveBuildComponentsColonyStone.Length +
            saveData.SaveBuildComponents.SaveBuildComponentsResourceBurner.Length +
            saveData.SaveBuildComponents.SaveBuildComponentsNest.Length +
            saveData.SaveBuildComponents.SaveBuildComponentsNoticeBoard.Length +
            saveData.SaveBuildComponents.SaveBuildComponentsEntertainment.Length +
            saveData.SaveBuildComponents.SaveBuildComponentsOnWall.Length +
            saveData.SaveBuildComponents.SaveBuildComponentsGatheringPoint.Length +
            saveData.SaveBuildComponents.SaveBuildComponentsInteraction.Length +
            saveData.SaveBuildComponents.SaveBuildComponentsRadioComponent.Length +
            saveData.SaveBuildComponents.SaveBuildComponentsSpaceProgam.Length;

        // Reset after the sum is taken, because as a static it would otherwise carry the count
        // from an earlier load.
        currentComponents = 0;

        // Sets the loading screen borders to 0.7 and 0.8 for the component phase; the later phases
        // set their own borders.
        MainManager.UIManager.UILoadingScreenPanelScript.SetUpLoadBorders(0.7f, 0.8f);
        foreach(SaveBuildComponentPreFoundation sbPrFo in saveData.SaveBuildComponents.SaveBuildComponentsPreFoundation)
        {
            BuildComponentPreFoundation buildComponentPre = (BuildComponentPreFoundation)LoadBuildComponentPre(sbPrFo);
            // A fresh construction info is attached before the foundation load fills it. The
            // position is then the terrain block's global position plus that info's offset.
            buildComponentPre.BuildConstructionInfoSingle = new BuildConstructionInfoSingle();
            buildComponentPre.LoadBuildComponentPreFoundation(sbPrFo);
            buildComponentPre.transform.position = TF.GetTerrainBlockGlobalPosition(buildComponentPre.TerrainBlock) + buildComponentPre.BuildConstructionInfoSingle.OffSet;
            if(LoadCheck())
            {
                yield return null;
            }
        }
        
        foreach(SaveBuildComponentPreStair sbPrSt in saveData.SaveBuildComponents.SaveBuildComponentsPreStair)
        {
            BuildComponentPreStair buildComponentPre = (BuildComponentPreStair)LoadBuildComponentPre(sbPrSt);
            buildComponentPre.Load(sbPrSt);
            if(LoadCheck())
            {
                yield return null;
            }
        }
        foreach(SaveBuildComponentPreWall sbPrWa in saveData.SaveBuildComponents.SaveBuildComponentsPreWall)
        {
            BuildComponentPreWall buildComponentPre = (BuildComponentPreWall)LoadBuildComponentPre(sbPrWa);            
            // Wall, door frame and window frame pre components have a type-specific load that
            // takes no save data.
            buildComponentPre.LoadBuildComponentPreWall();
            if (LoadCheck())
            {
                yield return null;
            }
        }
        foreach(SaveBuildComponentPreDoorFrame sbPrDF in saveData.SaveBuildComponents.SaveBuildComponentsPreDoorFrame)
        {
            BuildComponentPreDoorFrame buildComponentPre = (BuildComponentPreDoorFrame)LoadBuildComponentPre(sbPrDF);            
            buildComponentPre.LoadBuildComponentPreDoorFrame();
            if (LoadCheck())
            {
                yield return null;
            }
        }
        foreach(SaveBuildComponentPreWindowFrame sbPrWF in saveData.SaveBuildComponents.SaveBuildComponentsPreWindowFrame)
        {
            BuildComponentPreWindowFrame buildComponentPre = (BuildComponentPreWindowFrame)LoadBuildComponentPre(sbPrWF);            
            buildComponentPre.LoadBuildComponentPreWindowFrame();
            if (LoadCheck())
            {
                yield return null;
            }
        }

        foreach (SaveBuildComponentPrePowerCable saveBuildComponentPrePowerCable in saveData.SaveBuildComponents.SaveBuildComponentsPrePowerCable)
        {
            BuildComponentPrePowerCable buildComponentPre = (BuildComponentPrePowerCable)LoadBuildComponentPre(saveBuildComponentPrePowerCable);
            // Power cable pre components are registered in BuildPreManager under a key built from
            // their terrain block and saved direction. Their own load then receives a cable info
            // made from the saved direction and type and the component's owner ID.
            MainManager.BuildingManager.BuildPreManager.BuildComponentsPrePowerCable.Add(BMF.GetPCKey(buildComponentPre.TerrainBlock, saveBuildComponentPrePowerCable.DirectionType), buildComponentPre);
            buildComponentPre.LoadBuildComponentPrePowerCable(new BuildPowerCableInfoSingle() { DirectionType = saveBuildComponentPrePowerCable.DirectionType, Type = saveBuildComponentPrePowerCable.Type, OwnerID = buildComponentPre.NTIdentity.OwnerID});
            if (LoadCheck())
            {
                yield return null;
            }
        }
        foreach(SaveBuildComponentPrePowerCableMPConnector sbPrPCMP in saveData.SaveBuildComponents.SaveBuildComponentsPrePowerCableMPConnector)
        {
            BuildComponentPrePowerCableMPConnector buildComponentPre = (BuildComponentPrePowerCableMPConnector)LoadBuildComponentPre(sbPrPCMP);
            buildComponentPre.Load();
            if (LoadCheck())
            {
                yield return null;
            }
        }
        foreach(SaveBuildComponentPreRoof sbPrRo in saveData.SaveBuildComponents.SaveBuildComponentsPreRoof)
        {
            BuildComponentPreRoof buildComponentPre = (BuildComponentPreRoof)LoadBuildComponentPre(sbPrRo);
            buildComponentPre.LoadBuildComponentPreRoof(sbPrRo);
            if (LoadCheck())
            {
                yield return null;
            }
        }
        foreach(SaveBuildComponentPreChimney saveBuildComponentPreChimney in saveData.SaveBuildComponents.SaveBuildComponentsPreChimney)
        {
            BuildComponentPreChimney buildComponentPre = (BuildComponentPreChimney)LoadBuildComponentPre(saveBuildComponentPreChimney);            
            buildComponentPre.LoadBuildComponentPreChimney(saveBuildComponentPreChimney);
            if (LoadCheck())
            {
                yield return null;
            }
        }

        foreach(SaveBuildComponentPreFence saveBuildComponentPreFence in saveData.SaveBuildComponents.SaveBuildComponentsPreFence)
        {
            BuildComponentPreFence buildComponentPre = (BuildComponentPreFence)LoadBuildComponentPre(saveBuildComponentPreFence);
            buildComponentPre.LoadBuildComponentPreFence(saveBuildComponentPreFence);
            if (LoadCheck())
            {
                yield return null;
            }
        }
        foreach (SaveBuildComponentPreFenceDoor saveBuildComponentPreFenceDoor in saveData.SaveBuildComponents.SaveBuildComponentsPreFenceDoor)
        {
            BuildComponentPreFenceDoor buildComponentPre = (BuildComponentPreFenceDoor)LoadBuildComponentPre(saveBuildComponentPreFenceDoor);
            buildComponentPre.LoadBuildComponentPreFenceDoor(saveBuildComponentPreFenceDoor);
            if (LoadCheck())
            {
                yield return null;
            }
        }

        foreach(SaveBuildComponentPreBattlement saveBuildComponentPreBattlement in saveData.SaveBuildComponents.SaveBuildComponentsPreBattlement)
        {
            BuildComponentPreBattlement buildComponentPre = (BuildComponentPreBattlement)LoadBuildComponentPre(saveBuildComponentPreBattlement);                        
            // Battlement pre components are registered both in BuildPreManager, under a
            // block-and-rotation key, and as a block entry in BuildBattlementsManager, before
            // their saved data is loaded.
            MainManager.BuildingManager.BuildPreManager.BuildComponentsPreBattlement.Add(BMF.GetBattlementsKey(buildComponentPre.TerrainBlock, buildComponentPre.RotationType), buildComponentPre);
            MainManager.BuildingManager.BuildBattlementsManager.AddBlockEntry(buildComponentPre);
            buildComponentPre.LoadBuildComponentPreBattlement(saveBuildComponentPreBattlement);
            if (LoadCheck())
            {
                yield return null;
            }
        }

        foreach (SaveBuildComponentPreVentilation s in saveData.SaveBuildComponents.SaveBuildComponentsPreVentilation)
        {
            // These pre types need nothing beyond LoadBuildComponentPre. The explicit cast still
            // throws InvalidCastException if the created component is not of the expected class.
            var buildComponentPre = (BuildComponentPreVentilation)LoadBuildComponentPre(s);
            if (LoadCheck())
            {
                yield return null;
            }
        }

        foreach (SaveBuildComponentPreCooling s in saveData.SaveBuildComponents.SaveBuildComponentsPreCooling)
        {
            var buildComponentPre = (BuildComponentPreCooling)LoadBuildComponentPre(s);
            if (LoadCheck())
            {
                yield return null;
            }
        }


        foreach (SaveBuildComponentPreMineralResourceSensor s in saveData.SaveBuildComponents.saveBuildComponentsPreMineralResourceSensor)
        {
            var buildComponentPre = (BuildComponentPreMineralResourceSensor)LoadBuildComponentPre(s);
            if (LoadCheck())
            {
                yield return null;
            }
        }

        foreach (SaveBuildComponentPrePumpJack s in saveData.SaveBuildComponents.saveBuildComponentsPrePumpJack)
        {
            var buildComponentPre = (BuildComponentPrePumpJack)LoadBuildComponentPre(s);
            if (LoadCheck())
            {
                yield return null;
            }
        }

        foreach (SaveBuildComponentPrePowerGenerator s in saveData.SaveBuildComponents.saveBuildComponentsPrePowerGenerator)
        {
            var buildComponentPre = (BuildComponentPrePowerGenerator)LoadBuildComponentPre(s);
            if (LoadCheck())
            {
                yield return null;
            }
        }

        foreach (SaveBuildComponentPreDisposal s in saveData.SaveBuildComponents.saveBuildComponentsPreDisposal)
        {
            var buildComponentPre = (BuildComponentPreDisposal)LoadBuildComponentPre(s);
            buildComponentPre.LoadBuildComponentPreDisposal(s);
            if (LoadCheck())
            {
                yield return null;
            }
        }

        foreach (SaveBuildComponentPreReactorComponent s in saveData.SaveBuildComponents.saveBuildComponentsPreReactorComponent)
        {
            var buildComponentPre = (BuildComponentPreReactorComponent)LoadBuildComponentPre(s);
            buildComponentPre.LoadBuildComponentPreReactorComponent(s);
            if (LoadCheck())
            {
                yield return null;
            }
        }

        foreach (SaveBuildComponentPrePowerStorage s in saveData.SaveBuildComponents.saveBuildComponentsPrePowerStorage)
        {
            var buildComponentPre = (BuildComponentPrePowerStorage)LoadBuildComponentPre(s);
            if (LoadCheck())
            {
                yield return null;
            }
        }


        foreach (SaveBuildComponentPreCraft s in saveData.SaveBuildComponents.saveBuildComponentsPreCraft)
        {
            var buildComponentPre = (BuildComponentPreCraft)LoadBuildComponentPre(s);
            if (LoadCheck())
            {
                yield return null;
            }
        }

        foreach (SaveBuildComponentPreScience s in saveData.SaveBuildComponents.saveBuildComponentsPreScience)
        {
            var buildComponentPre = (BuildComponentPreScience)LoadBuildComponentPre(s);
            if (LoadCheck())
            {
                yield return null;
            }
        }

        foreach (SaveBuildComponentPreArtillery s in saveData.SaveBuildComponents.saveBuildComponentsPreArtillery)
        {
            var buildComponentPre = (BuildComponentPreArtillery)LoadBuildComponentPre(s);
            if (LoadCheck())
            {
                yield return null;
            }
        }

        foreach(SaveBuildComponentPreLightningProtector saveBuildComponentPreLightningProtector in saveData.SaveBuildComponents.SaveBuildComponentsPreLightningProtector)
        {
            BuildComponentPreLightningProtector buildComponentPre = (BuildComponentPreLightningProtector)LoadBuildComponentPre(saveBuildComponentPreLightningProtector);            
            buildComponentPre.LoadBuildComponentPreLightningProtector(saveBuildComponentPreLightningProtector);
            if (LoadCheck())
            {
                yield return null;
            }
        }

        foreach(SaveBuildComponentPreSprinkler saveBuildComponentPreSprinkler in saveData.SaveBuildComponents.SaveBuildComponentsPreSprinkler)
        {
            BuildComponentPreSprinkler buildComponentPre = (BuildComponentPreSprinkler)LoadBuildComponentPre(saveBuildComponentPreSprinkler);
            buildComponentPre.LoadBuildComponentPreSprinkler(saveBuildComponentPreSprinkler);
            if (LoadCheck())
            {
                yield return null;
            }
        }

        foreach(SaveBuildComponentPreColonyStone saveBuildComponentPreColonyStone in saveData.SaveBuildComponents.SaveBuildComponentsPreColonyStone)
        {
            BuildComponentPreColonyStone buildComponentPre = (BuildComponentPreColonyStone)LoadBuildComponentPre(saveBuildComponentPreColonyStone);
            buildComponentPre.LoadBuildComponentPreColonyStone(saveBuildComponentPreColonyStone);
            if (LoadCheck())
            {
                yield return null;
            }
        }

        foreach(SaveBuildComponentPreResourceBurner saveBuildComponentPreResourceBurner in saveData.SaveBuildComponents.SaveBuildComponentsPreResourceBurner)
        {
            BuildComponentPreResourceBurner buildComponentPre = (BuildComponentPreResourceBurner)LoadBuildComponentPre(saveBuildComponentPreResourceBurner);
            buildComponentPre.LoadBuildComponentPreResourceBurner(saveBuildComponentPreResourceBurner);
            if (LoadCheck())
            {
                yield return null;
            }
        }

        foreach(SaveBuildComponentPreNest saveBuildComponentPreNest in saveData.SaveBuildComponents.SaveBuildComponentsPreNest)
        {
            BuildComponentPreNest buildComponentPre = (BuildComponentPreNest)LoadBuildComponentPre(saveBuildComponentPreNest);
            buildComponentPre.LoadBuildComponentPreNest(saveBuildComponentPreNest);
            if (LoadCheck())
            {
                yield return null;
            }
        }

        foreach(SaveBuildComponentPreNoticeBoard saveBuildComponentPreNoticeBoard in saveData.SaveBuildComponents.SaveBuildComponentsPreNoticeBoard)
        {
            BuildComponentPreNoticeBoard buildComponentPre = (BuildComponentPreNoticeBoard)LoadBuildComponentPre(saveBuildComponentPreNoticeBoard);
            buildComponentPre.LoadBuildComponentPreNoticeBoard(saveBuildComponentPreNoticeBoard);
            if (LoadCheck())
            {
                yield return null;
            }
        }        
        
        foreach(SaveBuildComponentPreEntertainment saveBuildComponentPreEntertainment in saveData.SaveBuildComponents.SaveBuildComponentsPreEntertainment)
        {
            BuildComponentPreEntertainment buildComponentPre = (BuildComponentPreEntertainment)LoadBuildComponentPre(saveBuildComponentPreEntertainment);
            buildComponentPre.LoadBuildComponentPreEntertainment(saveBuildComponentPreEntertainment);
            if (LoadCheck())
            {
                yield return null;
            }
        }

        foreach(SaveBuildComponentPreOnWall saveBuildComponentPreOnWall in saveData.SaveBuildComponents.SaveBuildComponentsPreOnWall)
        {
            BuildComponentPreOnWall buildComponentPre = (BuildComponentPreOnWall)LoadBuildComponentPre(saveBuildComponentPreOnWall);
            buildComponentPre.LoadBuildComponentPreOnWall(saveBuildComponentPreOnWall);
            if (LoadCheck())
            {
                yield return null;
            }
        }

        foreach(SaveBuildComponentPreGatheringPoint saveBuildComponentPreGatheringPoint in saveData.SaveBuildComponents.SaveBuildComponentsPreGatheringPoint)
        {
            BuildComponentPreGatheringPoint buildComponentPre = (BuildComponentPreGatheringPoint)LoadBuildComponentPre(saveBuildComponentPreGatheringPoint);
            buildComponentPre.LoadBuildComponentPreGatheringPoint(saveBuildComponentPreGatheringPoint);
            if (LoadCheck())
            {
                yield return null;
            }
        }
        foreach(SaveBuildComponentPreInteraction saveBuildComponentPreInteraction in saveData.SaveBuildComponents.SaveBuildComponentsPreInteraction)
        {
            BuildComponentPreInteraction buildComponentPre = (BuildComponentPreInteraction)LoadBuildComponentPre(saveBuildComponentPreInteraction);
            buildComponentPre.LoadBuildComponentPreInteraction(saveBuildComponentPreInteraction);
            if (LoadCheck())
            {
                yield return null;
            }
        }
        foreach(SaveBuildComponentPreRadioComponent saveBuildComponentPreRadioComponent in saveData.SaveBuildComponents.SaveBuildComponentsPreRadioComponent)
        {
            BuildComponentPreRadioComponent buildComponentPre = (BuildComponentPreRadioComponent)LoadBuildComponentPre(saveBuildComponentPreRadioComponent);
            buildComponentPre.LoadBuildComponentPreRadioComponent(saveBuildComponentPreRadioComponent);
            if (LoadCheck())
            {
                yield return null;
            }
        }
        foreach(SaveBuildComponentPreSpaceProgram saveBuildComponentPreSpaceProgram in saveData.SaveBuildComponents.SaveBuildComponentsPreSpaceProgram)
        {
            BuildComponentPreSpaceProgram buildComponentPre = (BuildComponentPreSpaceProgram)LoadBuildComponentPre(saveBuildComponentPreSpaceProgram);
            buildComponentPre.LoadBuildComponentPreSpaceProgram(saveBuildComponentPreSpaceProgram);
            if (LoadCheck())
            {
                yield return null;
            }
        }
        foreach(SaveBuildComponentPreFeeder saveBuildComponentPreFeeder in saveData.SaveBuildComponents.SaveBuildComponentsPreFeeder)
        {
            BuildComponentPreFeeder buildComponentPre = (BuildComponentPreFeeder)LoadBuildComponentPre(saveBuildComponentPreFeeder);
            buildComponentPre.LoadBuildComponentPreFeeder(saveBuildComponentPreFeeder);
            if (LoadCheck())
            {
                yield return null;
            }
        }

        foreach(SaveBuildComponentPreAnimalCage saveBuildComponentPreAnimalCage in saveData.SaveBuildComponents.SaveBuildComponentsPreAnimalCage)
        {
            BuildComponentPreAnimalCage buildComponentPre = (BuildComponentPreAnimalCage)LoadBuildComponentPre(saveBuildComponentPreAnimalCage);
            buildComponentPre.LoadBuildComponentPreAnimalCage(saveBuildComponentPreAnimalCage);
            if (LoadCheck())
            {
                yield return null;
            }
        }

        // Default records are created with no cast and no type-specific load.
        foreach (SaveBuildComponentPre saveBuildComponentPre in saveData.SaveBuildComponents.SaveBuildComponentsPreDefault)
        {
            BuildComponentPre buildComponentPre = LoadBuildComponentPre(saveBuildComponentPre);            
            if (LoadCheck())
            {
                yield return null;
            }
        }
        
        // Finished components start here. Each goes through LoadBuildComponent<T>, which
        // instantiates, registers and initialises it, before its per-type load.
        foreach(SaveBuildComponentFoundation saveBuildComponentFoundation in saveData.SaveBuildComponents.SaveBuildComponentsFoundation)
        {
            BuildComponentFoundation bc = LoadBuildComponent<BuildComponentFoundation>(saveBuildComponentFoundation);
            bc.LoadBuildComponentFoundation(saveBuildComponentFoundation);
            if(LoadCheck())
            {
                yield return null;
            }
        }
        foreach(SaveBuildComponentStair saveBuildComponentStair in saveData.SaveBuildComponents.SaveBuildComponentsStair)
        {
            BuildComponentStair bc = LoadBuildComponent<BuildComponentStair>(saveBuildComponentStair);
            bc.Load(saveBuildComponentStair);
            if(LoadCheck())
            {
                yield return null;
            }
        }
        foreach(SaveBuildComponentWall s in saveData.SaveBuildComponents.SaveBuildComponentsWall)
        {
            BuildComponentWall bc = LoadBuildComponent<BuildComponentWall>(s);            
            bc.LoadBuildComponentWall();
            if (LoadCheck())
            {
                yield return null;
            }
        }
        foreach(SaveBuildComponentDoorFrame s in saveData.SaveBuildComponents.SaveBuildComponentsDoorFrame)
        {
            BuildComponentDoorFrame bc = LoadBuildComponent<BuildComponentDoorFrame>(s);            
            bc.LoadBuildComponentDoorFrame();
            if (LoadCheck())
            {
                yield return null;
            }
        }
        foreach(SaveBuildComponentWindowFrame s in saveData.SaveBuildComponents.SaveBuildComponentsWindowFrame)
        {
            BuildComponentWindowFrame bc = LoadBuildComponent<BuildComponentWindowFrame>(s);            
            bc.LoadBuildComponentWindowFrame();
            if (LoadCheck())
            {
                yield return null;
            }
        }
        foreach(SaveBuildComponentPowerCable saveBuildComponentPowerCable in saveData.SaveBuildComponents.SaveBuildComponentsPowerCable)
        {
            BuildComponentPowerCable buildComponentPowerCable = LoadBuildComponent<BuildComponentPowerCable>(saveBuildComponentPowerCable);
            // The cable info is built from the saved direction and type, the cable is then added
            // to BuildPowerManager, and only after that does the cable's own load run.
            buildComponentPowerCable.PreInitBuildComponentPowerCable(new BuildPowerCableInfoSingle() { DirectionType = saveBuildComponentPowerCable.DirectionType, Type = saveBuildComponentPowerCable.Type, OwnerID = buildComponentPowerCable.NTIdentity.OwnerID });
            MainManager.BuildingManager.BuildPowerManager.AddPowerCable(buildComponentPowerCable);
            buildComponentPowerCable.LoadBuildComponentPowerCable();
            if (LoadCheck())
            {
                yield return null;
            }
        }
        foreach(SaveBuildComponentRoof s in saveData.SaveBuildComponents.SaveBuildComponentsRoof)
        {
            BuildComponentRoof bc = LoadBuildComponent<BuildComponentRoof>(s);            
            bc.LoadBuildComponentRoof(s);
            if (LoadCheck())
            {
                yield return null;
            }
        }
        foreach(SaveBuildComponentFence s in saveData.SaveBuildComponents.SaveBuildComponentsFence)
        {
            BuildComponentFence bc = LoadBuildComponent<BuildComponentFence>(s);
            bc.LoadBuildComponentFence(s);
            if (LoadCheck())
            {
                yield return null;
            }
        }
        foreach(SaveBuildComponentFenceDoor saveBuildComponentFenceDoor in saveData.SaveBuildComponents.SaveBuildComponentsFenceDoor)
        {
            BuildComponentFenceDoor bc = LoadBuildComponent<BuildComponentFenceDoor>(saveBuildComponentFenceDoor);
            // Fence doors run the general Load first and then the fence-door load, both with the
            // same save.
            bc.Load(saveBuildComponentFenceDoor);
            bc.LoadBuildComponentFenceDoor(saveBuildComponentFenceDoor);

            if (LoadCheck())
            {
                yield return null;
            }
        }
        foreach(SaveBuildComponentBattlement saveBuildComponentBattlement in saveData.SaveBuildComponents.SaveBuildComponentsBattlement)
        {
            BuildComponentBattlement buildComponentBattlement = LoadBuildComponent<BuildComponentBattlement>(saveBuildComponentBattlement);
            // Battlements are pre-initialised with their saved rotation and owner, added to
            // BuildBattlementsManager, and then loaded.
            buildComponentBattlement.PreInitBuildComponentBattlement(new BuildBattlementInfoSingle() { RotationType = saveBuildComponentBattlement.RotationType, OwnerID = buildComponentBattlement.NTIdentity.OwnerID });                        
            MainManager.BuildingManager.BuildBattlementsManager.AddBattlement(buildComponentBattlement);
            buildComponentBattlement.LoadBuildComponentBattlement(saveBuildComponentBattlement);
            if (LoadCheck())
            {
                yield return null;
            }
        }

        foreach(SaveBuildComponentCraft saveBuildComponentCraft in saveData.SaveBuildComponents.SaveBuildComponentsCraft)
        {
            BuildComponentCraft buildComponentCraft = LoadBuildComponent<BuildComponentCraft>(saveBuildComponentCraft);
            buildComponentCraft.Load(saveBuildComponentCraft);
            if(LoadCheck())
            {
                yield return null;
            }
        }

        foreach(SaveBuildComponentDoor buildComponentDoor in saveData.SaveBuildComponents.SaveBuildComponentsDoor)
        {
            BuildComponentDoor buildComponentDoor1 = LoadBuildComponent<BuildComponentDoor>(buildComponentDoor);
            buildComponentDoor1.Load(buildComponentDoor);
            if(LoadCheck())
            {
                yield return null;
            }
        }

        foreach(SaveBuildComponentWindow saveBuildComponentWindow in saveData.SaveBuildComponents.SaveBuildComponentsWindow)
        {
            // Windows, beautification and clothes components need nothing beyond
            // LoadBuildComponent<T>.
            BuildComponentWindow buildComponentCraft = LoadBuildComponent<BuildComponentWindow>(saveBuildComponentWindow);
            if(LoadCheck())
            {
                yield return null;
            }
        }

        foreach(SaveBuildComponentScience saveBuildComponentScience in saveData.SaveBuildComponents.SaveBuildComponentsScience)
        {
            BuildComponentScience buildComponentScience = LoadBuildComponent<BuildComponentScience>(saveBuildComponentScience);
            buildComponentScience.Load(saveBuildComponentScience);
            if(LoadCheck())
            {
                yield return null;
            }
        }
        
        foreach(SaveBuildComponentBed saveBuildComponentBed in saveData.SaveBuildComponents.SaveBuildComponentsBed)
        {
            BuildComponentBed buildComponentBed = LoadBuildComponent<BuildComponentBed>(saveBuildComponentBed);
            buildComponentBed.Load(saveBuildComponentBed);
            if(LoadCheck())
            {
                yield return null;
            }
        }
        
        foreach(SaveBuildComponentTable saveBuildComponentTable in saveData.SaveBuildComponents.SaveBuildComponentsTable)
        {
            BuildComponentTable buildComponentTable = LoadBuildComponent<BuildComponentTable>(saveBuildComponentTable);
            buildComponentTable.LoadBuildComponentTable();
            if(LoadCheck())
            {
                yield return null;
            }
        }
        foreach(SaveBuildComponentBeautification saveBuildComponentBeautification in saveData.SaveBuildComponents.SaveBuildComponentsBeautification)
        {
            BuildComponentBeautification buildComponentTable = LoadBuildComponent<BuildComponentBeautification>(saveBuildComponentBeautification);
            if(LoadCheck())
            {
                yield return null;
            }
        }
        foreach(SaveBuildComponentClothes saveBuildComponentClothes in saveData.SaveBuildComponents.SaveBuildComponentsClothes)
        {
            BuildComponentClothes buildComponentTable = LoadBuildComponent<BuildComponentClothes>(saveBuildComponentClothes);
            if(LoadCheck())
            {
                yield return null;
            }
        }

        foreach(SaveBuildComponentTestTarget saveBuildComponentTestTarget in saveData.SaveBuildComponents.SaveBuildComponentsTestTarget)
        {
            BuildComponentTestTarget buildComponentTestTarget = LoadBuildComponent<BuildComponentTestTarget>(saveBuildComponentTestTarget);
            buildComponentTestTarget.Load(saveBuildComponentTestTarget);
            if(LoadCheck())
            {
                yield return null;
            }
        }
        foreach(SaveBuildComponentTurret saveBuildComponentTurret in saveData.SaveBuildComponents.SaveBuildComponentsTurret)
        {
            BuildComponentTurret buildComponentTurret = LoadBuildComponent<BuildComponentTurret>(saveBuildComponentTurret);
            // Turrets are initialised with their saved start timestamp before their saved state is
            // loaded.
            buildComponentTurret.InitBuildComponentTurret(saveBuildComponentTurret.TimeStampStart);
            buildComponentTurret.LoadBuildComponentTurret(saveBuildComponentTurret);
            if (LoadCheck())
            {
                yield return null;
            }
        }
        foreach(SaveBuildComponentLightningProtector saveBuildComponentLightningProtector in saveData.SaveBuildComponents.SaveBuildComponentsLightningProtector)
        {
            BuildComponentLightningProtector buildComponentLightningProtector = LoadBuildComponent<BuildComponentLightningProtector>(saveBuildComponentLightningProtector);
            buildComponentLightningProtector.LoadBuildComponentLightningProtector(saveBuildComponentLightningProtector);
            if (LoadCheck())
            {
                yield return null;
            }
        }

        foreach (SaveBuildComponentPumpJack saveBuildComponentPumpJack in saveData.SaveBuildComponents.SaveBuildComponentsPumpJack)
        {
            BuildComponentPumpJack buildComponentPumpJack = LoadBuildComponent<BuildComponentPumpJack>(saveBuildComponentPumpJack);            
            buildComponentPumpJack.LoadBuildComponentPumpJac(saveBuildComponentPumpJack);
            if (LoadCheck())
            {
                yield return null;
            }
        }
        foreach (SaveBuildComponentPowerGenerator saveBuildComponentPowerGenerator in saveData.SaveBuildComponents.SaveBuildComponentsPowerGenerator)
        {
            BuildComponentPowerGenerator buildComponentPowerGenerator = LoadBuildComponent<BuildComponentPowerGenerator>(saveBuildComponentPowerGenerator);            
            buildComponentPowerGenerator.LoadBuildComponentPowerGenerator(saveBuildComponentPowerGenerator);
            if (LoadCheck())
            {
                yield return null;
            }
        }
        foreach (SaveBuildComponentDisposal saveBuildComponentDisposal in saveData.SaveBuildComponents.SaveBuildComponentsDisposal)
        {
            BuildComponentDisposal buildComponentDisposal = LoadBuildComponent<BuildComponentDisposal>(saveBuildComponentDisposal);
            buildComponentDisposal.LoadBuildComponentDisposal(saveBuildComponentDisposal);
            if (LoadCheck())
            {
                yield return null;
            }
        }
        foreach (SaveBuildComponentReactorComponent saveBuildComponentReactorComponent in saveData.SaveBuildComponents.SaveBuildComponentsReactorComponent)
        {
            BuildComponentReactorComponent buildComponentReactorComponent = LoadBuildComponent<BuildComponentReactorComponent>(saveBuildComponentReactorComponent);
            buildComponentReactorComponent.LoadBuildComponentReactorComponent(saveBuildComponentReactorComponent);
            if (LoadCheck())
            {
                yield return null;
            }
        }

        foreach (SaveBuildComponentPowerSwitch saveBuildComponentPowerSwitch in saveData.SaveBuildComponents.SaveBuildComponentsPowerSwitch)
        {
            BuildComponentPowerSwitch buildComponentPowerSwitch = LoadBuildComponent<BuildComponentPowerSwitch>(saveBuildComponentPowerSwitch);
            buildComponentPowerSwitch.Load(saveBuildComponentPowerSwitch);
            if (LoadCheck())
            {
                yield return null;
            }
        }

        foreach (SaveBuildComponentPowerCableMPConnector saveBuildComponentPowerCableMPConnector in saveData.SaveBuildComponents.SaveBuildComponentsPowerCableMPConnector)
        {
            BuildComponentPowerCableMPConnector buildComponentPowerCableMPConnector = LoadBuildComponent<BuildComponentPowerCableMPConnector>(saveBuildComponentPowerCableMPConnector);
            buildComponentPowerCableMPConnector.Load(saveBuildComponentPowerCableMPConnector);
            if (LoadCheck())
            {
                yield return null;
            }
        }
        foreach (SaveBuildComponentPowerStorage saveBuildComponentPowerStorage in saveData.SaveBuildComponents.SaveBuildComponentsPowerStorage)
        {
            BuildComponentPowerStorage buildComponentPowerStorage = LoadBuildComponent<BuildComponentPowerStorage>(saveBuildComponentPowerStorage);
            buildComponentPowerStorage.Load(saveBuildComponentPowerStorage);
            if (LoadCheck())
            {
                yield return null;
            }
        }
        foreach (SaveBuildComponentSolarGenerator saveBuildComponentSolarGenerator in saveData.SaveBuildComponents.SaveBuildComponentsSolarGenerator)
        {
            BuildComponentPowerSolarGenerator buildComponentPowerGenerator = LoadBuildComponent<BuildComponentPowerSolarGenerator>(saveBuildComponentSolarGenerator);
            // Solar generators run the power-generator load and then their own Load on the same
            // save record.
            buildComponentPowerGenerator.LoadBuildComponentPowerGenerator(saveBuildComponentSolarGenerator);
            buildComponentPowerGenerator.Load(saveBuildComponentSolarGenerator);            
            if (LoadCheck())
            {
                yield return null;
            }
        }
        foreach (SaveBuildComponentWindTurbine saveBuildComponentWindTurbine in saveData.SaveBuildComponents.SaveBuildComponentsWindTurbine)
        {
            BuildComponentPowerWindTurbine buildComponentPowerWindTurbine = LoadBuildComponent<BuildComponentPowerWindTurbine>(saveBuildComponentWindTurbine);            
            buildComponentPowerWindTurbine.Load(saveBuildComponentWindTurbine);
            if (LoadCheck())
            {
                yield return null;
            }
        }
        foreach (SaveBuildComponentVentilation s in saveData.SaveBuildComponents.SaveBuildComponentsVentilation)
        {
            var buildComponentPowerWindTurbine = LoadBuildComponent<BuildComponentVentilation>(s);
            buildComponentPowerWindTurbine.Load(s);
            if (LoadCheck())
            {
                yield return null;
            }
        }
        foreach (SaveBuildComponentCooling s in saveData.SaveBuildComponents.SaveBuildComponentsCooling)
        {
            var buildComponent = LoadBuildComponent<BuildComponentCooling>(s);
            buildComponent.Load(s);
            if (LoadCheck())
            {
                yield return null;
            }
        }
        foreach (SaveBuildComponentResourceScanner s in saveData.SaveBuildComponents.saveBuildComponentsMineralResourceSensor)
        {
            var buildComponent = LoadBuildComponent<BuildComponentResourceScanner>(s);
            buildComponent.Load(s);
            if (LoadCheck())
            {
                yield return null;
            }
        }
        foreach (SaveBuildComponentArtillery s in saveData.SaveBuildComponents.saveBuildComponentsArtillery)
        {
            var buildComponent = LoadBuildComponent<BuildComponentArtillery>(s);
            // Artillery is initialised before its saved state is loaded.
            buildComponent.InitBuildComponentArtillery();
            buildComponent.Load(s);
            if (LoadCheck())
            {
                yield return null;
            }
        }
        foreach(SaveBuildComponentChimney saveBuildComponentChimney in saveData.SaveBuildComponents.SaveBuildComponentsChimney)
        {
            BuildComponentChimney buildComponentChimney = LoadBuildComponent<BuildComponentChimney>(saveBuildComponentChimney);            
            buildComponentChimney.LoadBuildComponentChimney(saveBuildComponentChimney);
            if (LoadCheck())
            {
                yield return null;
            }
        }
        foreach(SaveBuildComponentGrave saveBuildComponentGrave in saveData.SaveBuildComponents.SaveBuildComponentsGrave)
        {
            BuildComponentGrave buildComponentGrave = LoadBuildComponent<BuildComponentGrave>(saveBuildComponentGrave);
            buildComponentGrave.Load(saveBuildComponentGrave);
            if (LoadCheck())
            {
                yield return null;
            }
        }
        foreach(SaveBuildComponentFeeder saveBuildComponentFeeder in saveData.SaveBuildComponents.SaveBuildComponentsFeeder)
        {
            BuildComponentFeeder buildComponentFeeder = LoadBuildComponent<BuildComponentFeeder>(saveBuildComponentFeeder);
            buildComponentFeeder.LoadBuildComponentFeeder(saveBuildComponentFeeder);
            if (LoadCheck())
            {
                yield return null;
            }
        }
        foreach(SaveBuildComponentAnimalCage saveBuildComponentAnimalCage in saveData.SaveBuildComponents.SaveBuildComponentsAnimalCage)
        {
            BuildComponentAnimalCage buildComponentAnimalCage = LoadBuildComponent<BuildComponentAnimalCage>(saveBuildComponentAnimalCage);
            buildComponentAnimalCage.LoadBuildComponentAnimalCage(saveBuildComponentAnimalCage);
            if (LoadCheck())
            {
                yield return null;
            }
        }
        foreach(SaveBuildComponentWeatherForecastMachine saveBuildComponentWeatherForecastMachine in saveData.SaveBuildComponents.SaveBuildComponentsWeatherForecastMachine)
        {
            BuildComponentWeatherForecastMachine buildComponentWeatherForecastMachine = LoadBuildComponent<BuildComponentWeatherForecastMachine >(saveBuildComponentWeatherForecastMachine);
            buildComponentWeatherForecastMachine.Load(saveBuildComponentWeatherForecastMachine);
            if (LoadCheck())
            {
                yield return null;
            }
        }
        foreach(SaveBuildComponentSprinkler saveBuildComponentSprinkler in saveData.SaveBuildComponents.SaveBuildComponentsSprinkler)
        {
            BuildComponentSprinkler buildComponentSprinkler = LoadBuildComponent<BuildComponentSprinkler >(saveBuildComponentSprinkler);
            buildComponentSprinkler.LoadBuildComponentSprinkler(saveBuildComponentSprinkler);
            if (LoadCheck())
            {
                yield return null;
            }
        }
        foreach(SaveBuildComponentColonyStone saveBuildComponentColonyStone in saveData.SaveBuildComponents.SaveBuildComponentsColonyStone)
        {
            BuildComponentColonyStone buildComponentColonyStone = LoadBuildComponent<BuildComponentColonyStone >(saveBuildComponentColonyStone);
            buildComponentColonyStone.LoadBuildComponentColonyStone(saveBuildComponentColonyStone);
            if (LoadCheck())
            {
                yield return null;
            }
        }
        foreach(SaveBuildComponentResourceBurner saveBuildComponentResourceBurner in saveData.SaveBuildComponents.SaveBuildComponentsResourceBurner)
        {
            BuildComponentResourceBurner buildComponentResourceBurner = LoadBuildComponent<BuildComponentResourceBurner>(saveBuildComponentResourceBurner);
            buildComponentResourceBurner.LoadBuildComponentResourceBurner(saveBuildComponentResourceBurner);
            if (LoadCheck())
            {
                yield return null;
            }
        }
        foreach(SaveBuildComponentNest saveBuildComponentNest in saveData.SaveBuildComponents.SaveBuildComponentsNest)
        {
            BuildComponentNest buildComponentNest = LoadBuildComponent<BuildComponentNest>(saveBuildComponentNest);
            buildComponentNest.LoadBuildComponentNest(saveBuildComponentNest);
            if (LoadCheck())
            {
                yield return null;
            }
        }
        foreach(SaveBuildComponentNoticeBoard saveBuildComponentNoticeBoard in saveData.SaveBuildComponents.SaveBuildComponentsNoticeBoard)
        {
            BuildComponentNoticeBoard buildComponentNoticeBoard = LoadBuildComponent<BuildComponentNoticeBoard>(saveBuildComponentNoticeBoard);
            buildComponentNoticeBoard.LoadBuildComponentNoticeBoard(saveBuildComponentNoticeBoard);
            if (LoadCheck())
            {
                yield return null;
            }
        }

        foreach(SaveBuildComponentEntertainment saveBuildComponentEntertainment in saveData.SaveBuildComponents.SaveBuildComponentsEntertainment)
        {
            BuildComponentEntertainment buildComponentEntertainment = LoadBuildComponent<BuildComponentEntertainment>(saveBuildComponentEntertainment);
            buildComponentEntertainment.LoadBuildComponentEntertainment(saveBuildComponentEntertainment);
            if (LoadCheck())
            {
                yield return null;
            }
        }

        foreach(SaveBuildComponentOnWall saveBuildComponentOnWall in saveData.SaveBuildComponents.SaveBuildComponentsOnWall)
        {
            BuildComponentOnWall buildComponentOnWall = LoadBuildComponent<BuildComponentOnWall>(saveBuildComponentOnWall);
            buildComponentOnWall.LoadBuildComponentOnWall(saveBuildComponentOnWall);
            if (LoadCheck())
            {
                yield return null;
            }
        }

        foreach(SaveBuildComponentGatheringPoint saveBuildComponentGatheringPoint in saveData.SaveBuildComponents.SaveBuildComponentsGatheringPoint)
        {
            BuildComponentGatheringPoint buildComponentGatheringPoint = LoadBuildComponent<BuildComponentGatheringPoint>(saveBuildComponentGatheringPoint);
            buildComponentGatheringPoint.LoadBuildComponentGatheringPoint(saveBuildComponentGatheringPoint);
            if (LoadCheck())
            {
                yield return null;
            }
        }

        foreach(SaveBuildComponentInteraction saveBuildComponentInteraction in saveData.SaveBuildComponents.SaveBuildComponentsInteraction)
        {
            BuildComponentInteraction buildComponent = LoadBuildComponent<BuildComponentInteraction>(saveBuildComponentInteraction);
            buildComponent.LoadBuildComponentInteraction(saveBuildComponentInteraction);
            if (LoadCheck())
            {
                yield return null;
            }
        }

        foreach (SaveBuildComponentRadioComponent saveBuildComponentRadioComponent in saveData.SaveBuildComponents.SaveBuildComponentsRadioComponent)
        {
            BuildComponentRadioComponent buildComponent = LoadBuildComponent<BuildComponentRadioComponent>(saveBuildComponentRadioComponent);
            buildComponent.LoadBuildComponentRadioComponent(saveBuildComponentRadioComponent);
            if (LoadCheck())
            {
                yield return null;
            }
        }
        foreach (SaveBuildComponentSpaceProgram saveBuildComponentSpaceProgram in saveData.SaveBuildComponents.SaveBuildComponentsSpaceProgam)
        {
            BuildComponentSpaceProgram buildComponent = LoadBuildComponent<BuildComponentSpaceProgram>(saveBuildComponentSpaceProgram);
            buildComponent.LoadBuildComponentSpaceProgram(saveBuildComponentSpaceProgram);
            if (LoadCheck())
            {
                yield return null;
            }
        }

        // The object returned by CheckBackGroundChange is yielded, so the coroutine runner handles
        // it before the mesh passes begin.
        yield return MainManager.UIManager.UILoadingScreenPanelScript.CheckBackGroundChange();

        // Pre component meshes are recalculated in a single pass after every pre and finished
        // component has been created, not inside the load loops. Types are matched with exact
        // GetType() equality, so only the listed classes are recalculated and all others are
        // skipped.
        foreach (BuildComponentPre buildComponentPre in MainManager.BuildingManager.BuildPreManager.BuildComponentsPre)
        {
            if (buildComponentPre.GetType() == typeof(BuildComponentPreFoundation))
            {
                ((BuildComponentPreFoundation)buildComponentPre).RecalculateMesh();
            }
            if (buildComponentPre.GetType() == typeof(BuildComponentPreWall))
            {
                ((BuildComponentPreWall)buildComponentPre).RecalculateMesh();
            }
            if (buildComponentPre.GetType() == typeof(BuildComponentPreDoorFrame))
            {
                ((BuildComponentPreDoorFrame)buildComponentPre).RecalculateMesh();
            }
            if (buildComponentPre.GetType() == typeof(BuildComponentPreWindowFrame))
            {
                ((BuildComponentPreWindowFrame)buildComponentPre).RecalculateMesh();
            }
            if (buildComponentPre.GetType() == typeof(BuildComponentPreFence))
            {
                ((BuildComponentPreFence)buildComponentPre).RecalculateMesh();
            }
            if (buildComponentPre.GetType() == typeof(BuildComponentPreFenceDoor))
            {
                ((BuildComponentPreFenceDoor)buildComponentPre).RecalculateMesh();
            }
            if (buildComponentPre.GetType() == typeof(BuildComponentPreRoof))
            {
                ((BuildComponentPreRoof)buildComponentPre).RecaluclateMesh();
            }
            if (buildComponentPre.GetType() == typeof(BuildComponentPreChimney))
            {
                ((BuildComponentPreChimney)buildComponentPre).RecalculateMesh();
            }
            if (buildComponentPre.GetType() == typeof(BuildComponentPrePowerCable))
            {
                // The cable info is recomputed in place through the ref argument, and the collider
                // and highlight mesh are then rebuilt from the updated info.
                BMF.RecaluclateBuildPowerCableInfoSingle(ref ((BuildComponentPrePowerCable)buildComponentPre).BuildPowerCableInfoSingle, true);
                BMF.RecreateMeshCollider(((BuildComponentPrePowerCable)buildComponentPre).BuildPowerCableInfoSingle, ((BuildComponentPrePowerCable)buildComponentPre).MeshCollider, ((BuildComponentPrePowerCable)buildComponentPre).MeshFilterHighLight);
            }
            if (buildComponentPre.GetType() == typeof(BuildComponentPreBattlement))
            {
                ((BuildComponentPreBattlement)buildComponentPre).RecalculateMesh();
            }
        }

        // New borders for the recalculation phase; the text progress starts again at 0.
        MainManager.UIManager.UILoadingScreenPanelScript.SetUpLoadBorders(0.8f, 0.95f);
        MainManager.UIManager.UILoadingScreenPanelScript.UpdateTextt("Recalculate BuildComponents...", 0);
        yield return null;
        
        // Finished meshes are recalculated type by type from the lists that BuildingManager holds.
        foreach(BuildComponentFoundation buildComponentFoundation in MainManager.BuildingManager.BuildComponentsFoundation)
        {
            // Foundations use a static RecalculateMesh that takes the instance; the other types
            // call it on the instance.
            BuildComponentFoundation.RecalculateMesh(buildComponentFoundation);
        }
        foreach(BuildComponentWall buildComponentWall in MainManager.BuildingManager.BuildComponentsWall)
        {            
            buildComponentWall.RecalculateMesh();
        }
        foreach(BuildComponentDoorFrame buildComponentDoorFrame in MainManager.BuildingManager.BuildComponentsDoorFrame)
        {            
            buildComponentDoorFrame.RecalculateMesh();
        }
        foreach(BuildComponentWindowFrame buildComponentWindowFrame in MainManager.BuildingManager.BuildComponentsWindowFrame)
        {            
            buildComponentWindowFrame.RecalculateMesh();
        }
        
        foreach(BuildComponentRoof buildComponentRoof in MainManager.BuildingManager.BuildComponentsRoof)
        {         
            buildComponentRoof.RecaluclateMesh();
        }
        foreach(BuildComponentFence buildComponentFence in MainManager.BuildingManager.BuildComponentsFence)
        {
            buildComponentFence.RecalculateMesh();
        }
        foreach(BuildComponentFenceDoor buildComponentFenceDoor in MainManager.BuildingManager.BuildComponentsFenceDoor)
        {
            buildComponentFenceDoor.RecalculateMesh();
        }
        foreach(BuildComponentChimney buildComponentChimney in MainManager.BuildingManager.BuildComponentsChimney)
        {
            buildComponentChimney.RecalculateMesh();
        }
        // Power cables and battlements are reached through the per-block data of their managers
        // rather than through BuildingManager lists. The cable step recreates the mesh, and the
        // battlement step recalculates it.
        foreach(var v in BuildPowerManager.TerrainBlockPowerCableDatas)
        {            
            v.Value.BuildComponentPowerCable.LoadBuildComponentPowerCableMeshReCreation();
        }

        foreach(var v in BuildBattlementsManager.TerrainBlockBattlementDatas)
        {
            v.Value.BuildComponentBattlement.RecalculateMesh();
        }
        MainManager.UIManager.UILoadingScreenPanelScript.SetUpLoadBorders(0.85f, 0.9f);
        MainManager.UIManager.UILoadingScreenPanelScript.UpdateTextt("Create BuildComponent MeshChunks...", 0);
        yield return null;        
        // Waits for BuildMeshManager to rebuild all mesh chunks before the structure stage starts.
        yield return MainManager.BuildingManager.BuildMeshManager.RecreateAllMeshes();

        MainManager.UIManager.UILoadingScreenPanelScript.UpdateTextt("Load BuildStructureManager...", 0.5f);
        yield return null;

        // Reactor components get a follow-up load with the full build-component section, and then
        // BuildStructureManager loads. Both run after every component and mesh exists.
        BuildReactorManager.LoadReactorComponentAfter(saveData.SaveBuildComponents);
        BuildStructureManager.Load();

        MainManager.UIManager.UILoadingScreenPanelScript.UpdateTextt("Load Constructions...",1);
        yield return null;
        // Constructions are loaded by a nested coroutine, which is waited on before the
        // lightning-protector step.
        yield return MainManager.BuildingManager.BuildConstructionManager.LoadConstructions();

        // Lightning protector pre components get their final hook only after the constructions
        // have loaded.
        foreach(BuildComponentPreLightningProtector bcp in MainManager.BuildingManager.BuildPreManager.BuildComponentsPreLightningProtector)
        {
            bcp.LoadAfterAllLoaded();
        }

        // The flag is cleared only here, so it stays true across every frame yielded above.
        NTSettings.IS_LOADING_BUILDCOMPONENTS = false;
        yield return null;
    }

    /// <summary>
    /// Creates one pre component from its save record and returns it as the base type.
    /// FillInModifiedTerrainBlocks fills BuildingManager.ModifiedTerrainBlocksConnector, which the
    /// consumer, generator, storage and wall-slot loaders read, and ClearModifiedTerrainBlocks
    /// empties it at the end. Every step that needs that set has to stay between those two calls.
    /// </summary>
    private static BuildComponentPre LoadBuildComponentPre(SaveBuildComponentPre save)
    {
        // The corrected ID is written back into the save record itself, so later reads of
        // save.ItemID also see it.
        save.ItemID = BuildWallManager.GetRightItemID(save.ItemID);
        ItemBuildComponent item = ItemDataBase.TryGetItemOfTypeWithID<ItemBuildComponent>(save.ItemID);

        BuildComponentPre bc = MainManager.BuildingManager.BuildPreManager.LoadBuildComponentPre(item, save);

        bc.Load(save, item);
        // The pre material depends on the owning AI player, looked up by the identity's owner ID.
        bc.SetPreMaterial(AIPlayerManager.GetAIPlayer(bc.NTIdentity.OwnerID));
        bc.InitBuildComponentPreAfterDict();

        BuildingManager.FillInModifiedTerrainBlocks(bc.ItemBuildComponent, bc.TerrainBlock, bc.RotationType);

        // These are separate ifs that rely on the implicit bool of the as result. A component
        // whose class derives from several of these types therefore gets each matching load.
        if (bc as BuildComponentPreConsumer)
        {
            ((BuildComponentPreConsumer)bc).LoadBuildComponentPreConsumer(BuildingManager.ModifiedTerrainBlocksConnector);
        }
        if (bc as BuildComponentPrePowerGenerator)
        {
            ((BuildComponentPrePowerGenerator)bc).LoadBuildComponentPrePowerGenerator(BuildingManager.ModifiedTerrainBlocksConnector);
        }
        if (bc as BuildComponentPrePowerStorage)
        {
            ((BuildComponentPrePowerStorage)bc).LoadBuildComponentPrePowerStorage(BuildingManager.ModifiedTerrainBlocksConnector);
        }
        if (bc as BuildComponentPreWallSlotComponent)
        {
            ((BuildComponentPreWallSlotComponent)bc).LoadBuildComponentPreWallSlotComponent(BuildingManager.ModifiedTerrainBlocksConnector);
        }

        // Deep-drilling components cast their save record to SaveBuildComponentPreDeepDrilling, so
        // those records must be of that type.
        if (bc as BuildComponentPreDeepDrilling)
        {
            ((BuildComponentPreDeepDrilling)bc).LoadBuildComponentPreDeepDrilling((SaveBuildComponentPreDeepDrilling)save);
        }
        
        BuildingManager.ClearModifiedTerrainBlocks();

        return bc;
    }

    /// <summary>
    /// Creates one finished component of type T. It rewrites the item ID, instantiates the
    /// component on the saved terrain block and rotation at the current game time, restores its
    /// identity, registers and initialises it, and then loads its BCM, BCI and BCR data. The same
    /// modified-terrain-block bracketing as in LoadBuildComponentPre applies. The cast to T throws
    /// InvalidCastException if the instantiated component is not a T.
    /// </summary>
    private static T LoadBuildComponent<T>(SaveBuildComponent save) where T : BuildComponent
    {
        save.ItemID = BuildWallManager.GetRightItemID(save.ItemID);
        ItemBuildComponent item = ItemDataBase.TryGetItemOfTypeWithID<ItemBuildComponent>(save.ItemID);

        var buildComponent = (T)MainManager.BuildingManager.InstantiateBuildComponent(item, TF.GetTerrainBlockAtIndex(save.TerrainBlockIndex), save.RotationType, NTTimeManager.NTTimeGame);
        // The identity is restored from the save and assigned right after instantiation, before
        // InitBuildComponentAndDict and the other init calls run.
        buildComponent.NTIdentity = NTIdentityManager.LoadNTIdentiy(save.SaveNTIdentity, buildComponent);

        BuildingManager.FillInModifiedTerrainBlocks(buildComponent.ItemBuildComponent, buildComponent.TerrainBlock, buildComponent.RotationType);
        MainManager.BuildingManager.InitBuildComponentAndDict(buildComponent);
        BuildingManager.LoadWalkables();
        buildComponent.InitBuildComponentAfterDict();
        buildComponent.MakeTerrainPlantsAction(false);

        // BCM is initialised twice, first with Init and then with InitBCM and 0, before its saved
        // data is loaded. BCR is initialised with the item's repair invalid time and the current
        // game time before its own load.
        buildComponent.BCM.Init(buildComponent);
        buildComponent.BCM.InitBCM(buildComponent, 0);
        buildComponent.BCM.Load(save.SaveBCM);
        buildComponent.BCI.Load(save.SaveBCI);
        buildComponent.BCR.Init(buildComponent, item.PSIBuildRepairInfo.RepairInvalidTime, NTTimeManager.NTTimeGame);
        buildComponent.BCR.Load(save.SaveBCR);

        if(buildComponent as BuildComponentTable)
        {
            (buildComponent as BuildComponentTable).LoadBuildComponentTable();
        }

        // GeneralInitFunctions runs after all per-part loads and before the power generator, power
        // storage and turret steps.
        MainManager.BuildingManager.GeneralInitFunctions(buildComponent, NTTimeManager.NTTimeGame);

        // Power generators and storage read ModifiedTerrainBlocksConnector, which was filled
        // earlier in this method and is cleared just before it returns.
        if (buildComponent as BuildComponentPowerGenerator)
        {
            (buildComponent as BuildComponentPowerGenerator).InitBuildComponentPowerGenerator(BuildingManager.ModifiedTerrainBlocksConnector);
        }
        if (buildComponent as BuildComponentPowerStorage)
        {
            (buildComponent as BuildComponentPowerStorage).InitBuildComponentPowerStorage(BuildingManager.ModifiedTerrainBlocksConnector);
        }
        // For turrets the save is cast to SaveBuildComponentTurret, so a turret's record must be
        // of that type.
        if(buildComponent as BuildComponentTurret)
        {
            (buildComponent as BuildComponentTurret).LoadBuildComponentTurret((SaveBuildComponentTurret)save);
        }

        BuildingManager.ClearModifiedTerrainBlocks();

        return buildComponent;
    }

    /// <summary>
    /// Final hook for doors, fence doors and animal cages, run through LoadAfterTerrainNav on every
    /// instance in BuildingManager's lists. The only yield is yield break, so all the work happens
    /// in the first step once the coroutine is started.
    /// </summary>
    public static IEnumerator LoadBuildComponentsAfterNavCreation(SaveData saveData)
    {
        foreach (BuildComponentDoor buildComponentDoor in MainManager.BuildingManager.BuildComponentsDoor)
        {            
            buildComponentDoor.LoadAfterTerrainNav();
        }
        foreach (BuildComponentFenceDoor buildComponentDoor in MainManager.BuildingManager.BuildComponentsFenceDoor)
        {
            buildComponentDoor.LoadAfterTerrainNav();
        }
        foreach (BuildComponentAnimalCage buildComponentAnimalCage in MainManager.BuildingManager.BuildComponentsAnimalCage)
        {
            buildComponentAnimalCage.LoadAfterTerrainNav();
        }

        yield break;
    }
}
