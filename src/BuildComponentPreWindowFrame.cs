/*
 * Handles a window frame wall piece that is still in pre-construction. It keeps its wall info in
 * step with neighbouring wall meshes, the terrain mesh chunk and the roof, and puts its two
 * colliders on layers that match its block's transparency mode. Init is for fresh placement: it
 * sets up the wall info, rebuilds the meshes and joins the construction manager. Load only sets up
 * the wall info and registers with the mesh manager. Destroy undoes the mesh-side registration and
 * rebuilds the same surroundings.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class BuildComponentPreWindowFrame : BuildComponentPreConstructionWall
{
    [SerializeField]
    public Collider ColliderN;

    [SerializeField]
    public Collider ColliderT;

    public void InitBuildComponentPreWindowFrame()
    {
        // Fills BuildWallInfoSingle by ref; RecalculateMesh on the next line reads that same
        // struct, so this call must come first.
        BMF.SetUpBuildModeInfoWallSingle(ref BuildWallInfoSingle, this);
        this.RecalculateMesh();
        MainManager.BuildingManager.BuildMeshManager.AddBuildComponent(this);
        TerrainMeshChunkRecreator.TryAddMeshChunkToRecreate(this);

        // Neighbouring walls are recomputed after this piece is in the mesh manager, so they can
        // take its presence into account.
        BMF.RecalculateWallNeighbourHoodMeshesPre(this.TerrainBlock);

        MainManager.BuildingManager.BuildRoofManager.TryRecreateRoofTopMesh(this.TerrainBlock);

        // Only fresh placement joins the construction manager; Load skips this step.
        MainManager.BuildingManager.BuildConstructionManager.AddBuildComponent(this);
    }

    public void LoadBuildComponentPreWindowFrame()
    {
        BMF.SetUpBuildModeInfoWallSingle(ref BuildWallInfoSingle, this);
        MainManager.BuildingManager.BuildMeshManager.AddBuildComponent(this);
    }

    public override void DestroyBuildComponentPre()
    {
        // The base teardown runs first. The mesh, terrain chunk, neighbour and roof updates then
        // mirror the steps in Init.
        base.DestroyBuildComponentPre();

        MainManager.BuildingManager.BuildMeshManager.RemoveBuildComponent(this);
        TerrainMeshChunkRecreator.TryAddMeshChunkToRecreate(this);

        BMF.RecalculateWallNeighbourHoodMeshesPre(this.TerrainBlock);

        MainManager.BuildingManager.BuildRoofManager.TryRecreateRoofTopMesh(this.TerrainBlock);
    }

    public void RecalculateMesh()
    {
        BMF.RecaluclateWallMesh<BuildComponentPreWall, BuildComponentPreWindowFrame, BuildComponentPreDoorFrame>(ref this.BuildWallInfoSingle, BMF.WALL_TYPE.WIN);
    }

    public override TerrainBlock GetValidTerrainBlockForNpcBuild(TerrainBlock terrainBlockStart, uint tpnl, ref Vector3 endRotation, Func<TerrainBlock, bool> tfValidFunction, HashSet<TerrainNavLevel> invalidTerrainNavLevels)
    {
        // Delegates the search for a block next to this wall, using this piece's own block as the
        // wall block.
        return BMF.TryGetTerrainBlockSouroundingWall
        (
            terrainBlockStart: terrainBlockStart,
            terrainBlockBC: this.TerrainBlock,
            tpnl: tpnl,
            endRotation: ref endRotation,
            tfValidFunction: tfValidFunction,
            invalidTerrainNavLevels: invalidTerrainNavLevels
        );
    }

    public override void ResetTransparency()
    {
        // When walls are visible, ColliderN gets the normal layer and ColliderT the transparent
        // one. HALF_WALLS swaps them, and any other mode puts both on the transparent layer.
        BUILD_TRANSPARENT_MODE mode = TransparentLayerManager.GetBuildTransparentMode(this.TerrainBlock);

        if (TransparentLayerManager.IsWallVisible(mode))
        {
            this.ColliderN.gameObject.layer = Settings.LAYER_BUILDCOMPONENT_PRE;
            this.ColliderT.gameObject.layer = Settings.LAYER_BUILDCOMPONENT_PRE_TRANSPARENT;
        }
        else if (mode == BUILD_TRANSPARENT_MODE.HALF_WALLS)
        {
            this.ColliderN.gameObject.layer = Settings.LAYER_BUILDCOMPONENT_PRE_TRANSPARENT;
            this.ColliderT.gameObject.layer = Settings.LAYER_BUILDCOMPONENT_PRE;
        }
        else
        {
            this.ColliderN.gameObject.layer = Settings.LAYER_BUILDCOMPONENT_PRE_TRANSPARENT;
            this.ColliderT.gameObject.layer = Settings.LAYER_BUILDCOMPONENT_PRE_TRANSPARENT;
        }
    }
}
