/*
 * Builds a fence segment whose collider meshes are generated from its own and its neighbours'
 * shape information. Init creates fresh meshes, sets up and computes the shape, registers with
 * BuildMeshManager, queues the terrain chunk for recreation, and finally recalculates the
 * neighbouring fences. Load repeats only setup and registration, without any mesh calculation.
 * Destruction unregisters the segment and requeues the chunk and the neighbours.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BuildComponentFence : BuildComponent
{
    public BuildFenceInfoSingle BuildFenceInfoSingle;
    #region Instance

    [SerializeField] public Material MaterialN;
    [SerializeField] public Material MaterialBurned;
    [SerializeField] public MeshCollider MeshCollider;

    [SerializeField] public BuildComponentCoverController BuildComponentCoverController;

    #endregion Instance

    public override void InitBuildComponentBefore()
    {
        base.InitBuildComponentBefore();

        // Flags this component as a battlement for the transparency controller.
        BuildComponentTransparentConroller.SetIsBattlement(true);
    }

    #region InitLoad

    public void InitBuildComponentFence()
    {
        BuildComponentCoverController.Init(this, ((ItemBuildComponentFence)ItemBuildComponent).PSIBuildComponentCoverInfo);

        // Gives each instance its own empty meshes for RecalculateMesh to fill in place.
        BuildComponentCoverController.MeshColliders[0].sharedMesh = new Mesh();

        MeshCollider.sharedMesh = new Mesh();

        BMF.SetUpBuildModeInfoFenceSingle(ref BuildFenceInfoSingle, this);

        // This fence's mesh is built before its neighbours are recalculated, since they read this
        // fence for their own shape.
        RecalculateMesh();

        MainManager.BuildingManager.BuildMeshManager.AddBuildComponent(this);

        TerrainMeshChunkRecreator.TryAddMeshChunkToRecreate(this);

        BMF.RecalculateNeighbourFenceMeshes(TerrainBlock);
    }

    /// <summary>
    /// Unlike Init, no mesh is generated and neighbours are not touched, so the collider meshes
    /// stay empty here.
    /// </summary>
    public void LoadBuildComponentFence(SaveBuildComponentFence save)
    {
        BuildComponentCoverController.Init(this, ((ItemBuildComponentFence)ItemBuildComponent).PSIBuildComponentCoverInfo);

        BuildComponentCoverController.MeshColliders[0].sharedMesh = new Mesh();

        MeshCollider.sharedMesh = new Mesh();

        BMF.SetUpBuildModeInfoFenceSingle(ref BuildFenceInfoSingle, this);

        MainManager.BuildingManager.BuildMeshManager.AddBuildComponent(this);
    }

    #endregion InitLoad

    public override void DestroyBuildComponent(long timeStamp)
    {
        base.DestroyBuildComponent(timeStamp);

        MainManager.BuildingManager.BuildMeshManager.RemoveBuildComponent(this);

        TerrainMeshChunkRecreator.TryAddMeshChunkToRecreate(this);    //reobstructed

        BMF.RecalculateNeighbourFenceMeshes(TerrainBlock);  //other fences look into THIS fence
    }

    public void RecalculateMesh()
    {
        BMF.RecaluclateBuildFenceInfoSingle(ref BuildFenceInfoSingle, ItemBuildComponent); //here reads the neighbours for the shape of THIS fence

        TerrainMeshCreator.CreateCreateBuildComponentFenceMeshSingle(BuildFenceInfoSingle, MeshCollider.sharedMesh, ItemBuildComponent as ItemBuildComponentFence);

        TerrainMeshCreator.CreateCreateBuildComponentFenceMeshBattlementCollider(BuildFenceInfoSingle, BuildComponentCoverController.MeshColliders[0].sharedMesh, ItemBuildComponent as ItemBuildComponentFence);

        // The collider is toggled off and on so it picks up the geometry just written into its
        // existing shared mesh. The cover collider below is handled the same way.
        MeshCollider.enabled = false;
        MeshCollider.enabled = true;

        BuildComponentCoverController.MeshColliders[0].enabled = false;
        BuildComponentCoverController.MeshColliders[0].enabled = true;
    }

    public override TerrainBlock GetValidTerrainBlockForNpcBuild(TerrainBlock terrainBlockStart, uint tpnl, ref Vector3 endRotation, Func<TerrainBlock, bool> tfValidFunction, HashSet<TerrainNavLevel> invalidTerrainNavLevels)
    {
        return BMF.TryGetTerrainBlockSourounding(terrainBlockStart, TerrainBlock, tpnl, ref endRotation, tfValidFunction, invalidTerrainNavLevels);
    }

    /// <summary>
    /// Maps a connector type to its mesh plane. NULL and any value outside the three cases fall
    /// back to the plain base plane.
    /// </summary>
    public static MeshPlane GetRightMeshPlane(MeshPlanesInfoFence meshPlaneInfoFence,
        F_CONNECTOR_TYPE connectorType)
    {
        switch (connectorType)
        {
            case F_CONNECTOR_TYPE.NULL:

                return meshPlaneInfoFence.MeshPlaneBaseNormal;

            case F_CONNECTOR_TYPE.OPEN:

                return meshPlaneInfoFence.MeshPlanePlankOpen;

            case F_CONNECTOR_TYPE.CLOSED:

                return meshPlaneInfoFence.MeshPlanePlankClosed;
        }

        return meshPlaneInfoFence.MeshPlaneBaseNormal;
    }

    public override void ResetTransparency()
    {
        base.ResetTransparency();

        BuildComponentCoverController.ResetTransparency();
    }

    public override void SetMaterialBurned(Material mB)
    {
        //no burning effect on buildobjects atm
    }

    public override void SetMaterialNormal()
    {
        //no burning effect on buildobjects atm
    }

    /// <summary>
    /// Connector kinds a side of a fence can have.
    /// </summary>
    public enum F_CONNECTOR_TYPE
    {
        NULL,
        OPEN,
        CLOSED
    }
}
