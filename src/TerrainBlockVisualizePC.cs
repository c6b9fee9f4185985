using UnityEngine;

/// <summary>
/// Holds the power cable piece and the colour used when it is drawn.
/// </summary>
public class TerrainBlockVisualizePC
{
    public BuildPowerCableInfoSingle BuildPowerCableInfoSingle;
    public Color Color;

    public TerrainBlockVisualizePC()
    {
    }
}
