/*
 * Keeps the cables beneath this connector current: on init, load and removal it rebuilds the built
 * cable and the pending cable facing TOP on the block below, whichever of them exist.
 */
using UnityEngine;

public class BuildComponentPrePowerCableMPConnector:BuildComponentPre
{

    public BuildComponentPrePowerCableMPConnector()
    {
        
    }

    public void InitBuildComponentPrePowerCableMPConnector()
    {
        RecreatePowerCableMesh();
    }

    public void Load()
    {
        RecreatePowerCableMesh();
    }

    public override void DestroyBuildComponentPre()
    {
        base.DestroyBuildComponentPre();
        // The base removal step runs before the rebuild, so the cable below is recalculated
        // afterwards.
        RecreatePowerCableMesh();
    }

    void RecreatePowerCableMesh()
    {
        var bottombuilddata = BuildPowerManager.GetTerrainBlockPowerCableDataOfEntry(TF.TerrainBlockBottomBlock(TerrainBlock), BuildingManager.DIRECTION_TYPE.TOP);
        if (bottombuilddata != null)
        {
            bottombuilddata.BuildComponentPowerCable.ReCreateMeshAndRebuild();
        }
        var bottomBuildComponentPowerCable = MainManager.BuildingManager.BuildPreManager.GetBuildComponentPrePowerCableAtTerrainBlock(TF.TerrainBlockBottomBlock(TerrainBlock), BuildingManager.DIRECTION_TYPE.TOP);
        if (bottomBuildComponentPowerCable != null)
        {
            bottomBuildComponentPowerCable.ReCreateMeshAndRebuild();
        }
    }

}
