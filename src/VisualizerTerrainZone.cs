/*
 * A TerrainZone variant whose blocks are recorded in TerrainBlockZoneAreaDict with null values.
 * Its destroy overrides have empty bodies, so they replace the base versions with no action.
 */
using System.Collections.Generic;
using UnityEngine;

public class VisualizerTerrainZone : TerrainZone
{
    protected override void AddTerrainBlocksToTerrainZoneAreaDict(List<TerrainBlock> terrainBlocksZoneArea, long timeStamp)
    {
        foreach (TerrainBlock terrainBlockZone in terrainBlocksZoneArea)
        {
            TerrainBlockZoneAreaDict.Add(terrainBlockZone, null);           
        }
    }

    public override void DestroyTerrainZone(long timeStamp)
    {
        
    }

    protected override void DestroyTerrainZoneOnTerrainBlocks(List<TerrainBlock> terrainBlocks, long timeStamp)
    {
        
    }

    public override void DestroyTerrainZoneSlot(TerrainBlock terrainBlock, long timeStamp)
    {
        
    }
}
