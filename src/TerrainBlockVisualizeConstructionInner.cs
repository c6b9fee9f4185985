using UnityEngine;

/// <summary>
/// Holds the inner construction piece (door or window) and the colour used when it is drawn.
/// </summary>
public class TerrainBlockVisualizeConstructionInner
{
    public BuildConstructionInnerInfoSingle BuildConstructionInnerInfoSingle;
    public Color Color;

    public TerrainBlockVisualizeConstructionInner()
    {
    }
}
