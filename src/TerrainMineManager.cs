/*
 * Keeps the per-chunk overlay meshes that mark terrain blocks for mining or destruction and that
 * draw placed building parts: roofs, floors, walls, door and window frames, inner constructions,
 * power cables and battlements. It also works out which faces and connectors each of those shows.
 * Each public Add or Remove method stores or drops an entry in a lookup table and in the
 * TerrainChunkVisualize returned by GetTerrainMineVisualizeChunk, recomputes that entry and its
 * neighbours from the tables, and then has the affected chunks rebuild their meshes. Roof, floor,
 * wall, frame and battlement recomputes queue chunks in dedup lists that an Execute method flushes
 * once per change. Mine and destroy markers collect touched chunks in scratch lists that are
 * cleared at the start of each call, so those calls must not overlap.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System.Collections;

/// <summary>
/// A MonoBehaviour, so it can carry inspector-assigned assets and hand its transform to each new
/// chunk visualizer. DestroyAll is an iterator, so its body only runs when it is started with
/// StartCoroutine or iterated by hand.
/// </summary>
public class TerrainMineManager : MonoBehaviour
{
    /// <summary>
    /// Inspector-assigned mesh and materials, kept as public fields so other code can read them. Of
    /// these, only MeshPlaneInfoTerrainBlockVisualizeSmall is used by the methods here, and only to
    /// be prepared in Init.
    /// </summary>
    [SerializeField]
    public Mesh MeshTerrainMineJob;
    [SerializeField]
    public Material MaterialTerrainMineJob;
    [SerializeField]
    public Material MaterialTerrainDestroyBCJob;
    [SerializeField]
    public MeshPlanesInfo MeshPlaneInfoTerrainBlockVisualizeSmall;
    [SerializeField]
    public Material MaterialTerrainBlockVisualizePC;
    [SerializeField]
    public Material MaterialTerrainBlockRoofRoof;
    [SerializeField]
    public Material MaterialTerrainBlockRoofBase;
    [SerializeField]
    public Material MaterialTerrainBlockFloor;
    [SerializeField]
    public Material MaterialTerrainBlockWall;
    [SerializeField]
    public Material MaterialTerrainBlockDoorFrame;
    [SerializeField]
    public Material MaterialTerrainBlockWindowFrame;
    [SerializeField]
    public Material MaterialTerrainBlockConstructionInner;
    [SerializeField]
    public Material MaterialTerrainBlockFence;
    [SerializeField]
    public Material MaterialTerrainBlockBattlement;


    /// <summary>
    /// Holds one TerrainChunkVisualize per chunk, created lazily by GetTerrainMineVisualizeChunk.
    /// Every entry in the tables below is also placed in a list or dictionary of the chunk
    /// visualizer found here, and that copy is what the chunk's mesh rebuild reads.
    /// </summary>
    public Dictionary<TerrainChunk3Y, TerrainChunkVisualize> TerrainChunksVisualizeDict = new Dictionary<TerrainChunk3Y, TerrainChunkVisualize>();
    /// <summary>
    /// Mine markers, keyed by block, holding face-visibility flags and a color. The Mine, DestroyBC
    /// and DestroyBCT tables are picked by TYPE, and each mirrors the matching TerrainBlocksMine,
    /// TerrainBlocksDestroyBC or TerrainBlocksDestroyBCT list on the chunk visualizers.
    /// </summary>
    public Dictionary<TerrainBlock, TerrainBlockVisualize> TerrainBlocksVisualizeDictMine = new Dictionary<TerrainBlock, TerrainBlockVisualize>();
    public Dictionary<TerrainBlock, TerrainBlockVisualize> TerrainBlocksVisualizeDictDestoryBC = new Dictionary<TerrainBlock, TerrainBlockVisualize>();
    public Dictionary<TerrainBlock, TerrainBlockVisualize> TerrainBlocksVisualizeDictDestoryBCT = new Dictionary<TerrainBlock, TerrainBlockVisualize>();
    /// <summary>
    /// Power cable entries keyed by the string BMF.GetPCKey builds from a block and a
    /// DirectionType, so one block can hold a separate entry per direction. The same key and entry
    /// are mirrored in the chunk's TerrainBlocksVisualizePCs, and SetTerrainBlockVisualizePC keeps
    /// the two in step.
    /// </summary>
    public Dictionary<string, TerrainBlockVisualizePC> TerrainBlockVisualizePCsDict = new Dictionary<string, TerrainBlockVisualizePC>();
    /// <summary>
    /// One roof entry per block. Dictionary.Add in AddTerrainBlockVisualizeRoof throws
    /// ArgumentException when the block already has one.
    /// </summary>
    public Dictionary<TerrainBlock, TerrainBlockVisualizeRoof> TerrainBlockVisualizeRoofDict = new Dictionary<TerrainBlock, TerrainBlockVisualizeRoof>();
    /// <summary>
    /// Floors reuse the TerrainBlockVisualizeRoof type but live in their own table and chunk list,
    /// so a block can carry a roof entry and a floor entry at once without either neighbour search
    /// seeing the other.
    /// </summary>
    public Dictionary<TerrainBlock, TerrainBlockVisualizeRoof> TerrainBlockVisualizeFloorDict = new Dictionary<TerrainBlock, TerrainBlockVisualizeRoof>();
    /// <summary>
    /// Walls, door frames and window frames all use TerrainBlockVisualizeWall and differ only by
    /// WallType. Wall neighbour searches read all three tables.
    /// </summary>
    public Dictionary<TerrainBlock, TerrainBlockVisualizeWall> TerrainBlockVisualizeWallDict = new Dictionary<TerrainBlock, TerrainBlockVisualizeWall>();
    public Dictionary<TerrainBlock, TerrainBlockVisualizeWall> TerrainBlockVisualizeDoorFrameDict = new Dictionary<TerrainBlock, TerrainBlockVisualizeWall>();
    public Dictionary<TerrainBlock, TerrainBlockVisualizeWall> TerrainBlockVisualizeWindowFrameDict = new Dictionary<TerrainBlock, TerrainBlockVisualizeWall>();
    /// <summary>
    /// Inner constructions have no neighbour recompute: their Add and Remove methods rebuild the
    /// chunk mesh directly.
    /// </summary>
    public Dictionary<TerrainBlock, TerrainBlockVisualizeConstructionInner> TerrainBlockVisualizeConstructionInnerDict = new Dictionary<TerrainBlock, TerrainBlockVisualizeConstructionInner>();
    public Dictionary<TerrainBlock, TerrainBlockVisualizeFence> TerrainBlockVisualizeFenceDict = new Dictionary<TerrainBlock, TerrainBlockVisualizeFence>();
    /// <summary>
    /// Battlements are keyed by BMF.GetBattlementsKey of block and rotation, so differently rotated
    /// battlements on the same block are separate entries. The chunk's
    /// TerrainBlocksVisualizeBattlement mirrors this table with the same keys.
    /// </summary>
    public Dictionary<string, TerrainBlockVisualizeBattlement> TerrainBlockVisualizeBattlementDict = new Dictionary<string, TerrainBlockVisualizeBattlement>();

    /// <summary>
    /// Chunks waiting for a roof mesh rebuild. Each of these six queues holds a chunk at most once.
    /// The AddTerrainChunkToVisualize methods fill them during a recompute, and the matching
    /// Execute method rebuilds each listed chunk once and empties the list.
    /// </summary>
    private List<TerrainChunkVisualize> TerrainChunkVisualizeToUpdateRoof = new List<TerrainChunkVisualize>();
    private List<TerrainChunkVisualize> TerrainChunkVisualizeToUpdateFloor = new List<TerrainChunkVisualize>();
    private List<TerrainChunkVisualize> TerrainChunkVisualizeToUpdateBattlement = new List<TerrainChunkVisualize>();
    private List<TerrainChunkVisualize> TerrainChunkVisualizeToUpdateWall = new List<TerrainChunkVisualize>();
    private List<TerrainChunkVisualize> TerrainChunkVisualizeToUpdateDoorFrame = new List<TerrainChunkVisualize>();
    private List<TerrainChunkVisualize> TerrainChunkVisualizeToUpdateWindowFrame = new List<TerrainChunkVisualize>();

    /// <summary>
    /// Scratch list the single-block mine/destroy overloads wrap their block in. It is cleared and
    /// reused on every such call, so no caller may keep it or rely on its contents afterwards.
    /// </summary>
    private List<TerrainBlock> terrainBlocksToCheck = new List<TerrainBlock>();
    /// <summary>
    /// Chunks touched by the current mine, destroy or color call. It is cleared at the start of
    /// each such public call, filled while entries are recomputed, and read by the final loop,
    /// which rebuilds exactly these chunks.
    /// </summary>
    private List<TerrainChunk3Y> terrainChunksToCheck = new List<TerrainChunk3Y>();
    /// <summary>
    /// Asks every chunk visualizer to destroy its content, then empties all thirteen tables. The
    /// work runs on the first MoveNext, before the single yield, so a coroutine caller sees it done
    /// one frame before the routine reports completion.
    /// </summary>
    public IEnumerator DestroyAll()
    {
        foreach (var c in TerrainChunksVisualizeDict)
        {
            c.Value.DestroyAll();
        }
        // The tables are cleared only after the loop, because a Dictionary cannot be modified
        // while a foreach is enumerating it.
        TerrainChunksVisualizeDict.Clear();
        TerrainBlocksVisualizeDictMine.Clear();
        TerrainBlocksVisualizeDictDestoryBC.Clear();
        TerrainBlocksVisualizeDictDestoryBCT.Clear();
        TerrainBlockVisualizePCsDict.Clear();
        TerrainBlockVisualizeRoofDict.Clear();
        TerrainBlockVisualizeFloorDict.Clear();
        TerrainBlockVisualizeWallDict.Clear();
        TerrainBlockVisualizeDoorFrameDict.Clear();
        TerrainBlockVisualizeWindowFrameDict.Clear();
        TerrainBlockVisualizeConstructionInnerDict.Clear();
        TerrainBlockVisualizeFenceDict.Clear();
        TerrainBlockVisualizeBattlementDict.Clear();
        yield return null;
    }

    /// <summary>
    /// Prepares the small plane mesh info held by this component. Nothing else in this class
    /// depends on having called it first.
    /// </summary>
    public void Init()
    {
        MeshPlaneInfoTerrainBlockVisualizeSmall.Init();
    }

    /// <summary>
    /// Returns the chunk visualizer for a chunk, creating, initialising and registering one on the
    /// first request. For example, the first call for chunk K builds and stores a visualizer, and
    /// every later call for K returns that same object. Every Add and Remove path in this class
    /// goes through here.
    /// </summary>
    public TerrainChunkVisualize GetTerrainMineVisualizeChunk(TerrainChunk3Y terrainChunk)
    {
        if (TerrainChunksVisualizeDict.ContainsKey(terrainChunk))
        {
            return TerrainChunksVisualizeDict[terrainChunk];
        }
        TerrainChunkVisualize terrainChunkVisualize = new TerrainChunkVisualize();
        terrainChunkVisualize.TerrainChunk3Y = terrainChunk;
        // Init gets this component's transform along with the chunk. The chunk is also assigned to
        // the TerrainChunk3Y field just before.
        terrainChunkVisualize.Init(terrainChunk, transform);

        // The visualizer is registered only after Init returns, so an exception in Init leaves no
        // half-built entry in the table.
        TerrainChunksVisualizeDict.Add(terrainChunk, terrainChunkVisualize);
        return terrainChunkVisualize;
    }

    #region TerrainBlockVisualizeRoof

    /// <summary>
    /// Forwards ResetTransparentMode to every chunk visualizer that exists. Chunks never requested
    /// through GetTerrainMineVisualizeChunk have none and are skipped.
    /// </summary>
    public void ResetTransparenMode()
    {
        foreach (KeyValuePair<TerrainChunk3Y, TerrainChunkVisualize> v in TerrainChunksVisualizeDict)
        {
            v.Value.ResetTransparentMode();
        }
    }

    /// <summary>
    /// List.Contains is a linear scan. It keeps each chunk in the queue once, so a chunk holding
    /// several changed neighbours is still rebuilt once per flush.
    /// </summary>
    private void AddTerrainChunkToVisualizeRoof(TerrainChunkVisualize t)
    {
        if (!TerrainChunkVisualizeToUpdateRoof.Contains(t))
        {
            TerrainChunkVisualizeToUpdateRoof.Add(t);
        }
    }

    /// <summary>
    /// Rebuilds the roof mesh of each queued chunk, then empties the queue so the next change
    /// starts from an empty list.
    /// </summary>
    private void ExecuteTerrainChunkToVisualizeRoof()
    {
        foreach (TerrainChunkVisualize term in TerrainChunkVisualizeToUpdateRoof)
        {
            term.RecreateMeshRoof();
        }
        TerrainChunkVisualizeToUpdateRoof.Clear();
    }

    /// <summary>
    /// Creates nothing. When the block already has a roof entry, it reruns the neighbourhood
    /// recompute for that stored entry; otherwise it does nothing. Only b.TerrainBlock is read, and
    /// the stored entry's own info is what gets recomputed.
    /// </summary>
    public void TryCreateTerrainBlockVisualizerRoof(BuildConstructionInfoSingle b)
    {
        if (TerrainBlockVisualizeRoofDict.ContainsKey(b.TerrainBlock))
        {
            RecalculateVisibilityRoofAround(TerrainBlockVisualizeRoofDict[b.TerrainBlock]);
        }
    }

    /// <summary>
    /// Registers a roof entry in the table and in the chunk's TerrainBlocksRoof list, then
    /// recomputes its connectors and those of its side neighbours. Dictionary.Add throws
    /// ArgumentException for a block that already has a roof entry, before either collection
    /// changes.
    /// </summary>
    public void AddTerrainBlockVisualizeRoof(BuildConstructionInfoSingle b, Color color)
    {
        TerrainBlockVisualizeRoof terrainBlockVisualizeRoof = new TerrainBlockVisualizeRoof()
        {
            BuildConstructionInfoSingle = b,
            Color = color
        };
        TerrainBlockVisualizeRoofDict.Add(b.TerrainBlock, terrainBlockVisualizeRoof);
        TerrainChunkVisualize terrainChunk = GetTerrainMineVisualizeChunk(b.TerrainBlock.TerrainChunk3Y);
        terrainChunk.TerrainBlocksRoof.Add(terrainBlockVisualizeRoof);

        RecalculateVisibilityRoofAround(terrainBlockVisualizeRoof);
    }

    /// <summary>
    /// Indexing throws KeyNotFoundException when the block has no roof entry. The entry leaves both
    /// collections and is then still passed to the recompute. Its own connectors are recalculated,
    /// and because it is no longer in the table, its neighbours now find no roof on that side.
    /// </summary>
    public void RemoveTerrainBlockVisualizeRoof(BuildConstructionInfoSingle b)
    {
        TerrainBlockVisualizeRoof terrainBlockVisualizeRoof = TerrainBlockVisualizeRoofDict[b.TerrainBlock];
        TerrainBlockVisualizeRoofDict.Remove(b.TerrainBlock);
        TerrainChunkVisualize terrainChunk = GetTerrainMineVisualizeChunk(b.TerrainBlock.TerrainChunk3Y);
        terrainChunk.TerrainBlocksRoof.Remove(terrainBlockVisualizeRoof);

        RecalculateVisibilityRoofAround(terrainBlockVisualizeRoof);
    }

    /// <summary>
    /// Recomputes t, then the roof entries on its front, right, back and left blocks, so both sides
    /// of every shared edge agree. A side block without a roof entry becomes null, which
    /// RecalculateVisibilityRoof ignores.
    /// </summary>
    private void RecalculateVisibilityRoofAround(TerrainBlockVisualizeRoof t)
    {
        RecalculateVisibilityRoof(t);

        var terrainBlockF = TF.TerrainBlockFrontBlock(t.BuildConstructionInfoSingle.TerrainBlock);
        var terrainBlockR = TF.TerrainBlockRightBlock(t.BuildConstructionInfoSingle.TerrainBlock);
        var terrainBlockB = TF.TerrainBlockBackBlock(t.BuildConstructionInfoSingle.TerrainBlock);
        var terrainBlockL = TF.TerrainBlockLeftBlock(t.BuildConstructionInfoSingle.TerrainBlock);

        var buildConstructionInfoSingleF = TerrainBlockVisualizeRoofDict.ContainsKey(terrainBlockF) ? TerrainBlockVisualizeRoofDict[terrainBlockF] : null;
        var buildConstructionInfoSingleR = TerrainBlockVisualizeRoofDict.ContainsKey(terrainBlockR) ? TerrainBlockVisualizeRoofDict[terrainBlockR] : null;
        var buildConstructionInfoSingleB = TerrainBlockVisualizeRoofDict.ContainsKey(terrainBlockB) ? TerrainBlockVisualizeRoofDict[terrainBlockB] : null;
        var buildConstructionInfoSingleL = TerrainBlockVisualizeRoofDict.ContainsKey(terrainBlockL) ? TerrainBlockVisualizeRoofDict[terrainBlockL] : null;

        RecalculateVisibilityRoof(buildConstructionInfoSingleF);
        RecalculateVisibilityRoof(buildConstructionInfoSingleR);
        RecalculateVisibilityRoof(buildConstructionInfoSingleB);
        RecalculateVisibilityRoof(buildConstructionInfoSingleL);
        // Flushing once here, not inside RecalculateVisibilityRoof, lets the five recomputes above
        // share a single rebuild per chunk.
        ExecuteTerrainChunkToVisualizeRoof();
    }

    /// <summary>
    /// Works out t's roof connectors from what sits on its four side blocks and writes them into
    /// t.BuildConstructionInfoSingle through ref, then queues t's chunk. A null t returns at once,
    /// so callers can pass a missing neighbour straight in.
    /// </summary>
    private void RecalculateVisibilityRoof(TerrainBlockVisualizeRoof t)
    {
        if (t == null)
        {
            return;
        }
        var terrainBlockF = TF.TerrainBlockFrontBlock(t.BuildConstructionInfoSingle.TerrainBlock);
        var terrainBlockR = TF.TerrainBlockRightBlock(t.BuildConstructionInfoSingle.TerrainBlock);
        var terrainBlockB = TF.TerrainBlockBackBlock(t.BuildConstructionInfoSingle.TerrainBlock);
        var terrainBlockL = TF.TerrainBlockLeftBlock(t.BuildConstructionInfoSingle.TerrainBlock);

        var buildConstructionInfoSingleF = TerrainBlockVisualizeRoofDict.ContainsKey(terrainBlockF) ? TerrainBlockVisualizeRoofDict[terrainBlockF] : null;
        var buildConstructionInfoSingleR = TerrainBlockVisualizeRoofDict.ContainsKey(terrainBlockR) ? TerrainBlockVisualizeRoofDict[terrainBlockR] : null;
        var buildConstructionInfoSingleB = TerrainBlockVisualizeRoofDict.ContainsKey(terrainBlockB) ? TerrainBlockVisualizeRoofDict[terrainBlockB] : null;
        var buildConstructionInfoSingleL = TerrainBlockVisualizeRoofDict.ContainsKey(terrainBlockL) ? TerrainBlockVisualizeRoofDict[terrainBlockL] : null;

        // A side block with no roof entry is set to null, so the database lookups below see only
        // blocks that carry a roof visualizer.
        if (buildConstructionInfoSingleF == null)
        {
            terrainBlockF = null;
        }
        if (buildConstructionInfoSingleR == null)
        {
            terrainBlockR = null;
        }
        if (buildConstructionInfoSingleB == null)
        {
            terrainBlockB = null;
        }
        if (buildConstructionInfoSingleL == null)
        {
            terrainBlockL = null;
        }
        // terrainBlockChange is passed as every second ref argument of RotateByRotationType. Its
        // value is not read afterwards.
        TerrainBlock terrainBlockChange = null;
        // The four side blocks go by ref to BMF.RotateByRotationType with the entry's
        // RotationType, which may rewrite them. Every step after this reads the values as that
        // call leaves them.
        BMF.RotateByRotationType<TerrainBlock>(t.BuildConstructionInfoSingle.RotationType, ref terrainBlockF, ref terrainBlockChange,
                                               ref terrainBlockR, ref terrainBlockChange,
                                               ref terrainBlockB, ref terrainBlockChange,
                                               ref terrainBlockL, ref terrainBlockChange);

        // Looks up the build component stored in MainManager.TerrainBlockInfoDataBase for each
        // side block, as BuildComponentBase.
        var buildComponentBaseTBF = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentBase>(terrainBlockF);
        var buildComponentBaseTBR = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentBase>(terrainBlockR);
        var buildComponentBaseTBB = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentBase>(terrainBlockB);
        var buildComponentBaseTBL = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentBase>(terrainBlockL);
        // A side counts only when its component is one of six types: roof, chimney or foundation,
        // or the pre- form of one of these. Any other component is dropped to null and handled
        // like an empty side. The same six-type test is repeated for all four sides.
        if (!BMF.IsBuildComponentOfType(buildComponentBaseTBF, new System.Type[] { typeof(BuildComponentRoof), typeof(BuildComponentPreRoof), typeof(BuildComponentChimney), typeof(BuildComponentPreChimney), typeof(BuildComponentFoundation), typeof(BuildComponentPreFoundation) }))
        {
            buildComponentBaseTBF = null;
        }
        if (!BMF.IsBuildComponentOfType(buildComponentBaseTBR, new System.Type[] { typeof(BuildComponentRoof), typeof(BuildComponentPreRoof), typeof(BuildComponentChimney), typeof(BuildComponentPreChimney), typeof(BuildComponentFoundation), typeof(BuildComponentPreFoundation) }))
        {
            buildComponentBaseTBR = null;
        }
        if (!BMF.IsBuildComponentOfType(buildComponentBaseTBB, new System.Type[] { typeof(BuildComponentRoof), typeof(BuildComponentPreRoof), typeof(BuildComponentChimney), typeof(BuildComponentPreChimney), typeof(BuildComponentFoundation), typeof(BuildComponentPreFoundation) }))
        {
            buildComponentBaseTBB = null;
        }
        if (!BMF.IsBuildComponentOfType(buildComponentBaseTBL, new System.Type[] { typeof(BuildComponentRoof), typeof(BuildComponentPreRoof), typeof(BuildComponentChimney), typeof(BuildComponentPreChimney), typeof(BuildComponentFoundation), typeof(BuildComponentPreFoundation) }))
        {
            buildComponentBaseTBL = null;
        }

        // Roof info for each remaining side comes from BMF.TryGetBuildRoofInfoSingle and is passed
        // with t's own info, by ref, to CaluclateBuildRoofInfoConnectors, which sets t's
        // connectors.
        var bsF = BMF.TryGetBuildRoofInfoSingle(buildComponentBaseTBF);
        var bsR = BMF.TryGetBuildRoofInfoSingle(buildComponentBaseTBR);
        var bsB = BMF.TryGetBuildRoofInfoSingle(buildComponentBaseTBB);
        var bsL = BMF.TryGetBuildRoofInfoSingle(buildComponentBaseTBL);

        BMF.CaluclateBuildRoofInfoConnectors(ref t.BuildConstructionInfoSingle, bsF, bsR, bsB, bsL);

        // Only queued here. The mesh rebuild waits for ExecuteTerrainChunkToVisualizeRoof at the
        // end of RecalculateVisibilityRoofAround.
        AddTerrainChunkToVisualizeRoof(GetTerrainMineVisualizeChunk(t.BuildConstructionInfoSingle.TerrainBlock.TerrainChunk3Y));
    }

    #endregion

    #region TerrainBlockVisualizeFloor

    /// <summary>
    /// Adds a chunk to the floor queue only if it is not already there.
    /// </summary>
    private void AddTerrainChunkToVisualizeFloor(TerrainChunkVisualize t)
    {
        if (!TerrainChunkVisualizeToUpdateFloor.Contains(t))
        {
            TerrainChunkVisualizeToUpdateFloor.Add(t);
        }
    }

    /// <summary>
    /// Rebuilds the floor mesh of each queued chunk once, then empties the queue.
    /// </summary>
    private void ExecuteTerrainChunkToVisualizeFloor()
    {
        foreach (TerrainChunkVisualize term in TerrainChunkVisualizeToUpdateFloor)
        {
            term.RecreateMeshFloor();
        }
        TerrainChunkVisualizeToUpdateFloor.Clear();
    }

    /// <summary>
    /// Recomputes nothing unless the block already has a floor entry. When it does, the stored
    /// entry and its four side neighbours are recomputed and their chunks rebuilt.
    /// </summary>
    public void TryReCreateTerrainBlockVisualizerFloor(BuildConstructionInfoSingle b)
    {
        if (TerrainBlockVisualizeFloorDict.ContainsKey(b.TerrainBlock))
        {
            RecalculateVisibilityFloorAround(TerrainBlockVisualizeFloorDict[b.TerrainBlock]);
        }
    }

    /// <summary>
    /// Registers a floor entry in the floor table and the chunk's TerrainBlocksFloor list, then
    /// recomputes it and its neighbours. A second floor on the same block makes Dictionary.Add
    /// throw ArgumentException.
    /// </summary>
    public void AddTerrainBlockVisualizeFloor(BuildConstructionInfoSingle b, Color color)
    {
        TerrainBlockVisualizeRoof terrainBlockVisualizeRoof = new TerrainBlockVisualizeRoof()
        {
            BuildConstructionInfoSingle = b,
            Color = color
        };
        TerrainBlockVisualizeFloorDict.Add(b.TerrainBlock, terrainBlockVisualizeRoof);
        TerrainChunkVisualize terrainChunk = GetTerrainMineVisualizeChunk(b.TerrainBlock.TerrainChunk3Y);
        terrainChunk.TerrainBlocksFloor.Add(terrainBlockVisualizeRoof);

        RecalculateVisibilityFloorAround(terrainBlockVisualizeRoof);
    }

    /// <summary>
    /// Throws KeyNotFoundException when the block has no floor entry. After removal, the recompute
    /// still runs on the removed entry, and its neighbours now treat that side as empty.
    /// </summary>
    public void RemoveTerrainBlockVisualizeFloor(BuildConstructionInfoSingle b)
    {
        TerrainBlockVisualizeRoof terrainBlockVisualizeRoof = TerrainBlockVisualizeFloorDict[b.TerrainBlock];
        TerrainBlockVisualizeFloorDict.Remove(b.TerrainBlock);
        TerrainChunkVisualize terrainChunk = GetTerrainMineVisualizeChunk(b.TerrainBlock.TerrainChunk3Y);
        terrainChunk.TerrainBlocksFloor.Remove(terrainBlockVisualizeRoof);

        RecalculateVisibilityFloorAround(terrainBlockVisualizeRoof);
    }

    /// <summary>
    /// Recomputes t and the floor entries on its four side blocks, then flushes the floor queue
    /// once so each touched chunk is rebuilt a single time.
    /// </summary>
    private void RecalculateVisibilityFloorAround(TerrainBlockVisualizeRoof t)
    {
        RecalculateVisibilityFloor(t);

        var terrainBlockF = TF.TerrainBlockFrontBlock(t.BuildConstructionInfoSingle.TerrainBlock);
        var terrainBlockR = TF.TerrainBlockRightBlock(t.BuildConstructionInfoSingle.TerrainBlock);
        var terrainBlockB = TF.TerrainBlockBackBlock(t.BuildConstructionInfoSingle.TerrainBlock);
        var terrainBlockL = TF.TerrainBlockLeftBlock(t.BuildConstructionInfoSingle.TerrainBlock);

        var buildConstructionInfoSingleF = TerrainBlockVisualizeFloorDict.ContainsKey(terrainBlockF) ? TerrainBlockVisualizeFloorDict[terrainBlockF] : null;
        var buildConstructionInfoSingleR = TerrainBlockVisualizeFloorDict.ContainsKey(terrainBlockR) ? TerrainBlockVisualizeFloorDict[terrainBlockR] : null;
        var buildConstructionInfoSingleB = TerrainBlockVisualizeFloorDict.ContainsKey(terrainBlockB) ? TerrainBlockVisualizeFloorDict[terrainBlockB] : null;
        var buildConstructionInfoSingleL = TerrainBlockVisualizeFloorDict.ContainsKey(terrainBlockL) ? TerrainBlockVisualizeFloorDict[terrainBlockL] : null;

        RecalculateVisibilityFloor(buildConstructionInfoSingleF);
        RecalculateVisibilityFloor(buildConstructionInfoSingleR);
        RecalculateVisibilityFloor(buildConstructionInfoSingleB);
        RecalculateVisibilityFloor(buildConstructionInfoSingleL);
        ExecuteTerrainChunkToVisualizeFloor();
    }

    /// <summary>
    /// Sets two independent sets of foundation connector flags on t. FoundationConnectorInfo passes
    /// true for a side only when that side has no floor entry. FoundationConnectorInfoT also passes
    /// true when t's block is active and the neighbour's block is not. Example: if t is active and
    /// its front neighbour has a floor entry but is inactive, the front flag is false for the first
    /// set and true for the second. If t is inactive, both sets get the same flags.
    /// </summary>
    private void RecalculateVisibilityFloor(TerrainBlockVisualizeRoof t)
    {
        if (t == null)
        {
            return;
        }
        // Read once and reused for all four sides of the second check.
        bool isCurrentBlockActive = t.BuildConstructionInfoSingle.TerrainBlock.IsActive;
        var terrainBlockF = TF.TerrainBlockFrontBlock(t.BuildConstructionInfoSingle.TerrainBlock);
        var terrainBlockR = TF.TerrainBlockRightBlock(t.BuildConstructionInfoSingle.TerrainBlock);
        var terrainBlockB = TF.TerrainBlockBackBlock(t.BuildConstructionInfoSingle.TerrainBlock);
        var terrainBlockL = TF.TerrainBlockLeftBlock(t.BuildConstructionInfoSingle.TerrainBlock);

        var buildConstructionInfoSingleF = TerrainBlockVisualizeFloorDict.ContainsKey(terrainBlockF) ? TerrainBlockVisualizeFloorDict[terrainBlockF] : null;
        var buildConstructionInfoSingleR = TerrainBlockVisualizeFloorDict.ContainsKey(terrainBlockR) ? TerrainBlockVisualizeFloorDict[terrainBlockR] : null;
        var buildConstructionInfoSingleB = TerrainBlockVisualizeFloorDict.ContainsKey(terrainBlockB) ? TerrainBlockVisualizeFloorDict[terrainBlockB] : null;
        var buildConstructionInfoSingleL = TerrainBlockVisualizeFloorDict.ContainsKey(terrainBlockL) ? TerrainBlockVisualizeFloorDict[terrainBlockL] : null;

        // First set: a side gets true only when there is no floor entry on it.
        BMF.CheckFoundationVisibility(ref t.BuildConstructionInfoSingle.FoundationConnectorInfo,
            buildConstructionInfoSingleF == null,
            buildConstructionInfoSingleR == null,
            buildConstructionInfoSingleB == null,
            buildConstructionInfoSingleL == null);

        // Second set: each null test comes first in its ||, so a neighbour's block is only read
        // when a floor entry exists there.
        BMF.CheckFoundationVisibility(ref t.BuildConstructionInfoSingle.FoundationConnectorInfoT,
            buildConstructionInfoSingleF == null || (isCurrentBlockActive && !buildConstructionInfoSingleF.BuildConstructionInfoSingle.TerrainBlock.IsActive),
            buildConstructionInfoSingleR == null || (isCurrentBlockActive && !buildConstructionInfoSingleR.BuildConstructionInfoSingle.TerrainBlock.IsActive),
            buildConstructionInfoSingleB == null || (isCurrentBlockActive && !buildConstructionInfoSingleB.BuildConstructionInfoSingle.TerrainBlock.IsActive),
            buildConstructionInfoSingleL == null || (isCurrentBlockActive && !buildConstructionInfoSingleL.BuildConstructionInfoSingle.TerrainBlock.IsActive));

        // Queued only; RecalculateVisibilityFloorAround flushes the queue.
        AddTerrainChunkToVisualizeFloor(GetTerrainMineVisualizeChunk(t.BuildConstructionInfoSingle.TerrainBlock.TerrainChunk3Y));
    }

    #endregion

    #region TerrainBlockVisualizeBattlement

    /// <summary>
    /// Adds a chunk to the battlement queue only if it is not already there.
    /// </summary>
    private void AddTerrainChunkToVisualizeBattlement(TerrainChunkVisualize t)
    {
        if (!TerrainChunkVisualizeToUpdateBattlement.Contains(t))
        {
            TerrainChunkVisualizeToUpdateBattlement.Add(t);
        }
    }

    /// <summary>
    /// Rebuilds the battlement mesh of each queued chunk once, then empties the queue.
    /// </summary>
    private void ExecuteTerrainChunkToVisualizeBattlement()
    {
        foreach (TerrainChunkVisualize term in TerrainChunkVisualizeToUpdateBattlement)
        {
            term.RecreateMeshBattlement();
        }
        TerrainChunkVisualizeToUpdateBattlement.Clear();
    }

    /// <summary>
    /// Stores the battlement under its block-and-rotation key in both the table and the chunk's
    /// TerrainBlocksVisualizeBattlement, then recomputes it and its linked neighbours.
    /// Dictionary.Add throws ArgumentException if that key is already taken.
    /// </summary>
    public void AddTerrainBlockVisualizeBattlement(BuildBattlementInfoSingle b, Color color)
    {
        TerrainBlockVisualizeBattlement terrainBlockVisualizeBattlement = new TerrainBlockVisualizeBattlement()
        {
            BuildBattlementInfoSingle = b,
            Color = color
        };
        string key = BMF.GetBattlementsKey(b.TerrainBlock, b.RotationType);
        TerrainBlockVisualizeBattlementDict.Add(key, terrainBlockVisualizeBattlement);
        TerrainChunkVisualize terrainChunk = GetTerrainMineVisualizeChunk(b.TerrainBlock.TerrainChunk3Y);
        terrainChunk.TerrainBlocksVisualizeBattlement.Add(key, terrainBlockVisualizeBattlement);
        RecheckVisibilityBattlementAround(terrainBlockVisualizeBattlement);
    }

    /// <summary>
    /// Throws KeyNotFoundException when no battlement has this key. The removed entry is then
    /// recomputed together with its neighbours, which no longer find it and so close the side
    /// facing it.
    /// </summary>
    public void RemoveTerrainBlockVisualizeBattlement(BuildBattlementInfoSingle buildBattlementInfoSingle)
    {
        string key = BMF.GetBattlementsKey(buildBattlementInfoSingle.TerrainBlock, buildBattlementInfoSingle.RotationType);
        TerrainBlockVisualizeBattlement terrainBlockVisualizeBattlement = TerrainBlockVisualizeBattlementDict[key];
        TerrainBlockVisualizeBattlementDict.Remove(key);
        TerrainChunkVisualize terrainChunk = GetTerrainMineVisualizeChunk(buildBattlementInfoSingle.TerrainBlock.TerrainChunk3Y);
        terrainChunk.TerrainBlocksVisualizeBattlement.Remove(key);
        RecheckVisibilityBattlementAround(terrainBlockVisualizeBattlement);
    }

    /// <summary>
    /// Recomputes t, then every battlement entry found in one of the six slots
    /// RecheckVisibilityBattlement inspects, so both ends of each possible link are refreshed, and
    /// then flushes the battlement queue once. A slot is visited only when its key is non-null and
    /// present in the table.
    /// </summary>
    public void RecheckVisibilityBattlementAround(TerrainBlockVisualizeBattlement t)
    {
        RecheckVisibilityBattlement(t);

        BuildBattlementInfoSingle buildBattlementInfoSingle = t.BuildBattlementInfoSingle;
        // Slot positions are t's block index plus an offset rotated by t's RotationType. If the
        // rotation returns the offset unchanged and the index is (4,2,7), then F is (5,2,7), FL is
        // (5,2,8), L is (3,2,7) and LB is (3,2,8). FR and LF are t's own block under other
        // rotations.
        Vector3Int offsetF = buildBattlementInfoSingle.TerrainBlock.TerrainBlockIndex + BuildingManager.GetRotatetTerrainBlockIndex(new Vector3Int(1, 0, 0), buildBattlementInfoSingle.RotationType);
        Vector3Int offsetFL = buildBattlementInfoSingle.TerrainBlock.TerrainBlockIndex + BuildingManager.GetRotatetTerrainBlockIndex(new Vector3Int(1, 0, 1), buildBattlementInfoSingle.RotationType);
        Vector3Int offsetL = buildBattlementInfoSingle.TerrainBlock.TerrainBlockIndex + BuildingManager.GetRotatetTerrainBlockIndex(new Vector3Int(-1, 0, 0), buildBattlementInfoSingle.RotationType);
        Vector3Int offsetLB = buildBattlementInfoSingle.TerrainBlock.TerrainBlockIndex + BuildingManager.GetRotatetTerrainBlockIndex(new Vector3Int(-1, 0, 1), buildBattlementInfoSingle.RotationType);

        // The slot-to-rotation pairing used in the lookups matches the one in
        // RecheckVisibilityBattlement, which keeps the entries refreshed here the same as the ones
        // it checks. The pairs are F with rotationTypeF, FL with rotationTypeFR, the own block
        // with rotationTypeR and rotationTypeLB, L with rotationTypeFL, and LB with rotationTypeL.
        var rotationTypeF = BuildingManager.GetRotatedRotationType(BuildComponentBase.ROATATION_TYPE.DEG_0, buildBattlementInfoSingle.RotationType);
        var rotationTypeFL = BuildingManager.GetRotatedRotationType(BuildComponentBase.ROATATION_TYPE.DEG_0, buildBattlementInfoSingle.RotationType);
        var rotationTypeFR = BuildingManager.GetRotatedRotationType(BuildComponentBase.ROATATION_TYPE.DEG_270, buildBattlementInfoSingle.RotationType);
        var rotationTypeL = BuildingManager.GetRotatedRotationType(BuildComponentBase.ROATATION_TYPE.DEG_90, buildBattlementInfoSingle.RotationType);
        var rotationTypeR = BuildingManager.GetRotatedRotationType(BuildComponentBase.ROATATION_TYPE.DEG_90, buildBattlementInfoSingle.RotationType);
        var rotationTypeLB = BuildingManager.GetRotatedRotationType(BuildComponentBase.ROATATION_TYPE.DEG_270, buildBattlementInfoSingle.RotationType);

        var buildComponentBaseF = BMF.GetBuildComponentBaseBattlementAt(TF.GetTerrainBlockAtIndex(offsetF), rotationTypeF);
        var buildComponentBaseFL = BMF.GetBuildComponentBaseBattlementAt(TF.GetTerrainBlockAtIndex(offsetFL), rotationTypeFR);
        var buildComponentBaseFR = BMF.GetBuildComponentBaseBattlementAt(buildBattlementInfoSingle.TerrainBlock, rotationTypeR);

        var buildComponentBaseL = BMF.GetBuildComponentBaseBattlementAt(TF.GetTerrainBlockAtIndex(offsetL), rotationTypeFL);
        var buildComponentBaseLB = BMF.GetBuildComponentBaseBattlementAt(TF.GetTerrainBlockAtIndex(offsetLB), rotationTypeL);
        var buildComponentBaseLF = BMF.GetBuildComponentBaseBattlementAt(buildBattlementInfoSingle.TerrainBlock, rotationTypeLB);

        // Keys of the six slots. GetBattlementsKey may give null, and the checks below test for
        // that.
        var keyF = BMF.GetBattlementsKey(TF.GetTerrainBlockAtIndex(offsetF), rotationTypeF);
        var keyFL = BMF.GetBattlementsKey(TF.GetTerrainBlockAtIndex(offsetFL), rotationTypeFR);
        var keyFR = BMF.GetBattlementsKey(buildBattlementInfoSingle.TerrainBlock, rotationTypeR);

        var keyL = BMF.GetBattlementsKey(TF.GetTerrainBlockAtIndex(offsetL), rotationTypeFL);
        var keyLB = BMF.GetBattlementsKey(TF.GetTerrainBlockAtIndex(offsetLB), rotationTypeL);
        var keyLF = BMF.GetBattlementsKey(buildBattlementInfoSingle.TerrainBlock, rotationTypeLB);

        // The null test must come first because Dictionary.ContainsKey throws
        // ArgumentNullException for a null key.
        if (keyF != null && TerrainBlockVisualizeBattlementDict.ContainsKey(keyF))
        {
            RecheckVisibilityBattlement(TerrainBlockVisualizeBattlementDict[keyF]);
        }
        if (keyFL != null && TerrainBlockVisualizeBattlementDict.ContainsKey(keyFL))
        {
            RecheckVisibilityBattlement(TerrainBlockVisualizeBattlementDict[keyFL]);
        }
        if (keyFR != null && TerrainBlockVisualizeBattlementDict.ContainsKey(keyFR))
        {
            RecheckVisibilityBattlement(TerrainBlockVisualizeBattlementDict[keyFR]);
        }

        if (keyL != null && TerrainBlockVisualizeBattlementDict.ContainsKey(keyL))
        {
            RecheckVisibilityBattlement(TerrainBlockVisualizeBattlementDict[keyL]);
        }
        if (keyLB != null && TerrainBlockVisualizeBattlementDict.ContainsKey(keyLB))
        {
            RecheckVisibilityBattlement(TerrainBlockVisualizeBattlementDict[keyLB]);
        }
        if (keyLF != null && TerrainBlockVisualizeBattlementDict.ContainsKey(keyLF))
        {
            RecheckVisibilityBattlement(TerrainBlockVisualizeBattlementDict[keyLF]);
        }
        // One flush after all seven recomputes, so each touched chunk rebuilds its battlement mesh
        // once.
        ExecuteTerrainChunkToVisualizeBattlement();
    }

    /// <summary>
    /// Tells whether this manager holds a battlement visualizer for the block and rotation. A null
    /// key returns false instead of reaching ContainsKey, which would throw on null.
    /// </summary>
    private bool TryGetTerrainBlockVisualizeBattlementAt(TerrainBlock terrainBlock, BuildComponentBase.ROATATION_TYPE rotationType)
    {
        string key = BMF.GetBattlementsKey(terrainBlock, rotationType);
        if (key == null)
        {
            return false;
        }
        return TerrainBlockVisualizeBattlementDict.ContainsKey(key);
    }

    /// <summary>
    /// Picks one connector type for each of t's two ends, R and L, from its six slots, writes them
    /// into t and queues t's chunk. Each end checks three slots in priority order, straight then
    /// corner then stair, and the first slot holding either a build component or a visualizer
    /// decides the end. That end is open only when a visualizer exists there and
    /// IsBattlementConnected agrees.
    /// </summary>
    private void RecheckVisibilityBattlement(TerrainBlockVisualizeBattlement t)
    {
        BuildBattlementInfoSingle buildBattlementInfoSingle = t.BuildBattlementInfoSingle;
        // Both ends start as STRAIGHT_CLOSED, which is the value kept when none of an end's slots
        // holds anything.
        buildBattlementInfoSingle.BattlementConnectorInfo.ConnectorTypeR = BuildComponentBattlement.BATTLEMENT_CONNECTOR_TYPE.STRAIGHT_CLOSED;
        buildBattlementInfoSingle.BattlementConnectorInfo.ConnectorTypeL = BuildComponentBattlement.BATTLEMENT_CONNECTOR_TYPE.STRAIGHT_CLOSED;

        Vector3Int offsetF = buildBattlementInfoSingle.TerrainBlock.TerrainBlockIndex + BuildingManager.GetRotatetTerrainBlockIndex(new Vector3Int(1, 0, 0), buildBattlementInfoSingle.RotationType);
        Vector3Int offsetFL = buildBattlementInfoSingle.TerrainBlock.TerrainBlockIndex + BuildingManager.GetRotatetTerrainBlockIndex(new Vector3Int(1, 0, 1), buildBattlementInfoSingle.RotationType);
        Vector3Int offsetL = buildBattlementInfoSingle.TerrainBlock.TerrainBlockIndex + BuildingManager.GetRotatetTerrainBlockIndex(new Vector3Int(-1, 0, 0), buildBattlementInfoSingle.RotationType);
        Vector3Int offsetLB = buildBattlementInfoSingle.TerrainBlock.TerrainBlockIndex + BuildingManager.GetRotatetTerrainBlockIndex(new Vector3Int(-1, 0, 1), buildBattlementInfoSingle.RotationType);

        var rotationTypeF = BuildingManager.GetRotatedRotationType(BuildComponentBase.ROATATION_TYPE.DEG_0, buildBattlementInfoSingle.RotationType);
        var rotationTypeFL = BuildingManager.GetRotatedRotationType(BuildComponentBase.ROATATION_TYPE.DEG_0, buildBattlementInfoSingle.RotationType);
        var rotationTypeFR = BuildingManager.GetRotatedRotationType(BuildComponentBase.ROATATION_TYPE.DEG_270, buildBattlementInfoSingle.RotationType);
        var rotationTypeL = BuildingManager.GetRotatedRotationType(BuildComponentBase.ROATATION_TYPE.DEG_90, buildBattlementInfoSingle.RotationType);
        var rotationTypeR = BuildingManager.GetRotatedRotationType(BuildComponentBase.ROATATION_TYPE.DEG_90, buildBattlementInfoSingle.RotationType);
        var rotationTypeLB = BuildingManager.GetRotatedRotationType(BuildComponentBase.ROATATION_TYPE.DEG_270, buildBattlementInfoSingle.RotationType);

        // For each slot, the battlement build component at that block and rotation, if any, found
        // through BMF.GetBuildComponentBaseBattlementAt.
        var buildComponentBaseF = BMF.GetBuildComponentBaseBattlementAt(TF.GetTerrainBlockAtIndex(offsetF), rotationTypeF);
        var buildComponentBaseFL = BMF.GetBuildComponentBaseBattlementAt(TF.GetTerrainBlockAtIndex(offsetFL), rotationTypeFR);
        var buildComponentBaseFR = BMF.GetBuildComponentBaseBattlementAt(buildBattlementInfoSingle.TerrainBlock, rotationTypeR);

        var buildComponentBaseL = BMF.GetBuildComponentBaseBattlementAt(TF.GetTerrainBlockAtIndex(offsetL), rotationTypeFL);
        var buildComponentBaseLB = BMF.GetBuildComponentBaseBattlementAt(TF.GetTerrainBlockAtIndex(offsetLB), rotationTypeL);
        var buildComponentBaseLF = BMF.GetBuildComponentBaseBattlementAt(buildBattlementInfoSingle.TerrainBlock, rotationTypeLB);

        // For each slot, whether this manager already shows a battlement there.
        bool bvbbF = TryGetTerrainBlockVisualizeBattlementAt(TF.GetTerrainBlockAtIndex(offsetF), rotationTypeF);
        bool bvbbFL = TryGetTerrainBlockVisualizeBattlementAt(TF.GetTerrainBlockAtIndex(offsetFL), rotationTypeFR);
        bool bvbbFR = TryGetTerrainBlockVisualizeBattlementAt(buildBattlementInfoSingle.TerrainBlock, rotationTypeR);

        bool bvbbL = TryGetTerrainBlockVisualizeBattlementAt(TF.GetTerrainBlockAtIndex(offsetL), rotationTypeFL);
        bool bvbbLB = TryGetTerrainBlockVisualizeBattlementAt(TF.GetTerrainBlockAtIndex(offsetLB), rotationTypeL);
        bool bvbbLF = TryGetTerrainBlockVisualizeBattlementAt(buildBattlementInfoSingle.TerrainBlock, rotationTypeLB);

        // Right end. Example: if slot F holds a build component but no visualizer, the end becomes
        // STRAIGHT_CLOSED and FL and FR are never looked at. If F is empty and FL holds a
        // connected visualizer, the end becomes CONNECTOR_OPEN.
        if (buildComponentBaseF != null || bvbbF)
        {
            bool isConnected = bvbbF && IsBattlementConnected(buildBattlementInfoSingle, buildComponentBaseF);
            buildBattlementInfoSingle.BattlementConnectorInfo.ConnectorTypeR = isConnected ? BuildComponentBattlement.BATTLEMENT_CONNECTOR_TYPE.STRAIGHT_OPEN : BuildComponentBattlement.BATTLEMENT_CONNECTOR_TYPE.STRAIGHT_CLOSED;
        }
        else if (buildComponentBaseFL != null || bvbbFL)
        {
            bool isConnected = bvbbFL && IsBattlementConnected(buildBattlementInfoSingle, buildComponentBaseFL);
            buildBattlementInfoSingle.BattlementConnectorInfo.ConnectorTypeR = isConnected ? BuildComponentBattlement.BATTLEMENT_CONNECTOR_TYPE.CONNECTOR_OPEN : BuildComponentBattlement.BATTLEMENT_CONNECTOR_TYPE.CONNECTOR_CLOSED;
        }
        else if (buildComponentBaseFR != null || bvbbFR)
        {
            bool isConnected = bvbbFR && IsBattlementConnected(buildBattlementInfoSingle, buildComponentBaseFR);
            buildBattlementInfoSingle.BattlementConnectorInfo.ConnectorTypeR = isConnected ? BuildComponentBattlement.BATTLEMENT_CONNECTOR_TYPE.STAIR_OPEN : BuildComponentBattlement.BATTLEMENT_CONNECTOR_TYPE.STAIR_CLOSED;
        }
        // Left end, with the same priority: L gives STRAIGHT, LB gives CONNECTOR and the own-block
        // slot LF gives STAIR.
        if (buildComponentBaseL != null || bvbbL)
        {
            bool isConnected = bvbbL && IsBattlementConnected(buildBattlementInfoSingle, buildComponentBaseL);
            buildBattlementInfoSingle.BattlementConnectorInfo.ConnectorTypeL = isConnected ? BuildComponentBattlement.BATTLEMENT_CONNECTOR_TYPE.STRAIGHT_OPEN : BuildComponentBattlement.BATTLEMENT_CONNECTOR_TYPE.STRAIGHT_CLOSED;
        }
        else if (buildComponentBaseLB != null || bvbbLB)
        {
            bool isConnected = bvbbLB && IsBattlementConnected(buildBattlementInfoSingle, buildComponentBaseLB);
            buildBattlementInfoSingle.BattlementConnectorInfo.ConnectorTypeL = isConnected ? BuildComponentBattlement.BATTLEMENT_CONNECTOR_TYPE.CONNECTOR_OPEN : BuildComponentBattlement.BATTLEMENT_CONNECTOR_TYPE.CONNECTOR_CLOSED;
        }
        else if (buildComponentBaseLF != null || bvbbLF)
        {
            bool isConnected = bvbbLF && IsBattlementConnected(buildBattlementInfoSingle, buildComponentBaseLF);
            buildBattlementInfoSingle.BattlementConnectorInfo.ConnectorTypeL = isConnected ? BuildComponentBattlement.BATTLEMENT_CONNECTOR_TYPE.STAIR_OPEN : BuildComponentBattlement.BATTLEMENT_CONNECTOR_TYPE.STAIR_CLOSED;
        }

        // Writes the updated info back into t before queueing its chunk, so the next mesh rebuild
        // reads the new connector types.
        t.BuildBattlementInfoSingle = buildBattlementInfoSingle;
        AddTerrainChunkToVisualizeBattlement(GetTerrainMineVisualizeChunk(t.BuildBattlementInfoSingle.TerrainBlock.TerrainChunk3Y));
    }

    /// <summary>
    /// Two battlements count as linked unless both of their linked blocks, from
    /// BMF.GetBuildBattlementTerrainBlockLinked, exist and differ in IsActive. Examples: active
    /// with inactive gives false; active with active gives true; one linked block null gives true.
    /// A null b gives false.
    /// </summary>
    private bool IsBattlementConnected(BuildBattlementInfoSingle buildBattlementInfoSingle, BuildComponentBase b)
    {
        if (b == null)
        {
            return false;
        }
        var t1 = BMF.GetBuildBattlementTerrainBlockLinked(buildBattlementInfoSingle.TerrainBlock, buildBattlementInfoSingle.RotationType);
        var t2 = BMF.GetBuildBattlementTerrainBlockLinked(b.TerrainBlock, b.RotationType);
        if (t1 != null && t2 != null)
        {
            if (t1.IsActive != t2.IsActive)
            {
                return false;
            }
        }
        return true;
    }

    #endregion

    #region TerrainBlockVisualizeWall

    /// <summary>
    /// Adds a chunk to the wall queue only if it is not already there.
    /// </summary>
    private void AddTerrainChunkToVisualizeWall(TerrainChunkVisualize t)
    {
        if (!TerrainChunkVisualizeToUpdateWall.Contains(t))
        {
            TerrainChunkVisualizeToUpdateWall.Add(t);
        }
    }

    /// <summary>
    /// Rebuilds the wall mesh of each queued chunk once, then empties the queue.
    /// </summary>
    private void ExecuteTerrainChunkToVisualizeWall()
    {
        foreach (TerrainChunkVisualize term in TerrainChunkVisualizeToUpdateWall)
        {
            term.RecreateMeshWall();
        }
        TerrainChunkVisualizeToUpdateWall.Clear();
    }

    /// <summary>
    /// Stores a WALL-type entry in the wall table and the chunk's TerrainBlocksWall, then rechecks
    /// it and its side neighbours. Dictionary.Add throws ArgumentException for a block that already
    /// has a wall entry.
    /// </summary>
    public void AddTerrainBlockVisualizeWall(BuildWallInfoSingle b, Color color)
    {
        TerrainBlockVisualizeWall terrainBlockVisualizeWall = new TerrainBlockVisualizeWall()
        {
            BuildWallInfoSingle = b,
            Color = color,
            WallType = BMF.WALL_TYPE.WALL
        };
        TerrainBlockVisualizeWallDict.Add(b.TerrainBlock, terrainBlockVisualizeWall);
        TerrainChunkVisualize terrainChunk = GetTerrainMineVisualizeChunk(b.TerrainBlock.TerrainChunk3Y);
        terrainChunk.TerrainBlocksWall.Add(terrainBlockVisualizeWall);

        RecheckVisibilityWallAround(terrainBlockVisualizeWall);
    }

    /// <summary>
    /// Throws KeyNotFoundException when the block has no wall entry. The removed entry is rechecked
    /// together with its neighbours, which now find nothing from the wall table on that side.
    /// </summary>
    public void RemoveTerrainBlockVisualizeWall(BuildWallInfoSingle b)
    {
        TerrainBlockVisualizeWall terrainBlockVisualizeWall = TerrainBlockVisualizeWallDict[b.TerrainBlock];
        TerrainBlockVisualizeWallDict.Remove(b.TerrainBlock);
        TerrainChunkVisualize terrainChunk = GetTerrainMineVisualizeChunk(b.TerrainBlock.TerrainChunk3Y);
        terrainChunk.TerrainBlocksWall.Remove(terrainBlockVisualizeWall);

        RecheckVisibilityWallAround(terrainBlockVisualizeWall);
    }

    /// <summary>
    /// Rechecks t and the wall, window-frame or door-frame entry on each of its four sides. This
    /// way, adding or removing any of the three kinds refreshes adjacent pieces of every kind. All
    /// three queues are flushed because RecheckVisibilityWall queues each entry into the one that
    /// matches its WallType.
    /// </summary>
    public void RecheckVisibilityWallAround(TerrainBlockVisualizeWall t)
    {
        RecheckVisibilityWall(t);

        var terrainBlockF = TF.TerrainBlockFrontBlock(t.BuildWallInfoSingle.TerrainBlock);
        var terrainBlockR = TF.TerrainBlockRightBlock(t.BuildWallInfoSingle.TerrainBlock);
        var terrainBlockB = TF.TerrainBlockBackBlock(t.BuildWallInfoSingle.TerrainBlock);
        var terrainBlockL = TF.TerrainBlockLeftBlock(t.BuildWallInfoSingle.TerrainBlock);

        // Per side, the wall table wins over the window-frame table, which wins over the
        // door-frame table. If a block had entries in several of them, only the first one found is
        // rechecked.
        var buildConstructionInfoSingleF = TerrainBlockVisualizeWallDict.ContainsKey(terrainBlockF) ? TerrainBlockVisualizeWallDict[terrainBlockF] :
                                           TerrainBlockVisualizeWindowFrameDict.ContainsKey(terrainBlockF) ? TerrainBlockVisualizeWindowFrameDict[terrainBlockF] :
                                           TerrainBlockVisualizeDoorFrameDict.ContainsKey(terrainBlockF) ? TerrainBlockVisualizeDoorFrameDict[terrainBlockF] : null;
        var buildConstructionInfoSingleR = TerrainBlockVisualizeWallDict.ContainsKey(terrainBlockR) ? TerrainBlockVisualizeWallDict[terrainBlockR] :
                                           TerrainBlockVisualizeWindowFrameDict.ContainsKey(terrainBlockR) ? TerrainBlockVisualizeWindowFrameDict[terrainBlockR] :
                                           TerrainBlockVisualizeDoorFrameDict.ContainsKey(terrainBlockR) ? TerrainBlockVisualizeDoorFrameDict[terrainBlockR] : null;
        var buildConstructionInfoSingleB = TerrainBlockVisualizeWallDict.ContainsKey(terrainBlockB) ? TerrainBlockVisualizeWallDict[terrainBlockB] :
                                           TerrainBlockVisualizeWindowFrameDict.ContainsKey(terrainBlockB) ? TerrainBlockVisualizeWindowFrameDict[terrainBlockB] :
                                           TerrainBlockVisualizeDoorFrameDict.ContainsKey(terrainBlockB) ? TerrainBlockVisualizeDoorFrameDict[terrainBlockB] : null;
        var buildConstructionInfoSingleL = TerrainBlockVisualizeWallDict.ContainsKey(terrainBlockL) ? TerrainBlockVisualizeWallDict[terrainBlockL] :
                                           TerrainBlockVisualizeWindowFrameDict.ContainsKey(terrainBlockL) ? TerrainBlockVisualizeWindowFrameDict[terrainBlockL] :
                                           TerrainBlockVisualizeDoorFrameDict.ContainsKey(terrainBlockL) ? TerrainBlockVisualizeDoorFrameDict[terrainBlockL] : null;

        RecheckVisibilityWall(buildConstructionInfoSingleF);
        RecheckVisibilityWall(buildConstructionInfoSingleR);
        RecheckVisibilityWall(buildConstructionInfoSingleB);
        RecheckVisibilityWall(buildConstructionInfoSingleL);
        ExecuteTerrainChunkToVisualizeWall();
        ExecuteTerrainChunkToVisualizeWindowFrame();
        ExecuteTerrainChunkToVisualizeDoorFrame();

    }

    /// <summary>
    /// Rechecks one wall, window frame or door frame from its four side blocks and writes the
    /// result into t.BuildWallInfoSingle by ref. Only wall and window-frame entries count as
    /// neighbours here: a side holding only a door frame is treated as empty. A null t returns at
    /// once.
    /// </summary>
    public void RecheckVisibilityWall(TerrainBlockVisualizeWall t)
    {
        if (t == null)
        {
            return;
        }
        BMF.WALL_TYPE wallType = t.WallType;
        var terrainBlockF = TF.TerrainBlockFrontBlock(t.BuildWallInfoSingle.TerrainBlock);
        var terrainBlockR = TF.TerrainBlockRightBlock(t.BuildWallInfoSingle.TerrainBlock);
        var terrainBlockB = TF.TerrainBlockBackBlock(t.BuildWallInfoSingle.TerrainBlock);
        var terrainBlockL = TF.TerrainBlockLeftBlock(t.BuildWallInfoSingle.TerrainBlock);

        var buildConstructionInfoSingleF = TerrainBlockVisualizeWallDict.ContainsKey(terrainBlockF) ? TerrainBlockVisualizeWallDict[terrainBlockF] :
                                           TerrainBlockVisualizeWindowFrameDict.ContainsKey(terrainBlockF) ? TerrainBlockVisualizeWindowFrameDict[terrainBlockF] : null;
        var buildConstructionInfoSingleR = TerrainBlockVisualizeWallDict.ContainsKey(terrainBlockR) ? TerrainBlockVisualizeWallDict[terrainBlockR] :
                                           TerrainBlockVisualizeWindowFrameDict.ContainsKey(terrainBlockR) ? TerrainBlockVisualizeWindowFrameDict[terrainBlockR] : null;
        var buildConstructionInfoSingleB = TerrainBlockVisualizeWallDict.ContainsKey(terrainBlockB) ? TerrainBlockVisualizeWallDict[terrainBlockB] :
                                           TerrainBlockVisualizeWindowFrameDict.ContainsKey(terrainBlockB) ? TerrainBlockVisualizeWindowFrameDict[terrainBlockB] : null;
        var buildConstructionInfoSingleL = TerrainBlockVisualizeWallDict.ContainsKey(terrainBlockL) ? TerrainBlockVisualizeWallDict[terrainBlockL] :
                                           TerrainBlockVisualizeWindowFrameDict.ContainsKey(terrainBlockL) ? TerrainBlockVisualizeWindowFrameDict[terrainBlockL] : null;

        // Throwaway slot passed as every second ref argument of the two RotateByRotationType calls
        // below. Its value is not read afterwards.
        BuildComponentBase buildComponentBaseTBChange = null;


        BuildComponentBase buildComponentBaseWallF = null;
        BuildComponentBase buildComponentBaseWallR = null;
        BuildComponentBase buildComponentBaseWallB = null;
        BuildComponentBase buildComponentBaseWallL = null;
        BuildComponentBase buildComponentBaseWindowFrameF = null;
        BuildComponentBase buildComponentBaseWindowFrameR = null;
        BuildComponentBase buildComponentBaseWindowFrameB = null;
        BuildComponentBase buildComponentBaseWindowFrameL = null;

        // Components are fetched only for sides that carry a wall or window-frame visualizer. For
        // such a side both a wall lookup and a window-frame lookup are made, and GetEntryOfType
        // decides which of them returns a component.
        if (buildConstructionInfoSingleF != null)
        {
            buildComponentBaseWallF = MainManager.TerrainBlockInfoDataBase.GetEntryOfType<BuildComponentWall>(terrainBlockF);
        }
        if (buildConstructionInfoSingleR != null)
        {
            buildComponentBaseWallR = MainManager.TerrainBlockInfoDataBase.GetEntryOfType<BuildComponentWall>(terrainBlockR);
        }
        if (buildConstructionInfoSingleB != null)
        {
            buildComponentBaseWallB = MainManager.TerrainBlockInfoDataBase.GetEntryOfType<BuildComponentWall>(terrainBlockB);
        }
        if (buildConstructionInfoSingleL != null)
        {
            buildComponentBaseWallL = MainManager.TerrainBlockInfoDataBase.GetEntryOfType<BuildComponentWall>(terrainBlockL);
        }
        if (buildConstructionInfoSingleF != null)
        {
            buildComponentBaseWindowFrameF = MainManager.TerrainBlockInfoDataBase.GetEntryOfType<BuildComponentWindowFrame>(terrainBlockF);
        }
        if (buildConstructionInfoSingleR != null)
        {
            buildComponentBaseWindowFrameR = MainManager.TerrainBlockInfoDataBase.GetEntryOfType<BuildComponentWindowFrame>(terrainBlockR);
        }
        if (buildConstructionInfoSingleB != null)
        {
            buildComponentBaseWindowFrameB = MainManager.TerrainBlockInfoDataBase.GetEntryOfType<BuildComponentWindowFrame>(terrainBlockB);
        }
        if (buildConstructionInfoSingleL != null)
        {
            buildComponentBaseWindowFrameL = MainManager.TerrainBlockInfoDataBase.GetEntryOfType<BuildComponentWindowFrame>(terrainBlockL);
        }

        // Both the wall set and the window-frame set pass through RotateByRotationType with the
        // same RotationType, so the two stay aligned side by side.
        BMF.RotateByRotationType<BuildComponentBase>(t.BuildWallInfoSingle.RotationType, ref buildComponentBaseWallF, ref buildComponentBaseTBChange,
                                                     ref buildComponentBaseWallR, ref buildComponentBaseTBChange,
                                                     ref buildComponentBaseWallB, ref buildComponentBaseTBChange,
                                                     ref buildComponentBaseWallL, ref buildComponentBaseTBChange);
        BMF.RotateByRotationType<BuildComponentBase>(t.BuildWallInfoSingle.RotationType, ref buildComponentBaseWindowFrameF, ref buildComponentBaseTBChange,
                                                     ref buildComponentBaseWindowFrameR, ref buildComponentBaseTBChange,
                                                     ref buildComponentBaseWindowFrameB, ref buildComponentBaseTBChange,
                                                     ref buildComponentBaseWindowFrameL, ref buildComponentBaseTBChange);

        // Handled by WallType. WALL feeds all eight neighbour components to CheckWallVisibility
        // and queues the wall mesh.
        if (wallType == BMF.WALL_TYPE.WALL)
        {
            BMF.CheckWallVisibility(ref t.BuildWallInfoSingle,
                buildComponentBaseWallF,
                buildComponentBaseWallR,
                buildComponentBaseWallB,
                buildComponentBaseWallL,
                buildComponentBaseWindowFrameF,
                buildComponentBaseWindowFrameR,
                buildComponentBaseWindowFrameB,
                buildComponentBaseWindowFrameL);
            AddTerrainChunkToVisualizeWall(GetTerrainMineVisualizeChunk(t.BuildWallInfoSingle.TerrainBlock.TerrainChunk3Y));
        }
        else if (wallType == BMF.WALL_TYPE.WIN)
        {
            // A window frame is checked only against its right and left sides, and its chunk goes
            // into the window-frame queue.
            BMF.CheckWindowVisibility(ref t.BuildWallInfoSingle,
                buildComponentBaseWallR,
                buildComponentBaseWallL,
                buildComponentBaseWindowFrameR,
                buildComponentBaseWindowFrameL);
            AddTerrainChunkToVisualizeWindowFrame(GetTerrainMineVisualizeChunk(t.BuildWallInfoSingle.TerrainBlock.TerrainChunk3Y));
        }

        // A separate if, but WallType holds one value, so at most one of the three branches runs.
        // Door frames use all eight components and the door-frame queue.
        if (wallType == BMF.WALL_TYPE.DOOR)
        {
            BMF.CheckDoorFrameVisibility(ref t.BuildWallInfoSingle,
                buildComponentBaseWallF,
                buildComponentBaseWallR,
                buildComponentBaseWallB,
                buildComponentBaseWallL,
                buildComponentBaseWindowFrameF,
                buildComponentBaseWindowFrameR,
                buildComponentBaseWindowFrameB,
                buildComponentBaseWindowFrameL);
            AddTerrainChunkToVisualizeDoorFrame(GetTerrainMineVisualizeChunk(t.BuildWallInfoSingle.TerrainBlock.TerrainChunk3Y));
        }

    }

    #endregion

    #region TerrainBlockVisualizeDoorFrame
    /// <summary>
    /// Adds a chunk to the door-frame queue only if it is not already there.
    /// </summary>
    private void AddTerrainChunkToVisualizeDoorFrame(TerrainChunkVisualize t)
    {
        if (!TerrainChunkVisualizeToUpdateDoorFrame.Contains(t))
        {
            TerrainChunkVisualizeToUpdateDoorFrame.Add(t);
        }
    }

    /// <summary>
    /// Rebuilds the door-frame mesh of each queued chunk once, then empties the queue.
    /// </summary>
    private void ExecuteTerrainChunkToVisualizeDoorFrame()
    {
        foreach (TerrainChunkVisualize term in TerrainChunkVisualizeToUpdateDoorFrame)
        {
            term.RecreateMeshDoorFrame();
        }
        TerrainChunkVisualizeToUpdateDoorFrame.Clear();
    }

    /// <summary>
    /// Stores a DOOR-type entry in the door-frame table and the chunk's TerrainBlocksDoorFrame,
    /// then runs the shared wall neighbourhood recheck. A second door frame on the block makes
    /// Dictionary.Add throw ArgumentException.
    /// </summary>
    public void AddTerrainBlockVisualizeDoorFrame(BuildWallInfoSingle b, Color color)
    {
        TerrainBlockVisualizeWall terrainBlockVisualizeDoorFrame = new TerrainBlockVisualizeWall()
        {
            BuildWallInfoSingle = b,
            Color = color,
            WallType = BMF.WALL_TYPE.DOOR
        };
        TerrainBlockVisualizeDoorFrameDict.Add(b.TerrainBlock, terrainBlockVisualizeDoorFrame);
        TerrainChunkVisualize terrainChunk = GetTerrainMineVisualizeChunk(b.TerrainBlock.TerrainChunk3Y);
        terrainChunk.TerrainBlocksDoorFrame.Add(terrainBlockVisualizeDoorFrame);

        RecheckVisibilityWallAround(terrainBlockVisualizeDoorFrame);
    }

    /// <summary>
    /// Throws KeyNotFoundException when the block has no door frame. The shared wall recheck then
    /// refreshes the neighbours that sat next to it.
    /// </summary>
    public void RemoveTerrainBlockVisualizeDoorFrame(BuildWallInfoSingle b)
    {
        TerrainBlockVisualizeWall terrainBlockVisualizeDoorFrame = TerrainBlockVisualizeDoorFrameDict[b.TerrainBlock];
        TerrainBlockVisualizeDoorFrameDict.Remove(b.TerrainBlock);
        TerrainChunkVisualize terrainChunk = GetTerrainMineVisualizeChunk(b.TerrainBlock.TerrainChunk3Y);
        terrainChunk.TerrainBlocksDoorFrame.Remove(terrainBlockVisualizeDoorFrame);

        RecheckVisibilityWallAround(terrainBlockVisualizeDoorFrame);
    }

    #endregion
    #region TerrainBlockVisualizeWindowFrame
    /// <summary>
    /// Adds a chunk to the window-frame queue only if it is not already there.
    /// </summary>
    private void AddTerrainChunkToVisualizeWindowFrame(TerrainChunkVisualize t)
    {
        if (!TerrainChunkVisualizeToUpdateWindowFrame.Contains(t))
        {
            TerrainChunkVisualizeToUpdateWindowFrame.Add(t);
        }
    }

    /// <summary>
    /// Rebuilds the window-frame mesh of each queued chunk once, then empties the queue.
    /// </summary>
    private void ExecuteTerrainChunkToVisualizeWindowFrame()
    {
        foreach (TerrainChunkVisualize term in TerrainChunkVisualizeToUpdateWindowFrame)
        {
            term.RecreateMeshWindowFrame();
        }
        TerrainChunkVisualizeToUpdateWindowFrame.Clear();
    }

    /// <summary>
    /// Stores a WIN-type entry in the window-frame table and the chunk's TerrainBlocksWindowFrame,
    /// then runs the shared wall neighbourhood recheck. A second window frame on the block makes
    /// Dictionary.Add throw ArgumentException.
    /// </summary>
    public void AddTerrainBlockVisualizeWindowFrame(BuildWallInfoSingle b, Color color)
    {
        TerrainBlockVisualizeWall terrainBlockVisualizeWindowFrame = new TerrainBlockVisualizeWall()
        {
            BuildWallInfoSingle = b,
            Color = color,
            WallType = BMF.WALL_TYPE.WIN
        };
        TerrainBlockVisualizeWindowFrameDict.Add(b.TerrainBlock, terrainBlockVisualizeWindowFrame);
        TerrainChunkVisualize terrainChunk = GetTerrainMineVisualizeChunk(b.TerrainBlock.TerrainChunk3Y);
        terrainChunk.TerrainBlocksWindowFrame.Add(terrainBlockVisualizeWindowFrame);

        RecheckVisibilityWallAround(terrainBlockVisualizeWindowFrame);
    }

    /// <summary>
    /// Throws KeyNotFoundException when the block has no window frame. The shared wall recheck then
    /// refreshes the neighbours that sat next to it.
    /// </summary>
    public void RemoveTerrainBlockVisualizeWindowFrame(BuildWallInfoSingle b)
    {
        TerrainBlockVisualizeWall terrainBlockVisualizeWindowFrame = TerrainBlockVisualizeWindowFrameDict[b.TerrainBlock];
        TerrainBlockVisualizeWindowFrameDict.Remove(b.TerrainBlock);
        TerrainChunkVisualize terrainChunk = GetTerrainMineVisualizeChunk(b.TerrainBlock.TerrainChunk3Y);
        terrainChunk.TerrainBlocksWindowFrame.Remove(terrainBlockVisualizeWindowFrame);

        RecheckVisibilityWallAround(terrainBlockVisualizeWindowFrame);
    }
    #endregion

    #region TerrainBlockVisualizeConstructionInner
    public void TryCreateTerrainBlockVisualizerConstructionInner(BuildConstructionInnerInfoSingle b)
    {
    }

    /// <summary>
    /// Stores the entry and rebuilds the chunk's inner-construction mesh straight away, with no
    /// neighbour step or queue. A duplicate block makes Dictionary.Add throw ArgumentException.
    /// </summary>
    public void AddTerrainBlockVisualizeConstructionInner(BuildConstructionInnerInfoSingle b, Color color)
    {
        TerrainBlockVisualizeConstructionInner terrainBlockVisualizeConstructionInner = new TerrainBlockVisualizeConstructionInner()
        {
            BuildConstructionInnerInfoSingle = b,
            Color = color
        };
        TerrainBlockVisualizeConstructionInnerDict.Add(b.TerrainBlock, terrainBlockVisualizeConstructionInner);
        TerrainChunkVisualize terrainChunk = GetTerrainMineVisualizeChunk(b.TerrainBlock.TerrainChunk3Y);
        terrainChunk.TerrainBlocksConstructionInner.Add(terrainBlockVisualizeConstructionInner);
        terrainChunk.RecreateMeshConstructionInner();
    }

    /// <summary>
    /// Throws KeyNotFoundException when the block has no entry. After removal the chunk's
    /// inner-construction mesh is rebuilt at once.
    /// </summary>
    public void RemoveTerrainBlockVisualizeConstructionInner(BuildConstructionInnerInfoSingle b)
    {
        TerrainBlockVisualizeConstructionInner terrainBlockVisualizeConstructionInner = TerrainBlockVisualizeConstructionInnerDict[b.TerrainBlock];
        TerrainBlockVisualizeConstructionInnerDict.Remove(b.TerrainBlock);
        TerrainChunkVisualize terrainChunk = GetTerrainMineVisualizeChunk(b.TerrainBlock.TerrainChunk3Y);
        terrainChunk.TerrainBlocksConstructionInner.Remove(terrainBlockVisualizeConstructionInner);
        terrainChunk.RecreateMeshConstructionInner();
    }
    #endregion
    #region TerrainBlockVisualizePC
    /// <summary>
    /// Runs the cable recompute only when a cable already exists for the block and direction. The
    /// recompute starts from the passed b, not the stored copy, and SetTerrainBlockVisualizePC then
    /// writes its result over the stored entry.
    /// </summary>
    public void TryReCreateTerrainBlockVisualizerPC(BuildPowerCableInfoSingle b)
    {
        string key = BMF.GetPCKey(b.TerrainBlock, b.DirectionType);
        if (TerrainBlockVisualizePCsDict.ContainsKey(key))
        {
            RecheckVisibilityPowerCable(ref b);
        }
    }

    /// <summary>
    /// Stores the cable under its block-and-direction key in the table and the chunk's
    /// TerrainBlocksVisualizePCs, then recomputes it and its linked neighbours. A repeated key
    /// makes Dictionary.Add throw ArgumentException.
    /// </summary>
    public void AddTerrainBlockVisualizePC(BuildPowerCableInfoSingle b, Color color)
    {
        TerrainBlockVisualizePC terrainBlockVisualizeConstructionInner = new TerrainBlockVisualizePC()
        {
            BuildPowerCableInfoSingle = b,
            Color = color
        };
        string key = BMF.GetPCKey(b.TerrainBlock, b.DirectionType);
        TerrainBlockVisualizePCsDict.Add(key, terrainBlockVisualizeConstructionInner);
        TerrainChunkVisualize terrainChunk = GetTerrainMineVisualizeChunk(b.TerrainBlock.TerrainChunk3Y);
        terrainChunk.TerrainBlocksVisualizePCs.Add(key, terrainBlockVisualizeConstructionInner);

        // The recompute writes the updated connectors back over the entry stored above and
        // rebuilds the chunk's cable mesh.
        RecheckVisibilityPowerCable(ref b);
    }

    /// <summary>
    /// Throws KeyNotFoundException when no cable has this key. The chunk mesh is rebuilt at once,
    /// because SetTerrainBlockVisualizePC no longer finds the removed key. The recompute that
    /// follows updates and rebuilds only the neighbours, which no longer see this cable.
    /// </summary>
    public void RemoveTerrainBlockVisualizePC(BuildPowerCableInfoSingle buildPowerCableInfoSingle)
    {
        string key = BMF.GetPCKey(buildPowerCableInfoSingle.TerrainBlock, buildPowerCableInfoSingle.DirectionType);
        TerrainBlockVisualizePC terrainBlockVisualizeConstructionInner = TerrainBlockVisualizePCsDict[key];
        TerrainBlockVisualizePCsDict.Remove(key);
        TerrainChunkVisualize terrainChunk = GetTerrainMineVisualizeChunk(buildPowerCableInfoSingle.TerrainBlock.TerrainChunk3Y);
        terrainChunk.TerrainBlocksVisualizePCs.Remove(key);
        terrainChunk.RecreateMeshPCs();

        RecheckVisibilityPowerCable(ref buildPowerCableInfoSingle);

    }

    /// <summary>
    /// Replaces the stored info of an existing cable with buildPowerCableInfoSingle in both the
    /// table and the chunk dictionary, and optionally rebuilds the chunk's cable mesh. An unknown
    /// key returns without changing anything, which is what lets removed cables pass through the
    /// recompute harmlessly.
    /// </summary>
    private void SetTerrainBlockVisualizePC(BuildPowerCableInfoSingle buildPowerCableInfoSingle, bool recreateMesh)
    {
        string key = BMF.GetPCKey(buildPowerCableInfoSingle.TerrainBlock, buildPowerCableInfoSingle.DirectionType);
        if (!TerrainBlockVisualizePCsDict.ContainsKey(key))
        {
            return;
        }
        TerrainBlockVisualizePC terrainBlockVisualizeConstructionInner = TerrainBlockVisualizePCsDict[key];
        terrainBlockVisualizeConstructionInner.BuildPowerCableInfoSingle = buildPowerCableInfoSingle;
        // The entry is written back to both collections so the table and the chunk's copy hold the
        // same updated info.
        TerrainBlockVisualizePCsDict[key] = terrainBlockVisualizeConstructionInner;
        TerrainChunkVisualize terrainChunk = GetTerrainMineVisualizeChunk(buildPowerCableInfoSingle.TerrainBlock.TerrainChunk3Y);
        terrainChunk.TerrainBlocksVisualizePCs[key] = terrainBlockVisualizeConstructionInner;
        if (recreateMesh)
            terrainChunk.RecreateMeshPCs();
    }
    /// <summary>
    /// Sets all six connectors of one cable, writing through ref, without storing it or rebuilding
    /// anything. For each side F, R, B and L, a connector is open when a neighbouring cable key was
    /// found and either this cable's block is inactive or the neighbour's block is active. Example:
    /// this block active and neighbour inactive gives closed; this block inactive gives open
    /// whenever the neighbour exists. U and D are open exactly when their key was found.
    /// </summary>
    public void RecheckVisibilitySingle(ref BuildPowerCableInfoSingle buildPowerCableInfoSingle)
    {
        string keyF = null;
        string keyR = null;
        string keyB = null;
        string keyL = null;

        string keyWallUpU = null;
        string keyWallUpD = null;


        // Thing2 is the lookup callback: BMF asks it for a key at each neighbouring block and
        // direction, and it returns null where no cable exists.
        BMF.GetRightTerrainBlockPowerCableDataInDirection<string>(Thing2, buildPowerCableInfoSingle.TerrainBlock, buildPowerCableInfoSingle.DirectionType,
            ref keyF,
            ref keyR,
            ref keyB,
            ref keyL);

        // Vertical neighbours are searched with a flag telling BMF whether this cable is of type
        // WALLUP.
        BMF.GetRightTerrainBlockPowerCableDataInDirectionWallUp<string>(Thing2, buildPowerCableInfoSingle.TerrainBlock, buildPowerCableInfoSingle.Type == BuildComponentPowerCable.TYPE.WALLUP,
            ref keyWallUpU,
            ref keyWallUpD);

        if (keyF != null && (!buildPowerCableInfoSingle.TerrainBlock.IsActive || !TerrainBlockVisualizePCsDict.ContainsKey(keyF) || TerrainBlockVisualizePCsDict[keyF].BuildPowerCableInfoSingle.TerrainBlock.IsActive))
        {
            BMF.SetPCConnectorTypeOpen(ref buildPowerCableInfoSingle.PowerCableConnectorInfo.ConnectorTypeF);
        }
        else
        {
            BMF.SetPCConnectorTypeClosed(ref buildPowerCableInfoSingle.PowerCableConnectorInfo.ConnectorTypeF);
        }
        if (keyR != null && (!buildPowerCableInfoSingle.TerrainBlock.IsActive || !TerrainBlockVisualizePCsDict.ContainsKey(keyR) || TerrainBlockVisualizePCsDict[keyR].BuildPowerCableInfoSingle.TerrainBlock.IsActive))
        {
            BMF.SetPCConnectorTypeOpen(ref buildPowerCableInfoSingle.PowerCableConnectorInfo.ConnectorTypeR);
        }
        else
        {
            BMF.SetPCConnectorTypeClosed(ref buildPowerCableInfoSingle.PowerCableConnectorInfo.ConnectorTypeR);
        }
        if (keyB != null && (!buildPowerCableInfoSingle.TerrainBlock.IsActive || !TerrainBlockVisualizePCsDict.ContainsKey(keyB) || TerrainBlockVisualizePCsDict[keyB].BuildPowerCableInfoSingle.TerrainBlock.IsActive))
        {
            BMF.SetPCConnectorTypeOpen(ref buildPowerCableInfoSingle.PowerCableConnectorInfo.ConnectorTypeB);
        }
        else
        {
            BMF.SetPCConnectorTypeClosed(ref buildPowerCableInfoSingle.PowerCableConnectorInfo.ConnectorTypeB);
        }
        if (keyL != null && (!buildPowerCableInfoSingle.TerrainBlock.IsActive || !TerrainBlockVisualizePCsDict.ContainsKey(keyL) || TerrainBlockVisualizePCsDict[keyL].BuildPowerCableInfoSingle.TerrainBlock.IsActive))
        {
            BMF.SetPCConnectorTypeOpen(ref buildPowerCableInfoSingle.PowerCableConnectorInfo.ConnectorTypeL);
        }
        else
        {
            BMF.SetPCConnectorTypeClosed(ref buildPowerCableInfoSingle.PowerCableConnectorInfo.ConnectorTypeL);
        }
        if (keyWallUpU == null)
        {
            BMF.SetPCConnectorTypeClosed(ref buildPowerCableInfoSingle.PowerCableConnectorInfo.ConnectorTypeU);
        }
        else
        {
            BMF.SetPCConnectorTypeOpen(ref buildPowerCableInfoSingle.PowerCableConnectorInfo.ConnectorTypeU);
        }
        if (keyWallUpD == null)
        {
            BMF.SetPCConnectorTypeClosed(ref buildPowerCableInfoSingle.PowerCableConnectorInfo.ConnectorTypeD);
        }
        else
        {
            BMF.SetPCConnectorTypeOpen(ref buildPowerCableInfoSingle.PowerCableConnectorInfo.ConnectorTypeD);
        }
    }

    /// <summary>
    /// Returns the cable key for a block and direction only when this manager holds a cable under
    /// it, otherwise null. This lets BMF treat a null key as no cable on that side.
    /// </summary>
    private string Thing2(TerrainBlock terrainBlock, BuildingManager.DIRECTION_TYPE directionType)
    {
        string key = BMF.GetPCKey(terrainBlock, directionType);
        if (key != null && TerrainBlockVisualizePCsDict.ContainsKey(key))
        {
            return key;
        }
        return null;
    }

    /// <summary>
    /// Finds the cable's side and vertical neighbour keys first, then recomputes the cable itself
    /// and each neighbour that exists, storing each result and rebuilding its chunk's cable mesh.
    /// The keys are gathered before anything changes, so the same neighbours are visited even
    /// though the cable's own entry is rewritten in between.
    /// </summary>
    private void RecheckVisibilityPowerCable(ref BuildPowerCableInfoSingle buildPowerCableInfoSingle)
    {
        string keyF = null;
        string keyR = null;
        string keyB = null;
        string keyL = null;
        string keyWallUpU = null;
        string keyWallUpD = null;

        BMF.GetRightTerrainBlockPowerCableDataInDirection<string>(Thing2, buildPowerCableInfoSingle.TerrainBlock, buildPowerCableInfoSingle.DirectionType,
            ref keyF,
            ref keyR,
            ref keyB,
            ref keyL);

        BMF.GetRightTerrainBlockPowerCableDataInDirectionWallUp<string>(Thing2, buildPowerCableInfoSingle.TerrainBlock, buildPowerCableInfoSingle.Type == BuildComponentPowerCable.TYPE.WALLUP,
            ref keyWallUpU,
            ref keyWallUpD);

        // The cable itself goes first. If its key is no longer in the table, as after a removal,
        // SetTerrainBlockVisualizePC ignores it.
        RecheckVisibilitySingle(ref buildPowerCableInfoSingle);
        SetTerrainBlockVisualizePC(buildPowerCableInfoSingle, true);


        // Each neighbour is read from the table, recomputed and written back with its own mesh
        // rebuild, so one change can rebuild the same chunk's cable mesh up to seven times.
        if (keyF != null)
        {
            var bF = TerrainBlockVisualizePCsDict[keyF].BuildPowerCableInfoSingle;
            RecheckVisibilitySingle(ref bF);
            SetTerrainBlockVisualizePC(bF, true);
        }
        if (keyR != null)
        {
            var bR = TerrainBlockVisualizePCsDict[keyR].BuildPowerCableInfoSingle;
            RecheckVisibilitySingle(ref bR);

            SetTerrainBlockVisualizePC(bR, true);
        }
        if (keyB != null)
        {
            var bB = TerrainBlockVisualizePCsDict[keyB].BuildPowerCableInfoSingle;
            RecheckVisibilitySingle(ref bB);
            SetTerrainBlockVisualizePC(bB, true);
        }
        if (keyL != null)
        {
            var bL = TerrainBlockVisualizePCsDict[keyL].BuildPowerCableInfoSingle;
            RecheckVisibilitySingle(ref bL);
            SetTerrainBlockVisualizePC(bL, true);
        }
        if (keyWallUpU != null)
        {
            var bLU = TerrainBlockVisualizePCsDict[keyWallUpU].BuildPowerCableInfoSingle;
            RecheckVisibilitySingle(ref bLU);
            SetTerrainBlockVisualizePC(bLU, true);
        }
        if (keyWallUpD != null)
        {
            var bLD = TerrainBlockVisualizePCsDict[keyWallUpD].BuildPowerCableInfoSingle;
            RecheckVisibilitySingle(ref bLD);
            SetTerrainBlockVisualizePC(bLD, true);
        }
    }
    #endregion


    //MINE & DESTROY
    public enum TYPE
    {
        /// <summary>
        /// Picks which of the three marker tables, which chunk-visualizer list and which mesh
        /// rebuild a mine or destroy call works on.
        /// </summary>
        MINE,
        DESTROYBC,
        DESTROYBCT,
    }

    /// <summary>
    /// Single-block form of the add below. It wraps the block in the shared scratch list, so it
    /// cannot be nested inside another mine or destroy call.
    /// </summary>
    public void AddTerrainBlockViszualizer(TerrainBlock terrainBlock, Color color, TYPE type)
    {
        terrainBlocksToCheck.Clear();
        terrainBlocksToCheck.Add(terrainBlock);
        AddTerrainBlockViszualizer(terrainBlocksToCheck, color, type);
    }

    /// <summary>
    /// Marks blocks of one TYPE with a color. It first adds each block to its chunk visualizer's
    /// list for that TYPE, then creates a marker entry per block and computes its six face flags
    /// and those of the markers next to it, and finally rebuilds the blocks mesh of every chunk
    /// that was touched.
    /// </summary>
    public void AddTerrainBlockViszualizer(List<TerrainBlock> terrainBlocks, Color color, TYPE type)
    {
        terrainChunksToCheck.Clear();

        foreach (var t in terrainBlocks)
        {
            // Chunk visualizers here come from MainManager.TerrainManager.TerrainBlockVisManager,
            // while the final rebuild loop indexes this component's TerrainChunksVisualizeDict, so
            // a chunk missing from that table makes the indexer throw KeyNotFoundException.
            TerrainChunkVisualize c = MainManager.TerrainManager.TerrainBlockVisManager.GetTerrainMineVisualizeChunk(t.TerrainChunk3Y);

            if (type == TYPE.MINE)
            {
                c.TerrainBlocksMine.Add(t);
            }
            else if (type == TYPE.DESTROYBC)
            {
                c.TerrainBlocksDestroyBC.Add(t);
            }
            else if (type == TYPE.DESTROYBCT)
            {
                c.TerrainBlocksDestroyBCT.Add(t);
            }
        }


        // Entries go into the table one by one, so a block's flags are first computed against only
        // the blocks added so far. The neighbour recompute that follows corrects this. Example:
        // for A and then B above A, A first gets VisibleTop true; when B is added, B gets
        // VisibleBottom false and A is recomputed to VisibleTop false.
        foreach (var t in terrainBlocks)
        {
            // A new entry is made every time, and RecalculateVisibilityFull stores it with the
            // indexer, so re-adding a block replaces its old flags and color in the table.
            TerrainBlockVisualize terrainBlockVisualize = new TerrainBlockVisualize(t);
            terrainBlockVisualize.Color = color;
            if (type == TYPE.MINE)
            {
                RecalculateVisibilityFull(terrainBlockVisualize, TerrainBlocksVisualizeDictMine);
                RecaluclateVisibilityNeighbourHood(t, TerrainBlocksVisualizeDictMine);
            }
            else if (type == TYPE.DESTROYBC)
            {
                RecalculateVisibilityFull(terrainBlockVisualize, TerrainBlocksVisualizeDictDestoryBC);
                RecaluclateVisibilityNeighbourHood(t, TerrainBlocksVisualizeDictDestoryBC);
            }
            else if (type == TYPE.DESTROYBCT)
            {
                RecalculateVisibilityFull(terrainBlockVisualize, TerrainBlocksVisualizeDictDestoryBCT);
                RecaluclateVisibilityNeighbourHood(t, TerrainBlocksVisualizeDictDestoryBCT);
            }
        }
        // Each chunk collected by RecalculateVisibilityFull is rebuilt once for this TYPE.
        foreach (var nat in terrainChunksToCheck)
        {
            TerrainChunksVisualizeDict[nat].RecreateMeshBlocks(type);
        }
    }

    /// <summary>
    /// Single-block form of the remove below, sharing the same scratch list as the single-block
    /// add.
    /// </summary>
    public void RemoveTerrainBlockViszualizer(TerrainBlock terrainBlock, TYPE type)
    {
        terrainBlocksToCheck.Clear();
        terrainBlocksToCheck.Add(terrainBlock);
        RemoveTerrainBlockViszualizer(terrainBlocksToCheck, type);
    }

    /// <summary>
    /// Unmarks blocks of one TYPE. Blocks without a marker of that TYPE are skipped. Each removed
    /// block leaves both its table and its chunk's list, and its six neighbours are recomputed so
    /// their faces toward it show again. The touched chunks are then rebuilt.
    /// </summary>
    public void RemoveTerrainBlockViszualizer(List<TerrainBlock> terrainBlocks, TYPE type)
    {
        terrainChunksToCheck.Clear();

        foreach (var t in terrainBlocks)
        {
            if (type == TYPE.MINE)
            {
                if (!TerrainBlocksVisualizeDictMine.ContainsKey(t)) continue;
            }
            else if (type == TYPE.DESTROYBC)
            {
                if (!TerrainBlocksVisualizeDictDestoryBC.ContainsKey(t)) continue;
            }
            else if (type == TYPE.DESTROYBCT)
            {
                if (!TerrainBlocksVisualizeDictDestoryBCT.ContainsKey(t)) continue;
            }

            // The removed block's own chunk is always rebuilt, even when no neighbour marker
            // exists to recompute.
            if (!terrainChunksToCheck.Contains(t.TerrainChunk3Y))
            {
                terrainChunksToCheck.Add(t.TerrainChunk3Y);
            }
            if (type == TYPE.MINE)
            {
                TerrainBlocksVisualizeDictMine.Remove(t);

                // Indexing assumes the chunk visualizer exists in this component's table. It does
                // for any block that was added through AddTerrainBlockViszualizer.
                TerrainChunksVisualizeDict[t.TerrainChunk3Y].TerrainBlocksMine.Remove(t);
                RecaluclateVisibilityNeighbourHood(t, TerrainBlocksVisualizeDictMine);
            }
            else if (type == TYPE.DESTROYBC)
            {
                TerrainBlocksVisualizeDictDestoryBC.Remove(t);
                TerrainChunksVisualizeDict[t.TerrainChunk3Y].TerrainBlocksDestroyBC.Remove(t);
                RecaluclateVisibilityNeighbourHood(t, TerrainBlocksVisualizeDictDestoryBC);
            }
            else if (type == TYPE.DESTROYBCT)
            {
                TerrainBlocksVisualizeDictDestoryBCT.Remove(t);
                TerrainChunksVisualizeDict[t.TerrainChunk3Y].TerrainBlocksDestroyBCT.Remove(t);
                RecaluclateVisibilityNeighbourHood(t, TerrainBlocksVisualizeDictDestoryBCT);

            }

        }

        foreach (var nat in terrainChunksToCheck)
        {
            TerrainChunksVisualizeDict[nat].RecreateMeshBlocks(type);
        }
    }

    /// <summary>
    /// Recomputes and restores each of the six neighbours that has a marker in dict, adding their
    /// chunks to terrainChunksToCheck. Neighbours without a marker come back as the Null sentinel
    /// and are skipped.
    /// </summary>
    private void RecaluclateVisibilityNeighbourHood(TerrainBlock terrainBlock, Dictionary<TerrainBlock, TerrainBlockVisualize> dict)
    {
        var neighbourHoodTop = GetTerrainBlockVisualizeAtTerrainBlock(TF.TerrainBlockTopBlock(terrainBlock), dict);
        var neighbourHoodBottom = GetTerrainBlockVisualizeAtTerrainBlock(TF.TerrainBlockBottomBlock(terrainBlock), dict);
        var neighbourHoodFront = GetTerrainBlockVisualizeAtTerrainBlock(TF.TerrainBlockFrontBlock(terrainBlock), dict);
        var neighbourHoodBack = GetTerrainBlockVisualizeAtTerrainBlock(TF.TerrainBlockBackBlock(terrainBlock), dict);
        var neighbourHoodRight = GetTerrainBlockVisualizeAtTerrainBlock(TF.TerrainBlockRightBlock(terrainBlock), dict);
        var neighbourHoodLeft = GetTerrainBlockVisualizeAtTerrainBlock(TF.TerrainBlockLeftBlock(terrainBlock), dict);

        if (!neighbourHoodTop.IsNull)
        {
            RecalculateVisibilityFull(neighbourHoodTop, dict);
        }

        if (!neighbourHoodBottom.IsNull)
        {
            RecalculateVisibilityFull(neighbourHoodBottom, dict);
        }

        if (!neighbourHoodFront.IsNull)
        {
            RecalculateVisibilityFull(neighbourHoodFront, dict);
        }

        if (!neighbourHoodBack.IsNull)
        {
            RecalculateVisibilityFull(neighbourHoodBack, dict);
        }

        if (!neighbourHoodRight.IsNull)
        {
            RecalculateVisibilityFull(neighbourHoodRight, dict);
        }

        if (!neighbourHoodLeft.IsNull)
        {
            RecalculateVisibilityFull(neighbourHoodLeft, dict);
        }
    }


    /// <summary>
    /// Computes the entry's face flags, records its chunk for rebuilding, and stores the entry in
    /// dict under its block. Storing with the indexer both adds new entries and replaces old ones.
    /// It also writes back the flags that RecalculateVisibility set on the ref copy.
    /// </summary>
    private void RecalculateVisibilityFull(TerrainBlockVisualize terrainBlockVisualize, Dictionary<TerrainBlock, TerrainBlockVisualize> dict)
    {
        RecalculateVisibility(ref terrainBlockVisualize, dict);

        if (!terrainChunksToCheck.Contains(terrainBlockVisualize.TerrainBlock.TerrainChunk3Y))
        {
            terrainChunksToCheck.Add(terrainBlockVisualize.TerrainBlock.TerrainChunk3Y);
        }
        dict[terrainBlockVisualize.TerrainBlock] = terrainBlockVisualize;
    }

    /// <summary>
    /// Sets each face flag to true when the matching neighbour has no marker in dict. Top and
    /// bottom follow their own neighbours, while front/back and right/left are paired crosswise:
    /// VisibleFront follows the back neighbour, and VisibleRight follows the left neighbour.
    /// Example: a marker whose only marked neighbour is its front block gets VisibleBack false and
    /// every other flag true.
    /// </summary>
    public void RecalculateVisibility(ref TerrainBlockVisualize terrainBlockVisualize, Dictionary<TerrainBlock, TerrainBlockVisualize> dict)
    {
        var neighbourHoodTop = GetTerrainBlockVisualizeAtTerrainBlock(TF.TerrainBlockTopBlock(terrainBlockVisualize.TerrainBlock), dict);
        var neighbourHoodBottom = GetTerrainBlockVisualizeAtTerrainBlock(TF.TerrainBlockBottomBlock(terrainBlockVisualize.TerrainBlock), dict);
        var neighbourHoodFront = GetTerrainBlockVisualizeAtTerrainBlock(TF.TerrainBlockFrontBlock(terrainBlockVisualize.TerrainBlock), dict);
        var neighbourHoodBack = GetTerrainBlockVisualizeAtTerrainBlock(TF.TerrainBlockBackBlock(terrainBlockVisualize.TerrainBlock), dict);
        var neighbourHoodRight = GetTerrainBlockVisualizeAtTerrainBlock(TF.TerrainBlockRightBlock(terrainBlockVisualize.TerrainBlock), dict);
        var neighbourHoodLeft = GetTerrainBlockVisualizeAtTerrainBlock(TF.TerrainBlockLeftBlock(terrainBlockVisualize.TerrainBlock), dict);

        terrainBlockVisualize.VisibleTop = neighbourHoodTop.IsNull;
        terrainBlockVisualize.VisibleBottom = neighbourHoodBottom.IsNull;
        terrainBlockVisualize.VisibleFront = neighbourHoodBack.IsNull;
        terrainBlockVisualize.VisibleBack = neighbourHoodFront.IsNull;
        terrainBlockVisualize.VisibleRight = neighbourHoodLeft.IsNull;
        terrainBlockVisualize.VisibleLeft = neighbourHoodRight.IsNull;
    }

    /// <summary>
    /// Returns the dict entry for a block, or TerrainBlockVisualize.Null() when the block is null
    /// or has no entry. Callers test IsNull instead of checking for null.
    /// </summary>
    private TerrainBlockVisualize GetTerrainBlockVisualizeAtTerrainBlock(TerrainBlock terrainBlock, Dictionary<TerrainBlock, TerrainBlockVisualize> dict)
    {
        if (terrainBlock == null)
        {
            return TerrainBlockVisualize.Null();
        }
        if (!dict.ContainsKey(terrainBlock))
        {
            return TerrainBlockVisualize.Null();
        }
        return dict[terrainBlock];
    }

    /// <summary>
    /// Recolors the markers of one TYPE on the given blocks and rebuilds their chunks. Blocks
    /// without a marker are skipped and do not add a chunk. The changed entry is written back with
    /// the indexer, so the table keeps the new color. Unlike add and remove, each rebuild is
    /// guarded by ContainsKey.
    /// </summary>
    public void ResetAllColorsOnTerrainBlocks(List<TerrainBlock> terrainBlocks, Color color, TYPE type)
    {
        terrainChunksToCheck.Clear();
        foreach (var t in terrainBlocks)
        {
            if (type == TYPE.MINE)
            {
                if (!TerrainBlocksVisualizeDictMine.ContainsKey(t))
                    continue;
                TerrainBlockVisualize terrainBlockVisualizeDict = TerrainBlocksVisualizeDictMine[t];
                terrainBlockVisualizeDict.Color = color;
                TerrainBlocksVisualizeDictMine[t] = terrainBlockVisualizeDict;
            }
            else if (type == TYPE.DESTROYBC)
            {
                if (!TerrainBlocksVisualizeDictDestoryBC.ContainsKey(t))
                    continue;
                TerrainBlockVisualize terrainBlockVisualizeDict = TerrainBlocksVisualizeDictDestoryBC[t];
                terrainBlockVisualizeDict.Color = color;
                TerrainBlocksVisualizeDictDestoryBC[t] = terrainBlockVisualizeDict;
            }
            else if (type == TYPE.DESTROYBCT)
            {
                if (!TerrainBlocksVisualizeDictDestoryBCT.ContainsKey(t))
                    continue;
                TerrainBlockVisualize terrainBlockVisualizeDict = TerrainBlocksVisualizeDictDestoryBCT[t];
                terrainBlockVisualizeDict.Color = color;
                TerrainBlocksVisualizeDictDestoryBCT[t] = terrainBlockVisualizeDict;

            }
            if (!terrainChunksToCheck.Contains(t.TerrainChunk3Y))
            {
                terrainChunksToCheck.Add(t.TerrainChunk3Y);
            }
        }

        foreach (TerrainChunk3Y teter in terrainChunksToCheck)
        {
            if (TerrainChunksVisualizeDict.ContainsKey(teter))
            {
                TerrainChunksVisualizeDict[teter].RecreateMeshBlocks(type);
            }
        }
    }

    /// <summary>
    /// Recolors one cable, found by block and direction, and rebuilds its chunk's cable mesh if a
    /// chunk visualizer exists. An unknown key returns without changing anything. The key is
    /// rebuilt with GetPCKey for each access, and the entry is written back so the table keeps the
    /// new color.
    /// </summary>
    public void ResetAllColorsOnPowerCable(TerrainBlock terrainBlock, BuildingManager.DIRECTION_TYPE directionType, Color color)
    {
        if (!TerrainBlockVisualizePCsDict.ContainsKey(BMF.GetPCKey(terrainBlock, directionType)))
        {
            return;
        }
        TerrainBlockVisualizePC terrainBlockVisualizeDict = TerrainBlockVisualizePCsDict[BMF.GetPCKey(terrainBlock, directionType)];
        terrainBlockVisualizeDict.Color = color;
        TerrainBlockVisualizePCsDict[BMF.GetPCKey(terrainBlock, directionType)] = terrainBlockVisualizeDict;
        if (TerrainChunksVisualizeDict.ContainsKey(terrainBlock.TerrainChunk3Y))
        {
            TerrainChunksVisualizeDict[terrainBlock.TerrainChunk3Y].RecreateMeshPCs();
        }
    }
}
