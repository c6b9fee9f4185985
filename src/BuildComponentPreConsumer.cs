/*
 * A piece that draws power. On init or load it records the block of a power connector and creates
 * a power connector for itself, and it removes that connector before being destroyed.
 */
using System.Collections.Generic;

public class BuildComponentPreConsumer : BuildComponentPre
{
    public TerrainBlock TerrainBlockConnector; // At the moment only with one place

    public BuildComponentPreConsumer()
    {

    }

    /// <summary>
    /// Creates a power connector for each power-type entry; when there are several, the block of
    /// the last one is kept.
    /// </summary>
    public void InitBuildComponentPreConsumer(List<TerrainBlockConnector> connectors)
    {
        foreach (TerrainBlockConnector tc in connectors)
        {
            if (tc.ConnectorType == CONNECTOR_TYPE.POWER_CONNECTOR)
            {
                TerrainBlockConnector = tc.TerrainBlock;

                MainManager.BuildingManager.BuildPowerManager.CreatePowerConnector(this, false);
            }
        }
    }

    public void LoadBuildComponentPreConsumer(List<TerrainBlockConnector> connectors)
    {
        foreach (TerrainBlockConnector tc in connectors)
        {
            if (tc.ConnectorType == CONNECTOR_TYPE.POWER_CONNECTOR)
            {
                TerrainBlockConnector = tc.TerrainBlock;

                MainManager.BuildingManager.BuildPowerManager.CreatePowerConnector(this, false);
            }
        }
    }

    /// <summary>
    /// Removes the connector after the base step, which already removes it again when IsPowerSwitch
    /// is set.
    /// </summary>
    public override void DestroyBuildComponentPreBefore()
    {
        base.DestroyBuildComponentPreBefore();

        MainManager.BuildingManager.BuildPowerManager.RemovePowerConnector(this);
    }
}
