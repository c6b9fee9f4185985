/*
 * Keeps a wall component's mesh, its neighbouring walls and the roof above in step. Init sets up
 * the wall info, builds the mesh, registers with the mesh and construction managers and queues a
 * terrain chunk rebuild. It then refreshes neighbouring walls and the roof top mesh at its block.
 * Removal undoes the mesh registration and repeats the refreshes, while Load only sets up the info
 * and registers with the mesh manager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BuildComponentPreWall : BuildComponentPreConstructionWall
{
    [SerializeField] public Collider ColliderN;
    [SerializeField] public Collider ColliderT;
    public BuildComponentPreWall()
    {
        
    }

    public void InitBuildComponentPreWall()
    {
        BMF.SetUpBuildModeInfoWallSingle(ref BuildWallInfoSingle, this);
        // The wall's own mesh is built before the neighbour and roof refreshes below.
        RecalculateMesh();
        MainManager.BuildingManager.BuildMeshManager.AddBuildComponent(this);
        TerrainMeshChunkRecreator.TryAddMeshChunkToRecreate(this);
        BMF.RecalculateWallNeighbourHoodMeshesPre(TerrainBlock);
        MainManager.BuildingManager.BuildRoofManager.TryRecreateRoofTopMesh(TerrainBlock);
        MainManager.BuildingManager.BuildConstructionManager.AddBuildComponent(this);
    }

    public void LoadBuildComponentPreWall()
    {
        BMF.SetUpBuildModeInfoWallSingle(ref BuildWallInfoSingle, this);
        // The block and item offset are written after setup, overriding whatever the setup left in
        // these two fields.
        BuildWallInfoSingle.TerrainBlock = TerrainBlock;
        BuildWallInfoSingle.OffSet = ItemBuildComponent.PSIBuildGeneral.OffSet;
        MainManager.BuildingManager.BuildMeshManager.AddBuildComponent(this);
    }

    public override void DestroyBuildComponentPre()
    {
        base.DestroyBuildComponentPre();
        MainManager.BuildingManager.BuildMeshManager.RemoveBuildComponent(this);
        TerrainMeshChunkRecreator.TryAddMeshChunkToRecreate(this);
        BMF.RecalculateWallNeighbourHoodMeshesPre(TerrainBlock);
        MainManager.BuildingManager.BuildRoofManager.TryRecreateRoofTopMesh(TerrainBlock);
    }

    public void RecalculateMesh()
    {
        // Generic over the wall, window-frame and door-frame types, and called with
        // WALL_TYPE.WALL.
        BMF.RecaluclateWallMesh<BuildComponentPreWall, BuildComponentPreWindowFrame, BuildComponentPreDoorFrame>(
            ref BuildWallInfoSingle, BMF.WALL_TYPE.WALL);
    }

    public override TerrainBlock GetValidTerrainBlockForNpcBuild(TerrainBlock terrainBlockStart, uint tpnl, ref Vector3 endRotation, Func<TerrainBlock, bool> tfValidFunction, HashSet<TerrainNavLevel> invalidTerrainNavLevels)
    {
        // Delegates to BMF.TryGetTerrainBlockSouroundingWall with this wall's block.
        return BMF.TryGetTerrainBlockSouroundingWall(terrainBlockStart, TerrainBlock, tpnl, ref endRotation, tfValidFunction, invalidTerrainNavLevels);
    }

    public override void ResetTransparency()
    {
        var transparency = TransparentLayerManager.GetBuildTransparentMode(TerrainBlock);
        // With walls visible, ColliderN takes the normal layer and ColliderT the transparent one;
        // HALF_WALLS swaps them, and every other mode sets both to transparent.
        if (TransparentLayerManager.IsWallVisible(transparency))
        {
            ColliderN.gameObject.layer = Settings.LAYER_BUILDCOMPONENT_PRE;
            ColliderT.gameObject.layer = Settings.LAYER_BUILDCOMPONENT_PRE_TRANSPARENT;
        }
        else if (transparency == BUILD_TRANSPARENT_MODE.HALF_WALLS)
        {
            ColliderN.gameObject.layer = Settings.LAYER_BUILDCOMPONENT_PRE_TRANSPARENT;
            ColliderT.gameObject.layer = Settings.LAYER_BUILDCOMPONENT_PRE;
        }
        else
        {
            ColliderN.gameObject.layer = Settings.LAYER_BUILDCOMPONENT_PRE_TRANSPARENT;
            ColliderT.gameObject.layer = Settings.LAYER_BUILDCOMPONENT_PRE_TRANSPARENT;
        }
    }
}
