/*
 * Manages a power-cable component, which owns a BuildPowerCableInfoSingle, a mesh collider and a
 * highlight mesh, and keeps them and the neighbouring cables in step with the building managers.
 * InitBuildComponentPrePowerCable handles placement: it recalculates the info, registers the
 * cable, queues a chunk rebuild and refreshes neighbours. LoadBuildComponentPrePowerCable adopts
 * saved info and skips that recalculation. ReCreateMeshAndRebuild and
 * RecreateFromRemoveTerrainBlock handle later changes, removal unregisters the cable and refreshes
 * neighbours, and GetValidTerrainBlockForNpcBuild picks a reachable block near the job blocks.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuildComponentPrePowerCable : BuildComponentPre
{
    /// <summary>
    /// Created in the constructor so Init can read it; Load replaces it with the saved instance.
    /// </summary>
    public BuildPowerCableInfoSingle BuildPowerCableInfoSingle;
    [SerializeField] public Material MaterialN;
    [SerializeField] public MeshCollider MeshCollider;
    [SerializeField] public MeshFilter MeshFilterHighLight;
    [SerializeField] public MeshRenderer MeshRendererHighLight;
    public TerrainBlock TerrainBlockMesh;

    public BuildComponentPrePowerCable()
    {
        BuildPowerCableInfoSingle = new BuildPowerCableInfoSingle();
    }

    public void InitBuildComponentPrePowerCable()
    {
        // The mesh block is read from the info as it stands, before the recalculation below.
        TerrainBlockMesh = BuildComponentPowerCable.GetMeshTerrainBlock(TerrainBlock, BuildPowerCableInfoSingle);
        // Starts the collider with an empty mesh, which BMF.RecreateMeshCollider fills at the end
        // of Init.
        MeshCollider.sharedMesh = new Mesh();
        BMF.RecaluclateBuildPowerCableInfoSingle(ref BuildPowerCableInfoSingle, true);
        MainManager.BuildingManager.BuildMeshManager.AddBuildComponent(this);
        TerrainMeshChunkRecreator.TryAddMeshChunkToRecreate(this);
        // Neighbours are refreshed only after this cable's info is recalculated, because the call
        // is handed that info.
        BMF.RecalculateNeighbourPowerCableMeshes(BuildPowerCableInfoSingle);
        BMF.RecreateMeshCollider(BuildPowerCableInfoSingle, MeshCollider, MeshFilterHighLight);
        // Sets the collider layer for the current transparency mode; Load does not do this.
        ResetTransparency();
    }

    public void LoadBuildComponentPrePowerCable(BuildPowerCableInfoSingle buildPowerCableInfoSingle)
    {
        // Adopts the saved info as is and rebinds it to this component's block and item offset; no
        // recalculation, chunk queueing or neighbour refresh happens on load.
        BuildPowerCableInfoSingle = buildPowerCableInfoSingle;
        BuildPowerCableInfoSingle.TerrainBlock = TerrainBlock;
        BuildPowerCableInfoSingle.OffSet = ItemBuildComponent.PSIBuildGeneral.OffSet;
        TerrainBlockMesh = BuildComponentPowerCable.GetMeshTerrainBlock(TerrainBlock, BuildPowerCableInfoSingle);
        MeshCollider.sharedMesh = new Mesh();
        MainManager.BuildingManager.BuildMeshManager.AddBuildComponent(this);
        ResetHighLightMaterial();
    }

    public override void DestroyBuildComponentPre()
    {
        // Base teardown runs first, then the cable is unregistered, its chunk is queued and its
        // neighbours are refreshed.
        base.DestroyBuildComponentPre();
        MainManager.BuildingManager.BuildMeshManager.RemoveBuildComponent(this);
        TerrainMeshChunkRecreator.TryAddMeshChunkToRecreate(this);
        BMF.RecalculateNeighbourPowerCableMeshes(BuildPowerCableInfoSingle);
    }

    /// <summary>
    /// Recalculates and queues like RecreateFromRemoveTerrainBlock, but also rebuilds the collider
    /// and runs ExecuteTerrainChunkRecreation at once.
    /// </summary>
    public void ReCreateMeshAndRebuild()
    {
        BMF.RecaluclateBuildPowerCableInfoSingle(ref BuildPowerCableInfoSingle, false);
        TerrainMeshChunkRecreator.TryAddMeshChunkToRecreate(this);
        BMF.RecalculateNeighbourPowerCableMeshes(BuildPowerCableInfoSingle);
        BMF.RecreateMeshCollider(BuildPowerCableInfoSingle, MeshCollider, MeshFilterHighLight);
        TerrainMeshChunkRecreator.ExecuteTerrainChunkRecreation();
    }

    /// <summary>
    /// Leaves the queued chunk work unexecuted and the collider untouched, so the caller must run
    /// the recreation.
    /// </summary>
    public void RecreateFromRemoveTerrainBlock()
    {
        BMF.RecaluclateBuildPowerCableInfoSingle(ref BuildPowerCableInfoSingle, false);
        BMF.RecalculateNeighbourPowerCableMeshes(BuildPowerCableInfoSingle);
        TerrainMeshChunkRecreator.TryAddMeshChunkToRecreate(this);
    }

    public void ResetHighLightMaterial()
    {
        // Picks the cable material set belonging to the owning player.
        MeshRendererHighLight.sharedMaterial = AIPlayerManager.GetPowerMaterials(NTIdentity.OwnerID).MaterialPowerCablePre;
    }

    public override void ResetTransparency()
    {
        var tb = TerrainBlockT();
        var transparency = TransparentLayerManager.GetBuildTransparentMode(tb);
        var caveLayer = TransparentLayerManager.CAVE_TRANSPARENT_LAYER;

        // A cave wall is an active block whose chunk Y index is at or below CAVE_TRANSPARENT_LAYER
        // while roofs are hidden. For example, with that layer at 2, a chunk at Y 1 keeps the
        // normal layer and a chunk at Y 3 goes transparent.
        var isCaveWall = tb.IsActive && caveLayer >= tb.TerrainChunk3Y.TerrainChunkIndex.y && !TransparentLayerManager.IsRoofVisible(transparency);

        if (TransparentLayerManager.IsRoofVisible(transparency) || isCaveWall)
        {
            MeshCollider.gameObject.layer = Settings.LAYER_BUILDCOMPONENT_PRE;
        }
        else
        {
            MeshCollider.gameObject.layer = Settings.LAYER_BUILDCOMPONENT_PRE_TRANSPARENT;
        }
    }

    /// <summary>
    /// For WALLUP cables the block below is judged; for every other cable type, this component's
    /// own block is used.
    /// </summary>
    public TerrainBlock TerrainBlockT()
    {
        if (BuildPowerCableInfoSingle.Type == BuildComponentPowerCable.TYPE.WALLUP)
        {
            return TF.TerrainBlockBottomBlock(TerrainBlock);
        }
        return TerrainBlock;
    }

    /// <summary>
    /// Pairs a candidate block with the job action it came from, so the chosen action's EndRotation
    /// can be returned.
    /// </summary>
    struct SStruct
    {
        public TerrainBlock TerrainBlock;
        public TerrainBlocKNpcJobAction TerrainBlocKNpcJobAction;
    }

    public override TerrainBlock GetValidTerrainBlockForNpcBuild
        (TerrainBlock terrainBlockStart, uint tpnl, ref Vector3 endRotation,
            System.Func<TerrainBlock, bool> tfValidFunction,
            HashSet<TerrainNavLevel> invalidTerrainNavLevels)
    {
        // Reset first so that a caller gets zero when no block is found.
        endRotation = Vector3.zero;

        // Clears the shared search set so candidates from an earlier call are not mixed in.
        TDistanceSearch.Clear();
        foreach (var terraiBlockNpcTask in TerrainBlockBuildResultInfo.TerrainBlockNpcJobActionsBuild)
        {
            // Probes seven blocks in each job block's column, at Y offsets +3 down to -3; a job
            // block at Y 10 gives Y 13 through 7.
            for (var i = 0; i < 7; i++)
            {
                var tb = TF.GetTerrainBlockAtIndex(terraiBlockNpcTask.TerrainBlock.TerrainBlockIndex + new Vector3Int(0, 3 - i, 0));

                // Blocks the optional filter rejects are skipped, and only blocks with a nav level
                // are added.
                if (tfValidFunction != null && !tfValidFunction(tb)) continue;

                if (tb != null && tb.TerrainNavLevel != null)
                {
                    TDistanceSearch.Add(new SStruct()
                    {
                        TerrainBlock = tb,
                        TerrainBlocKNpcJobAction = terraiBlockNpcTask,
                    }, TF.GetTerrainBlockGlobalPosition(tb), 0);
                }
            }
        }
        // The first SearchSL result around the start that has a valid path for tpnl is returned,
        // together with its action's end rotation.
        var tds = TDistanceSearch.SearchSL(TF.GetTerrainBlockGlobalPosition(terrainBlockStart), TDistanceSearch.MODE.SEARCH_3D, false);
        foreach (var td in tds)
        {
            var sstruct = (SStruct)td.ReferencedObject;
            if (!TerrainPathManager.IsTerrainPathValidOnly(terrainBlockStart,
                sstruct.TerrainBlock, tpnl))
            {
                continue;
            }

            endRotation = sstruct.TerrainBlocKNpcJobAction.EndRotation;

            return sstruct.TerrainBlock;
        }
        // If no candidate qualifies and the direction is TOP or SPECIAL0, the search moves to the
        // build component on the block above; otherwise the result is null.
        if (BuildPowerCableInfoSingle.DirectionType == BuildingManager.DIRECTION_TYPE.TOP || BuildPowerCableInfoSingle.DirectionType == BuildingManager.DIRECTION_TYPE.SPECIAL0)
        {
            var b = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponent>(TF.TerrainBlockTopBlock(TerrainBlock));
            if (b != null)
            {
                return b.GetValidTerrainBlockForNpcBuild(terrainBlockStart, tpnl, ref endRotation, tfValidFunction, invalidTerrainNavLevels);
            }
        }
        return null;
    }
}
