/*
 * Registers a wall-slot component as a power connector, taking its block from the
 * POWER_CONNECTOR_WALL_SLOT connector. Init, load and removal each recalculate on the block below
 * that connector, not on the connector block itself.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuildComponentPreWallSlotComponent : BuildComponentPre
{
    public TerrainBlock TerrainBlockConnector;

    public BuildComponentPreWallSlotComponent()
    {
        
    }


    public void InitBuildComponentPreWallSlotComponent(List<TerrainBlockConnector> connectors)
    {
        // The last matching connector wins; with none, TerrainBlockConnector keeps its previous
        // value.
        foreach (var m in connectors)
        {
            if (m.ConnectorType == CONNECTOR_TYPE.POWER_CONNECTOR_WALL_SLOT)
            {
                TerrainBlockConnector = m.TerrainBlock;
            }
        }
        MainManager.BuildingManager.BuildPowerManager.CreatePowerConnector(this, false);
        MainManager.BuildingManager.BuildPowerManager.RecalctulateOnConnector(TF.TerrainBlockBottomBlock(TerrainBlockConnector));
    }

    public void LoadBuildComponentPreWallSlotComponent(List<TerrainBlockConnector> connectors)
    {
        foreach (var m in connectors)
        {
            if (m.ConnectorType == CONNECTOR_TYPE.POWER_CONNECTOR_WALL_SLOT)
            {
                TerrainBlockConnector = m.TerrainBlock;
            }
        }
        MainManager.BuildingManager.BuildPowerManager.CreatePowerConnector(this, false);
        MainManager.BuildingManager.BuildPowerManager.RecalctulateOnConnector(TF.TerrainBlockBottomBlock(TerrainBlockConnector));
    }

    public override void DestroyBuildComponentPreBefore()
    {
        base.DestroyBuildComponentPreBefore();
        // Removal comes before the recalculation, so the recalculation below the connector runs
        // without this component.
        MainManager.BuildingManager.BuildPowerManager.RemovePowerConnector(this);
        MainManager.BuildingManager.BuildPowerManager.RecalctulateOnConnector(TF.TerrainBlockBottomBlock(TerrainBlockConnector));
    }
}
