/*
 * Registers a generator as a power connector. Init and Load both take the connector block from the
 * list, create the connector through BuildPowerManager and recalculate at that block. The
 * DestroyBuildComponentPreBefore hook removes the connector and recalculates at the same block.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuildComponentPrePowerGenerator : BuildComponentPre
{
    public TerrainBlock TerrainBlockConnector;

    public BuildComponentPrePowerGenerator()
    {
        
    }

    public void InitBuildComponentPrePowerGenerator(List<TerrainBlockConnector> connectors)
    {
        // When several POWER_CONNECTOR entries appear the last one wins; when there are none,
        // TerrainBlockConnector keeps its previous value.
        foreach (var m in connectors)
        {
            if (m.ConnectorType == CONNECTOR_TYPE.POWER_CONNECTOR)
            {
                TerrainBlockConnector = m.TerrainBlock;
            }
        }
        MainManager.BuildingManager.BuildPowerManager.CreatePowerConnector(this, false);
        MainManager.BuildingManager.BuildPowerManager.RecalctulateOnConnector(TerrainBlockConnector);
    }

    public void LoadBuildComponentPrePowerGenerator(List<TerrainBlockConnector> connectors)
    {
        foreach (var m in connectors)
        {
            if (m.ConnectorType == CONNECTOR_TYPE.POWER_CONNECTOR)
            {
                TerrainBlockConnector = m.TerrainBlock;
            }
        }
        MainManager.BuildingManager.BuildPowerManager.CreatePowerConnector(this, false);
        MainManager.BuildingManager.BuildPowerManager.RecalctulateOnConnector(TerrainBlockConnector);
    }

    public override void DestroyBuildComponentPreBefore()
    {
        base.DestroyBuildComponentPreBefore();
        // The connector is removed before recalculating, so the recalculation at the connector
        // block runs without this component.
        MainManager.BuildingManager.BuildPowerManager.RemovePowerConnector(this);
        MainManager.BuildingManager.BuildPowerManager.RecalctulateOnConnector(TerrainBlockConnector);
    }


}
