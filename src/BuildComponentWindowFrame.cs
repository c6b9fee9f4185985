/*
 * Keeps a window-frame piece in step with the building mesh, its terrain chunk, neighbouring
 * walls, the roof and the foundation below. It follows the same life cycle as the wall piece, with
 * WALL_TYPE.WIN used for its mesh. Init and Replace fill BuildWallInfoSingle before the mesh is
 * recalculated from it by ref. Load only re-registers and refreshes state without rebuilding
 * meshes. Destroy runs the base teardown, then unregisters and queues rebuilds. The two colliders
 * are moved between layers by transparency mode.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
//****BEGIN EDIT****//
//****END EDIT****//

//****BEGIN EDIT****//
[System.Serializable()]
//****END EDIT****//
public class BuildComponentWindowFrame : BuildComponentConstructionWall
{
    /***************************************************/
    /*********** Start Serialize Attributes ************/
    /***************************************************/
    //****BEGIN EDIT****//
    [SerializeField]
    public Collider ColliderN;
    /// <summary>
    /// ColliderT is paired with ColliderN; ResetTransparency never puts both on
    /// LAYER_BUILDCOMPONENT at once.
    /// </summary>
    [SerializeField]
    public Collider ColliderT;

    /// <summary>
    /// Refreshed from the item's TMaterialType0 in Init, Load and Replace.
    /// </summary>
    [SerializeField]
    private TMaterialSingle tMaterialSingle;
    //****END EDIT****//
    /***************************************************/
    /************ End Serialize Attributes *************/
    /***************************************************/

    /*****************************************************/
    /*********** Start Ini and Re-Init Methods ***********/
    /*****************************************************/
    public void InitBuildComponentWindowFrame()
    {
        // Fills BuildWallInfoSingle first because RecalculateMesh builds from it.
        BMF.SetUpBuildModeInfoWallSingle(ref BuildWallInfoSingle, this);
        RecalculateMesh();

        // The frame is registered, its chunk queued, the walls around it recalculated and the roof
        // top over its block rebuilt, in that order.
        MainManager.BuildingManager.BuildMeshManager.AddBuildComponent(this);
        TerrainMeshChunkRecreator.TryAddMeshChunkToRecreate(this);
        BMF.RecalculateWallNeighbourHoodMeshes(TerrainBlock);
        MainManager.BuildingManager.BuildRoofManager.TryRecreateRoofTopMesh(TerrainBlock);

        // Here the construction manager is joined before the foundation check, whereas the wall
        // piece does the check first.
        MainManager.BuildingManager.BuildConstructionManager.AddBuildComponent(this);

        //****BEGIN EDIT****//
        BuildComponentFoundation bcFoundation = MainManager.TerrainBlockInfoDataBase.GetEntryOfType<BuildComponentFoundation>(TF.TerrainBlockBottomBlock(TerrainBlock));
        // The block below may hold no foundation, so the recheck runs only when one is found.
        if (bcFoundation != null)
        {
            bcFoundation.CheckFullWallFoundation();
        }

        tMaterialSingle.MaterialType = ItemBuildComponent.PSIBuildMaterial.TMaterialType0;
        //****END EDIT****//
    }

    public void LoadBuildComponentWindowFrame()
    {
        // Load sets up BuildWallInfoSingle but does not call RecalculateMesh or queue any chunk or
        // neighbour rebuild.
        BMF.SetUpBuildModeInfoWallSingle(ref BuildWallInfoSingle, this);

        //****BEGIN EDIT****//
        BuildComponentFoundation bcFoundation = MainManager.TerrainBlockInfoDataBase.GetEntryOfType<BuildComponentFoundation>(TF.TerrainBlockBottomBlock(TerrainBlock));
        if (bcFoundation != null)
        {
            bcFoundation.CheckFullWallFoundation();
        }
        //****END EDIT****//

        MainManager.BuildingManager.BuildMeshManager.AddBuildComponent(this);
        // Load ends by matching the material type to the loaded item, as Init does.
        tMaterialSingle.MaterialType = ItemBuildComponent.PSIBuildMaterial.TMaterialType0;
    }

    public void ReplaceBuildComponent(ItemBuildComponent itemReplace, long timeStamp)
    {
        // The frame leaves the mesh manager and its surroundings are rebuilt while the old item is
        // still assigned.
        MainManager.BuildingManager.BuildMeshManager.RemoveBuildComponent(this);

        TerrainMeshChunkRecreator.TryAddMeshChunkToRecreate(this);
        BMF.RecalculateWallNeighbourHoodMeshes(TerrainBlock);

        // From here on, every step reads the new item.
        ItemBuildComponent = itemReplace;

        // The wall info is set up again and the mesh rebuilt for the new item before the frame
        // rejoins the mesh manager.
        BMF.SetUpBuildModeInfoWallSingle(ref BuildWallInfoSingle, this);
        RecalculateMesh();

        MainManager.BuildingManager.BuildMeshManager.AddBuildComponent(this);
        TerrainMeshChunkRecreator.TryAddMeshChunkToRecreate(this);
        BMF.RecalculateWallNeighbourHoodMeshes(TerrainBlock);

        tMaterialSingle.MaterialType = ItemBuildComponent.PSIBuildMaterial.TMaterialType0;

        // Health is reset to the new item's full value, so damage on the replaced frame does not
        // carry over.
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
    public override void DestroyBuildComponent(long timeStamp)
    {
        // The base destroy runs before the mesh manager removal and the rebuilds.
        base.DestroyBuildComponent(timeStamp);

        MainManager.BuildingManager.BuildMeshManager.RemoveBuildComponent(this);

        TerrainMeshChunkRecreator.TryAddMeshChunkToRecreate(this);
        BMF.RecalculateWallNeighbourHoodMeshes(TerrainBlock);
        MainManager.BuildingManager.BuildRoofManager.TryRecreateRoofTopMesh(TerrainBlock);

        //****BEGIN EDIT****// 
        BuildComponentFoundation bcFoundation = MainManager.TerrainBlockInfoDataBase.GetEntryOfType<BuildComponentFoundation>(TF.TerrainBlockBottomBlock(TerrainBlock));
        // Rechecked last, once the frame is out of the mesh manager.
        if (bcFoundation != null)
        {
            bcFoundation.CheckFullWallFoundation();
        }
        //****END EDIT****// 
    }
    /***************************************************/
    /************ End Destroy Information **************/
    /***************************************************/

    /***************************************************/
    /*********** Start Calculate Methods ***************/
    /***************************************************/
    public void RecalculateMesh()
    {
        // WALL_TYPE.WIN is the only argument that differs from the wall piece's call.
        BMF.RecaluclateWallMesh<BuildComponentWall, BuildComponentWindowFrame, BuildComponentDoorFrame>(ref BuildWallInfoSingle, BMF.WALL_TYPE.WIN);
    }

    public override TerrainBlock GetValidTerrainBlockForNpcBuild(TerrainBlock terrainBlockStart, uint tpnl, ref Vector3 endRotation, Func<TerrainBlock, bool> tfValidFunction, HashSet<TerrainNavLevel> invalidTerrainNavLevels)
    {
        // Uses the shared BMF search around this frame's TerrainBlock.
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
        // When IsWallVisible holds, ColliderN takes the normal layer and ColliderT the transparent
        // layer.
        BUILD_TRANSPARENT_MODE tm = TransparentLayerManager.GetBuildTransparentMode(TerrainBlock);

        //****BEGIN EDIT****//        
        if (TransparentLayerManager.IsWallVisible(tm))
        {
            ColliderN.gameObject.layer = Settings.LAYER_BUILDCOMPONENT;
            ColliderT.gameObject.layer = Settings.LAYER_BUILDCOMPONENT_TRANSPARENT;
        }
        else if (tm == BUILD_TRANSPARENT_MODE.HALF_WALLS)
        {
            // HALF_WALLS swaps the layers of the two colliders.
            ColliderN.gameObject.layer = Settings.LAYER_BUILDCOMPONENT_TRANSPARENT;
            ColliderT.gameObject.layer = Settings.LAYER_BUILDCOMPONENT;
        }
        else
        {
            // Any other mode puts both colliders on the transparent layer.
            ColliderN.gameObject.layer = Settings.LAYER_BUILDCOMPONENT_TRANSPARENT;
            ColliderT.gameObject.layer = Settings.LAYER_BUILDCOMPONENT_TRANSPARENT;
        }
        //****END EDIT****//
    }
    /***************************************************/
    /************ End Transparency Methods *************/
    /***************************************************/
}
