using UnityEngine;

/// <summary>
/// Holds the piece and the colour used when a fence is drawn.
/// </summary>
public class TerrainBlockVisualizeFence
{
    public BuildFenceInfoSingle BuildFenceInfoSingle;
    public Color Color;

    public TerrainBlockVisualizeFence()
    {
    }
}
