/*
 * Creates, registers and destroys construction components that are placed but not yet built, and
 * plans NPC deliveries of materials to them. Each batch build method turns network build infos
 * into instances through InstantiateBuildComponentPre, which enters them into BuildComponentsPre,
 * the terrain block info database and the AI map. Type-specific lists, keyed dictionaries and init
 * calls follow, an instant-build flag turns instances straight into built components, and terrain
 * chunk recreation plus an AI map point update run once per batch. The transport planners sort
 * candidates by distance, pick one item container collector, add more targets needing that item,
 * then merge targets on the same or nearby blocks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Zuständig für das erstellen und löschen und manager von BuildingsComponentPre
/// </summary>
public class BuildPreManager : MonoBehaviour
{
    [SerializeField]
    public Material MaterialPreWalls;
    [SerializeField]
    public Material MaterialPreWallsT;
    [SerializeField]
    public Material MaterialPreNormal;

    /// <summary>
    /// Alle BuildComponents die Pre-Status haben, somit noch gebaut wrden müssen
    /// </summary>
    public List<BuildComponentPre> BuildComponentsPre = new List<BuildComponentPre>();

    /// <summary>
    /// Power cable pres keyed by BMF.GetPCKey of their terrain block and
    /// BuildPowerCableInfoSingle.DirectionType. Entries are added only by the power cable build
    /// overload and removed in both destroy methods. Each cable is also in BuildComponentsPre,
    /// because InstantiateBuildComponentPre adds every instance there. Dictionary.Add throws
    /// ArgumentException on a duplicate key, so two cables on the same block and direction cannot
    /// both be built.
    /// </summary>
    public Dictionary<string, BuildComponentPrePowerCable> BuildComponentsPrePowerCable = new Dictionary<string, BuildComponentPrePowerCable>();
    /// <summary>
    /// Battlement pres keyed by BMF.GetBattlementsKey of their terrain block and
    /// BuildBattlementInfoSingle.RotationType. Entries are added only by the battlement build
    /// overload, which also registers each one with BuildBattlementsManager, and the destroy
    /// methods undo both. A duplicate key makes Dictionary.Add throw.
    /// </summary>
    public Dictionary<string, BuildComponentPreBattlement> BuildComponentsPreBattlement = new Dictionary<string, BuildComponentPreBattlement>();
    /// <summary>
    /// These three lists are filled by AddBuildComponentPreToList, which is called only from the
    /// furniture build overload and LoadBuildComponentPre. Its `as` checks also accept subclasses,
    /// so a subclass instance lands in the list of its base type.
    /// </summary>
    public List<BuildComponentPreLightningProtector> BuildComponentsPreLightningProtector = new List<BuildComponentPreLightningProtector>();
    public List<BuildComponentPreSprinkler> BuildComponentsPreSprinkler = new List<BuildComponentPreSprinkler>();
    public List<BuildComponentPreNest> BuildComponentsPreNest = new List<BuildComponentPreNest>();

    /// <summary>
    /// Handle of the mesh re-creation coroutine started by ResetAllBuildComponentsPreColors, kept
    /// so that a later call can stop the one still running before it starts a new one.
    /// </summary>
    private Coroutine CoroutinePre;

    /// <summary>
    /// Scratch list for the furniture move flow. The furniture build overload clears it first and
    /// BuildMoveManager.TryAddMoveInfoFromBuild may fill it, so
    /// TryDestroyBuildComponentPreMoveServer must run after that build and before the next one, or
    /// the entries are lost.
    /// </summary>
    private List<BuildComponentPre> buildComponentsPreToDestroyMove = new List<BuildComponentPre>();

    /// <summary>
    /// Result list shared by CreatedSortedBuildComponentList and
    /// CreatedSortedBuildComponentListForTransport and handed out by reference. Any later sort
    /// clears and refills it, so a caller that keeps the returned list sees its contents replaced.
    /// </summary>
    private List<BuildComponentPre> buildComponentsPreSorted = new List<BuildComponentPre>();
    /// <summary>
    /// Static counterpart for terrain replace jobs, refilled by
    /// CreatedSortedTerrainJobsReplaceForTransport. Because it is static, all instances of this
    /// class share it, and every call overwrites the list returned by earlier calls.
    /// </summary>
    private static List<TerrainJobReplaceBuildComponent> terrainJobsSorted = new List<TerrainJobReplaceBuildComponent>();
    /// <summary>
    /// Scratch collections for the two transport planners, cleared at the start of each planning
    /// call. usedBuildPreItemUnits is also cleared per candidate before CreateRequiredItemUnits
    /// fills it.
    /// </summary>
    private List<BuildComponentPreItemUnitInfo> usedBuildPreItemUnits = new List<BuildComponentPreItemUnitInfo>();
    /// <summary>
    /// Items for which no item container collector could be found during the current planning call.
    /// Later candidates skip their units for these items without asking the container manager
    /// again.
    /// </summary>
    private HashSet<Item> usedItems = new HashSet<Item>();
    /// <summary>
    /// Passed to every GetValidTerrainBlockForNpcBuild call of one planning run and cleared only at
    /// its start, so whatever those calls put in it carries over from candidate to candidate within
    /// the run.
    /// </summary>
    private HashSet<TerrainNavLevel> invalidTerrainNavLevels = new HashSet<TerrainNavLevel>();

    /// <summary>
    /// Liefert BuildComponentPrePowerCable von key
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public BuildComponentPrePowerCable GetBuildComponentPrePowerCableAtTerrainBlock(TerrainBlock terrainBlock, BuildingManager.DIRECTION_TYPE directionType)
    {
        // Builds the same key that the power cable build overload uses when it inserts the cable,
        // then defers to the string overload. That overload returns null when nothing is
        // registered.
        string key = BMF.GetPCKey(terrainBlock, directionType);
        return GetBuildComponentPrePowerCableAtTerrainBlock(key);
    }

    /// <summary>
    /// Liefert BuildComponentPrePowerCable von key
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public BuildComponentPrePowerCable GetBuildComponentPrePowerCableAtTerrainBlock(string key)
    {
        // The null guard is needed because Dictionary.ContainsKey throws ArgumentNullException for
        // a null key. With it, a null key simply yields null, like a missing key.
        if (key != null)
        {
            if (BuildComponentsPrePowerCable.ContainsKey(key))
            {
                return BuildComponentsPrePowerCable[key];
            }
        }
        return null;
    }

    /// <summary>
    /// Liefert BuildComponentPreBattlement von key
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public BuildComponentPreBattlement GetBuildComponentPreBattlementAtTerrainBlock(TerrainBlock terrainBlock, BuildComponentBase.ROATATION_TYPE rotationType)
    {
        // Uses the same key format as the battlement build overload so that lookups match
        // insertions. The string overload returns null for a null or unknown key.
        string key = BMF.GetBattlementsKey(terrainBlock, rotationType);
        return GetBuildComponentPreBattlementAtTerrainBlock(key);
    }

    /// <summary>
    /// Liefert BuildComponentPreBattlement von key
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public BuildComponentPreBattlement GetBuildComponentPreBattlementAtTerrainBlock(string key)
    {
        // Same null guard as for power cables: a null key returns null instead of reaching
        // ContainsKey, which would throw.
        if (key != null)
        {
            if (BuildComponentsPreBattlement.ContainsKey(key))
            {
                return BuildComponentsPreBattlement[key];
            }
        }
        return null;
    }

    /// <summary>
    /// Zerstört alle BuildComponents Pre
    /// </summary>
    public IEnumerator DestroyAll()
    {
        // Destroys every GameObject in BuildComponentsPre, which also covers the cables and
        // battlements because they are in that list too. Then it empties the main list, the three
        // typed lists and both dictionaries. All of this runs before the single yield, so the work
        // finishes on the first step of the enumerator.
        foreach (BuildComponentPre b in BuildComponentsPre)
        {
            DestroyImmediate(b.gameObject);
        }

        BuildComponentsPre.Clear();
        BuildComponentsPreLightningProtector.Clear();
        BuildComponentsPreSprinkler.Clear();
        BuildComponentsPreNest.Clear();
        BuildComponentsPrePowerCable.Clear();
        BuildComponentsPreBattlement.Clear();

        yield return null;
    }

    /// <summary>
    /// Zerstört ein BuildComponent vor bauphase
    /// </summary>
    /// <param name="buildComponentPre"></param>
    public void DestroyBuildComponentPre(BuildComponentPre buildComponentPre)
    {
        //remove from AI Map
        AIMapManager.RemoveBuildComponentPre(buildComponentPre);

        //Aus Liste entfernen
        BuildComponentsPre.Remove(buildComponentPre);

        // Exact type comparison: only instances whose runtime type is exactly
        // BuildComponentPrePowerCable are removed from the dictionary. The key is rebuilt from the
        // same TerrainBlock and DirectionType used when it was inserted, so those values must not
        // change while the cable exists.
        if (buildComponentPre.GetType() == typeof(BuildComponentPrePowerCable))
        {
            BuildComponentsPrePowerCable.Remove(BMF.GetPCKey(buildComponentPre.TerrainBlock, ((BuildComponentPrePowerCable)buildComponentPre).BuildPowerCableInfoSingle.DirectionType));
        }

        if (buildComponentPre.GetType() == typeof(BuildComponentPreBattlement))
        {
            BuildComponentsPreBattlement.Remove(BMF.GetBattlementsKey(buildComponentPre.TerrainBlock, ((BuildComponentPreBattlement)buildComponentPre).BuildBattlementInfoSingle.RotationType));
            // Undoes the AddBlockEntry made by the battlement build overload. The dictionary key
            // is rebuilt from the stored RotationType, as on insertion.
            MainManager.BuildingManager.BuildBattlementsManager.RemoveBlockEntry((BuildComponentPreBattlement)buildComponentPre);
        }

        // Called while the component is still intact, because it reads ItemBuildComponent,
        // TerrainBlock, RotationType and the recorded affected blocks before
        // DestroyBuildComponentPreBefore and DestroyBuildComponentPre run.
        RecalculateRemoveBuildComponentPre(buildComponentPre);

        buildComponentPre.DestroyBuildComponentPreBefore();

        buildComponentPre.DestroyBuildComponentPre();

        // Removes the instance from the lightning protector, sprinkler or nest list. This happens
        // after the component's own destroy hooks, so they can still find it there.
        RemoveBuildComponentPreFromList(buildComponentPre);

        // The network identity is released and the status controller is flagged as destroyed while
        // the object still exists. After that, DestroyImmediate removes the GameObject within this
        // call.
        NTIdentityManager.DestroyNTIdentity(buildComponentPre.NTIdentity);
        buildComponentPre.BuildComponentStatusControllerPre.IsDestroyed = true;
        DestroyImmediate(buildComponentPre.gameObject);
    }

    /// <summary>
    /// Same teardown as DestroyBuildComponentPre, except that RecalculateRemoveBuildComponentPre,
    /// DestroyBuildComponentPreBefore and NTIdentityManager.DestroyNTIdentity are not called. Its
    /// terrain block database entries and its network identity are therefore left untouched here.
    /// </summary>
    public void DestroyBuildComponentPreWithOut(BuildComponentPre buildComponentPre)
    {
        //remove from AI Map
        AIMapManager.RemoveBuildComponentPre(buildComponentPre);

        //Aus Liste entfernen
        BuildComponentsPre.Remove(buildComponentPre);

        if (buildComponentPre.GetType() == typeof(BuildComponentPrePowerCable))
        {
            BuildComponentsPrePowerCable.Remove(BMF.GetPCKey(buildComponentPre.TerrainBlock, ((BuildComponentPrePowerCable)buildComponentPre).BuildPowerCableInfoSingle.DirectionType));
        }

        if (buildComponentPre.GetType() == typeof(BuildComponentPreBattlement))
        {
            BuildComponentsPreBattlement.Remove(BMF.GetBattlementsKey(buildComponentPre.TerrainBlock, ((BuildComponentPreBattlement)buildComponentPre).BuildBattlementInfoSingle.RotationType));
            MainManager.BuildingManager.BuildBattlementsManager.RemoveBlockEntry((BuildComponentPreBattlement)buildComponentPre);
        }

        buildComponentPre.DestroyBuildComponentPre();

        RemoveBuildComponentPreFromList(buildComponentPre);
        buildComponentPre.BuildComponentStatusControllerPre.IsDestroyed = true;
        DestroyImmediate(buildComponentPre.gameObject);
    }

    /// <summary>
    /// Rückcalculieren des betreffenden Gebiets durch zerstören des Objekts
    /// </summary>
    public void RecalculateRemoveBuildComponentPre(BuildComponentPre buildComponentPre)
    {
        // Recomputes the item's footprint at the component's block and rotation into
        // BuildingManager's modified-block sets, removes the component from the terrain block info
        // database, then clears those sets. Every FillInModifiedTerrainBlocks in this class is
        // paired with a ClearModifiedTerrainBlocks in this way.
        BuildingManager.FillInModifiedTerrainBlocks(buildComponentPre.ItemBuildComponent, buildComponentPre.TerrainBlock, buildComponentPre.RotationType);
        RemoveFromBuildComponentPreAndDict(buildComponentPre);
        BuildingManager.ClearModifiedTerrainBlocks();
    }

    public void RemoveFromBuildComponentPreAndDict(BuildComponentPre buildComponentPre)
    {
        // Iterates the blocks the component recorded through AddTerrainBlockAffected in
        // InitBuildComponentPreAndDict. These are both its blocked and its connector blocks, so
        // every database entry added at creation is targeted.
        foreach (TerrainBlock t in buildComponentPre.TerrainBlockBuildResultInfo.TerrainBlocksAffected)
        {
            MainManager.TerrainBlockInfoDataBase.RemoveEntry(t, buildComponentPre);
        }
    }

    /// <summary>
    /// Unlike GetBuildComponentPrePowerCableAtTerrainBlock(string), there is no null guard here.
    /// The key must be non-null, or ContainsKey throws. It returns null when the key is absent.
    /// </summary>
    public BuildComponentPrePowerCable IsContainBuildComponentsPrePowerCable(string key)
    {
        if (BuildComponentsPrePowerCable.ContainsKey(key))
        {
            return BuildComponentsPrePowerCable[key];
        }
        return null;
    }


    /// <summary>
    /// Same contract as the power cable variant: the key must be non-null, and null is returned for
    /// an absent key.
    /// </summary>
    public BuildComponentPreBattlement IsContainBuildComponentsPreBattlement(string key)
    {
        if (BuildComponentsPreBattlement.ContainsKey(key))
        {
            return BuildComponentsPreBattlement[key];
        }
        return null;
    }

    /// <summary>
    /// Converts the info to its network form and stamps it with the current game time. It then
    /// builds with isDefaultCreate true, so identities are created directly with
    /// NTIdentityManager.CreateNEWNTIdentity. The object behind the first single entry's ID is
    /// returned, as a pre or, when DebugSettings.IS_INSTANT_BUILD is set, as a built component. At
    /// least one single entry must remain after the build, or indexing [0] throws.
    /// </summary>
    public BuildComponentBase BuildBuildComponentPreDirectBoth(BuildFurnitureInfoTotal b)
    {
        NTS_BuildFurnitureInfoTotal nts = NTS_BuildFurnitureInfoTotal.ConvertFrom(b);
        nts.TimeStamp = NTTimeManager.NTTimeGame;
        BuildBuildComponentPre(ref nts,true);
        if (!DebugSettings.IS_INSTANT_BUILD)
        {
            return NTIdentityManager.GetObjectAs<BuildComponentPre>(nts.NTS_BuildFurnitureInfosSingle[0].NTIdentidyID);
        }
        else
        {
            return NTIdentityManager.GetObjectAs<BuildComponent>(nts.NTS_BuildFurnitureInfosSingle[0].NTIdentidyID);
        }
    }


    /// <summary>
    /// Baut ein neues BildCompponentPre wird bei BuildManager gerufen
    /// </summary>
    /// <param name="b"></param>
    public void BuildBuildComponentPre(ref NTS_BuildFurnitureInfoTotal nts, bool isDefaultCreate = false)
    {
        // Builds one pre per single furniture info. For each one it instantiates the pre, assigns
        // an identity, fills the modified-block sets, runs type-specific inits that may read the
        // connector set, optionally builds it instantly, records move info, and clears the sets
        // again. The terrain chunk recreation and AI map update run once after the loop.
        BuildComponent buildComponentMove = null;
        Vector3 offSet;
        // Cleared on every call, also when no move is involved, so
        // TryDestroyBuildComponentPreMoveServer only ever sees pres queued by the latest furniture
        // build.
        buildComponentsPreToDestroyMove.Clear();

        // Moving furniture is never built instantly. If the component to move no longer resolves,
        // the single infos are replaced by an empty array before anything is created. Callers
        // reading NTS_BuildFurnitureInfosSingle then see no results, and
        // BuildBuildComponentPreDirectBoth would fail on index 0.
        if (nts.IsMoveFurniture)
        {
            nts.IsInstantBuild = false;
            buildComponentMove = NTIdentityManager.GetObjectAs<BuildComponent>(nts.BuildComponentMoveID);

            if (buildComponentMove == null)
            {
                nts.NTS_BuildFurnitureInfosSingle = new NTS_BuildFurnitureInfoSingle[0];
                return;
            }
        }

        // Direct cast: the ID must belong to an ItemBuildComponent, or an InvalidCastException is
        // thrown before any pre is created. The item is looked up once for the whole batch.
        ItemBuildComponent item = (ItemBuildComponent)ItemDataBase.GetItemByID(nts.ItemID);

        for (int index = 0; index < nts.NTS_BuildFurnitureInfosSingle.Length; index++)
        {
            BuildModeInfoSingle b = NTS_BuildFurnitureInfoTotal.ConvertToBuildFurnitureInfoSingleAtIndex(nts, index);

            

             // Final world position: the value TF.GetTerrainBlockGlobalPosition returns for the
             // block plus the item's general offset. It is assigned to the transform only after
             // the identity and material are set up.
             offSet = TF.GetTerrainBlockGlobalPosition(b.TerrainBlock) + item.PSIBuildGeneral.OffSet;
         

            // InstantiateBuildComponentPre already adds the pre to BuildComponentsPre, the terrain
            // block info database and the AI map, so all later steps work on a pre that is
            // registered.
            BuildComponentPre buildComponentPre = InstantiateBuildComponentPre(item,
                                                                               b.TerrainBlock,
                                                                               nts.RotationType,
                                                                               nts.Priority);

            // With isDefaultCreate, a fresh identity is created and its ID is written back into
            // the single info for the caller. Otherwise CreateNTId_SC receives both the pre's
            // identity field and the info's ID field by reference.
            if (isDefaultCreate)
            {
                buildComponentPre.NTIdentity = NTIdentityManager.CreateNEWNTIdentity(buildComponentPre, nts.OwnerID);
                nts.NTS_BuildFurnitureInfosSingle[index].NTIdentidyID = buildComponentPre.NTIdentity.ID;
            }
            else
            {
                NTIdentityManager.CreateNTId_SC(ref buildComponentPre.NTIdentity, buildComponentPre, nts.OwnerID, ref nts.NTS_BuildFurnitureInfosSingle[index].NTIdentidyID);
            }

            if (DebugSettings.IS_FAKE_OWNER_ID_BUILD)
            {
                buildComponentPre.NTIdentity.ResetOwnerID(DebugSettings.FAKE_OWNER_ID);
            }
            buildComponentPre.SetPreMaterial(AIPlayerManager.GetAIPlayer(nts.OwnerID));
            buildComponentPre.InitBuildComponentPreAfterDict();

            buildComponentPre.transform.position = offSet;
            //Alles in der FillInModifiedTerrainBlocks wird gelöscht - d.h. ist die rückgabe erfolgt muss dort alles gerettet worden sein
            BuildingManager.FillInModifiedTerrainBlocks(item,b.TerrainBlock,nts.RotationType);

            // These `as` checks rely on UnityEngine.Object's implicit bool conversion, so they
            // also match subclasses. An instance deriving from several of these types gets each
            // matching init.
            if (buildComponentPre as BuildComponentPreFenceDoor)
            {
                ((BuildComponentPreFenceDoor)buildComponentPre).InitBuildComponentPreFenceDoor();
            }

            if (buildComponentPre as BuildComponentPreDeepDrilling)
            {
                ((BuildComponentPreDeepDrilling)buildComponentPre).InitBuildComponentPreDeepDrilling(BuildingManager.ModifiedTerrainBlocksConnector);
            }

            if (buildComponentPre as BuildComponentPreConsumer)
            {
                ((BuildComponentPreConsumer)buildComponentPre).InitBuildComponentPreConsumer(BuildingManager.ModifiedTerrainBlocksConnector);
            }

            if (buildComponentPre as BuildComponentPrePowerStorage)
            {
                ((BuildComponentPrePowerStorage)buildComponentPre).InitBuildComponentPrePowerStorage(BuildingManager.ModifiedTerrainBlocksConnector);
            }

            if (buildComponentPre as BuildComponentPrePowerGenerator)
            {
                ((BuildComponentPrePowerGenerator)buildComponentPre).InitBuildComponentPrePowerGenerator(BuildingManager.ModifiedTerrainBlocksConnector);
            }

            if (buildComponentPre as BuildComponentPreWallSlotComponent)
            {
                ((BuildComponentPreWallSlotComponent)buildComponentPre).InitBuildComponentPreWallSlotComponent(BuildingManager.ModifiedTerrainBlocksConnector);
            }
            

            // From here on the checks compare exact runtime types, so a subclass of one of these
            // types does not receive the init of its base.
            if (buildComponentPre.GetType() == typeof(BuildComponentPreChimney))
            {
                ((BuildComponentPreChimney)buildComponentPre).InitBuildComponentPreChimney();
            }

            if (buildComponentPre.GetType() == typeof(BuildComponentPrePowerCableMPConnector))
            {
                ((BuildComponentPrePowerCableMPConnector)buildComponentPre).InitBuildComponentPrePowerCableMPConnector();
            }

            if (buildComponentPre.GetType() == typeof(BuildComponentPreStair))
            {
                ((BuildComponentPreStair)buildComponentPre).InitBuildComponentPreStair();
            }

            if(buildComponentPre.GetType() == typeof(BuildComponentPreLightningProtector))
            {
                ((BuildComponentPreLightningProtector)buildComponentPre).InitBuildComponentLightingProtectorPre();
            }

            if (buildComponentPre.GetType() == typeof(BuildComponentPreDisposal))
            {
                ((BuildComponentPreDisposal)buildComponentPre).InitBuildComponentPreDisposal();
            }

            if (buildComponentPre.GetType() == typeof(BuildComponentPreReactorComponent))
            {
                ((BuildComponentPreReactorComponent)buildComponentPre).InitBuildComponentPreReactorComponent();
            }

            if (buildComponentPre.GetType() == typeof(BuildComponentPreSprinkler))
            {
                ((BuildComponentPreSprinkler)buildComponentPre).InitBuildComponentPreSprinkler();
            }

            if (buildComponentPre.GetType() == typeof(BuildComponentPreColonyStone))
            {
                ((BuildComponentPreColonyStone)buildComponentPre).InitBuildComponentPreColonyStone();
            }

            if (buildComponentPre.GetType() == typeof(BuildComponentPreResourceBurner))
            {
                ((BuildComponentPreResourceBurner)buildComponentPre).InitBuildComponentPreResourceBurner();
            }

            if (buildComponentPre.GetType() == typeof(BuildComponentPreNest))
            {
                ((BuildComponentPreNest)buildComponentPre).InitBuildComponentPreNest();
            }

            if (buildComponentPre.GetType() == typeof(BuildComponentPreNoticeBoard))
            {
                ((BuildComponentPreNoticeBoard)buildComponentPre).InitBuildComponentPreNoticeBoard();
            }

            if (buildComponentPre.GetType() == typeof(BuildComponentPreEntertainment))
            {
                ((BuildComponentPreEntertainment)buildComponentPre).InitBuildComponentPreEntertainment();
            }

            if (buildComponentPre.GetType() == typeof(BuildComponentPreOnWall))
            {
                ((BuildComponentPreOnWall)buildComponentPre).InitBuildComponentPreOnWall();
            }

            if (buildComponentPre.GetType() == typeof(BuildComponentPreGatheringPoint))
            {
                ((BuildComponentPreGatheringPoint)buildComponentPre).InitBuildComponentPreGatheringPoint();
            }

            if (buildComponentPre.GetType() == typeof(BuildComponentPreInteraction))
            {
                ((BuildComponentPreInteraction)buildComponentPre).InitBuildComponentPreInteraction();
            }

            if (buildComponentPre.GetType() == typeof(BuildComponentPreRadioComponent))
            {
                ((BuildComponentPreRadioComponent)buildComponentPre).InitBuildComponentPreRadioComponent();
            }

            if (buildComponentPre.GetType() == typeof(BuildComponentPreSpaceProgram))
            {
                ((BuildComponentPreSpaceProgram)buildComponentPre).InitBuildComponentPreSpaceProgram();
            }

            // Adds the pre to the lightning protector, sprinkler or nest list. This happens after
            // all inits and before a possible instant build.
            AddBuildComponentPreToList(buildComponentPre);

            // Instant build turns the pre into a built component right away and runs the
            // destruction and NPC path checks. It then overwrites the ID in the single info with
            // the built component's ID, so callers get the surviving object's ID. A door also has
            // its paths rechecked for its TPNL, with uint.MaxValue as the first argument.
            if (nts.IsInstantBuild)
            {
                BuildComponent buildComponent = MainManager.BuildingManager.BuildBuildComponentInstant(buildComponentPre,nts.TimeStamp);
                BuildStructureManager.CheckDestructionAfterBuild_INSTANTBUILD(buildComponent, nts.TimeStamp);
                NpcJobManager.CheckPathsAfterBuildValidServer();
                nts.NTS_BuildFurnitureInfosSingle[index].NTIdentidyID = buildComponent.NTIdentity.ID;
                if (buildComponent as BuildComponentDoor)
                {
                    NpcJobManager.CheckPathsTPNLValidServer(uint.MaxValue, ((BuildComponentDoor)buildComponent).TPNL);
                }
            }

            // For a move, the old component and the new pre are handed to BuildMoveManager, which
            // may queue pres into buildComponentsPreToDestroyMove for
            // TryDestroyBuildComponentPreMoveServer.
            if (nts.IsMoveFurniture)
            {
                BuildMoveManager.TryAddMoveInfoFromBuild(buildComponentMove, buildComponentPre, buildComponentsPreToDestroyMove);
            }
            // Cleared once per item so the next iteration's FillInModifiedTerrainBlocks starts
            // from empty sets.
            BuildingManager.ClearModifiedTerrainBlocks();
        }



        // Runs once per batch rather than per pre. Each build method that takes a whole batch ends
        // with these two calls.
        TerrainMeshChunkRecreator.ExecuteTerrainChunkRecreation();
        AIMapPointStructureManager.ExecuteUpdate();

    }


    public void TryDestroyBuildComponentPreMoveServer()
    {
        // Nothing is forwarded when the last furniture build queued no pres.
        if (buildComponentsPreToDestroyMove.Count == 0)
        {
            return;
        }

        BuildStructureManager.DestroyBuildComponentsPreServer(buildComponentsPreToDestroyMove);
    }

    private void AddBuildComponetPre(BuildModeInfoSingle buildModeInfoSingle)
    {
    }

    /// <summary>
    /// Registers a pre in the type lists. The `as` casts with UnityEngine.Object's implicit bool
    /// test for the type, including subclasses, and a type deriving from more than one would be
    /// added to each list.
    /// </summary>
    private void AddBuildComponentPreToList(BuildComponentPre b)
    {
        if (b as BuildComponentPreLightningProtector)
        {
            BuildComponentsPreLightningProtector.Add((BuildComponentPreLightningProtector)b);
        }

        if (b as BuildComponentPreSprinkler)
        {
            BuildComponentsPreSprinkler.Add((BuildComponentPreSprinkler)b);
        }

        if (b as BuildComponentPreNest)
        {
            BuildComponentsPreNest.Add((BuildComponentPreNest)b);
        }

    }

    /// <summary>
    /// Mirror of AddBuildComponentPreToList with the same `as` tests, so each pre is removed from
    /// exactly the lists it was added to.
    /// </summary>
    private void RemoveBuildComponentPreFromList(BuildComponentPre b)
    {
        if (b as BuildComponentPreLightningProtector)
        {
            BuildComponentsPreLightningProtector.Remove((BuildComponentPreLightningProtector)b);
        }

        if (b as BuildComponentPreSprinkler)
        {
            BuildComponentsPreSprinkler.Remove((BuildComponentPreSprinkler)b);
        }

        if (b as BuildComponentPreNest)
        {
            BuildComponentsPreNest.Remove((BuildComponentPreNest)b);
        }
    }


    /// <summary>
    /// Builds only the roof infos selected by NTIdentityIdIndices. The i-th index chooses a single
    /// info, and the ID for it is read or written at NTIdentityIdsClient[i]. For example, indices
    /// {2, 5} build infos 2 and 5 with IDs in slots 0 and 1. NTIdentityIdsClient must therefore be
    /// at least as long as NTIdentityIdIndices.
    /// </summary>
    public void BuildBuildComponentRoofServer(BuildRoofInfoTotal b, long timeStamp)
    {


        for (int i = 0; i < b.NTIdentityIdIndices.Length; i++)
        {
            int index = b.NTIdentityIdIndices[i];

            BuildConstructionInfoSingle x = b.BuildRoofInfosSingle[index];


            BuildRoof(x, b.ItemBuildComponent, b.OwnerID, ref b.NTIdentityIdsClient[i], b.IsInstantBuild, b.Priority, timeStamp);
        }

        TerrainMeshChunkRecreator.ExecuteTerrainChunkRecreation();
        AIMapPointStructureManager.ExecuteUpdate();
    }

    /// <summary>
    /// Same body as the server variant: selected roof infos are built through BuildRoof with IDs in
    /// NTIdentityIdsClient, followed by one chunk recreation and AI map update.
    /// </summary>
    public void BuildBuildComponentRoofClient(BuildRoofInfoTotal b, long timeStamp)
    {
        for (int i = 0; i < b.NTIdentityIdIndices.Length; i++)
        {
            int index = b.NTIdentityIdIndices[i];

            BuildConstructionInfoSingle x = b.BuildRoofInfosSingle[index];


            BuildRoof(x, b.ItemBuildComponent, b.OwnerID, ref b.NTIdentityIdsClient[i], b.IsInstantBuild, b.Priority, timeStamp);
        }

        TerrainMeshChunkRecreator.ExecuteTerrainChunkRecreation();
        AIMapPointStructureManager.ExecuteUpdate();

    }

    /// <summary>
    /// Floor counterpart of the roof batch: NTIdentityIdIndices selects which
    /// BuildConstructionInfosSingle entries are built, and NTIdentityIdsClient[i] carries the ID
    /// for the i-th selection.
    /// </summary>
    public void BuildBuildComponentFloorServer(BuildFloorInfoTotal b, long timeStamp)
    {
        for (int i = 0; i < b.NTIdentityIdIndices.Length; i++)
        {
            int index = b.NTIdentityIdIndices[i];

            BuildConstructionInfoSingle x = b.BuildConstructionInfosSingle[index];


            BuildFloor(x, b.ItemBuildComponent, b.OwnerID, ref b.NTIdentityIdsClient[i], b.IsInstantBuild, b.Priority, timeStamp);
        }

        TerrainMeshChunkRecreator.ExecuteTerrainChunkRecreation();
        AIMapPointStructureManager.ExecuteUpdate();
    }

    /// <summary>
    /// Same body as BuildBuildComponentFloorServer.
    /// </summary>
    public void BuildBuildComponentFloorClient(BuildFloorInfoTotal b, long timeStamp)
    {
        for (int i = 0; i < b.NTIdentityIdIndices.Length; i++)
        {
            int index = b.NTIdentityIdIndices[i];

            BuildConstructionInfoSingle x = b.BuildConstructionInfosSingle[index];

            BuildFloor(x, b.ItemBuildComponent, b.OwnerID, ref b.NTIdentityIdsClient[i], b.IsInstantBuild, b.Priority, timeStamp);
        }

        TerrainMeshChunkRecreator.ExecuteTerrainChunkRecreation();
        AIMapPointStructureManager.ExecuteUpdate();
    }

    /// <summary>
    /// The position uses the info's BaseOffSet, not the item's general offset. The direct cast
    /// requires the item's prefab to carry a BuildComponentPreRoof. BuildConstructionInfoSingle is
    /// assigned before InitBuildComponentPreRoof, which runs before InitBuildComponentPreAfterDict.
    /// Roofs are not added to the type lists or dictionaries.
    /// </summary>
    private void BuildRoof(BuildConstructionInfoSingle b, ItemBuildComponent item, int ownerId, ref int ntIdentityID ,bool isInstantBuild, int priotity, long timeStamp)
    {
        Vector3 offSet = TF.GetTerrainBlockGlobalPosition(b.TerrainBlock) + b.BaseOffSet;


        BuildComponentPreRoof buildComponentPre = (BuildComponentPreRoof)InstantiateBuildComponentPre(item, 
                                                                                                         b.TerrainBlock, 
                                                                                                         b.RotationType, 
                                                                                                         priotity);
        NTIdentityManager.CreateNTId_SC(ref buildComponentPre.NTIdentity, buildComponentPre, ownerId, ref ntIdentityID);
        buildComponentPre.SetPreMaterial(AIPlayerManager.GetAIPlayer(ownerId));
        buildComponentPre.transform.position = offSet;
        buildComponentPre.BuildConstructionInfoSingle = b;
        buildComponentPre.InitBuildComponentPreRoof();
        buildComponentPre.InitBuildComponentPreAfterDict();

        if (isInstantBuild)
        {
            BuildComponent buildComponent = MainManager.BuildingManager.BuildBuildComponentInstant(buildComponentPre, timeStamp);
            BuildStructureManager.CheckDestructionAfterBuild_INSTANTBUILD(buildComponent, timeStamp);
            NpcJobManager.CheckPathsAfterBuildValidServer();
        
        }

    }


    /// <summary>
    /// Floors are always instantiated with DEG_0 rotation, whatever the info holds, and positioned
    /// with the info's OffSet. The cast requires a BuildComponentPreFoundation prefab, and the info
    /// is assigned before InitBuildComponentPreFoundation.
    /// </summary>
    private void BuildFloor(BuildConstructionInfoSingle b, ItemBuildComponent item, int ownerId,ref int ntIdentityID, bool isInstantBuild, int priotity, long timeStamp)
    {
        Vector3 offSet = TF.GetTerrainBlockGlobalPosition(b.TerrainBlock) + b.OffSet;



        BuildComponentPreFoundation buildComponentPre =  (BuildComponentPreFoundation)InstantiateBuildComponentPre(item,
                                                                                                                    b.TerrainBlock, 
                                                                                                                    BuildComponentBase.ROATATION_TYPE.DEG_0, 
                                                                                                                    priotity);

        NTIdentityManager.CreateNTId_SC(ref buildComponentPre.NTIdentity, buildComponentPre, ownerId, ref ntIdentityID);
        buildComponentPre.SetPreMaterial(AIPlayerManager.GetAIPlayer(ownerId));
        buildComponentPre.transform.position = offSet;
        buildComponentPre.BuildConstructionInfoSingle = b;
        buildComponentPre.InitBuildComponentPreFoundation();
        buildComponentPre.InitBuildComponentPreAfterDict();

        if (isInstantBuild)
        {
            BuildComponent buildComponent = MainManager.BuildingManager.BuildBuildComponentInstant(buildComponentPre,timeStamp);
            BuildStructureManager.CheckDestructionAfterBuild_INSTANTBUILD(buildComponent, timeStamp);
            NpcJobManager.CheckPathsAfterBuildValidServer();    
        
        }
    }

    /// <summary>
    /// Baut ein neues BildCompponentPre wird bei BuildManager gerufen
    /// </summary>
    /// <param name="b"></param>
    public void BuildBuildComponentPre(ref NTS_BuildFenceInfoTotal nts)
    {
        Quaternion rotation = BuildingManager.GetRotationOfRotationType(nts.RotationType);

        for (int index = 0; index < nts.NTS_BuildFenceInfoSingles.Length; index++)
        {
            BuildFenceInfoSingle b = NTS_BuildFenceInfoTotal.ConvertToBuildFenceInfoSingleAtIndex(nts,index);

            Vector3 offSet = TF.GetTerrainBlockGlobalPosition(b.TerrainBlock) + b.OffSet;

            BuildComponentPreFence buildComponentPre = (BuildComponentPreFence)InstantiateBuildComponentPre((ItemBuildComponent)ItemDataBase.GetItemByID(nts.ItemID),
                                                                                                            b.TerrainBlock, 
                                                                                                            nts.RotationType, 
                                                                                                            nts.Priority);
            NTIdentityManager.CreateNTId_SC(ref buildComponentPre.NTIdentity, buildComponentPre, nts.OwnerID, ref nts.NTS_BuildFenceInfoSingles[index].NTIdentidyID);
            buildComponentPre.SetPreMaterial(AIPlayerManager.GetAIPlayer(nts.OwnerID));
            buildComponentPre.InitBuildComponentPreAfterDict();
            buildComponentPre.transform.position = offSet;
            buildComponentPre.BuildFenceInfoSingle = b;
            buildComponentPre.InitBuildComponentPreFence();

            // An instant fence build runs the same destruction and path checks as the furniture
            // overload. The built component's ID is not written back into the fence info.
            if (nts.IsInstantBuild)
            {
                BuildComponent buildComponent = MainManager.BuildingManager.BuildBuildComponentInstant(buildComponentPre,nts.TimeStamp);
                BuildStructureManager.CheckDestructionAfterBuild_INSTANTBUILD(buildComponent, nts.TimeStamp);
                NpcJobManager.CheckPathsAfterBuildValidServer();
            }
        }

        TerrainMeshChunkRecreator.ExecuteTerrainChunkRecreation();
        AIMapPointStructureManager.ExecuteUpdate();
    }

    /// <summary>
    /// Baut ein neues BildCompponentPre wird bei BuildManager gerufen
    /// </summary>
    /// <param name="b"></param>
    public void BuildBuildComponentPre(ref NTS_BuildPowerCableInfoTotal nts)
    {


        for (int index = 0; index < nts.NTS_BuildPowerCableInfosSingle.Length; index++)
        {
            BuildPowerCableInfoSingle b = NTS_BuildPowerCableInfoTotal.ConvertToBuildPowerCableInfoSingleAtIndex(nts,index);

            Vector3 offSet = TF.GetTerrainBlockGlobalPosition(b.TerrainBlock) + b.OffSet;
            BuildComponentPrePowerCable buildComponentPre = (BuildComponentPrePowerCable)InstantiateBuildComponentPre(BuildPowerManager.ItemBuildComponentPowerCable, 
                                                                                                                      b.TerrainBlock, 
                                                                                                                      BuildComponentBase.ROATATION_TYPE.DEG_0, 
                                                                                                                      nts.Priority);
            NTIdentityManager.CreateNTId_SC(ref buildComponentPre.NTIdentity, buildComponentPre, nts.OwnerID, ref nts.NTS_BuildPowerCableInfosSingle[index].NTIdentidyID);
            buildComponentPre.SetPreMaterial(AIPlayerManager.GetAIPlayer(nts.OwnerID));
            buildComponentPre.ResetHighLightMaterial();
            buildComponentPre.InitBuildComponentPreAfterDict();
            buildComponentPre.transform.position = offSet;
            buildComponentPre.BuildPowerCableInfoSingle = b;
            // The key is derived from BuildPowerCableInfoSingle, so the info must be assigned
            // before this line. A cable already registered on the same block and direction makes
            // Add throw, after the pre has been instantiated.
            BuildComponentsPrePowerCable.Add(BMF.GetPCKey(buildComponentPre.TerrainBlock, buildComponentPre.BuildPowerCableInfoSingle.DirectionType), buildComponentPre);
            buildComponentPre.InitBuildComponentPrePowerCable();

            // Instant cables skip the destruction check. Instead, the built cable's info is
            // recalculated, neighbouring cable meshes are rebuilt from it, and its mesh collider
            // is recreated, in that order.
            if (nts.IsInstantBuild)
            {
                BuildComponentPowerCable buildComponent = (BuildComponentPowerCable)MainManager.BuildingManager.BuildBuildComponentInstant(buildComponentPre,nts.TimeStamp);
                BMF.RecaluclateBuildPowerCableInfoSingle(ref buildComponent.BuildPowerCableInfoSingle, false);
                BMF.RecalculateNeighbourPowerCableMeshes(buildComponent.BuildPowerCableInfoSingle);
                BMF.RecreateMeshCollider(buildComponent.BuildPowerCableInfoSingle, buildComponent.MeshCollider, buildComponent.MeshFilterHighLight);
                NpcJobManager.CheckPathsAfterBuildValidServer();
            }

        }

        TerrainMeshChunkRecreator.ExecuteTerrainChunkRecreation();
        AIMapPointStructureManager.ExecuteUpdate();
    }


    /// <summary>
    /// Battlement batch: the pre is registered with BuildBattlementsManager before its
    /// BuildBattlementInfoSingle is assigned. It is then keyed in BuildComponentsPreBattlement by
    /// block and the info's rotation, and only after that initialised.
    /// </summary>
    public void BuildBuildComponentPre(ref NTS_BuildBattlementInfoTotal nts)
    {
        for (int index = 0; index < nts.NTS_BuildBattlementInfosSingle.Length;index++)
        {
            BuildBattlementInfoSingle b = NTS_BuildBattlementInfoTotal.ConvertToBuildBattlementInfoSingleAtIndex(nts, index);

            Vector3 offSet = TF.GetTerrainBlockGlobalPosition(b.TerrainBlock) + b.OffSet;

            BuildComponentPreBattlement buildComponentPre = (BuildComponentPreBattlement)InstantiateBuildComponentPre((ItemBuildComponent)ItemDataBase.GetItemByID(nts.ItemID),
                                                                                                                       b.TerrainBlock, 
                                                                                                                       nts.RotationType, 
                                                                                                                       nts.Priority);
            NTIdentityManager.CreateNTId_SC(ref buildComponentPre.NTIdentity, buildComponentPre, nts.OwnerID, ref nts.NTS_BuildBattlementInfosSingle[index].NTIdentidyID);
            buildComponentPre.SetPreMaterial(AIPlayerManager.GetAIPlayer(nts.OwnerID));
            buildComponentPre.InitBuildComponentPreAfterDict();

            MainManager.BuildingManager.BuildBattlementsManager.AddBlockEntry(buildComponentPre);

            buildComponentPre.transform.position = offSet;
            buildComponentPre.BuildBattlementInfoSingle = b;
            BuildComponentsPreBattlement.Add(BMF.GetBattlementsKey(buildComponentPre.TerrainBlock, buildComponentPre.BuildBattlementInfoSingle.RotationType), buildComponentPre);
            buildComponentPre.InitBuildComponentPreBattlement();

            if (nts.IsInstantBuild)
            {
                BuildComponent buildComponent = MainManager.BuildingManager.BuildBuildComponentInstant(buildComponentPre,nts.TimeStamp);
                BuildStructureManager.CheckDestructionAfterBuild_INSTANTBUILD(buildComponent, nts.TimeStamp);
                NpcJobManager.CheckPathsAfterBuildValidServer();
            }

        }

        TerrainMeshChunkRecreator.ExecuteTerrainChunkRecreation();
        AIMapPointStructureManager.ExecuteUpdate();
    }

    /// <summary>
    /// Baut ein neues BildCompponentPre wird bei BuildManager gerufen
    /// </summary>
    /// <param name="b"></param>
    public void BuildBuildComponentPre(ref NTS_BuildWallInfoTotal nts)
    {
        ItemBuildComponent item = (ItemBuildComponent)ItemDataBase.GetItemByID(nts.ItemID);


        for (int index = 0; index < nts.NTS_BuildWallInfosSingle.Length;index++)
        {
            BuildWallInfoSingle b = NTS_BuildWallInfoTotal.ConvertToBuildWallInfoSingleAtIndex(nts,index);

            Vector3 offSet = TF.GetTerrainBlockGlobalPosition(b.TerrainBlock) + nts.OffSet;

            BuildComponentPre buildComponentPre = InstantiateBuildComponentPre(item, 
                                                                               b.TerrainBlock, 
                                                                               nts.RotationType, 
                                                                               nts.Priority);

            NTIdentityManager.CreateNTId_SC(ref buildComponentPre.NTIdentity, buildComponentPre, nts.OwnerID, ref nts.NTS_BuildWallInfosSingle[index].NTIdentidyID);
            buildComponentPre.SetPreMaterial(AIPlayerManager.GetAIPlayer(nts.OwnerID));
            buildComponentPre.transform.position = offSet;
            
            buildComponentPre.InitBuildComponentPreAfterDict();

            if (buildComponentPre.GetType() == typeof(BuildComponentPreWall))
            {
                ((BuildComponentPreWall)buildComponentPre).BuildWallInfoSingle = b;
                ((BuildComponentPreWall)buildComponentPre).InitBuildComponentPreWall();
            }

            if (buildComponentPre.GetType() == typeof(BuildComponentPreWindowFrame))
            {
                ((BuildComponentPreWindowFrame)buildComponentPre).InitBuildComponentPreWindowFrame();
            }

            if (buildComponentPre.GetType() == typeof(BuildComponentPreDoorFrame))
            {
                ((BuildComponentPreDoorFrame)buildComponentPre).InitBuildComponentPreDoorFrame();
            }

            if (nts.IsInstantBuild)
            {
                BuildComponent buildComponent = MainManager.BuildingManager.BuildBuildComponentInstant(buildComponentPre,nts.TimeStamp);
                BuildStructureManager.CheckDestructionAfterBuild_INSTANTBUILD(buildComponent, nts.TimeStamp);
                NpcJobManager.CheckPathsAfterBuildValidServer();
            }
        }

        TerrainMeshChunkRecreator.ExecuteTerrainChunkRecreation();
        AIMapPointStructureManager.ExecuteUpdate();
    }


    /// <summary>
    /// Recreates a pre from save data with priority 0 at the saved block index and rotation. It is
    /// added to the type lists, but no identity is created here and neither keyed dictionary is
    /// filled.
    /// </summary>
    public BuildComponentPre LoadBuildComponentPre(ItemBuildComponent item, SaveBuildComponentPre save)
    {
        BuildComponentPre buildComponentPre = MainManager.BuildingManager.BuildPreManager.InstantiateBuildComponentPre(item,
                                                                                                                       TF.GetTerrainBlockAtIndex(save.TerrainBlockIndex), 
                                                                                                                       save.RotationType,
                                                                                                                       0);
        AddBuildComponentPreToList(buildComponentPre);
        return buildComponentPre;
    }


    /// <summary>
    /// Scant ein neues BuildComponentPre-Object ein
    /// </summary>
    /// <param name="terrainBlock"></param>
    /// <param name="rotationType"></param>
    /// <returns></returns>
    public BuildComponentPre InstantiateBuildComponentPre(ItemBuildComponent itemBuildComponent, TerrainBlock terrainBlock, BuildComponentBase.ROATATION_TYPE rotationType, int priority)
    {
        GameObject go = Instantiate(itemBuildComponent.PSIBuildGeneral.PrefabBuildComponentPre, transform);

        Vector3 offSet = TF.GetTerrainBlockGlobalPosition(terrainBlock) + itemBuildComponent.PSIBuildGeneral.OffSet;
        go.transform.position = offSet;
        go.transform.rotation = BuildingManager.GetRotationOfRotationType(rotationType);
        go.transform.SetParent(transform);

        BuildComponentPre buildComponent = go.GetComponent<BuildComponentPre>();
        buildComponent.ItemBuildComponent = itemBuildComponent;
        buildComponent.TerrainBlock = terrainBlock;
        buildComponent.RotationType = rotationType;
        buildComponent.BCMPriorityController.Priority = priority;
        buildComponent.InitBefore();
        buildComponent.Init();

        BuildComponentsPre.Add(buildComponent);
        // The bool result is ignored here. With a null TerrainBlock the pre still enters
        // BuildComponentsPre and the AI map, but gets no terrain block database entries.
        RecalculateBuildBuildComponentPre(buildComponent);
        AIMapManager.AddBuildComponentPre(buildComponent);

        return buildComponent;
    }


    /// <summary>
    /// Rückcalculieren des betreffenden Gebiets durch neu hinzufügen des Objekts
    /// </summary>
    /// <param name="buildComponentPre"></param>
    public static bool RecalculateBuildBuildComponentPre(BuildComponentPre buildComponentPre)
    {
        // A null block returns false before any fill, so the modified-block sets are left as they
        // were.
        if (buildComponentPre.TerrainBlock == null)
        {
            return false;
        }

        // Fills BuildingManager's modified-block sets for the item at this block and rotation,
        // lets InitBuildComponentPreAndDict copy them into the database, and clears them
        // afterwards.
        BuildingManager.FillInModifiedTerrainBlocks(buildComponentPre.ItemBuildComponent, buildComponentPre.TerrainBlock, buildComponentPre.RotationType);

        InitBuildComponentPreAndDict(buildComponentPre);

        BuildingManager.ClearModifiedTerrainBlocks();
        return true;
    }

    /// <summary>
    /// Every blocked block gets a database entry, is recorded as affected, and is flagged as
    /// blocked by a pre. Every connector block gets an entry, is recorded, and is marked with its
    /// connector type. These recorded blocks are what RemoveFromBuildComponentPreAndDict later
    /// walks.
    /// </summary>
    private static void InitBuildComponentPreAndDict(BuildComponentPre buildComponentPre)
    {
        foreach (TerrainBlock t in BuildingManager.ModifiedTerrainBlocksBlocked)
        {
            MainManager.TerrainBlockInfoDataBase.AddEntry(t, buildComponentPre);
            buildComponentPre.AddTerrainBlockAffected(t);
            MainManager.TerrainBlockInfoDataBase.SetIsBlockedByPreTerrainBlock(t, true);
        }

        foreach (TerrainBlockConnector t in BuildingManager.ModifiedTerrainBlocksConnector)
        {
            MainManager.TerrainBlockInfoDataBase.AddEntry(t.TerrainBlock, buildComponentPre);
            buildComponentPre.AddTerrainBlockAffected(t.TerrainBlock);
            MainManager.TerrainBlockInfoDataBase.SetIsConnectorTerrainBlock(t.TerrainBlock, t.ConnectorType);
        }

    }

    /// <summary>
    /// Lösche BuildComponentPre ohne es zu füllen
    /// </summary>
    /// <param name="buildComponentPre"></param>
    public void RemoveBuildComponentPre(BuildComponentPre buildComponentPre)
    {
        BuildComponentsPre.Remove(buildComponentPre);
    }

    /// <summary>
    /// Power cables and battlements also sit in BuildComponentsPre, so with the two dictionary
    /// loops each of them receives ResetTransparency twice per call.
    /// </summary>
    public void ResetTransparency()
    {
        foreach (BuildComponentPre buildComponentPre in BuildComponentsPre)
        {
            buildComponentPre.ResetTransparency();
        }

        foreach (KeyValuePair<string, BuildComponentPrePowerCable> k in BuildComponentsPrePowerCable)
        {
            k.Value.ResetTransparency();
        }

        foreach (KeyValuePair<string, BuildComponentPreBattlement> k in BuildComponentsPreBattlement)
        {
            k.Value.ResetTransparency();
        }
    }



    /// <summary>
    /// In priotity Pool eingeteilt
    /// </summary>
    /// <param name="position"></param>
    private void CreatedSortedBuildComponentList(Vector3 position, int ownerID, bool isCheckNTCoop)
    {
        buildComponentsPreSorted.Clear();
        TDistanceSearch.Clear();

        foreach (BuildComponentPre buildComponentPre in BuildComponentsPre)
        {
            //Wenn Player;DARF nur von NTCoop aufm Server ausgereichnet werden
            //else part - für AI reserved teilen nicht aus
            if (isCheckNTCoop)
            {
                if (!NTCoop.IsShared(NTCoop.SHARE_TYPE.BUILDING, buildComponentPre.NTIdentity.OwnerID, ownerID))
                {
                    continue;
                }

                if (buildComponentPre.IsLocked())
                {
                    continue;
                }
            }
            else if (buildComponentPre.NTIdentity.OwnerID != ownerID || buildComponentPre.IsLocked())
            {
                continue;
            }

            // Search priority: 10 by default, 0 for construction floors, 1 for construction walls.
            // The wall check comes second, so a type matching both ends with 1.
            int priority = 10;

            if (buildComponentPre as BuildComponentPreConstructionFloor)
            {
                priority = 0;
            }

            if (buildComponentPre as BuildComponentPreConstructionWall)
            {
                priority = 1;
            }

            TDistanceSearch.AddBCSearch(buildComponentPre, buildComponentPre.TerrainBlock.TerrainBlockIndex, priority);
        }


        TDistanceSearch.SearchSL(position, TDistanceSearch.MODE.SEARCH3D_WITHHEIGHT, false);

        foreach (TDistanceMember tdm in TDistanceSearch.TDistanceMembers)
        {
            buildComponentsPreSorted.Add((BuildComponentPre)tdm.ReferencedObject);
        }
    }

    /// <summary>
    /// Same distance sort, but for material delivery. Only pres owned by ownerID are considered,
    /// and those locked, locked at all slots or ready for build are left out. The shared
    /// buildComponentsPreSorted list is returned.
    /// </summary>
    private List<BuildComponentPre> CreatedSortedBuildComponentListForTransport(Vector3 position, int ownerID)
    {
        buildComponentsPreSorted.Clear();
        TDistanceSearch.Clear();

        foreach (BuildComponentPre buildComponentPre in BuildComponentsPre)
        {
            //special - stop npcs from taking materials from components that are full or last build slot before build (prevent oscilations)
            if (buildComponentPre.NTIdentity.OwnerID != ownerID ||
                buildComponentPre.IsLocked() ||
                buildComponentPre.BCIB.IsLockedAtAllSlots() ||
                buildComponentPre.IsReadyForBuild())
            {
                continue;
            }

            int priority = 10;

            if (buildComponentPre as BuildComponentPreConstructionFloor)
            {
                priority = 0;
            }

            if (buildComponentPre as BuildComponentPreConstructionWall)
            {
                priority = 1;
            }

            TDistanceSearch.AddBCSearch(buildComponentPre, buildComponentPre.TerrainBlock.TerrainBlockIndex, priority);
        }


        TDistanceSearch.SearchSL(position, TDistanceSearch.MODE.SEARCH3D_WITHHEIGHT, false);

        foreach (TDistanceMember tdm in TDistanceSearch.TDistanceMembers)
        {
            buildComponentsPreSorted.Add((BuildComponentPre)tdm.ReferencedObject);
        }

        return buildComponentsPreSorted;
    }

    /// <summary>
    /// Replace jobs from TerrainJobManager are filtered like pres for transport. Jobs whose
    /// BuildComponent is null are skipped as well, which is needed because its TerrainBlock is read
    /// when the job is added to the search. All jobs get priority 10.
    /// </summary>
    private static List<TerrainJobReplaceBuildComponent> CreatedSortedTerrainJobsReplaceForTransport(Vector3 position, int ownerID)
    {
        terrainJobsSorted.Clear();
        TDistanceSearch.Clear();

        foreach (KeyValuePair<int, TerrainJobReplaceBuildComponent> kv in TerrainJobManager.TerrainJobsReplaceBuildComponent)
        {
            TerrainJobReplaceBuildComponent terrainJobReplaceBuildComponent = kv.Value;

            //special - stop npcs from taking materials from components that are full or last build slot before build (prevent oscilations)
            if (terrainJobReplaceBuildComponent.NTIdentity.OwnerID != ownerID ||
                terrainJobReplaceBuildComponent.IsLocked() ||
                terrainJobReplaceBuildComponent.BCIB.IsLockedAtAllSlots() ||
                terrainJobReplaceBuildComponent.IsReadyForBuild() ||
                terrainJobReplaceBuildComponent.BuildComponent == null)
            {
                continue;
            }

            int priority = 10;

            TDistanceSearch.AddBCSearch(terrainJobReplaceBuildComponent, terrainJobReplaceBuildComponent.BuildComponent.TerrainBlock.TerrainBlockIndex, priority);
        }


        TDistanceSearch.SearchSL(position, TDistanceSearch.MODE.SEARCH3D_WITHHEIGHT, false);

        foreach (TDistanceMember tdm in TDistanceSearch.TDistanceMembers)
        {
            terrainJobsSorted.Add((TerrainJobReplaceBuildComponent)tdm.ReferencedObject);
        }

        return terrainJobsSorted;
    }

    /// <summary>
    /// Gestartet von NpcJobManager
    /// NPC Sucht nach voll modullierte Bausphase objekten
    /// </summary>
    /// <param name="terrainBlockStart"></param>
    /// <param name="tpnl"></param>
    public List<BuildComponentPre> TryCreateForNpcJobBuildBuildComponentPre(TerrainBlock terrainBlockStart, int ownerID, bool isCheckNTCoop)
    {
        // The search starts from the middle position of terrainBlockStart. The returned list is
        // the shared field, valid until the next sort.
        CreatedSortedBuildComponentList(TF.GetTerrainBlockGlobalMiddlePosition(terrainBlockStart), ownerID, isCheckNTCoop);

        return buildComponentsPreSorted;
    }

    /// <summary>
    /// Gestartet vom viewManager
    /// </summary>
    /// <param name="terrainBlockStart"></param>
    /// <param name="tpnl"></param>
    public bool TryCreateForNpcJobTransportItemToBuildComponentPre(TerrainBlock terrainBlockStart, 
                                                                   uint tpnl, 
                                                                   ref ItemContainerCollector itemContainerCollector, 
                                                                   ref BuildComponentsPreNpcTargets buildComponentsPreNpcTargets, 
                                                                   ref float endRotation, 
                                                                   int ownerID,
                                                                   List<BuildComponentPre> bPres = null)
    {
        
            // Plans one delivery trip. The first candidate with a reachable target and an
            // available collector fixes the item. Later candidates add targets needing that item
            // until the collected amount no longer covers the need or NPCJOB_MAX_BUILDCOMPONENTS
            // is reached. Example: collector holds 12, first need 5 (RemoveCount set to 5), second
            // 4 (need 9), third 6 (need 15). The fourth candidate sees 12 < 15, so the collector
            // is reduced to 12 and the plan returns.
            usedBuildPreItemUnits.Clear();
            usedItems.Clear();

            invalidTerrainNavLevels.Clear();

            bool isSingle = true;
            int needCount = 0;
            int removeCount = 0;


            List<BuildComponentPre> bPresLocal;

            // A caller-supplied list is used as given. It has not passed the transport filter,
            // which is why the loop repeats the locked-at-all-slots and ready-for-build test.
            if(bPres == null)
            {
                 bPresLocal = CreatedSortedBuildComponentListForTransport(TF.GetTerrainBlockGlobalMiddlePosition(terrainBlockStart), ownerID);
            }
            else
            {
                bPresLocal = bPres;
            }

            int counterMax = -1;

            foreach (BuildComponentPre buildComponentPre in bPresLocal)
            {
                //check buildComponentPre slot spotchecks and make sure all enough 
                //remember npc tjobs process from least to most taken
                if (buildComponentPre.BCIB.IsLockedAtAllSlots() || buildComponentPre.IsReadyForBuild())
                {
                    continue;
                }

                counterMax++;
                usedBuildPreItemUnits.Clear();
                buildComponentPre.BCIB.CreateRequiredItemUnits(ref usedBuildPreItemUnits);

                //first find
                if (isSingle)
                {
                    // Finds the first required unit whose item is not already known to be
                    // unobtainable, that has a reachable target from terrainBlockStart, and for
                    // which a collector limited to the item's MaxPerSlot exists. Only one unit per
                    // candidate is taken, because of the break.
                    for (int counter = 0; counter < usedBuildPreItemUnits.Count; counter++)
                    {
                        //check if we already searching for an item and skip later items if so
                        //per BuildComponentPre only one type of Item
                        if (usedItems.Contains(usedBuildPreItemUnits[counter].ItemUnit.Item))
                        {
                            continue;
                        }

                        //find possible valid terrainblock begin
                        TerrainBlock terrainBlockTargetTransport = buildComponentPre.GetValidTerrainBlockForNpcBuild(terrainBlockStart, tpnl, ref endRotation, null, invalidTerrainNavLevels);

                        //check no terrainblock targets for this item in this queue build.
                        if (terrainBlockTargetTransport == null)
                        {
                            continue;
                        }

                        //carry container
                        itemContainerCollector = MainManager.ItemContainerManager.TryCreateItemContainerCollectorForItem(terrainBlockStart, 
                                                                                                                         tpnl,
                                                                                                                         usedBuildPreItemUnits[counter].ItemUnit.Item,
                                                                                                                         ownerID,
                                                                                                                         false,
                                                                                                                         ItemContainerManager.ICValidFunctionAll, 
                                                                                                                         usedBuildPreItemUnits[counter].ItemUnit.Item.PSIResource.MaxPerSlot,
                                                                                                                         false);

                        if (itemContainerCollector == null)
                        {
                            //Important - if one is invalid no need to process the other buildcomponentpres - make invalid and skip
                            usedItems.Add(usedBuildPreItemUnits[counter].ItemUnit.Item);
                            continue;
                        }
                        //counter part
                        needCount = usedBuildPreItemUnits[counter].ItemUnit.Count;
                        removeCount = itemContainerCollector.RemoveCount;
                        // RemoveCount becomes min(available, needed). For example, 12 available
                        // and 5 needed gives 5, and 3 available and 5 needed gives 3.
                        itemContainerCollector.RemoveCount = ((removeCount < needCount) ? removeCount : needCount);





                        isSingle = false;
                        buildComponentsPreNpcTargets = new BuildComponentsPreNpcTargets();
                        buildComponentsPreNpcTargets.AddBuildComponentPre(buildComponentPre, terrainBlockTargetTransport, usedBuildPreItemUnits[counter].SlotIndex);
                        break;
                    }
                }
                //additional check with other bcpres if need more
                else
                {
                    // The test runs at the start of each later candidate. The last target added
                    // can therefore push needCount past removeCount, and the final reduction caps
                    // the amount at removeCount.
                    if (removeCount < needCount || buildComponentsPreNpcTargets.BCMultiInfos.Count >= Settings.NPCJOB_MAX_BUILDCOMPONENTS)
                    {
                        //reduce to count - cut off from later items that can not be satisfied
                        itemContainerCollector.ReduceToCount(removeCount, ((removeCount < needCount) ? removeCount : needCount));
                        RecalculateBuildComponentsPreNpcTargets(buildComponentsPreNpcTargets);
                        return true;
                    }

                    // Every unit of this candidate needing the collector's item becomes a target.
                    // The search starts from the last target block, so the route chains from
                    // target to target. One candidate can add several slots, and needCount grows
                    // by each unit's count.
                    for (int counter = 0; counter < usedBuildPreItemUnits.Count; counter++)
                    {
                        //find require that has the item required
                        //dont bother changing this get as its miizmatch to the rest
                        if (usedBuildPreItemUnits[counter].ItemUnit.Item != itemContainerCollector.Item)
                        {
                            continue;
                        }

                        TerrainBlock terrainBlockTargetTransport = buildComponentPre.GetValidTerrainBlockForNpcBuild(buildComponentsPreNpcTargets.GetLastTerrainBlock(), tpnl, ref endRotation, null, invalidTerrainNavLevels);

                        if (terrainBlockTargetTransport == null)
                        {
                            continue;
                        }

                        needCount += usedBuildPreItemUnits[counter].ItemUnit.Count;
                        buildComponentsPreNpcTargets.AddBuildComponentPre(buildComponentPre, terrainBlockTargetTransport, usedBuildPreItemUnits[counter].SlotIndex);



                    }
                }


            }

            //if job transport target is usable
            if (!isSingle)
            {
                // After the loop ends with a chosen item, the collector is reduced as in the early
                // return and the targets are merged. Without any usable candidate, false is
                // returned and the ref parameters keep whatever earlier failed lookups left in
                // them.
                itemContainerCollector.ReduceToCount(removeCount, ((removeCount < needCount) ? removeCount : needCount));
                RecalculateBuildComponentsPreNpcTargets(buildComponentsPreNpcTargets);
             }
             else
            {
                return false;
            }
        

        

        return true;
    }

    //begins from 0 to end - so targetlist always in front
    private static void RecalculateBuildComponentsPreNpcTargets(BuildComponentsPreNpcTargets bcpnt)
    {
        // Merges targets in list order. A later target on the same block always merges into the
        // earlier one. A later target on another block merges only when the earlier structure is a
        // foundation, roof or wall pre of the same item and its block is in the list
        // TF.GetTerrainBlocksInYRadiusBorder returns for the earlier target with 1. Example:
        // targets [A, B, A] become [A, B], and the first entry then holds two pres.
        int combineDir = 0;
        int combineLater = 0;

        for (int index = 0; index < bcpnt.TerrainBlocksTarget.Count; index++)
        {

            BuildComponentsPreNpcTargets.BCMultiInfo bmi0 = bcpnt.BCMultiInfos[index];

            BuildComponentPre bStructure = bmi0.BuildComponentsPre[0];

            //Only do ones that are multitashable
            //List 0 position is outside

            List<TerrainBlock> f = TF.GetTerrainBlocksInYRadiusBorder(bcpnt.TerrainBlocksTarget[index], 1);


            // After a merge, the entry at innerindex is removed and the following ones shift down,
            // so innerindex is stepped back to avoid skipping one. Later entries have never been
            // merge targets at this point, so only their first pre and slot index are moved.
            for (int innerindex = index + 1; innerindex < bcpnt.TerrainBlocksTarget.Count; innerindex++)
            {

                BuildComponentsPreNpcTargets.BCMultiInfo bmi1 = bcpnt.BCMultiInfos[innerindex];


                //combine into current one if the same
                if (bcpnt.TerrainBlocksTarget[index] == bcpnt.TerrainBlocksTarget[innerindex])
                {
                    Combine(bcpnt, bmi0, bmi1, innerindex);
                    innerindex -= 1;
                    combineDir += 1;
                }
                else //Extra - Also combine the next ones with same structure and add to list
                {
                    if (!(bStructure is BuildComponentPreFoundation ||
                          bStructure is BuildComponentPreRoof ||
                          bStructure is BuildComponentPreWall))
                    {
                        continue;
                    }

                    if (bStructure.ItemBuildComponent != bmi1.BuildComponentsPre[0].ItemBuildComponent)
                    {
                        continue;
                    }

                    foreach (TerrainBlock g in f)
                    {
                        if (g == bcpnt.TerrainBlocksTarget[innerindex])
                        {
                            Combine(bcpnt, bmi0, bmi1, innerindex);
                            innerindex -= 1;
                            combineLater += 1;

                            break;
                        }
                    }



                }
            }
        }

        if (combineLater != 0 || combineDir != 0)
        {
            Log.Writeln("COMBINEDX - Direct: " + combineDir + " | Later: " + combineLater);
        }

    }

    /// <summary>
    /// Appends the later entry's first pre and slot index to the earlier entry, then removes the
    /// later entry from both parallel lists at the same index, keeping TerrainBlocksTarget and
    /// BCMultiInfos aligned.
    /// </summary>
    private static void Combine(BuildComponentsPreNpcTargets bcpnt, BuildComponentsPreNpcTargets.BCMultiInfo bmi0, BuildComponentsPreNpcTargets.BCMultiInfo bmi1, int index)
    {
        bmi0.BuildComponentsPre.Add(bmi1.BuildComponentsPre[0]);
        bmi0.SlotIndices.Add(bmi1.SlotIndices[0]);
        bcpnt.TerrainBlocksTarget.RemoveAt(index);
        bcpnt.BCMultiInfos.RemoveAt(index);
    }

    /// <summary>
    /// Gestartet vom viewManager
    /// </summary>
    /// <param name="terrainBlockStart"></param>
    /// <param name="tpnl"></param>
    public bool TryCreateForNpcJobTransportItemToTerrainJobsReplace(TerrainBlock terrainBlockStart, 
                                                                    uint tpnl, 
                                                                    ref ItemContainerCollector itemContainerCollector, 
                                                                    ref BuildComponentsPreNpcTargets buildComponentsPreNpcTargets, 
                                                                    ref float endRotation, 
                                                                    int ownerID,
                                                                    List<TerrainJobReplaceBuildComponent> tjs = null)
    {

        // Same planning algorithm as TryCreateForNpcJobTransportItemToBuildComponentPre, applied
        // to replace terrain jobs. Targets are searched through each job's BuildComponent, and the
        // targets object is marked as REPLACE so that it holds terrain jobs instead of pres.
        usedBuildPreItemUnits.Clear();
        usedItems.Clear();

        invalidTerrainNavLevels.Clear();

        bool isSingle = true;
        int needCount = 0;
        int removeCount = 0;


        List<TerrainJobReplaceBuildComponent> bPresLocal;

        if (tjs == null)
        {
            bPresLocal = CreatedSortedTerrainJobsReplaceForTransport(TF.GetTerrainBlockGlobalMiddlePosition(terrainBlockStart), ownerID);
        }
        else
        {
            bPresLocal = tjs;
        }

        int counterMax = -1;

        foreach (TerrainJobReplaceBuildComponent terrainJobReplaceBuildComponent in bPresLocal)
        {
            //check buildComponentPre slot spotchecks and make sure all enough 
            //remember npc tjobs process from least to most taken
            if (terrainJobReplaceBuildComponent.BCIB.IsLockedAtAllSlots() || terrainJobReplaceBuildComponent.IsReadyForBuild())
            {
                continue;
            }

            counterMax++;
            usedBuildPreItemUnits.Clear();
            terrainJobReplaceBuildComponent.BCIB.CreateRequiredItemUnits(ref usedBuildPreItemUnits);

            //first find
            if (isSingle)
            {
                for (int counter = 0; counter < usedBuildPreItemUnits.Count; counter++)
                {
                    //check if we already searching for an item and skip later items if so
                    //per BuildComponentPre only one type of Item
                    if (usedItems.Contains(usedBuildPreItemUnits[counter].ItemUnit.Item))
                    {
                        continue;
                    }

                    //find possible valid terrainblock begin
                    TerrainBlock terrainBlockTargetTransport = terrainJobReplaceBuildComponent.BuildComponent.GetValidTerrainBlockForNpcBuild(terrainBlockStart, tpnl, ref endRotation, null, invalidTerrainNavLevels);

                    //check no terrainblock targets for this item in this queue build.
                    if (terrainBlockTargetTransport == null)
                    {
                        continue;
                    }

                    //carry container
                    itemContainerCollector = MainManager.ItemContainerManager.TryCreateItemContainerCollectorForItem(terrainBlockStart,
                                                                                                                     tpnl,
                                                                                                                     usedBuildPreItemUnits[counter].ItemUnit.Item,
                                                                                                                     ownerID,
                                                                                                                     false,
                                                                                                                     ItemContainerManager.ICValidFunctionAll,
                                                                                                                     usedBuildPreItemUnits[counter].ItemUnit.Item.PSIResource.MaxPerSlot,
                                                                                                                     false);

                    if (itemContainerCollector == null)
                    {
                        //Important - if one is invalid no need to process the other buildcomponentpres - make invalid and skip
                        usedItems.Add(usedBuildPreItemUnits[counter].ItemUnit.Item);
                        continue;
                    }
                    //counter part
                    needCount = usedBuildPreItemUnits[counter].ItemUnit.Count;
                    removeCount = itemContainerCollector.RemoveCount;
                    itemContainerCollector.RemoveCount = ((removeCount < needCount) ? removeCount : needCount);





                    isSingle = false;
                    buildComponentsPreNpcTargets = new BuildComponentsPreNpcTargets();
                    buildComponentsPreNpcTargets.Type = BuildComponentsPreNpcTargets.TYPE.REPLACE;
                    buildComponentsPreNpcTargets.AddTerrainJobReplace(terrainJobReplaceBuildComponent, terrainBlockTargetTransport, usedBuildPreItemUnits[counter].SlotIndex);
                    break;
                }
            }
            //additional check with other bcpres if need more
            else
            {
                // Same stop rule as for pres: a shortfall of collected items against the
                // accumulated need, or the target cap, ends the plan with the collector reduced to
                // min(removeCount, needCount).
                if (removeCount < needCount || buildComponentsPreNpcTargets.BCMultiInfos.Count >= Settings.NPCJOB_MAX_BUILDCOMPONENTS)
                {
                    //reduce to count - cut off from later items that can not be satisfied
                    itemContainerCollector.ReduceToCount(removeCount, ((removeCount < needCount) ? removeCount : needCount));
                    RecalculateTerrainJobsRaplaceNpcTargets(buildComponentsPreNpcTargets);
                    return true;
                }

                for (int counter = 0; counter < usedBuildPreItemUnits.Count; counter++)
                {
                    //find require that has the item required
                    //dont bother changing this get as its miizmatch to the rest
                    if (usedBuildPreItemUnits[counter].ItemUnit.Item != itemContainerCollector.Item)
                    {
                        continue;
                    }

                    TerrainBlock terrainBlockTargetTransport = terrainJobReplaceBuildComponent.BuildComponent.GetValidTerrainBlockForNpcBuild(buildComponentsPreNpcTargets.GetLastTerrainBlock(), tpnl, ref endRotation, null, invalidTerrainNavLevels);

                    if (terrainBlockTargetTransport == null)
                    {
                        continue;
                    }

                    needCount += usedBuildPreItemUnits[counter].ItemUnit.Count;
                    buildComponentsPreNpcTargets.AddTerrainJobReplace(terrainJobReplaceBuildComponent, terrainBlockTargetTransport, usedBuildPreItemUnits[counter].SlotIndex);



                }
            }


        }

        //if job transport target is usable
        if (!isSingle)
        {
            itemContainerCollector.ReduceToCount(removeCount, ((removeCount < needCount) ? removeCount : needCount));
            RecalculateTerrainJobsRaplaceNpcTargets(buildComponentsPreNpcTargets);
        }
        else
        {
            return false;
        }




        return true;
    }

    //begins from 0 to end - so targetlist always in front
    private static void RecalculateTerrainJobsRaplaceNpcTargets(BuildComponentsPreNpcTargets bcpnt)
    {
        // Merges replace-job targets like RecalculateBuildComponentsPreNpcTargets. The neighbour
        // merge tests the existing built component for foundation, roof or wall, and compares
        // ItemBuildComponentReplace rather than the pre's item.
        int combineDir = 0;
        int combineLater = 0;

        for (int index = 0; index < bcpnt.TerrainBlocksTarget.Count; index++)
        {

            BuildComponentsPreNpcTargets.BCMultiInfo bmi0 = bcpnt.BCMultiInfos[index];

            TerrainJobReplaceBuildComponent replaceTerrainJob = bmi0.TerrainJobs[0];

            //Only do ones that are multitashable
            //List 0 position is outside

            List<TerrainBlock> f = TF.GetTerrainBlocksInYRadiusBorder(bcpnt.TerrainBlocksTarget[index], 1);


            for (int innerindex = index + 1; innerindex < bcpnt.TerrainBlocksTarget.Count; innerindex++)
            {

                BuildComponentsPreNpcTargets.BCMultiInfo bmi1 = bcpnt.BCMultiInfos[innerindex];


                //combine into current one if the same
                if (bcpnt.TerrainBlocksTarget[index] == bcpnt.TerrainBlocksTarget[innerindex])
                {
                    CombineTerrainJobReplace(bcpnt, bmi0, bmi1, innerindex);
                    innerindex -= 1;
                    combineDir += 1;
                }
                else //Extra - Also combine the next ones with same structure and add to list
                {
                    if (!(replaceTerrainJob.BuildComponent is BuildComponentFoundation ||
                          replaceTerrainJob.BuildComponent is BuildComponentRoof ||
                          replaceTerrainJob.BuildComponent is BuildComponentWall))
                    {
                        continue;
                    }

                    if (replaceTerrainJob.ItemBuildComponentReplace != bmi1.TerrainJobs[0].ItemBuildComponentReplace)
                    {
                        continue;
                    }

                    foreach (TerrainBlock g in f)
                    {
                        if (g == bcpnt.TerrainBlocksTarget[innerindex])
                        {
                            CombineTerrainJobReplace(bcpnt, bmi0, bmi1, innerindex);
                            innerindex -= 1;
                            combineLater += 1;

                            break;
                        }
                    }



                }
            }
        }

        if (combineLater != 0 || combineDir != 0)
        {
            Log.Writeln("COMBINEDX TJ - Direct: " + combineDir + " | Later: " + combineLater);
        }

    }

    /// <summary>
    /// Moves the later entry's first terrain job and slot index into the earlier entry and removes
    /// the later entry from both parallel lists at the same index.
    /// </summary>
    private static void CombineTerrainJobReplace(BuildComponentsPreNpcTargets bcpnt, BuildComponentsPreNpcTargets.BCMultiInfo bmi0, BuildComponentsPreNpcTargets.BCMultiInfo bmi1, int index)
    {
        bmi0.TerrainJobs.Add(bmi1.TerrainJobs[0]);
        bmi0.SlotIndices.Add(bmi1.SlotIndices[0]);
        bcpnt.TerrainBlocksTarget.RemoveAt(index);
        bcpnt.BCMultiInfos.RemoveAt(index);
    }


    /// <summary>
    /// Resets Color of all Furniture to original
    /// </summary>
    public void ResetAllBuildComponentsPreColors(int ownerID)
    {
        // Reapplies the pre material of ownerID's AI player to that owner's pres only. It then
        // stops any mesh re-creation coroutine still running from an earlier call and starts a new
        // one, keeping its handle in CoroutinePre.
        AIPlayer aiPlayer = AIPlayerManager.GetAIPlayer(ownerID);
        foreach (BuildComponentPre buildComponentPre in BuildComponentsPre)
        {
            if(buildComponentPre.NTIdentity.OwnerID == ownerID)
                buildComponentPre.SetPreMaterial(aiPlayer);
        }

        if (CoroutinePre != null)
        {
            StopCoroutine(CoroutinePre);
        }
        CoroutinePre = StartCoroutine(MainManager.BuildingManager.BuildMeshManager.ReCreateAllPreMeshes());
    }
}
