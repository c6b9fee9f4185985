/*
 * Keeps a roof component's collider mesh and construction info current. Init sets up the info,
 * gives the collider an empty mesh, registers with the mesh and construction managers, builds its
 * own mesh and then refreshes the neighbouring roofs. Load rebuilds the info from the saved tile,
 * height and base fields, runs the same setup and registers only with the mesh manager.
 * RecaluclateMesh can run again whenever the shape changes, and removal refreshes the neighbours.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BuildComponentPreRoof : BuildComponentPreConstructionFloor
{

    [SerializeField] public MeshCollider MeshCollider;

    public BuildComponentPreRoof()
    {
        
    }

    public void InitBuildComponentPreRoof()
    {
        BMF.SetUpBuildModeInfoConstructionSingle(ref BuildConstructionInfoSingle, this, false, false);
        // The collider needs a mesh before RecaluclateMesh runs, because that method writes into
        // the existing sharedMesh.
        MeshCollider.sharedMesh = new Mesh();
        MainManager.BuildingManager.BuildMeshManager.AddBuildComponent(this);
        TerrainMeshChunkRecreator.TryAddMeshChunkToRecreate(this);
        RecaluclateMesh();
        BMF.RecalculateNeighbourRoofsMeshes(TerrainBlock);
        MainManager.BuildingManager.BuildConstructionManager.AddBuildComponent(this);
    }

    public void LoadBuildComponentPreRoof(SaveBuildComponentPreRoof save)
    {
        MeshCollider.sharedMesh = new Mesh();
        BuildConstructionInfoSingle = new BuildConstructionInfoSingle()
        {
            RoofTileType = save.RoofTileType,
            RoofHeightType = save.RoofHeightType,
            IsBase = save.IsBase,

        };
        BMF.SetUpBuildModeInfoConstructionSingle(ref BuildConstructionInfoSingle, this, false, false);
        MainManager.BuildingManager.BuildMeshManager.AddBuildComponent(this);
    }

    public override void DestroyBuildComponentPre()
    {
        base.DestroyBuildComponentPre();
        MainManager.BuildingManager.BuildMeshManager.RemoveBuildComponent(this);
        TerrainMeshChunkRecreator.TryAddMeshChunkToRecreate(this);
        BMF.RecalculateNeighbourRoofsMeshes(TerrainBlock);
    }

    public void RecaluclateMesh()
    {
        BMF.RecaluclateBuildRoofInfoSingle(ref BuildConstructionInfoSingle);
        // The existing mesh is filled in place. Reassigning it and toggling the collider off and
        // on make Unity rebuild the collision data from the new geometry.
        var m = MeshCollider.sharedMesh;
        TerrainMeshCreator.CreateBuildComponentRoofMeshSingle(BuildConstructionInfoSingle, m);
        MeshCollider.sharedMesh = m;
        MeshCollider.enabled = false;
        MeshCollider.enabled = true;
    }

    public override TerrainBlock GetValidTerrainBlockForNpcBuild(TerrainBlock terrainBlockStart, uint tpnl, ref Vector3 endRotation, Func<TerrainBlock, bool> tfValidFunction, HashSet<TerrainNavLevel> invalidTerrainNavLevels)
    {
        return BMF.TryGetTerrainBlockBuildConstructionFloor(terrainBlockStart, TerrainBlock, tpnl, ref endRotation, tfValidFunction, invalidTerrainNavLevels);
    }

    public override void ResetTransparency()
    {
        var transparency = TransparentLayerManager.GetBuildTransparentMode(TerrainBlock);

        // Uses the normal layer while roofs are visible and the transparent layer otherwise.
        MeshCollider.gameObject.layer = TransparentLayerManager.IsRoofVisible(transparency) ? Settings.LAYER_BUILDCOMPONENT_PRE : Settings.LAYER_BUILDCOMPONENT_PRE_TRANSPARENT;
    }


}
