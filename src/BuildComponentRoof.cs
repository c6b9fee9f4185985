/*
 * A roof tile whose collider mesh and edge overhangs depend on its eight neighbouring blocks.
 * Building, replacing or destroying it re-registers it with the build mesh manager, queues its
 * terrain mesh chunk and asks neighbouring roofs to recalculate. RecaluclateMesh gathers the
 * neighbours, keeps only roofs and pre-roofs, and turns world directions into the tile's local
 * frame. It then writes the visibility flags and rebuilds the mesh into the collider's shared
 * mesh.
 */
using System.Collections.Generic;
using UnityEngine;


using System;
using System.Collections.Generic;
using UnityEngine;

public class BuildComponentRoof : BuildComponentConstructionFloor
{
    /// <summary>
    /// A neighbour of either type counts as adjacent roof and hides the overhang on that side.
    /// </summary>
    private static readonly Type[] _isRoofOrPreRoof = new Type[] { typeof(BuildComponentRoof), typeof(BuildComponentPreRoof) };

    [SerializeField]
    public MeshCollider MeshCollider;

    [SerializeField]
    private TMaterialSingle tMaterialSingle;

    public void InitBuildComponentRoof(BuildConstructionInfoSingle buildRoofInfoSingle)
    {
        // A new empty mesh is attached first, because RecaluclateMesh rewrites whatever mesh the
        // collider currently holds.
        MeshCollider.sharedMesh = new Mesh();
        BuildConstructionInfoSingle = buildRoofInfoSingle;
        BMF.SetUpBuildModeInfoConstructionSingle(ref BuildConstructionInfoSingle, this, false, false);
        RecaluclateMesh();
        MainManager.BuildingManager.BuildMeshManager.AddBuildComponent(this);
        TerrainMeshChunkRecreator.TryAddMeshChunkToRecreate((BuildComponentBase)this);
        // Neighbouring roofs are recalculated so their overhang flags account for this tile.
        BMF.RecalculateNeighbourRoofsMeshes(TerrainBlock);
        MainManager.BuildingManager.BuildConstructionManager.AddBuildComponent(this);
        tMaterialSingle.MaterialType = ItemBuildComponent.PSIBuildMaterial.TMaterialType0;
        // The status controller's aim height is shifted by the offset for this roof's height type.
        BuildComponentStatusController.ResetAimHeight(BuildRoofManager.GetOffSetOfRoofHeightType(buildRoofInfoSingle.RoofHeightType));
    }

    /// <summary>
    /// Only the tile type, height type and IsBase come from the save; every other field starts from
    /// its default before the setup call.
    /// </summary>
    public void LoadBuildComponentRoof(SaveBuildComponentRoof save)
    {
        MeshCollider.sharedMesh = new Mesh();
        BuildConstructionInfoSingle = new BuildConstructionInfoSingle()
        {
            RoofTileType = save.RoofTileType,
            RoofHeightType = save.RoofHeightType,
            IsBase = save.IsBase
        };
        BMF.SetUpBuildModeInfoConstructionSingle(ref BuildConstructionInfoSingle, this, false, false);
        MainManager.BuildingManager.BuildMeshManager.AddBuildComponent(this);
        tMaterialSingle.MaterialType = ItemBuildComponent.PSIBuildMaterial.TMaterialType0;

        BuildComponentStatusController.ResetAimHeight(BuildRoofManager.GetOffSetOfRoofHeightType(save.RoofHeightType));
    }

    /// <summary>
    /// Swaps the item in place. The first removal and chunk queue run while ItemBuildComponent
    /// still holds the old item; after the swap, the mesh is rebuilt and re-registered with the new
    /// one. Health resets to the new item's full value, and repair timing restarts at timeStamp.
    /// </summary>
    public void ReplaceBuildComponent(ItemBuildComponent itemReplace, long timeStamp)
    {
        MainManager.BuildingManager.BuildMeshManager.RemoveBuildComponent(this);
        TerrainMeshChunkRecreator.TryAddMeshChunkToRecreate((BuildComponentBase)this);
        BMF.RecalculateNeighbourRoofsMeshes(TerrainBlock);

        ItemBuildComponent = itemReplace;
        BMF.SetUpBuildModeInfoConstructionSingle(ref BuildConstructionInfoSingle, this, false, false);
        RecaluclateMesh();
        MainManager.BuildingManager.BuildMeshManager.AddBuildComponent(this);
        TerrainMeshChunkRecreator.TryAddMeshChunkToRecreate((BuildComponentBase)this);
        BMF.RecalculateNeighbourRoofsMeshes(TerrainBlock);

        tMaterialSingle.MaterialType = ItemBuildComponent.PSIBuildMaterial.TMaterialType0;

        BuildComponentStatusController.MaxHealth = ItemBuildComponent.PSIBuildStatus.Health;
        BuildComponentStatusController.CurrentHealth = ItemBuildComponent.PSIBuildStatus.Health;

        BCR.ReInitReplaceItem(ItemBuildComponent.PSIBuildRepairInfo.RepairInvalidTime, timeStamp);
    }

    /// <summary>
    /// The base teardown runs first; neighbouring roofs are then recalculated so their overhang
    /// flags reflect this block's removal.
    /// </summary>
    public override void DestroyBuildComponent(long timeStamp)
    {
        base.DestroyBuildComponent(timeStamp);
        MainManager.BuildingManager.BuildMeshManager.RemoveBuildComponent(this);
        TerrainMeshChunkRecreator.TryAddMeshChunkToRecreate((BuildComponentBase)this);
        BMF.RecalculateNeighbourRoofsMeshes(TerrainBlock);
    }








    /// <summary>
    /// NPC builders use the same target-block search as construction floors, starting from this
    /// roof's block.
    /// </summary>
    public override TerrainBlock GetValidTerrainBlockForNpcBuild(TerrainBlock terrainBlockStart, uint tpnl, ref Vector3 endRotation, Func<TerrainBlock, bool> tfValidFunction, HashSet<TerrainNavLevel> invalidTerrainNavLevels)
    {
        return BMF.TryGetTerrainBlockBuildConstructionFloor(terrainBlockStart, TerrainBlock, tpnl, ref endRotation, tfValidFunction, invalidTerrainNavLevels);
    }

    /// <summary>
    /// The collider goes to the normal build-component layer when roofs are visible under this
    /// block's transparency mode, otherwise to the transparent layer.
    /// </summary>
    public override void ResetTransparency()
    {
        BUILD_TRANSPARENT_MODE transparencyMode = TransparentLayerManager.GetBuildTransparentMode(TerrainBlock);

        MeshCollider.gameObject.layer = TransparentLayerManager.IsRoofVisible(transparencyMode) ? Settings.LAYER_BUILDCOMPONENT : Settings.LAYER_BUILDCOMPONENT_TRANSPARENT;
    }

    public void RecaluclateMesh()
    {
        // Neighbours are read in world directions; any that is not a roof or pre-roof is then set
        // to null, so only roof neighbours hide overhangs.
        BuildComponentBase buildComponentFront = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentBase>(TF.TerrainBlockFrontBlock(TerrainBlock));
        BuildComponentBase buildComponentRight = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentBase>(TF.TerrainBlockRightBlock(TerrainBlock));
        BuildComponentBase buildComponentBack = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentBase>(TF.TerrainBlockBackBlock(TerrainBlock));
        BuildComponentBase buildComponentLeft = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentBase>(TF.TerrainBlockLeftBlock(TerrainBlock));
        BuildComponentBase buildComponentRightFront = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentBase>(TF.TerrainBlockRightFrontBlock(TerrainBlock));
        BuildComponentBase buildComponentRightBack = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentBase>(TF.TerrainBlockRightBackBlock(TerrainBlock));
        BuildComponentBase buildComponentLeftBack = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentBase>(TF.TerrainBlockLeftBackBlock(TerrainBlock));
        BuildComponentBase buildComponentLeftFront = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentBase>(TF.TerrainBlockLeftFrontBlock(TerrainBlock));

        if (!BMF.IsBuildComponentOfType(buildComponentFront, _isRoofOrPreRoof)) buildComponentFront = null;
        if (!BMF.IsBuildComponentOfType(buildComponentRight, _isRoofOrPreRoof)) buildComponentRight = null;
        if (!BMF.IsBuildComponentOfType(buildComponentBack, _isRoofOrPreRoof)) buildComponentBack = null;
        if (!BMF.IsBuildComponentOfType(buildComponentLeft, _isRoofOrPreRoof)) buildComponentLeft = null;
        if (!BMF.IsBuildComponentOfType(buildComponentRightFront, _isRoofOrPreRoof)) buildComponentRightFront = null;
        if (!BMF.IsBuildComponentOfType(buildComponentRightBack, _isRoofOrPreRoof)) buildComponentRightBack = null;
        if (!BMF.IsBuildComponentOfType(buildComponentLeftBack, _isRoofOrPreRoof)) buildComponentLeftBack = null;
        if (!BMF.IsBuildComponentOfType(buildComponentLeftFront, _isRoofOrPreRoof)) buildComponentLeftFront = null;

        // Neighbours are passed in the tile's local order: front, front-right, right, back-right,
        // back, back-left, left, front-left. Each quarter turn shifts this ring by two, so at
        // DEG_90 the local front is the world right neighbour and the local front-right is the
        // world right-back.
        if (RotationType == ROATATION_TYPE.DEG_0)
        {
            CalculateRenderers(this, buildComponentFront, buildComponentRightFront, buildComponentRight, buildComponentRightBack, buildComponentBack, buildComponentLeftBack, buildComponentLeft, buildComponentLeftFront);
        }
        else if (RotationType == ROATATION_TYPE.DEG_90)
        {
            CalculateRenderers(this, buildComponentRight, buildComponentRightBack, buildComponentBack, buildComponentLeftBack, buildComponentLeft, buildComponentLeftFront, buildComponentFront, buildComponentRightFront);
        }
        else if (RotationType == ROATATION_TYPE.DEG_180)
        {
            CalculateRenderers(this, buildComponentBack, buildComponentLeftBack, buildComponentLeft, buildComponentLeftFront, buildComponentFront, buildComponentRightFront, buildComponentRight, buildComponentRightBack);
        }
        else
        {
            CalculateRenderers(this, buildComponentLeft, buildComponentLeftFront, buildComponentFront, buildComponentRightFront, buildComponentRight, buildComponentRightBack, buildComponentBack, buildComponentLeftBack);
        }

        // The visibility flags are set before the info is recalculated and the mesh is built from
        // it.
        BMF.RecaluclateBuildRoofInfoSingle(ref BuildConstructionInfoSingle);

        Mesh mesh = MeshCollider.sharedMesh;
        TerrainMeshCreator.CreateBuildComponentRoofMeshSingle(BuildConstructionInfoSingle, mesh);
        MeshCollider.sharedMesh = mesh;
        
        // Disabling and re-enabling the collider makes it take up the rewritten mesh data.
        MeshCollider.enabled = false;
        MeshCollider.enabled = true;
    }

    /// <summary>
    /// bCRZP drives the front flag, bCRZM the back, bCRXP the right and bCRXM the left, with the
    /// diagonals combined for corners. A side shows its overhang when no roof is there, and a
    /// corner only when the diagonal and both adjacent sides are empty. Example: with only a right
    /// neighbour, R, FR and BR are hidden, while F, B, L, FL and BL show.
    /// </summary>
    private static void CalculateRenderers(BuildComponentRoof buildComponentRoof, BuildComponentBase bCRZP,  BuildComponentBase bCRZPXP, BuildComponentBase bCRXP, BuildComponentBase bCRZMXP, BuildComponentBase bCRZM, BuildComponentBase bCRZMXM, BuildComponentBase bCRXM, BuildComponentBase bCRZPXM)
    {
        buildComponentRoof.BuildConstructionInfoSingle.RoofTileOverVisibleInfo.IsVisibleF = bCRZP == null;
        buildComponentRoof.BuildConstructionInfoSingle.RoofTileOverVisibleInfo.IsVisibleB = bCRZM == null;
        buildComponentRoof.BuildConstructionInfoSingle.RoofTileOverVisibleInfo.IsVisibleR = bCRXP == null;
        buildComponentRoof.BuildConstructionInfoSingle.RoofTileOverVisibleInfo.IsVisibleL = bCRXM == null;
        buildComponentRoof.BuildConstructionInfoSingle.RoofTileOverVisibleInfo.IsVisibleBR = bCRZMXP == null && bCRZM == null && bCRXP == null;
        buildComponentRoof.BuildConstructionInfoSingle.RoofTileOverVisibleInfo.IsVisibleBL = bCRZMXM == null && bCRZM == null && bCRXM == null;
        buildComponentRoof.BuildConstructionInfoSingle.RoofTileOverVisibleInfo.IsVisibleFR = bCRZPXP == null && bCRZP == null && bCRXP == null;
        buildComponentRoof.BuildConstructionInfoSingle.RoofTileOverVisibleInfo.IsVisibleFL = bCRZPXM == null && bCRZP == null && bCRXM == null;
    }

    
}
