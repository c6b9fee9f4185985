using UnityEngine;

/// <summary>
/// Holds only the colour used when a battlement is drawn.
/// </summary>
public class TerrainBlockVisualizeBattlement
{
    public Color Color;

    public TerrainBlockVisualizeBattlement()
    {
    }
}
