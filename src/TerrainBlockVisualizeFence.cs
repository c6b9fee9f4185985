using UnityEngine;

/// <summary>
/// Holds only the colour used when a fence is drawn.
/// </summary>
public class TerrainBlockVisualizeFence
{
    public Color Color;

    public TerrainBlockVisualizeFence()
    {
    }
}
