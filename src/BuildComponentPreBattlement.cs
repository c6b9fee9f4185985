/*
 * Battlement pieces are tied to a linked terrain block found from their own block and rotation,
 * and their mesh is rebuilt together with neighbouring battlements. Initialisation registers the
 * piece with the mesh manager and queues its chunk for a mesh rebuild. Loading only restores the
 * link and the shape info. Transparency is decided by the linked block rather than the piece's own
 * block.
 */
using UnityEngine;

public class BuildComponentPreBattlement : BuildComponentPre
{
    public BuildBattlementInfoSingle BuildBattlementInfoSingle;
    [SerializeField]
    public Material MaterialN;

    [SerializeField]
    public MeshCollider MeshCollider;

    public TerrainBlock TerrainBlockLinked;

    /// <summary>
    /// Sets the linked block before the base Init, which calls ResetTransparency, and
    /// ResetTransparency reads TerrainBlockLinked.
    /// </summary>
    public override void InitBefore() // On Init pre for wall build and recalculate progress
    {
        base.InitBefore();

        TerrainBlockLinked = BMF.GetBuildBattlementTerrainBlockLinked(TerrainBlock, RotationType);
    }

    public void InitBuildComponentPreBattlement()
    {
        TerrainBlockLinked = BMF.GetBuildBattlementTerrainBlockLinked(TerrainBlock, RotationType);
        BMF.SetUpBuildModeInfoBattlementSingle(ref BuildBattlementInfoSingle, this);

        RecalculateMesh();
        MainManager.BuildingManager.BuildMeshManager.AddBuildComponent(this);
        TerrainMeshChunkRecreator.TryAddMeshChunkToRecreate(this);

        BMF.RecalculateBattlementNeighbourHoodMeshes(BuildBattlementInfoSingle);
    }

    /// <summary>
    /// Unlike InitBuildComponentPreBattlement, loading neither rebuilds the mesh nor updates
    /// neighbours; it only restores the link, the shape info and the mesh manager registration.
    /// </summary>
    public void LoadBuildComponentPreBattlement(SaveBuildComponentPreBattlement save)
    {
        TerrainBlockLinked = BMF.GetBuildBattlementTerrainBlockLinked(TerrainBlock, RotationType);
        BMF.SetUpBuildModeInfoBattlementSingle(ref BuildBattlementInfoSingle, this);

        MainManager.BuildingManager.BuildMeshManager.AddBuildComponent(this);
    }

    /// <summary>
    /// The base destroy runs first; after that the piece is unregistered, its chunk is queued for
    /// rebuild, and neighbouring battlements are recomputed without it.
    /// </summary>
    public override void DestroyBuildComponentPre()
    {
        base.DestroyBuildComponentPre();

        MainManager.BuildingManager.BuildMeshManager.RemoveBuildComponent(this);
        TerrainMeshChunkRecreator.TryAddMeshChunkToRecreate(this);

        BMF.RecalculateBattlementNeighbourHoodMeshes(BuildBattlementInfoSingle);
    }

    public void RecalculateMesh()
    {
        BMF.RecalculateBattlementMesh(ref BuildBattlementInfoSingle, ItemBuildComponent);
    }

    public override TerrainBlock GetValidTerrainBlockForNpcBuild(TerrainBlock terrainBlockStart, uint tpnl, ref Vector3 endRotation, System.Func<TerrainBlock, bool> tfValidFunction, System.Collections.Generic.HashSet<TerrainNavLevel> invalidTerrainNavLevels)
    {
        return BMF.TryGetTerrainBlockBuildBattlement(terrainBlockStart, TerrainBlock, tpnl, ref endRotation, tfValidFunction, invalidTerrainNavLevels);
    }

    /// <summary> Not called to often because called as result message </summary>
    public override void ResetTransparency()
    {
        BUILD_TRANSPARENT_MODE buildTransparentMode = TransparentLayerManager.GetBuildTransparentMode(TerrainBlockLinked);

        int tl_CAVE_TRANSPARENT_LAYER = TransparentLayerManager.CAVE_TRANSPARENT_LAYER;

        // Treated as hidden by the cave view when the linked block is active, its chunk's y index
        // is at or below the cave layer, and roofs are not shown. Either that case or visible
        // roofs selects ResetTransparencyDirect(true).
        bool isHiddenDueCave = TerrainBlockLinked.IsActive && tl_CAVE_TRANSPARENT_LAYER >= TerrainBlockLinked.TerrainChunk3Y.TerrainChunkIndex.y && !TransparentLayerManager.IsRoofVisible(buildTransparentMode); // Not shown yet, and the case is showm

        if (TransparentLayerManager.IsRoofVisible(buildTransparentMode) || isHiddenDueCave)
        {
            BuildComponentTransparentConroller.ResetTransparencyDirect(true);
        }
        else
        {
            BuildComponentTransparentConroller.ResetTransparencyDirect(false);
        }
    }
}
