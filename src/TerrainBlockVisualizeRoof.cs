using UnityEngine;

/// <summary>
/// Holds only the colour used when a roof is drawn.
/// </summary>
public class TerrainBlockVisualizeRoof
{
    public Color Color;

    public TerrainBlockVisualizeRoof()
    {
    }
}
