/*
 * Keeps a grid of construction zone tiles keyed by terrain block, plus wall tiles that join a
 * floor tile to the tile two blocks above the wall. For each tile it works out a support depth: a
 * base tile gives its base depth, the value drops by one per step of GetDepth, and -1 means
 * unsupported. Adding or removing floors, walls or terrain starts a wave that revalidates every
 * tile reachable within range, pushes support upward through walls and, on removal, collects the
 * components that lost support. Placement requests are checked in repeated passes against this
 * grid, and chunk meshes are rebuilt from tiles grouped by TerrainChunk3Y.
 */
using UnityEngine;
using UnityEngine.Networking;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;


public partial class BuildConstructionManager : MonoBehaviour
{
    [SerializeField]
    public MeshPlanesInfoZoneTile MeshPlanesInfoZoneTile;
    /// <summary>
    /// Vertical offset given to every tile this class creates, helper tiles included; the static
    /// constructor sets it once.
    /// </summary>
    static Vector3 CONSTRUCTIONZONETILE_OFFSET;
    static BuildConstructionManager()
    {
        CONSTRUCTIONZONETILE_OFFSET = new Vector3(0f, 0.68f, 0f);
    }
    // The tile being checked in the current build pass; Null() when none.
    BuildConstructionInfoSingle BuildConstructionInfoSingleBuild = BuildConstructionInfoSingle.Null();
    /// <summary>
    /// Wall candidate in the current wall pass. It is Null() during floor and roof passes, so
    /// AddListBuild ignores wall connectors then.
    /// </summary>
    BuildWallInfoSingle BuildWallInfoSingleBuild = BuildWallInfoSingle.Null();
    [SerializeField]
    public Material MaterialConstructionZone;

    /// <summary>
    /// Temporary tiles built around floor candidates that sit on active ground during a floor or
    /// roof check. CheckConstructionInfosRoof clears this map at its start and at its end, and
    /// these tiles are never put into the live grid or into chunks.
    /// </summary>
    public Dictionary<TerrainBlock, ConstructionZoneTile> ConstructionZoneTilesDictHelper = new Dictionary<TerrainBlock, ConstructionZoneTile>();
    /// <summary>
    /// Live tile grid. Every tile here is also in its chunk's RoofZoneTilesDict, because
    /// AddConstructionZoneTile and RemoveConstructionZoneTile always update both together.
    /// </summary>
    public Dictionary<TerrainBlock, ConstructionZoneTile> ConstructionZoneTilesDict = new Dictionary<TerrainBlock, ConstructionZoneTile>();
    /// <summary>
    /// Wall tiles keyed by the wall's own terrain block. Each one links ConstructionZoneTileBottom,
    /// the block below the wall, and ConstructionZoneTileTop, two blocks above it.
    /// </summary>
    public Dictionary<TerrainBlock, ConstructionWallTile> ConstructionWallTilesDict = new Dictionary<TerrainBlock, ConstructionWallTile>();

    public Dictionary<TerrainChunk3Y, ConstructionZoneTileChunk> ConstructionZoneTileChunksDict = new Dictionary<TerrainChunk3Y, ConstructionZoneTileChunk>();
    /// <summary>
    /// Chunks touched by AddConstructionZoneTiles or RemoveConstructionZoneTiles since the last
    /// RebuildAffectedMeshes, each listed once.
    /// </summary>
    List<TerrainChunk3Y> constructionZoneTileChunksToUpdate = new List<TerrainChunk3Y>();

    /// <summary>
    /// Groups the saved components by layer for LoadConstructions. It is emptied and refilled on
    /// each load.
    /// </summary>
    LoadRebuilder LR = new LoadRebuilder();

    /// <summary>
    /// Scratch state for the revalidation waves. cZTFound1 is the queue of seed tiles and grows as
    /// walls push support upward. cZTFound0 holds the tiles affected by the current seed.
    /// cZTFoundHash0 keeps a tile from being collected for more than one seed in the same wave.
    /// </summary>
    List<ConstructionZoneTile> cZTFound0 = new List<ConstructionZoneTile>();
    List<ConstructionZoneTile> cZTFound1 = new List<ConstructionZoneTile>();
    /// <summary>
    /// Components whose support fell to -1 during the current removal. RemoveBuildComponent and
    /// RemoveTerrainBlock copy them into the caller's list.
    /// </summary>
    List<BuildComponentBase> buildComponentsDestroyed = new List<BuildComponentBase>();
    /// <summary>
    /// Upper tile of a wall that was just removed. RemoveWall sets it, and
    /// RecalcualteRemoveFullConstructionZoneTilePre reads and clears it, so it must be set right
    /// before that call.
    /// </summary>
    ConstructionZoneTile cZTWallTOP = null;
    /// <summary>
    /// Best support found for a placement candidate by ICZCalculateValidBuild. Callers reset it to
    /// -1 before the search; if it is still -1 afterwards, no supporting base was reached.
    /// </summary>
    int buildDepth;
    /// <summary>
    /// Owner that a side neighbour must match in AddListBuild. It is set at the start of each floor
    /// or roof check.
    /// </summary>
    int buildOwnerID;
    HashSet<ConstructionZoneTile> cZTFoundHash0 = new HashSet<ConstructionZoneTile>();

    /// <summary>
    /// Breadth-first queue and per-step neighbour buffer of the connector search, the Func overload
    /// of IterateConstructionZoneTiles.
    /// </summary>
    List<ConstructionZoneTile> cZTIterate = new List<ConstructionZoneTile>();
    List<ConstructionZoneTile> cZTIterateFound = new List<ConstructionZoneTile>();

    /// <summary>
    /// Buffers of the range walk, the depth overload. cZTAdd collects visited tiles and cZTRemove
    /// those left with no zone depth. cZTSo is the walk queue, and cZTFound is the neighbour buffer
    /// that AddList fills.
    /// </summary>
    List<ConstructionZoneTile> cZTAdd = new List<ConstructionZoneTile>();
    List<ConstructionZoneTile> cZTRemove = new List<ConstructionZoneTile>();
    List<ConstructionZoneTile> cZTSo = new List<ConstructionZoneTile>();
    List<ConstructionZoneTile> cZTFound = new List<ConstructionZoneTile>();

    /// <summary>
    /// Positions in the request list of the entries accepted by the last
    /// CheckConstructionInfosRoof. They are copied out as NTIdentityIdIndices.
    /// </summary>
    List<byte> indices = new List<byte>();

    /// <summary>
    /// Prepares the plane info that RebuildMeshes and RebuildAffectedMeshes pass to the mesh
    /// creator.
    /// </summary>
    public void Init()
    {
        MeshPlanesInfoZoneTile.Init();
    }

    /// <summary>
    /// Drops all tiles, wall tiles and pending chunk updates. Each chunk destroys its own content
    /// before the chunk map is cleared. The single yield lets a caller run this as a coroutine
    /// step.
    /// </summary>
    public IEnumerator DestroyAll()
    {
        ConstructionZoneTilesDict.Clear();
        ConstructionWallTilesDict.Clear();
        constructionZoneTileChunksToUpdate.Clear();
        foreach (KeyValuePair<TerrainChunk3Y, ConstructionZoneTileChunk> kvp in ConstructionZoneTileChunksDict)
        {
            kvp.Value.DestroyAll();
        }
        ConstructionZoneTileChunksDict.Clear();
        yield return null;
    }

    /// <summary>
    /// Rebuilds the grid from saved components one layer at a time, lowest first. LR groups floors,
    /// foundations, roofs and chimneys as floors, and walls and window frames as walls, keyed by y;
    /// walls use the y of the block below them. Lower layers must finish first: a wall's validated
    /// bottom tile sets the base depth of the tile two blocks up, and the next layer's floors
    /// depend on that.
    /// </summary>
    public IEnumerator LoadConstructions()
    {
        LR.DestroyAll();
        foreach (BuildComponentPre b in MainManager.BuildingManager.BuildPreManager.BuildComponentsPre)
        {
            if (b is BuildComponentPreConstructionFloor)
                LR.AddFloor(b);
            if (b is BuildComponentPreConstructionWall)
                LR.AddWall(b);
        }
        foreach (BuildComponentFoundation b in MainManager.BuildingManager.BuildComponentsFoundation)
        {
            LR.AddFloor(b);
        }
        foreach (BuildComponentRoof b in MainManager.BuildingManager.BuildComponentsRoof)
        {
            LR.AddFloor(b);
        }
        foreach (BuildComponentChimney b in MainManager.BuildingManager.BuildComponentsChimney)
        {
            LR.AddFloor(b);
        }
        foreach (BuildComponentWall b in MainManager.BuildingManager.BuildComponentsWall)
        {
            LR.AddWall(b);
        }
        foreach (BuildComponentWindowFrame b in MainManager.BuildingManager.BuildComponentsWindowFrame)
        {
            LR.AddWall(b);
        }
        // Scans y indices 0 to 46 and skips any index with no entry. The label divides by 3, so y
        // 2 and y 5 show as layers 0 and 1.
        for (int i = 0; i < 47; i++)
        {
            LoadRebuilder.LoadReBuilderEntry lRE = LR.GetLoadReBuilderEntry(i);
            if (lRE == null)
            {
                continue;
            }
            MainManager.UIManager.UILoadingScreenPanelScript.UpdateTextt("Load Constructions... [layer: " + i / 3 + "]", 1f);
            yield return null;
            Log.Writeln("Recalucltate at layer: " + i);
            yield return null;
            yield return MainManager.UIManager.UILoadingScreenPanelScript.CheckBackGroundChange();
            TLoadCheck tLoadCheck = new TLoadCheck(lRE.Floors.Count + lRE.Floors.Count + lRE.Walls.Count);
            // Step one creates a tile for each floor and attaches its component. A foundation gets
            // the full range as its base depth. Through the depth overload with addTile true, it
            // also creates every tile within range, so the zone overlay exists around it.
            foreach (BuildComponentBase build in lRE.Floors)
            {
                ConstructionZoneTile c = TryAddConstructionZoneTile(build.TerrainBlock, true);
                if (build is BuildComponentPreConstructionFloor)
                {
                    c.BuildComponentPreConstructionFloor = (BuildComponentPreConstructionFloor)build;
                    if (build is BuildComponentPreFoundation && ((BuildComponentPreFoundation)build).IsFoundation)
                    {
                        c.IsFoundation = true;
                        c.ConstructionBASEDepthPre = Settings.CONSTRUCTION_RANGE_DEPTH;
                        IterateConstructionZoneTiles(c, Settings.CONSTRUCTION_RANGE_DEPTH, true, AddConstructionZoneTileFunc);
                    }
                }
                // A built foundation sets ConstructionBASEDepth as well, so it counts in both the
                // planned (Pre) and the existing searches. The planned foundation above sets only
                // the Pre depth.
                if (build is BuildComponentConstructionFloor)
                {
                    c.BuildComponentConstructionFloor = (BuildComponentConstructionFloor)build;
                    if (build is BuildComponentFoundation && ((BuildComponentFoundation)build).IsFoundation)
                    {
                        c.IsFoundation = true;
                        c.ConstructionBASEDepthPre = Settings.CONSTRUCTION_RANGE_DEPTH;
                        c.ConstructionBASEDepth = Settings.CONSTRUCTION_RANGE_DEPTH;
                        IterateConstructionZoneTiles(c, Settings.CONSTRUCTION_RANGE_DEPTH, true, AddConstructionZoneTileFunc);
                    }
                }
                if (tLoadCheck.Check())
                    yield return null;
            }
            yield return null;

            // Step two runs once every floor tile of this layer exists, so each tile can find all
            // its neighbours when it searches for support.
            foreach (BuildComponentBase build in lRE.Floors)
            {
                CheckConstructionTileValid(GetConstructionZoneTileOfDict(build.TerrainBlock));
                CheckConstructionTileValidWall(GetConstructionZoneTileOfDict(build.TerrainBlock));
                if (tLoadCheck.Check())
                    yield return null;
            }
            yield return null;
            // Step three links each wall to its bottom tile (the block below) and its top tile
            // (two blocks above), creating either tile if needed. For example, a wall at y 3 links
            // the tiles at y 2 and y 5.
            foreach (BuildComponentBase build in lRE.Walls)
            {
                ConstructionWallTile cW = TryAddConstructionWallTile(build.TerrainBlock, true);
                ConstructionZoneTile cBottom = TryAddConstructionZoneTile(TF.TerrainBlockBottomBlock(build.TerrainBlock), true);
                ConstructionZoneTile cTop = TryAddConstructionZoneTile(TF.TerrainBlockTopBlock(TF.TerrainBlockTopBlock(build.TerrainBlock)), true);
                cBottom.ConstructionWallTileTop = cW;
                cW.ConstructionZoneTileBottom = cBottom;
                cTop.ConstructionWallTileBottom = cW;
                cW.ConstructionZoneTileTop = cTop;
                if (build is BuildComponentConstructionWall)
                {
                    cW.BuildComponentConstructionWall = (BuildComponentConstructionWall)build;
                }
                else
                {
                    cW.BuildComponentPreConstructionWall = (BuildComponentPreConstructionWall)build;
                }
            }
            yield return null;
            // Step four runs with all links in place. It revalidates both ends and runs the add
            // wave, which copies the wall's support into the top tile's base depth and spreads it
            // to the tiles around it.
            foreach (BuildComponentBase build in lRE.Walls)
            {
                ConstructionZoneTile cBottom = TryAddConstructionZoneTile(TF.TerrainBlockBottomBlock(build.TerrainBlock), true);
                ConstructionZoneTile cTop = TryAddConstructionZoneTile(TF.TerrainBlockTopBlock(TF.TerrainBlockTopBlock(build.TerrainBlock)), true);
                CheckConstructionTileValid(cBottom);
                RecalcualteAddConstructionZoneTile(cBottom);
                CheckConstructionTileValid(cTop);
                RecalcualteAddConstructionZoneTile(cTop);
                if (tLoadCheck.Check())
                    yield return null;
            }
        }
        // After loading, every chunk is rebuilt, not only those in
        // constructionZoneTileChunksToUpdate.
        RebuildMeshes();
        yield return null;
    }

    /// <summary>
    /// A chunk is shown only when the global display flag is on and its own transparent mode shows
    /// roofs.
    /// </summary>
    public void ResetTransparency()
    {
        foreach (KeyValuePair<TerrainChunk3Y, ConstructionZoneTileChunk> kvp in ConstructionZoneTileChunksDict)
        {
            BUILD_TRANSPARENT_MODE buildTransparentMode = TransparentLayerManager.GetBuildTransparentMode(kvp.Key);
            kvp.Value.SetVisible(TransparentLayerManager.IsRoofVisible(buildTransparentMode) && Settings.IS_SHOW_CONSTRUCTIONSYSTEM);
        }
    }

    /// <summary>
    /// Toggles the display flag, reapplies chunk visibility and refreshes the top action panel.
    /// </summary>
    public void ResetHighLighted()
    {
        Settings.IS_SHOW_CONSTRUCTIONSYSTEM = !Settings.IS_SHOW_CONSTRUCTIONSYSTEM;
        ResetTransparency();
        MainManager.UIManager.UITopMainPanelScript.UITopActionsPanelScript.ResetFromTransparentMode();
    }

    /// <summary>
    /// Turns the display off whatever its current state, then reapplies visibility.
    /// </summary>
    public void SetHighLighted(bool isHighLighted)
    {
        Settings.IS_SHOW_CONSTRUCTIONSYSTEM = false;
        ResetTransparency();
    }

    /// <summary>
    /// Any mode other than OFF switches to OFF, and OFF switches to HOUSE.
    /// </summary>
    public void ResetNpcAssign()
    {
        Settings.NPCASSIGN_MODE = Settings.NPCASSIGN_MODE == Settings.NPCASSIGNMODE.OFF ? Settings.NPCASSIGNMODE.HOUSE : Settings.NPCASSIGNMODE.OFF;
        MainManager.UIManager.UITopMainPanelScript.UITopActionsPanelScript.ResetFromTransparentMode();
    }

    /// <summary>
    /// Checks whether the existing tile at terrainBlock has built-floor support, without leaving
    /// any change behind. With no tile the result is false, and a foundation is always stable. The
    /// existing-support search only raises ConstructionBCDepth through Mathf.Max, so a tile that
    /// already has support stays true. The saved value is written back afterwards.
    /// </summary>
    public bool CheckIfConstructionFloorWouldBeStable(TerrainBlock terrainBlock)
    {
        ConstructionZoneTile cZT = TryAddConstructionZoneTile(terrainBlock, false);
        if (cZT == null)
        {
            return false;
        }
        if (cZT.IsFoundation)
        {
            return true;
        }
        int constructionBCDepth = cZT.ConstructionBCDepth;
        IterateConstructionZoneTiles(cZT, AddListExist, ICZCalculateValidExist, 1);
        bool result = cZT.ConstructionBCDepth != -1;
        cZT.ConstructionBCDepth = constructionBCDepth;
        return result;
    }

    /// <summary>
    /// Needs a wall tile that is already registered. The result is true only when the tile below
    /// has existing support and holds a built floor, not just a planned one.
    /// </summary>
    public bool CheckIfConstructionWallWouldBeStable(TerrainBlock terrainBlock)
    {
        ConstructionWallTile cZT = TryAddConstructionWallTile(terrainBlock, false);
        if (cZT == null)
        {
            return false;
        }
        if (cZT.ConstructionZoneTileBottom.ConstructionBCDepth != -1 && cZT.ConstructionZoneTileBottom.BuildComponentConstructionFloor != null)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Sends a new component to the floor path or the wall path. The as-casts are tested for truth,
    /// so a component of any other type takes neither branch.
    /// </summary>
    public void AddBuildComponent(BuildComponentBase buildComponentBase)
    {
        if (buildComponentBase as BuildComponentConstructionFloor || buildComponentBase as BuildComponentPreConstructionFloor)
        {
            AddConstructionZoneTile(buildComponentBase);
        }
        if (buildComponentBase as BuildComponentConstructionWall || buildComponentBase as BuildComponentPreConstructionWall)
        {
            AddWall(buildComponentBase);
        }
    }

    /// <summary>
    /// Precondition: the tile below the wall must already be in ConstructionZoneTilesDict, because
    /// it is looked up without being created; the top tile is created if missing. Both ends are
    /// linked before the recalculations so the add wave can push the wall's support into cTop. A
    /// built wall clears any planned wall reference, so the tile holds one or the other.
    /// </summary>
    void AddWall(BuildComponentBase buildComponentBase)
    {
        ConstructionWallTile cW = TryAddConstructionWallTile(buildComponentBase.TerrainBlock, true);
        ConstructionZoneTile cBottom = GetConstructionZoneTileOfDict(TF.TerrainBlockBottomBlock(buildComponentBase.TerrainBlock));
        ConstructionZoneTile cTop = TryAddConstructionZoneTile(TF.TerrainBlockTopBlock(TF.TerrainBlockTopBlock(buildComponentBase.TerrainBlock)), true);
        cBottom.ConstructionWallTileTop = cW;
        cW.ConstructionZoneTileBottom = cBottom;
        cTop.ConstructionWallTileBottom = cW;
        cW.ConstructionZoneTileTop = cTop;
        if (buildComponentBase as BuildComponentConstructionWall)
        {
            cW.BuildComponentPreConstructionWall = null;
            cW.BuildComponentConstructionWall = (BuildComponentConstructionWall)buildComponentBase;
        }
        else
        {
            cW.BuildComponentPreConstructionWall = (BuildComponentPreConstructionWall)buildComponentBase;
        }
        // The bottom tile's wave also revalidates cTop, through ResetWallTopAdd and by queueing
        // cTop as a further seed.
        RecalcualteAddConstructionZoneTile(cTop);
        RecalcualteAddConstructionZoneTile(cBottom);
    }

    /// <summary>
    /// Creates or reuses the tile and records the component. A built floor replaces any planned
    /// one. A foundation becomes a base with the full range as its depth: a built one sets both the
    /// planned and existing values, a planned one only the planned value. The add wave then spreads
    /// the new support.
    /// </summary>
    void AddConstructionZoneTile(BuildComponentBase buildComponentBase)
    {
        ConstructionZoneTile c = TryAddConstructionZoneTile(buildComponentBase.TerrainBlock, true);
        if (buildComponentBase is BuildComponentConstructionFloor)
        {
            c.IsFoundation = (buildComponentBase as BuildComponentFoundation && ((BuildComponentFoundation)buildComponentBase).IsFoundation);
            c.BuildComponentPreConstructionFloor = null;
            c.BuildComponentConstructionFloor = (BuildComponentConstructionFloor)buildComponentBase;
            if (c.IsFoundation)
            {
                c.ConstructionBASEDepth = Settings.CONSTRUCTION_RANGE_DEPTH;
                c.ConstructionBASEDepthPre = Settings.CONSTRUCTION_RANGE_DEPTH;
            }
        }
        if (buildComponentBase is BuildComponentPreConstructionFloor)
        {
            c.IsFoundation = (buildComponentBase is BuildComponentPreFoundation && ((BuildComponentPreFoundation)buildComponentBase).IsFoundation);
            c.BuildComponentPreConstructionFloor = (BuildComponentPreConstructionFloor)buildComponentBase;
            if (c.IsFoundation)
            {
                c.ConstructionBASEDepthPre = Settings.CONSTRUCTION_RANGE_DEPTH;
            }
        }
        RecalcualteAddConstructionZoneTile(c);
    }

    /// <summary>
    /// Revalidates c's floor and wall depths first, so the wave starts from current values for its
    /// seed.
    /// </summary>
    void RecalcualteAddConstructionZoneTile(ConstructionZoneTile c)
    {
        CheckConstructionTileValid(c);
        CheckConstructionTileValidWall(c);
        RecalcualteAddFullConstructionZoneTilePre(c);
    }

    /// <summary>
    /// Add wave. Each seed expands the zone overlay, then collects every tile reachable through
    /// floors or walls within range (ICZGetAllAffectedHashSet) and revalidates it. A collected tile
    /// that carries a wall passes its wall depth to the tile above as base depth and queues that
    /// tile as a new seed, so support climbs floor by floor. The loop ends when the queue runs out
    /// or tIL.Passed() returns true.
    /// </summary>
    void RecalcualteAddFullConstructionZoneTilePre(ConstructionZoneTile c)
    {
        cZTFound1.Clear();
        cZTFound1.Add(c);
        TIterLock tIL = new TIterLock(150);
        // Cleared once per wave, not per seed, so a tile collected for one seed is not collected
        // again for a later one.
        cZTFoundHash0.Clear();
        for (int i = 0; i < cZTFound1.Count; i++)
        {
            ConstructionZoneTile cF = cZTFound1[i];
            cZTFound0.Clear();
            cZTFound0.Add(cF);
            AddConstructionZoneTiles(cF);
            IterateConstructionZoneTiles(cF, AddListAllPre, ICZGetAllAffectedHashSet, 0);
            foreach (ConstructionZoneTile part in cZTFound0)
            {
                int constructionBCDepthPre = part.ConstructionBCDepthPre;
                int constructionBCDepth = part.ConstructionBCDepth;
                CheckConstructionTileValid(part);
                CheckConstructionTileValidWall(part);
                if (part.ConstructionWallTileTop != null)
                {
                    ResetWallTopAdd(part.ConstructionWallTileTop);
                    cZTFound1.Add(part.ConstructionWallTileTop.ConstructionZoneTileTop);
                }
            }
            if (tIL.Passed())
            {
                break;
            }
        }
    }

    /// <summary>
    /// Clears the collector and sends the component to floor or wall removal. Then it appends every
    /// component that lost support to listDestroyed, including walls that were detached along the
    /// way.
    /// </summary>
    public void RemoveBuildComponent(BuildComponentBase buildComponentBase, List<BuildComponentBase> listDestroyed)
    {
        buildComponentsDestroyed.Clear();
        if (buildComponentBase as BuildComponentConstructionFloor || buildComponentBase as BuildComponentPreConstructionFloor)
        {
            RemoveConstructionZoneTile(buildComponentBase);
        }
        if (buildComponentBase as BuildComponentConstructionWall || buildComponentBase as BuildComponentPreConstructionWall)
        {
            RemoveWall(buildComponentBase);
        }
        foreach (BuildComponentBase part in buildComponentsDestroyed)
        {
            listDestroyed.Add(part);
        }
    }

    /// <summary>
    /// A missing wall tile is logged and ignored. Detaching the wall drops the top tile's base
    /// depths and the bottom tile's wall depths to -1. The top tile goes into cZTWallTOP so the
    /// removal wave starts from both ends.
    /// </summary>
    void RemoveWall(BuildComponentBase buildComponentBase)
    {
        ConstructionWallTile cW = TryAddConstructionWallTile(buildComponentBase.TerrainBlock, false);
        if (cW == null)
        {
            Log.Writeln("ConstructionWall Already destroyed");
            return;
        }
        DestroyConstructionWallObject(cW);
        cW.ConstructionZoneTileTop.ConstructionBASEDepthPre = -1;
        cW.ConstructionZoneTileTop.ConstructionBASEDepth = -1;
        cW.ConstructionZoneTileBottom.ConstructionBCWallDepthPre = -1;
        cW.ConstructionZoneTileBottom.ConstructionBCWallDepth = -1;

        cZTWallTOP = cW.ConstructionZoneTileTop;
        RecalcualteRemoveConstructionZoneTilePre(cW.ConstructionZoneTileBottom);
    }

    /// <summary>
    /// Copies the wall support of the tile below into the base depth of the tile above, for both
    /// planned and existing values. When the bottom value is -1, the top tile stops being a base.
    /// </summary>
    void ResetWallTopAdd(ConstructionWallTile c)
    {
        if (c == null)
        {
            return;
        }
        c.ConstructionZoneTileTop.ConstructionBASEDepthPre = c.ConstructionZoneTileBottom.ConstructionBCWallDepthPre;
        c.ConstructionZoneTileTop.ConstructionBASEDepth = c.ConstructionZoneTileBottom.ConstructionBCWallDepth;
    }

    /// <summary>
    /// Ignores a tile that holds no floor. Only a foundation gave the tile its own base depth, so
    /// only then are the base depths reset to -1. Any other tile keeps the base depth it may have
    /// from a wall below it.
    /// </summary>
    void RemoveConstructionZoneTile(BuildComponentBase buildComponentBase)
    {
        ConstructionZoneTile cZT = TryAddConstructionZoneTile(buildComponentBase.TerrainBlock, false);
        if (cZT == null || cZT.BuildComponentConstructionFloor == null && cZT.BuildComponentPreConstructionFloor == null)
        {
            Log.Writeln("ConstructionFloor Already destroyed");
            return;
        }
        cZT.BuildComponentPreConstructionFloor = null;
        cZT.BuildComponentConstructionFloor = null;
        if (cZT.IsFoundation)
        {
            cZT.ConstructionBASEDepthPre = -1;
            cZT.ConstructionBASEDepth = -1;
        }
        cZT.IsFoundation = false;
        RecalcualteRemoveConstructionZoneTilePre(cZT);
    }

    /// <summary>
    /// Revalidates the seed and strips its unsupported components before running the wave.
    /// </summary>
    void RecalcualteRemoveConstructionZoneTilePre(ConstructionZoneTile c)
    {
        CheckConstructionTileValid(c);
        CheckDestroyConstructionZoneObject(c);
        RecalcualteRemoveFullConstructionZoneTilePre(c);
    }

    /// <summary>
    /// Removal wave, shaped like the add wave. Each seed's affected tiles are revalidated,
    /// components left at -1 go to buildComponentsDestroyed, and CheckWallAdd carries the new wall
    /// support upward and queues the tile above. RemoveConstructionZoneTiles then shrinks the
    /// overlay around the seed. Tiles left with no zone depth are deleted by the
    /// ConstructionZoneTile overload of RemoveConstructionZoneTile, not the component one.
    /// </summary>
    void RecalcualteRemoveFullConstructionZoneTilePre(ConstructionZoneTile c)
    {
        cZTFound1.Clear();
        cZTFound1.Add(c);
        if (cZTWallTOP != null)
        {
            cZTFound1.Add(cZTWallTOP);
            cZTWallTOP = null;
        }
        TIterLock tIL = new TIterLock(150);
        cZTFoundHash0.Clear();
        for (int i = 0; i < cZTFound1.Count; i++)
        {
            ConstructionZoneTile cF = cZTFound1[i];
            cZTFound0.Clear();
            cZTFound0.Add(cF);
            IterateConstructionZoneTiles(cF, AddListAllPre, ICZGetAllAffectedHashSet, 0);
            foreach (ConstructionZoneTile part in cZTFound0)
            {
                CheckConstructionTileValid(part);
                CheckDestroyConstructionZoneObject(part);
                CheckWallAdd(part);
            }
            RemoveConstructionZoneTiles(cF);
            foreach (ConstructionZoneTile cRemove in cZTRemove)
            {
                RemoveConstructionZoneTile(cRemove);
            }
            if (tIL.Passed())
            {
                break;
            }
        }
    }

    /// <summary>
    /// Revalidates c's wall support, hands it to the tile above and queues that tile. If either
    /// wall depth ended at -1, the wall above c is checked for destruction.
    /// </summary>
    void CheckWallAdd(ConstructionZoneTile c)
    {
        CheckConstructionTileValidWall(c);
        if (c.ConstructionWallTileTop != null)
        {
            ResetWallTopAdd(c.ConstructionWallTileTop);
            cZTFound1.Add(c.ConstructionWallTileTop.ConstructionZoneTileTop);
        }
        if (c.ConstructionWallTileTop != null)
        {
            if (c.ConstructionBCWallDepth == -1 || c.ConstructionBCWallDepthPre == -1)
            {
                CheckDestroyConstructionWallObject(c.ConstructionWallTileTop);
            }
        }
    }

    /// <summary>
    /// A planned floor is dropped when its planned support is -1, and a built floor when its
    /// existing support is -1. Each dropped floor is added to the collector and detached from the
    /// tile.
    /// </summary>
    void CheckDestroyConstructionZoneObject(ConstructionZoneTile c)
    {
        if (c.BuildComponentPreConstructionFloor != null)
        {
            if (c.ConstructionBCDepthPre == -1)
            {
                buildComponentsDestroyed.Add(c.BuildComponentPreConstructionFloor);
                c.BuildComponentPreConstructionFloor = null;
            }
        }
        if (c.BuildComponentConstructionFloor != null)
        {
            if (c.ConstructionBCDepth == -1)
            {
                buildComponentsDestroyed.Add(c.BuildComponentConstructionFloor);
                c.BuildComponentConstructionFloor = null;
            }
        }
    }

    /// <summary>
    /// Destroys the wall when the tile below lost the matching wall support: existing support for a
    /// built wall, planned support for a planned one.
    /// </summary>
    void CheckDestroyConstructionWallObject(ConstructionWallTile c)
    {
        if (c == null)
        {
            return;
        }
        if (c.BuildComponentConstructionWall != null)
        {
            if (c.ConstructionZoneTileBottom.ConstructionBCWallDepth == -1)
            {
                DestroyConstructionWallObject(c);
                c.BuildComponentConstructionWall = null;
            }
        }
        if (c.BuildComponentPreConstructionWall != null)
        {
            if (c.ConstructionZoneTileBottom.ConstructionBCWallDepthPre == -1)
            {
                DestroyConstructionWallObject(c);
                c.BuildComponentConstructionWall = null;
            }
        }
    }

    /// <summary>
    /// Unlinks the wall from both tiles and collects any components it held. The wall tile itself
    /// stays in ConstructionWallTilesDict.
    /// </summary>
    void DestroyConstructionWallObject(ConstructionWallTile c)
    {
        c.ConstructionZoneTileTop.ConstructionWallTileBottom = null;
        c.ConstructionZoneTileBottom.ConstructionWallTileTop = null;
        if (c.BuildComponentPreConstructionWall != null)
        {
            buildComponentsDestroyed.Add(c.BuildComponentPreConstructionWall);
        }
        if (c.BuildComponentConstructionWall != null)
        {
            buildComponentsDestroyed.Add(c.BuildComponentConstructionWall);
        }
        c.BuildComponentPreConstructionWall = null;
        c.BuildComponentConstructionWall = null;

    }

    /// <summary>
    /// Recomputes c's support. The tile starts from its own base depths; the existing wall value is
    /// copied only when IsBaseWall2 holds. A tile with no floor is unsupported on all four values.
    /// Two connector searches then raise the values from bases within range: the Pre search over
    /// planned and built floors, and the existing search over built floors only. A built floor with
    /// no existing support also loses its planned support.
    /// </summary>
    void CheckConstructionTileValid(ConstructionZoneTile c)
    {
        c.ConstructionBCDepthPre = c.ConstructionBASEDepthPre;
        c.ConstructionBCDepth = c.ConstructionBASEDepth;
        c.ConstructionBCWallDepthPre = c.ConstructionBASEDepthPre;
        if (c.IsBaseWall2())
            c.ConstructionBCWallDepth = c.ConstructionBASEDepth;
        if (c.BuildComponentPreConstructionFloor == null && c.BuildComponentConstructionFloor == null)
        {
            c.ConstructionBCDepthPre = -1;
            c.ConstructionBCDepth = -1;
            c.ConstructionBCWallDepthPre = -1;
            c.ConstructionBCWallDepth = -1;
            return;
        }
        // Worked example with a range of 4: a base of 4 two steps away gives 4 − 2 = 2. A base of
        // 3 one step away also gives 2, so the maximum stays 2.
        IterateConstructionZoneTiles(c, AddListPre, ICZCalculateValidPre, 1);
        IterateConstructionZoneTiles(c, AddListExist, ICZCalculateValidExist, 1);
        if (c.BuildComponentConstructionFloor != null && c.ConstructionBCDepth == -1)
        {
            c.ConstructionBCDepthPre = -1;
        }
    }

    /// <summary>
    /// If a wall tile sits on top but holds no component, the tile has no wall support. Otherwise
    /// the searches walk to neighbours that carry a wall (planned or built for Pre, built only for
    /// existing) and take the best base within range. A built wall with no existing support also
    /// loses its planned support.
    /// </summary>
    void CheckConstructionTileValidWall(ConstructionZoneTile c)
    {
        if (c.ConstructionWallTileTop != null && c.ConstructionWallTileTop.BuildComponentConstructionWall == null && c.ConstructionWallTileTop.BuildComponentPreConstructionWall == null)
        {
            c.ConstructionBCWallDepthPre = -1;
            c.ConstructionBCWallDepth = -1;
            return;
        }
        IterateConstructionZoneTiles(c, AddListPreWall, ICZCalculateValidPreWall, 1);
        IterateConstructionZoneTiles(c, AddListExistWall, ICZCalculateValidExistWall, 1);
        if (c.ConstructionWallTileTop != null && c.ConstructionWallTileTop.BuildComponentConstructionWall != null && c.ConstructionBCWallDepth == -1)
        {
            c.ConstructionBCWallDepthPre = -1;
        }
    }

    /// <summary>
    /// Runs when the terrain block is removed. The tile stops being a foundation and a base, and
    /// the removal wave collects whatever loses support. With no tile, nothing happens and
    /// listDestroyed is left unchanged.
    /// </summary>
    public void RemoveTerrainBlock(TerrainBlock terrainBlock, List<BuildComponentBase> listDestroyed)
    {
        buildComponentsDestroyed.Clear();
        ConstructionZoneTile cZT = TryAddConstructionZoneTile(terrainBlock, false);
        if (cZT == null)
        {
            return;
        }
        cZT.IsFoundation = false;
        cZT.ConstructionBASEDepthPre = -1;
        cZT.ConstructionBASEDepth = -1;
        RecalcualteRemoveConstructionZoneTilePre(cZT);
        foreach (BuildComponentBase part in buildComponentsDestroyed)
        {
            listDestroyed.Add(part);
        }
    }

    /// <summary>
    /// Connector search, breadth-first from c. actionAdd fills cZTIterateFound with c0's linked
    /// neighbours, and actionCheck decides whether to enter each unvisited one. The ICZ checks also
    /// accumulate depths and refuse tiles beyond range, which stops the walk there. type 1 turns on
    /// connector matching in actionAdd. The walk continues while tSD.IsValid(8) holds. Scratch
    /// lists and IsMarkedSearch are shared, so these searches cannot be nested.
    /// </summary>
    void IterateConstructionZoneTiles(ConstructionZoneTile c, Action<ConstructionZoneTile, bool> actionAdd, Func<ConstructionZoneTile, ConstructionZoneTile, ConstructionZoneTile, bool> actionCheck, int type)
    {
        cZTIterate.Clear();
        cZTIterate.Add(c);
        c.IsMarkedSearch = true;
        TSearchDepth tSD = new TSearchDepth(1);
        for (int i = 0; i < cZTIterate.Count && tSD.IsValid(8); i++)
        {
            ConstructionZoneTile c0 = cZTIterate[i];
            cZTIterateFound.Clear();
            actionAdd(c0, type == 1);
            foreach (ConstructionZoneTile cZT in cZTIterateFound)
            {
                // actionCheck receives the origin c, so the ICZ checks measure distance from the
                // start tile, not from the tile the step came from.
                if (cZT.IsMarkedSearch || !actionCheck(c, c0, cZT))
                {
                    continue;
                }
                cZT.IsMarkedSearch = true;
                cZTIterate.Add(cZT);
            }
            tSD.Iterate(i, cZTIterate.Count);
        }
        // Unmarks every queued tile so the next search starts clean. Neighbours that were refused
        // were never marked.
        foreach (ConstructionZoneTile cZT in cZTIterate)
        {
            cZT.IsMarkedSearch = false;
        }
    }

    /// <summary>
    /// Neighbour finder used while validating a placement candidate. It first adds floor links as
    /// AddListPre does, then looks at the four side tiles, in the live grid or else among helper
    /// tiles. A side tile owned by buildOwnerID is linked when an already accepted candidate there
    /// (BMF.BUILD_CONSTRUCTION_INFOS) faces back toward this tile, or when the candidate being
    /// checked faces that side. A wall candidate links every side its wall connector faces, with no
    /// owner test.
    /// </summary>
    void AddListBuild(ConstructionZoneTile c, bool searchConnectors)
    {
        AddListPre(c, searchConnectors);
        ConstructionZoneTile cZTF = TryAddConstructionZoneTile(TF.TerrainBlockFrontBlock(c.TerrainBlock), false);
        ConstructionZoneTile cZTR = TryAddConstructionZoneTile(TF.TerrainBlockRightBlock(c.TerrainBlock), false);
        ConstructionZoneTile cZTB = TryAddConstructionZoneTile(TF.TerrainBlockBackBlock(c.TerrainBlock), false);
        ConstructionZoneTile cZTL = TryAddConstructionZoneTile(TF.TerrainBlockLeftBlock(c.TerrainBlock), false);
        if (cZTF == null)
        {
            cZTF = TryGetContructionZoneTileHelper(TF.TerrainBlockFrontBlock(c.TerrainBlock));
        }
        if (cZTR == null)
        {
            cZTR = TryGetContructionZoneTileHelper(TF.TerrainBlockRightBlock(c.TerrainBlock));
        }
        if (cZTB == null)
        {
            cZTB = TryGetContructionZoneTileHelper(TF.TerrainBlockBackBlock(c.TerrainBlock));
        }
        if (cZTL == null)
        {
            cZTL = TryGetContructionZoneTileHelper(TF.TerrainBlockLeftBlock(c.TerrainBlock));
        }

        // The front neighbour must face back (its B side), while the candidate faces front (F).
        // The other three sides pair R with L and B with F in the same way.
        if (cZTF != null && cZTF.CheckOwner(buildOwnerID))
        {
            bool connected = false;
            if (BMF.BUILD_CONSTRUCTION_INFOS.ContainsKey(cZTF.TerrainBlock))
            {
                BuildConstructionInfoSingle bctF = BMF.BUILD_CONSTRUCTION_INFOS[cZTF.TerrainBlock];
                connected = bctF.RoofTileSideConnectorInfo.IsGlobalConnectedB();
            }
            if (!connected && !BuildConstructionInfoSingleBuild.IsNull)
            {
                connected = BuildConstructionInfoSingleBuild.RoofTileSideConnectorInfo.IsGlobalConnectedF();
            }
            if (connected)
            {
                cZTIterateFound.Add(cZTF);
            }
        }

        if (cZTR != null && cZTR.CheckOwner(buildOwnerID))
        {
            bool connected = false;
            if (BMF.BUILD_CONSTRUCTION_INFOS.ContainsKey(cZTR.TerrainBlock))
            {
                BuildConstructionInfoSingle bctF = BMF.BUILD_CONSTRUCTION_INFOS[cZTR.TerrainBlock];
                connected = bctF.RoofTileSideConnectorInfo.IsGlobalConnectedL();
            }
            if (!connected && !BuildConstructionInfoSingleBuild.IsNull)
            {
                connected = BuildConstructionInfoSingleBuild.RoofTileSideConnectorInfo.IsGlobalConnectedR();
            }
            if (connected)
            {
                cZTIterateFound.Add(cZTR);
            }
        }

        if (cZTB != null && cZTB.CheckOwner(buildOwnerID))
        {
            bool connected = false;
            if (BMF.BUILD_CONSTRUCTION_INFOS.ContainsKey(cZTB.TerrainBlock))
            {
                BuildConstructionInfoSingle bctF = BMF.BUILD_CONSTRUCTION_INFOS[cZTB.TerrainBlock];
                connected = bctF.RoofTileSideConnectorInfo.IsGlobalConnectedF();
            }
            if (!connected && !BuildConstructionInfoSingleBuild.IsNull)
            {
                connected = BuildConstructionInfoSingleBuild.RoofTileSideConnectorInfo.IsGlobalConnectedB();
            }
            if (connected)
            {
                cZTIterateFound.Add(cZTB);
            }
        }

        if (cZTL != null && cZTL.CheckOwner(buildOwnerID))
        {
            bool connected = false;
            if (BMF.BUILD_CONSTRUCTION_INFOS.ContainsKey(cZTL.TerrainBlock))
            {
                BuildConstructionInfoSingle bctF = BMF.BUILD_CONSTRUCTION_INFOS[cZTL.TerrainBlock];
                connected = bctF.RoofTileSideConnectorInfo.IsGlobalConnectedR();
            }
            if (!connected && !BuildConstructionInfoSingleBuild.IsNull)
            {
                connected = BuildConstructionInfoSingleBuild.RoofTileSideConnectorInfo.IsGlobalConnectedL();
            }
            if (connected)
            {
                cZTIterateFound.Add(cZTL);
            }
        }

        if (cZTF != null && !BuildWallInfoSingleBuild.IsNull && BuildWallInfoSingleBuild.WallConnectorInfo.IsGlobalConnectedF())
        {
            cZTIterateFound.Add(cZTF);
        }
        if (cZTR != null && !BuildWallInfoSingleBuild.IsNull && BuildWallInfoSingleBuild.WallConnectorInfo.IsGlobalConnectedR())
        {
            cZTIterateFound.Add(cZTR);
        }
        if (cZTB != null && !BuildWallInfoSingleBuild.IsNull && BuildWallInfoSingleBuild.WallConnectorInfo.IsGlobalConnectedB())
        {
            cZTIterateFound.Add(cZTB);
        }
        if (cZTL != null && !BuildWallInfoSingleBuild.IsNull && BuildWallInfoSingleBuild.WallConnectorInfo.IsGlobalConnectedL())
        {
            cZTIterateFound.Add(cZTL);
        }
    }

    /// <summary>
    /// Gathers side neighbours for the affected-tile search. With connectors, a neighbour counts
    /// when its floor (planned or built) faces back toward this tile. Without connectors, as the
    /// waves call it, any neighbour carrying a floor or a wall counts.
    /// </summary>
    void AddListAllPre(ConstructionZoneTile c, bool searchConnectors)
    {
        ConstructionZoneTile cZTF = TryAddConstructionZoneTile(TF.TerrainBlockFrontBlock(c.TerrainBlock), false);
        ConstructionZoneTile cZTR = TryAddConstructionZoneTile(TF.TerrainBlockRightBlock(c.TerrainBlock), false);
        ConstructionZoneTile cZTB = TryAddConstructionZoneTile(TF.TerrainBlockBackBlock(c.TerrainBlock), false);
        ConstructionZoneTile cZTL = TryAddConstructionZoneTile(TF.TerrainBlockLeftBlock(c.TerrainBlock), false);
        if (searchConnectors)
        {
            if (cZTF != null && CheckAddFloorB(cZTF, true))
            {
                cZTIterateFound.Add(cZTF);
            }
            if (cZTR != null && CheckAddFloorL(cZTR, true))
            {
                cZTIterateFound.Add(cZTR);
            }
            if (cZTB != null && CheckAddFloorF(cZTB, true))
            {
                cZTIterateFound.Add(cZTB);
            }
            if (cZTL != null && CheckAddFloorR(cZTL, true))
            {
                cZTIterateFound.Add(cZTL);
            }
        }
        else
        {

            if (cZTF != null)
            {
                if (CheckNotSearchConnectorsFloors(cZTF, true) || CheckNotSearchConnectorsWalls(cZTF, true))
                {
                    cZTIterateFound.Add(cZTF);
                }
            }
            if (cZTR != null)
            {
                if (CheckNotSearchConnectorsFloors(cZTR, true) || CheckNotSearchConnectorsWalls(cZTR, true))
                {
                    cZTIterateFound.Add(cZTR);
                }
            }
            if (cZTB != null)
            {
                if (CheckNotSearchConnectorsFloors(cZTB, true) || CheckNotSearchConnectorsWalls(cZTB, true))
                {
                    cZTIterateFound.Add(cZTB);
                }
            }
            if (cZTL != null)
            {
                if (CheckNotSearchConnectorsFloors(cZTL, true) || CheckNotSearchConnectorsWalls(cZTL, true))
                {
                    cZTIterateFound.Add(cZTL);
                }
            }
        }
    }

    /// <summary>
    /// Floors only. With connectors, a planned or built floor facing back toward this tile counts;
    /// without them, any floor does.
    /// </summary>
    void AddListPre(ConstructionZoneTile c, bool searchConnectors)
    {
        ConstructionZoneTile cZTF = TryAddConstructionZoneTile(TF.TerrainBlockFrontBlock(c.TerrainBlock), false);
        ConstructionZoneTile cZTR = TryAddConstructionZoneTile(TF.TerrainBlockRightBlock(c.TerrainBlock), false);
        ConstructionZoneTile cZTB = TryAddConstructionZoneTile(TF.TerrainBlockBackBlock(c.TerrainBlock), false);
        ConstructionZoneTile cZTL = TryAddConstructionZoneTile(TF.TerrainBlockLeftBlock(c.TerrainBlock), false);
        if (searchConnectors)
        {
            if (cZTF != null && CheckAddFloorB(cZTF, true))
            {
                cZTIterateFound.Add(cZTF);
            }
            if (cZTR != null && CheckAddFloorL(cZTR, true))
            {
                cZTIterateFound.Add(cZTR);
            }
            if (cZTB != null && CheckAddFloorF(cZTB, true))
            {
                cZTIterateFound.Add(cZTB);
            }
            if (cZTL != null && CheckAddFloorR(cZTL, true))
            {
                cZTIterateFound.Add(cZTL);
            }
        }
        else
        {

            if (cZTF != null && CheckNotSearchConnectorsFloors(cZTF, true))
            {
                cZTIterateFound.Add(cZTF);
            }
            if (cZTR != null && CheckNotSearchConnectorsFloors(cZTR, true))
            {
                cZTIterateFound.Add(cZTR);
            }
            if (cZTB != null && CheckNotSearchConnectorsFloors(cZTB, true))
            {
                cZTIterateFound.Add(cZTB);
            }
            if (cZTL != null && CheckNotSearchConnectorsFloors(cZTL, true))
            {
                cZTIterateFound.Add(cZTL);
            }
        }
    }

    /// <summary>
    /// Sides whose tile carries a planned or built wall on top.
    /// </summary>
    void AddListPreWall(ConstructionZoneTile c, bool searchConnectors)
    {
        ConstructionZoneTile cZTF = TryAddConstructionZoneTile(TF.TerrainBlockFrontBlock(c.TerrainBlock), false);
        ConstructionZoneTile cZTR = TryAddConstructionZoneTile(TF.TerrainBlockRightBlock(c.TerrainBlock), false);
        ConstructionZoneTile cZTB = TryAddConstructionZoneTile(TF.TerrainBlockBackBlock(c.TerrainBlock), false);
        ConstructionZoneTile cZTL = TryAddConstructionZoneTile(TF.TerrainBlockLeftBlock(c.TerrainBlock), false);
        if (cZTF != null && CheckNotSearchConnectorsWalls(cZTF, true))
        {
            cZTIterateFound.Add(cZTF);
        }
        if (cZTR != null && CheckNotSearchConnectorsWalls(cZTR, true))
        {
            cZTIterateFound.Add(cZTR);
        }
        if (cZTB != null && CheckNotSearchConnectorsWalls(cZTB, true))
        {
            cZTIterateFound.Add(cZTB);
        }
        if (cZTL != null && CheckNotSearchConnectorsWalls(cZTL, true))
        {
            cZTIterateFound.Add(cZTL);
        }
    }

    /// <summary>
    /// Sides whose tile carries a built wall on top.
    /// </summary>
    void AddListExistWall(ConstructionZoneTile c, bool searchConnectors)
    {
        ConstructionZoneTile cZTF = TryAddConstructionZoneTile(TF.TerrainBlockFrontBlock(c.TerrainBlock), false);
        ConstructionZoneTile cZTR = TryAddConstructionZoneTile(TF.TerrainBlockRightBlock(c.TerrainBlock), false);
        ConstructionZoneTile cZTB = TryAddConstructionZoneTile(TF.TerrainBlockBackBlock(c.TerrainBlock), false);
        ConstructionZoneTile cZTL = TryAddConstructionZoneTile(TF.TerrainBlockLeftBlock(c.TerrainBlock), false);
        if (cZTF != null && CheckNotSearchConnectorsWalls(cZTF, false))
        {
            cZTIterateFound.Add(cZTF);
        }
        if (cZTR != null && CheckNotSearchConnectorsWalls(cZTR, false))
        {
            cZTIterateFound.Add(cZTR);
        }
        if (cZTB != null && CheckNotSearchConnectorsWalls(cZTB, false))
        {
            cZTIterateFound.Add(cZTB);
        }
        if (cZTL != null && CheckNotSearchConnectorsWalls(cZTL, false))
        {
            cZTIterateFound.Add(cZTL);
        }
    }

    /// <summary>
    /// True when the wall tile on c holds a component: either kind when checkPre is set, otherwise
    /// only a built wall. A tile with no wall tile gives false.
    /// </summary>
    bool CheckNotSearchConnectorsWalls(ConstructionZoneTile c, bool checkPre)
    {
        if (c.ConstructionWallTileTop == null)
        {
            return false;
        }
        if (checkPre)
        {
            if (c.ConstructionWallTileTop.BuildComponentConstructionWall != null || c.ConstructionWallTileTop.BuildComponentPreConstructionWall != null)
            {
                return true;
            }
        }
        else
        {
            if (c.ConstructionWallTileTop.BuildComponentConstructionWall != null)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Existing-support version of AddListPre. With connectors, only a built floor facing back
    /// qualifies.
    /// </summary>
    void AddListExist(ConstructionZoneTile c, bool searchConnectors)
    {
        ConstructionZoneTile cZTF = TryAddConstructionZoneTile(TF.TerrainBlockFrontBlock(c.TerrainBlock), false);
        ConstructionZoneTile cZTR = TryAddConstructionZoneTile(TF.TerrainBlockRightBlock(c.TerrainBlock), false);
        ConstructionZoneTile cZTB = TryAddConstructionZoneTile(TF.TerrainBlockBackBlock(c.TerrainBlock), false);
        ConstructionZoneTile cZTL = TryAddConstructionZoneTile(TF.TerrainBlockLeftBlock(c.TerrainBlock), false);

        if (searchConnectors)
        {
            if (cZTF != null && CheckAddFloorB(cZTF, false))
            {
                cZTIterateFound.Add(cZTF);
            }
            if (cZTR != null && CheckAddFloorL(cZTR, false))
            {
                cZTIterateFound.Add(cZTR);
            }
            if (cZTB != null && CheckAddFloorF(cZTB, false))
            {
                cZTIterateFound.Add(cZTB);
            }
            if (cZTL != null && CheckAddFloorR(cZTL, false))
            {
                cZTIterateFound.Add(cZTL);
            }
        }
        else
        {

            if (cZTF != null && CheckNotSearchConnectorsFloors(cZTF, false))
            {
                cZTIterateFound.Add(cZTF);
            }
            if (cZTR != null && CheckNotSearchConnectorsFloors(cZTR, false))
            {
                cZTIterateFound.Add(cZTR);
            }
            if (cZTB != null && CheckNotSearchConnectorsFloors(cZTB, false))
            {
                cZTIterateFound.Add(cZTB);
            }
            if (cZTL != null && CheckNotSearchConnectorsFloors(cZTL, false))
            {
                cZTIterateFound.Add(cZTL);
            }
        }
    }

    /// <summary>
    /// With checkPre true, either floor reference qualifies; otherwise only the planned floor does.
    /// </summary>
    bool CheckNotSearchConnectorsFloors(ConstructionZoneTile c, bool checkPre)
    {
        if (checkPre)
        {
            if (c.BuildComponentPreConstructionFloor != null || c.BuildComponentConstructionFloor != null)
            {
                return true;
            }
        }
        else
        {
            if (c.BuildComponentPreConstructionFloor != null)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// CheckAddFloorF, R, B and L ask whether c's floor has its connector open on that side. With
    /// checkPre, either the planned or the built floor may supply it; otherwise only the built one.
    /// Callers pass the side facing back toward the asking tile, for example CheckAddFloorB for the
    /// front neighbour.
    /// </summary>
    bool CheckAddFloorF(ConstructionZoneTile c, bool checkPre)
    {
        if (checkPre)
        {
            if (c.BuildComponentPreConstructionFloor != null && c.BuildComponentPreConstructionFloor.BuildConstructionInfoSingle.RoofTileSideConnectorInfo.IsGlobalConnectedF() || c.BuildComponentConstructionFloor != null && c.BuildComponentConstructionFloor.BuildConstructionInfoSingle.RoofTileSideConnectorInfo.IsGlobalConnectedF())
            {
                return true;
            }
        }
        else
        {
            if (c.BuildComponentConstructionFloor != null && c.BuildComponentConstructionFloor.BuildConstructionInfoSingle.RoofTileSideConnectorInfo.IsGlobalConnectedF())
            {
                return true;
            }
        }
        return false;
    }

    bool CheckAddFloorR(ConstructionZoneTile c, bool checkPre)
    {
        if (checkPre)
        {
            if (c.BuildComponentPreConstructionFloor != null && c.BuildComponentPreConstructionFloor.BuildConstructionInfoSingle.RoofTileSideConnectorInfo.IsGlobalConnectedR() || c.BuildComponentConstructionFloor != null && c.BuildComponentConstructionFloor.BuildConstructionInfoSingle.RoofTileSideConnectorInfo.IsGlobalConnectedR())
            {
                return true;
            }
        }
        else
        {
            if (c.BuildComponentConstructionFloor != null && c.BuildComponentConstructionFloor.BuildConstructionInfoSingle.RoofTileSideConnectorInfo.IsGlobalConnectedR())
            {
                return true;
            }
        }
        return false;
    }

    bool CheckAddFloorB(ConstructionZoneTile c, bool checkPre)
    {
        if (checkPre)
        {
            if (c.BuildComponentPreConstructionFloor != null && c.BuildComponentPreConstructionFloor.BuildConstructionInfoSingle.RoofTileSideConnectorInfo.IsGlobalConnectedB() || c.BuildComponentConstructionFloor != null && c.BuildComponentConstructionFloor.BuildConstructionInfoSingle.RoofTileSideConnectorInfo.IsGlobalConnectedB())
            {
                return true;
            }
        }
        else
        {
            if (c.BuildComponentConstructionFloor != null && c.BuildComponentConstructionFloor.BuildConstructionInfoSingle.RoofTileSideConnectorInfo.IsGlobalConnectedB())
            {
                return true;
            }
        }
        return false;
    }

    bool CheckAddFloorL(ConstructionZoneTile c, bool checkPre)
    {
        if (checkPre)
        {
            if (c.BuildComponentPreConstructionFloor != null && c.BuildComponentPreConstructionFloor.BuildConstructionInfoSingle.RoofTileSideConnectorInfo.IsGlobalConnectedL() || c.BuildComponentConstructionFloor != null && c.BuildComponentConstructionFloor.BuildConstructionInfoSingle.RoofTileSideConnectorInfo.IsGlobalConnectedL())
            {
                return true;
            }
        }
        else
        {
            if (c.BuildComponentConstructionFloor != null && c.BuildComponentConstructionFloor.BuildConstructionInfoSingle.RoofTileSideConnectorInfo.IsGlobalConnectedL())
            {
                return true;
            }
        }
        return false;
    }

    bool ICZGetAllAffected(ConstructionZoneTile c, ConstructionZoneTile cF, ConstructionZoneTile cL)
    {
        int depth = GetDepth(c.TerrainBlock, cL.TerrainBlock);
        if (depth > Settings.CONSTRUCTION_RANGE_DEPTH)
        {
            return false;
        }
        cZTFound0.Add(cL);
        return true;
    }

    /// <summary>
    /// Collector for the waves. cL joins cZTFound0 at most once per wave. A tile already collected,
    /// or beyond range, is refused, which also stops the walk from passing through it.
    /// </summary>
    bool ICZGetAllAffectedHashSet(ConstructionZoneTile c, ConstructionZoneTile cF, ConstructionZoneTile cL)
    {
        if (cZTFoundHash0.Contains(cL))
        {
            return false;
        }
        int depth = GetDepth(c.TerrainBlock, cL.TerrainBlock);
        if (depth > Settings.CONSTRUCTION_RANGE_DEPTH)
        {
            return false;
        }
        cZTFound0.Add(cL);
        cZTFoundHash0.Add(cL);
        return true;
    }

    /// <summary>
    /// Raises planned support from any base within reach, planned or existing, by its planned base
    /// depth minus distance; wall-part bases use GetBasePreWallPart. The wall value follows the
    /// floor value. Example: a planned base of 3 at distance 1 lifts -1 to 2.
    /// </summary>
    bool ICZCalculateValidPre(ConstructionZoneTile c, ConstructionZoneTile cF, ConstructionZoneTile cL)
    {
        int depth = GetDepth(c.TerrainBlock, cL.TerrainBlock);
        if (depth > Settings.CONSTRUCTION_RANGE_DEPTH)
        {
            return false;
        }
        if (cL.IsBasePre() || cL.IsBase())
        {
            c.ConstructionBCDepthPre = Mathf.Max(c.ConstructionBCDepthPre, cL.ConstructionBASEDepthPre - depth);
            c.ConstructionBCWallDepthPre = c.ConstructionBCDepthPre;
        }
        if (cL.IsBaseWallPart() || cL.IsBasePreWallPart())
        {
            c.ConstructionBCDepthPre = Mathf.Max(c.ConstructionBCDepthPre, cL.GetBasePreWallPart() - depth);
            c.ConstructionBCWallDepthPre = c.ConstructionBCDepthPre;
        }
        return true;
    }

    /// <summary>
    /// Existing-support counterpart. Only existing bases count, and the wall value follows only
    /// when c itself passes IsBaseWall2.
    /// </summary>
    bool ICZCalculateValidExist(ConstructionZoneTile c, ConstructionZoneTile cF, ConstructionZoneTile cL)
    {
        int depth = GetDepth(c.TerrainBlock, cL.TerrainBlock);
        if (depth > Settings.CONSTRUCTION_RANGE_DEPTH)
        {
            return false;
        }
        if (cL.IsBase())
        {
            c.ConstructionBCDepth = Mathf.Max(c.ConstructionBCDepth, cL.ConstructionBASEDepth - depth);
            if (c.IsBaseWall2())
            {
                c.ConstructionBCWallDepth = c.ConstructionBCDepth;
            }
        }
        if (cL.IsBaseWallPart())
        {
            c.ConstructionBCDepth = Mathf.Max(c.ConstructionBCDepth, cL.GetBaseWallPart() - depth);
            if (c.IsBaseWall2())
            {
                c.ConstructionBCWallDepth = c.ConstructionBCDepth;
            }
        }
        return true;
    }

    /// <summary>
    /// Writes into buildDepth instead of c, so probing a candidate changes no tile. Helper
    /// foundations count as bases here, so candidates next to a foundation accepted earlier in the
    /// same check can pass.
    /// </summary>
    bool ICZCalculateValidBuild(ConstructionZoneTile c, ConstructionZoneTile cF, ConstructionZoneTile cL)
    {
        int depth = GetDepth(c.TerrainBlock, cL.TerrainBlock);
        if (depth > Settings.CONSTRUCTION_RANGE_DEPTH)
        {
            return false;
        }
        if (cL.IsBasePre() || cL.IsBase() || cL.IsHelperFoundation)
        {
            buildDepth = Mathf.Max(buildDepth, cL.ConstructionBASEDepthPre - depth);
        }
        if (cL.IsBaseWallPart() || cL.IsBasePreWallPart())
        {
            buildDepth = Mathf.Max(buildDepth, cL.GetBasePreWallPart() - depth, cL.ConstructionBASEDepthPre - depth);
        }
        return true;
    }

    /// <summary>
    /// Wall support from neighbours that are wall bases. Only the tile's planned wall value
    /// changes.
    /// </summary>
    bool ICZCalculateValidPreWall(ConstructionZoneTile c, ConstructionZoneTile cF, ConstructionZoneTile cL)
    {
        int depth = GetDepth(c.TerrainBlock, cL.TerrainBlock);
        if (depth > Settings.CONSTRUCTION_RANGE_DEPTH)
        {
            return false;
        }
        if (cL.IsBasePreWall() || cL.IsBaseWall2())
        {
            c.ConstructionBCWallDepthPre = Mathf.Max(c.ConstructionBCWallDepthPre, cL.ConstructionBASEDepthPre - depth);
        }
        return true;
    }

    /// <summary>
    /// Existing wall support. Only neighbours passing IsBaseWall2 raise c's existing wall value.
    /// </summary>
    bool ICZCalculateValidExistWall(ConstructionZoneTile c, ConstructionZoneTile cF, ConstructionZoneTile cL)
    {
        int depth = GetDepth(c.TerrainBlock, cL.TerrainBlock);
        if (depth > Settings.CONSTRUCTION_RANGE_DEPTH)
        {
            return false;
        }
        if (cL.IsBaseWall2())
        {
            c.ConstructionBCWallDepth = Mathf.Max(c.ConstructionBCWallDepth, cL.ConstructionBASEDepth - depth);
        }
        return true;
    }

    /// <summary>
    /// Expands the zone overlay around c. It creates tiles within c's largest base depth,
    /// recomputes each tile's zone depth from the bases around it, and marks its chunk for a mesh
    /// rebuild. The inner walks reuse cZTSo, which works because the loop reads cZTAdd, filled
    /// before the loop starts.
    /// </summary>
    void AddConstructionZoneTiles(ConstructionZoneTile c)
    {
        cZTAdd.Clear();
        IterateConstructionZoneTiles(c, c.GetMaxConstructionBaseDepth(), true, AddConstructionZoneTileFunc);
        for (int i = 0; i < cZTAdd.Count; i++)
        {
            ConstructionZoneTile cAdd = cZTAdd[i];
            cAdd.ConstructionZoneDepthPre = -1;
            cAdd.ConstructionZoneDepth = -1;
            IterateConstructionZoneTiles(cAdd, Settings.CONSTRUCTION_RANGE_DEPTH, false, RecalculateDepthConstructionZoneTileFunc);
            if (!constructionZoneTileChunksToUpdate.Contains(cAdd.TerrainBlock.TerrainChunk3Y))
            {
                constructionZoneTileChunksToUpdate.Add(cAdd.TerrainBlock.TerrainChunk3Y);
            }
        }
    }

    /// <summary>
    /// Counterpart that shrinks the overlay. It visits only existing tiles within full range and
    /// recomputes their zone depth. Tiles left at -1 on both values go to cZTRemove for the caller
    /// to delete, and their chunks are marked as well.
    /// </summary>
    void RemoveConstructionZoneTiles(ConstructionZoneTile c)
    {
        cZTAdd.Clear();
        cZTRemove.Clear();
        IterateConstructionZoneTiles(c, Settings.CONSTRUCTION_RANGE_DEPTH, false, AddConstructionZoneTileFunc);
        for (int i = 0; i < cZTAdd.Count; i++)
        {
            ConstructionZoneTile cAdd = cZTAdd[i];
            cAdd.ConstructionZoneDepthPre = -1;
            cAdd.ConstructionZoneDepth = -1;
            IterateConstructionZoneTiles(cAdd, Settings.CONSTRUCTION_RANGE_DEPTH, false, RecalculateDepthConstructionZoneTileFunc);
            if (cAdd.ConstructionZoneDepthPre == -1 && cAdd.ConstructionZoneDepth == -1)
            {
                cZTRemove.Add(cAdd);
            }
            if (!constructionZoneTileChunksToUpdate.Contains(cAdd.TerrainBlock.TerrainChunk3Y))
            {
                constructionZoneTileChunksToUpdate.Add(cAdd.TerrainBlock.TerrainChunk3Y);
            }
        }
    }

    /// <summary>
    /// Range walk at c's height. In quad mode it visits the square of side 2·depth+1 around c, for
    /// example 9×9 for depth 4, including c itself and null results. Otherwise it walks
    /// four-neighbour steps breadth-first while tSD.IsValid(depth) holds. addTile decides whether
    /// missing tiles are created. The action always receives c as its first argument.
    /// </summary>
    void IterateConstructionZoneTiles(ConstructionZoneTile c, int depth, bool addTile, Action<ConstructionZoneTile, ConstructionZoneTile> action)
    {
        if (Settings.CONSTRUCTION_MODE_QUAD)
        {
            for (int x = -depth; x <= depth; x++)
            {
                for (int z = -depth; z <= depth; z++)
                {
                    TerrainBlock tB = TF.GetTerrainBlockAtIndex(new Vector3Int(c.TerrainBlock.TerrainBlockIndex.x + x,
                        c.TerrainBlock.TerrainBlockIndex.y,
                        c.TerrainBlock.TerrainBlockIndex.z + z));
                    ConstructionZoneTile cZT = TryAddConstructionZoneTile(tB, addTile);
                    action(c, cZT);
                }
            }
        }
        else
        {
            cZTSo.Clear();
            cZTSo.Add(c);
            // The origin gets the action first; the breadth-first loop then reaches the tiles
            // around it.
            action(c, c);

            TSearchDepth tSD = new TSearchDepth(1);
            for (int i = 0; i < cZTSo.Count && tSD.IsValid(depth); i++)
            {
                ConstructionZoneTile c0 = cZTSo[i];
                cZTFound.Clear();
                AddList(c0, addTile);
                foreach (ConstructionZoneTile cZT in cZTFound)
                {
                    if (cZT == null || cZT.IsMarkedSearch)
                    {
                        continue;
                    }
                    cZT.IsMarkedSearch = true;
                    cZTSo.Add(cZT);
                    action(c, cZT);
                }
                tSD.Iterate(i, cZTSo.Count);
            }
            foreach (ConstructionZoneTile cZT in cZTSo)
            {
                cZT.IsMarkedSearch = false;
            }
        }
    }

    /// <summary>
    /// Adds the four side tiles, creating them when addTile is set. Null results stay in the list,
    /// and the walk skips them.
    /// </summary>
    void AddList(ConstructionZoneTile cF, bool addTile)
    {
        ConstructionZoneTile cZTF = TryAddConstructionZoneTile(TF.TerrainBlockFrontBlock(cF.TerrainBlock), addTile);
        ConstructionZoneTile cZTR = TryAddConstructionZoneTile(TF.TerrainBlockRightBlock(cF.TerrainBlock), addTile);
        ConstructionZoneTile cZTB = TryAddConstructionZoneTile(TF.TerrainBlockBackBlock(cF.TerrainBlock), addTile);
        ConstructionZoneTile cZTL = TryAddConstructionZoneTile(TF.TerrainBlockLeftBlock(cF.TerrainBlock), addTile);
        cZTFound.Add(cZTF);
        cZTFound.Add(cZTR);
        cZTFound.Add(cZTB);
        cZTFound.Add(cZTL);
    }

    /// <summary>
    /// Collects visited tiles into cZTAdd and ignores null.
    /// </summary>
    void AddConstructionZoneTileFunc(ConstructionZoneTile c, ConstructionZoneTile cF)
    {
        if (cF == null)
        {
            return;
        }
        cZTAdd.Add(cF);
    }

    /// <summary>
    /// c's zone depth becomes the best base depth minus distance over the tiles around it; tiles
    /// with no base on either value are ignored. Example: a base of 4 three steps away gives 1.
    /// With no base in reach, both values stay at -1.
    /// </summary>
    void RecalculateDepthConstructionZoneTileFunc(ConstructionZoneTile c, ConstructionZoneTile cF)
    {
        if (cF == null || cF.ConstructionBASEDepthPre == -1 && cF.ConstructionBASEDepth == -1)
        {
            return;
        }
        c.ConstructionZoneDepthPre = Mathf.Max(c.ConstructionZoneDepthPre, cF.ConstructionBASEDepthPre - GetDepth(c.TerrainBlock, cF.TerrainBlock));
        c.ConstructionZoneDepth = Mathf.Max(c.ConstructionZoneDepth, cF.ConstructionBASEDepth - GetDepth(c.TerrainBlock, cF.TerrainBlock));
    }

    /// <summary>
    /// Horizontal distance only; y is ignored. For dx 2 and dz 3 it gives 3 in quad mode (the
    /// larger offset) and 5 otherwise (the sum).
    /// </summary>
    int GetDepth(TerrainBlock t0, TerrainBlock t1)
    {
        int dX = Mathf.Abs(t0.TerrainBlockIndex.x - t1.TerrainBlockIndex.x);
        int dZ = Mathf.Abs(t0.TerrainBlockIndex.z - t1.TerrainBlockIndex.z);
        if (Settings.CONSTRUCTION_MODE_QUAD)
        {
            return Mathf.Max(dX, dZ);
        }
        return dX + dZ;
    }

    /// <summary>
    /// Lookup in the live grid that never creates tiles. With isHelper, a miss falls back to helper
    /// tiles.
    /// </summary>
    public ConstructionZoneTile GetConstructionZoneTileOfDict(TerrainBlock terrainBlock, bool isHelper = false)
    {
        if (terrainBlock == null)
        {
            return null;
        }
        if (ConstructionZoneTilesDict.ContainsKey(terrainBlock))
        {
            return ConstructionZoneTilesDict[terrainBlock];
        }
        else
        {
            if (isHelper)
            {
                if (ConstructionZoneTilesDictHelper.ContainsKey(terrainBlock))
                {
                    return ConstructionZoneTilesDictHelper[terrainBlock];
                }
                return null;
            }
            return null;
        }
    }

    /// <summary>
    /// True when the block has no tile or its tile holds no floor. False for a null block or a tile
    /// that holds a floor.
    /// </summary>
    public bool IsConstructionZoneFloor(TerrainBlock terrainBlock)
    {
        if (terrainBlock == null)
        {
            return false;
        }
        if (ConstructionZoneTilesDict.ContainsKey(terrainBlock))
        {
            ConstructionZoneTile cZT = ConstructionZoneTilesDict[terrainBlock];
            return cZT.BuildComponentConstructionFloor == null && cZT.BuildComponentPreConstructionFloor == null;
        }
        return true;
    }

    /// <summary>
    /// Creates and registers a new tile only when addNewTile is set. Probing calls pass false, so
    /// they never add tiles.
    /// </summary>
    ConstructionZoneTile TryAddConstructionZoneTile(TerrainBlock terrainBlock, bool addNewTile)
    {
        if (terrainBlock == null)
        {
            return null;
        }
        if (ConstructionZoneTilesDict.ContainsKey(terrainBlock))
        {
            return ConstructionZoneTilesDict[terrainBlock];
        }
        else
        {
            if (!addNewTile)
            {
                return null;
            }
            ConstructionZoneTile cZT = new ConstructionZoneTile
            {
                TerrainBlock = terrainBlock,
                OffSet = CONSTRUCTIONZONETILE_OFFSET
            };
            AddConstructionZoneTile(cZT);
            return cZT;
        }
    }

    /// <summary>
    /// Registers the tile in both the grid and its chunk. The key must be new, because
    /// Dictionary.Add throws on a duplicate.
    /// </summary>
    void AddConstructionZoneTile(ConstructionZoneTile constructionZoneTile)
    {
        ConstructionZoneTilesDict.Add(constructionZoneTile.TerrainBlock, constructionZoneTile);
        ConstructionZoneTileChunk cZTC = GetConstructionZoneTileChunk(constructionZoneTile, transform);
        cZTC.RoofZoneTilesDict.Add(constructionZoneTile.TerrainBlock, constructionZoneTile);
    }

    /// <summary>
    /// Creates the chunk on first use under parent, names it by chunk index and applies the current
    /// display flag.
    /// </summary>
    ConstructionZoneTileChunk GetConstructionZoneTileChunk(ConstructionZoneTile constructionZoneTile, Transform parent)
    {
        if (ConstructionZoneTileChunksDict.ContainsKey(constructionZoneTile.TerrainBlock.TerrainChunk3Y))
        {
            return ConstructionZoneTileChunksDict[constructionZoneTile.TerrainBlock.TerrainChunk3Y];
        }
        else
        {
            ConstructionZoneTileChunk cZTC = new ConstructionZoneTileChunk();
            cZTC.Init(parent, MaterialConstructionZone, "ConstructionTileChunk " + constructionZoneTile.TerrainBlock.TerrainChunk3Y.TerrainChunkIndex);
            ConstructionZoneTileChunksDict.Add(constructionZoneTile.TerrainBlock.TerrainChunk3Y, cZTC);
            cZTC.SetVisible(Settings.IS_SHOW_CONSTRUCTIONSYSTEM);
            return cZTC;
        }
    }

    /// <summary>
    /// Removes the tile from its chunk and from the grid. The chunk itself remains, and would be
    /// created here if it did not exist.
    /// </summary>
    void RemoveConstructionZoneTile(ConstructionZoneTile constructionZoneTile)
    {
        ConstructionZoneTileChunk cZTC = GetConstructionZoneTileChunk(constructionZoneTile, transform);
        cZTC.RoofZoneTilesDict.Remove(constructionZoneTile.TerrainBlock);
        ConstructionZoneTilesDict.Remove(constructionZoneTile.TerrainBlock);
    }

    /// <summary>
    /// Same lookup-or-create rule as for zone tiles, but wall tiles belong to no chunk.
    /// </summary>
    ConstructionWallTile TryAddConstructionWallTile(TerrainBlock terrainBlock, bool addNewTile)
    {
        if (terrainBlock == null)
        {
            return null;
        }
        if (ConstructionWallTilesDict.ContainsKey(terrainBlock))
        {
            return ConstructionWallTilesDict[terrainBlock];
        }
        else
        {
            if (!addNewTile)
            {
                return null;
            }
            ConstructionWallTile cWT = new ConstructionWallTile
            {
                TerrainBlock = terrainBlock
            };
            ConstructionWallTilesDict.Add(terrainBlock, cWT);
            return cWT;
        }
    }

    void RemoveConstructionWallTile(ConstructionWallTile constructionWallTile)
    {
        ConstructionWallTilesDict.Remove(constructionWallTile.TerrainBlock);
    }

    public void RebuildMeshes()
    {
        foreach (KeyValuePair<TerrainChunk3Y, ConstructionZoneTileChunk> item in ConstructionZoneTileChunksDict)
        {
            TerrainMeshCreator.CreateConstructionZoneChunk(item.Value, MeshPlanesInfoZoneTile);
        }
    }

    /// <summary>
    /// Rebuilds only the marked chunks, then clears the list. Each listed chunk was created when
    /// its tile was added, so the direct index finds it.
    /// </summary>
    public void RebuildAffectedMeshes()
    {
        foreach (TerrainChunk3Y t in constructionZoneTileChunksToUpdate)
        {
            TerrainMeshCreator.CreateConstructionZoneChunk(ConstructionZoneTileChunksDict[t], MeshPlanesInfoZoneTile);
        }
        constructionZoneTileChunksToUpdate.Clear();
    }

    /// <summary>
    /// Validates a wall request. Every entry starts as unaccepted, accepted floor candidates from
    /// an earlier check are dropped, and then the passes mark what can be built.
    /// </summary>
    public void CheckBuildWallInfoTotalValids(BuildWallInfoTotal b)
    {
        BMF.BUILD_CONSTRUCTION_INFOS.Clear();
        for (int i = 0; i < b.BuildWallInfosSingle.Count; i++)
        {
            BuildWallInfoSingle bC = b.BuildWallInfosSingle[i];
            bC.IsBuildingValid = false;
            b.BuildWallInfosSingle[i] = bC;
        }
        CheckConstructionInfosWall(b.BuildWallInfosSingle, b.ItemBuildComponent, b.OwnerID);
    }

    /// <summary>
    /// Repeats passes over the unaccepted entries until a pass accepts nothing or tIL.Passed() is
    /// true. Door frames are checked against the blocks they change and need both blocks free.
    /// Other walls need their own block and the one above free, plus a tile below that holds
    /// something. Support is then searched from that tile, with this wall set as the candidate.
    /// </summary>
    void CheckConstructionInfosWall(List<BuildWallInfoSingle> bcs, ItemBuildComponentWall itemBuildComponent, int ownerID)
    {
        TIterLock tIL = new TIterLock(100);
        BuildConstructionInfoSingleBuild = BuildConstructionInfoSingle.Null();
        while (true)
        {
            bool flagSO = false;
            for (int i = 0; i < bcs.Count; i++)
            {
                BuildWallInfoSingle bC = bcs[i];
                if (bC.IsBuildingValid)
                {
                    continue;
                }
                // MAP_BORDER is reported and the entry stays unaccepted. No continue is needed,
                // since the rest of the loop body sits in the else.
                if (bC.TerrainBlock == null || TF.IsOutSideBorder(bC.TerrainBlock.TerrainBlockIndex))
                {
                    BIC.Add(BIC.BUILD_INVALID_REASON.MAP_BORDER);
                }
                else
                {
                    // Door frames skip the floor and support checks. They pass when the blocks
                    // they change are valid and both their own block and the one above are free.
                    if (itemBuildComponent != null && itemBuildComponent.PropertyStructItemBuildComponentWall.WallType == BuildingManager.WALL_TYPE.DOORFRAME)
                    {
                        BuildingManager.FillInModifiedTerrainBlocks(itemBuildComponent, bC.TerrainBlock, bC.RotationType);
                        Boolean isValid = true;
                        BuildValidFunctions.CheckBuildValidNull(ref isValid, bC.RotationType, BuildingManager.ModifiedTerrainBlocksBlocked, BuildingManager.ModifiedTerrainBlocksConnector, BuildingManager.ModifiedTerrainBlocksNpcJob, ownerID, false, true);
                        BuildingManager.ClearModifiedTerrainBlocks();
                        if (!isValid)
                        {
                            BIC.Add(BIC.BUILD_INVALID_REASON.REQ_WALL_BESIDE);
                            continue;
                        }
                        if (MainManager.TerrainBlockInfoDataBase.ContainsTerrainBlockAnything(bC.TerrainBlock))
                        {
                            continue;
                        }
                        if (MainManager.TerrainBlockInfoDataBase.ContainsTerrainBlockAnything(TF.TerrainBlockTopBlock(bC.TerrainBlock)))
                        {
                            continue;
                        }
                        bC.IsBuildingValid = true;
                        bcs[i] = bC;
                        flagSO = true;
                        continue;
                    }
                    if (MainManager.TerrainBlockInfoDataBase.ContainsTerrainBlockAnything(bC.TerrainBlock))
                    {
                        continue;
                    }
                    if (MainManager.TerrainBlockInfoDataBase.ContainsTerrainBlockAnything(TF.TerrainBlockTopBlock(bC.TerrainBlock)))
                    {
                        continue;
                    }
                    // y values of 3, 6 and so on sit directly on a floor layer, since floors use y
                    // with (y+1)%3 == 0. Only at those heights is a missing floor reported as the
                    // reason.
                    bool reqFloor = (bC.TerrainBlock.TerrainBlockIndex.y % 3) == 0;
                    BMF.RecaluclateWallMesh<BuildComponentWall, BuildComponentWindowFrame, BuildComponentDoorFrame>(ref bC, BMF.WALL_TYPE.WALL);
                    ConstructionZoneTile cZTbottom = GetConstructionZoneTileOfDict(TF.TerrainBlockBottomBlock(bC.TerrainBlock));
                    if (cZTbottom == null)
                    {
                        if (reqFloor)
                        {
                            BIC.Add(BIC.BUILD_INVALID_REASON.REQ_FLOOR);
                        }
                        continue;
                    }
                    if (!cZTbottom.IsSomeThingOn())
                    {
                        if (reqFloor)
                        {
                            BIC.Add(BIC.BUILD_INVALID_REASON.REQ_FLOOR);
                        }
                        continue;
                    }
                    // buildDepth is reset and BuildWallInfoSingleBuild is set before the search,
                    // because AddListBuild and ICZCalculateValidBuild read these fields.
                    buildDepth = -1;
                    BuildWallInfoSingleBuild = bC;
                    IterateConstructionZoneTiles(cZTbottom, AddListBuild, ICZCalculateValidBuild, 1);
                    // The wall is accepted when some base is reachable or the tile below is a base
                    // itself.
                    if (buildDepth == -1 && !cZTbottom.IsBasePre() && !cZTbottom.IsBase() && !cZTbottom.IsBasePreWallPart() && !cZTbottom.IsBaseWallPart())
                    {
                        BIC.Add(BIC.BUILD_INVALID_REASON.REQ_FLOOR);
                        continue;
                    }
                    bC.IsBuildingValid = true;
                    bcs[i] = bC;
                    flagSO = true;
                }
            }
            if (tIL.Passed())
            {
                break;
            }
            if (!flagSO)
            {
                break;
            }
        }
    }

    /// <summary>
    /// Validates a roof request. Entries are reset to unaccepted, planned and non-base, then
    /// checked. Afterwards the accepted positions are written back, along with a client id array
    /// that has one slot per accepted entry.
    /// </summary>
    public void CheckBuildRoofInfoTotalValids(BuildRoofInfoTotal b)
    {
        for (int i = 0; i < b.BuildRoofInfosSingle.Count; i++)
        {
            BuildConstructionInfoSingle bC = b.BuildRoofInfosSingle[i];
            bC.IsBuildingValid = false;
            bC.IsPre = true;
            bC.IsBase = false;
            b.BuildRoofInfosSingle[i] = bC;
        }
        int t = 0;
        CheckConstructionInfosRoof(b.BuildRoofInfosSingle, ref t, b.OwnerID);
        BMF.BUILD_CONSTRUCTION_INFOS.Clear();
        b.NTIdentityIdIndices = indices.ToArray();
        b.NTIdentityIdsClient = new int[t];
    }

    /// <summary>
    /// Same as the roof check, but with IsFloor set, so CheckConstructionInfosRoof treats an entry
    /// on active ground as a foundation.
    /// </summary>
    public void CheckBuildFloorInfoTotalValids(BuildFloorInfoTotal b)
    {
        for (int i = 0; i < b.BuildConstructionInfosSingle.Count; i++)
        {
            BuildConstructionInfoSingle bC = b.BuildConstructionInfosSingle[i];
            bC.IsBuildingValid = false;
            bC.IsPre = true;
            bC.IsBase = false;
            bC.IsFloor = true;
            b.BuildConstructionInfosSingle[i] = bC;
        }
        int t = 0;
        CheckConstructionInfosRoof(b.BuildConstructionInfosSingle, ref t, b.OwnerID);
        BMF.BUILD_CONSTRUCTION_INFOS.Clear();
        b.NTIdentityIdIndices = indices.ToArray();
        b.NTIdentityIdsClient = new int[t];
    }

    /// <summary>
    /// Multi-pass check for floors and roofs. An accepted entry goes into
    /// BMF.BUILD_CONSTRUCTION_INFOS, where AddListBuild finds it, so a later pass can accept
    /// entries that connect only through it. Passes stop when one accepts nothing or tIL.Passed()
    /// is true. Example: three floors in a row leading away from support, checked far end first,
    /// are accepted one per pass.
    /// </summary>
    void CheckConstructionInfosRoof(List<BuildConstructionInfoSingle> bcs, ref int validIds,int ownerID)
    {
        validIds = 0;
        TIterLock tIL = new TIterLock(100);
        BMF.BUILD_CONSTRUCTION_INFOS.Clear();
        ConstructionZoneTilesDictHelper.Clear();
        indices.Clear();
        BuildWallInfoSingleBuild = BuildWallInfoSingle.Null();
        buildOwnerID = ownerID;
        while (true)
        {
            bool flagSO = false;
            for (int i = 0; i < bcs.Count; i++)
            {
                BuildConstructionInfoSingle bC = bcs[i];
                if (bC.IsBuildingValid)
                {
                    continue;
                }
                // As in the wall check, the border reason is reported and the rest of the body is
                // skipped through the else.
                if (bC.TerrainBlock == null || TF.IsOutSideBorder(bC.TerrainBlock.TerrainBlockIndex))
                {
                    BIC.Add(BIC.BUILD_INVALID_REASON.MAP_BORDER);
                }
                else
                {
                    if (MainManager.TerrainBlockInfoDataBase.ContainsTerrainBlockAnything(bC.TerrainBlock))
                    {
                        continue;
                    }
                    TerrainZone tZ = MainManager.TerrainZoneManager.GetTerrainZoneOnTerrainBlock(bC.TerrainBlock);
                    // A zone owned by another owner blocks building. A block outside any zone
                    // passes this test.
                    if (tZ != null && tZ.NTIdentity.OwnerID != ownerID)
                    {
                        continue;
                    }
                    object o = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<object>(TF.TerrainBlockTopBlock(bC.TerrainBlock));
                    if (o is TerrainTree || o is TerrainRock)
                    {
                        continue;
                    }
                    // Only y values with (y+1)%3 == 0, such as 2, 5 and 8, can take a floor or
                    // roof. For other heights the Y3 reason is reported only when the block is
                    // active.
                    if ((bC.TerrainBlock.TerrainBlockIndex.y + 1) % 3 != 0)
                    {
                        if (bC.TerrainBlock.IsActive)
                        {
                            BIC.Add(BIC.BUILD_INVALID_REASON.Y3);
                        }
                        continue;
                    }
                    TerrainBlock tBT = TF.TerrainBlockTopBlock(bC.TerrainBlock);
                    BuildComponentBase.CONNECTOR_TYPE connectorT = MainManager.TerrainBlockInfoDataBase.IsConnectorTerrainBlock(tBT);

                    if (connectorT == BuildComponentBase.CONNECTOR_TYPE.BATTLEMENT_BLOCK)
                    {
                        BIC.Add(BIC.BUILD_INVALID_REASON.BLOCKED);
                        continue;
                    }
                    BMF.RecaluclateBuildRoofInfoSingle(ref bC);
                    ConstructionZoneTile cZT;
                    // A floor on active ground is a new foundation. It is accepted without a
                    // support search when the block above is free, and it surrounds itself with
                    // helper tiles so neighbours checked later can find support.
                    if (bC.IsFloor && bC.TerrainBlock.IsActive)
                    {
                        if (tBT.IsActive)
                        {
                            continue;
                        }
                        AddContructionZoneTilesHelperFoundation(bC.TerrainBlock);
                    }
                    else
                    {
                        // Any other entry needs a live or helper tile owned by the same owner, a
                        // free block, and a free block above unless it is a floor. It also needs a
                        // reachable base, or a tile that is a base itself. Non-base entries must
                        // also pass BMF.IsRoofPreValidToBuild.
                        cZT = GetConstructionZoneTileOfDict(bC.TerrainBlock, true);
                        if (cZT == null)
                        {
                            continue;
                        }
                        if (!cZT.CheckOwner(ownerID))
                        {
                            continue;
                        }
                        if (bC.TerrainBlock.IsActive || ((tBT.IsActive && !bC.IsFloor)))
                        {
                            continue;
                        }
                        // Both fields must be set before the search, because AddListBuild and
                        // ICZCalculateValidBuild read them.
                        buildDepth = -1;
                        BuildConstructionInfoSingleBuild = bC;
                        IterateConstructionZoneTiles(cZT, AddListBuild, ICZCalculateValidBuild, 1);
                        if (!bC.IsBase)
                        {
                            if (!BMF.IsRoofPreValidToBuild(bC))
                            {
                                continue;
                            }
                        }
                        if (buildDepth == -1 && !cZT.IsBasePre() && !cZT.IsBase() && !cZT.IsBasePreWallPart() && !cZT.IsBaseWallPart())
                        {
                            continue;
                        }
                    }

                    bC.IsBuildingValid = true;
                    bcs[i] = bC;
                    flagSO = true;
                    BMF.BUILD_CONSTRUCTION_INFOS.Add(bC.TerrainBlock, bC);
                    validIds++;
                    // Positions are stored as bytes, and (byte)i keeps only the low eight bits of
                    // i.
                    indices.Add((byte)i);
                }
            }
            if (tIL.Passed())
            {
                break;
            }
            if (!flagSO)
            {
                break;
            }
        }
        // Both temporary maps are emptied, so later checks against the live grid see no leftovers.
        ConstructionZoneTilesDictHelper.Clear();
        BMF.BUILD_CONSTRUCTION_INFOS.Clear();
    }



    /// <summary>
    /// Adds helper tiles across the 9×9 square around t at its height. It skips missing blocks and
    /// any block that already has a live or helper tile. Each helper is a full base on every value.
    /// The centre tile is flagged IsHelperFoundation whether it was created here or earlier.
    /// </summary>
    void AddContructionZoneTilesHelperFoundation(TerrainBlock t)
    {
        int depth = 4;
        for (int x = -depth; x <= depth; x++)
        {
            for (int z = -depth; z <= depth; z++)
            {
                TerrainBlock tB = TF.GetTerrainBlockAtIndex(new Vector3Int(t.TerrainBlockIndex.x + x,
                    t.TerrainBlockIndex.y,
                    t.TerrainBlockIndex.z + z));
                if (tB == null)
                {
                    continue;
                }
                if (ConstructionZoneTilesDict.ContainsKey(tB))
                {
                    continue;
                }
                if (ConstructionZoneTilesDictHelper.ContainsKey(tB))
                {
                    continue;
                }
                ConstructionZoneTile cZT = new ConstructionZoneTile
                {
                    TerrainBlock = tB,
                    OffSet = CONSTRUCTIONZONETILE_OFFSET,
                    IsHelper = true
                };
                cZT.ConstructionBCDepthPre = Settings.CONSTRUCTION_RANGE_DEPTH;
                cZT.ConstructionBCDepth = Settings.CONSTRUCTION_RANGE_DEPTH;
                cZT.ConstructionBCWallDepthPre = Settings.CONSTRUCTION_RANGE_DEPTH;
                cZT.ConstructionBCWallDepth = Settings.CONSTRUCTION_RANGE_DEPTH;
                cZT.ConstructionBASEDepth = Settings.CONSTRUCTION_RANGE_DEPTH;
                cZT.ConstructionBASEDepthPre = Settings.CONSTRUCTION_RANGE_DEPTH;
                ConstructionZoneTilesDictHelper.Add(tB, cZT);
            }
        }
        ConstructionZoneTile cZTT = TryGetContructionZoneTileHelper(t);
        if (cZTT != null)
        {
            cZTT.IsHelperFoundation = true;
        }
    }

    ConstructionZoneTile TryGetContructionZoneTileHelper(TerrainBlock t)
    {
        if (ConstructionZoneTilesDictHelper.ContainsKey(t))
        {
            return ConstructionZoneTilesDictHelper[t];
        }
        return null;
    }

    void ClearConstructionZoneTilesHelper()
    {
        ConstructionZoneTilesDictHelper.Clear();
    }

    int CheckFloorsAroundFoundation(TerrainBlock t)
    {
        return 0;
    }

    /// <summary>
    /// Server path. It copies the request into the reused buildRoofInfoTotalCheck and applies the
    /// debug owner and instant-build overrides. It then rebuilds the mesh info, validates, builds
    /// with the current game time and returns the checked result stamped with that time. The check
    /// object is shared, so calls must not overlap.
    /// </summary>
    public void BuildAndCheckRoofServer(ref NTS_BuildRoofInfoTotal nts)
    {
        NTS_BuildRoofInfoTotal.CopyTo(buildRoofInfoTotalCheck, nts);
        if (DebugSettings.IS_FAKE_OWNER_ID_BUILD)
        {
            buildRoofInfoTotalCheck.OwnerID = DebugSettings.FAKE_OWNER_ID;
        }
        buildRoofInfoTotalCheck.IsInstantBuild = DebugSettings.IS_INSTANT_BUILD;
        BuildRoofManager.RecalculateMeshInfosRoof(buildRoofInfoTotalCheck);
        CheckBuildRoofInfoTotalValids(buildRoofInfoTotalCheck);
        MainManager.BuildingManager.BuildPreManager.BuildBuildComponentRoofServer(buildRoofInfoTotalCheck, NTTimeManager.NTTimeGame);
        nts = NTS_BuildRoofInfoTotal.ConvertFrom(buildRoofInfoTotalCheck);
        nts.TimeStamp = NTTimeManager.NTTimeGame;
    }

    /// <summary>
    /// Client path. It builds from the received data with the sender's timestamp and does no
    /// validation of its own.
    /// </summary>
    public void BuildAndCheckRoofClient(ref NTS_BuildRoofInfoTotal nts)
    {
        NTS_BuildRoofInfoTotal.CopyTo(buildRoofInfoTotalCheck, nts);
        BuildRoofManager.RecalculateMeshInfosRoof(buildRoofInfoTotalCheck);
        MainManager.BuildingManager.BuildPreManager.BuildBuildComponentRoofClient(buildRoofInfoTotalCheck, nts.TimeStamp);
    }

    /// <summary>
    /// Reused between calls; it holds the roof request being processed.
    /// </summary>
    BuildRoofInfoTotal buildRoofInfoTotalCheck = new BuildRoofInfoTotal();


    #region Floor
    /// <summary>
    /// Same steps as the roof server path, but with floor mesh info and
    /// CheckBuildFloorInfoTotalValids.
    /// </summary>
    public void BuildAndCheckFloorServer(ref NTS_BuildFloorInfoTotal nts)
    {
        NTS_BuildFloorInfoTotal.CopyTo(buildFoundationInfoTotalCheck, nts);
        if (DebugSettings.IS_FAKE_OWNER_ID_BUILD)
        {
            buildFoundationInfoTotalCheck.OwnerID = DebugSettings.FAKE_OWNER_ID;
        }
        buildFoundationInfoTotalCheck.IsInstantBuild = DebugSettings.IS_INSTANT_BUILD;
        BuildRoofManager.RecalculateMeshInfosFloors(buildFoundationInfoTotalCheck);
        CheckBuildFloorInfoTotalValids(buildFoundationInfoTotalCheck);
        MainManager.BuildingManager.BuildPreManager.BuildBuildComponentFloorServer(buildFoundationInfoTotalCheck, NTTimeManager.NTTimeGame);
        nts = NTS_BuildFloorInfoTotal.ConvertFrom(buildFoundationInfoTotalCheck);
        nts.TimeStamp = NTTimeManager.NTTimeGame;
    }

    /// <summary>
    /// Floor client path. It builds from the received data with its timestamp and does no
    /// validation.
    /// </summary>
    public void BuildAndCheckFloorClient(ref NTS_BuildFloorInfoTotal nts)
    {
        NTS_BuildFloorInfoTotal.CopyTo(buildFoundationInfoTotalCheck, nts);
        BuildRoofManager.RecalculateMeshInfosFloors(buildFoundationInfoTotalCheck);
        MainManager.BuildingManager.BuildPreManager.BuildBuildComponentFloorClient(buildFoundationInfoTotalCheck, nts.TimeStamp);
    }

    BuildFloorInfoTotal buildFoundationInfoTotalCheck = new BuildFloorInfoTotal();

    #endregion

    /// <summary>
    /// Groups components by y so LoadConstructions can replay them one layer at a time. Floors use
    /// their own y, and walls use the y of the block below them, so a wall lands in the same entry
    /// as the floor it stands on.
    /// </summary>
    class LoadRebuilder
    {
        public Dictionary<int, LoadReBuilderEntry> LoadReBuilderEntries = new Dictionary<int, LoadReBuilderEntry>();

        public LoadRebuilder()
        {
        }

        public void DestroyAll()
        {
            LoadReBuilderEntries.Clear();
        }

        public void AddFloor(BuildComponentBase floor)
        {
            TerrainBlock terrainBlock = floor.TerrainBlock;
            if (!LoadReBuilderEntries.ContainsKey(terrainBlock.TerrainBlockIndex.y))
            {
                LoadReBuilderEntries.Add(terrainBlock.TerrainBlockIndex.y, new LoadReBuilderEntry());
            }
            LoadReBuilderEntries[terrainBlock.TerrainBlockIndex.y].Floors.Add(floor);
        }

        public void AddWall(BuildComponentBase wall)
        {
            TerrainBlock terrainBlock = TF.TerrainBlockBottomBlock(wall.TerrainBlock);
            if (!LoadReBuilderEntries.ContainsKey(terrainBlock.TerrainBlockIndex.y))
            {
                LoadReBuilderEntries.Add(terrainBlock.TerrainBlockIndex.y, new LoadReBuilderEntry());
            }
            LoadReBuilderEntries[terrainBlock.TerrainBlockIndex.y].Walls.Add(wall);
        }

        /// <summary>
        /// Returns null for a y that has no components.
        /// </summary>
        public LoadReBuilderEntry GetLoadReBuilderEntry(int index)
        {
            if (!LoadReBuilderEntries.ContainsKey(index))
            {
                return null;
            }
            return LoadReBuilderEntries[index];
        }

        public class LoadReBuilderEntry
        {
            public List<BuildComponentBase> Floors = new List<BuildComponentBase>();
            public List<BuildComponentBase> Walls = new List<BuildComponentBase>();

            public LoadReBuilderEntry()
            {

            }
        }
    }

}
