/*
 * Holds the ordered nav levels found by a search and copies their terrain blocks, in order, into
 * lists that the caller supplies.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Profiling;

public class TerrainPath
{
    /// <summary>
    /// Capacity is reserved up front so that long paths don't make the list grow.
    /// </summary>
    public List<TerrainNavLevel> TerrainNavLevelsPath = new List<TerrainNavLevel>(8192);

    public TerrainPath()
    {
    }

    public void Clear()
    {
        TerrainNavLevelsPath.Clear();
    }

    /// <summary>
    /// Appends to terrainBlocks without clearing it first.
    /// </summary>
    public void ConvertToTerrainBlocks(List<TerrainBlock> terrainBlocks)
    {
        foreach (TerrainNavLevel t in TerrainNavLevelsPath)
        {
            terrainBlocks.Add(t.TerrainBlock);
        }
    }

    /// <summary>
    /// Each point gets only its block here; Distance and TerrainPathTargetsCount stay 0 until the
    /// navigator sets them.
    /// </summary>
    public void ConvertToTerrainPathPoints(List<TerrainPathNavigator.TerrainPathPoint> terrainPathPoints)
    {
        foreach (TerrainNavLevel t in TerrainNavLevelsPath)
        {
            terrainPathPoints.Add(new TerrainPathNavigator.TerrainPathPoint()
            {
                TerrainBlock = t.TerrainBlock,
            });
        }
    }
}
