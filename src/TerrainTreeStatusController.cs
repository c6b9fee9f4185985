/*
 * Status controller for a terrain tree that wraps a StatusTreeFireController. It passes init, save
 * and load to the fire controller alongside the base controller, and reports burning from the fire
 * controller's active flag. Init must come before Load, because Load reads the tree's item.
 */
using UnityEngine;

public class TerrainTreeStatusController : StatusController
{
    #region COMPONENTS
    /// <summary>Control object for  tree</summary>
    public TerrainTree TerrainTree;
    /// <summary> The tree fire controller </summary>
    public StatusTreeFireController StatusTreeFireController = new StatusTreeFireController();
    #endregion

    #region GENERAL

    public void Init(TerrainTree terrainTree, long timeStamp)
    {
        base.Init(terrainTree, timeStamp);

        TerrainTree                 = terrainTree;

        StatusTreeFireController    .Init(TerrainTree, TerrainTree.ItemTerrainTree);
    }
    #endregion

    #region SAVE LOAD
    public SaveTerrainTreeStatusController Save()
    {
        SaveTerrainTreeStatusController save = new SaveTerrainTreeStatusController();
        // The fire state is filled in before the base Save(save) call adds the shared status
        // fields to the same object.
        save.SaveStatusTreeFireController       = StatusTreeFireController.Save();
        Save(save);
        return save;
    }

    public void Load(SaveTerrainTreeStatusController save)
    {
        StatusTreeFireController.Load(save.SaveStatusTreeFireController, TerrainTree.ItemTerrainTree);
        base.Load(save);
    }
    #endregion

    #region AIM
    public override bool IsBurning()
    {
        return StatusTreeFireController.IsActive;
    }

    public override Vector3 GetAimMiddlePosition()
    {
        // The aim point is the block's top middle in world space plus the tree's own offset.
        return TF.GetTerrainBlockGlobalTopMiddlePosition(TerrainTree.TerrainBlock) + TerrainTree.GetAimMiddlePosition();
    }
    #endregion
}
