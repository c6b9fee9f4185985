/*
 * Battlement piece that links to a second terrain block derived from its own block and rotation
 * and keeps a BuildBattlementInfoSingle describing itself. PreInit stamps that info with block and
 * rotation. The fresh-placement init sets up the info, rebuilds the mesh, registers with the build
 * mesh manager, queues its chunk and rebuilds neighbouring battlement meshes. The load path does
 * the setup and registration but no mesh rebuilding. Destruction unregisters the piece and again
 * rebuilds neighbours, while visibility follows the roof mode or the linked block.
 */
using UnityEngine;
using System.Collections.Generic;
public class BuildComponentBattlement : BuildComponent
{
    public BuildBattlementInfoSingle BuildBattlementInfoSingle;
    public enum BATTLEMENT_CONNECTOR_TYPE
    {
        STRAIGHT_OPEN,
        STRAIGHT_CLOSED,
        CORNER_OUT_OPEN,
        CORNER_OUT_CLOSED,
        CORNER_IN_OPEN,
        CORNER_IN_CLOSED,
        NONE,
        STRAIGHT_OPEN_W_WALL_P,
        STRAIGHT_CLOSED_W_WALL_P,
        STRAIGHT_OPEN_CONNECTOR,
        STRAIGHT_CLOSED_CONNECTOR,
        CONNECTOR_OPEN,
        CONNECTOR_CLOSED,
        STAIR_OPEN,
        STAIR_CLOSED
    }

    [SerializeField]
    public Material MaterialN;
    [SerializeField]
    public Material MaterialBurned;

    [SerializeField]
    public MeshCollider MeshCollider;

    /// <summary>
    /// Block returned by BMF for TerrainBlock and RotationType; it is recomputed in
    /// InitBuildComponentBefore and in both init and load paths.
    /// </summary>
    public TerrainBlock TerrainBlockLinked;

    [SerializeField]
    public BuildComponentCoverController BuildComponentCoverController;

    public override void InitBuildComponentBefore()
    {
        base.InitBuildComponentBefore();
        TerrainBlockLinked = BMF.GetBuildBattlementTerrainBlockLinked(TerrainBlock, RotationType);
        // Flags the controller as a battlement, so hidden colliders move to the pre-transparent
        // layer.
        BuildComponentTransparentConroller.SetIsBattlement(true);
    }

    /// <summary>
    /// Stores the info object and stamps it with this piece's block and rotation, so later BMF
    /// calls on it describe this placement.
    /// </summary>
    public void PreInitBuildComponentBattlement(BuildBattlementInfoSingle buildBattlementInfoSingle)
    {
        BuildBattlementInfoSingle = buildBattlementInfoSingle;
        BuildBattlementInfoSingle.TerrainBlock = TerrainBlock;
        BuildBattlementInfoSingle.RotationType = RotationType;
    }

    public void InitBuildComponentBattlement()
    {
        TerrainBlockLinked = BMF.GetBuildBattlementTerrainBlockLinked(TerrainBlock, RotationType);
        BuildComponentCoverController.Init(this, ((ItemBuildComponentBattlement)ItemBuildComponent).PSIBuildComponentCoverInfo);

        // The info is set up before RecalculateMesh reads it, and neighbours are rebuilt last,
        // once this piece is registered.
        BMF.SetUpBuildModeInfoBattlementSingle(ref BuildBattlementInfoSingle, this);
        this.RecalculateMesh();
        MainManager.BuildingManager.BuildMeshManager.AddBuildComponent(this);
        TerrainMeshChunkRecreator.TryAddMeshChunkToRecreate(this);

        BMF.RecalculateBattlementNeighbourHoodMeshes(BuildBattlementInfoSingle);
    }

    /// <summary>
    /// Load path: unlike InitBuildComponentBattlement, it neither recalculates the mesh nor queues
    /// the chunk or neighbour rebuilds.
    /// </summary>
    public void LoadBuildComponentBattlement(SaveBuildComponentBattlement save)
    {
        TerrainBlockLinked = BMF.GetBuildBattlementTerrainBlockLinked(TerrainBlock, RotationType);
        BuildComponentCoverController.Init(this, ((ItemBuildComponentBattlement)ItemBuildComponent).PSIBuildComponentCoverInfo);
        BMF.SetUpBuildModeInfoBattlementSingle(ref BuildBattlementInfoSingle, this);
        MainManager.BuildingManager.BuildMeshManager.AddBuildComponent(this);
    }

    public override void DestroyBuildComponent(long timeStamp)
    {
        // The base destroy runs first; the piece is then unregistered, and neighbours are rebuilt
        // from this piece's info.
        base.DestroyBuildComponent(timeStamp);
        MainManager.BuildingManager.BuildMeshManager.RemoveBuildComponent(this);
        TerrainMeshChunkRecreator.TryAddMeshChunkToRecreate(this);

        BMF.RecalculateBattlementNeighbourHoodMeshes(BuildBattlementInfoSingle);
    }

    public void RecalculateMesh()
    {
        BMF.RecalculateBattlementMesh(ref BuildBattlementInfoSingle, ItemBuildComponent);
    }

    public override void ResetTransparency()
    {
        BUILD_TRANSPARENT_MODE key = TransparentLayerManager.GetBuildTransparentMode(TerrainBlockLinked);
        int cave_transparent_layer = TransparentLayerManager.CAVE_TRANSPARENT_LAYER;
        // The linked block counts as visible only when it is active, its chunk Y index is at or
        // below the cave transparent layer, and roofs are hidden. For example, layer 3 with chunk
        // y 2 is visible, but chunk y 4 is not.
        bool linkedBlockVisible = TerrainBlockLinked.IsActive && cave_transparent_layer >= TerrainBlockLinked.TerrainChunk3Y.TerrainChunkIndex.y  && !TransparentLayerManager.IsRoofVisible(key);

        if (TransparentLayerManager.IsRoofVisible(key) || linkedBlockVisible)
        {
            BuildComponentTransparentConroller.ResetTransparencyDirect(true);
        }
        else
        {
            BuildComponentTransparentConroller.ResetTransparencyDirect(false);
        }
        // The cover controller refreshes its own visibility separately from the main renderers.
        BuildComponentCoverController.ResetTransparency();
    }

    /// <summary>
    /// Replaces the job-action distance search with BMF.TryGetTerrainBlockBuildBattlement, given
    /// the start block and this battlement's block.
    /// </summary>
    public override TerrainBlock GetValidTerrainBlockForNpcBuild(TerrainBlock terrainBlockStart, uint tpnl, ref Vector3 endRotation, System.Func<TerrainBlock, bool> tfValidFunction, HashSet<TerrainNavLevel> invalidTerrainNavLevels)
    {
        return BMF.TryGetTerrainBlockBuildBattlement(terrainBlockStart, TerrainBlock, tpnl, ref endRotation, tfValidFunction, invalidTerrainNavLevels);
    }
}
