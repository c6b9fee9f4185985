using UnityEngine;

/// <summary>
/// Holds the piece and the colour used when a roof is drawn.
/// </summary>
public class TerrainBlockVisualizeRoof
{
    public BuildConstructionInfoSingle BuildConstructionInfoSingle;
    public Color Color;

    public TerrainBlockVisualizeRoof()
    {
    }
}
