/*
 * Keeps a wall piece in step with the building mesh, terrain chunks, neighbouring walls, roof and
 * the foundation below it. Init and Replace fill BuildWallInfoSingle through BMF before
 * RecalculateMesh takes it by ref, then register the wall with the mesh manager and queue rebuilds
 * of its chunk and neighbours. Load does less: it skips the mesh recalculation, the chunk and
 * neighbour rebuilds, the roof and the construction manager. Destroy runs the base teardown first,
 * then unregisters and queues the same rebuilds. Init, Load and both destroy methods ask any
 * foundation under the block to recheck its walls.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
//****BEGIN EDIT****// 
//****END EDIT****// 

[System.Serializable()]
public class BuildComponentWall : BuildComponentConstructionWall
{
    /***************************************************/
    /*********** Start Serialize Attributes ************/
    /***************************************************/
    [SerializeField]
    public Collider ColliderN;
    /// <summary>
    /// ColliderN and ColliderT are set together by ResetTransparency, and in every mode at most one
    /// of them sits on LAYER_BUILDCOMPONENT.
    /// </summary>
    [SerializeField]
    public Collider ColliderT;

    /// <summary>
    /// Its MaterialType is copied from the current item's TMaterialType0 at the end of Init, Load
    /// and Replace, so it follows any item swap.
    /// </summary>
    [SerializeField]
    private TMaterialSingle tMaterialSingle;
    [SerializeField]
    public WALL_MATERIAL WallMaterial;
    /***************************************************/
    /************ End Serialize Attributes *************/
    /***************************************************/

    /*****************************************************/
    /*********** Start Ini and Re-Init Methods ***********/
    /*****************************************************/
    public void InitBuildComponentWall()
    {
        // Has to run before RecalculateMesh, which takes BuildWallInfoSingle by ref and builds
        // from what this call fills in.
        BMF.SetUpBuildModeInfoWallSingle(ref BuildWallInfoSingle, this);
        RecalculateMesh();

        // Registration comes after the mesh is recalculated, so the manager receives a wall whose
        // mesh data is already set up.
        MainManager.BuildingManager.BuildMeshManager.AddBuildComponent(this);
        // Queues this wall's terrain chunk for rebuild, then recalculates the meshes of walls
        // around TerrainBlock and tries to rebuild the roof top over it.
        TerrainMeshChunkRecreator.TryAddMeshChunkToRecreate(this);
        BMF.RecalculateWallNeighbourHoodMeshes(TerrainBlock);
        MainManager.BuildingManager.BuildRoofManager.TryRecreateRoofTopMesh(TerrainBlock);

        // Looks for a foundation stored on the block below this wall's block; there may be none,
        // hence the null check.
        BuildComponentFoundation bcFoundation = MainManager.TerrainBlockInfoDataBase.GetEntryOfType<BuildComponentFoundation>(TF.TerrainBlockBottomBlock(TerrainBlock));
        if (bcFoundation != null)
        {
            bcFoundation.CheckFullWallFoundation();
        }

        // Only Init adds the wall to the construction manager; Load and Replace do not.
        MainManager.BuildingManager.BuildConstructionManager.AddBuildComponent(this);
        tMaterialSingle.MaterialType = ItemBuildComponent.PSIBuildMaterial.TMaterialType0;
    }

    public void LoadBuildComponentWall()
    {
        // Load does not call RecalculateMesh, so the mesh is not rebuilt here even though
        // BuildWallInfoSingle is set up again.
        BMF.SetUpBuildModeInfoWallSingle(ref BuildWallInfoSingle, this);
        
        BuildComponentFoundation bcFoundation = MainManager.TerrainBlockInfoDataBase.GetEntryOfType<BuildComponentFoundation>(TF.TerrainBlockBottomBlock(TerrainBlock));
        if (bcFoundation != null)
        {
            bcFoundation.CheckFullWallFoundation();
        }

        MainManager.BuildingManager.BuildMeshManager.AddBuildComponent(this);

        tMaterialSingle.MaterialType = ItemBuildComponent.PSIBuildMaterial.TMaterialType0;
    }

    /// <summary>
    /// The item is swapped in place. The first remove, chunk queue and neighbour pass run while the
    /// old item is still set, and the second round runs after the swap with the new one. The roof
    /// and foundation are not touched here.
    /// </summary>
    public void ReplaceBuildComponent(ItemBuildComponent itemReplace, long timeStamp)
    {
        MainManager.BuildingManager.BuildMeshManager.RemoveBuildComponent(this);

        TerrainMeshChunkRecreator.TryAddMeshChunkToRecreate(this);
        BMF.RecalculateWallNeighbourHoodMeshes(TerrainBlock);

        ItemBuildComponent = itemReplace;

        BMF.SetUpBuildModeInfoWallSingle(ref BuildWallInfoSingle, this);
        RecalculateMesh();

        MainManager.BuildingManager.BuildMeshManager.AddBuildComponent(this);
        TerrainMeshChunkRecreator.TryAddMeshChunkToRecreate(this);
        BMF.RecalculateWallNeighbourHoodMeshes(TerrainBlock);

        tMaterialSingle.MaterialType = ItemBuildComponent.PSIBuildMaterial.TMaterialType0;

        // Max and current health both take the new item's value, so earlier damage is not carried
        // over: a wall at 40/100 replaced by an item with 250 ends at 250/250.
        BuildComponentStatusController.MaxHealth = ItemBuildComponent.PSIBuildStatus.Health;
        BuildComponentStatusController.CurrentHealth = ItemBuildComponent.PSIBuildStatus.Health;

        //****BEGIN EDIT****// 
        BCR.ReInitReplaceItem(ItemBuildComponent.PSIBuildRepairInfo.RepairInvalidTime, timeStamp);
        //****END EDIT****// 
    }
    /*****************************************************/
    /************ End Ini and Re-Init Methods ************/
    /*****************************************************/

    /***************************************************/
    /*********** Start Destroy Information *************/
    /***************************************************/
    public void DestroyBeforeConstructionManager()
    {
        // Only rechecks the foundation below. The mesh manager, chunk and neighbour cleanup happen
        // in DestroyBuildComponent.
        BuildComponentFoundation bcFoundation = MainManager.TerrainBlockInfoDataBase.GetEntryOfType<BuildComponentFoundation>(TF.TerrainBlockBottomBlock(TerrainBlock));
        if (bcFoundation != null)
        {
            bcFoundation.CheckFullWallFoundation();
        }
    }

    public override void DestroyBuildComponent(long timeStamp)
    {
        // The base teardown runs before this wall leaves the mesh manager and before the chunk,
        // neighbour and roof rebuilds are queued.
        base.DestroyBuildComponent(timeStamp);

        MainManager.BuildingManager.BuildMeshManager.RemoveBuildComponent(this);

        TerrainMeshChunkRecreator.TryAddMeshChunkToRecreate(this);
        BMF.RecalculateWallNeighbourHoodMeshes(TerrainBlock);
        MainManager.BuildingManager.BuildRoofManager.TryRecreateRoofTopMesh(TerrainBlock);

        // The foundation recheck is the last step, after the wall is already out of the mesh
        // manager.
        BuildComponentFoundation bcFoundation = MainManager.TerrainBlockInfoDataBase.GetEntryOfType<BuildComponentFoundation>(TF.TerrainBlockBottomBlock(TerrainBlock));
        if (bcFoundation != null)
        {
            bcFoundation.CheckFullWallFoundation();
        }
    }

    /***************************************************/
    /************ End Destroy Information **************/
    /***************************************************/

    /***************************************************/
    /*********** Start Calculate Methods ***************/
    /***************************************************/
    public void RecalculateMesh()
    {
        // Passes WALL_TYPE.WALL with the three wall-like component types.
        // BuildComponentWindowFrame calls the same routine with WIN.
        BMF.RecaluclateWallMesh<BuildComponentWall, BuildComponentWindowFrame, BuildComponentDoorFrame>(ref BuildWallInfoSingle, BMF.WALL_TYPE.WALL);
    }

    public override TerrainBlock GetValidTerrainBlockForNpcBuild(TerrainBlock terrainBlockStart, uint tpnl, ref Vector3 endRotation, Func<TerrainBlock, bool> tfValidFunction, HashSet<TerrainNavLevel> invalidTerrainNavLevels)
    {
        // Delegates to the shared BMF search around this wall's own TerrainBlock; the window and
        // window frame make the identical call.
        return BMF.TryGetTerrainBlockSouroundingWall(terrainBlockStart, TerrainBlock, tpnl, ref endRotation, tfValidFunction, invalidTerrainNavLevels);
    }
    /***************************************************/
    /************ End Calculate Methods ****************/
    /***************************************************/

    /***************************************************/
    /*********** Start Transparency Methods ************/
    /***************************************************/
    public override void ResetTransparency()
    {
        // When IsWallVisible holds, ColliderN goes on the normal layer and ColliderT on the
        // transparent one.
        BUILD_TRANSPARENT_MODE tm = TransparentLayerManager.GetBuildTransparentMode(TerrainBlock);

        //****BEGIN EDIT****//        
        if (TransparentLayerManager.IsWallVisible(tm))
        {
            ColliderN.gameObject.layer = Settings.LAYER_BUILDCOMPONENT;
            ColliderT.gameObject.layer = Settings.LAYER_BUILDCOMPONENT_TRANSPARENT;
        }
        else if (tm == BUILD_TRANSPARENT_MODE.HALF_WALLS)
        {
            // HALF_WALLS swaps the two colliders, so ColliderT now takes the normal layer.
            ColliderN.gameObject.layer = Settings.LAYER_BUILDCOMPONENT_TRANSPARENT;
            ColliderT.gameObject.layer = Settings.LAYER_BUILDCOMPONENT;
        }
        else
        {
            // Every other mode puts both colliders on the transparent layer.
            ColliderN.gameObject.layer = Settings.LAYER_BUILDCOMPONENT_TRANSPARENT;
            ColliderT.gameObject.layer = Settings.LAYER_BUILDCOMPONENT_TRANSPARENT;
        }        
        //****END EDIT****//
    }
    /***************************************************/
    /************ End Transparency Methods *************/
    /***************************************************/
}
